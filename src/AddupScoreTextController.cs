/*
 * Shows the added-up score and combo compliments through static calls that reach whichever
 * instance is currently enabled, so callers need no reference to it. UpdateScore shows a positive
 * score in the ball colour with a jump animation. OnCombo picks a compliment by ball count, shows
 * it for one second and spawns a colour-matched combo effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddupScoreTextController : MonoBehaviour
{
	public Text m_ScoreNumberText;
	public Text m_ComplimentText;
	public Animation m_Animation;

	/// <summary>
	/// Set in OnEnable and cleared in OnDisable; while it is null both static methods return
	/// without doing anything.
	/// </summary>
	private static AddupScoreTextController mInstance = null;

	// Use this for initialization
	void Start ()
	{
		m_ComplimentText.gameObject.SetActive(false);
		m_ScoreNumberText.text = string.Empty;
	}

	void OnEnable()
	{
		mInstance = this;
	}

	void OnDisable()
	{
		mInstance = null;
	}

	public static void UpdateScore(int score, EColorType colorType)
	{
		if (mInstance == null) {
			return;
		}

		if (score <= 0) {
			mInstance.m_ScoreNumberText.text = string.Empty;
		} else {
			mInstance.m_ScoreNumberText.text = score.ToString();
			mInstance.m_ScoreNumberText.color = Board.GetColorValue(colorType);
			mInstance.m_Animation.Play("AddupScoreJump");
		}
	}
	
	public static void OnCombo(int increasedBallCount, EColorType ballType)
	{
		if (mInstance == null) {
			return;
		}

		mInstance.m_ScoreNumberText.text = string.Empty;
		mInstance.m_ComplimentText.text = string.Empty;
		// E.g. 3 balls give Compliment1, 4 or 5 give Compliment2, 6 or more give Compliment3;
		// fewer than 3 leaves the text empty, but it is still shown.
		if (increasedBallCount == 3) {
			mInstance.m_ComplimentText.text = StaticData.StringMgr.Get("Compliment1");
		} else if (increasedBallCount >= 4 && increasedBallCount < 6) {
			mInstance.m_ComplimentText.text = StaticData.StringMgr.Get("Compliment2");
		} else if (increasedBallCount >= 6) {
			mInstance.m_ComplimentText.text = StaticData.StringMgr.Get("Compliment3");
		}
		mInstance.m_ComplimentText.color = Board.GetColorValue(ballType);

		// Cancelling drops the pending hide from an earlier combo so this text stays up a full
		// second; toggling it off then on re-triggers its activation.
		mInstance.CancelInvoke();
		mInstance.m_ComplimentText.gameObject.SetActive(false);
		mInstance.m_ComplimentText.gameObject.SetActive(true);
		mInstance.Invoke("HideComplimentText", 1f);

		if (increasedBallCount > 0)
		{
			GameObject effectGameObject = null;
			// Only these four colours have an effect; any other colour spawns nothing, and the
			// null check skips the timed destroy.
			if (ballType == EColorType.Blue) {
				effectGameObject = EffectCreator.CreateEffect("ComboBlue", mInstance.m_ComplimentText.transform.position);
			} else if (ballType == EColorType.Red) {
				effectGameObject = EffectCreator.CreateEffect("ComboRed", mInstance.m_ComplimentText.transform.position);
			} else if (ballType == EColorType.Green) {
				effectGameObject = EffectCreator.CreateEffect("ComboGreen", mInstance.m_ComplimentText.transform.position);
			} else if (ballType == EColorType.Yellow) {
				effectGameObject = EffectCreator.CreateEffect("ComboYellow", mInstance.m_ComplimentText.transform.position);
			}

			if (effectGameObject != null) {
				Destroy(effectGameObject, 1f);
			}
		}
	}

	private void HideComplimentText()
	{
		m_ComplimentText.gameObject.SetActive(false);
	}
}
