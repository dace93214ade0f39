/*
 * Declares a record of reflection data for a mapped member, and delegate shapes for converting
 * JSON input and writing objects to a JsonWriter.
 */
using System;
using System.Reflection;


namespace LitJson {
	internal struct PropertyMetadata {
		public MemberInfo Info;
		public bool       IsField;
		public Type       Type;
	}


	internal delegate object ImporterFunc (object input);
	public delegate TValue ImporterFunc<TJson,TValue> (TJson input);

	internal delegate void ExporterFunc (object obj, JsonWriter writer);
	public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
}
