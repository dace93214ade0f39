/// <summary>
/// Called when a hero's experience count-up has finished.
/// </summary>
public delegate void CallbackEndExpCount();
