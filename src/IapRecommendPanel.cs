/*
 * Pop-up that offers either the remove-ads item or the bottle-upgrade item. TryShow does nothing
 * if the panel is already active. With ads on, it offers remove-ads: always on iPhone, and
 * elsewhere only when a rewarded ad is valid. With ads off, it offers the upgrade only when a
 * rewarded ad is valid and IAP data exists for the next bottle level. While enabled, the "AdOff"
 * and "BottleLevelChanged" events close it.
 */
using UnityEngine;
using UnityEngine.UI;

public class IapRecommendPanel : MonoBehaviour {

    public GameObject m_Panel;
    public ShopItem_RemoveAd m_RemoveAdItem;
    public ShopItem_UpgradeBottle m_UpgradeBottleItem;

    // Use this for initialization
    void Start () {
        
    }

    void OnEnable()
    {
        EventMgr.AddEventHandler("AdOff", ClosePage);
        EventMgr.AddEventHandler("BottleLevelChanged", ClosePage);
    }

    void OnDisable()
    {
        EventMgr.RemoveEventHandler("AdOff", ClosePage);
        EventMgr.RemoveEventHandler("BottleLevelChanged", ClosePage);
    }

    private void ClosePage(object param)
    {
        Close();
    }

    public void TryShow()
    {
        if(gameObject.activeInHierarchy )
        {
            return;
        }

        if( !AdManager.IsAdOff )
        {
            // iOS 全关
            if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                gameObject.SetActive(true);
                m_RemoveAdItem.gameObject.SetActive(true);
                m_UpgradeBottleItem.gameObject.SetActive(false);
            }
            // 安卓有广告
            else
            {
                // 插个小广告
                if (AdManager.IsAwardedAdValid())
                {
                    gameObject.SetActive(true);
                    m_RemoveAdItem.gameObject.SetActive(true);
                    m_UpgradeBottleItem.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if(AdManager.IsAwardedAdValid())
            {
                int curLv = GlobalData.MagicBottleLevel;
                // At bottle level 2 this looks up "BottleLv3"; if that name has no data, the panel
                // stays hidden.
                string nextLvName = "BottleLv" + (curLv + 1).ToString();

                var data = IAPManager.GetIAPData(nextLvName);
                if( data != null )
                {
                    gameObject.SetActive(true);
                    m_RemoveAdItem.gameObject.SetActive(false);
                    m_UpgradeBottleItem.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Both items hide at once, but the panel object is deactivated only in the FadeOut callback,
    /// and that deactivation also removes the event handlers through OnDisable.
    /// </summary>
    public void Close()
    {
        m_RemoveAdItem.gameObject.SetActive(false);
        m_UpgradeBottleItem.gameObject.SetActive(false);

        m_Panel.GetComponent<FadeOut>().StartFadeOut(delegate ()
        {
            gameObject.SetActive(false);
        });
    }
}
