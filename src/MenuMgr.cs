/*
 * Runs the menu scene. Start chooses between the start page and the level page from the
 * scene-loader parameter. The start page dims the clouds and grants login-streak achievements. The
 * level page fades the clouds in and enables m_LevelUI, whose LevelPage takes over. The rest are
 * button handlers: quit is routed by release channel, and the setup subpanel toggle is guarded so
 * its close animation cannot overlap.
 */
using UnityEngine;
using System.Collections;

public class MenuMgr : MonoBehaviour 
{
	public GameObject m_StartUI = null;
    public GameObject m_LevelUI = null;

    public SpriteRenderer[] m_Clouds = null;
    public GameObject m_CloudParticle = null;
	
	public GameObject m_SetupSubpanel = null;
	private bool mSetupSubpanelCloseAnimating = false;
    public GameObject m_SceneStars = null;
    public GameObject m_ClosePanel = null;
	void Start () 
    {
        // The time scale is reset to 1 here because another scene may have left it changed.
        Time.timeScale = 1;

		m_SetupSubpanel.SetActive(false);
        string param = SceneLoader.GetParam();
        // "AutoStartNext" skips the start page and opens the level map directly.
        if (param == "AutoStartNext")
        {
            LoadLevelPage();
        }
        else
        {
            LoadStartPage();
        }

	}

    public void LoadStartPage()
    {
        m_StartUI.SetActive(true);
        m_LevelUI.SetActive(false);
        m_CloudParticle.SetActive(false);
        m_SceneStars.SetActive(true);
        // Clouds are shown at 0.1 alpha on the start page. ShowClouds fades them up from this
        // value.
        foreach (SpriteRenderer cloud in m_Clouds)
        {
            Color c = Color.white;
            c.a = 0.1f;
            cloud.color = c;
        }
        //连续登录成就计算 

        if (LaunchCounter.ContinuallyLaunchDays == 2)
        { AchievementMgr.ActiveAchievement("LoginDay2");}

        else if (LaunchCounter.ContinuallyLaunchDays == 3)
        {
            // Each branch matches one exact streak length from 2 to 10 and activates the single
            // LoginDay achievement for it. A streak of 1, or of more than 10, activates nothing.
            AchievementMgr.ActiveAchievement("LoginDay3");
        }
        else if (LaunchCounter.ContinuallyLaunchDays == 4)
        {
            AchievementMgr.ActiveAchievement("LoginDay4");
        }
        else if (LaunchCounter.ContinuallyLaunchDays == 5)
        {
            AchievementMgr.ActiveAchievement("LoginDay5");
        }

        else if (LaunchCounter.ContinuallyLaunchDays == 6)
        {
            AchievementMgr.ActiveAchievement("LoginDay6");
        }

        else if (LaunchCounter.ContinuallyLaunchDays == 7)
        {
            AchievementMgr.ActiveAchievement("LoginDay7");
        }

        else if (LaunchCounter.ContinuallyLaunchDays == 8)
        {
            AchievementMgr.ActiveAchievement("LoginDay8");
        }

        else if (LaunchCounter.ContinuallyLaunchDays == 9)
        {
            AchievementMgr.ActiveAchievement("LoginDay9");
        }

        else if (LaunchCounter.ContinuallyLaunchDays == 10)
        {
            AchievementMgr.ActiveAchievement("LoginDay10");
        }
    }

    public void LoadLevelPage()
    {
        m_StartUI.SetActive(false);
        m_LevelUI.SetActive(true);
        m_SceneStars.SetActive(false);
        StartCoroutine(ShowClouds());
    }

    IEnumerator ShowClouds()
    {
        m_CloudParticle.SetActive(true);
        Color cloudColor = Color.white;
        cloudColor.a = 0.1f;
        // Alpha rises by 1 per second, so going from 0.1 to 1 takes about 0.9 seconds. The last
        // frame can push alpha a little past 1.
        while (cloudColor.a < 1f)
        {
            cloudColor.a += Time.deltaTime;
            foreach (SpriteRenderer cloud in m_Clouds)
            {
                cloud.color = cloudColor;
            }
            yield return null;
        }
        
    }

    public void OnStartButton()
    {
        // The level page is loaded inside the callback, so it switches while the screen is blacked
        // out.
        SceneLoader.BlackOutAndIn(() =>
        {
            LoadLevelPage();
        });
    }
    public void OnDoubleConfirmButton()
    {
        Application.Quit();
    }

    public void OnDoubleConfirmCancelButton()
    {
        m_ClosePanel.SetActive(false);
    }
    public void OnQuitBtn()
    {
        ShowQuit();
    }

    public void ShowQuit()
    {
        // Oppo and Vivo use their managers' native quit dialogs, which requires their mInstance to
        // be non-null. Mi, HuaWei and Mz open m_ClosePanel, where OnDoubleConfirmButton quits the
        // app. Any other channel does nothing.
        switch (VersionInfo.mCurChannel)
        {
            case GlobalDefine.EChannel.Oppo:
                OppoMgr.mInstance.ShowQuitDialog();

                Debug.Log("进入switch退出按钮判断");
                break;
            case GlobalDefine.EChannel.Vivo:
                VivoMgr.mInstance.ShowQuitDialog();
                break;
            case GlobalDefine.EChannel.Mi:
                m_ClosePanel.SetActive(true);
                break;
            case GlobalDefine.EChannel.HuaWei:

                m_ClosePanel.SetActive(true);

                break;
            case GlobalDefine.EChannel.Mz:
                m_ClosePanel.SetActive(true);
                break;
            default:

                break;
        }

    }

	public void OnSetupButton()
	{
		if (!m_SetupSubpanel.activeInHierarchy)
		{
			// Deactivating first means the panel always goes through a false-to-true activation.
			m_SetupSubpanel.SetActive(false);
			m_SetupSubpanel.SetActive(true);
		}
		else
		{
			// The flag ignores further presses during the 0.5 seconds before CloseSetupSubpanel
			// hides the panel and clears the flag.
			if (mSetupSubpanelCloseAnimating == false)
			{
				m_SetupSubpanel.GetComponent<Animation>().Play("SetupSubpanlClose");
				mSetupSubpanelCloseAnimating = true;
				// Invoke looks the method up by its name string, so renaming CloseSetupSubpanel
				// requires changing this string too.
				Invoke("CloseSetupSubpanel", 0.5f);
			}
		}
	}

	private void CloseSetupSubpanel()
	{
		m_SetupSubpanel.SetActive(false);
		mSetupSubpanelCloseAnimating = false;
	}

	public void OnRankButton()
	{
	}

	public void OnShopButton()
	{
		ShopAndMenuMgr.ShowAsShop();
	}

	public void OnTempleButton()
	{
		TempleMgr.EnterTemple(false);
	}

    public void OnIntroButton()
    {
        SceneLoader.LoadScene("Intro", string.Empty);
    }

    public void OnAchievementButton()
    {
        AchievementMgr.ShowAchievementPage();
    }
}
