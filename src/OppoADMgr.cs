/*
 * Wraps a Java ad plugin. Awake loads the class, and Start destroys the component when it is
 * missing. ShowAwardedAd and ShowInterstitial store a callback, and PlayToCompleteCallBack or
 * OnAwardedAdPlayed later invoke it. The calls to mJavaClass here are not null-checked, so they
 * rely on the component having survived Start.
 */
using UnityEngine;

public class OppoADMgr : MonoBehaviour, IAdMgr
{
    public static OppoADMgr mInstance = null;

    private System.Action mAwardedAdSuccess = null;
    private System.Action mAwardedAdFailed = null;

    private System.Action mInterstitialCloseAction = null;

    private AndroidJavaClass mJavaClass = null;

    void Awake()
    {
        mInstance = this;
        try
        {
            mJavaClass = new AndroidJavaClass("com.dorriza.oppoAdPluginSDK.OppoADPlugin");
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex);
        }
    }

    void Start()
    {
        if (mJavaClass == null)
        {
            mInstance = null;
            GameObject.Destroy(this);
        }
    }

    public void InitAd()
    {
        mJavaClass.CallStatic("InitAd");
    }

    public void ShowAwardedAd(System.Action succAction, System.Action failedAction)
    {
        Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!ShowAwardedAd");
        mJavaClass.CallStatic("playVideo");
        // The callbacks are stored after the Java call returns. A completion reported
        // synchronously during playVideo would still see the previous callback.
        mAwardedAdSuccess = succAction;
        mAwardedAdFailed = failedAction;
    }

    public void PlayToCompleteCallBack()
    {

        // This runs whatever callback was stored last and does not clear it, so a repeated
        // completion runs it again.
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

    public void ShowInterstitial(System.Action onCloseAction)
    {

        Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!ShowInterstitial");
        // The close action shares the awarded-ad slot, so completion callbacks for an interstitial
        // also run onCloseAction.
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
        // This always reports an ad as available, whatever the plugin's state.
        return true;
    }
}
