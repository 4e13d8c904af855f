/*
 * Animates the level map. Outside the Game scene it scrolls to the current level, walks the girl
 * up to it and then loads Game. ShowLevelPassAnimation instead lights the passed level's tower and
 * walks the girl on to the next level. Both paths find the scroll target the same way: a helper
 * object is placed at screen centre, and its local y is compared with the girl's. Both also
 * bracket the girl's walk between the "ShowSkipButton" and "HideSkipButton" events.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelPage : MonoBehaviour 
{
    public GameObject m_StartGirlPos = null;
    public GirlController m_GirlController = null;
    public LevelIcon[] mLevelIcons = null;
    public ScrollRect m_MapScroll = null;
    public GameObject m_PosCalculateHelperObj = null;

    public StageProgressController m_StageProgress = null;

    void Start() 
    {
        for (int i = 0; i < mLevelIcons.Length; ++i)
        {
            LevelIcon icon = mLevelIcons[i];
            // The array index fixes the level ID: mLevelIcons[i] is level i+1. Every other lookup
            // here uses that rule, so element order must match level order.
            icon.LoadLevel((ushort)(i+1));
        }
    }

    void OnEnable()
    {
        m_StageProgress.Hide();

        if (SceneManager.GetActiveScene().name == "Game")
        {
        }
        else
        {
            // In the Game scene nothing starts here; that scene drives the map through
            // ShowLevelPassAnimation.
            StartCoroutine(StartMapScrollForMenu(0.5f));
        }
    }

    IEnumerator StartMapScrollForMenu(float delay)
    {
        // The map starts at the top, where the normalized position is 1. The scroll below only
        // moves downward from there.
        m_MapScroll.verticalNormalizedPosition = 1;

        ushort toLevel = GlobalData.CurLevel;
        m_GirlController.transform.position = m_StartGirlPos.transform.position;
        if (toLevel > 1)
        {
            // The girl starts on the previous level's platform: level toLevel-1 is index
            // toLevel-2. Only z is kept from her own position, so her draw depth stays the same.
            Vector3 curLevelStandPos = mLevelIcons[toLevel-2].m_GirlStandPos.position;
            curLevelStandPos.z = m_GirlController.transform.position.z;
            m_GirlController.transform.position = curLevelStandPos;
            // Odd levels face left and even levels face right. The same parity rule is used in
            // _LevelPassedProcess.
            if (toLevel % 2 == 1)
            {
                m_GirlController.FaceLeft();
            }
            else
            {
                m_GirlController.FaceRight();
            }
        }

        yield return new WaitForSeconds(delay);
        
        Vector3 screenMiddleWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width/2, Screen.height/2, 0));
        // Offsetting the screen centre by the gap between levels 1 and 2 leaves room for one level
        // step. This needs at least two icons.
        m_PosCalculateHelperObj.transform.position = screenMiddleWorldPos + (mLevelIcons[0].transform.position - mLevelIcons[1].transform.position);
        Vector3 localMoveDir = m_PosCalculateHelperObj.transform.localPosition - m_GirlController.transform.localPosition;

        float scrollSize = m_MapScroll.content.rect.height - m_MapScroll.viewport.rect.height;
        // Worked example: with content height 3000 and viewport height 1000, scrollSize is 2000. A
        // local y gap of 400 gives 0.2, so the target from the top is 0.8.
        float normalizedDelta = localMoveDir.y / scrollSize;
        float scrollToLevelPos = m_MapScroll.verticalNormalizedPosition - normalizedDelta;

        float scrollPos = m_MapScroll.verticalNormalizedPosition;
        float scrollSpeed = 1;
        // The loop only runs while the target is below the current position. If it is not, the
        // view snaps straight to the target below.
        while (scrollPos > scrollToLevelPos)
        {
            if (Mathf.Abs(scrollPos-scrollToLevelPos) <= 0.3f)
            {
                // The speed starts at 1 normalized unit per second. Within 0.3 of the target it
                // slows by 1.8 per second, but never below 0.2.
                scrollSpeed = Mathf.Max(scrollSpeed - 1.8f * Time.deltaTime, 0.2f);
            }
            scrollPos -= Time.deltaTime * scrollSpeed;
            m_MapScroll.verticalNormalizedPosition = scrollPos;
            yield return null;
        }

        // Stepping by deltaTime can overshoot, so the view is set exactly to the target.
        m_MapScroll.verticalNormalizedPosition = scrollToLevelPos;
        yield return new WaitForSeconds(1f);

        EventMgr.FireEvent("ShowSkipButton");

        Vector3 girlToPos1 = mLevelIcons[0].m_StairEndPos.position;
        girlToPos1.z = m_GirlController.transform.position.z;
        Vector3 girlToPos2 = mLevelIcons[0].m_GirlStandPos.position;
        girlToPos2.z = m_GirlController.transform.position.z;
        // The walk goes to the stair end and then to the stand position of level toLevel, at index
        // toLevel-1. When toLevel is 0 or 1 it uses level 1's points instead. This requires
        // toLevel to be no more than the icon count.
        if (toLevel > 1)
        {
            girlToPos1 = mLevelIcons[toLevel-1].m_StairEndPos.position;
            girlToPos1.z = m_GirlController.transform.position.z;
            girlToPos2 = mLevelIcons[toLevel-1].m_GirlStandPos.position;
            girlToPos2.z = m_GirlController.transform.position.z;
        }

        m_GirlController.WalkToPos(new Vector3[] { girlToPos1, girlToPos2 },
            () =>
        {
            m_GirlController.LookUp();

            // On arrival the girl looks up, the skip button hides at once, and Game loads 0.9
            // seconds later with timeScale restored to 1.
            EventMgr.DelayAction(()=>{
                Time.timeScale = 1f;
                SceneLoader.LoadScene("Game");
            }, 0.9f);
            
            EventMgr.FireEvent("HideSkipButton");
        },1f);

        // The progress display starts while the walk is still running. It covers the previous
        // level (at least 1) up to toLevel.
        m_StageProgress.Show(Mathf.Max(1,toLevel-1),toLevel,5f);
    }

    public void ShowLevelPassAnimation(ushort levelID, System.Action finishAction)
    {
        // The 0.5-second delay is the pause between placing the girl and her LightUp.
        StartCoroutine(_LevelPassedProcess(levelID, 0.5f, finishAction));
    }

    IEnumerator _LevelPassedProcess(ushort curLevelID, float delay ,System.Action finishAction)
    {
        // The first frame is skipped before the camera and layout are read.
        yield return null;
        LevelIcon turnOnLevelIcon = null;
        // Level ID 0 has no icon, so only finishAction runs.
        if (curLevelID < 1)
        {
            if (finishAction != null)
            {
                finishAction();
            }
            yield break;
        }
        turnOnLevelIcon = mLevelIcons[curLevelID-1];
        // The tower is forced off first, so the light-up later in this sequence is visible.
        turnOnLevelIcon.TurnOff();

        m_GirlController.transform.position = m_StartGirlPos.transform.position;

        Vector3 girlStandPos = turnOnLevelIcon.m_GirlStandPos.position;
        girlStandPos.z = m_GirlController.transform.position.z;
        m_GirlController.transform.position = girlStandPos;
        if (curLevelID % 2 == 1)
        {
            m_GirlController.FaceLeft();
        }
        else
        {
            m_GirlController.FaceRight();
        }
            
        Vector3 screenMiddleWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width/2, Screen.height/2, 0));
        m_PosCalculateHelperObj.transform.position = screenMiddleWorldPos + (mLevelIcons[0].transform.position - mLevelIcons[1].transform.position);
        Vector3 localMoveDir = m_PosCalculateHelperObj.transform.localPosition - m_GirlController.transform.localPosition;

        float scrollSize = m_MapScroll.content.rect.height - m_MapScroll.viewport.rect.height;
        float normalizedDelta = localMoveDir.y / scrollSize;
        // Unlike the menu path, this jumps straight to the level with no animated scroll.
        m_MapScroll.verticalNormalizedPosition = m_MapScroll.verticalNormalizedPosition - normalizedDelta;

        yield return new WaitForSeconds(delay);

        m_GirlController.LightUp();

        yield return new WaitForSeconds(1.5f);
        turnOnLevelIcon.TurnOn();

        SoundMgr.PlaySoundEffect("LightupTower");


        // The effect sits 0.8 units above the icon and 1 unit lower in z, and is destroyed after
        // 0.8 seconds.
        GameObject turnOnEff = EffectCreator.CreateEffect("TowerTurnOn",
            turnOnLevelIcon.transform.position + new Vector3(0f,0.8f,-1));
        Destroy(turnOnEff, 0.8f);

        EventMgr.FireEvent("ShowSkipButton");
        yield return new WaitForSeconds(1f);

        ushort nextLevelID = (ushort)(curLevelID + 1);
        // The girl walks on only if level data holds the next ID. Otherwise finishAction runs at
        // once, and neither HideSkipButton nor m_StageProgress.Hide is called.
        if (StaticData.StaticDataMgr.mInstance.mLevelDataMap.ContainsKey(nextLevelID))
        {
            // This needs an icon at index nextLevelID-1 for every level the data contains.
            Vector3 girlToPos1 = mLevelIcons[nextLevelID-1].m_StairEndPos.position;
            girlToPos1.z = m_GirlController.transform.position.z;
            Vector3 girlToPos2 = mLevelIcons[nextLevelID-1].m_GirlStandPos.position;
            girlToPos2.z = m_GirlController.transform.position.z;
            m_GirlController.WalkToPos(new Vector3[] {
                girlToPos1, girlToPos2
            },
            () =>
            {
                EventMgr.FireEvent("HideSkipButton");
                m_StageProgress.Hide();
                if (finishAction != null)
                {
                    finishAction();
                }
            },1f);

            m_StageProgress.Show(Mathf.Max(1,nextLevelID-1), nextLevelID, 4f);
        }
        else if (finishAction != null)
        {
            finishAction();
        }
    }
}
