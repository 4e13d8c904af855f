using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShopAndMenuMgr : MonoBehaviour
{
    public const int UNLOCK_BOTTLE_UPDATE_STAGE = 5;
    private static ShopAndMenuMgr mInstance = null;

    public GameObject m_ShopPanel;
    public GameObject m_ShopBtns;
    public GameObject m_GameMenuBtns;
    public GameObject m_ReturnDlg;
    public GameObject m_PurchaseSuccTip;
    public GameObject m_AdNotAvailableText;
    public GameObject m_ItemRemoveAD;
    public GameObject m_ItemUpdateBottle;

    //IOS only
    public GameObject m_RestoreBtton;

    //内置音效设置
    public GameObject m_SoundsSetupPanel;
    
    void Start()
    {
        mInstance = this;
        m_ShopPanel.SetActive(false);
        EventMgr.AddEventHandler("AdOff", ShowPurchaseSuccessTip);
        EventMgr.AddEventHandler("BottleLevelChanged", ShowPurchaseSuccessTip);
    }

    void OnDestroy()
    {
        EventMgr.RemoveEventHandler("AdOff", ShowPurchaseSuccessTip);
        EventMgr.RemoveEventHandler("BottleLevelChanged", ShowPurchaseSuccessTip);
    }

    void ShowPurchaseSuccessTip(object param = null)
    {
        m_PurchaseSuccTip.SetActive(false);
        m_PurchaseSuccTip.SetActive(true);
        SoundMgr.PlaySoundEffect("BuySucc", 1.0f);
    }

    public static void ShowAsShop()
    {
        if (mInstance == null)
        {
            return;
        }
        mInstance.m_ShopPanel.SetActive(false);
        mInstance.m_ShopPanel.SetActive(true);
        mInstance.m_GameMenuBtns.SetActive(false);
        mInstance.m_ShopBtns.SetActive(true);
        mInstance.m_ReturnDlg.SetActive(false);
        mInstance.m_PurchaseSuccTip.SetActive(false);
        if (!AdManager.IsAwardedAdValid())
        {
            mInstance.m_AdNotAvailableText.SetActive(true);
        }
        else
        {
            mInstance.m_AdNotAvailableText.SetActive(false);
        }

        if(Application.platform == RuntimePlatform.IPhonePlayer || Application.isEditor)
        {
            mInstance.m_RestoreBtton.SetActive(true);
        }
        else
        {
            mInstance.m_RestoreBtton.SetActive(false);
        }
        mInstance.m_ItemUpdateBottle.SetActive(false);
        mInstance.m_ItemRemoveAD.SetActive(false);
        mInstance.m_SoundsSetupPanel.SetActive(false);
    }

    public static void ShowAsMenu()
    {
        if (mInstance == null)
        {
            return;
        }

        mInstance.m_ShopPanel.SetActive(false);
        mInstance.m_ShopPanel.SetActive(true);
        mInstance.m_GameMenuBtns.SetActive(true);
        mInstance.m_ShopBtns.SetActive(false);
        mInstance.m_ReturnDlg.SetActive(false);
        mInstance.m_PurchaseSuccTip.SetActive(false);
        mInstance.m_RestoreBtton.SetActive(false);
        if (!AdManager.IsAwardedAdValid())
        {
            mInstance.m_AdNotAvailableText.SetActive(true);
        }
        else
        {
            mInstance.m_AdNotAvailableText.SetActive(false);
        }
        mInstance.m_ItemRemoveAD.SetActive(false);
        if (GlobalData.CurLevel < ShopAndMenuMgr.UNLOCK_BOTTLE_UPDATE_STAGE
            && GlobalData.ProverbCount == 0)
        {
            mInstance.m_ItemUpdateBottle.SetActive(false);
        }
        else
        {
            mInstance.m_ItemUpdateBottle.SetActive(true);
        }

        mInstance.m_SoundsSetupPanel.SetActive(true);
    }

    public void OnRestoreBtn()
    {
#if UNITY_IOS
        UnityEngine.Store.StoreKitManager.restoreCompleteTransactions();
#endif
    }

    public void OnHomeBtn()
    {
        if(SceneManager.GetActiveScene().name != "Menu")
        {
            m_ReturnDlg.SetActive(true);
        }
        else
        {
            StartCoroutine(_ClosePanel(null));
        }
    }

    public void OnReturnDlgOk()
    {
        m_ReturnDlg.GetComponent<Animation>().Play("ReturnDlgClose");
        Invoke("CloseReturnDlg", 0.8f);
        SceneLoader.LoadScene("Menu", string.Empty);
        StartCoroutine(_ClosePanel(null));      
    }

    public void OnReturnDlgCancel()
    {
        m_ReturnDlg.GetComponent<Animation>().Play("ReturnDlgClose");
        Invoke("CloseReturnDlg", 0.8f);
    }

    void CloseReturnDlg()
    {
        m_ReturnDlg.SetActive(false);
    }

    public void OnContinueGameBtn()
    {
        StartCoroutine(_ClosePanel(null));
    }

    IEnumerator _ClosePanel(System.Action finishAction)
    {
        m_ShopPanel.GetComponent<Animation>().Play("ShopPanelClose");
        yield return new WaitForSeconds(0.8f);
        if (finishAction != null)
        {
            finishAction();
        }
        m_ShopPanel.SetActive(false);
    }
}
