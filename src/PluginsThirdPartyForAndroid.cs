/*
 * Android version of the reporting hooks, routing crash calls to NMCrash and Grow, FB and purchase
 * events to static methods of a Java plugin class. The constructor loads that class into
 * android_jo and initializes NMCrash with a key chosen by service type; a failure there is only
 * logged. Grow, FB and purchase calls each catch and log their own exceptions, so a broken Java
 * bridge never reaches the caller. Grow and FB events are skipped unless the service reports
 * IsGrowReportEnable. ReportPurchaseEvent resolves the item, then its price and currency, before
 * making a single Java call.
 */
using UnityEngine;
using System;

public class PluginsThirdPartyForAndroid : PluginsThirdParty
{
   /// <summary>
   /// Java-side plugin class; every Grow, FB and purchase report goes through its static methods.
   /// </summary>
   private AndroidJavaClass android_jo;

   public PluginsThirdPartyForAndroid()
   {
      try
      {
         android_jo = new AndroidJavaClass("com.galnevia.unityplugins.UnityPluginThirdParty");

         // Only the PROD service type gets the prod crash key; every other type uses the dev key.
         if(Global.service.GetType() == Service.Type.PROD) {
            NMCrash.Init(Global.service.GetGameCode(), "CRASH_REPORT_PROD_APP_KEY");
         } else {
            NMCrash.Init(Global.service.GetGameCode(), "CRASH_REPORT_DEV_APP_KEY");
         }
      }
      catch(System.Exception e)
      {
         Debug.LogException(e);
      }
   }

   public override void OnSignIn(string playerId)
   {
      try
      {
         NMCrash.SetUserKey(playerId);
      }
      catch(System.Exception e)
      {
         Debug.LogException(e);
      }
   }

   public override void LeaveBreadcrumb(string breadcrumb)
   {
      // Unlike OnSignIn, this call and HandledException have no try/catch, so NMCrash exceptions
      // reach the caller.
      NMCrash.LeaveBreadcrumb(breadcrumb);
   }

   public override void HandledException(System.Exception e)
   {
      NMCrash.LogHandledException(e);
   }
   public override void GrowReportAction(string key, string value)
   {
      // Checked before the try, so a disabled setting skips the Java call entirely.
      if(!Global.service.IsGrowReportEnable()) return;

      try {
         android_jo.CallStatic("growReportAction", key, value);
      }
      catch(System.Exception e)
      {
         Debug.LogException(e);
      }
   }

   public override void GrowReportIAP(float amount)
   {
      if(!Global.service.IsGrowReportEnable()) return;

      try {
         android_jo.CallStatic("growReportIAP", amount);
      }
      catch(System.Exception e)
      {
         Debug.LogException(e);
      }
   }

   public override void FBLogEvent(int eventId)
   {
      if(!Global.service.IsGrowReportEnable()) return;
      try {
         android_jo.CallStatic("fbLogEvent", eventId);
      } catch(System.Exception e) {
         Debug.LogException(e);
      }
   }

   public override void ReportPurchaseEvent(string tid, PluginsCallback.PurchaseData data)
   {
      try
      {
         ShopItemData shopItemData = null;
         // A null or empty item id falls back to the ShopItemData stored in Global.nmlog under
         // "shopItemData"; otherwise the item is looked up in the database by id.
         if(string.IsNullOrEmpty(data.itemid))
         {
            shopItemData = Global.nmlog.GetProperty<ShopItemData>("shopItemData", null);
         }
         else
         {
            shopItemData = Global.db.GetShopItemData(data.itemid);
         }

         // Without item data there is no itemCode to report, so the event is logged and dropped;
         // the message includes the id whenever it is non-null, even when it is empty.
         if(shopItemData == null)
         {
            if(data.itemid != null)
            {
               Debug.LogError(LogFilter.IAP, "shopItemData is null > id:" + data.itemid);
            }
            else
            {
               Debug.LogError(LogFilter.IAP, "shopItemData is null");
            }
            return;
         }

         float priceFloat = 0.0f;
         string priceCurrency = data.localcurrency;
         // Store details take priority for price and currency. Without them, currency becomes USD
         // for a global service and CNY otherwise, and the price is parsed from
         // shopItemData.priceStr. On both paths data.localcurrency is overwritten.
         IAPSkuDetails skuDetails = Plugins.FenretosIAP.GetProductDetails(data.itemid);
         if(skuDetails != null)
         {
            priceCurrency = skuDetails.localcurrency;
            priceFloat = CommonUtil.priceToFloat(skuDetails.price);
         }
         else
         {
            if(Global.service.IsGlobal())
            {
               priceCurrency = "USD";
            }
            else
            {
               priceCurrency = "CNY";
            }
            priceFloat = CommonUtil.priceToFloat(shopItemData.priceStr);
         }

         // Sends the item code, the transaction id, a constant 1 and the price and currency
         // resolved above.
         android_jo.CallStatic("reportPurchaseEvent", shopItemData.itemCode, tid, 1, priceFloat, priceCurrency);
      }
      catch(System.Exception e)
      {
         Debug.LogException(e);
      }
   }
}
