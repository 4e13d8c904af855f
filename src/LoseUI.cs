/*
 * Two-page lose screen. Enabling it opens page 1 with the level and the ad-revival button. Page
 * 1's rechallenge button switches to page 2 with a score summary, and page 2's button reloads the
 * game scene. Each page closes by playing its close animation and waiting a fixed time before
 * running a callback. Revival by rewarded ad or by the "IAPRevivalSucc" event closes whichever
 * page is active and then revives. StopAllCoroutines before a new close sequence ends any earlier
 * one, so its callback never runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoseUI : MonoBehaviour {
    [Header("Page1")]
    public GameObject m_Page1;
    public Image m_P1_BgMask;
    public Text m_P1_LevelText;
    public StageProgressController m_P1_LevelProgress;
    public Button m_P1_AdRevivalBtn;
    public GameObject m_P1_AdNotAvailable;

    [Header("Page2")]
    public GameObject m_Page2;
    public Image m_P2_BgMask;
    public Text m_P2_LevelText;
    public Text m_P2_ScoreText;
    public Text m_P2_HighScoreText;
    public Text m_P2_ScoreTextYellow;
    public Text m_P2_ScoreTextRed;
    public Text m_P2_ScoreTextGreen;
    public Text m_P2_ScoreTextBlue;
    public Button m_P2_AdRevivalBtn;
    public GameObject m_P2_AdNotAvailable;

    void Start () {
    }

    void OnEnable()
    {
        OpenPage1();

        EventMgr.AddEventHandler("IAPRevivalSucc", OnPayRevivalSuccess);
    }

    void OnDisable()
    {
        EventMgr.RemoveEventHandler("IAPRevivalSucc", OnPayRevivalSuccess);
    }

    private void OpenPage1()
    {
        // Both pages are deactivated first, so page 1 is reactivated from an inactive state and
        // page 2 ends up hidden.
        m_Page1.SetActive(false);
        m_Page2.SetActive(false);

        m_Page1.SetActive(true);
        int level = GameLogic.mInstance.mCurLevel;
        m_P1_LevelText.text = level.ToString();
        m_P1_LevelProgress.SetCurLevel(level);

        // The button state is set now and checked again one second later by
        // UpdateAdRevivalBtnState, so an ad that becomes ready soon after opening still enables
        // the button.
        m_P1_AdRevivalBtn.interactable = AdManager.IsAwardedAdValid();
        m_P1_AdNotAvailable.SetActive(!AdManager.IsAwardedAdValid());

        Invoke("UpdateAdRevivalBtnState", 1);
    }

    private void UpdateAdRevivalBtnState()
    {
        m_P1_AdRevivalBtn.interactable = AdManager.IsAwardedAdValid();
        m_P1_AdNotAvailable.SetActive(!AdManager.IsAwardedAdValid());
    }

    private void OpenPage2()
    {
        // The page switch waits for page 1's 1.3-second close animation if page 1 is showing,
        // while the texts below are filled in immediately.
        StopAllCoroutines();
        StartCoroutine(_ClosePage1Process(
                        delegate()
                        {
                            m_Page1.SetActive(false);
                            m_Page2.SetActive(false);

                            m_Page2.SetActive(true);
                        }));

        m_P2_LevelText.text = GameLogic.mInstance.mCurLevel.ToString();
        m_P2_ScoreText.text = GameLogic.mInstance.mScore.ToString();
        m_P2_HighScoreText.text = GlobalData.HighScore.ToString();

        // The colour totals come from the add-up scores, not from the current coloured scores
        // shown in the HUD.
        m_P2_ScoreTextRed.text = GameLogic.mInstance.mRedAddupScore.ToString();
        m_P2_ScoreTextBlue.text = GameLogic.mInstance.mBlueAddupScore.ToString();
        m_P2_ScoreTextGreen.text = GameLogic.mInstance.mGreenAddupScore.ToString();
        m_P2_ScoreTextYellow.text = GameLogic.mInstance.mYellowAddupScore.ToString();


        m_P2_AdRevivalBtn.interactable = AdManager.IsAwardedAdValid();
        m_P2_AdNotAvailable.SetActive(!AdManager.IsAwardedAdValid());
    }

    /// <summary>
    /// If the page is already inactive, nothing is played and finishAction runs at once, inside the
    /// StartCoroutine call.
    /// </summary>
    private IEnumerator _ClosePage1Process(System.Action finishAction)
    {
        if (m_Page1.activeInHierarchy)
        {
            m_Page1.GetComponent<Animation>().Play("GameLosePage1Close");
            yield return new WaitForSeconds(1.3f);
        }

        if (finishAction != null)
        {
            finishAction();
        }
    }

    /// <summary>
    /// Same as _ClosePage1Process, but for page 2 with its own animation and a 0.95-second wait.
    /// </summary>
    private IEnumerator _ClosePage2Process(System.Action finishAction)
    {
        if (m_Page2.activeInHierarchy)
        {
            m_Page2.GetComponent<Animation>().Play("GameLosePage2Close");
            yield return new WaitForSeconds(0.95f);
        }

        if (finishAction != null)
        {
            finishAction();
        }
    }

    public void OnRechallengeBtnOnPage1()
    {
        OpenPage2();
    }

    public void OnRechallengeBtnOnPage2()
    {
        StartCoroutine(_ClosePage2Process(
                            delegate()
                            {
                                SceneLoader.LoadScene("Game", string.Empty);
                            }
        ));
    }

    /// <summary>
    /// Revives after the active page's close animation, or at once if neither page is active.
    /// </summary>
    public void OnPayRevivalSuccess(object param)
    {
        StopAllCoroutines();

        if( m_Page1.activeInHierarchy )
        {
            StartCoroutine(_ClosePage1Process(
                            delegate()
                            {
                                Revival();
                            }));
        }
        else if (m_Page2.activeInHierarchy)
        {
            StartCoroutine(_ClosePage2Process(
                            delegate()
                            {
                                Revival();
                            }));
        }
        else
        {
            Revival();
        }
    }

    public void PaymentOnClick()
    {
        // When the flag is already set, this revives directly and clears the flag. It calls Revive
        // rather than Revival, so the "AdRevive" achievement is not activated on this path.
        if (IAPManager.mIsResurgence)
        {
            GameLogic.mInstance.Revive();
            IAPManager.mIsResurgence = false;
        }
        else
        {
            IAPManager.Pay("复活", 1f, "复活一次", "可以重新复活");
        }
    }

    /// <summary>
    /// Revival starts only from the rewarded ad's first callback. With neither page active, no ad
    /// is requested.
    /// </summary>
    public void OnWatchRevivalBtn()
    {
        StopAllCoroutines();

        if (m_Page1.activeInHierarchy)
        {
            AdManager.ShowAwardedAd(delegate()
            {
                StartCoroutine(_ClosePage1Process(
                                delegate()
                                {
                                    Revival();
                                }));
            }, null);
        }
        else if (m_Page2.activeInHierarchy)
        {
            AdManager.ShowAwardedAd(delegate()
            {
                StartCoroutine(_ClosePage2Process(
                                delegate()
                                {
                                    Revival();
                                }));
            }, null);
        }
    }

    /// <summary>
    /// Every revive through this method also activates the "AdRevive" achievement, including the
    /// paid path from OnPayRevivalSuccess.
    /// </summary>
    private void Revival()
    {
        GameLogic.mInstance.Revive();
        AchievementMgr.ActiveAchievement("AdRevive");
    }
}
