/*
 * Holds one notice's locale, title, message, image and link, type and event timer. TypeName turns
 * the type into a localized label, and any type other than urgent, maintenance or event reads as a
 * fixed unknown placeholder.
 */
using UnityEngine;

public class NoticeData
{
    public string locale;
    public string title;
    public string msg;
    public string imgURL;
    public string linkURL;
    public NOTICE_TYPE notiType;
    public TimerData eventTimer;

    public string TypeName
    {
        get
        {
            switch (notiType)
            {
                case NOTICE_TYPE.URGENT:
                    return Localization.Get("NOTICE_URGENT");
                case NOTICE_TYPE.MAINTENANCE:
                    return Localization.Get("NOTICE_MAINTENANCE");
                case NOTICE_TYPE.EVENT:
                    return Localization.Get("NOTICE_EVENT");
                default:
                    return "[unknown]";
            }
        }
    }

    public NoticeData()
    {
        // Created here so eventTimer is never null on a new notice.
        eventTimer = new TimerData();
    }
}
