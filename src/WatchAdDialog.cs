/*
 * Shows a dialog offering a rewarded ad. The static Show fills in the mode and callbacks on the
 * single scene instance. The watch button plays the ad and runs the finish callback once it is
 * awarded; the close button hides the dialog and runs the cancel callback.
 */
using UnityEngine;

public class WatchAdDialog : MonoBehaviour 
{
	public GameObject m_CanvasUI = null;
	public GameObject m_WatchAdBonusUI = null;
	public GameObject m_WatchAdContinueUI = null;

	public enum EType
	{
		Bonus,
		Continue
	}
	
	private static WatchAdDialog mInstance = null;
	private System.Action mWatchAdFinishAction = null;
	private System.Action mWatchAdCancelAction = null;
	private EType mType = EType.Bonus;
	void Start () 
	{
		m_CanvasUI.SetActive(false);
		// Registration happens in Start, so a Show call made earlier in the same scene load is
		// dropped.
		mInstance = this;
	}
	
	public static void Show(EType type, System.Action finishAction = null, System.Action cancelAction = null)
	{
		// Without an instance the call does nothing, and neither callback will ever run.
		if (mInstance == null)
		{
			return;
		}
		mInstance.mType = type;
		// Each Show overwrites the callbacks from the previous one.
		mInstance.mWatchAdFinishAction = finishAction;
		mInstance.mWatchAdCancelAction = cancelAction;
		mInstance.m_CanvasUI.SetActive(true);
		if(mInstance.mType==EType.Bonus){
			mInstance.m_WatchAdBonusUI.SetActive(true);
			mInstance.m_WatchAdContinueUI.SetActive(false);
		} else if(mInstance.mType==EType.Continue){
			mInstance.m_WatchAdBonusUI.SetActive(false);
			mInstance.m_WatchAdContinueUI.SetActive(true);
		}
	}

	public void OnWatchAdBtn()
	{
		SoundMgr.PlaySoundEffect("ButtonClick");
		// The dialog stays visible while the ad plays. It only hides when the award callback
		// fires.
		AdManager.ShowAwardedAd(()=>{
			OnWatchAdAward();
		});
	}

	public void OnCloseBtn()
	{
		m_CanvasUI.SetActive(false);
		SoundMgr.PlaySoundEffect("ButtonClick");
		if (mWatchAdCancelAction != null)
		{
			mWatchAdCancelAction();

		}
	}

	public void OnWatchAdAward()
	{
		m_CanvasUI.SetActive(false);
		if (mWatchAdFinishAction != null)
		{
			mWatchAdFinishAction();
			
		}
	}

}
