/*
 * Starts Umeng analytics with logging turned on, then offers buttons that load the Dplus or Game
 * scene or return to UmengDemo.
 */
using UnityEngine;

public class AnalyticsEntry : MonoBehaviour {
	
	void Start () {
		// Start runs once when the scene loads, before the first OnGUI call.
		Umeng.Analytics.Start();
		Umeng.Analytics.SetLogEnabled(true);
	}
	
	void OnGUI()
	{
        if (GUI.Button(new Rect(150, 100, 500, 100), "Dplus"))
        {
            Application.LoadLevel("Dplus");
        }

        if (GUI.Button(new Rect(150, 300, 500, 100), "Game"))
        {
            Application.LoadLevel("Game");
        }

        if (GUI.Button(new Rect(150, 500, 500, 100), "back"))
        {
            Application.LoadLevel("UmengDemo");
        }
	}
}
