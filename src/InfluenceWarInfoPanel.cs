/*
 * Shows the current influence war's user counts for both camps, marks the camp the player is in,
 * and fills title and description from the event's table entry. It refreshes on Start and each
 * re-enable, with the flag skipping the first OnEnable.
 */
using UnityEngine;

public class InfluenceWarInfoPanel : MonoBehaviour
{
    public InfluenceWarPreview preview;
    public UILabel yesCampUser;
    public UILabel noCampUser;
    public GameObject yesCampJoin;
    public GameObject noCampJoin;
    public UILabel title;
    public UILabel desc;

    bool isStart = false;
    void Start()
    {
        isStart = true;
        UpdateUI();
    }
    
    void OnEnable()
    {
        if (isStart)
        {
            UpdateUI();
        }
    }

    void UpdateUI()
    {
        InfluenceWar influenceWar = Global.me.influenceWar;
        if (yesCampUser)
        {
            yesCampUser.text = influenceWar.yesCampUser.ToString();
        }
        if (noCampUser)
        {
            noCampUser.text = influenceWar.noCampUser.ToString();
        }
        // Exactly one of the two join markers is shown, chosen by isYesCamp.
        yesCampJoin.SetActive(influenceWar.isYesCamp);
        noCampJoin.SetActive(!influenceWar.isYesCamp);

        InfluenceWarData influenceWarData = Global.db.GetInfluenceWar(influenceWar.id);
        // Without a table entry, title and description keep their previous text.
        if (influenceWarData != null)
        {
            title.text = Localization.Get(influenceWarData.infoTitle);
            desc.text = Localization.Get(influenceWarData.infoDesc);
        }
    }
}
