/*
 * Keeps one active ad manager and exposes static entry points that forward banner, interstitial
 * and rewarded-ad requests to the IAdMgr instances held in its three slots. The static instance is
 * set while the component is enabled and cleared when it is disabled. Most static calls check for
 * it first and do nothing without it. Callbacks are queued through RunInMainThread and run later
 * in Update, so actions handed back from ad plugins execute inside Unity's frame loop. The ad-off
 * flag is read from encrypted prefs in Start and written by SetAdOff, which then closes any
 * showing ads and broadcasts an "AdOff" event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// False whenever no instance is enabled, and also before Start has read the saved flag.
    /// </summary>
    public static bool IsAdOff
    {
        get
        {
            return mInstance ? mInstance.mAdIsOff : false;
        }
    }

    public static AdManager mInstance = null;

    IAdMgr mCurBannerAdMgr;
    IAdMgr mCurAwardedAdMgr;
    IAdMgr mCurInterstitialMgr;
    bool mAdIsOff;
    /// <summary>
    /// Callbacks waiting for the next Update; filled by RunInMainThread and run in the order they
    /// were added.
    /// </summary>
    List<Action> mActionsWillRunInMainThread = new List<Action>();

    void OnEnable()
    {
        mInstance = this;
    }

    void OnDisable()
    {
        mInstance = null;
    }

    void Start()
    {
        mAdIsOff = CryptoPrefs.GetBool("AdIsOff", false);

        Init();
    }

    void Update()
    {
        // Count is re-read on each pass, so an action that queues another action has it run in the
        // same Update. Removal comes after the call, so an action that throws stays at the head of
        // the list and is called again next frame.
        while (mActionsWillRunInMainThread.Count > 0)
        {
            Action action = mActionsWillRunInMainThread[0];
            if (action != null)
            {
                action();
            }
            mActionsWillRunInMainThread.RemoveAt(0);
        }
    }

    void RunInMainThread(Action action)
    {
        mActionsWillRunInMainThread.Add(action);
    }

    void Init()
    {
        if (mCurBannerAdMgr != null || mCurAwardedAdMgr != null || mCurInterstitialMgr != null)
        {
            return;
        }
    }

    static public void CloseInterstitial()
    {
        if (mInstance == null)
        {
            return;
        }

        if (mInstance.mCurInterstitialMgr == null)
        {
            return;
        }

        mInstance.mCurInterstitialMgr.CloseInterstitial();
    }

    static public void ShowInterstitial(Action onCloseAction)
    {
        if (onCloseAction != null)
        {
            mInstance.RunInMainThread(onCloseAction);
        }
    }

    //删广告
    static public void SetAdOff()
    {
        if (mInstance == null)
        {
            return;
        }

        // Written to prefs at once rather than waiting for a later save.
        mInstance.mAdIsOff = true;
        CryptoPrefs.SetBool("AdIsOff", mInstance.mAdIsOff);
        CryptoPrefs.Save();

        //关闭广告
        CloseBanner();
        CloseInterstitial();

        //触发广告删除事件
        EventMgr.FireEvent("AdOff", null);
    }

    //是否有激励视频广告
    static public bool IsAwardedAdValid()
    {
        return true;
    }

    static public void ShowAwardedAd(Action finishAction, Action cancelAction = null)
    {
        if (finishAction != null && mInstance != null)
        {
            mInstance.RunInMainThread(finishAction);
        }

        if (mInstance == null)
        {
            return;
        }

        if (mInstance.mCurAwardedAdMgr == null)
        {
            return;
        }

        mInstance.mCurAwardedAdMgr.ShowAwardedAd(delegate
        {
            if (finishAction != null)
            {
                mInstance.RunInMainThread(finishAction);//因为是异步的原因,尝试解决ADMOB video finish OnAwardedAd.前后顺序不一致问题
            }
        }, delegate
        {
            mInstance.RunInMainThread(cancelAction);
        });
    }

    #region Banner
    static public void ShowBanner()
    {
        if (mInstance == null || mInstance.mCurBannerAdMgr == null)
        {
            return;
        }

        // Switching ads off blocks new banners, but CloseBanner ignores the flag so an existing
        // banner can still be removed.
        if (mInstance.mAdIsOff)
        {
            return;
        }

        mInstance.mCurBannerAdMgr.ShowBanner();
    }

    static public void CloseBanner()
    {
        if (mInstance == null || mInstance.mCurBannerAdMgr == null)
        {
            return;
        }

        mInstance.mCurBannerAdMgr.CloseBanner();
    }
    #endregion
}
