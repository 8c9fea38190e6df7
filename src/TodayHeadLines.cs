/*
 * Forwards login, registration, quest, level, content and payment events to a native Android
 * plugin class through JNI static calls. Two pieces of shared static state drive it: the
 * reportToTodayHeadLines switch, which makes every method return without doing anything while
 * false, and m_ajc, the Java class handle that InitAppLog creates. InitAppLog therefore has to run
 * with the switch already true before any other method, because the rest call through m_ajc
 * without creating it. isAppLogInit records that the handle has been set up.
 */
using UnityEngine;
using System.Collections.Generic;

public class TodayHeadLines {

    /// <summary>
    /// Handle to the Java plugin class; it stays null until InitAppLog runs with reporting enabled.
    /// </summary>
    private static AndroidJavaClass m_ajc ;
    /// <summary>
    /// Master switch checked at the top of each method; it defaults to off.
    /// </summary>
    public static bool reportToTodayHeadLines = false;
    public static bool isAppLogInit = false;

    public static void InitAppLog (string appName , string channelId , int aid) 
    {

        if (!reportToTodayHeadLines )
        {
            return ;
        }

        m_ajc = new AndroidJavaClass ("unityplugin.HeadLines") ;

        // Debug mode is set before initialization runs.
        m_ajc.CallStatic ("HeadLineSetDebug" , false ) ;
        m_ajc.CallStatic ("HeadLineInit" , appName , channelId , aid) ;
        isAppLogInit = true ;
    }

    public static void OnResume () 
    {
        if (!reportToTodayHeadLines )
        {
            return ;
        }


        m_ajc.CallStatic ("HeadLineOnResume") ;
    }
    public static void OnPause () 
    {
        if (!reportToTodayHeadLines)
        {
            return ;
        }

        m_ajc.CallStatic ("HeadLineOnPause") ;
    }

    public static void SetHeaderInfo(Dictionary<string,string> headerInfo)
    {
        if (!reportToTodayHeadLines)
        {
            return ;
        }

        // The dictionary is copied into a java.util.HashMap for the JNI call; the Java side must accept
        // what Unity passes for it.
        using (AndroidJavaObject map = new AndroidJavaObject ("java.util.HashMap"))
        {
            // Entries are put one at a time; a null headerInfo throws here.
            foreach (KeyValuePair<string,string> kv in headerInfo)
            {
                // put returns the previous value as a Java object (null for a new key), and the
                // using disposes it so that JNI reference is released at once.
                using (map.Call<AndroidJavaObject> ("put" , kv.Key , kv.Value)) { }
            }
            // The call sits inside the outer using so the map is still alive when it is passed.
            m_ajc.CallStatic ("HeadLineSetHeaderInfo" , map) ;
        }
    }

    public static void SetUserUniqueID(string userID)
    {
        if (!reportToTodayHeadLines)
        {
            return ;
        }
        m_ajc.CallStatic ("HeadLineSetUserUniqueID" , userID) ;
    }

    public static void SetLogin(string method , bool isSuccess)
    {
        if (!reportToTodayHeadLines)
        {
            return ;
        }
        m_ajc.CallStatic ("HeadLineSetLogin" , method , isSuccess) ;
    }

    public static void SetRegister(string method , bool isSuccess)
    {
        if (!reportToTodayHeadLines)
        {
            return ;
        }
        m_ajc.CallStatic ("HeadLineSetRegister" , method , isSuccess) ;
    }

    public static void SetAccessAcount(string type , bool isSuccess)
    {
        if (!reportToTodayHeadLines)
        {
            return ;
        }
        m_ajc.CallStatic ("HeadLineSetAccessAcount" , type , isSuccess) ;
    }

    public static void SetQuest(string questID , string questType , string questName , int questNo , bool isSuccess , string description)
    {
        if (!reportToTodayHeadLines)
        {
            return ;
        }
        m_ajc.CallStatic ("HeadLineSetQuest" , questID , questType , questName , questNo , isSuccess , description) ;
    }

    public static void SetUpdateLevel(int level)
    {
        if (!reportToTodayHeadLines)
        {
            return ;
        }
        m_ajc.CallStatic ("HeadLineSetUpdateLevel" , level) ;
    }

    public static void SetViewContent(string contentType , string contentName , string contentID)
    {
        if (!reportToTodayHeadLines)
        {
            return ;
        }
        m_ajc.CallStatic ("HeadLineSetViewContent" , contentType , contentName , contentID) ;
    }

    public static void SetAddCart(string contentType , string contentName , string contentID , string contentNum , bool isSuccess)
    {
        if (!reportToTodayHeadLines)
        {
            return ;
        }
        m_ajc.CallStatic ("HeadLineSetAddCart" , contentType , contentName , contentID , contentNum , isSuccess) ;
    }

    public static void SetCheckout(string contentType , string contentName , string contentID , string contentNum , bool isVirtualCurrency , string virtualCurrency , string currency , bool isSuccess)
    {
        if (!reportToTodayHeadLines)
        {
            return ;
        }
        m_ajc.CallStatic ("HeadLineSetCheckout" , contentType , contentName , contentID , contentNum , isVirtualCurrency , virtualCurrency , currency , isSuccess) ;
    }

    public static void SetPurchase(string contentType , string contentName , string contentID , int contentNum , string paymentChannel , string currency , bool isSuccess , int currencyAmount)
    {
        if (!reportToTodayHeadLines)
        {
            return ;
        }
        // A null or empty currency falls back to "CNY", so a call with currency null and
        // currencyAmount 6 reports 6 CNY.
        currency = string.IsNullOrEmpty (currency) ? "CNY" : currency ;
        // The argument order must match the Java method's parameter list, because CallStatic
        // resolves the method from its name and argument types.
        m_ajc.CallStatic ("HeadLineSetPurchase" , contentType , contentName , contentID , contentNum , paymentChannel , currency , isSuccess , currencyAmount) ;
    }

    public static void SetAccessPaymentChannel(string paymentChannel , bool isSuccess)
    {
        if (!reportToTodayHeadLines)
        {
            return ;
        }
        // Like the other setters, this relies on m_ajc having been created by InitAppLog.
        m_ajc.CallStatic ("HeadLineSetAccessPaymentChannel" , paymentChannel , isSuccess) ;
    }
}
