/*
 * Shows a rate prompt on the second menu entry in a run, unless a stored IsRated flag is set. Yes
 * stores the flag and opens the channel's share URL; No only closes the panel.
 */
using UnityEngine;

using Umeng;
using StaticData;

public class RateMgr : MonoBehaviour
{
    public GameObject m_RateUI = null;
    bool mIsRated = false;

    /// <summary>
    /// The count is static, so it survives scene reloads but resets when the app restarts.
    /// Declining leaves IsRated false, so the prompt returns on the second entry of a later run.
    /// </summary>
    static int mMenuSceneEnterCount = 0;

    void Start()
    {
        m_RateUI.SetActive(false);
        mIsRated = CryptoPrefs.GetBool("IsRated", false);
        CheckShouldShow();
    }

    public void ShowRateDialog()
    {
        m_RateUI.SetActive(true);
    }

    public void OnYesBtn()
    {
        {
            CryptoPrefs.SetBool("IsRated", true);
            CryptoPrefs.Save();
        }
        m_RateUI.GetComponent<Animation>().Play("RatePanelClose");
        EventMgr.DelayAction(() =>
        {
            Application.OpenURL(VersionInfo.CurChannelInfo().mShareUrl);
            m_RateUI.SetActive(false);
        }, 0.3f);
    }

    public void OnNoBtn()
    {
        m_RateUI.GetComponent<Animation>().Play("RatePanelClose");
        EventMgr.DelayAction(() =>
        {
            m_RateUI.SetActive(false);
        }, 0.6f);
    }

    void CheckShouldShow()
    {
        if (mIsRated) 
            return;

        ++mMenuSceneEnterCount;
        if (mMenuSceneEnterCount == 2)
        {
            // Invoke finds ShowRateDialog by its name, so renaming that method stops the prompt
            // without any error.
            Invoke("ShowRateDialog", 0.3f);
        }
    }

}
