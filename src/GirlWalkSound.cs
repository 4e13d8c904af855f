/*
 * Plays the left or right footstep sound effect, depending on which public method is called.
 */
using UnityEngine;

public class GirlWalkSound : MonoBehaviour
{
    public void OnLeftStep()
    {
        SoundMgr.PlaySoundEffect("Walk_L");
    }

    public void OnRightStep()
    {
        SoundMgr.PlaySoundEffect("Walk_R");
    }
}
