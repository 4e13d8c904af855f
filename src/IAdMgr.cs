/*
 * Operations an ad manager offers: setup, rewarded ads with success and failure callbacks, banners
 * and interstitials.
 */
using System;
public interface IAdMgr
{
    void InitAd();

    void ShowAwardedAd(Action succAction, Action failedAction);

    bool IsAwardedAdValid();

    void ShowBanner();

    void CloseBanner();

    void ShowInterstitial(Action onCloseAction);
    
    void CloseInterstitial();
}
