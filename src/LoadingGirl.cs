/*
 * Starts the "run" animation on the assigned Animator each time the object is enabled.
 */
using UnityEngine;

public class LoadingGirl : MonoBehaviour
{
    public Animator m_GirlAnimator;

    void OnEnable()
    {
        m_GirlAnimator.Play("run");
    }
}
