/*
 * Fills a scrolling list with one row per achievement each time the page is enabled, reusing rows
 * from earlier openings and cloning the sample row only when more are needed. ShowProcess hides
 * the rows, waits, then loads a few rows per frame with scrolling locked. It finally sizes the
 * content and shows the achieved/total count. ClosePage hides rows in a short cascade, then fades
 * the page out and deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class AchievementPage : MonoBehaviour
{
	public ScrollRect m_ScrollView;
	public Transform m_ContentRoot;
	public Text m_Count;
	public AchievementItem m_AchievementItemSample;
	private List<AchievementItem> mItemList = new List<AchievementItem>();

	void Start ()
	{

	}


	void OnEnable()
	{
		StartCoroutine(ShowProcess());
	}

	IEnumerator ShowProcess()
	{
		// The sample row itself becomes slot 0, so the first achievement uses it instead of a
		// clone.
		if (mItemList.Count == 0) {
			mItemList.Add(m_AchievementItemSample);
		}
		foreach (AchievementItem item in mItemList) {
			item.gameObject.SetActive(false);
		}
		yield return new WaitForSeconds(0.4f);

		m_Count.text = string.Empty;
		m_ScrollView.verticalNormalizedPosition = 1;
		m_ScrollView.vertical = false;
		RectTransform sampleRectTrans = m_AchievementItemSample.transform as RectTransform;
		float itemHeight = sampleRectTrans.rect.height;
		// Gap above the first row; e.g. height 100 at anchored y -70 gives margin 20, spacing 10,
		// and the first clone placed at y -180.
		float margin = Mathf.Abs(sampleRectTrans.anchoredPosition.y + itemHeight / 2);
		float itemSpace = 0.1f * itemHeight;
		Vector2 lastItemPos = sampleRectTrans.anchoredPosition;

		int totalCount = 0;
		int achievedCount = 0;
		List<Achievement> list = AchievementMgr.GetSortedList();
		foreach (Achievement achievement in list) {
			if (mItemList.Count <= totalCount) {
				AchievementItem newItem = Object.Instantiate(m_AchievementItemSample);
				mItemList.Add(newItem);
				newItem.name = "achievement" + totalCount;
				RectTransform rectTrans = newItem.transform as RectTransform;
				rectTrans.SetParent(m_ContentRoot);
				rectTrans.localScale = sampleRectTrans.localScale;
				rectTrans.offsetMax = sampleRectTrans.offsetMax;
				rectTrans.offsetMin = sampleRectTrans.offsetMin;
				lastItemPos.y -= (itemHeight + itemSpace);
				rectTrans.anchoredPosition = lastItemPos;
			}
			
			AchievementItem item = mItemList[totalCount];
			item.gameObject.SetActive(true);
			item.LoadAchievement(achievement);
			++totalCount;
			if (achievement.mAchieved) {
				++achievedCount;
			}

			// Yields a frame after every fifth row so long lists are spread over several frames.
			if (totalCount % 5 == 0) {
				yield return null;
			}
		}

		// Uses every row ever created, not only active ones; with the numbers above, three rows
		// give 40 + 300 + 20 = 360.
		float contentHeight = margin * 2 + mItemList.Count * itemHeight + (mItemList.Count - 1) * itemSpace;
		m_ScrollView.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, contentHeight);
		m_ScrollView.verticalNormalizedPosition = 1;
		m_Count.text = achievedCount.ToString() + " / " + totalCount.ToString();
		m_ScrollView.vertical = true;
	}

	public void ClosePage()
	{
		StartCoroutine(_CloseProcess());
	}

	IEnumerator _CloseProcess()
	{
		for (int i = 0; i < mItemList.Count; ++i) {
			AchievementItem item = mItemList[i];
			item.gameObject.SetActive(false);
			// Only the first ten hides are spaced 0.01 s apart; the remaining rows go in the same
			// frame.
			if (i < 10) {
				yield return new WaitForSeconds(0.01f);
			}
		}
		GetComponent<FadeOut>().StartFadeOut(()=>{
			gameObject.SetActive(false);
		});
		// Runs right after StartFadeOut is called, not from its completion callback.
		AchievementMgr.ReadAll();
	}
}
