/*
 * Wraps a static Android Java class to show banners, interstitials and rewarded videos. It keeps
 * the caller's callbacks until Java reports back through PlayToCompleteCallBack or
 * OnAwardedAdPlayed. If the Java class cannot be created in Awake, Start removes the component and
 * clears the static instance.
 */
using UnityEngine;
using System;

//小米广告插件
public class MiADMgr : MonoBehaviour, IAdMgr
{
    public static MiADMgr mInstance = null;
    /// <summary>
    /// Only one pending success and failure pair is kept; each new show request replaces it.
    /// </summary>
    Action mAwardedAdSuccess, mAwardedAdFailed;
    Action mInterstitialCloseAction;
    AndroidJavaClass mJavaClass;

    void Awake()
    {
        mInstance = this;

        try
        {
            mJavaClass = new AndroidJavaClass("com.dorriza.miAdPluginSDK.MiADPlugin");
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    void Start()
    {
        if (mJavaClass == null)
        {
            mInstance = null;
            Destroy(this);
        }
    }

    public void InitAd()
    {
        mJavaClass.CallStatic("InitAd");
    }

    #region  IAdMgr   ADINTERFACE
    public void ShowAwardedAd(Action succAction, Action failedAction)
    {
        Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!ShowAwardedAd");
        mJavaClass.CallStatic("playVideo");
        mAwardedAdSuccess = succAction;
        mAwardedAdFailed = failedAction;
    }
    public void PlayToCompleteCallBack()
    {
        if (mAwardedAdSuccess != null)
        {
            mAwardedAdSuccess();
        }
        Debug.Log("+++++++++瓶子加满+++++++++++++++++++++++++++++++++++++");
    }

    public void ShowBanner()
    {
        mJavaClass.CallStatic("ShowBanner");
    }

    public void CloseBanner()
    {
        mJavaClass.CallStatic("CloseBanner");
    }

    public void ShowInterstitial(Action onCloseAction)
    {
        Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!ShowInterstitial");
        // Interstitials reuse the success slot for their close action, so the next completion
        // callback runs that action and the earlier failure action is dropped.
        mAwardedAdSuccess = onCloseAction;
        mAwardedAdFailed = null;
        mJavaClass.CallStatic("ShowInterstitial");
    }

    public void CloseInterstitial()
    {
        mJavaClass.CallStatic("LodeAd");
    }

    public void OnAwardedAdPlayed()
    {
        if (mAwardedAdSuccess != null)
        {
            mAwardedAdSuccess();
        }
    }

    public bool IsAwardedAdValid()
    {
        return true;
    }
    #endregion
}
