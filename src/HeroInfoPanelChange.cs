/*
 * Switches the hero info layout between the skill view and the default view by moving the deck
 * panel, toggling the side and skill panels and moving the first preview position. Awake stores
 * the preview's original position so that leaving the skill view restores it.
 */
using UnityEngine;

public class HeroInfoPanelChange : MonoBehaviour {
    public GameObject leftPanel;
    public GameObject rightPanel;
    public GameObject skillPanel;
    public GameObject heroDeckPanel;
    public LobbyCharacterView preview;

    public float heroDeckPanelX;
    public float skillDeckPanelX;
    private Vector3 initialPosition;
    public float skillHeroLocalPosX = -1.6f;

    void Awake() {
        // Must run before any Run call, since Run restores this stored position when leaving the
        // skill view.
        initialPosition = preview.previewDatas[0].localPosition;
    }

    public void Run(SceneHeroInfo scene, bool gotoSkill) {
        if(gotoSkill) {
            heroDeckPanel.transform.localPosition = new Vector3(skillDeckPanelX, heroDeckPanel.transform.localPosition.y, heroDeckPanel.transform.localPosition.z);
            leftPanel.SetActive(false);
            rightPanel.SetActive(false);
            skillPanel.SetActive(true);
            preview.previewDatas[0].localPosition = new Vector3(skillHeroLocalPosX, preview.previewDatas[0].localPosition.y, preview.previewDatas[0].localPosition.z);
        }
        else {
            heroDeckPanel.transform.localPosition = new Vector3(heroDeckPanelX, heroDeckPanel.transform.localPosition.y, heroDeckPanel.transform.localPosition.z);
            leftPanel.SetActive(true);
            rightPanel.SetActive(true);
            skillPanel.SetActive(false);
            preview.previewDatas[0].localPosition = initialPosition;
        }
        // The preview data only holds the position, so the live preview hero object is moved to
        // match it after either branch.
        Global.lobbyPreviewMgr.GetPreviewHero().obj.transform.localPosition = preview.previewDatas[0].localPosition;
    }

    void OnDisable() {
    }

    public void OnDelegateLeftPanelEnd() {

    }
}
