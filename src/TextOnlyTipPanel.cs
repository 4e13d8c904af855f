/*
 * Shows a TextOnlyTip: fills in the title and text and holds the panel down for a stay time based
 * on the text. It then calls the finish action and deactivates, which lets GameTipMgr show the
 * next tip.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextOnlyTipPanel : TipPanelBase {
	
	private TextOnlyTip mTip = null;
	public Text m_Title = null;
	public Text m_Text = null;

	/// <summary>
	/// Parks the panel at a y of half its height, the height the exit animation ends on.
	/// </summary>
	void OnEnable()
	{
		RectTransform rectTrans = this.transform as RectTransform;
		Vector3 anchoredPos = rectTrans.anchoredPosition3D;
		float panelHalfHeight = rectTrans.rect.height / 2;
		anchoredPos.y = panelHalfHeight;
		rectTrans.anchoredPosition3D = anchoredPos;
	}
	
	void OnDisable()
	{
		mTip = null;
	}
	
	public override void SetTip (TipBase tip)
	{
		if (tip.mType != ETipType.TextOnly) {
			Debug.LogError("TextIconTipPanel.SetTip: Wrong income tip type : " + tip);
			if( tip.mFinishAction != null) {
				tip.mFinishAction();
			}
			return;
		}
		
		mTip = (tip as TextOnlyTip);
		//Setup basic UI
		m_Title.text = mTip.mTitle;
		m_Text.text = mTip.mText;

		//Calculate displaying time
		float stayTime = Mathf.Min(H.GetGrossTextReadTime(mTip.mText), 7);
		stayTime = Mathf.Max(stayTime, 2);

		PlayShowAnimation(stayTime, null,
		delegate() {
			// The finish action must run before SetActive(false), because OnDisable sets mTip to
			// null.
			if(mTip.mFinishAction != null)
			{
				mTip.mFinishAction();
			}
			
			gameObject.SetActive(false);
		});
	}
}
