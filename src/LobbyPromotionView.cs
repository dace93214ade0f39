/*
 * Shows one shop promotion's hero in the lobby preview, cycling to the next promotion on each
 * Init. Init gathers promotions from enabled character-promotion server events, advances the
 * shared index and starts the Refresh coroutine by name. Refresh sets the camera, loads the hero
 * model, fills the info panel and plays the idle animation. The lobby preview refresh event also
 * starts Refresh, and OnDisable stops it. OnClick switches to the current promotion's target
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LobbyPromotionView : MonoBehaviour
{
    public LobbyCharacterView characterView;

    public LobbyCharacterInfo characterInfo;
    
    public UICameraSetting camSetting;

    public DragRotateModel dragRotateModel;

    private List<ShopPromotionData> activeDataList;

    /// <summary>
    /// Starts at -1 so the first Init pre-increments it to 0, and it is kept across Init calls so
    /// each call moves on; with 3 promotions, successive calls show 0, 1, 2, 0.
    /// </summary>
    private int index = -1;

    private void Awake()
    {
        Global.Event.addEventListener(CUSTOM_EVENT.LOBBY_PREVIEW_REFRESH, gameObject, "RefreshPreview", 9999999);
    }

    public void Init()
    {
        // Stays null when no event yields a known promotion id, and null means nothing to show for
        // Refresh, OnClick and the info panel.
        activeDataList = null;

        for (int i = 0, max = Global.me.serverEventManager.eventList.Count; i < max; ++i)
        {
            var ev = Global.me.serverEventManager.eventList[i];

            if (ev.IsEnable(EVENT_TYPE.EVENT_CHAR_PROMOTION))
            {
                // extVal is a comma-separated id list; unknown ids are skipped and repeated ids
                // are added again.
                int[] ids = CommonUtil.ParseStrToIntArray(",", ev.extVal);

                for (int j = 0; j < ids.Length; ++j)
                {
                    var promotionData = Global.db.shopPromotionData.Find(d => d.id == ids[j]);

                    if (promotionData != null)
                    {
                        if (activeDataList == null)
                        {
                            activeDataList = new List<ShopPromotionData>();
                        }

                        activeDataList.Add(promotionData);
                    }
                }
            }
        }

        characterInfo.gameObject.SetActive(activeDataList != null);

        if (activeDataList != null)
        {
            // Wrapping here also pulls an index back into range if the list got shorter since the
            // last call.
            if (++index >= activeDataList.Count)
                index = 0;

            StartCoroutine("Refresh");
        }
    }

    public void OnDisable()
    {
        StopCoroutine("Refresh");
    }

    private IEnumerator Refresh()
    {
        // Clears earlier preview heroes before the selected one is loaded.
        Global.lobbyPreviewMgr.DisableHeroAll();

        if (activeDataList != null && activeDataList.Valid(index))
        {
            var promotionData = activeDataList[index];

            if (promotionData != null)
            {
                // A promotion without camJson gets this fixed camera pose instead.
                if (string.IsNullOrEmpty(promotionData.camJson))
                {
                    camSetting.ApplyCameraSetting(new Vector3(-1.05f, 1.1f, -4.0f), new Vector3(0.0f, 30.0f, 0.0f), 40.0f);
                }
                else
                {
                    camSetting.ApplyCameraSetting(promotionData.camJson);
                }
                

                // If Create returns null, only the camera change is applied.
                MyHeroInfo heroInfo = MyHeroInfo.Create(promotionData.heroId, 60, 6);

                if (heroInfo != null)
                {
                    // Set before LoadPreviewHero so that load works with this promotion's hero.
                    LobbyPreviewManager.PreviewHeroIdOnce = heroInfo.HeroId;

                    if (characterView != null)
                    {
                        characterView.LoadPreviewHero(8);
                    }

                    if (characterInfo != null)
                    {
                        characterInfo.SetData(heroInfo);
                    }

                    Global.lobbyPreviewMgr.PlayPreviewHeroAnimation("idle");
                }
            }
        }

        yield return null;
    }

    private void RefreshPreview()
    {
        StartCoroutine("Refresh");
    }

    public void OnClick()
    {
        if (activeDataList != null && activeDataList.Valid(index))
        {
            Global.audioMgr.PlaySFX("ui_click", 0.0f, false);
            
            var promotionData = activeDataList[index];

            Global.sceneMgr.SwitchSceneWithCondition(promotionData.gotoScene, promotionData.gotoSceneOption);
        }
    }
}
