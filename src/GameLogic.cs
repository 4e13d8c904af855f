/*
 * Runs one play session: it loads each level's data, sets per-color score targets, counts moves,
 * keeps undo snapshots and reacts to board combos through two callbacks registered with the Board.
 * Start registers those callbacks and schedules StartGame, which calls StartGameFromLevel and then
 * fills the board. For each combo the score callback credits points and spends a move. The fall
 * callback then chooses between a level win, an out-of-moves offer or loss, and a normal refill. A
 * win turns the remaining moves into row blasts, after which GotoNextLevel restarts
 * StartGameFromLevel with carried-over totals or finishes through OnGameWin.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using StaticData.Data;

public class GameLogic : LogicStateMachine
{
    /// <summary>
    /// Set in Awake. Other components and the static score getters reach this instance through it.
    /// </summary>
    public static GameLogic mInstance = null;

    //Layout
    public Board m_Board;

    //Data
    [HideInInspector]
    public ushort mCurLevel = 1;
    [HideInInspector]
    public StaticData.Data.LevelData mCurLevelData;
    /// <summary>
    /// Total score, carried from level to level through StartGameFromLevel's curTotalScore.
    /// </summary>
    [HideInInspector]
    public int mScore;
    /// <summary>
    /// The four Addup fields are cumulative per-color points. Combos and row blasts increase them,
    /// and they are saved and passed on to the next level.
    /// </summary>
    [HideInInspector]

    public int mRedAddupScore;
    [HideInInspector]
    public int mBlueAddupScore;
    [HideInInspector]
    public int mGreenAddupScore;
    [HideInInspector]
    public int mYellowAddupScore;

    /// <summary>
    /// The plain color fields hold the points still needed for each color. Combos reduce them with
    /// a floor of 0, and the level is won when all four reach 0.
    /// </summary>
    [HideInInspector]
    public int mRedScore;
    /// <summary>
    /// The Max fields keep the starting targets from FillColoredScores, so GetMaxColoredScore can
    /// report them after the remaining values have dropped.
    /// </summary>
    [HideInInspector]
    public int mMaxRedScore;
    [HideInInspector]
    public int mBlueScore;
    [HideInInspector]
    public int mMaxBlueScore;
    [HideInInspector]
    public int mYellowScore;
    [HideInInspector]
    public int mMaxYellowScore;
    [HideInInspector]
    public int mGreenScore;
    [HideInInspector]
    public int mMaxGreenScore;

    /// <summary>
    /// Moves still available. Each reducing combo moves one from here to mUsedMoves, and the move
    /// achievements read mUsedMoves.
    /// </summary>
    [HideInInspector]
    public int mLeftMoves;
    [HideInInspector]
    public int mUsedMoves;

    //Level Setting
    public GameObject m_LevelBoard;
    public Text m_LevelBoardText;
    public MagicBottle m_MagicBottle;
    public GameCanvasOfLevel m_LevelCanvas;

    //Left Moves and UI
    public GameObject m_MovesTextObj;
    public GameObject m_LevelPassedBoard;
    public WatchAdToDoPanel m_AddMovePanel;
    /// <summary>
    /// Counts add-move offers in the current level. Only the first run out of moves shows the ad
    /// panel, and StartGameFromLevel resets the count.
    /// </summary>
    private int mAddMoveTimes = 0;

    //History
    private History mHistory = new History();
    /// <summary>
    /// Unlock entries are picked in Start by name. Each one's mUnlockFromLevel is compared with
    /// CurLevelNumberOfAll.
    /// </summary>
    private StaticData.Data.UnlockData mUnlockData_Stone;
    private StaticData.Data.UnlockData mUnlockData_BubbleFlower;
    private StaticData.Data.UnlockData mUnlockData_LadyBugFlower;
    private StaticData.Data.UnlockData mUnlockData_SwitchFlower;

    //Iap Recommend
    public IapRecommendPanel m_IapRecommendPanel;

    /// <summary>
    /// Combos made in the current level, reset by StartGameFromLevel and used to time the
    /// first-proverb guides.
    /// </summary>
    private int mComboCount;

    protected override void Start()
    {
        base.Start();
        // Registers the two combo handlers before anything else, so every combo that reaches the
        // Board calls back into this class.
        m_Board.SetComboFlowersCallback(OnFlowersCombo_AddScore, OnFlowersCombo_FallFlowers);

        m_LevelCanvas.gameObject.SetActive(false);
        m_LevelPassedBoard.SetActive(false);
        m_AddMovePanel.gameObject.SetActive(false);

        // StartGame runs 0.05 s later rather than here.
        Invoke("StartGame", 0.05f);

        //Update all unlock datas
        foreach (var pair in StaticData.StaticDataMgr.mInstance.mUnlockDataMap)
        {
            UnlockData data = pair.Value;
            // Matching is case-insensitive on a substring, tested in the order stone, bubble,
            // ladybug, switch. A name containing two keywords goes only to the first, and a later
            // entry with the same keyword overwrites an earlier one.
            string refName = data.mRefName.ToLower();
            if (refName.Contains("stone"))
            {
                mUnlockData_Stone = data;
            }
            else if (refName.Contains("bubble"))
            {
                mUnlockData_BubbleFlower = data;
            }
            else if (refName.Contains("ladybug"))
            {
                mUnlockData_LadyBugFlower = data;
            }
            else if (refName.Contains("switch"))
            {
                mUnlockData_SwitchFlower = data;
            }
        }
    }

    void Awake()
    {
        // Awake runs before any Start, so mInstance is set before other scripts' Start methods
        // read it.
        mInstance = this;
        m_IapRecommendPanel.gameObject.SetActive(false);
    }

    void StartGame()
    {
        // Must come before CreateFlowers, because it sets mCurLevelData, which CreateFlowers
        // receives.
        StartGameFromLevel(GlobalData.CurLevel, GlobalData.SavedTotalScore, GlobalData.SavedScoreRed, GlobalData.SavedScoreBlue, GlobalData.SavedScoreGreen, GlobalData.SavedScoreYellow);
        m_Board.CreateFlowers(mCurLevelData);
        ChangeState("Game", string.Empty);
    }

    void StartGameFromLevel(ushort fromLevel, int curTotalScore, int redScore, int blueScore, int greenScore, int yellowScore)
    {
        // Resets Time.timeScale to normal speed, since any earlier change would otherwise carry
        // into the new level.
        Time.timeScale = 1f;

        if (fromLevel > 1 && m_LevelCanvas.gameObject.activeInHierarchy)
        {
            m_LevelCanvas.Hide();
        }

        GameBg.LoadBackgroundForLevel(fromLevel);

        mCurLevel = fromLevel;
        // The level's static row is looked up by number, and all targets, moves and spawn odds
        // below come from it.
        mCurLevelData = StaticData.StaticDataMgr.mInstance.mLevelDataMap[mCurLevel];

        // Per-level counters start fresh, while the score totals are taken from the arguments.
        mComboCount = 0;
        mAddMoveTimes = 0;
        mScore = curTotalScore;
        mRedAddupScore = redScore;
        mBlueAddupScore = blueScore;
        mGreenAddupScore = greenScore;
        mYellowAddupScore = yellowScore;

        Debug.Log("StartGame:level=" + fromLevel + " | red=" + mRedAddupScore
            + " | green=" + mGreenAddupScore + " | blue=" + mBlueAddupScore
            + " | yellow=" + mYellowAddupScore);

        mLeftMoves = mCurLevelData.mMoves;

        // Only the first proverb's first four levels get extra moves: +10, +8, +5 and +2 for
        // levels 1 to 4.
        if (GlobalData.ProverbCount == 0 && mCurLevel == 1)
        {
            mLeftMoves += 10;
        }
        else if (GlobalData.ProverbCount == 0 && mCurLevel == 2)
        {
            mLeftMoves += 8;
        }
        else if (GlobalData.ProverbCount == 0 && mCurLevel == 3)
        {
            mLeftMoves += 5;
        }
        else if (GlobalData.ProverbCount == 0 && mCurLevel == 4)
        {
            mLeftMoves += 2;
        }

        mUsedMoves = 0;
        FillColoredScores(mCurLevelData, GlobalData.CurProverbData.mDifficulty);
        // Delayed 0.1 s. It clears the history and pushes the first snapshot once the refill
        // finishes, so CanUndo stays false until a later snapshot is added.
        EventMgr.DelayAction(() =>
        {
            mHistory.ClearAll();
            FillNewFlowersFromTop(() =>
            {
                mHistory.PushSnapshot(m_MagicBottle, m_Board);
            });
        }, 0.1f);

        EventMgr.FireEvent("MoveChanged");

        EventMgr.FireEvent("LevelChanged");

        UmengMgr.StartLevel("level" + CurLevelNumberOfAll);

        // needShowGuide records that some guide is queued. Once it is set, the bubble and ladybug
        // hints are skipped and the energy fill below does not run.
        bool needShowGuide = false;
        if (GlobalData.ProverbCount == 0)
        {
            if (mInstance.mCurLevel == 1)
            {
                //首次引导
                EventMgr.DelayAction(() =>
                {
                    GuideMgr.ShowGuide("Guide_LinkRule");
                }, 1f);
                needShowGuide = true;
            }

            // These three checks are independent ifs, so a level equal to two of the values queues
            // two guides.
            if (mInstance.mCurLevel == ShopAndMenuMgr.UNLOCK_BOTTLE_UPDATE_STAGE)
            {
                //5次引导
                EventMgr.DelayAction(() =>
                {
                    GuideMgr.ShowGuide("Guide_LevelUpBottle");
                }, 1f);
                needShowGuide = true;
            }

            if (mInstance.mCurLevel == 3)
            {
                EventMgr.DelayAction(() =>
                {
                    GuideMgr.ShowGuide("Guide_SuperFlower");
                }, 1f);
                needShowGuide = true;
            }
        }

        // For example, ProverbCount 1 and level 4 give 24, the number compared with the unlock
        // levels.
        int curLevelNumberOfAll = CurLevelNumberOfAll;

        //泡泡花提示
        if (mUnlockData_BubbleFlower.mUnlockFromLevel <= curLevelNumberOfAll && mCurLevelData.mBubbleFlowerProbability > 0f
            && !needShowGuide && GuideMgr.CanShowGuide("Guide_BubbleFlower_P1"))
        {
            EventMgr.DelayAction(() =>
            {
                GuideMgr.ShowGuide("Guide_BubbleFlower_P1");
            }, 1f);
            needShowGuide = true;
        }

        //瓢虫花提示
        if (mUnlockData_LadyBugFlower.mUnlockFromLevel <= curLevelNumberOfAll && mCurLevelData.mLadyBugCount > 0
            && !needShowGuide && GuideMgr.CanShowGuide("Guide_Ladybug"))
        {
            EventMgr.DelayAction(() =>
            {
                GuideMgr.ShowGuide("Guide_Ladybug");
            }, 1f);
            needShowGuide = true;
        }

        // Without a guide, the bottle's fill-energy action runs right away and the level board
        // appears after 1 s. With a guide, the board appears immediately.
        if (!needShowGuide)
        {
            m_MagicBottle.OnFillEnergyBtn();
            EventMgr.DelayAction(() =>
            {
                m_LevelBoardText.text = mInstance.mCurLevel.ToString();
                // Toggling off then on re-runs OnEnable on the board's components, even if it was
                // already active.
                m_LevelBoard.SetActive(false);
                m_LevelBoard.SetActive(true);
            }, 1f);
        }
        else
        {
            m_LevelBoardText.text = mInstance.mCurLevel.ToString();

            m_LevelBoard.SetActive(false);
            m_LevelBoard.SetActive(true);
        }
    }

    private void FillColoredScores(StaticData.Data.LevelData levelData, float difficulty)
    {
        // Each target is the level's color percentage of its total score, scaled by the proverb
        // difficulty and truncated to an int.
        mRedScore = (int)(levelData.mRedScorePercent * levelData.mTotalScore * difficulty);
        mBlueScore = (int)(levelData.mBlueScorePercent * levelData.mTotalScore * difficulty);
        mYellowScore = (int)(levelData.mYellowScorePercent * levelData.mTotalScore * difficulty);
        mGreenScore = (int)(levelData.mGreenScorePercent * levelData.mTotalScore * difficulty);

        //调整颜色分值，余数为1-4时降到十的倍数，并把余数转给其他颜色
        int offset = mRedScore % 10;
        if (mRedScore > 10 && offset > 0 && offset < 5)
        {
            while (offset > 0)
            {
                --mRedScore;
                if (mBlueScore % 10 >= 5)
                {
                    ++mBlueScore;
                }
                else if (mYellowScore % 10 >= 5)
                {
                    ++mYellowScore;
                }
                else if (mGreenScore % 10 >= 5)
                {
                    ++mGreenScore;
                }
                offset = mRedScore % 10;
            }
        }

        // The same pass is repeated for blue, yellow and green, in that order. Each color's
        // recipients are checked in the fixed order red, blue, yellow, green, skipping itself, so
        // a color adjusted earlier can receive units again here.
        offset = mBlueScore % 10;
        if (mBlueScore > 10 && offset > 0 && offset < 5)
        {
            while (offset > 0)
            {
                --mBlueScore;
                if (mRedScore % 10 >= 5)
                {
                    ++mRedScore;
                }
                else if (mYellowScore % 10 >= 5)
                {
                    ++mYellowScore;
                }
                else if (mGreenScore % 10 >= 5)
                {
                    ++mGreenScore;
                }
                offset = mBlueScore % 10;
            }
        }

        offset = mYellowScore % 10;
        if (mYellowScore > 10 && offset > 0 && offset < 5)
        {
            while (offset > 0)
            {
                --mYellowScore;
                if (mRedScore % 10 >= 5)
                {
                    ++mRedScore;
                }
                else if (mBlueScore % 10 >= 5)
                {
                    ++mBlueScore;
                }
                else if (mGreenScore % 10 >= 5)
                {
                    ++mGreenScore;
                }
                offset = mYellowScore % 10;
            }
        }

        offset = mGreenScore % 10;
        if (mGreenScore > 10 && offset > 0 && offset < 5)
        {
            while (offset > 0)
            {
                --mGreenScore;
                if (mRedScore % 10 >= 5)
                {
                    ++mRedScore;
                }
                else if (mBlueScore % 10 >= 5)
                {
                    ++mBlueScore;
                }
                else if (mYellowScore % 10 >= 5)
                {
                    ++mYellowScore;
                }
                offset = mGreenScore % 10;
            }
        }

        // Recorded after all four adjustments, so the maxima match the targets actually in play.
        mMaxRedScore = mRedScore;
        mMaxBlueScore = mBlueScore;
        mMaxYellowScore = mYellowScore;
        mMaxGreenScore = mGreenScore;
    }

    /// <summary>
    /// Reads from mInstance and returns 0 for any color outside these four.
    /// </summary>
    public static int GetColoredScore(EColorType color)
    {
        switch (color)
        {
            case EColorType.Red:
                {
                    return GameLogic.mInstance.mRedScore;
                }
            case EColorType.Blue:
                {
                    return GameLogic.mInstance.mBlueScore;
                }
            case EColorType.Yellow:
                {
                    return GameLogic.mInstance.mYellowScore;
                }
            case EColorType.Green:
                {
                    return GameLogic.mInstance.mGreenScore;
                }
        }

        return 0;
    }

    /// <summary>
    /// Unlike GetColoredScore, any other color yields 1 here rather than 0.
    /// </summary>
    public static int GetMaxColoredScore(EColorType color)
    {
        switch (color)
        {
            case EColorType.Red:
                {
                    return GameLogic.mInstance.mMaxRedScore;
                }
            case EColorType.Blue:
                {
                    return GameLogic.mInstance.mMaxBlueScore;
                }
            case EColorType.Yellow:
                {
                    return GameLogic.mInstance.mMaxYellowScore;
                }
            case EColorType.Green:
                {
                    return GameLogic.mInstance.mMaxGreenScore;
                }
        }

        return 1;
    }

    public void OnFlowersCombo_AddScore(EColorType colorType, int score, bool reduceMove)
    {
        int oldMainScore = mScore;
        // The full combo score is always added to the total, even when the color's remaining
        // target is already 0.
        mScore += score;

        switch (colorType)
        {
            case EColorType.Red:
                {
                    mRedScore = Mathf.Max(0, mRedScore - score);
                    mRedAddupScore += score;
                }
                break;
            case EColorType.Yellow:
                {
                    mYellowScore = Mathf.Max(0, mYellowScore - score);
                    mYellowAddupScore += score;
                }
                break;
            case EColorType.Blue:
                {
                    mBlueScore = Mathf.Max(0, mBlueScore - score);
                    mBlueAddupScore += score;
                }
                break;
            case EColorType.Green:
                {
                    mGreenScore = Mathf.Max(0, mGreenScore - score);
                    mGreenAddupScore += score;
                }
                break;
        }

        // The bottle receives the same points as the score.
        m_MagicBottle.AddPetals(score);

        // The mLeftMoves > 0 guard means moves never go below 0, and a combo at 0 moves does not
        // count as used.
        if (reduceMove && mLeftMoves > 0)
        {
            --mLeftMoves;
            ++mUsedMoves;
            EventMgr.FireEvent("MoveChanged");

            if (mLeftMoves <= 5)
            {
                SoundMgr.PlaySoundEffect("MoveRunningLow");
            }
        }

        //成就
        if (oldMainScore < 5000 && mScore >= 5000)
        {
            AchievementMgr.ActiveAchievement("TotalScore_5000");
        }
        else if (oldMainScore < 10000 && mScore >= 10000)
        {
            AchievementMgr.ActiveAchievement("TotalScore_10000");
        }
        else if (oldMainScore < 30000 && mScore >= 30000)
        {
            AchievementMgr.ActiveAchievement("TotalScore_30000");
        }
        else if (oldMainScore < 80000 && mScore >= 80000)
        {
            AchievementMgr.ActiveAchievement("TotalScore_80000");
        }
        else if (oldMainScore < 150000 && mScore >= 150000)
        {
            AchievementMgr.ActiveAchievement("TotalScore_150000");
        }
        else if (oldMainScore < 300000 && mScore >= 300000)
        {
            AchievementMgr.ActiveAchievement("TotalScore_300000");
        }
        else if (oldMainScore < 450000 && mScore >= 450000)
        {
            AchievementMgr.ActiveAchievement("TotalScore_450000");
        }
        else if (oldMainScore < 550000 && mScore >= 550000)
        {
            AchievementMgr.ActiveAchievement("TotalScore_550000");
        }
        else if (oldMainScore < 800000 && mScore >= 800000)
        {
            AchievementMgr.ActiveAchievement("TotalScore_800000");
        }
        else if (oldMainScore < 1000000 && mScore >= 1000000)
        {
            AchievementMgr.ActiveAchievement("TotalScore_1000000");
        }
    }

    public void OnFlowersCombo_FallFlowers(EColorType colorType, int score, bool reduceMove)
    {
        // Every color target reaching 0 means the level is passed. History is cleared so no undo
        // reaches back into the finished level, and after the flowers fall the leftover-move bonus
        // runs.
        if (mRedScore == 0 && mYellowScore == 0  && mBlueScore == 0  && mGreenScore == 0)
        {
            mHistory.ClearAll();
            m_Board.FallAllFlowers(() =>
            {
                StartCoroutine(UseLeftMovesAddScore());
            });

            UmengMgr.FinishLevel("level" + CurLevelNumberOfAll);

            // Only the tightest matching bracket fires: 4 used moves give PassIn5Moves, not
            // PassIn7Moves.
            if (mUsedMoves <= 5)
            {
                AchievementMgr.ActiveAchievement("PassIn5Moves");
            }
            else if (mUsedMoves <= 7)
            {
                AchievementMgr.ActiveAchievement("PassIn7Moves");
            }
            else if (mUsedMoves <= 10)
            {
                AchievementMgr.ActiveAchievement("PassIn10Moves");
            }
            else if (mUsedMoves <= 15)
            {
                AchievementMgr.ActiveAchievement("PassIn15Moves");
            }

            if (mLeftMoves == 0)
            {
                AchievementMgr.ActiveAchievement("PassInLastMove");
            }
        }
        else if (mLeftMoves == 0)
        {
            if (mAddMoveTimes == 0)
            {
                ++mAddMoveTimes;
                m_AddMovePanel.Show(() =>
                {
                    AddMoves(5);
                    mHistory.ClearAll();
                    m_Board.FallAllFlowers(() =>
                    {
                        FillNewFlowersFromTop(() =>
                        {
                            mHistory.PushSnapshot(m_MagicBottle, m_Board);
                        });
                    });

                    AchievementMgr.ActiveAchievement("AdAddMove");
                }, () =>
                {
                    UmengMgr.FailedLevel("level" + CurLevelNumberOfAll);
                    OnGameLose();
                });
            }
            else
            {
                UmengMgr.FailedLevel("level" + CurLevelNumberOfAll);
                OnGameLose();
            }
        }
        else
        {
            // Normal case: drop and refill. The new state is then snapshotted for undo, and
            // CheckDead runs on the refilled board.
            m_Board.FallAllFlowers(() =>
            {
                FillNewFlowersFromTop(() =>
                {
                    mHistory.PushSnapshot(m_MagicBottle, m_Board);
                    m_Board.CheckDead();
                });

                List<Flower> ladybugFlowers = m_Board.GetLadybugFlowers();
                // The exclusion list starts with all current ladybug flowers and grows with each
                // pick, so one normal flower is not chosen twice. A null pick is also appended,
                // but no swap happens for it.
                List<Flower> newLadybugFlowers = new List<Flower>(ladybugFlowers);
                foreach (Flower ladybugFlower in ladybugFlowers)
                {
                    Flower normalFlower = m_Board.GetRandomNormalFlower(newLadybugFlowers);
                    newLadybugFlowers.Add(normalFlower);
                    if (normalFlower != null)
                    {
                        // The Ladybug object is taken off the old flower and handed to the chosen
                        // normal flower, so the ladybug count stays the same.
                        Ladybug ladybug = ladybugFlower.ChangeFromLadybugFlowerToNormal();
                        normalFlower.ChangeFromNormalToLadyBugFlower(ladybug);
                    }
                }

                List<Flower> switchFlowers = m_Board.GetSwitchFlowers();
                foreach (Flower switchFlower in switchFlowers)
                {
                    m_Board.SwitchFlowerDoSwitch(switchFlower);
                }
            });
        }

        // Counted on every branch, including a win or a loss.
        ++mComboCount;
        if (GlobalData.ProverbCount == 0)
        {
            //新手引导
            if (mCurLevel == 1)
            {
                if (mComboCount == 1)
                {
                    GuideMgr.ShowGuide("Guide_NumberInflateRule");
                }
                else if (mComboCount == 3)
                {
                    // Combos 3 and 4 both request Guide_ScoreRule.
                    GuideMgr.ShowGuide("Guide_ScoreRule");
                }
                else if (mComboCount == 4)
                {
                    GuideMgr.ShowGuide("Guide_ScoreRule");
                }
                else if (mComboCount == 5)
                {
                    GuideMgr.ShowGuide("Guide_MoveLimitation");
                }
            }
            else if (mCurLevel == 2)
            {
                if (mComboCount == 1)
                {
                    GuideMgr.ShowGuide("Guide_Undo");
                }
            }
        }

        //成就各种得分
        if (score >= 2000)
        {
            AchievementMgr.ActiveAchievement("2000_ScoreInOneMove");
        }
        else if (score >= 1700)
        {
            AchievementMgr.ActiveAchievement("1700_ScoreInOneMove");
        }
        else if (score >= 1500)
        {
            AchievementMgr.ActiveAchievement("1500_ScoreInOneMove");
        }
        else if (score >= 1300)
        {
            AchievementMgr.ActiveAchievement("1300_ScoreInOneMove");
        }
        else if (score >= 1100)
        {
            AchievementMgr.ActiveAchievement("1100_ScoreInOneMove");
        }
        else if (score >= 900)
        {
            AchievementMgr.ActiveAchievement("900_ScoreInOneMove");
        }
        else if (score >= 700)
        {
            AchievementMgr.ActiveAchievement("700_ScoreInOneMove");
        }
        else if (score >= 500)
        {
            AchievementMgr.ActiveAchievement("500_ScoreInOneMove");
        }
        else if (score >= 300)
        {
            AchievementMgr.ActiveAchievement("300_ScoreInOneMove");
        }
        else if (score >= 200)
        {
            AchievementMgr.ActiveAchievement("200_ScoreInOneMove");
        }
        else if (score >= 100)
        {
            AchievementMgr.ActiveAchievement("100_ScoreInOneMove");
        }
    }

    void OnGameLose()
    {
        // Records the failure and the high score before firing GameLose and switching to the
        // Result state with the "lose" argument.
        GlobalData.OnLevelFailed(mCurLevel);

        GlobalData.UpdateHighScore(mScore);

        EventMgr.FireEvent("GameLose");

        ChangeState("Result", "lose");
    }

    IEnumerator UseLeftMovesAddScore()
    {
        // Input is disabled for the whole bonus sequence, and GotoNextLevel keeps it off.
        m_Board.OperateMode = Board.EOperateMode.None;
        m_LevelPassedBoard.SetActive(true);
        //战报面板停留
        yield return new WaitForSeconds(2.5f);
        m_LevelPassedBoard.SetActive(false);

        //蝴蝶消花
        while (mLeftMoves > 0)
        {
            FillNewFlowersFromTop(null);
            yield return new WaitForSeconds(0.5f);

            int boardStage = m_Board.BoardStage;
            for (int stageIdx = 0; stageIdx < boardStage; ++stageIdx)
            {
                Vector3 startPos = m_MovesTextObj.transform.position;
                // Range(0, 100) yields 0 to 99, so values 51 to 99 (49 of 100) target column 2 and
                // the rest target column 3.
                Vector3 endPos = m_Board.GetFlowerPos(boardStage - stageIdx - 1, UnityEngine.Random.Range(0, 100) > 50 ? 2 : 3);
                // Both ends are placed at the flower's z minus 1, so the flight stays in one z
                // plane.
                startPos.z = endPos.z - 1f;
                endPos.z = startPos.z;
                // Declared inside the loop, so each callback captures its own row rather than the
                // final value.
                int row = boardStage - stageIdx - 1;

                // Started without waiting: scores arrive when each butterfly lands, while the move
                // is spent immediately below.
                StartCoroutine(_UseMoveFlyEffectProcess("ButterflyDown", startPos, endPos, () =>
                {
                    //加分
                    mRedAddupScore += m_Board.GetRowColoredScore(row, EColorType.Red);
                    mBlueAddupScore += m_Board.GetRowColoredScore(row, EColorType.Blue);
                    mGreenAddupScore += m_Board.GetRowColoredScore(row, EColorType.Green);
                    mYellowAddupScore += m_Board.GetRowColoredScore(row, EColorType.Yellow);
                    mScore += m_Board.BlastRow(row);
                    SoundMgr.PlaySoundEffect("Combo");
                }));

                --mLeftMoves;
                EventMgr.FireEvent("MoveChanged");
                if (mLeftMoves == 0)
                    break;


                yield return new WaitForSeconds(0.2f);
            }

            yield return new WaitForSeconds(1);
        }

        yield return new WaitForSeconds(1f);
        GotoNextLevel();
    }

    /// <summary>
    /// Moves the effect toward endPos with a speed that starts at 0.1 and grows by 10 per second.
    /// It snaps to the end when a step passes it, then calls hitAction.
    /// </summary>
    IEnumerator _UseMoveFlyEffectProcess(string flyEffectName, Vector3 startPos, Vector3 endPos, System.Action hitAction)
    {
        GameObject eff = EffectCreator.CreateEffect(flyEffectName, startPos);
        if (eff == null)
        {
            Debug.LogError("Create effect failed:" + flyEffectName);
            // Returning here means hitAction never runs, so that row's points are not added.
            yield break;
        }
        
        eff.transform.position = startPos;

        var position = startPos;
        var flySpeed = 0.1f;

        Vector3 dir = Vector3.zero;
        Vector3 newdir = Vector3.zero;

        while (true)
        {
            dir = (endPos - position);
            position += dir.normalized * Time.deltaTime * flySpeed;
            
            newdir = endPos - position;
            
            // A non-positive dot product means the step passed endPos, because the remaining
            // vector now points the other way.
            if (Vector3.Dot(dir,newdir) <=0 )
            {
                position = endPos;
                break;
            }
            
            eff.transform.position = position;

            flySpeed += 10.0f * Time.deltaTime;

            yield return null;
        }

        eff.transform.position = endPos;
        // hitAction runs at once, while the effect stays visible for a random 0.1 to 0.3 s.
        Destroy(eff, UnityEngine.Random.Range(0.1f, 0.3f));

        if (hitAction != null)
        {
            hitAction();
        }
    }

    void GotoNextLevel()
    {
        m_Board.OperateMode = Board.EOperateMode.None;
        m_LevelCanvas.gameObject.SetActive(true);

        //保存游戏关卡
        GlobalData.OnLevelPassed(mCurLevel, mScore, mRedAddupScore, mBlueAddupScore, mYellowAddupScore, mGreenAddupScore);
        GlobalData.UpdateHighScore(mScore);

        ushort nextLevel = (ushort)(mCurLevel + 1);
        // If the next level number exists, the pass animation leads into it with totals carried
        // over and input restored. Otherwise it ends the proverb through OnGameWin.
        if (StaticData.StaticDataMgr.mInstance.mLevelDataMap.ContainsKey(nextLevel))
        {
            m_LevelCanvas.ShowLevelPassAnimation(mCurLevel, () =>
            {
                //进入下一关
                m_Board.OperateMode = Board.EOperateMode.Normal;
                StartGameFromLevel(nextLevel, mScore, mRedAddupScore, mBlueAddupScore, mGreenAddupScore, mYellowAddupScore);
            });
        }
        else
        {
            m_LevelCanvas.ShowLevelPassAnimation(mCurLevel, () =>
            {
                OnGameWin();
            });
        }

        //Achievements
        if (mCurLevel == 1)
        {
            AchievementMgr.ActiveAchievement("PassLevel_1");
        }
        else if (mCurLevel == 2)
        {
            AchievementMgr.ActiveAchievement("PassLevel_2");
        }
        else if (mCurLevel == 3)
        {
            AchievementMgr.ActiveAchievement("PassLevel_3");
        }
        else if (mCurLevel == 5)
        {
            AchievementMgr.ActiveAchievement("PassLevel_5");
        }
        else if (mCurLevel == 10)
        {
            AchievementMgr.ActiveAchievement("PassLevel_10");
        }
        else if (mCurLevel == 15)
        {
            AchievementMgr.ActiveAchievement("PassLevel_15");
        }
        else if (mCurLevel == 20)
        {
            AchievementMgr.ActiveAchievement("PassLevel_20");
        }

    }

    /// <summary>
    /// Marks each level from the current one onward as passed with the same totals until no next
    /// level exists, then plays the pass animation and calls OnGameWin.
    /// </summary>
    void TestPassAllLevel()
    {
        m_Board.OperateMode = Board.EOperateMode.None;
        m_LevelCanvas.gameObject.SetActive(true);

        while (true)
        {
            //保存游戏关卡
            GlobalData.OnLevelPassed(mCurLevel, mScore, mRedAddupScore, mBlueAddupScore, mYellowAddupScore, mGreenAddupScore);
            GlobalData.UpdateHighScore(mScore);

            ushort nextLevel = (ushort)(mCurLevel + 1);
            if (StaticData.StaticDataMgr.mInstance.mLevelDataMap.ContainsKey(nextLevel))
            {
                mCurLevel = nextLevel;
            }
            else
            {
                m_LevelCanvas.ShowLevelPassAnimation(mCurLevel, () =>
                {
                    OnGameWin();
                });
                break;
            }
        }
    }

    void OnGameWin()
    {
        //已经完成那一关，但是开启了下一句话
        bool isUnlockNewProverb = GlobalData.UnlockNewProverb();

        GlobalData.StartNewGame();

        TempleMgr.EnterTemple(isUnlockNewProverb);
    }

    void FillNewFlowersFromTop(System.Action finishAction)
    {
        // Every refill uses the current level's data, including its flower odds.
        m_Board.FillFlowersFromTop(mCurLevelData, finishAction);
    }

    public void AddMoves(int count)
    {
        // No upper limit on moves. MoveChanged lets listeners refresh their display.
        mLeftMoves += count;

        SoundMgr.PlaySoundEffect("AddMove");

        EventMgr.FireEvent("MoveChanged");
    }

    public void RemoveFlower(Flower flower)
    {
        // Removal, fall and refill end with a snapshot, so this counts as one undo step.
        m_Board.RemoveFlower(flower);
        
        m_Board.FallAllFlowers(() =>
        {
            FillNewFlowersFromTop(() =>
            {
                mHistory.PushSnapshot(m_MagicBottle, m_Board);
            });
        });
    }

    public void Undo()
    {
        if (!CanUndo)
        {
            return;
        }

        // The top snapshot is the current state, pushed after each move. It is discarded, and the
        // one below it is restored.
        mHistory.PopSnapshot();

        GameStateSnapshot tempGameState = mHistory.PopSnapshot();
        if (tempGameState == null)
        {
            return;
        }

        //恢复分值
        mScore = tempGameState.mScore;
        mRedScore = tempGameState.mRedScore;
        mBlueScore = tempGameState.mBlueScore;
        mYellowScore = tempGameState.mYellowScore;
        mGreenScore = tempGameState.mGreenScore;
        mRedAddupScore = tempGameState.mRedAddupScore;
        mBlueAddupScore = tempGameState.mBlueAddupScore;
        mYellowAddupScore = tempGameState.mYellowAddupScore;
        mGreenAddupScore = tempGameState.mGreenAddupScore;

        //回复步数
        mLeftMoves = tempGameState.mLeftMoves;
        mUsedMoves = tempGameState.mUsedMoves;
        EventMgr.FireEvent("MoveChanged");

        //花海
        m_MagicBottle.LoadData(tempGameState.mNeedPetals, tempGameState.mCurPetals);

        //盘面(需要创建很多小花)
        m_Board.LoadFromSnapshot(tempGameState.mBoardSnapshot);

        //重新样本一次，防止重复回退
        mHistory.PushSnapshot(m_MagicBottle, m_Board);

        AchievementMgr.ActiveAchievement("Undo");
    }

    public bool CanUndo
    {
        get
        {
            // Needs the current snapshot plus at least one earlier one. After a level start or a
            // cleared history there is only the baseline, so undo is off.
            return mHistory.SnapshotCount > 1;
        }
    }

    public void Revive()
    {
        // Saves the current level and reloads the Game scene. Start then resumes at this level
        // with GlobalData's saved scores.
        GlobalData.CurLevel = mCurLevel;
        GlobalData.Save();

        SceneLoader.LoadScene("Game");

        Debug.Log("进入复活方法");
    }

    private int CurLevelNumberOfAll
    {
        get
        {
            // Each proverb counts as 20 levels. For example, ProverbCount 2 and level 7 give 47.
            return GlobalData.ProverbCount * 20 + mCurLevel;
        }
    }

    public EFlowerType RandFlowerType()
    {
        int curLevelNumberOfAll = CurLevelNumberOfAll;
        
        // Bands are consecutive ranges above 0.1. Values up to 0.1 never hit the stone, bubble or
        // switch bands, and a locked type adds no band. For example, stone 0.05 and bubble 0.1,
        // both unlocked: stone wins in (0.1, 0.15] and bubble in (0.15, 0.25].
        float randNum = UnityEngine.Random.Range(0f, 1f);
        float offset = 0.1f;
        // Stones are not rolled at all once the board holds 4. Their band is then skipped and the
        // later bands shift down.
        if (mUnlockData_Stone.mUnlockFromLevel <= curLevelNumberOfAll && m_Board.StoneCount < 4)
        {
            if (randNum > offset && randNum <= offset + mCurLevelData.mStoneProbability)
            {
                return EFlowerType.Stone;
            }
            offset += mCurLevelData.mStoneProbability;
        }

        if (mUnlockData_BubbleFlower.mUnlockFromLevel <= curLevelNumberOfAll)
        {
            if (randNum > offset && randNum <= offset + mCurLevelData.mBubbleFlowerProbability)
            {
                return EFlowerType.BubbleFlower;
            }
			offset += mCurLevelData.mBubbleFlowerProbability;
        }
		
		if (mUnlockData_SwitchFlower.mUnlockFromLevel <= curLevelNumberOfAll)
        {
            if (randNum > offset && randNum <= offset + mCurLevelData.mSwitchFlowerProbability)
            {
                return EFlowerType.SwitchFlower;
            }
            offset += mCurLevelData.mSwitchFlowerProbability;
        }

        if (mUnlockData_LadyBugFlower.mUnlockFromLevel <= curLevelNumberOfAll)
        {
            // A separate test, reached only when the bands missed. It needs randNum ≤ 0.2 and
            // fewer ladybugs on the board than the level allows. With the bands above, it
            // effectively fires only for values up to 0.1.
            if (m_Board.LadyBugCount < mCurLevelData.mLadyBugCount && randNum <= 0.2)
            {
                return EFlowerType.LadyBugFlower;
            }
        }

        return EFlowerType.Normal;
    }
}
