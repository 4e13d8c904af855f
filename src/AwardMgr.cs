/*
 * Runs a day-based award screen. The claim button disables itself and sets a flag that
 * AddItemProcess polls every 0.1 s. After that, the day's check mark pops to 1.5 scale, the award
 * callback runs and the Menu scene loads 2.75 s later. LoadDayIcons ticks days numbered up to
 * lastDayNumber and marks the current day green. Start loads the Menu scene at once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AwardMgr : MonoBehaviour
{
	public GameObject m_AwardDialog;
	public AwardDayIcon[] m_AwardDayIconList;
	public GameObject m_CloseBtn;

	public Text m_AwardCount;
	public Button m_ClamAwardButton;

	private bool mStartClaimAnim;

	void Start ()
	{
		SceneManager.LoadScene("Menu");
	}

	public void OnClaimBtn()
	{
		m_ClamAwardButton.interactable = false;
		mStartClaimAnim = true;
	}

	public void OnCloseBtn()
	{
		SceneManager.LoadScene("Menu");
	}

	private static bool mReturnFromMenu = false;

	private void LoadDayIcons(int lastDayNumber, int curDayNumber)
	{
		foreach (AwardDayIcon dayIcon in m_AwardDayIconList) {
			if (dayIcon.m_Day <= lastDayNumber) {
				dayIcon.m_CheckMark.gameObject.SetActive(true);
			} else if (dayIcon.m_Day == lastDayNumber +1) {
				dayIcon.m_CheckMark.gameObject.SetActive(false);
			} else {
				dayIcon.m_CheckMark.gameObject.SetActive(false);
			}

			if (curDayNumber == dayIcon.m_Day) {
				dayIcon.m_CurDayIcon.enabled = true;
				dayIcon.m_ItemCountText.color = Color.green;
			} else {
				dayIcon.m_CurDayIcon.enabled = false;
				dayIcon.m_ItemCountText.color = Color.white;
			}
		}
	}

	private IEnumerator AddItemProcess(int dayNumber, System.Action addItemAction)
	{
		while (!mStartClaimAnim) {
			yield return new WaitForSeconds(0.1f);
		}
		// Day numbers are 1-based; an out-of-range day ends the coroutine without running the
		// callback or loading Menu.
		if (dayNumber < 1 || dayNumber > m_AwardDayIconList.Length) {
			yield break;
		}
		AwardDayIcon dayIcon = m_AwardDayIconList[dayNumber - 1];
		dayIcon.m_CheckMark.gameObject.SetActive(true);
		iTween.ScaleTo(dayIcon.m_CheckMark.gameObject, 1.5f * Vector3.one, 0.2f);
		addItemAction();
		yield return new WaitForSeconds(0.25f);
		iTween.ScaleTo(dayIcon.m_CheckMark.gameObject, Vector3.one, 0.2f);
		yield return new WaitForSeconds(2.5f);
		SceneManager.LoadScene("Menu");
	}
}
