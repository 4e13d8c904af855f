/*
 * Static wrappers log each analytics event and pass it to the same-named static method of an
 * Android Java plugin class. Awake records the instance and looks up that class, and a failed
 * lookup is logged and leaves the class null. Every wrapper checks both the instance and the class
 * first. Calls made before any Awake, or after a failed lookup, are therefore logged but not sent.
 * An instance that wakes later replaces the stored one.
 */
using UnityEngine;

/// <summary>
/// Payment channels, sent to the plugin as their integer values from 1 to 8.
/// </summary>
public enum EUmengPaySource
{
	AppStore_Or_GooglePay = 1,
	支付宝 = 2,
	网银 = 3,
	财付通 = 4,
	移动通信 = 5,
	联通通信 = 6,
	电信通信 = 7,
	paypal = 8,
}

public class UmengMgr : MonoBehaviour
{
	/// <summary>
	/// Set by the most recent Awake and read by every static wrapper.
	/// </summary>
	private static UmengMgr mInstance = null;

	/// <summary>
	/// Stays null when the lookup fails, which makes every wrapper log-only.
	/// </summary>
	private AndroidJavaClass mJavaClass = null;

	void Awake()
	{
		mInstance = this;
		UnityEngine.Debug.Log("UmengMgr.Awake");
		try
		{
			// The class name must match the plugin packaged with the Android build.
			mJavaClass = new AndroidJavaClass("com.garravan.umengplugin.UmengPlugin");
		}
		catch(System.Exception e)
		{
			UnityEngine.Debug.LogError(e);
		}
	}

	public static void SetPlayerLevel(int level)
	{
		UnityEngine.Debug.Log("UmengMgr.SetPlayerLevel(" + level + ")");
		if(mInstance != null && mInstance.mJavaClass != null)
			mInstance.mJavaClass.CallStatic("SetPlayerLevel", level);
	}

	/// <summary>
	/// Level events take the level as a string, unlike SetPlayerLevel's integer.
	/// </summary>
	public static void StartLevel(string level)
	{
		UnityEngine.Debug.Log("UmengMgr.StartLevel(" + level + ")");
		if(mInstance != null && mInstance.mJavaClass != null)
			mInstance.mJavaClass.CallStatic("StartLevel", level);
	}

	public static void FinishLevel(string level)
	{
		UnityEngine.Debug.Log("UmengMgr.FinishLevel(" + level + ")");
		if(mInstance != null && mInstance.mJavaClass != null)
			mInstance.mJavaClass.CallStatic("FinishLevel", level);
	}
	
	public static void FailedLevel(string level)
	{
		UnityEngine.Debug.Log("UmengMgr.FailedLevel(" + level + ")");
		if(mInstance != null && mInstance.mJavaClass != null)
			mInstance.mJavaClass.CallStatic("FailedLevel", level);
	}
	
	// 充值
	public static void Pay(double money, double coin, EUmengPaySource source)
	{
		UnityEngine.Debug.Log("UmengMgr.Pay(" + money + "," + coin + ")");
		if(mInstance != null && mInstance.mJavaClass != null)
			mInstance.mJavaClass.CallStatic("Pay", money, coin, (int)source);
	}
	
	// 充值指定金额获得指定道具
	public static void Pay(double money, string item, int number, double price, EUmengPaySource source)
	{
		UnityEngine.Debug.Log("UmengMgr.Pay(" + money + "," + item + ")");
		// Both Pay overloads call the plugin's Pay, and only their argument lists differ.
		if(mInstance != null && mInstance.mJavaClass != null)
			mInstance.mJavaClass.CallStatic("Pay", money, item, number, price, (int)source);
	}
	
	// 购买道具
	public static void Buy(string item, int number, double price)
	{
		UnityEngine.Debug.Log("UmengMgr.Buy(" + item + "," + number + ")");
		if(mInstance != null && mInstance.mJavaClass != null)
			mInstance.mJavaClass.CallStatic("Buy", item, number, price);
	}
	
	// 使用道具
	public static void Use(string item, int number, double price)
	{
		UnityEngine.Debug.Log("UmengMgr.Use(" + item + "," + number + ")");
		if(mInstance != null && mInstance.mJavaClass != null)
			mInstance.mJavaClass.CallStatic("Use", item, number, price);
	}
	
	// 获得或赠送道具
	public static void Bonus(string item, int num, double price, int trigger)
	{
		UnityEngine.Debug.Log("UmengMgr.Bonus(" + item + "," + num + ")");
		if(mInstance != null && mInstance.mJavaClass != null)
			mInstance.mJavaClass.CallStatic("Bonus", item, num, price, trigger);
	}
	
	// 登陆账号
	public static void OnProfileSignIn(string sourceName, string userID)
	{
		UnityEngine.Debug.Log("UmengMgr.OnProfileSignIn(" + sourceName + "," + userID + ")");
		if(mInstance != null && mInstance.mJavaClass != null)
			mInstance.mJavaClass.CallStatic("OnProfileSignIn", sourceName, userID);
	}
	
	// 登出账号
	public static void OnProfileSignOff()
	{
		UnityEngine.Debug.Log("UmengMgr.OnProfileSignOff()");
		if(mInstance != null && mInstance.mJavaClass != null)
			mInstance.mJavaClass.CallStatic("OnProfileSignOff");
	}
	
	// 自定义事件
	public static void OnEvent(string eventName, string param)
	{
		UnityEngine.Debug.Log("UmengMgr.OnEvent(" + eventName + ", " + param + ")");
		if(mInstance != null && mInstance.mJavaClass != null)
			mInstance.mJavaClass.CallStatic("OnEvent", eventName, param);
	}
	
	// 统计页面
	public static void PageBegin(string pageName)
	{
		// The page wrappers are the only ones that log nothing.
		if(mInstance != null && mInstance.mJavaClass != null)
			mInstance.mJavaClass.CallStatic("PageBegin", pageName);
	}
	
	// 统计页面
	public static void PageEnd(string pageName)
	{
		if(mInstance != null && mInstance.mJavaClass != null)
			mInstance.mJavaClass.CallStatic("PageEnd", pageName);
	}
}
