// The Start, Intro, Menu, Award, Test and SDK demo scenes: their jobs driven through the player,
// then the rules they rest on.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Harness;

/// <summary>
/// Each test starts on a new PlayerPrefs file through Harness.Fresh or ToMenu, drives the scenes
/// with typed commands and checks objects by name through On, State and TextOf. Static state that
/// outlives a launch, such as the Menu entry count and the channel, is reset here by hand.
/// </summary>
public class StartMenuTests
{
    static string Scene { get { return SceneManager.GetActiveScene().name; } }
    static bool On(string name) { return Go(name) != null; }
    /// <summary>
    /// Reads the current state of the Animator's base layer, at index 0.
    /// </summary>
    static bool State(string name, string state) { return Go(name).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state); }
    /// <summary>
    /// Counts whole days since DateTime's zero; LastLaunchDay is written in this unit, so Today − 1
    /// means yesterday.
    /// </summary>
    static int Today { get { return (int)(DateTime.Today.Ticks / TimeSpan.TicksPerDay); } }

    // A phone that has been through the intro once (quit there), launched again: the Menu's start page.
    static string ToMenu()
    {
        // A fresh launch opens the Intro; quitting there and launching the same phone again opens
        // the Menu.
        Harness.Fresh();
        Harness.Run("quit");
        return Harness.Launch();
    }

    // A new run of the app: the Menu entry count starts again.
    static void NewRun()
    {
        // The count is a private static field and carries over between tests in one process;
        // zeroing it by reflection makes the next Menu entry the first of the run.
        typeof(RateMgr).GetField("mMenuSceneEnterCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
    }

    // Into the Intro from the setup sub-panel and straight back: one more Menu entry.
    static string ReenterMenu()
    {
        // Skipping the Intro returns to the Menu, which counts as one more entry.
        return Harness.Run("click SetupButton", "click IntroButton", "click SkipButton", "wait 1");
    }

    [Fact]
    public void FirstLaunchLoadsTablesShowsLogoSchedulesNoticesAndOpensIntro()
    {
        Harness.NewPhone();
        string output = Harness.Launch(1);
        // After a one-second launch the 20 level records are loaded, the streak is 1 and the logo
        // is still up.
        Assert.Equal(20, StaticData.StaticDataMgr.mInstance.mLevelDataMap.Count);
        Assert.Equal(1, LaunchCounter.ContinuallyLaunchDays);
        Assert.True(On("Logo"));
        output += Harness.Run("wait 2");
        // Split yields one more part than there are occurrences, so this counts 9 scheduled
        // notices.
        Assert.Equal(9, output.Split("[Notice] scheduled").Length - 1);
        Assert.Equal("Intro", Scene);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        Harness.Fresh();
        // Progress is written directly, then the Intro guide is dismissed so the Menu is reached
        // before relaunching.
        GlobalData.OnLevelPassed(1, 500, 100, 100, 100, 200);
        GlobalData.UpdateHighScore(900);
        GlobalData.UnlockNewProverb();
        GlobalData.SetBottleLevel(2);
        GlobalData.AddIapWatchAdCount("RemoveAd");
        AdManager.SetAdOff();
        Harness.Run("wait 4", "click GuideScreenButton", "wait 3");
        Assert.Equal("Menu", Scene);
        // Relaunching on the same phone reads everything back from the prefs file, including the
        // achievement unlocked by bottle level 2 and the seen Intro guide.
        Harness.Launch();
        Assert.Equal("Menu", Scene);
        Assert.Equal(2, GlobalData.CurLevel);
        Assert.Equal(1, GlobalData.HighestLevel);
        Assert.Equal(500, GlobalData.SavedTotalScore);
        Assert.Equal(900, GlobalData.HighScore);
        Assert.Equal(1, GlobalData.ProverbCount);
        Assert.Equal(2, GlobalData.MagicBottleLevel);
        Assert.Equal(1, GlobalData.GetIapWatchAdCount("RemoveAd"));
        Assert.True(AdManager.IsAdOff);
        Assert.True(AchievementMgr.GetAchievement("BottleLevel2").mAchieved);
        Assert.True(GuideMgr.IsGuideShowed("Intro1"));
    }

    [Fact]
    public void IntroWalksShowsItsGuideThenMenuAndSkipGoesStraightThere()
    {
        Harness.Fresh(3);
        Assert.Equal("Intro", Scene);
        // The girl walks through the first seconds of the Intro, then stands looking up while the
        // Intro1 guide text shows; dismissing it opens the Menu.
        Assert.True(State("GirlRoot", "walk"));
        Harness.Run("wait 6");
        Assert.True(State("GirlRoot", "stand_lookup"));
        Assert.Equal(StaticData.StringMgr.Get("Intro1"), TextOf("GuideText"));
        Harness.Run("click GuideScreenButton", "wait 2");
        Assert.Equal("Menu", Scene);

        // Stopped while she turns round, the girl shows again.
        Harness.Fresh(3);
        GirlController girl = Go("Girl").GetComponent<GirlController>();
        girl.WalkToPos(new[] { new Vector3(-6, -3, 0) });
        Harness.Run("wait 0.1");
        // Calling Stand mid-turn must hide the turning object and show the girl's root again.
        girl.Stand();
        Assert.True(On("GirlRoot") && !On("GirlTurn"));
        Harness.Run("click SkipButton");
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void MenuShowsTheStartPageAndTheLoginStreakAchievement()
    {
        ToMenu();
        Assert.True(On("StartUI"));
        Assert.False(On("LevelUI"));
        // Marking the last launch as yesterday makes the next launch the second day in a row,
        // which unlocks LoginDay2 and shows its title in the tip.
        CryptoPrefs.SetInt("LastLaunchDay", Today - 1);
        CryptoPrefs.Save();
        Harness.Launch(4);
        Assert.Equal(2, LaunchCounter.ContinuallyLaunchDays);
        Assert.True(AchievementMgr.GetAchievement("LoginDay2").mAchieved);
        Assert.Equal(AchievementMgr.GetAchievement("LoginDay2").GetTitle(), TextOf("TextIconTipPanel/Text"));
    }

    [Fact]
    public void StartButtonWalksTheGirlUpTheMapToTheGameAndSkipSpeedsItUp()
    {
        ToMenu();
        // Start fades to black, then swaps the start UI for the level map.
        Harness.Run("click StartButton", "wait 0.2");
        Assert.True(On("BlackScreen"));
        Harness.Run("wait 0.8");
        Assert.True(On("LevelUI"));
        Assert.False(On("StartUI"));
        Harness.Run("wait 3");
        // The map has scrolled below halfway while the girl climbs the stairs.
        Assert.True(Go("MapScroll").GetComponent<ScrollRect>().verticalNormalizedPosition < 0.5f);
        Assert.True(On("SkipAnimationButton"));
        Assert.True(On("StageProgressBar"));
        Assert.True(State("GirlRoot", "shanglouti"));
        Harness.Run("click SkipAnimationButton");
        // Skipping runs time five times faster until the Game scene loads, after which it is back
        // to 1.
        Assert.Equal(5f, Time.timeScale);
        Harness.Run("wait 3");
        Assert.Equal("Game", Scene);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SetupSubpanelOpensAndClosesWithItsClip()
    {
        ToMenu();
        Harness.Run("click SetupButton");
        Assert.True(On("SetupSubpanel"));
        string output = Harness.Run("click SetupButton", "screen SetupSubpanel");
        // The second click plays the close clip; the panel disappears only once the clip ends, 0.6
        // seconds later.
        Assert.Contains("clip=SetupSubpanlClose", output);
        Harness.Run("wait 0.6");
        Assert.False(On("SetupSubpanel"));
    }

    [Fact]
    public void QuitAsksOnMiAndShowsTheChannelDialogOnOppo()
    {
        ToMenu();
        Harness.Run("click QuitButton", "click QuitCancelButton");
        Assert.False(On("ClosePanel"));
        Harness.Run("click QuitButton", "click QuitOkButton");
        Assert.True(Player.HasQuit);

        try
        {
            // On these channels the quit button hands over to the channel plugin, whose output
            // names it, and the app quits.
            foreach (GlobalDefine.EChannel channel in new[] { GlobalDefine.EChannel.Oppo, GlobalDefine.EChannel.Vivo })
            {
                VersionInfo.mCurChannel = channel;
                Harness.Launch();
                Assert.Contains(channel + "Plugin", Harness.Run("click QuitButton"));
                Assert.True(Player.HasQuit);
            }
        }
        finally
        {
            // The channel is static, so it is reset to the default; otherwise later launches would
            // keep the last channel set here.
            VersionInfo.mCurChannel = GlobalDefine.EChannel.Mi;
        }
    }

    [Fact]
    public void RatePromptYesStoresRatedAndOpensTheStorePage()
    {
        NewRun();
        ToMenu();
        // The second Menu entry of a run opens the rate prompt; answering yes opens the channel's
        // share URL and stores IsRated.
        string output = ReenterMenu();
        Assert.True(On("RatePanel"));
        output += Harness.Run("click RateYesButton", "wait 0.5");
        Assert.Contains("OpenURL " + VersionInfo.CurChannelInfo().mShareUrl, output);
        Assert.False(On("RatePanel"));
        Assert.True(CryptoPrefs.GetBool("IsRated", false));
    }

    [Fact]
    public void AchievementPageListsUnreadFirstAndClosingMarksThemRead()
    {
        ToMenu();
        AchievementMgr.ActiveAchievement("LoginDay5");
        // Activating an achievement on the Menu shows the red dot within a short wait.
        Harness.Run("wait 0.1");
        Assert.True(On("AchievementRedDot"));
        Harness.Run("click AchievementButton", "wait 1");
        int total = StaticData.StaticDataMgr.mInstance.mAchievementDataMap.Count;
        // The page counts only this achievement as achieved and lists it first as unread; closing
        // the page marks every item read and clears the dot.
        Assert.Equal("1 / " + total, TextOf("AchievementCount"));
        Assert.Equal(AchievementMgr.GetAchievement("LoginDay5").GetTitle(), TextOf("AchievementItem/Title"));
        Harness.Run("click AchievementCloseButton", "wait 1");
        Assert.False(On("AchievementPage"));
        Assert.False(On("AchievementRedDot"));
        Assert.False(AchievementMgr.HasUnreadItems);
    }

    [Fact]
    public void AppPauseResumeAndQuitReachAnalytics()
    {
        ToMenu();
        // The pause, resume and quit commands each reach analytics.
        string output = Harness.Run("pause", "resume", "quit");
        Assert.Contains("[Analytics] onPause", output);
        Assert.Contains("[Analytics] onResume", output);
        Assert.Contains("[Analytics] onKillProcess", output);
    }

    [Fact]
    public void LaunchClearsOldNoticesAndSchedulesNewOnesWithTheirDates()
    {
        // A notice left scheduled from before is cancelled on launch.
        LocalNotification.mScheduled[1005] = ("old", "old", DateTime.Today.AddDays(-1));
        string output = Harness.Fresh();
        Assert.Contains("[Notice] cancelled 1005", output);
        DateTime tomorrow = DateTime.Today.AddDays(1);
        // New notices are scheduled from tomorrow at fixed times, one of them 24 days further on,
        // with texts taken from the strings table.
        Assert.Equal(tomorrow.AddHours(10).AddMinutes(35), LocalNotification.mScheduled[1001].date);
        Assert.Equal(tomorrow.AddHours(19).AddMinutes(50), LocalNotification.mScheduled[1101].date);
        Assert.Equal(tomorrow.AddDays(24).AddHours(10).AddMinutes(35), LocalNotification.mScheduled[1007].date);
        Assert.Equal(StaticData.StringMgr.Get("Notice2"), LocalNotification.mScheduled[1004].text);
    }

    [Fact]
    public void SdkDemoScenesStartAnalyticsAndLoadEachOther()
    {
        Harness.Fresh();
        SceneManager.LoadScene("UmengDemo");
        string output = Harness.Run("wait 0.1", "gui Push", "gui AnalyticsEntry", "wait 0.1");
        // The demo's push button asks for a scene that cannot be loaded, and the error is printed;
        // the analytics entry scene starts analytics with logging on, and back returns to the
        // demo.
        Assert.Contains("Scene 'PushDemo' couldn't be loaded", output);
        Assert.Equal("AnalyticsEntry", Scene);
        Assert.Contains("[Analytics] Start", output);
        Assert.Contains("[Analytics] SetLogEnabled True", output);
        Harness.Run("gui back");
        Assert.Equal("UmengDemo", Scene);
    }

    [Fact]
    public void TestSceneCopiesTheObjectUnderBackAtTheSameScreenPoint()
    {
        Harness.Fresh();
        SceneManager.LoadScene("Test");
        Harness.Run("wait 0.5");
        GameObject copy = Go("OriObj(Clone)");
        // The clone is parented under Back and keeps the original's screen x and y.
        Assert.Same(Go("Back").transform, copy.transform.parent);
        Assert.Equal((Vector2)Go("OriObj").transform.position, (Vector2)copy.transform.position);
    }

    [Fact]
    public void AwardSceneReturnsToMenuAtOnceAndOnClose()
    {
        ToMenu();
        SceneManager.LoadScene("Award");
        // The Award scene lasts one frame before returning to the Menu; its close button returns
        // there too.
        Player.Step();
        Assert.Equal("Award", Scene);
        Player.Step();
        Assert.Equal("Menu", Scene);
        SceneManager.LoadScene("Award");
        Player.Step();
        Harness.Run("click AwardCloseButton");
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void SmallComponentsOfTheStartAndMenuScenes()
    {
        Harness.Fresh(1);
        // The loading girl runs while the logo shows.
        Assert.True(State("LoadingGirlBody", "run"));
        Harness.Run("wait 2", "quit");
        Harness.Launch();
        // A matchWidthOrHeight of 0 makes the menu canvas scale by width.
        Assert.Equal(0f, Go("MenuCanvas").GetComponent<CanvasScaler>().matchWidthOrHeight);
        Assert.False(On("MenuOpenEffect"));
        Assert.True(On("TitleArt"));
        Harness.Run("click QuitButton");
        // The quit text shows its English version.
        Assert.Equal(Go("QuitText").GetComponent<AutoLanguageText>().textEN, TextOf("QuitText"));
        Harness.Run("click QuitCancelButton", "click ShopButton");
        Assert.True(On("ShopButtonEffect"));

        GuideMgr.ShowGuide("Intro1");
        HashSet<string> eyes = new HashSet<string>();
        // Over 90 frames the guide girl's image cycles through exactly two sprites.
        for (int i = 0; i < 90; ++i)
        {
            Player.Step();
            eyes.Add(Go("GuideGirl").GetComponent<Image>().sprite.name);
        }
        Assert.Equal(2, eyes.Count);

        Harness.Run("click ShopCloseButton", "click StartButton", "wait 1");
        Assert.False(On("TitleArt"));
        Material tower = Go("LevelIcon1/Tower").GetComponent<SpriteRenderer>().material;
        // The first level's tower clip window spans 1, compared to three decimals.
        Assert.Equal(1f, tower.GetFloat("_ClipTop") - tower.GetFloat("_ClipBottom"), 3);
        Assert.Contains("Sound Walk_L", Harness.Run("send GirlRoot OnLeftStep"));

        Scenes.Setup();
        Player.LoadFirstScene("Menu");
        // Loading Menu as the first scene sends the app to Start within two frames.
        Player.Step(2);
        Assert.Equal("Start", Scene);
    }

    [Fact]
    public void Rule_LaunchStreakCountsConsecutiveDaysAndRestartsAfterAGap()
    {
        ToMenu();
        // Each case is (last launch day, stored streak, expected streak): yesterday extends 4 to
        // 5, a one-day gap restarts the streak at 1, and a second launch on the same day keeps 4.
        foreach (var c in new[] { (Today - 1, 4, 5), (Today - 2, 4, 1), (Today, 4, 4) })
        {
            CryptoPrefs.SetInt("LastLaunchDay", c.Item1);
            CryptoPrefs.SetInt("ContinuallyLaunchDays", c.Item2);
            CryptoPrefs.Save();
            Harness.Launch();
            Assert.Equal(c.Item3, LaunchCounter.ContinuallyLaunchDays);
        }
        // The first case's streak of 5 unlocked LoginDay5.
        Assert.True(AchievementMgr.GetAchievement("LoginDay5").mAchieved);
    }

    [Fact]
    public void Rule_SceneLoaderHandsItsParamOnlyToTheSceneItLoads()
    {
        ToMenu();
        SceneLoader.LoadScene("Menu", "AutoStartNext");
        Player.Step();
        // The param is readable in the scene it was given to, where AutoStartNext opens the level
        // map straight away.
        Assert.Equal("AutoStartNext", SceneLoader.GetParam());
        Harness.Run("wait 0.1");
        Assert.True(On("LevelUI"));
        Assert.False(On("StartUI"));
        SceneLoader.LoadScene("Intro", "AutoStartNext");
        Harness.Run("wait 0.1", "click SkipButton", "wait 0.1");
        // After the Intro returns to the Menu the param is empty and the start page shows, so the
        // param reached only the Intro.
        Assert.Equal("", SceneLoader.GetParam());
        Assert.True(On("StartUI"));
    }

    [Fact]
    public void Rule_RatePromptOnlyOnTheSecondMenuEntryAndNeverOnceRated()
    {
        NewRun();
        ToMenu();
        Harness.Run("wait 1");
        // The first entry of a run shows no prompt and the second does; after answering no, a
        // third entry shows none.
        Assert.False(On("RatePanel"));
        ReenterMenu();
        Assert.True(On("RatePanel"));
        Harness.Run("click RateNoButton", "wait 1");
        Assert.False(On("RatePanel"));
        ReenterMenu();
        Assert.False(On("RatePanel"));

        NewRun();
        // Once IsRated is stored, even the second entry shows no prompt.
        CryptoPrefs.SetBool("IsRated", true);
        CryptoPrefs.Save();
        Harness.Launch();
        ReenterMenu();
        Assert.False(On("RatePanel"));
    }
}
