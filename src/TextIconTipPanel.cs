/*
 * Shows a TextIconTip: fills in the title, the text and the icon, resized to the sprite's native
 * size, then runs the base slide-in, hold and slide-out. At the end it calls the finish action and
 * deactivates itself, which frees GameTipMgr to show the next tip.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextIconTipPanel : TipPanelBase {
	
	private TextIconTip mTip = null;
	public Text m_Title = null;
	public Text m_Text = null;
	public Image m_Icon = null;
	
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
		// A tip of the wrong kind still has its finish action invoked.
		if (tip.mType != ETipType.TextIcon) {
			Debug.LogError("TextIconTipPanel.SetTip: Wrong income tip type : " + tip);
			if( tip.mFinishAction != null) {
				tip.mFinishAction();
			}
			return;
		}

		mTip = (tip as TextIconTip);
		//Setup basic UI
		m_Title.text = mTip.mTitle;
		m_Text.text = mTip.mText;
		m_Icon.sprite = mTip.mIconSprite;
		m_Icon.SetNativeSize();

		//Calculate displaying time
		float stayTime = Mathf.Min(H.GetGrossTextReadTime(mTip.mText), 7);
		stayTime = Mathf.Max(stayTime, 2);

		PlayShowAnimation(stayTime, null,
		delegate() {
			if(mTip.mFinishAction != null)
			{
				mTip.mFinishAction();
			}
			
			gameObject.SetActive(false);
		});

	}
}
