using UnityEngine;

public class GameCenterMgr : MonoBehaviour {
	public const string RankName = "com.dorriza.flowerlink.highscore";
	private static GameCenterMgr mInstance = null;

	// Use this for initialization
	void Start () {
		
	}

	void OnEnable()
	{
		mInstance = this;
	}

	void OnDisable()
	{
		mInstance = null;
	}

	public static void ShowLeaderBoardUI()
	{
		#if UNITY_ANDROID
		GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(RankName);
		#endif
	}

	public static void ReportScore(long score, string leaderboardName)
	{
		#if UNITY_ANDROID
		GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(score, leaderboardName, mInstance.ScoreReportCallback);
		#endif
	}

	#if UNITY_ANDROID
	void ScoreReportCallback(bool success)
	{
		Debug.Log("Score report success:" + success);
	}
	#endif
}
