/*
 * Top game HUD showing remaining moves, the total score and four per-colour scores, all read from
 * GameLogic.mInstance. While enabled, the panel registers itself as the static mInstance and
 * refreshes the moves text on "MoveChanged". It also runs one coroutine for the total score and
 * one for each colour. Each coroutine waits for GameLogic.mInstance, then moves a float display
 * value toward the real score every frame so the number counts instead of jumping. OnDisable
 * clears the instance, unsubscribes and stops every coroutine, so the counters restart from the
 * current score on the next enable.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameUpPanel : MonoBehaviour
{
    public Text m_CurScore;
    public Text m_MovesText;
    /// <summary>
    /// Mirrors m_MovesText and is shown only during InflateMoveTextAnim when moves run low.
    /// </summary>
    public Text m_MovesTextCopy;

    public Text m_RedScoreText;
    public Image m_RedScoreTextBg;

    public Text m_BlueScoreText;
    public Image m_BlueScoreTextBg;

    public Text m_YellowScoreText;
    public Image m_YellowScoreTextBg;

    public Text m_GreenScoreText;
    public Image m_GreenScoreTextBg;

    /// <summary>
    /// Shown or hidden by OnColoredScoreClicked and hidden automatically by HideColoredScoreTip.
    /// </summary>
    public GameObject m_ColorScoreTipObj;

    /// <summary>
    /// Set in OnEnable and reset to null in OnDisable, so it is null whenever no panel is enabled.
    /// </summary>
    public static GameUpPanel mInstance = null;

    // Use this for initialization
    void Start ()
    {
        // Both start hidden: the copy appears only during the low-moves animation and the tip only
        // after a click.
        m_MovesTextCopy.gameObject.SetActive(false);
        m_ColorScoreTipObj.SetActive(false);
    }

    void OnEnable()
    {
        mInstance = this;
        // Called before subscribing so the current count shows at once, not only after the next
        // "MoveChanged".
        UpdateMoveText();


        EventMgr.AddEventHandler("MoveChanged", UpdateMoveText);

        Invoke("StartUpdate", 0.01f);

        StartCoroutine(UpdateScore());
        StartCoroutine(UpdateColoredScore(EColorType.Blue));
        StartCoroutine(UpdateColoredScore(EColorType.Red));
        StartCoroutine(UpdateColoredScore(EColorType.Yellow));
        StartCoroutine(UpdateColoredScore(EColorType.Green));
    }

    void OnDisable()
    {
        mInstance = null;

        EventMgr.RemoveEventHandler("MoveChanged", UpdateMoveText);

        // This ends the score counters and any running move animation; calls scheduled with Invoke
        // are not cancelled by it.
        StopAllCoroutines();
    }

    private void StartUpdate()
    {
    }

    /// <summary>
    /// The parameter goes unused and defaults to null, so the method serves both as the event
    /// handler and as a direct call.
    /// </summary>
    private void UpdateMoveText(object p = null)
    {
        if ( GameLogic.mInstance != null )
        {
            // If the label does not parse, this stays 100, which is above every count of 5 or
            // less, so the animation still plays.
            int oldMoveNum = 100;

            try
            {
                oldMoveNum = int.Parse(m_MovesText.text);
            }
            catch (System.Exception)
            {

            }

            m_MovesText.text = GameLogic.mInstance.mLeftMoves.ToString();
            m_MovesTextCopy.text = m_MovesText.text;

            // Hidden on every change and shown again only if the animation starts below.
            m_MovesTextCopy.gameObject.SetActive(false);

            // Plays only when 5 or fewer moves are left and the count dropped: label "6" with 5
            // left triggers it, while "5" with 5 left does not.
            if( GameLogic.mInstance.mLeftMoves <= 5 && oldMoveNum > GameLogic.mInstance.mLeftMoves )
            {
                StartCoroutine(InflateMoveTextAnim());
            }
        }
    }

    /// <summary>
    /// Shows the enlarged copy for 0.8 seconds, then hides it.
    /// </summary>
    private IEnumerator InflateMoveTextAnim()
    {
        m_MovesTextCopy.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.8f);

        m_MovesTextCopy.gameObject.SetActive(false);
    }

    private IEnumerator UpdateScore()
    {
        while( GameLogic.mInstance == null )
        {
            yield return null;
        }

        m_CurScore.text = GameLogic.mInstance.mScore.ToString();

        // 显示的分数每帧动态计算
        float displayScore = GameLogic.mInstance.mScore;
        // Base counting rate in points per second; after the ±50 clamp below, Mathf.Max(speed,
        // dis) comes out as 100 in both directions.
        float speed = 100;

        while ( true )
        {
            if( Mathf.Abs(GameLogic.mInstance.mScore - displayScore) >= 1 )
            {
                float dis = GameLogic.mInstance.mScore - displayScore;

                // 差距大就直接省略之间的数字
                if ( dis > 50 )
                {
                    displayScore = GameLogic.mInstance.mScore - 50;
                    dis = GameLogic.mInstance.mScore - displayScore;
                }
                else if(dis < -50)
                {
                    displayScore = GameLogic.mInstance.mScore + 50;
                    dis = GameLogic.mInstance.mScore - displayScore;
                }

                // Always +1 or -1; dis cannot be zero here because the outer check requires a gap
                // of at least 1.
                float sign = dis / Mathf.Abs(dis);
                float newDisplayScore = displayScore + sign * Time.deltaTime * Mathf.Max(speed, dis);

                // The label is rewritten only when the integer part changes. At 60 fps a step is
                // about 100 / 60 ≈ 1.67 points, and the clamp stops the display from passing the
                // target.
                if( (int)newDisplayScore != (int)displayScore )
                {
                    if ( sign > 0 )
                    {
                        if( newDisplayScore > GameLogic.mInstance.mScore )
                        {
                            newDisplayScore = GameLogic.mInstance.mScore;
                        }
                    }
                    else
                    {
                        if (newDisplayScore < GameLogic.mInstance.mScore)
                        {
                            newDisplayScore = GameLogic.mInstance.mScore;
                        }
                    }

                    m_CurScore.text = ((int)newDisplayScore).ToString();
                }

                displayScore = newDisplayScore;
            }
            else if( (int)displayScore != GameLogic.mInstance.mScore )
            {
                displayScore = GameLogic.mInstance.mScore ;
                m_CurScore.text = GameLogic.mInstance.mScore.ToString();
            }

            yield return null;
        }
    }

    /// <summary>
    /// Same counting scheme as UpdateScore, but for the coloured score returned by
    /// GameLogic.GetColoredScore. It has no skip-ahead and uses its own rate.
    /// </summary>
    private IEnumerator UpdateColoredScore(EColorType color)
    {
        while (GameLogic.mInstance == null)
        {
            yield return null;
        }

        Text coloredText = null;
        Image textBg = null;

        switch (color)
        {
            case EColorType.Red: coloredText = m_RedScoreText; textBg = m_RedScoreTextBg; break;
            case EColorType.Blue: coloredText = m_BlueScoreText; textBg = m_BlueScoreTextBg; break;
            case EColorType.Yellow: coloredText = m_YellowScoreText; textBg = m_YellowScoreTextBg; break;
            case EColorType.Green: coloredText = m_GreenScoreText; textBg = m_GreenScoreTextBg; break;
        }

        // Any colour other than the four handled above logs an error and ends this coroutine.
        if (coloredText == null)
        {
            Debug.LogError("GameUpPanel.UpdateColoredScore error ball type:" + color.ToString());
            yield break;
        }

        // 显示的分数每帧动态计算
        int initScore = GameLogic.GetColoredScore(color);
        coloredText.text = initScore.ToString();
        float displayScore = initScore;
        while (true)
        {
            if (Mathf.Abs(GameLogic.GetColoredScore(color) - displayScore) >= 1)
            {
                float targetScore = GameLogic.GetColoredScore(color);
                float dis = targetScore - displayScore;
                float sign = dis / Mathf.Abs(dis);
                // The rate is max(50, 5 × gap) and is doubled when counting up. A gap of +40 gives
                // 200 × 2 = 400 points per second, and a gap of -4 gives 50.
                float speed = Mathf.Max(50, 5 * Mathf.Abs(dis));

                // 增长时提速
                if (sign > 0)
                {
                    speed *= 2.0f;
                }

                float newDisplayScore = displayScore + sign * Time.deltaTime * speed;

                if ((int)newDisplayScore != (int)displayScore)
                {
                    if (sign > 0)
                    {
                        if (newDisplayScore > targetScore)
                        {
                            newDisplayScore = targetScore;
                        }
                    }
                    else
                    {
                        if (newDisplayScore < targetScore)
                        {
                            newDisplayScore = targetScore;
                        }
                    }

                    coloredText.text = ((int)newDisplayScore).ToString();
                }

                displayScore = newDisplayScore;
            }
            else if ((int)displayScore != GameLogic.GetColoredScore(color))
            {
                displayScore = GameLogic.GetColoredScore(color);
                coloredText.text = ((int)displayScore).ToString();
            }
            else
            {
                // A display value left between 0 and 1 while the score is 0 is forced to exactly
                // 0, because the dimming check below compares with == 0.
                if (displayScore > 0 && displayScore < 1)
                {
                    displayScore = 0;
                    coloredText.text = "0";
                }
            }

            // Runs every frame: a zero score dims the text and its background to half alpha, and
            // any other value restores full alpha.
            if (displayScore == 0)
            {
                Color tmpColor = coloredText.color;
                tmpColor.a = 0.5f;
                coloredText.color = tmpColor;

                tmpColor = textBg.color;
                tmpColor.a = 0.5f;
                textBg.color = tmpColor;
            }
            else
            {
                Color tmpColor = coloredText.color;
                tmpColor.a = 1f;
                coloredText.color = tmpColor;

                tmpColor = textBg.color;
                tmpColor.a = 1f;
                textBg.color = tmpColor;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Clicks toggle the tip. Showing it cancels any pending hide first, so each showing gets a
    /// full 2.5 seconds.
    /// </summary>
    public void OnColoredScoreClicked()
    {
        if( m_ColorScoreTipObj.activeInHierarchy )
        {
            m_ColorScoreTipObj.SetActive(false);
        }
        else
        {
            m_ColorScoreTipObj.SetActive(true);

            CancelInvoke("HideColoredScoreTip");
            Invoke("HideColoredScoreTip", 2.5f);
        }
    }

    private void HideColoredScoreTip()
    {
        m_ColorScoreTipObj.SetActive(false);
    }

    public void OnAchievementButton()
    {
        AchievementMgr.ShowAchievementPage();
    }
}
