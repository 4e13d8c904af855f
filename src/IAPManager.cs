/*
 * Picks a channel-specific payment plugin at startup by adding the matching component. After 0.1 s
 * it builds a reference-name lookup from the IAP table, and after 2 s it asks the plugin to log
 * in. Payments go through the static Pay, which names this GameObject and "OnPayResult" as the
 * target for the plugin's "result|value" reply. A success calls GameLogic's Revive. A failure or
 * cancel shows an interstitial whose close callback restores the time scale, and fires
 * "IapFailed".
 */
using System;
using System.Collections.Generic;
using StaticData.Data;
using UnityEngine;
using StaticData;

/// <summary>
/// 商品信息记录
/// </summary>
public class IAPManager : MonoBehaviour
{
    //IAP plugin
    IAPPluginInterface mCurIapPlugin;

    //Iap dictionary
    Dictionary<string, IAPData> mIapDic = new Dictionary<string, IAPData>();

    public static bool mIsResurgence;

    /// <summary>
    /// Assigned in Start rather than Awake, so static calls made before this object's Start return
    /// null or do nothing.
    /// </summary>
    private static IAPManager mInstance = null;
    private void Start()
    {
        mInstance = this;

        switch (VersionInfo.mCurChannel)
        {
            case GlobalDefine.EChannel.Oppo:
                {
                    OppoMgr oppoMgr    = gameObject.AddComponent<OppoMgr>();
                    mCurIapPlugin = oppoMgr;
                    break;
                }
            case GlobalDefine.EChannel.Vivo:
                {
                    VivoMgr vivoMgr    = gameObject.AddComponent<VivoMgr>();
                    mCurIapPlugin = vivoMgr;
                    break;
                }
            case GlobalDefine.EChannel.Mz:
                {
                    MzMgr mzMgr    = gameObject.AddComponent<MzMgr>();
                    mCurIapPlugin = mzMgr;
                    break;
                }
            case GlobalDefine.EChannel.HuaWei:
                {
                    HuaWeiMgr huaWeiMgr = gameObject.AddComponent<HuaWeiMgr>();
                    mCurIapPlugin = huaWeiMgr;
                    break;
                }
            case GlobalDefine.EChannel.Mi:
                {
                    MiMgr miMgr    = gameObject.AddComponent<MiMgr>();
                    mCurIapPlugin = miMgr;
                    break;
                }
        }

        // InitIAP runs 0.1 s and StartLogin 2 s after Start; GetIAPData returns null until the
        // first has run.
        Invoke("InitIAP",0.1f);

        Invoke("StartLogin", 2f);

        // Runs in the same frame the plugin was added, after the plugin's Awake but before its
        // Start.
        if (mCurIapPlugin != null)
            mCurIapPlugin.CheckUndeliveredOrder();
    }

    void InitIAP()
    {
        //保存所有IapData
        foreach (KeyValuePair<ushort, StaticData.Data.IAPData> iter in StaticDataMgr.mInstance.mIAPDataMap)
        {
            IAPData iapData = iter.Value;

            // Only entries marked for the GooglePlay channel are stored; Add throws if two of them
            // share a reference name.
            if (iapData.mChanel == GlobalDefine.EChannel.GooglePlay)
            {//Google channel
                mIapDic.Add(iapData.mRefName, iapData);
            }
        }
    }

    static public IAPData GetIAPData(string refName)
    {
        if (mInstance == null)
        {
            return null;
        }

        if (mInstance.mIapDic.ContainsKey(refName))
        {
            return mInstance.mIapDic[refName];
        }

        return null;
    }

    void StartLogin()
    {
        if (mInstance == null)
        {
            return;
        }

        if (mInstance.mCurIapPlugin == null)
        {
            Debug.LogError("IapPlugin not available:" + VersionInfo.mCurChannel.ToString());
            return;
        }

        mInstance.mCurIapPlugin.Login(string.Empty);
    }

    static public void Pay(string payType, float yuanPrice, string productName, string productDesc)
    {
        if (mInstance == null)
        {
            return;
        }

        if (mInstance.mCurIapPlugin == null)
        {
            Debug.LogError("IapPlugin not available:" + VersionInfo.mCurChannel.ToString());
            return;
        }

        // This object's name and "OnPayResult" are passed as the callback target for the plugin's
        // reply.
        mInstance.mCurIapPlugin.Pay(payType, yuanPrice, productName, productDesc, mInstance.gameObject.name, "OnPayResult");
    }

    public void OrderInquiry()
    {
        mIsResurgence = true;
    }

    //购买回调
    public void OnPayResult(string param)
    {
        Debug.Log("OnPayResult:" + param);
		// e.g. "success|123" splits into "success" and "123". Only the lower-cased first part is
		// matched, tested in order for "succ", "fail", then "cancel"; anything else is ignored.
		// Fewer than two parts is logged and dropped.
		string[] paramArray = param.Split("|".ToCharArray());
		if(paramArray.Length < 2)
		{
			Debug.LogError("OnPayResult param errer:" + param);
			return;
		}

		string result = paramArray[0].ToLower();
		string retVal = paramArray[1];

        if (result.Contains("succ"))
        {
            GameLogic.mInstance. Revive();

             Debug.Log("购买复活成功回调");
        }
        else if (result.Contains("fail"))
        {
            // The interstitial close callback sets Time.timeScale back to 1.
            AdManager.ShowInterstitial(
                delegate()
                {
                    Time.timeScale = 1.0f;
                });
   
            EventMgr.FireEvent("IapFailed", param);
        }
        else if (result.Contains("cancel"))
        {
            AdManager.ShowInterstitial(
              delegate ()
              {
                  Time.timeScale = 1.0f;
              });

            EventMgr.FireEvent("IapFailed", param);
        }
    }
    //开场quitGame
    public void QuitGame()
    {
        Application.Quit();

    }
    /// <summary>
    /// Saves progress before quitting, which QuitGame does not.
    /// </summary>
    public void OnQuitOKBtn()
    {
        GlobalData.Save();

        Application.Quit();
    }
    public void OnQuitCancelBtn()
    {
        
    }

    
    static public void OnGamePause()
    {
        mInstance.mCurIapPlugin.OnGamePause();
    }

    void OnApplicationFocus(bool focus)
    {
    }
}
