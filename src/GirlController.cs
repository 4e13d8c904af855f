/*
 * Moves a character along a list of waypoints with a coroutine. It flips the sprite by the sign of
 * localScale.x, and when the direction changes it briefly shows a turn frame animation in place of
 * the main body. It cross-fades among the "walk", "shanglouti" and "stand" animator states. Only
 * one move coroutine is tracked: starting a new walk, or calling Stand, LightUp or LookUp, stops
 * it and, through EndTurn, restores the body if the stop happened during the turn pause. The
 * finish callback runs only after the whole path has been walked.
 */
using UnityEngine;
using System.Collections;
using System;

public class GirlController : MonoBehaviour
{
    public Animator m_GirlAnimator;
    public FrameAnim m_GirlTurnAnim;
    public GameObject m_GirlRoot;

    /// <summary>
    /// Handle of the running _MoveProcess; null when idle or finished, and used to stop the walk
    /// before any other movement or pose starts.
    /// </summary>
    Coroutine mMoveProcess;

    void Start()
    {
        if (m_GirlTurnAnim != null)
        {
            m_GirlTurnAnim.gameObject.SetActive(false);
        }       

        if (m_GirlRoot != null)
            m_GirlRoot.SetActive(true);
    }

    // Shows the girl again if a stopped walk was in the middle of turning round.
    void EndTurn()
    {
        if (m_GirlRoot != null && m_GirlTurnAnim)
        {
            m_GirlRoot.SetActive(true);
            m_GirlTurnAnim.gameObject.SetActive(false);
        }
    }

    public void WalkToPos(Vector3[] toPosList, Action moveFinishAction = null, float moveSpeedScale = 1.0f)
    {
        if (mMoveProcess != null)
        {
            StopCoroutine(mMoveProcess);
            EndTurn();
        }
        // Base speed is 0.9 units per second, scaled by the caller's factor and the screen adapter
        // value; e.g. with scale 2 and adapter value 1 the girl covers 1.8 units each second.
        float speed = 0.9f * moveSpeedScale * UIAdapter.ScreenRatioChangedValue;
        mMoveProcess = StartCoroutine(_MoveProcess(toPosList, speed, moveFinishAction));
    }

    IEnumerator _MoveProcess(Vector3[] toPosList, float speed, Action moveFinishAction)
    {
        yield return null;

        //一段一段走
        foreach (Vector3 toPos in toPosList)
        {
            //行走方向判断
            Vector3 startPosition = transform.position;
            // Each segment starts from the current position rather than the previous target, so
            // distance and direction always match where the girl actually stands.
            Vector3 moveDir = toPos - startPosition;
            float totalDistance = moveDir.magnitude;
            moveDir.Normalize();

            // A segment with zero x movement changes no facing and plays no turn.
            if (moveDir.x > 0.0f && IsFacingLeft())
            {
                FaceRight();

                if (m_GirlRoot != null && m_GirlTurnAnim)
                {
                    m_GirlRoot.SetActive(false);
                    m_GirlTurnAnim.gameObject.SetActive(true);

                    // For these 0.15 seconds the body root is hidden and the turn animation shown;
                    // EndTurn reverses this if the coroutine is stopped here.
                    yield return new WaitForSeconds(0.15f);

                    m_GirlRoot.SetActive(true);
                    m_GirlTurnAnim.gameObject.SetActive(false);
                }
            }
            else if (moveDir.x < 0.0f && IsFacingRight())
            {
                FaceLeft();

                if (m_GirlRoot != null && m_GirlTurnAnim)
                {
                    m_GirlRoot.SetActive(false);
                    m_GirlTurnAnim.gameObject.SetActive(true);

                    yield return new WaitForSeconds(0.15f);

                    m_GirlRoot.SetActive(true);
                    m_GirlTurnAnim.gameObject.SetActive(false);
                }
            }

            // Picks "shanglouti" when vertical movement is at least 0.3 of horizontal; e.g.
            // direction (0.95, 0.31) gives 0.31 ≥ 0.285 and picks it, while (0.96, 0.28) gives
            // 0.28 < 0.288 and walks.
            if (Mathf.Abs(moveDir.y) >= Mathf.Abs(moveDir.x) * 0.3f)
            {
                float lastNormalizedTime = 0f;
                float transitionDuration = 0.1f;
                AnimatorStateInfo curStateInfo = m_GirlAnimator.GetCurrentAnimatorStateInfo(0);
                // When switching from the other movement state, its normalizedTime is carried over
                // and the fade lengthened to 0.2 s, so the stepping cycle continues instead of
                // restarting.
                if (curStateInfo.IsName("walk"))
                {
                    lastNormalizedTime = curStateInfo.normalizedTime;
                    transitionDuration = 0.2f;
                }
                m_GirlAnimator.CrossFade("shanglouti", transitionDuration, 0, lastNormalizedTime);
            }
            else
            {
                float lastNormalizedTime = 0f;
                float transitionDuration = 0.1f;
                AnimatorStateInfo curStateInfo = m_GirlAnimator.GetCurrentAnimatorStateInfo(0);
                if (curStateInfo.IsName("shanglouti"))
                {
                    lastNormalizedTime = curStateInfo.normalizedTime;
                    transitionDuration = 0.2f;
                }
                m_GirlAnimator.CrossFade("walk", transitionDuration, 0, lastNormalizedTime);
            }

            yield return new WaitForSeconds(0.1f);

            //行走之中
            float walkedDistance = 0.0f;
            // Mathf.Min clamps the last step so the girl lands exactly on the waypoint; a
            // zero-length segment skips the loop entirely.
            while (walkedDistance < totalDistance)
            {
                walkedDistance = Mathf.Min(totalDistance, walkedDistance + Time.deltaTime * speed);
                transform.position = startPosition + moveDir * walkedDistance;
                yield return null;
            }
        }

        m_GirlAnimator.CrossFade("stand", 0.15f);

        //roll back and stand
        yield return new WaitForSeconds(0.1f);

        // Cleared before the callback, so a callback that starts another walk or pose finds no
        // running move to stop.
        mMoveProcess = null;
        if (moveFinishAction != null)
            moveFinishAction();
    }

    public void Stand()
    {
        if (mMoveProcess != null)
        {
            StopCoroutine(mMoveProcess);
            EndTurn();
        }
        mMoveProcess = null;
        m_GirlAnimator.CrossFade("stand", 0.05f);
    }

    public void LightUp()
    {
        if (mMoveProcess != null)
        {
            StopCoroutine(mMoveProcess);
            EndTurn();
        }
        mMoveProcess = null;
        m_GirlAnimator.CrossFade("diandeng", 0.05f);
    }

    public void LookUp()
    {
        if (mMoveProcess != null)
        {
            StopCoroutine(mMoveProcess);
            EndTurn();
        }
        mMoveProcess = null;
        m_GirlAnimator.CrossFade("stand_lookup", 0.2f);
    }

    /// <summary>
    /// Changes only the sign, keeping the magnitude of the x scale.
    /// </summary>
    public void FaceLeft()
    {
        Vector3 scale = transform.localScale;
        scale.x = -Mathf.Abs(scale.x);
        transform.localScale = scale;
    }

    public bool IsFacingLeft()
    {
        return transform.localScale.x < 0f;
    }

    public void FaceRight()
    {
        Vector3 scale = transform.localScale;
        scale.x = Mathf.Abs(scale.x);
        transform.localScale = scale;
    }

    /// <summary>
    /// A zero x scale counts as facing neither way, so _MoveProcess never triggers a turn from it.
    /// </summary>
    public bool IsFacingRight()
    {
        return transform.localScale.x > 0f;
    }
}
