/*
 * Base hooks for crash, analytics and marketing reporting; most virtual methods are empty, so a
 * platform subclass supplies the real behaviour and other platforms report nothing. LeaveMetaData
 * is the exception and forwards its key and value arrays to NMCrash. InitKochava sets up the
 * shared Global.kochava instance and sets it to null when setup fails. KochavaPurchase and
 * ReportMarketingEvent each build one JSON object carrying the player id and send it through
 * Kochava.FireEvent.
 */
using UnityEngine;
using LitJson;
using System;

public class PluginsThirdParty
{
   /// <summary>
   /// Event ids for FBLogEvent; the Android override passes the int unchanged to the Java side.
   /// </summary>
   public static readonly int FB_EVENT_COMPLETE_REGISTRATION = 1;
   public static readonly int FB_EVENT_CONTENT_VIEW = 2;
   public static readonly int FB_EVENT_TUTORIAL_COMPLETE = 3;

   public void Init()
   {
   }

   public virtual void OnSignIn(string playerId)
   {
   }

   public virtual void LeaveBreadcrumb(string breadcrumb)
   {
   }

   public virtual void HandledException(System.Exception e)
   {
   }

   public virtual void LeaveMetaData(string[] keys, string[] values)
   {
      NMCrash.SetMetadata(keys, values);
   }

   public virtual void ReportPurchaseEvent(string tid, PluginsCallback.PurchaseData data)
   {
      // do nothing
   }

   public virtual void GrowReportAction(string key, string value)
   {
   }

   public virtual void GrowReportIAP(float amount)
   {
   }

   public virtual void FBLogEvent(int eventId)
   {
   }

   /* -- kochava -- */
   public void InitKochava()
   {
      try
      {
         bool useCustomReceipt = false;

         // A false return from Initialize is handled like a thrown exception: the shared
         // Global.kochava reference is dropped.
         if (!Global.kochava.Initialize("KOCHAVA_IOS_APP_ID", "KOCHAVA_ANDROID_APP_ID", useCustomReceipt))
         {
            Global.kochava = null;
         }
      }
      catch (System.Exception e)
      {
         Debug.LogException(e);
         Global.kochava = null;
      }
   }

   private static void KochavaCallback(string data)
   {
   }

   protected static void KochavaPurchase(float price, string localCurrency)
   {
     // Builds an object of the form {"user_id":…, "sum":…, "currency":…} using the current player
     // id.
     JsonWriter jw = new JsonWriter();
     jw.WriteObjectStart();
     jw.WritePropertyName("user_id"); jw.Write(Plugins.FenretoS.GetPlayerId());
     jw.WritePropertyName("sum"); jw.Write((double)price);
     jw.WritePropertyName("currency"); jw.Write(localCurrency);
     jw.WriteObjectEnd();

     Kochava.FireEvent("purchase", jw.ToString());
   }

   public void ReportMarketingEvent()
   {
    // Fires only when ServerInfo.Kochava is true, while KochavaPurchase has no such check.
    if (ServerInfo.Kochava)
    {
       JsonWriter jw = new JsonWriter();
       jw.WriteObjectStart();
       jw.WritePropertyName("user_id"); jw.Write(Plugins.FenretoS.GetPlayerId());
       jw.WritePropertyName("value"); jw.Write("stage_1-1");
       jw.WriteObjectEnd();

       Kochava.FireEvent("marketing_event", jw.ToString());
    }
   }
}
