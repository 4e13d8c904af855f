/*
 * Keeps its object alive across scene loads and forwards app pause, resume and quit to the Umeng
 * Analytics session calls.
 */
using UnityEngine;
using Umeng;

public class UmengManager : MonoBehaviour 
{
	
	void Awake()
	{
		GameObject.DontDestroyOnLoad(transform.gameObject);
	}

	void OnApplicationPause(bool isPause)
	{
		if (isPause) {
			Analytics.onPause ();
		} else {
			Analytics.onResume ();
		}
	}
	
	void OnApplicationQuit()
	{
		Analytics.onKillProcess();
	}
}
