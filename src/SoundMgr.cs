// Plays the game's sound effects and the touch vibration; the engine here has neither audio nor vibration, so both are logged.
using UnityEngine;

public static class SoundMgr
{
    public static void PlaySoundEffect(string name, float volume = 1f)
    {
        AudioClip clip = Resources.Load<AudioClip>("Sounds/" + name);
        Debug.Log("Sound " + clip.name + " volume " + volume);
    }

    public static void PlayTouchFeedBack()
    {
        Debug.Log("Vibrate");
    }
}
