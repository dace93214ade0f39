/*
 * Shows a shop package's icon, name, description, price and reward rows in a layout chosen by
 * PACKAGE_SHOW_TYPE. Show and ShowPreviewBuyType both go through Show_, which stays hidden when
 * the package is missing or has no rewards. The reward list and the scene it was shown in are kept
 * so that StoredShow can reopen the popup on return to that scene. Closing, cancelling and buying
 * clear the list, which ends that stored state. Hero rows close the popup and switch to the hero
 * book scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PackageItemPopup : AbstractPopupUI_NonDestroy<PackageItemPopup>
{
    public UIReuseScrollView scrollView;
    public ShopGoodsIcon goodsIcon;
    public UILabel goodsTitle;
    public UILabel goodsDesc;
    public ShopGoodsPrice goodsPrice;
    public UILabel title;
    public UILabel desc;
    public GameObject previewOrGain;
    public GameObject previewAndBuy;
    public GameObject inGame;
    public Animation ani;

    /// <summary>
    /// Non-null only between a successful Show_ and a clear, and IsStored treats it as the stored
    /// marker.
    /// </summary>
    List<RewardData> rewards;
    /// <summary>
    /// Compared in IsStored, so a stored popup reopens only in the scene it was shown from.
    /// </summary>
    SCENE lastShowedScene;

    public delegate void OnClickBuyDelegate(int _shopGoodsId);

    OnClickBuyDelegate onClickBuyDelegate;
    ShopItemData goodsData;

    public static void Show(ShopItemData goodsData, string title, PACKAGE_SHOW_TYPE type, SCENE currentScene, string desc = null)
    {
        if(desc == null)
        {
            desc = string.Empty;
        }

        instance.Show_(goodsData, title, desc, type, currentScene);
    }

    public static void ShowPreviewBuyType(ShopItemData goodsData, string title, OnClickBuyDelegate _onClickBuyDelegate, SCENE currentScene)
    {
        instance.Show_(goodsData, title, string.Empty, PACKAGE_SHOW_TYPE.PREVIEW_AND_BUY, currentScene);
        // Set after Show_, which never touches the delegate, and called with the goods id from
        // OnClickBuy.
        instance.SetClickBuyDelegate(_onClickBuyDelegate);
    }

    /// <summary>
    /// Reopens without rebuilding rows, relying on the state left by the last Show_.
    /// </summary>
    public static void StoredShow(SCENE currentScene)
    {
        if(IsStored(currentScene))
        {
            instance.OnShow();
        }
    }

    void Show_(ShopItemData goodsData, string title, string desc, PACKAGE_SHOW_TYPE type, SCENE currentScene)
    {
        // Assigned before the checks, so it is replaced even when the popup then stays hidden.
        this.goodsData = goodsData;

        PackageItemData packageItem = Global.db.GetPackageItemData(goodsData.goodsVal);

        if(packageItem == null)
        {
            return;
        }

        if(packageItem.list.Count == 0)
        {
            return;
        }

        OnShow();

        lastShowedScene = currentScene;

        SetShowType(type);

        // The title label is optional, and without it the title argument is ignored.
        if(this.title != null)
        {
            this.title.text = title;
        }

        goodsTitle.text = goodsData.name;
        goodsDesc.text = goodsData.desc;
        goodsIcon.Set(goodsData, false);
        goodsPrice.SetPrice(goodsData);

        rewards = packageItem.list as List<RewardData>;

        scrollView.Init(rewards.Count, (item, index)=>
        {
            PackageItemScrollItem model = item.GetContent<PackageItemScrollItem>();
            // The hero callback uses OnClose rather than OnClickClose, so rewards stays set and
            // IsStored is true when the player returns to lastShowedScene.
            model.SetData(rewards[index], (int _heroId) =>
            {
                OnClose();
                LobbyPreviewManager.PreviewHeroId = _heroId;
                Global.sceneMgr.SwitchScene(SCENE.BookHeroInfo);
            }, type);
        });

        ani.Play("ShopPackagePopUp01");
    }
    void SetShowType(PACKAGE_SHOW_TYPE _type)
    {
        // PREVIEW and GAIN share one root, and each of the other two types has its own; any other
        // type hides all three.
        previewOrGain.SetActive(PACKAGE_SHOW_TYPE.PREVIEW == _type || PACKAGE_SHOW_TYPE.GAIN == _type );
        previewAndBuy.SetActive(PACKAGE_SHOW_TYPE.PREVIEW_AND_BUY == _type);
        inGame.SetActive(PACKAGE_SHOW_TYPE.MESSAGE == _type);
    }
    void SetClickBuyDelegate(OnClickBuyDelegate _onClickBuyDelegate)
    {
        onClickBuyDelegate = _onClickBuyDelegate;
    }

    /// <summary>
    /// For example, after a hero row is clicked, rewards is still set, so coming back to the scene
    /// passed to Show_ returns true, while any other scene returns false.
    /// </summary>
    public static bool IsStored(SCENE currentScene)
    {
        if(PackageItemPopup.IsExist() == false)
        {
            return false;
        }

        if(PackageItemPopup.instance.rewards == null)
        {
            return false;
        }

        if(currentScene != PackageItemPopup.instance.lastShowedScene)
        {
            return false;
        }

        return true;
    }

    public void OnClickClose()
    {
        // Clearing before closing makes IsStored false, so StoredShow will not reopen this
        // package.
        rewards = null;
        OnClose();
    }

    public override void OnCancel()
    {
        OnClickClose();
    }

    public void OnClickBuy()
    {
        onClickBuyDelegate(goodsData.id);
        rewards = null;
        OnClose();
    }

    public void OnClickMail()
    {
        // Inside a level, the popup is only deactivated with rewards kept, and the exit to Mail
        // waits 0.5 seconds; otherwise it closes fully and switches scenes at once.
        if(LevelManager.Instance != null)
        {
            gameObject.SetActive(false);
            LevelManager.Instance.ExitGame(SCENE.Mail, 0.5f);
        }
        else
        {
            OnClickClose();
            Global.sceneMgr.SwitchScene(SCENE.Mail);
        }
    }

    public void OnClickGameClose()
    {
        OnClickClose();
    }


}
