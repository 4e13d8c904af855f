/*
 * Forwards payment calls to a static Android Java class. If that class cannot be created in Awake,
 * Start removes the component and clears the static instance. Each call checks the Java handle
 * first.
 */
using UnityEngine;
using System;

public class HuaWeiMgr : MonoBehaviour, IAPPluginInterface
{
    public static HuaWeiMgr mInstance = null;
    AndroidJavaClass mJavaClass;

    void Awake()
    {
        mInstance = this;

        try
        {
            mJavaClass = new AndroidJavaClass("com.dorriza.plugin.huawei.HuaWeiPlugin");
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

    public  void Login(string param)
    {
    }

    public void Pay(string payType, float yuanPrice, string productName, string productDesc, string callBackObj, string callBackkMsg)
    {
        if (mJavaClass != null)
        {
            // Converts yuan to whole fen with rounding; e.g. 1.99 gives 199 even when the float
            // product lands just below 199.
            float price = yuanPrice * 100;
            int priceFen = (int)(price + 0.5f);
            mJavaClass.CallStatic("Pay", payType, priceFen, productName, productDesc, callBackObj, callBackkMsg);
        }
    }

    public void CheckUndeliveredOrder()
    {
        if (mJavaClass != null)
        {
            mJavaClass.CallStatic("CheckUndeliveredOrder");
        }
    }

    public void ShowQuitDialog()
    {
        if (mJavaClass != null)
        {
            mJavaClass.CallStatic("ShowQuitDialog");
        }
    }

    public void OnGamePause()
    {
    }
}
