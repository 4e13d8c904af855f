// Texts of the Strings table in the player's language: Chinese for a Chinese system, else English.
using UnityEngine;
using StaticData.Data;

namespace StaticData
{
    /// <summary>
    /// A row is found either by numeric id through the map or by reference name through a scan of
    /// every row. In both cases the text is picked by system language, and a miss gives an empty
    /// string.
    /// </summary>
    public static class StringMgr
    {
        public static string Get(ushort id)
        {
            StringsData data;
            if (StaticDataMgr.mInstance.mStringsDataMap.TryGetValue(id, out data))
                return Text(data);
            return string.Empty;
        }

        public static string Get(string refName)
        {
            foreach (StringsData data in StaticDataMgr.mInstance.mStringsDataMap.Values)
            {
                if (data.mRefName == refName)
                    return Text(data);
            }
            return string.Empty;
        }

        static string Text(StringsData data)
        {
            SystemLanguage lang = Application.systemLanguage;
            bool chinese = lang == SystemLanguage.Chinese || lang == SystemLanguage.ChineseSimplified
                || lang == SystemLanguage.ChineseTraditional;
            // Each row holds the Chinese text at index 0 and the non-Chinese text at index 1.
            return data.mStrings[chinese ? 0 : 1];
        }
    }
}
