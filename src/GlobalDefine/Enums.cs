/*
 * Enumerations for the app's release channel, where an item came from, and what an in-app purchase
 * is for.
 */
using UnityEngine;

namespace GlobalDefine
{
    /// <summary>
    /// App 的发行商类型
    /// </summary>
    public enum EChannel
    {
        AppStore,
        GooglePlay,
        TapTap,
        Oppo,
        Vivo,
        Mi,
        Mz,
        HuaWei,
        Max,
    }

    public enum EItemSource
    {
        /// <summary>
        /// Item sources start at 1, so DailyAward is 2 and GameResult is 4.
        /// </summary>
        Default = 1,
        DailyAward,
        WatchAd,
        GameResult,
    }

    public enum EIAPFunction
    {
        BuyItem,
        Revival,
        RemoveAd,
        UpgradeBottle,
    }
}
