/*
 * Shows the remove-ads shop item and turns ads off once the player has watched enough rewarded
 * videos. While enabled, it listens for the ad-off and watch-count events. It then redraws its
 * labels from the IAP row named by mIapRefName and from the saved watch count. The watch button's
 * reward callback raises that count and calls AdManager.SetAdOff when the count reaches the row's
 * mWatchAdCount.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem_RemoveAd : MonoBehaviour
{
    public Text m_Title;
    public Text m_Desc;
    public Button m_PayBtn;
    public Button m_WatchBtn;
    public Text m_PayPriceText;
    public Text m_WatchVideoCountText;
    public GameObject m_OwnedText;

    string mIapRefName = "RemoveAd";

    void Start()
    {

    }

    /// <summary>
    /// It subscribes here and unsubscribes in OnDisable, so events raised while the item is hidden
    /// are missed; that is why UpdateInfo runs at once on every enable.
    /// </summary>
    void OnEnable()
    {
        EventMgr.AddEventHandler("AdOff", UpdateInfo);
        EventMgr.AddEventHandler("IapAdWatchCountChanged", UpdateInfo);
        UpdateInfo();
    }

    void OnDisable()
    {
        EventMgr.RemoveEventHandler("AdOff", UpdateInfo);
        EventMgr.RemoveEventHandler("IapAdWatchCountChanged", UpdateInfo);
    }

    void Update()
    {
        // It only polls while the button is disabled, so the button turns back on by itself as
        // soon as a rewarded ad becomes available.
        if(!m_WatchBtn.interactable)
        {
            m_WatchBtn.interactable = AdManager.IsAwardedAdValid();
        }
    }

    void UpdateInfo(object param = null)
    {
        bool adOff = AdManager.IsAdOff;
        var iapData = IAPManager.GetIAPData(mIapRefName);
        m_Title.text = StaticData.StringMgr.Get("Item_RemoveAdTitle");
        m_Desc.text = StaticData.StringMgr.Get("Item_RemoveAdDesc");
        if(m_OwnedText != null)
        {
            m_OwnedText.SetActive(adOff);
        }
        if (adOff)
        {
            m_PayBtn.interactable = false;
        }
        m_PayPriceText.text = iapData.mPrice.ToString();
        int cnt = GlobalData.GetIapWatchAdCount(mIapRefName);
        // Remaining videos, clamped at zero: with mWatchAdCount 5 and 2 watched it shows 3, and
        // with 7 watched it shows 0 instead of -2.
        int curCnt = Mathf.Max(0, iapData.mWatchAdCount - cnt);
        if(adOff)
        {
            curCnt = 0;
        }
        m_WatchVideoCountText.text = curCnt.ToString();
        m_WatchBtn.interactable = AdManager.IsAwardedAdValid();
    }

    public void OnBuyBtn()
    {
        if(AdManager.IsAdOff)
            return;
        var iapData = IAPManager.GetIAPData(mIapRefName);
    }

    public void OnWatchBtn()
    {
        if (AdManager.IsAwardedAdValid()) 
        {
            AdManager.ShowAwardedAd(() =>
			{
                // Checked when the video ends, because ads may have been turned off between
                // starting and finishing it.
                if(AdManager.IsAdOff)
                    return;
                var iapWatchCount = GlobalData.AddIapWatchAdCount(mIapRefName);		
                var iapData = IAPManager.GetIAPData(mIapRefName);
				if (iapWatchCount >= iapData.mWatchAdCount)
				{
					AdManager.SetAdOff();
				}
			});
        }			
    }
}
