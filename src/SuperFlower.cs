/*
 * Handles dimming and selection messages for a super flower by tinting its sprite and crossfading
 * its animator.
 */
using UnityEngine;

public class SuperFlower : MonoBehaviour
{
    public Animator m_Animator;

    public void SetDark()
    {
        GetComponent<SpriteRenderer>().color = Color.gray;
    }

    public void SetNormal()
    {
        GetComponent<SpriteRenderer>().color = Color.white;
    }

    public void Selected()
    {
        // The time offset is the z rotation divided by -360; a 90 degree rotation gives -0.25.
        float rot = transform.localRotation.eulerAngles.z/(-360f);
        m_Animator.CrossFade("LinedUp", 0.1f, 0, rot);
    }

    public void Unselected()
    {
        float rot = transform.localRotation.eulerAngles.z/(-360f);
        m_Animator.CrossFade("Normal", 0.1f, 0, rot);
    }
}
