/*
 * Hosts the shop scene around a ShopViewController and keeps argList as a back-navigation stack of
 * copied view arguments. Show reseeds the stack with the current static ShopViewController.Arg,
 * handles first-open logging and a Facebook content-view event, and checks stored package and
 * multi-gacha popups. Back presses pop the stack and lay out the controller again with the
 * previous argument until one entry remains.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneShop : SceneBase<SceneShop>
{
    public ShopViewController shopViewController;
    public List<ShopViewControllerArg> argList = new List<ShopViewControllerArg>();

    public SHOP_TYPE currentShopType
    {
        get
        {
            // Falls back to LOBBY while no controller is assigned.
            if (shopViewController != null)
            {
                return shopViewController.curShopType;
            }
            return SHOP_TYPE.LOBBY;
        }
    }

    void Awake()
    {
        AddScene(SCENE.Shop);
    }

    public override void Show(bool isBack, object opt)
    {
        // Every Show starts the stack with one entry, so back history never carries over between
        // visits.
        argList.Clear();
        argList.Add(ShopViewController.Arg.Copy());

        base.Show(isBack, opt);

        shopViewController.Show(isBack, opt);

        if (Global.nmlog.IsFirstShopOpen())
        {
            Global.nmlog.FirstShopOpen();
            Global.nmlog.SetFirstShopOpen();
        }

        PackageItemPopup.StoredShow(SCENE.Shop);

        // FB Log for Content View
        Plugins.thirdparty.FBLogEvent(PluginsThirdParty.FB_EVENT_CONTENT_VIEW);

        MultiGachaItemPopup.CheckShow();
    }

    public override void Hide(bool isBack)
    {
        base.Hide(isBack);

        MultiGachaItemPopup.CheckHide();
    }

    public void Repurchase(ShopItemData shopItemData)
    {
        shopViewController.Repurchase(shopItemData);
    }

    private void InitShopViewController()
    {
        PushArg(ShopViewController.Arg);
        shopViewController.InitLayout();
    }

    /// <summary>
    /// Ignored when the stack is empty or its top already has this type. An earlier entry of the
    /// same type is moved to the top, so each type appears at most once. For example, [LOBBY,
    /// GACHA] plus LOBBY gives [GACHA, LOBBY].
    /// </summary>
    private void PushArg(ShopViewControllerArg arg)
    {
        if (argList.Count == 0)
            return;

        if (argList[argList.Count - 1].type == arg.type)
            return;

        var matchArg = argList.Find(d => d.type == arg.type);
        if (matchArg != null)
        {
            argList.Remove(matchArg);
        }


        argList.Add(arg.Copy());
    }

    /// <summary>
    /// The bottom entry is never removed: [A, B] drops B and returns a copy of A, while [A] returns
    /// null.
    /// </summary>
    private ShopViewControllerArg RemoveAndPopArg()
    {
        if (argList.Count <= 1)
            return null;

        argList.RemoveAt(argList.Count - 1);
        return argList[argList.Count - 1].Copy();
    }

    private void Test()
    {
        shopViewController.Test();
    }

    public override bool OnPrevSceneClick()
    {
        ShopViewControllerArg arg = RemoveAndPopArg();
        if (arg != null)
        {
            // Back press is consumed while an earlier argument exists. A false return leaves the
            // press unhandled here.
            ShopViewController.Arg = arg.Copy();
            shopViewController.InitLayout();
            return true;
        }

        return false;
    }

    public override string GetSceneNameAppend()
    {
        return GetSceneNameAppend(shopViewController.curShopType);
    }

    /// <summary>
    /// LOBBY and GACHA add no suffix, REFRESH_PACKAGE and EVENT_QUEST map to custom strings, and
    /// any other type uses its enum name.
    /// </summary>
    public static string GetSceneNameAppend(SHOP_TYPE shopType)
    {
        switch (shopType)
        {
            case SHOP_TYPE.LOBBY:
            case SHOP_TYPE.GACHA:
                return null;
            case SHOP_TYPE.REFRESH_PACKAGE:
                return "REFRESH";
            case SHOP_TYPE.EVENT_QUEST:
                return "EVENT_STAGE";
            default:
                return shopType.ToString();
        }
    }
}
