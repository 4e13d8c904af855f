/*
 * Forwards payment, undelivered-order checks and the quit dialog to a Java plugin class. Awake
 * sets mInstance and tries to load the class; if that fails, Start clears mInstance and destroys
 * the component. MenuMgr.ShowQuit reaches ShowQuitDialog through mInstance.
 */
using UnityEngine;

public class OppoMgr : MonoBehaviour, IAPPluginInterface
{
	public static OppoMgr mInstance = null;
	
	private AndroidJavaClass mJavaClass = null;
	void Awake()
	{
		mInstance = this;
		try
		{
            mJavaClass = new AndroidJavaClass("com.dorriza.plugin.oppo.OppoPlugin");
        }
		catch (System.Exception ex)
		{
			Debug.LogError(ex);
		}
	}
	
	void Start () 
	{
		if (mJavaClass == null)
		{
			mInstance = null;
			GameObject.Destroy(this);
		}
	}

	public void Login(string param)
	{
	}

	public void Pay(string payType, float yuanPrice, string productName, string productDesc, string callBackObj, string callBackkMsg)
	{
		if (mJavaClass != null)
		{
			// The price is converted to integer hundredths, rounded half up. For example, 12.5
			// becomes 1250.
			float price = yuanPrice*100;
			int priceToInt = (int)(price + 0.5f);
			mJavaClass.CallStatic("Pay", payType, priceToInt, productName, productDesc, callBackObj, callBackkMsg);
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

        // The log is written even when the Java class did not load.
        Debug.Log("显示退出对话框");

        if (mJavaClass != null)
        {
            mJavaClass.CallStatic("ShowQuitDialog");
        }
	}

    public void OnGamePause()
    {
    }
}
