/*
 * Drives the shrine scene: it lights the poles for unlocked proverbs, scrolls to the newest one,
 * walks the character there and shows its proverb. EnterTemple sets static fields before loading
 * the scene. Start then reads mUnlockNewProverb to decide whether the newest pole begins dark and
 * is lit at the end of the walk. The walk coroutine keeps horizontal scrolling locked until it
 * finishes. Afterwards it shows the return button, which loads Menu with the stored parameter.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using StaticData;

public class TempleMgr : MonoBehaviour
{
    /// <summary>
    /// Static because EnterTemple sets it before this scene exists; it carries "AutoStartNext" to
    /// Menu only after a new unlock while proverbs remain.
    /// </summary>
    private static string mReturnToMenuParam = string.Empty;
    public static bool mUnlockNewProverb = false;
    public GirlController m_Girl;
    public ScrollRect m_PoleScroll;
    public ProverbPole[] m_Poles;
    public Text m_ProverbText;
    public GameObject m_AssistantForCalulatePos;
    public GameObject m_ReturnButton;

    private Coroutine mShowTextCoroutine;
    private Vector3 mGirlInitStandPos = Vector3.zero;
    /// <summary>
    /// True while the character walks; the walk-complete callback clears it and the walk coroutine
    /// polls it.
    /// </summary>
    private bool mWalking = false;
    void Start()
    {
        // Forces normal time, because the scroll, the fade and every WaitForSeconds here run on
        // scaled time and would stall at zero.
        Time.timeScale = 1;
        m_ReturnButton.SetActive(false);
        m_PoleScroll.horizontal = false;
        m_ProverbText.text = string.Empty;
        // Stored so every walk starts from the character's scene-placed spot.
        mGirlInitStandPos = m_Girl.transform.position;
        m_Girl.gameObject.SetActive(false);

        if (mUnlockNewProverb)
        {
            // Cleared at once, so a later entry without a new unlock does not replay the lighting.
            mUnlockNewProverb = false;
            int newestUnlockedProverb = GlobalData.ProverbCount;
            ProverbPole newestPole = null;
            for(int i = 0; i < m_Poles.Length; ++i)
            {
                var pole = m_Poles[i];
                // The newest pole, at index ProverbCount - 1, starts dark so the walk can light
                // it. Example: with 3 proverbs, poles 0 and 1 are lit and pole 2 becomes the
                // target.
                bool enable = i < newestUnlockedProverb - 1;
                pole.Load(enable);
                if(i == (newestUnlockedProverb - 1))
                {
                    newestPole = pole;
                }
            }

            //延迟把可以收集的贮木架点亮
            StartCoroutine(GirlEnterAndWalkToPole(newestPole, true));
        }
        else
        {
           //加载贮木架状态
           int newestUnlockedProverb = GlobalData.ProverbCount;
           ProverbPole newestPole = null;
            for (int i = 0; i < m_Poles.Length; ++i)
            {
                var pole = m_Poles[i];                
                // Lights every unlocked pole and keeps the last lit one as the target; with 0
                // proverbs the target stays null, so the walk coroutine exits at once.
                bool enable = i < newestUnlockedProverb;
                pole.Load(enable);
                if (enable)
                {
                    newestPole = pole;
                }
            }
            StartCoroutine(GirlEnterAndWalkToPole(newestPole, false));
        }

        // With no proverbs there is no walk, so a tip is shown and the scene returns to the menu
        // by itself after 5 seconds.
        if (GlobalData.ProverbCount == 0)
        {
            ShowProverbText(StringMgr.Get("TempleTip"));
            Invoke("OnReturnButton", 5);
            m_ReturnButton.SetActive(true);
        }
    }

    public static void EnterTemple(bool unlockNewProverb = false)
    {
        mUnlockNewProverb = unlockNewProverb;
        SceneLoader.LoadScene("Temple", string.Empty);

        // Example: with MaxProverbCount 10, an unlock that leaves ProverbCount at 4 sets
        // AutoStartNext, while one that leaves it at 10 keeps the parameter empty.
        mReturnToMenuParam = string.Empty;
        if(unlockNewProverb && GlobalData.ProverbCount < GlobalData.MaxProverbCount)
        {
            mReturnToMenuParam = "AutoStartNext";
        }
    }

    void ShowProverbText(string text)
    {
        // Stops the running text effect so two effects never write to the label at once.
        if (mShowTextCoroutine != null)
        {
            StopCoroutine(mShowTextCoroutine);
        }
        mShowTextCoroutine = StartCoroutine(_ShowTextAnimationFadeIn(text));
    }

    IEnumerator _ShowTextAnimationCharByChar(string text)
    {
        if(text == string.Empty)
        {
            m_ProverbText.text = string.Empty;
            mShowTextCoroutine = null;
            yield break;
        }
        int totalLength = text.Length;
        for (int i = 1; i <= totalLength;++i)
        {
            string subString1 = text.Substring(0, i);
            string subString2 = text.Substring(i);
            string showString = subString1;
            if(subString2.Length > 0)
            {
                // The unrevealed rest stays in the string but is drawn fully transparent, so the
                // layout does not shift as letters appear. Example: for "abc" at i=1 it shows "a"
                // followed by "bc" in an invisible colour.
                showString += "<color=#00000000>" + subString2 + "</color>";
            }
            m_ProverbText.text = showString;
            yield return new WaitForSeconds(0.05f);
        }
        mShowTextCoroutine = null;
    }

    IEnumerator _ShowTextAnimationFadeIn(string text)
    {
        if (text == string.Empty)
        {
            m_ProverbText.text = string.Empty;
            mShowTextCoroutine = null;
            yield break;
        }
        m_ProverbText.text = text;
        Color color = m_ProverbText.color;
        color.a = 0;
        m_ProverbText.color = color;
        // Alpha rises by deltaTime each frame, so the fade takes about one second.
        while(color.a < 1)
        {
            color.a = Mathf.Min(1, color.a + Time.deltaTime);
            m_ProverbText.color = color;
            yield return null;
        }
    }

    public void OnClickPole(string param)
    {
        int poleid = 0;
        try
        {
            // Button parameters number poles from 1, hence the index poleid - 1; a non-number or
            // out-of-range id is caught, logged and ignored.
            poleid = int.Parse(param);            
            if (!m_Poles[poleid - 1].mIsUnlocked)
                return;
        }
        catch (System.Exception exp)
        {
            Debug.LogError(exp.ToString());
            return;
        }
              
        
        // Selects by m_ID rather than by array index, so each pole's m_ID has to match its 1-based
        // place in m_Poles.
        foreach (var pole in m_Poles)
        {
            if (pole.m_ID == poleid)
            {
                pole.SetSelected(true);
                ShowProverbText(pole.ProverbText);
            }
            else
            {
                pole.SetSelected(false);
            }
        }
    }

    IEnumerator GirlEnterAndWalkToPole(ProverbPole pole, bool unlockNewPole)
    {
        if (pole == null)
            yield break;
        
        
        m_PoleScroll.horizontal = false;
        Canvas canvas = H.GetCanvas(m_PoleScroll.gameObject);
        CanvasScaler scaler = canvas.GetComponent<CanvasScaler>();
        float refScreenWidth = scaler.referenceResolution.x;
        // Converts the gap between the first two poles into normalized scroll units, since the
        // content can scroll over its width minus the reference screen width. Example: poles 300
        // apart on 3300-wide content with a 1080 reference give 300/2220 ≈ 0.135 per pole, so pole
        // 4 sits at 0.405.
        float normalizedStep = (m_Poles[1].transform.localPosition.x - m_Poles[0].transform.localPosition.x) / (m_PoleScroll.content.rect.width - refScreenWidth);
        float normalizedScrollTo = (pole.m_ID - 1) * normalizedStep;

        // Starts at the left edge, pauses, then scrolls at one normalized unit per second until it
        // reaches the target.
        m_PoleScroll.horizontalNormalizedPosition = 0;
        yield return new WaitForSeconds(0.8f);

        float curScrollPos = 0.0f;
        while (curScrollPos < normalizedScrollTo)
        {
            curScrollPos = Mathf.Min(curScrollPos + Time.deltaTime, normalizedScrollTo);
            m_PoleScroll.horizontalNormalizedPosition = curScrollPos;
            yield return null;
        }

        yield return null;
        m_Girl.transform.position = mGirlInitStandPos;
        m_Girl.gameObject.SetActive(true);
        // Setting the helper's local position and reading back its world position turns the
        // pole-relative stand spot into the world point WalkToPos is given.
        m_AssistantForCalulatePos.transform.localPosition = pole.GetGirlStandLocalPos();
        mWalking = true;
        m_Girl.WalkToPos(new Vector3[] { m_AssistantForCalulatePos.transform.position }, ()=>{
            mWalking = false;
        }, 1.35f);
        // Polls every 0.1 s until the walk callback clears mWalking; the coroutine does not move
        // past this loop before then.
        while(mWalking)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // For a new unlock, the pole is lit only now, after the light-up pose and 1.5 s. The
        // achievement for the current proverb count fires next, and then a guide is queued.
        if(unlockNewPole)
        {
            m_Girl.LightUp();
            yield return new WaitForSeconds(1.5f);
            pole.Load(true);
            SoundMgr.PlaySoundEffect("LightupLotus", 1.0f);
            m_Girl.LookUp();
            yield return new WaitForSeconds(0.3f);
            AchievementMgr.ActiveAchievement("Lotus_" + GlobalData.ProverbCount);
            yield return new WaitForSeconds(1.0f);
            ShowGuide();
        }
        else
        {
            m_Girl.LookUp();
        }
        pole.SetSelected(true);
        yield return new WaitForSeconds(0.2f);
        ShowProverbText(pole.ProverbText);

        // Scrolling is handed back only after the text starts showing; the return button appears
        // 0.8 s later.
        m_PoleScroll.horizontal = true;
        yield return new WaitForSeconds(0.8f);
        m_ReturnButton.SetActive(true);
    }

    public void OnReturnButton()
    {
        SceneLoader.LoadScene("Menu", mReturnToMenuParam);
    }

    public void ShowGuide()
    {
        string guideName = string.Empty;
        int count = GlobalData.ProverbCount;
        // Counts 1 and 2 are tested before MaxProverbCount, so they keep their own guides even if
        // the maximum equals them.
        if (count == 1)
        {
            guideName = "Guide_Pole1_P1";
        }
        else if (count == 2)
        {
            guideName = "Guide_Pole2";
        }
        else if (count == GlobalData.MaxProverbCount)
        {
            guideName = "Guide_PoleLast_P1";
        }
        else
        {
            // Integer Random.Range excludes 100 and yields 1 to 99; values 1 to 49 choose the
            // first guide, a 49-in-99 chance.
            if(Random.Range(1, 100) < 50)
            {
                guideName = "Guide_PoleAnother2";
            }
            else
            {
                guideName = "Guide_PoleAnother1_P1";
            }
        }

        if(guideName != string.Empty)
        {
            Debug.Log("ShowGuide:" + guideName);
            // Queued with a 3.5 s delay while the coroutine goes on to select the pole and show
            // its text.
            EventMgr.DelayAction(()=>{
                GuideMgr.ShowGuide(guideName);
            }, 3.5f);
        }
    }
}
