/*
 * Wraps a Java ad plugin: banners, a rewarded video, and an interstitial shown through the
 * plugin's "ShowNativeAD" call. Awake loads the class; Start logs a message and destroys the
 * component if the class is missing. Success and close callbacks share one stored field, which
 * PlayToCompleteCallBack and OnAwardedAdPlayed invoke.
 */
using UnityEngine;

public class VivoADMgr : MonoBehaviour, IAdMgr
{
    public static VivoADMgr mInstance = null;

    private System.Action mAwardedAdSuccess = null;
    private System.Action mAwardedAdFailed = null;

    private System.Action mInterstitialCloseAction = null;

    private AndroidJavaClass mJavaClass = null;

    void Awake()
    {
        mInstance = this;
        try
        {
            mJavaClass = new AndroidJavaClass("com.dorriza.plugin.vivoad.VivoADPlugin");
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
            Debug.Log("没有找到java类");
            mInstance = null;
            Destroy(this);
        }
    }

    public void InitAd()
    {
        // This calls the plugin with no null check, so it assumes the component survived Start.
        mJavaClass.CallStatic("InitAd");
    }

    public void ShowAwardedAd(System.Action succAction, System.Action failedAction)
    {
        Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!ShowAwardedAd");
        mJavaClass.CallStatic("playVideo");
        // This replaces any earlier callbacks. Only the latest pair is kept.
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

    public void ShowInterstitial(System.Action onCloseAction)
    {

        Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!ShowInterstitial");
        // The close callback reuses the awarded-ad success slot. Whichever completion method fires
        // next will run it.
        mAwardedAdSuccess = onCloseAction;
        mAwardedAdFailed = null;
        mJavaClass.CallStatic("ShowNativeAD");
    }

    public void CloseInterstitial()
    {
        mJavaClass.CallStatic("LodeAd");

    }

    public void OnAwardedAdPlayed()
    {


        // The callback is not cleared after it runs, so each later call runs it again until a new
        // ad stores a replacement.
        if (mAwardedAdSuccess != null)
        {
            mAwardedAdSuccess();
        }
    }

    public bool IsAwardedAdValid()
    {
        return true;

    }
}
