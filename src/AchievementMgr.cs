/*
 * Holds one Achievement per static achievement record, keyed by ref name, behind a static instance
 * that is set in Start. Unlocking fires the unread-state event that AchievementButton listens to,
 * then shows a tip and plays a sound. ReadAll clears every unread flag, saves once and fires the
 * event again. GetSortedList places unread achievements before the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementMgr : MonoBehaviour 
{
    public AchievementPage m_AchievementPage;

    private static AchievementMgr mInstance = null;
    private Dictionary<string, Achievement> mAchievementDic = new Dictionary<string, Achievement>();
    void Start()
    {
        mInstance = this;
        m_AchievementPage.gameObject.SetActive(false);
        // Load runs after 0.01 seconds rather than immediately, so until then lookups return null
        // and unlocks log an error.
        Invoke("Load",0.01f);
    }

    void Update()
    {

    }

    void Load()
    {
        mAchievementDic.Clear();

        foreach (KeyValuePair<ushort, StaticData.Data.AchievementData> pair in StaticData.StaticDataMgr.mInstance.mAchievementDataMap)
        {
            Achievement ac = new Achievement(pair.Value);
            // Dictionary.Add throws if two records share a ref name.
            mAchievementDic.Add(ac.mName, ac);
        }
        EventMgr.FireEvent("AchievementUnreadStateChagned", HasUnreadItems);
       
    }

    public static void ActiveAchievement(string name)
    {
        if (mInstance == null)
            return;
        mInstance._ActiveAchievement(name);
    }

    void _ActiveAchievement(string name)
    {
        if (!mAchievementDic.ContainsKey(name))
        {
            Debug.LogError("AchievementMgr.ActiveAchievement : No achievement named:"+name);
            return;
        }
        Achievement ac = mAchievementDic[name];
        // An already-achieved name returns here, so the event, tip and sound happen only once per
        // achievement.
        if (ac.mAchieved == true)
            return;
        ac.Active();
        EventMgr.FireEvent("AchievementUnreadStateChagned", true);

        string title = StaticData.StringMgr.Get("GetAchievementTitle");
        string content = ac.GetTitle();
        Sprite imgSprite = ac.GetIcon();
        GameTipMgr.AddTextIconTip(title, content, imgSprite, null);
        SoundMgr.PlaySoundEffect("Achievement", 1.0f);
    }

    public static void ShowAchievementPage()
    {
        if (mInstance == null)
            return;
        mInstance.m_AchievementPage.gameObject.SetActive(true);
    }

    public static Achievement GetAchievement(string refName)
    {
        if (mInstance == null)
            return null;
        if (!mInstance.mAchievementDic.ContainsKey(refName))
            return null;
        return mInstance.mAchievementDic[refName];
    }

    public static List<Achievement> GetSortedList()
    {
        List<Achievement> list = new List<Achievement>();
        foreach (KeyValuePair<ushort, StaticData.Data.AchievementData> pair in StaticData.StaticDataMgr.mInstance.mAchievementDataMap)
        {
            Achievement ac = AchievementMgr.GetAchievement(pair.Value.mRefName);
            if (ac == null)
            {
                Debug.LogError("AchievementPage.ShowProcess:No achievement named:" + pair.Value.mRefName);
                continue;
            }
            // Each unread item is inserted at the front, so unread items end up ahead of the rest
            // in reverse enumeration order; for example, the order A (unread), B, C (unread)
            // yields C, A, B.
            if (ac.mUnread == true)
                list.Insert(0, ac);
            else
                list.Add(ac);
        }
        return list;
    }

    public static void ReadAll()
    {
        if (mInstance == null)
            return;
        foreach (KeyValuePair<string, Achievement> pair in mInstance.mAchievementDic)
        {
	        Achievement ac = pair.Value;
            if (ac.mUnread == true)
            {
                ac.mUnread = false;
                // Writes without flushing, so the single CryptoPrefs.Save below persists all the
                // changes at once.
                ac.Save( false );
            }
        }
        CryptoPrefs.Save();
        EventMgr.FireEvent("AchievementUnreadStateChagned", false );
    }

    public static bool HasUnreadItems
    {
        get
        {
            if (mInstance == null)
                return false;
            foreach (KeyValuePair<string, Achievement> pair in mInstance.mAchievementDic)
            {
                Achievement ac = pair.Value;
                if (ac.mUnread == true)
                    return true;
            }
            return false;
        }
    }
}
