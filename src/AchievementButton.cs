/*
 * Shows or hides a red-dot badge, and plays the trophy shake animation, depending on whether any
 * achievement is unread. It refreshes once in Start and again each time the unread-state event
 * fires while the object is enabled.
 */
using UnityEngine;

public class AchievementButton : MonoBehaviour 
{
    public GameObject m_RedDot;
    public Animation m_TrophyShake;

    void Start()
    {
        UpdateState(null);
    }
    void OnEnable()
    {
        EventMgr.AddEventHandler("AchievementUnreadStateChagned", UpdateState);
    }
     
    void OnDisable()
    {
        EventMgr.RemoveEventHandler("AchievementUnreadStateChagned", UpdateState);
    }
    
    void UpdateState(object param)
    {
        if( AchievementMgr.HasUnreadItems )
        {
            m_RedDot.SetActive(true);
            if (m_TrophyShake != null)
            {
                m_TrophyShake.Play("TrophyShake");
            }
        }
        else
        {
            m_RedDot.SetActive(false);
        }
    }
    
}
