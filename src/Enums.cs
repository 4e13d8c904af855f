/*
 * Shared enumerations for board colors, flower kinds, music play mode, sound categories,
 * priorities, tracks and tip styles.
 */
using UnityEngine;

#region Game

public enum EColorType
{
    Red,
    Blue,
    Yellow,
    Green,
    /// <summary>
    /// Max equals the count of the four colors, and None sits at 1000, apart from them.
    /// </summary>
    Max,
    None = 1000
}

public enum EFlowerType
{
    Normal,
    BubbleFlower,
    Stone,
    SuperFlower,
    LadyBugFlower,
    SwitchFlower,
}

public enum EBmgPlayType
{
    EBPT_Rand,
}

#endregion


#region Sound

public enum ESoundType
{
    EST_Sound,
    EST_Music,
    EST_Vibrate
}

public enum ESoundPriority
{
    NotImportant,
    Normal,
    Important,
    MostImportant
}

public enum EBgmIndex
{
    MENU = 0,
    GAME_LXL,
    GAME_SL,
}

#endregion

public enum ETipType
{
    TextOnly,
    TextIcon,
    Progress,
}
