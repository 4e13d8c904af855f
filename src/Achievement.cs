/*
 * Wraps one static achievement record together with achieved and unread flags. The flags are
 * persisted in CryptoPrefs under keys built from the prefix "achv_" or "achv_unrd_" plus the ref
 * name. The constructor reads both flags, Active sets them and saves, and the getters resolve the
 * icon and the localized text from the record.
 */
using UnityEngine;

public class Achievement
{
    public string mName = string.Empty;
    public StaticData.Data.AchievementData mData = null;
    public bool mAchieved = false;
    public bool mUnread = false;

    public Achievement(StaticData.Data.AchievementData data )
    {
        mData = data;
        mName = data.mRefName;
        if (mName == string.Empty || mData == null)
            return;
        mAchieved = CryptoPrefs.GetBool("achv_" + mName, false);
        mUnread = CryptoPrefs.GetBool("achv_unrd_" + mName, false);
    }

    public void Save(bool saveToFile = true)
    {
        if (mName == string.Empty || mData == null)
            return;
        CryptoPrefs.SetBool("achv_" + mName, mAchieved);
        CryptoPrefs.SetBool("achv_unrd_" + mName, mUnread);
        // Passing false lets a caller batch several writes and flush them once, as ReadAll does.
        if (saveToFile)
        {
            CryptoPrefs.Save();
        }
    }
    public void Active()
    {
        // Only the first unlock marks the achievement unread and writes it, so repeated calls
        // cause no save.
        if (mAchieved == false)
        {
            mAchieved = true;
            mUnread = true;
            Save();
        }
    }
    public Sprite GetIcon()
    {
        if (mData == null)
            return null;
        Sprite sprite = H.GetResourceSprite( mData.mIconName, "AchievementIcons" );
        return sprite;
    }
    public string GetTitle()
    {
        if (mData == null)
            return string.Empty;
        return StaticData.StringMgr.Get(mData.mTitle);
    }

    public string GetDesc()
    {
        if (mData == null)
            return string.Empty;
        return StaticData.StringMgr.Get(mData.mDesc);
    }
}
