/*
 * Shared panel for hero result screens, showing the title, hero name and grade stars in one of
 * several popup layouts. Show turns on the title label for the result type and the name, grade and
 * popup objects for the static popupType. It then fills in the name and grade and places them
 * relative to bottomY. Hide only deactivates the panel, and ShowQRCode loads and shows a QR
 * texture from asset bundles.
 */
using UnityEngine;

public class HeroResultDefaultPanel : MonoBehaviour
{
    public UILabel[] heroNameLabels;
    public HeroGrade[] heroGrades;
    public UILabel[] titleLabels;
    public GameObject[] popups;
    public UIButton repurchaseButton;
    public UILabel repurchasePrice;
    public UISprite repurchasePriceType;
    public UITexture qrcode;
    /// <summary>
    /// Turned on only for tier evolution results, which hide the normal grade stars.
    /// </summary>
    public GameObject tierGrade;

    /// <summary>
    /// When set, the name label uses a level-and-name message instead of the plain name.
    /// </summary>
    private bool failCare = false;

    public enum POPUP_TYPE
    {
        DEFAULT = 0,
        EVENT_DRAW_HERO1 = 1,
        EVENT_DRAW_HERO2,
        EVENT_DRAW_HERO3,
        MAX,
    }
    /// <summary>
    /// Static, so it is shared by every instance and also read by HeroResultAwaken to pick its
    /// grade display.
    /// </summary>
    public static POPUP_TYPE popupType = POPUP_TYPE.DEFAULT;

    public bool FailCare
    {
        get { return failCare; }
        set { failCare = value; }
    }

    public void Show(MyHeroInfo myHeroInfo, SceneHeroResult.RESULT type, float bottomY = 144.0f, ShopItemData shopItemData = null, bool visibleName = true)
    {
        gameObject.SetActive(true);
        int typeInt = (int)type;
        // The title index equals the result type's int value, and at most six labels are checked.
        // For example, a type whose value is 2 shows only titleLabels[2].
        for ( int i = 0, max = Mathf.Min(titleLabels.Length, 6); i < max; i++)
        {
            titleLabels[i].gameObject.SetActive(typeInt == i);
        }

        // The three arrays are indexed together, so if their lengths differ Show stops here. In
        // that case the tierGrade, name and grade updates below are skipped.
        if (popups.Length != heroNameLabels.Length ||
            heroNameLabels.Length != heroGrades.Length)
        {
            Debug.LogError("[E] popups.Length != heroNameLabels.Length || heroNameLabels.Length != heroGrades.Length", LogFilter.SYSTEM);
            return;
        }
        int popupTypeInt = (int)popupType;
        // The loop stops at POPUP_TYPE.MAX, and visibleName false hides every entry.
        for (int i = 0, max = Mathf.Min(popups.Length, (int)POPUP_TYPE.MAX); i < max; i++)
        {
            if (heroNameLabels[i])
                heroNameLabels[i].gameObject.SetActive(i == popupTypeInt && visibleName == true);
            if (heroGrades[i])
                heroGrades[i].gameObject.SetActive(i == popupTypeInt && visibleName == true);
            if (popups[i])
                popups[i].SetActive(i == popupTypeInt && visibleName == true);
        }

        tierGrade.SetActive(type == SceneHeroResult.RESULT.TierEvolution);

        if (myHeroInfo != null)
        {
            // GotHero and Gacha show no awaken grade. Every other result shows the current one.
            var inputGrade = 0;
            switch (type)
            {
                case SceneHeroResult.RESULT.GotHero:
                case SceneHeroResult.RESULT.Gacha:
                    inputGrade = 0;
                    break;
                default:
                    inputGrade = myHeroInfo.AwakenGrade;
                    break;
            }
            // Exceptions in this block, such as a popupType index beyond the arrays, are logged
            // instead of thrown.
            try
            {
                if (heroNameLabels[popupTypeInt] != null)
                {
                    if (FailCare)
                    {
                        heroNameLabels[popupTypeInt].text = string.Format(Localization.Get("CARE_MSG_3"), myHeroInfo.Level, myHeroInfo.Name);
                    }
                    else
                    {
                        heroNameLabels[popupTypeInt].text = myHeroInfo.Name;
                    }
                    // The name label's parent is placed 43 below bottomY, so the default of 144
                    // gives 101.
                    heroNameLabels[popupTypeInt].transform.parent.gameObject.transform.SetLocalPositionY(bottomY - 43.0f);
                }
                if (heroGrades[popupTypeInt] != null)
                {
                    // Each event layout places the stars differently: HERO1 at bottomY + 121 (265
                    // by default), HERO2 hidden, and HERO3 at bottomY + 44 (188).
                    if (popupType == POPUP_TYPE.EVENT_DRAW_HERO1)
                    {
                        heroGrades[popupTypeInt].SetGrade(myHeroInfo.Grade, inputGrade, 0);
                        heroGrades[popupTypeInt].gameObject.SetActive(true);
                        heroGrades[popupTypeInt].gameObject.transform.SetLocalPositionY(bottomY + 121.0f);
                    }
                    else if (popupType == POPUP_TYPE.EVENT_DRAW_HERO2)
                    {
                        heroGrades[popupTypeInt].gameObject.SetActive(false);
                    }
                    else if (popupType == POPUP_TYPE.EVENT_DRAW_HERO3)
                    {
                        heroGrades[popupTypeInt].SetGrade(myHeroInfo.Grade, inputGrade, 0);
                        heroGrades[popupTypeInt].gameObject.SetActive(true);
                        heroGrades[popupTypeInt].gameObject.transform.SetLocalPositionY(bottomY + 44.0f);
                    }
                    else if (type == SceneHeroResult.RESULT.TierEvolution)
                    {
                        heroGrades[popupTypeInt].gameObject.SetActive(false);
                    }
                    else
                    {
                        if (type == SceneHeroResult.RESULT.Awaken)
                        {
                            // Awakening shows one star fewer. The star that HeroResultAwaken
                            // animates into slot AwakenGrade - 1 supplies the last one.
                            heroGrades[popupTypeInt].SetGrade(myHeroInfo.Grade, inputGrade - 1, 0);
                        }
                        else
                        {
                            heroGrades[popupTypeInt].SetGrade(myHeroInfo.Grade, inputGrade, 0);
                        }
                        heroGrades[popupTypeInt].gameObject.SetActive(true);
                        heroGrades[popupTypeInt].gameObject.transform.SetLocalPositionY(bottomY);
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.ToString(), LogFilter.SYSTEM);
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowQRCode(bool on)
    {
        // Without an assigned texture the call does nothing, whether on is true or false.
        if (qrcode == null) return;

        if (on == true)
        {
            Texture qrcodeIcon = AssetBundleLoader.Load<Texture>("ui/etc/qr.png");
            // The alpha texture is loaded only when the main one exists. If the main one is
            // missing, the QR object keeps its current state.
            if (qrcodeIcon != null)
            {
                Texture qrcodeAlpha = AssetBundleLoader.Load<Texture>("ui/etc/qr_alpha.png");
                CommonUtil.SetExtendTexture(qrcode, qrcodeIcon, qrcodeAlpha, false);
                qrcode.gameObject.SetActive(true);
            }
        }
        else
        {
            qrcode.gameObject.SetActive(false);
        }
    }
}
