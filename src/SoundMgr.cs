// Plays the game's sound effects and the touch vibration.
using UnityEngine;

public static class SoundMgr
{
    public static void PlaySoundEffect(string name, float volume = 1f)
    {
        AudioClip clip = Resources.Load<AudioClip>("Sounds/" + name);
        AudioSource.PlayClipAtPoint(clip, Camera.main.transform.position, volume);
    }

    public static void PlayTouchFeedBack()
    {
        Handheld.Vibrate();
    }
}
