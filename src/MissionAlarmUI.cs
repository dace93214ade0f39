/*
 * Queues completed mission ids and shows them one at a time as a tweened banner with an icon and
 * three text lines. The queue and the lock flag are static and shared. Show enqueues an id and
 * starts only if the banner is unlocked and not already playing. ShowNext takes the head of the
 * queue, skips ids with no mission data and fills the text for either a guide quest or a mission
 * category. An empty queue or a lock ends playback and closes the banner. UnLock resumes any ids
 * that queued up while locked.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionAlarmUI : AbstractSigletonUI_NonDestory<MissionAlarmUI>
{
    public TweenPosition tweener;

    public UILabel[] desc;
    public UITexture icon;

    bool isPlaying;


    /// <summary>
    /// Ids wait here in arrival order; ShowNext removes them from the front.
    /// </summary>
    static List<int> completeList = new List<int>();

    public static void Show( int id )
    {
        instance.Show_( id );        
    }

    void Show_( int id )
    {
        completeList.Add( id );

        if( isLock == false )
            Show();
    }

    void Show()
    {        
        if( isPlaying == true )
            return;

        ShowNext();
    }

    public void ShowNext()
    {
        // This clears isPlaying, so the next Show starts a fresh cycle.
        if ( completeList.Count == 0 || isLock == true )
        {
            isPlaying = false;            
            OnClose();

            return;
        }

        base.OnShow(null, string.Empty);

        int index = completeList[0];
        completeList.RemoveAt(0);

        MissionData data = Global.db.GetMissionData(index);

        if (data == null )
        {
            // An unknown id is logged and skipped by moving straight on to the next one.
            Debug.LogError("not exist missionId : " + index, LogFilter.SYSTEM );
            ShowNext();
            return;
        }

        isPlaying = true;

        tweener.ResetToBeginning();
        tweener.Play( true );

        CommonUtil.SetExtendTexture(icon, data.tex, data.alphaTex, false);  

        if( data.isGuideQuest == true )
        {
            GuideQuest quest = Global.me.guideQuest;

            if( quest != null )
            {
                if( quest.IsComplete() == true )
                {
                    desc[0].text = string.Format(Localization.Get("GUIDE_01"), quest.GuideTitle() );
                    desc[1].text = quest.GuideDesc();
                    desc[2].text = Localization.Get("GUIDE_02");
                }
                else
                {
                
                    // When no guide quest exists, the three labels keep their previous text.
                    desc[0].text = Localization.Get("GUIDE_NEW_QUEST_NOTIFY_1");
                    desc[1].text = quest.GuideDesc();
                    desc[2].text = Localization.Get("GUIDE_NEW_QUEST_NOTIFY_2");
                }
            }
        }
        else
        {
            // Indexed directly by categoryId; index 0 maps to an empty key.
            string[] catArr = { "", "BTN_DAY", "BTN_WEEK", "BTN_SEQ", "BTN_EVENT" };
            string categoryText = Localization.Get( catArr[ (int)data.categoryId ] );
            desc[0].text = string.Format(Localization.Get( "MISSION_01" ), categoryText );
            desc[1].text = data.title;
            desc[2].text = Localization.Get( "MISSION_02" );
        }
    }

    
    static bool isLock = false;

    public static void Lock()
    {
        isLock = true;
    }

    public static void UnLock()
    {
        isLock = false;

        if( completeList.Count > 0 )
        {
            // Restarts display of queued ids unless a banner is already playing.
            instance.Show();            
        }
    }
}
