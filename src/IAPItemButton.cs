/*
 * Shows one IAP item's price and count from the manager's table and can grey out and disable the
 * whole button hierarchy. It subscribes to price updates in OnEnable and unsubscribes in
 * OnDisable, so the event manager holds no handler for an inactive button.
 */
using StaticData.Data;
using UnityEngine;
using UnityEngine.UI;

public class IAPItemButton : MonoBehaviour
{
    [Tooltip("Iap引用名称，查询Iap.xml表")]
    public string m_IapRefName;
    public Text m_ItemCountText;
    public Text m_ItemPriceText;

    void Start()
    {
        RefreshInfo();
    }

    void OnEnable()
    {
        EventMgr.AddEventHandler("ItemPriceUpdated", OnItemPriceUpdated);
    }

    void OnDisable()
    {
        EventMgr.RemoveEventHandler("ItemPriceUpdated", OnItemPriceUpdated);
    }

    public void OnClick()
    {
        IAPData iapData = IAPManager.GetIAPData(m_IapRefName);
        if(iapData == null)
        {
            return;
        }
    }

    public void OnItemPriceUpdated(object param)
    {
    }

    void RefreshInfo()
    {
        // Filled only once, from Start; GetIAPData returns null until the IAP manager has built
        // its dictionary, and then the texts keep their scene values.
        IAPData iapData = IAPManager.GetIAPData(m_IapRefName);
        if(iapData == null)
        {
            return;
        }

        if(m_ItemPriceText != null)
        {
            m_ItemPriceText.text = iapData.mPrice.ToString();
        }

        if(m_ItemCountText != null)
        {
            m_ItemCountText.text = iapData.mParamCount.ToString();
        }
    }

    public void SetEnable(bool enable)
    {
        _SetEnable(gameObject, enable);
        Debug.Log("SetEnable:" + enable);
    }

    void _SetEnable(GameObject obj, bool enable)
    {
        // Disabled parts are tinted to 0.8; multiplying white by 0.8 also scales alpha to 0.8, so
        // they turn slightly transparent as well as darker.
        Color col = Color.white * (enable ? 1f : 0.8f);

        Button btn = obj.GetComponent<Button>();
        if (btn != null)
            btn.interactable = enable;

        Image img = obj.GetComponent<Image>();
        if (img != null)
            img.color = col;

        Text text = obj.GetComponent<Text>();
        if (text)
            text.color = col;

        // Recurses through every descendant so nested images and labels match the button's state.
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            Transform trans = obj.transform.GetChild(i);
            _SetEnable(trans.gameObject, enable);
        }
    }
}
