/*
 * Fades a full-screen black mask in and out to cover changes to the level canvas. The pass
 * sequence reveals the other objects and starts LevelPage's pass animation while the mask is
 * opaque. The hide sequence hides them and then deactivates the whole canvas. Enabling resets
 * everything to hidden and shows a banner ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameCanvasOfLevel : MonoBehaviour
{
    public SpriteRenderer m_BlackMask;
    public GameObject[] m_OthersExceptBlackMask;

    public LevelPage m_LevelPage;

    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        foreach (var go in m_OthersExceptBlackMask)
        {
            go.SetActive(false);
        }
        m_BlackMask.gameObject.SetActive(false);

        AdManager.ShowBanner();
    }

    public void ShowLevelPassAnimation(ushort levelID, System.Action finishAction)
    {
        StartCoroutine(_ShowProcess(levelID, finishAction));
    }

    /// <summary>
    /// The fade-in raises alpha by 1 per second, taking about 1 s, and the fade-out lowers it by
    /// 1.5 per second, taking about 0.67 s. The Min/Max clamps make each loop end at exactly 1 or
    /// 0.
    /// </summary>
    private IEnumerator _ShowProcess(ushort levelID, System.Action finishAction)
    {
        foreach (var go in m_OthersExceptBlackMask)
        {
            go.SetActive(false);
        }

        m_BlackMask.gameObject.SetActive(true);
        Color color = m_BlackMask.color;
        color.a = 0;
        m_BlackMask.color = color;
        while (color.a < 1)
        {
            color.a += Time.deltaTime;
            color.a = Mathf.Min(1, color.a);
            m_BlackMask.color = color;
            yield return null;
        }

        foreach (var go in m_OthersExceptBlackMask)
        {
            go.SetActive(true);
        }

        // finishAction is passed to LevelPage; this coroutine neither waits for it nor invokes it.
        m_LevelPage.ShowLevelPassAnimation(levelID, finishAction);

        yield return null;

        while (color.a > 0)
        {
            color.a -= Time.deltaTime * 1.5f;
            color.a = Mathf.Max(0, color.a);
            m_BlackMask.color = color;
            yield return null;
        }

        m_BlackMask.gameObject.SetActive(false);
    }

    public void Hide()
    {
        StartCoroutine(_HideProcess());
    }

    private IEnumerator _HideProcess()
    {
        m_BlackMask.gameObject.SetActive(true);
        Color color = m_BlackMask.color;
        color.a = 0;
        m_BlackMask.color = color;
        while (color.a < 1)
        {
            color.a += Time.deltaTime;
            color.a = Mathf.Min(1, color.a);
            m_BlackMask.color = color;
            yield return null;
        }

        foreach (var go in m_OthersExceptBlackMask)
        {
            go.SetActive(false);
        }

        yield return null;

        while (color.a > 0)
        {
            color.a -= Time.deltaTime * 1.5f;
            color.a = Mathf.Max(0, color.a);
            m_BlackMask.color = color;
            yield return null;
        }

        m_BlackMask.gameObject.SetActive(false);

        // Deactivating the object also stops this coroutine, so this must be the last step.
        gameObject.SetActive(false);
    }
}
