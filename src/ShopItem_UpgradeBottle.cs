/*
 * Shows the next magic-bottle upgrade and raises the bottle level after enough rewarded videos.
 * UpdateInfo picks the IAP row "BottleLv" plus the next level. When no such row exists, it falls
 * back to the current level's row, which marks the item as owned. The watch callback adds to that
 * row's saved watch count. Once the count reaches mWatchAdCount, the callback sets the bottle
 * level to the row's mParamID.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem_UpgradeBottle : MonoBehaviour
{
    public Text m_Title;
    public Text m_Desc;
    public Button m_WatchBtn;
    public Text m_WatchVideoCountText;
    public GameObject m_OwnedText;

    bool mOwned = false;
    string mIapRefName = string.Empty;

    void Start()
    {
   
    }

    void Update()
    {
        if (!m_WatchBtn.interactable)
        {
            m_WatchBtn.interactable = AdManager.IsAwardedAdValid();
        }
    }

    void OnEnable()
    {
        EventMgr.AddEventHandler("IapAdWatchCountChanged", UpdateInfo);
        EventMgr.AddEventHandler("BottleLevelChanged", UpdateInfo);
        UpdateInfo(null);
    }

    void OnDisable()
    {
        EventMgr.RemoveEventHandler("IapAdWatchCountChanged", UpdateInfo);
        EventMgr.RemoveEventHandler("BottleLevelChanged", UpdateInfo);
    }

    void UpdateInfo(object param = null)
    {
        // Example: at level 2 it looks up BottleLv3; if that row is missing it looks up BottleLv2,
        // and mOwned becomes true because upgradeLevel then equals bottleLv.
        int bottleLv = GlobalData.MagicBottleLevel;
        int upgradeLevel = bottleLv + 1;
        mIapRefName = "BottleLv" + upgradeLevel;
        var iapData = IAPManager.GetIAPData(mIapRefName);
        if(iapData == null)
        {
            upgradeLevel = bottleLv;
            mIapRefName = "BottleLv" + upgradeLevel;
            iapData = IAPManager.GetIAPData(mIapRefName);
        }
        if(iapData == null)
        {
            gameObject.SetActive(false);
        }
        mOwned = bottleLv == upgradeLevel;

        m_Title.text = StaticData.StringMgr.Get("Item_UpgradeBottleTitle" + upgradeLevel);
        m_Desc.text = StaticData.StringMgr.Get("Item_UpgradeBottleDesc" + upgradeLevel);
        if (m_OwnedText != null)
        {
            m_OwnedText.SetActive(mOwned);
        }
        int cnt = GlobalData.GetIapWatchAdCount(mIapRefName);
        m_WatchVideoCountText.text = Mathf.Max(0, iapData.mWatchAdCount - cnt).ToString();
        m_WatchBtn.interactable = AdManager.IsAwardedAdValid();
    }

    public void OnBuyBtn()
    {
        if (mOwned)
            return;
        var iapData = IAPManager.GetIAPData(mIapRefName);
    }

    public void OnWatchBtn()
    {
        if (AdManager.IsAwardedAdValid())
        {
            AdManager.ShowAwardedAd(() =>
            {
                // mOwned is read when the video finishes, so a video that ends after the top level
                // is owned adds nothing to the count.
                if (mOwned)
                    return;

                var iapWatchCount = GlobalData.AddIapWatchAdCount(mIapRefName);
                var iapData = IAPManager.GetIAPData(mIapRefName);
                if (iapWatchCount >= iapData.mWatchAdCount)
                {
                    GlobalData.SetBottleLevel(iapData.mParamID);
                }
            });
        }
    }
}
