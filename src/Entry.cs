/*
 * Draws three immediate-mode buttons that load the analytics, push and social demo scenes by name;
 * each scene must be included in the build.
 */
using UnityEngine;

public class Entry : MonoBehaviour {
    /// <summary>
    /// OnGUI runs for every GUI event, so the buttons are drawn again and checked each frame.
    /// </summary>
    void OnGUI()
    {
        if (GUI.Button(new Rect(150, 100, 500, 100), "AnalyticsEntry"))
        {
            Application.LoadLevel("AnalyticsEntry");
        }

        if (GUI.Button(new Rect(150, 300, 500, 100), "Push"))
        {
            Application.LoadLevel("PushDemo");
        }

        if (GUI.Button(new Rect(150, 500, 500, 100), "Social"))
        {
            Application.LoadLevel("SocialDemo");
        }
    }
}
