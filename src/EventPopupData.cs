/// <summary>
/// Carries a title, a body text and a web URL for an event popup.
/// </summary>
public class EventPopupData
{
    public string title;
    public string text;
    public string webUrl;
}
