/*
 * Two record types with the same layout, each reading one achievement row from a binary table
 * stream. The read order must match how the data was written: a ushort id, the reference name, the
 * category, the title and description as ushorts, then the icon name.
 */
using System.IO;
using UnityEngine;

namespace StaticData.Data
{
    public class AchievementData : BaseDataObject
    {
        public ushort mTitle = 0;
        public ushort mDesc = 0;
        public string mRefName = string.Empty;
        public string mCategory = string.Empty;
        public string mIconName = string.Empty;

        public override void ReadFromStream(BinaryReader br)
        {
            mID = br.ReadUInt16();
            mRefName = br.ReadString();
            mCategory = br.ReadString();
            // Title and description are stored as ushort keys, not as text.
            mTitle = br.ReadUInt16();
            mDesc = br.ReadUInt16();
            mIconName = br.ReadString();
        }
    }

    public class AchievementsData : BaseDataObject
    {
        public ushort mTitle = 0;
        public ushort mDesc = 0;
        public string mRefName = string.Empty;
        public string mCategory = string.Empty;
        public string mIconName = string.Empty;

        /// <summary>
        /// The same field order as AchievementData, so both types read identical rows.
        /// </summary>
        public override void ReadFromStream(BinaryReader br)
        {
            mID = br.ReadUInt16();
            mRefName = br.ReadString();
            mCategory = br.ReadString();
            mTitle = br.ReadUInt16();
            mDesc = br.ReadUInt16();
            mIconName = br.ReadString();
        }
    }
}
