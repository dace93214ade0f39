/*
 * Drives the shield lab help panel. The first time it is shown, it loads an NPC model under
 * charPivot, draws it through renderTextureCamera into a 1024x1024 render texture shown by
 * renderTextureTarget, and plays its idle animation. Each time it is shown, it puts level-1
 * machine sprites on the buttons, opens the equipment list page and dispatches an event naming the
 * inventory scene. The OnClick handlers send each machine type to the description page, and
 * OnClickShowPanel0 returns to the list.
 */
using UnityEngine;

public class ShieldLabHelpPanel : MonoBehaviour
{
    public SceneShieldLab scene;
    public GameObject panelEquipList;
    public GameObject panelEquipDesc;
    public UILabel lbDialog;
    public UIButton[] buttonList;
    public UISprite spriteEquipment;
    public UILabel lbEquipmentName;
    public UILabel lbEquipmentDesc;
    public GameObject charPivot;
    private GameObject npcPrefab;
    public UITexture renderTextureTarget;
    public Camera renderTextureCamera;
    public UIScrollView scrollView;
    public BoxCollider2D boxCollider2D;

    public void Show(bool show)
    {
        this.gameObject.SetActive(show);
        if (show == false)
            return;

        // The model is created only once and reused on later shows. If the prefab fails to load,
        // npcPrefab stays null and the load is tried again on the next show.
        if (null == npcPrefab)
        {
            GameObject prefab = AssetBundleLoader.Load<GameObject>("monster/ai/" + Global.constant.ShieldLabNPCPrefabName + ".prefab");
            if (null != prefab)
            {
                npcPrefab = NGUITools.AddChild(charPivot, prefab);

                Camera cameraComponent = npcPrefab.GetComponentInChildren<Camera>();
                if (cameraComponent)
                {
                    // The model's own camera is turned off so that only renderTextureCamera draws
                    // it into the texture.
                    cameraComponent.enabled = false;
                }

                RenderTexture renderTexture = new RenderTexture(1024, 1024, 16, RenderTextureFormat.ARGB32);
                renderTextureCamera.targetTexture = renderTexture;
                renderTextureTarget.mainTexture = renderTexture;
                AnimationController.Initialize(npcPrefab, CHARACTER_TYPE.Player, false, false);
            }
        }

        if (null != npcPrefab)
        {
            Animation anim = npcPrefab.GetComponentInChildren<Animation>();
            if (anim)
                anim.Play("idle");
        }

        if (buttonList != null)
        {
            for (int index = 0; index < buttonList.Length; ++index)
            {
                // Buttons map to SHIELD_LAB by position: index 0 is value 1, index 1 is value 2,
                // and so on. The button array must follow the enum order.
                SHIELD_LAB sheildLabType = (SHIELD_LAB)(index + 1);
                buttonList[index].normalSprite = MyShieldLabInfo.GetMachineSpriteName(sheildLabType, 1);
            }
        }

        // Every show starts on the list page.
        ShowPanel(0);

        // Invetory close
        CustomEventObj eventObj = new CustomEventObj(CUSTOM_EVENT.SHIELD_LAB_USE_EQUIP_CHANGED);
        eventObj.arguments.Add("name", SCENE_STATE.SCENE_USER_INVENTORY);
        Global.Event.dispatchEvent(eventObj);
    }

    /// <summary>
    /// An idx of 0 shows the list page and 1 shows the description page. Any other value hides
    /// both.
    /// </summary>
    private void ShowPanel(int idx)
    {
        panelEquipList.SetActive(0 == idx);
        panelEquipDesc.SetActive(1 == idx);
    }

    private void ShowPanelEquipList()
    {
        ShowPanel(0);
    }

    public void OnClickEquipAntimatter()
    {
        ShowPanelEquipDesc(SHIELD_LAB.ANTIMATTER_GENERATOR); 	
    }

    public void OnClickEquipDimensionShifting()
    {
        ShowPanelEquipDesc(SHIELD_LAB.DIMENSION_SHIFTING);
    }

    public void OnClickEquipDimensionShop()
    {
        ShowPanelEquipDesc(SHIELD_LAB.DIMENSION_SHOP);
    }

    public void OnClickEquipBiometrics()
    {
        ShowPanelEquipDesc(SHIELD_LAB.CONVERTER);
    }

    private void ShowPanelEquipDesc(SHIELD_LAB equipType)
    {
        ShowPanel(1);

        if (spriteEquipment)
        {
            spriteEquipment.spriteName = MyShieldLabInfo.GetMachineSpriteName(equipType, 1);
            spriteEquipment.MakePixelPerfect();
            // MakePixelPerfect sets the sprite to its native size, and this line then halves that
            // size.
            spriteEquipment.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }

        if (lbEquipmentName)
        {
            lbEquipmentName.text = MyShieldLabInfo.GetName(equipType, 0);
        }

        if (lbEquipmentDesc)
        {
            lbEquipmentDesc.text = MyShieldLabInfo.GetHelp(equipType);

            // The scroll view is reset so that new text, which may be longer, starts at the top.
            if(scrollView != null)
                scrollView.ResetPosition();

            if (boxCollider2D)
            {
                // The collider matches the label's size, and its center moves down by half the
                // height. For example, a label 300 high gives a center of (0, -150), so the box
                // hangs below a label whose pivot is at its top edge. Height / 2 is integer
                // division.
                boxCollider2D.size = new Vector2(
                    lbEquipmentDesc.width,
                    lbEquipmentDesc.height);

                boxCollider2D.center = new Vector2(0, -1.0f * (lbEquipmentDesc.height / 2));
            }
        }
    }

    public void OnClickShowPanel0()
    {
        // This only acts while the description page is showing.
        if (panelEquipDesc.activeSelf == true)
            ShowPanel(0);
    }
}
