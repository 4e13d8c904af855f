// The Game scene: the jobs of play driven through the player, then the rules they rest on.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test starts from Play, which gives a new install and a seeded board, then rewrites chosen
/// flowers with Set so a drag path has known colours and numbers. Assertions read the game's
/// counters and board through GL and B and the UI through Screen and Interactable. GL and B are
/// read anew on each use, so they follow whatever GameLogic instance is current after a reload.
/// </summary>
public class GameTests
{
    static GameLogic GL { get { return GameLogic.mInstance; } }
    static Board B { get { return GameLogic.mInstance.m_Board; } }

    // Loads the Game scene as the Menu does and closes the fill-energy offer a level opens with; returns what it printed.
    static string LoadGame()
    {
        // Harness.Load captures the console while the scene runs, so the returned text holds every
        // line the load printed.
        string shown = Harness.Load("Game");
        if (GameObject.Find("FillEnergyPanel") != null)
        {
            // GameObject.Find only finds active objects, so the close button is clicked only when
            // the offer is actually showing.
            shown += Harness.Run("click FillEnergyCloseButton", "wait 1");
        }
        return shown;
    }

    // A new install playing the given level on a repeatable board, its tutorials seen unless asked for; returns what
    // it printed.
    static string Play(ushort level = 1, int seed = 1, bool tutorials = false)
    {
        // Fresh must come first: it points PlayerPrefs at a new file and launches, so the guide
        // flags written below belong to that install.
        Harness.Fresh();
        foreach (GuideMgr.Guide g in GameObject.Find("GuideMgr").GetComponent<GuideMgr>().m_Guides)
        {
            // With tutorials false every guide is stored as seen and none interrupts the drags;
            // with true every guide is stored as unseen.
            CryptoPrefs.SetBool("guide_" + g.m_GuideName, !tutorials);
        }
        // Set before loading because the Game scene takes its level from GlobalData when it loads.
        GlobalData.CurLevel = level;
        // Seeding Random before the load fixes the initial fill, so the same seed gives the same
        // board on every run.
        Random.InitState(seed);
        return LoadGame();
    }

    static Flower Set(int row, int col, EColorType color, int number = 1, EFlowerType type = EFlowerType.Normal)
    {
        // The existing flower object is reloaded in place, so a returned reference stays valid
        // until the game itself destroys it.
        Flower f = B.GetFlower(row, col);
        f.LoadData(row, col, type, color, number);
        return f;
    }

    // Links 1, 2, 3 of one colour at the bottom left (score 6) and waits for the refill.
    static string Link3(EColorType color = EColorType.Red)
    {
        Set(6, 0, color, 1);
        Set(6, 1, color, 2);
        Set(5, 1, color, 3);
        // Each step of the path neighbours the last; waiting 3 seconds lets the removal and refill
        // finish before callers inspect the board.
        return Harness.Run("drag Flower_6_0 Flower_6_1 Flower_5_1", "wait 3");
    }

    // Runs out of moves and closes the add-move panel.
    static string Lose()
    {
        // With one move left, the link spends the last move and opens the add-move offer;
        // declining it leads to the lose pages.
        GL.mLeftMoves = 1;
        return Link3() + Harness.Run("click AddMoveCloseButton", "wait 1");
    }

    static void FillBoard(EColorType color)
    {
        for (int r = 0; r < B.BoardStage; ++r)
        {
            for (int c = 0; c < B.BoardStage; ++c)
            {
                // With None the colour is (r % 2) * 2 + c % 2, a 2×2 tile of the values 0 to 3;
                // e.g. (1,0) gets 2 and (1,1) gets 3. Every one of a cell's eight neighbours
                // differs from it in row or column parity, so no two touching cells share a
                // colour.
                Set(r, c, color == EColorType.None ? (EColorType)((r % 2) * 2 + c % 2) : color);
            }
        }
    }

    static int Count(EFlowerType type)
    {
        int n = 0;
        foreach (var row in B.FlowerList)
        {
            foreach (Flower f in row)
            {
                // Empty slots are skipped; a destroyed flower also compares equal to null.
                n += (f != null && f.mMainType == type) ? 1 : 0;
            }
        }
        return n;
    }

    static bool Full()
    {
        int n = 0;
        foreach (var row in B.FlowerList)
        {
            foreach (Flower f in row)
            {
                n += f != null ? 1 : 0;
            }
        }
        // On the 7-wide board this needs 49 live flowers, so it is false while a cleared link
        // still waits for its refill.
        return n == B.BoardStage * B.BoardStage;
    }

    // What "screen filter" shows, without the echoed command.
    static string Screen(string filter)
    {
        return Player.Dump(filter);
    }

    static bool Interactable(string name)
    {
        // Throws if no object of that name is active, so callers use it only where the button is
        // known to be shown.
        return GameObject.Find(name).GetComponent<Button>().interactable;
    }

    [Fact]
    public void PlayALevel()
    {
        Play();
        Assert.Equal(7, B.FlowerList.Count);
        Flower a = Set(6, 0, EColorType.Red, 1);
        Set(6, 1, EColorType.Red, 2);
        Set(5, 1, EColorType.Blue, 3);
        // Both drags are refused: the first is only two flowers long and the second includes a
        // blue flower, so nothing is removed and no move is spent.
        Harness.Run("drag Flower_6_0 Flower_6_1", "drag Flower_6_0 Flower_6_1 Flower_5_1", "wait 1");
        Assert.True(a != null && GL.mLeftMoves == 20);
        Link3();
        // A destroyed flower compares equal to null under UnityEngine.Object's == operator, so
        // this shows the link removed it.
        Assert.True(a == null && Full());
        Assert.Equal(19, GL.mLeftMoves);
        Assert.Equal(6, GL.mScore);
        // The red target falls by the link's score, 20 − 6 = 14, and the magic bottle gains the
        // same 6 petals.
        Assert.Equal(14, GL.mRedScore);
        Assert.Equal(6, GL.m_MagicBottle.CurPetals);
        string screen = Screen("GameUpPanel");
        Assert.Contains("ScoreText  text=\"6\"", screen);
        Assert.Contains("MovesText  text=\"19\"", screen);
        Assert.Contains("RedScoreText  text=\"14\"", screen);
    }

    [Fact]
    public void PassALevel()
    {
        Play();
        // Zeroing three targets and leaving green at 1 means any green link meets every target and
        // passes the level.
        GL.mRedScore = GL.mBlueScore = GL.mYellowScore = 0;
        GL.mGreenScore = 1;
        GL.mLeftMoves = 3;
        Link3(EColorType.Green);
        Assert.Contains("LevelPassedBoard", Screen("LevelPassedBoard"));
        // After the passed board finishes, the score ends above the link's 6 and the level
        // advances to 2.
        Harness.Run("wait 30");
        Assert.True(GL.mScore > 6);
        Assert.Equal(2, GL.mCurLevel);
        Assert.Equal(2, GlobalData.CurLevel);
        Assert.Contains("LevelText  text=\"1-2\"", Screen("LevelText"));

        // The last level: a proverb unlocks, a new run starts at level 1 and the Temple opens.
        GlobalData.CurLevel = 20;
        // Level 20 is the last of the 20 level records, so passing it ends the run instead of
        // advancing.
        LoadGame();
        Assert.Equal(7, B.BoardStage);
        GL.mRedScore = GL.mBlueScore = GL.mYellowScore = 0;
        GL.mGreenScore = 1;
        GL.mLeftMoves = 1;
        Set(6, 0, EColorType.Green);
        Set(6, 1, EColorType.Green);
        Set(5, 1, EColorType.Green);
        // The 40-second wait covers the whole end-of-run sequence through to the Temple scene.
        Harness.Run("drag Flower_6_0 Flower_6_1 Flower_5_1", "wait 40");
        Assert.Equal(1, GlobalData.ProverbCount);
        // A new run starts: the current level is back to 1, the highest level reached is 20 and
        // the saved total score is 0.
        Assert.Equal(new[] { 1, 20, 0 }, new[] { (int)GlobalData.CurLevel, GlobalData.HighestLevel, GlobalData.SavedTotalScore });
        Assert.Equal("Temple", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void OutOfMoves()
    {
        Play();
        GL.mLeftMoves = 1;
        Link3();
        Assert.Contains("AddMovePanel", Screen("AddMovePanel"));
        // Watching the ad grants 5 moves, starting from the 0 that were left.
        Harness.Run("click AddMoveWatchButton", "wait 3");
        Assert.Equal(5, GL.mLeftMoves);
        GL.mLeftMoves = 1;
        Link3();
        // The second loss offers no more ad moves and goes straight to the lose pages.
        Assert.Contains("P1_LevelText", Screen("LosePage1"));
        Harness.Run("click P1_RechallengeButton", "wait 2");
        // The high score of 12 is the two links' 6 + 6 from this run.
        Assert.Contains("P2_HighScoreText  text=\"12\"", Screen("LosePage2"));
        Assert.Contains("P2_LevelText  text=\"1\"", Screen("LosePage2"));
        Harness.Run("click P2_RechallengeButton", "wait 3");
        Assert.Equal(1, GL.mCurLevel);
        Assert.Equal(0, GL.mScore);
    }

    [Fact]
    public void Revival()
    {
        Play(3);
        Lose();
        // Losing on level 3 puts the saved level back to 1 until a revival.
        Assert.Equal(1, GlobalData.CurLevel);
        // An ad revival returns the run to level 3.
        Harness.Run("click P1_AdRevivalButton", "wait 4");
        Assert.Equal(3, GL.mCurLevel);

        Lose();
        int failed = 0;
        // The handler counts IapFailed events so the failed purchase is seen exactly once; it is
        // removed before asserting so it does not outlive the test.
        EventCallBack onFailed = p => ++failed;
        EventMgr.AddEventHandler("IapFailed", onFailed);
        Assert.Contains("-> fail", Harness.Run("click P1_PayRevivalButton", "wait 3"));
        EventMgr.RemoveEventHandler("IapFailed", onFailed);
        Assert.Equal(1, failed);
        // After a failed payment the lose page stays open and the saved level stays at 1.
        Assert.Contains("P1_PayRevivalButton", Screen("LosePage1"));
        Assert.Equal(1, GlobalData.CurLevel);
    }

    [Fact]
    public void Undo()
    {
        Play();
        Assert.False(Interactable("UndoButton"));
        Link3();
        Assert.True(Interactable("UndoButton"));
        Harness.Run("click UndoButton", "wait 1");
        // Undo restores moves, score, red target, accumulated red score and bottle petals to their
        // values before the link, and allows only one step back.
        Assert.Equal(20, GL.mLeftMoves);
        Assert.Equal(0, GL.mScore);
        Assert.Equal(20, GL.mRedScore);
        Assert.Equal(0, GL.mRedAddupScore);
        Assert.Equal(0, GL.m_MagicBottle.CurPetals);
        Assert.False(Interactable("UndoButton"));
    }

    [Fact]
    public void MagicBottleItems()
    {
        Play();
        MagicBottle mb = GL.m_MagicBottle;
        Harness.Run("click AddMoveTipButton");
        Assert.Contains("BottleTip", Screen("BottleTip"));
        Harness.Run("click AddMoveTipButton");
        Assert.DoesNotContain("BottleTip", Screen("BottleTip"));

        // Passing NeedPetals for both arguments fills the bottle, so an item can be bought.
        mb.LoadData(mb.NeedPetals, mb.NeedPetals);
        Harness.Run("click AddMoveItem", "wait 3");
        // The add-move item spends all the petals for one extra move: 20 + 1 = 21.
        Assert.Equal(21, GL.mLeftMoves);
        Assert.Equal(0, mb.CurPetals);

        mb.LoadData(mb.NeedPetals, mb.NeedPetals);
        Flower f = B.GetFlower(2, 2);
        Harness.Run("click DeleteFlowerItem", "tap Flower_2_2", "click RemoveCancelButton", "wait 1");
        // Cancelling after choosing a flower keeps both the flower and the petals, and the board
        // returns to Normal operate mode.
        Assert.True(f != null && mb.CurPetals == mb.NeedPetals);
        Assert.Equal(Board.EOperateMode.Normal, B.OperateMode);
        Harness.Run("click DeleteFlowerItem", "tap Flower_2_2", "click RemoveOkButton", "wait 2");
        // Confirming removes the chosen flower, spends the petals and refills the board.
        Assert.True(f == null && Full());
        Assert.Equal(0, mb.CurPetals);
    }

    [Fact]
    public void FillEnergy()
    {
        Play();
        Harness.Run("click FillEnergyButton", "click FillEnergyWatchButton", "wait 1");
        // Watching the ad fills the bottle at once and disables the button for a cooldown; 121
        // seconds later it is enabled again.
        Assert.True(MagicBottle.IsFull);
        Assert.False(Interactable("FillEnergyButton"));
        Harness.Run("wait 121");
        Assert.True(Interactable("FillEnergyButton"));
    }

    [Fact]
    public void SpecialFlowers()
    {
        Play();
        Set(6, 3, EColorType.Red, 1);
        Set(6, 4, EColorType.Red, 2);
        Set(6, 5, EColorType.Red, 3);
        // The stone and the bubble flower sit beside the red path and are cleared by it, while the
        // lady bug and the switch flower lie away from it.
        Set(5, 4, EColorType.None, 0, EFlowerType.Stone);
        Set(5, 3, EColorType.Blue, 2, EFlowerType.BubbleFlower);
        Flower bug = Set(0, 0, EColorType.Blue, 1, EFlowerType.LadyBugFlower);
        Flower sw = Set(2, 1, EColorType.Green, 2, EFlowerType.SwitchFlower);
        Harness.Run("drag Flower_6_3 Flower_6_4 Flower_6_5", "wait 5");
        Assert.Equal(0, Count(EFlowerType.Stone));
        Assert.Equal(0, Count(EFlowerType.BubbleFlower));
        // One lady bug is still on the board, while the flower object that was the lady bug now
        // shows as Normal.
        Assert.Equal(1, Count(EFlowerType.LadyBugFlower));
        Assert.Equal(EFlowerType.Normal, bug.mMainType);
        // The switch flower ends in column 0, and its object name follows its new cell, the same
        // names that drag commands use.
        Assert.Equal(0, sw.mCol);
        Assert.Equal("Flower_2_0", sw.name);
    }

    [Fact]
    public void DeadBoard()
    {
        // With seed 14, the refill after the green link leaves no possible link, so the game
        // prints "Board is dead"; afterwards IsDead is false.
        Play(1, 14);
        FillBoard(EColorType.None);
        Assert.Contains("Board is dead", Link3(EColorType.Green));
        Assert.False(B.IsDead());
    }

    [Fact]
    public void Tutorials()
    {
        Play(1, 1, true);
        // With guides unseen, the first guide text shows at once and blocks links, so moves and
        // score stay at 20 and 0.
        Assert.Contains("GuideText", Screen("GuideText"));
        Link3();
        Assert.True(GL.mLeftMoves == 20 && GL.mScore == 0);
        // Dismissing the guide lets the next link count, and that link opens a further guide.
        Harness.Run("wait 1", "click GuideScreenButton", "wait 2");
        Assert.DoesNotContain("GuideText", Screen("GuideText"));
        Link3();
        Assert.True(GL.mLeftMoves == 19 && GL.mScore == 6);
        Assert.Contains("GuideText", Screen("GuideText"));
        Harness.Run("wait 1", "click GuideScreenButton", "wait 2");
        // Reloading the scene shows no guide, because the seen flags are kept in the prefs.
        LoadGame();
        Assert.DoesNotContain("GuideText", Screen("GuideText"));
    }

    [Fact]
    public void PauseMenu()
    {
        Play(5);
        int moves = GL.mLeftMoves;
        Harness.Run("click PauseButton", "wait 1");
        // Pause opens the shop panel with a continue button and the bottle upgrade item; links
        // made while paused change nothing.
        Assert.Contains("ContinueButton", Screen("ShopPanel"));
        Assert.Contains("MenuItem_UpgradeBottle", Screen("ShopPanel"));
        Link3();
        Assert.True(GL.mLeftMoves == moves && GL.mScore == 0);
        Harness.Run("click ContinueButton", "wait 2");
        Assert.DoesNotContain("ContinueButton", Screen("ShopPanel"));
        Link3();
        Assert.True(GL.mLeftMoves == moves - 1 && GL.mScore == 6);
        // Home asks for confirmation before returning to the Menu.
        Harness.Run("click PauseButton", "wait 1", "click HomeButton", "click ReturnOkButton", "wait 3");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AchievementUnlock()
    {
        Play();
        int unlocked = 0;
        EventCallBack onUnlock = p => ++unlocked;
        // Handlers are matched by this exact string, spelling included.
        EventMgr.AddEventHandler("AchievementUnreadStateChagned", onUnlock);
        Link3();
        Harness.Run("click UndoButton", "wait 1");
        // The first undo unlocks the Undo achievement, raising the unread event once and showing a
        // tip panel and a red dot; the second undo raises nothing more.
        Assert.Equal(1, unlocked);
        Assert.True(AchievementMgr.GetAchievement("Undo").mAchieved);
        Assert.Contains("TextIconTipPanel", Screen("TextIconTipPanel"));
        Assert.Contains("AchievementRedDot", Screen("AchievementRedDot"));
        Link3();
        Harness.Run("click UndoButton", "wait 1");
        EventMgr.RemoveEventHandler("AchievementUnreadStateChagned", onUnlock);
        Assert.Equal(1, unlocked);
    }

    [Fact]
    public void LevelEventsReachAnalytics()
    {
        // A loss, an ad revival and a green pass on level 1 print the analytics plugin's start,
        // failed and finish lines into the captured output.
        string shown = Play() + Lose() + Harness.Run("click P1_AdRevivalButton", "wait 4");
        GL.mRedScore = GL.mBlueScore = GL.mYellowScore = 0;
        GL.mGreenScore = 1;
        shown += Link3(EColorType.Green);
        Assert.Contains("[UmengPlugin] StartLevel level1", shown);
        Assert.Contains("[UmengPlugin] FailedLevel level1", shown);
        Assert.Contains("[UmengPlugin] FinishLevel level1", shown);
    }

    [Fact]
    public void HighScoreReachesLeaderboard()
    {
        string shown = Play() + Lose();
        // Losing with 6 points records a high score of 6, reports it to the leaderboard and prints
        // the success callback.
        Assert.Equal(6, GlobalData.HighScore);
        Assert.Contains("[PlayGames] ReportScore 6 to com.dorriza.flowerlink.highscore", shown);
        Assert.Contains("Score report success:True", shown);
    }

    // Rules.

    [Fact]
    public void Linking_EightWaysOneColourAtLeastThreeNormalOnly()
    {
        Play();
        // Each blocked type is placed in the middle of a red row. Neither the straight drag
        // through it nor a drag jumping from column 0 to column 2 forms a link, so no move is
        // spent.
        foreach (EFlowerType t in new[] { EFlowerType.Stone, EFlowerType.BubbleFlower, EFlowerType.LadyBugFlower })
        {
            Set(5, 0, EColorType.Red);
            Set(5, 1, EColorType.Red, 1, t);
            Set(5, 2, EColorType.Red);
            Harness.Run("drag Flower_5_0 Flower_5_1 Flower_5_2", "drag Flower_5_0 Flower_5_2 Flower_5_3", "wait 1");
        }
        Assert.Equal(20, GL.mLeftMoves);
        Set(3, 3, EColorType.Blue, 1);
        Set(4, 4, EColorType.Blue, 2);
        Set(5, 5, EColorType.Blue, 3);
        // A diagonal path of one colour links.
        Harness.Run("drag Flower_3_3 Flower_4_4 Flower_5_5", "wait 3");
        Assert.Equal(19, GL.mLeftMoves);
        Assert.Equal(6, GL.mScore);
    }

    [Fact]
    public void Numbers_RunOfThreeEqualCountsTenfold()
    {
        Play();
        Set(5, 0, EColorType.Red, 2);
        Set(5, 1, EColorType.Red, 2);
        Set(5, 2, EColorType.Red, 2);
        Set(5, 3, EColorType.Red, 1);
        Harness.Run("drag Flower_5_0 Flower_5_1 Flower_5_2 Flower_5_3", "wait 3");
        // 2, 2, 2 is a run of three equal numbers counted tenfold, followed by 1: (2 + 2 + 2) × 10
        // + 1 = 61.
        Assert.Equal(61, GL.mScore);
        Set(5, 0, EColorType.Blue, 3);
        Set(5, 1, EColorType.Blue, 3);
        Set(5, 2, EColorType.Blue, 1);
        Set(5, 3, EColorType.Blue, 3);
        Harness.Run("drag Flower_5_0 Flower_5_1 Flower_5_2 Flower_5_3", "wait 3");
        // 3, 3, 1, 3 has no run of three equal numbers, so it adds 3 + 3 + 1 + 3 = 10, giving 61 +
        // 10 = 71.
        Assert.Equal(71, GL.mScore);
    }

    [Fact]
    public void Targets_RoundedToTensAndMovesWithFirstRoundExtras()
    {
        Play();
        Assert.Equal(new[] { 20, 20, 20, 20, 20 }, new[] { GL.mRedScore, GL.mBlueScore, GL.mYellowScore, GL.mGreenScore, GL.mLeftMoves });
        GlobalData.CurLevel = 3;
        LoadGame();
        // Level 3 has the targets 30, 50, 30, 50 and 17 moves.
        Assert.Equal(new[] { 30, 50, 30, 50, 17 }, new[] { GL.mRedScore, GL.mBlueScore, GL.mYellowScore, GL.mGreenScore, GL.mLeftMoves });
        GlobalData.UnlockNewProverb();
        GlobalData.CurLevel = 1;
        LoadGame();
        // After a proverb unlocks, level 1 gives 10 moves instead of 20, because the first round's
        // extra moves are no longer added.
        Assert.Equal(new[] { 20, 20, 20, 20, 10 }, new[] { GL.mRedScore, GL.mBlueScore, GL.mYellowScore, GL.mGreenScore, GL.mLeftMoves });
    }

    [Fact]
    public void SuperFlower_MadeByFiveIncreasedTwoClearAColourThreeClearTheBoard()
    {
        Play();
        for (int c = 0; c < 5; ++c)
        {
            Set(5, c, EColorType.Red, 1);
        }
        Harness.Run("drag Flower_5_0 Flower_5_1 Flower_5_2 Flower_5_3 Flower_5_4", "wait 3");
        // Five equal 1s score 50, and the last flower of the path becomes a super flower.
        Assert.Equal(50, GL.mScore);
        Assert.Equal(EFlowerType.SuperFlower, B.GetFlower(5, 4).mMainType);

        FillBoard(EColorType.Blue);
        Set(5, 0, EColorType.None, 0, EFlowerType.SuperFlower);
        Set(5, 1, EColorType.None, 0, EFlowerType.SuperFlower);
        Set(5, 2, EColorType.Red, 1);
        Set(0, 0, EColorType.Red, 1);
        Set(0, 5, EColorType.Red, 2);
        // Two super flowers linked with a red flower clear every red flower, including those set
        // at (0,0) and (0,5), raising the score from 50 to 90.
        Harness.Run("drag Flower_5_0 Flower_5_1 Flower_5_2", "wait 4");
        Assert.Equal(90, GL.mScore);

        FillBoard(EColorType.Blue);
        for (int c = 0; c < 3; ++c)
        {
            Set(5, c, EColorType.None, 0, EFlowerType.SuperFlower);
        }
        Harness.Run("drag Flower_5_0 Flower_5_1 Flower_5_2", "wait 4");
        // Three super flowers clear the whole board, bringing the score to 550, and the board
        // refills.
        Assert.Equal(550, GL.mScore);
        Assert.True(Full());
    }

    static string BoardText()
    {
        string s = "";
        foreach (var row in B.FlowerList)
        {
            foreach (Flower f in row)
            {
                // Every slot must hold a flower here, so this is read only after a refill has
                // finished.
                s += f.mMainType + ":" + f.mColorType + ":" + f.mNumber + " ";
            }
        }
        return s;
    }

    [Fact]
    public void History_UndoGoesBackOneMoveOnly()
    {
        Play();
        Link3();
        string board = BoardText();
        Link3(EColorType.Blue);
        Assert.True(GL.CanUndo);
        // Undo reverses only the blue link: the board and counters match the state after the first
        // red link, and a second undo is refused.
        GL.Undo();
        Assert.Equal(board, BoardText());
        Assert.Equal(new[] { 6, 19, 14, 20 }, new[] { GL.mScore, GL.mLeftMoves, GL.mRedScore, GL.mBlueScore });
        Assert.False(GL.CanUndo);

        // A slot that the snapshot leaves empty takes its flower off the board.
        B.LoadFromSnapshot(new List<List<GameStateSnapshot.FlowerSnapshot>> { new List<GameStateSnapshot.FlowerSnapshot> { null } });
        Harness.Run("wait 0.1");
        Assert.Null(GameObject.Find("Flower_0_0"));
    }
}
