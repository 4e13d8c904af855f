/*
 * Fills one list row from an Achievement, setting its icon, title, description, panel sprite and
 * achieved sign.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementItem : MonoBehaviour 
{
    public Image m_Icon;
    public Text m_Title;
    public Text m_Desc;
    public GameObject m_AchievedSign;

    private Achievement mAchievement;

    public Image m_ItemPanel;
    public Sprite m_AchievedPanelSprite;
    public Sprite m_NotAchievedPanelSprite;

    public GameObject m_RedDot;

    void Start()
    {
    }

    public void LoadAchievement(Achievement achievement)
    {
        mAchievement = achievement;
        m_Icon.sprite = achievement.GetIcon();
        m_Title.text = achievement.GetTitle();
        m_Desc.text = achievement.GetDesc();
        // The red dot reflects mUnread only for achieved entries, and locked entries always hide
        // it.
        if (achievement.mAchieved == true)
        {
            m_ItemPanel.sprite = m_AchievedPanelSprite;
            m_AchievedSign.SetActive(true);
            m_RedDot.SetActive(achievement.mUnread);
        }
        else
        {
            m_ItemPanel.sprite = m_NotAchievedPanelSprite;
            m_AchievedSign.SetActive(false);
            m_RedDot.SetActive(false);
        }
    }
}
