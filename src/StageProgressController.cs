/*
 * Places a marker on a level progress bar at evenly spaced points between start and end anchors,
 * one point per level in the level table. Show animates the marker from one level to another and
 * then hides the bar. A new Show or a Hide cancels any move in progress.
 */
using UnityEngine;
using System.Collections;
using StaticData;

public class StageProgressController : MonoBehaviour {

    public GameObject m_Progress;
    public RectTransform m_StartPos;
    public RectTransform m_EndPos;
    public RectTransform m_GirlPos;

    void Start() {
        m_Progress.SetActive(false);
    }

    public void SetCurLevel(int level) {
        m_Progress.SetActive(true);
        var targetPos = GetGirlPosForLevel(level);
        m_GirlPos.anchoredPosition3D = targetPos;
    }

    public void Show(int fromLevel, int toLevel, float time) {
        // Cancels a running move, so two coroutines never write the marker at the same time.
        StopAllCoroutines();
        StartCoroutine(_ShowProcess(fromLevel, toLevel, time));
    }

    IEnumerator _ShowProcess(int fromLevel, int toLevel, float time) {
        yield return null;
        m_Progress.SetActive(false);
        m_Progress.SetActive(true);

        var fromPos = GetGirlPosForLevel(fromLevel);
        var toPos = GetGirlPosForLevel(toLevel);
        m_GirlPos.anchoredPosition3D = fromPos;
        yield return new WaitForSeconds(1.0f);

        // The first second is spent paused at the start, so time 4 leaves a 3 s slide; the slide
        // never takes less than 1 s.
        var moveTime = Mathf.Max(1.0f, time - 1.0f);
        var speed = (toPos.x - fromPos.x) / moveTime;
        var girlCurPos = fromPos;
        while (girlCurPos.x < toPos.x) {
            yield return null;
            girlCurPos.x += Time.deltaTime * speed;
            m_GirlPos.anchoredPosition3D = girlCurPos;        
        }
        m_GirlPos.anchoredPosition3D = toPos;
        yield return new WaitForSeconds(1.5f);
        Hide();
    }

    Vector3 GetGirlPosForLevel(int level) {
        var vec = (m_EndPos.anchoredPosition3D - m_StartPos.anchoredPosition3D);
        // With 11 levels on a 500-unit bar each level is 50 units apart, so level 3 lands 100
        // units from the start.
        var dis = vec.magnitude / (StaticDataMgr.mInstance.mLevelDataMap.Count - 1);
        var targetPos = m_StartPos.anchoredPosition3D + vec.normalized * dis * (level - 1);
        targetPos.y = m_GirlPos.anchoredPosition3D.y;
        return targetPos;
    }

    public void Hide() {
        StopAllCoroutines();
        m_Progress.SetActive(false);
    }

}
