/*
 * Lists the files of the replay directory in descending name order in a scroll view, and toggles
 * ConfigUI.record, showing its state as on or off.
 */
using System.Collections.Generic;

public class ReplayTestPopup : AbstractPopupUI<ReplayTestPopup>
{
    public UIReuseScrollView scrollview;
    public UILabel record;

    public static void Show()
    {
        ReplayTestPopup.instance.OnShow();
    }

	void Start()
    {
        List<string> files = Debug.ListDirecoty("replay");
        // Comparing r to l sorts in descending order, so "a", "c", "b" becomes "c", "b", "a".
        files.Sort( (l,r)=>{ return r.CompareTo(l); });

        scrollview.Init(files.Count,
           (item, index) =>
           {
               ReplayTestScrollItem replayItem = item.GetContent<ReplayTestScrollItem>();
               replayItem.SetData(files[index]);
           }
        );

        record.text = ConfigUI.record ? "on" : "off";
    }

    public void OnClickRecord()
    {
        // Flips the global flag and shows its new state in the label, the same way Start does.
        ConfigUI.record = !ConfigUI.record;
        record.text = ConfigUI.record ? "on" : "off";
    }
}
