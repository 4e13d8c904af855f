/*
 * Holds the player's progress in static fields and mirrors it to encrypted prefs: current and
 * highest level, saved per-colour scores, high score, proverb count, bottle level, flower count
 * and per-IAP ad-watch counts. Start loads the static tables first, then Load reads saved values.
 * Save runs after most changes, on scene switches away from "Start" and on destroy. The static
 * Save forwards to the component instance, so nothing is written without it. Level and
 * table-derived counts come from the static data manager, which must be loaded before those
 * properties are read.
 */
using StaticData;
using StaticData.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GlobalData : MonoBehaviour
{
    public static ushort HighestLevel
    {
        get { return sHighestLevel; }
    }

    public static ushort CurLevel
    {
        get { return sCurLevel; }
        set { sCurLevel = value; }
    }

    //总分
    public static int SavedTotalScore
    {
        get { return sSavedTotalScore; }
    }

    //红色分数
    public static int SavedScoreRed
    {
        get { return sSavedScoreRed; }
    }

    //黄色分数
    public static int SavedScoreYellow
    {
        get { return sSavedScoreYellow; }
    }

    //蓝色分数
    public static int SavedScoreBlue
    {
        get { return sSavedScoreBlue; }
    }

    //绿色分数
    public static int SavedScoreGreen
    {
        get { return sSavedScoreGreen; }
    }

    public static int TotalLevelCount
    {
        get { return StaticDataMgr.mInstance.mLevelDataMap.Count; }
    }

    public static int ProverbCount
    {
        get { return sProverbCount; }
    }

    public static int MagicBottleLevel
    {
        get { return sMagicBottleLevel; }
    }

    public static int SuperFlowerCount
    {
        get { return sSuperFlowerCount; }
    }

    public static ProverbData CurProverbData
    {
        get
        {
            // Proverb keys are looked up from 1, so with N unlocked this returns key N+1; e.g.
            // with 3 unlocked it returns entry 4. When key N+1 is absent it falls back to entry 1,
            // which must exist or the lookup throws.
            ushort proverbCountKey = (ushort)(sProverbCount + 1);
            if (StaticDataMgr.mInstance.mProverbDataMap.ContainsKey(proverbCountKey))
            {
                return StaticDataMgr.mInstance.mProverbDataMap[proverbCountKey];
            }
            else
                return StaticDataMgr.mInstance.mProverbDataMap[1]; //默认第一条谚语
        }
    }

    public static int MaxProverbCount
    {
        get { return StaticDataMgr.mInstance.mProverbDataMap.Count; }
    }

    public static int HighScore
    {
        get { return sHighScore; }
    }

    /// <summary>
    /// Set in Awake; the static Save does nothing before then or once Unity has destroyed the
    /// object, since a destroyed component compares equal to null.
    /// </summary>
    static GlobalData mInstance = null;
    public static string sSerialNumber = string.Empty;
    /// <summary>
    /// Guards OnDestroy so a component destroyed before Load ran cannot overwrite stored progress
    /// with default values.
    /// </summary>
    static bool sIsLoaded = false;
    static ushort sHighestLevel = 0;
    static ushort sCurLevel = 0;

    static int sSavedTotalScore = 0;
    static int sSavedScoreRed = 0;
    static int sSavedScoreYellow = 0;
    static int sSavedScoreBlue = 0;
    static int sSavedScoreGreen = 0;

    static int sProverbCount = 0;
    static int sMagicBottleLevel = 1;
    static int sSuperFlowerCount = 0;

    //投放策略
    public static string mLaunchStrategy = null;
    public static string mNumber = null;

    //iap观看广告计数
    public static Dictionary<string, int> sIapWatchAdCountDic = new Dictionary<string, int>();

    private static int sHighScore = 0;

    void Awake()
    {
        mInstance = this;
    }

    void Start()
    {
        // Tables must be loaded before Load, which walks the IAP table to build the ad-count
        // dictionary.
        StaticDataMgr.mInstance.LoadData();

        Load();

        LaunchCounter.OnAppLaunched();

        SceneManager.activeSceneChanged += OnSceneChanged;

        // Saving right after loading writes out a newly generated serial number and any default
        // values at once.
        Save();
    }

    void OnDestroy()
    {
        if (sIsLoaded)
        {
            Save();
        }
    }

    public void LaunchStrategy(string probability)
    {
        if (probability != null)
        {
            mLaunchStrategy = probability;
        }
    }

    public void SingleAndDouble(string number)
    {
        if (number != null)
        {
            mNumber = number;
        }
    }

    void Load()
    {
        // The generated serial is used only when none is stored, so once saved it stays the same
        // across launches.
        sSerialNumber = CryptoPrefs.GetString("SerialNumber", SerialNumber.Generate());

        sHighestLevel = (ushort)CryptoPrefs.GetInt("sHighestLevel", 0);
        // Current level defaults to 1 while highest level defaults to 0, which OnLevelPassed
        // raises as levels are passed.
        sCurLevel = (ushort)CryptoPrefs.GetInt("sCurLevel", 1);
        sHighScore = CryptoPrefs.GetInt("sHighScore", 0);

        sProverbCount = CryptoPrefs.GetInt("sProverbCount", 0);

        sSavedTotalScore = CryptoPrefs.GetInt("sSavedTotalScore", 0);
        sSavedScoreRed = CryptoPrefs.GetInt("sSavedScoreRed", 0);
        sSavedScoreBlue = CryptoPrefs.GetInt("sSavedScoreBlue", 0);
        sSavedScoreYellow = CryptoPrefs.GetInt("sSavedScoreYellow", 0);
        sSavedScoreGreen = CryptoPrefs.GetInt("sSavedScoreGreen", 0);

        //开始新游戏分数清零
        if (sProverbCount == 0 && sCurLevel == 1)
        {
            sSavedTotalScore = 0;
            sSavedScoreRed = 0;
            sSavedScoreBlue = 0;
            sSavedScoreYellow = 0;
            sSavedScoreGreen = 0;
        }

        sMagicBottleLevel = CryptoPrefs.GetInt("sMagicBottleLevel", 1);
        sSuperFlowerCount = CryptoPrefs.GetInt("sSuperFlowerCount", 0);

        sIapWatchAdCountDic.Clear();
        // Only reference names present in the IAP table get a counter; counts stored under other
        // names are not loaded, and a repeated name keeps its first entry.
        foreach (KeyValuePair<ushort, StaticData.Data.IAPData> iter in StaticData.StaticDataMgr.mInstance.mIAPDataMap)
        {
            StaticData.Data.IAPData iapData = iter.Value;
            if (sIapWatchAdCountDic.ContainsKey(iapData.mRefName) == false)
            {
                int count = CryptoPrefs.GetInt("IapAdCount_" + iapData.mRefName, 0);
                sIapWatchAdCountDic.Add(iapData.mRefName, count);
            }
        }

        sIsLoaded = true;
    }

    public static void Save()
    {
        if (mInstance != null)
        {
            mInstance._Save();
        }
    }

    void _Save()
    {
        CryptoPrefs.SetString("SerialNumber", sSerialNumber);

        CryptoPrefs.SetInt("sHighestLevel", sHighestLevel);
        CryptoPrefs.SetInt("sCurLevel", sCurLevel);
        CryptoPrefs.SetInt("sHighScore", sHighScore);

        CryptoPrefs.SetInt("sProverbCount", sProverbCount);

        CryptoPrefs.SetInt("sSavedTotalScore", sSavedTotalScore);
        CryptoPrefs.SetInt("sSavedScoreRed", sSavedScoreRed);
        CryptoPrefs.SetInt("sSavedScoreBlue", sSavedScoreBlue);
        CryptoPrefs.SetInt("sSavedScoreYellow", sSavedScoreYellow);
        CryptoPrefs.SetInt("sSavedScoreGreen", sSavedScoreGreen);

        CryptoPrefs.SetInt("sMagicBottleLevel", sMagicBottleLevel);
        CryptoPrefs.SetInt("sSuperFlowerCount", sSuperFlowerCount);

        // Keys are built from the same prefix plus reference name that Load reads.
        foreach (KeyValuePair<string, int> iapAdCountPair in sIapWatchAdCountDic)
        {
            CryptoPrefs.SetInt("IapAdCount_" + iapAdCountPair.Key, iapAdCountPair.Value);
        }

        CryptoPrefs.Save();
        Debug.Log("Game Data saved");
    }

    void OnSceneChanged(Scene from, Scene to)
    {
        // Leaving the "Start" scene skips the save; every other transition writes progress.
        if (from.name != "Start")
        {
            Save();
        }
    }

    public static void OnLevelPassed(ushort level, int totalScore, int scoreRed, int scoreBlue, int scoreYellow, int scoreGreen)
    {
        // Highest level only rises and never goes past the table size. Current level advances by
        // one up to the last level whatever level was passed; e.g. with 20 levels and current 20
        // it stays at 20.
        if (level > sHighestLevel && level <= TotalLevelCount)
        {
            sHighestLevel = level;
        }

        if (sCurLevel < TotalLevelCount)
        {
            sCurLevel = (ushort)(sCurLevel + 1);
        }

        // Scores are replaced, not added, so callers pass running totals.
        sSavedTotalScore = totalScore;
        sSavedScoreRed = scoreRed;
        sSavedScoreGreen = scoreGreen;
        sSavedScoreYellow = scoreYellow;
        sSavedScoreBlue = scoreBlue;

        Save();
    }

    public static void StartNewGame()
    {
        sCurLevel = 1;
        sSavedTotalScore = 0;
        sSavedScoreRed = 0;
        sSavedScoreGreen = 0;
        sSavedScoreYellow = 0;
        sSavedScoreBlue = 0;

        Save();
    }

    public static void OnLevelFailed(ushort level)
    {
        // Failing any level resets the run to level 1; saved scores stay until StartNewGame or a
        // load at level 1 with no proverbs clears them.
        sCurLevel = 1;

        Save();
    }

    public static void UpdateHighScore(int newHighScore)
    {
        // Only a strictly higher positive score is stored and reported to the leaderboard; an
        // equal score causes no report or save.
        if (newHighScore > sHighScore && newHighScore > 0)
        {
            sHighScore = newHighScore;

            GameCenterMgr.ReportScore(sHighScore, GameCenterMgr.RankName);

            Save();
        }
    }

    public static bool UnlockNewProverb()
    {
        // Stops at the proverb table size; once every proverb is unlocked it returns false without
        // saving or firing the event.
        if (sProverbCount < MaxProverbCount)
        {
            sProverbCount = sProverbCount + 1;

            Save();

            //触发事件
            EventMgr.FireEvent("ProverbCountChanged", null);

            return true;
        }

        return false;
    }

    public static void SetBottleLevel(int level)
    {
        // Levels above the table count are ignored and lower ones never reduce the stored level,
        // yet the achievement for levels 2 to 5 is still activated on each call.
        int maxLevel = StaticDataMgr.mInstance.mBottleLevelDataMap.Count;
        if (level > maxLevel)
        {
            return;
        }

        if (sMagicBottleLevel < level)
        {
            sMagicBottleLevel = level;

            //触发事件
            EventMgr.FireEvent("BottleLevelChanged", null);
        }

        if (level == 2)
        {
            AchievementMgr.ActiveAchievement("BottleLevel2");
        }
        else if (level == 3)
        {
            AchievementMgr.ActiveAchievement("BottleLevel3");
        }
        else if (level == 4)
        {
            AchievementMgr.ActiveAchievement("BottleLevel4");
        }
        else if (level == 5)
        {
            AchievementMgr.ActiveAchievement("BottleLevel5");
        }
    }

    public static int GetIapWatchAdCount(string iapRefName)
    {
        if (sIapWatchAdCountDic.ContainsKey(iapRefName))
        {
            return sIapWatchAdCountDic[iapRefName];
        }
        return 0;
    }

    /// <summary>
    /// Unknown reference names return 0 and nothing is saved, so only names from the IAP table are
    /// counted; otherwise the new count is returned, e.g. 2 after a stored 1.
    /// </summary>
    public static int AddIapWatchAdCount(string iapRefName)
    {
        if (sIapWatchAdCountDic.ContainsKey(iapRefName))
        {
            int count = sIapWatchAdCountDic[iapRefName];
            count++;
            sIapWatchAdCountDic[iapRefName] = count;

            Save();

            EventMgr.FireEvent("IapAdWatchCountChanged", iapRefName);

            return count;
        }
        return 0;
    }

    public static void AddSuperFlower(int count)
    {
        // There is no lower bound; a negative count subtracts, and the result is saved as it is.
        sSuperFlowerCount += count;
        Save();
    }
}
