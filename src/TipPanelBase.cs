/*
 * Base for the tip panels. A subclass's SetTip fills in its UI and calls PlayShowAnimation, whose
 * coroutine drops the panel down, holds it, raises it back and reports each phase through
 * callbacks. A click wired to OnTipPanelClicked ends the hold early.
 */
using UnityEngine;
using System.Collections;

public abstract class TipPanelBase : MonoBehaviour {
	private bool mClicked = false;

	public abstract void SetTip(TipBase tip);

	protected void PlayShowAnimation(float stayTime, System.Action comeOutFinishedAction, System.Action goAwayFinishAction)
	{
		StartCoroutine(_PlayShowAnimation(stayTime, comeOutFinishedAction, goAwayFinishAction));
	}
	IEnumerator _PlayShowAnimation(float stayTime, System.Action comeOutFinishedAction, System.Action goAwayFinishAction)
	{
		// Reset for each show so that a click from an earlier tip cannot cut this one short.
		mClicked = false;
		//Calculate basic position
		float moveSpeed = 350.0f;
		RectTransform rectTrans = this.transform as RectTransform;
		float panelHalfHeight = rectTrans.rect.height / 2;
		Vector3 anchoredPos = rectTrans.anchoredPosition3D;
		anchoredPos.y = panelHalfHeight + 5;
		rectTrans.anchoredPosition3D = anchoredPos;
		// Example: a height of 100 gives a start of 55 and a rest position of -90, a 145-unit drop
		// that takes about 0.41 s at 350 units per second.
		float downPos = -(panelHalfHeight * 1.8f);
		
		//Drop down
		while (anchoredPos.y > downPos) {
			anchoredPos.y -= Time.deltaTime * moveSpeed;
			rectTrans.anchoredPosition3D = anchoredPos;
			yield return null;
		}
		anchoredPos.y = downPos; //True position
		rectTrans.anchoredPosition3D = anchoredPos;
		
		if (comeOutFinishedAction != null) {
			comeOutFinishedAction();
		}

		//Wait for several time
		float pastTime = 0;
		while (pastTime < stayTime) {
			pastTime += Time.deltaTime;
			// A click during the drop also counts and ends the hold on its first frame.
			if( mClicked){
				break;
			}
			yield return null;
		}

		//Goaway
		while (anchoredPos.y < panelHalfHeight) {
			anchoredPos.y += Time.deltaTime * moveSpeed;
			rectTrans.anchoredPosition3D = anchoredPos;
			yield return null;
		}
		
		if (goAwayFinishAction != null) {
			goAwayFinishAction();
		}
	}

	public void OnTipPanelClicked()
	{
		mClicked = true;
	}
}
