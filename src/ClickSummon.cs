/*
 * Runs the friend-summon button. It hides itself where summoning is not offered, shows the
 * friend's portrait, and on a tap asks the level's summoners to summon the friend. SummonStart
 * starts a countdown in LevelPlayData.SummonFriendElapsed, which Update lowers by frame time while
 * showing the whole seconds left, then calls the stored callback once it reaches zero. Update also
 * shows a friend tutorial tooltip once, and ends the tutorial if the time scale drops to 0.
 */
using UnityEngine;

public class ClickSummon : MonoBehaviour
{
    public delegate void CallbackOnEndSummon();

    public GameObject disabledObject;
    public UILabel remainTime;
    public UITexture icon;
    public UISprite synastry;
    public UILabel level;
    public HeroGrade grade;   
    public GameObject newTier;

    /// <summary>
    /// Turns the countdown in Update on; Reset and SummonStart set it, and reaching zero clears it.
    /// </summary>
    bool bUpdate;
    /// <summary>
    /// Makes sure the tutorial tooltip is shown at most once per component.
    /// </summary>
    bool bTutorialTooltip;

    CallbackOnEndSummon callbackOnEndSummon;

    public void Reset()
    {
        bUpdate = true;
    }
    
    void Awake()
    {        
    }
    
    void Start()
    {
        // Hidden when there is no taken user, a friend is already summoned, or the level is a
        // tutorial, chaotic or bonus level. Otherwise only the countdown label is hidden until a
        // summon starts.
        if (LevelPlayData.TakenUserId == 0 ||
            LevelPlayData.summonFriend == true ||
            LevelPlayData.IsTutorial() == true ||
            LevelPlayData.GameMode == GAMEMODE.Chaotic ||
            LevelPlayData.IsBonus() == true)
        {
            base.gameObject.SetActive(false);
        }
        else
        {
            this.remainTime.gameObject.SetActive(false);
        }
    }

    public void LoadImage()
    {
        UserData userData = Global.userMgr.FindUserData(LevelPlayData.TakenUserId);
        // Falls back to a random friend; if both are null, nothing is drawn.
        if (userData == null)
        {
            userData = Global.userMgr.RandomFriendData;
        }

        if (userData != null)
        {
            HeroData heroData = Global.db.GetHeroData(userData.HeroId);
            if (heroData != null)
            {
                synastry.spriteName = heroData.SynastrySmallSpriteName;
            }
            
            level.text = string.Format(Localization.Get("COMMON_LV"), userData.HeroLevel);
            grade.SetGrade(userData.Grade, userData.AwakenLevel);
            CommonUtil.SetProfileImage(icon, newTier, userData);
        }
    }

    void OnClick()
    {
        // Uses the same checks as the skill buttons, plus disabledObject, which SummonStart
        // activates and nothing here turns off.
        if (LevelManager.Instance.isControlEnabled() == false)
            return;

        if (TimerManager.GetTimeScale() <= 0.0f)
        {
            return;
        }

        if (this.disabledObject.activeSelf == true)
            return;

        Global.me.IsPlayFriendTutorial = false;
        SummonTutorialEnd();        
        LevelManager.Instance.summoners.SummonMyFriend();
    }
    
    public void SummonStart(float timer, CallbackOnEndSummon callbackOnEndSummon = null)
    {
        this.callbackOnEndSummon = callbackOnEndSummon;

        // A timer of 10 shows "10" until the elapsed value drops to 9 or below, then counts down
        // each second.
        LevelPlayData.SummonFriendElapsed = timer;
        remainTime.gameObject.SetActive(true);

        disabledObject.SetActive(true);
        bUpdate = true;
    }

    void SummonTutorialEnd()
    {
        Global.me.IsPlayFriendTutorial = false;
        Global.tutorialtooltip.Hide();
    }

    public void SummonEnd()
    {
        // Zeroing the timer makes the next counting frame call the callback and hide the label.
        LevelPlayData.SummonFriendElapsed = 0;
    }
    
    void Update()
    {
        if( bTutorialTooltip == false &&
            Global.me.IsPlayFriendTutorial &&
            LevelManager.Instance != null &&
            LevelManager.Instance.isControlEnabled() )
        {
            bTutorialTooltip = true;
            Global.tutorialtooltip.Show(Localization.Get("TUTO_57"),
        	                            transform.GetPositionX(),
        	                            transform.GetPositionY(),
        	                            new Vector2(160, 160), TextAnchor.MiddleLeft, 0, 30, 5);
        }

        if( Global.me.IsPlayFriendTutorial && TimerManager.GetTimeScale() <= 0.0f )
        {
            SummonTutorialEnd();
        }

        if (bUpdate == false)
            return;
        // While control is off, the label is blanked and the countdown pauses, since elapsed is
        // not reduced.
        if (LevelManager.Instance.isControlEnabled() == false)
        {
            remainTime.text = string.Empty;
            return;
        }

        if (LevelPlayData.SummonFriendElapsed > 0)
        {
            // For example, 3.2 minus a 0.5 frame leaves 2.7, shown as "3".
            LevelPlayData.SummonFriendElapsed -= Time.deltaTime;
            remainTime.text = Mathf.CeilToInt(LevelPlayData.SummonFriendElapsed).ToString();
        }
        else
        {      
            // Runs on the first counting frame at or below zero. Clearing bUpdate stops it from
            // running again, and disabledObject is left active.
            if (this.callbackOnEndSummon != null)
            {
                this.callbackOnEndSummon();
            }

            remainTime.gameObject.SetActive(false);
            bUpdate = false;
        }
    }
}
