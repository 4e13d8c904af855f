/*
 * Shows a ProgressTip: sets the title, the icon and the slider's start value, then slides in
 * through the base animation. Once the panel has landed it grows the slider toward the target, and
 * when the panel has left it calls the tip's finish action and deactivates.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ProgressTipPanel : TipPanelBase {

	private ProgressTip mTip = null;
	public Text m_Title = null;
	public Image m_Icon = null;
	public Slider m_Progress = null;

	void OnEnable()
	{
		// Parks the panel at a y of half its height, the height the exit animation ends on.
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
		if (tip.mType != ETipType.Progress) {
			Debug.LogError("ProgressTipPanel.SetTip: Wrong income tip type : " + tip);
			if( tip.mFinishAction != null) {
				tip.mFinishAction();
			}
			return;
		}

		mTip = (tip as ProgressTip);

		//Setup basic UI
		m_Title.text = mTip.mTitle;
		m_Icon.sprite = mTip.mIconSprite;
		m_Icon.SetNativeSize();
		m_Progress.value = mTip.mFromPercent;

		// A fixed stay, long enough for the 0.2 s delay plus growth: going from 0.2 to 0.6 at 0.8
		// per second takes 0.5 s.
		float stayTime = 1.3f;
		PlayShowAnimation(stayTime, delegate () {
			StartCoroutine(_ProgressGrowAnim(mTip.mFromPercent, mTip.mToPercent) );
		},
		delegate() {
			// The finish action runs before deactivation because OnDisable sets mTip to null, and
			// this delegate reads mTip.
			if(mTip.mFinishAction != null)
			{
				mTip.mFinishAction();
			}

			gameObject.SetActive(false);
		});
	}

	IEnumerator _ProgressGrowAnim(float from, float to)
	{
		yield return new WaitForSeconds(0.2f);
		m_Progress.value = from;

		float value = m_Progress.value;
		float growSpeed = 0.8f;
		// If to is not above from, the loop is skipped and the slider is simply set to to.
		while (value < to) {
			value += Time.deltaTime * growSpeed;

			if( value > to){
				value = to;
			}

			m_Progress.value = value;
			yield return null;
		}

		m_Progress.value = to;
	}

}
