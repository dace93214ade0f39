/*
 * Asks the player to join an alliance. With a receiver set, the ok and cancel choices are sent to
 * it by method name; without one, ok switches to the alliance scene.
 */
using UnityEngine;

public class JoinAlliancePopup : PopupBase
{
    private GameObject eventReceiver;
    private string okMethodName;
    private string cancelMethodName;

    public override void Close()
    {
        if (null != eventReceiver)
        {
            eventReceiver.SendMessage(cancelMethodName, SendMessageOptions.DontRequireReceiver);
        }

        base.Close();
    }
	
	public void OnClickGotoAlliance()
	{
        if (null != eventReceiver)
        {
            eventReceiver.SendMessage(okMethodName, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Global.sceneMgr.SwitchScene(SCENE.Alliance, false);
        }

        // This calls base.Close directly, so the receiver never gets the cancel message after ok.
        base.Close();
	}

    public void Show(GameObject eventReceiver, string okMethodName, string cancelMethodName)
    {
        this.eventReceiver = eventReceiver;
        this.okMethodName = okMethodName;
        this.cancelMethodName = cancelMethodName;

        base.Show();
    }
}
