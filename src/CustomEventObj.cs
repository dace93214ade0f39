/*
 * Builds a CustomEvent whose type is the enum member's name, with one to three key/argument pairs.
 */
using UnityEngine;

public class CustomEventObj : CustomEvent {
	public CustomEventObj(CUSTOM_EVENT customEvent, object key = null, object param = null) : base(string.Empty)
	{
		this.type = customEvent.ToString();
		// In this constructor a pair is added only when both the key and the value are non-null.
		// The other constructors add their pairs unconditionally.
		if (key != null && param != null)
			this.arguments.Add(key, param);
	}
	
	public CustomEventObj(CUSTOM_EVENT customEvent, object key1, object param1, object key2, object param2) : base(string.Empty)
	{
		this.type = customEvent.ToString();
		this.arguments.Add(key1, param1);
		this.arguments.Add(key2, param2);
	}
	
	public CustomEventObj(CUSTOM_EVENT customEvent, object key1, object param1, object key2, object param2, object key3, object param3) : base(string.Empty)
	{
		this.type = customEvent.ToString();
		this.arguments.Add(key1, param1);
		this.arguments.Add(key2, param2);
		this.arguments.Add(key3, param3);
	}
}
