namespace Monster
{
	/// <summary>
	/// Log level flag enumaration.
	/// </summary>
	public enum LogLevel
	{
		/// <summary>
		/// Levels grow in verbosity, so a higher value includes what lower ones log.
		/// </summary>
		ErrorsOnly = 0,
		Informational = 1,
		Full = 2,
	}
}
