/*
 * Holds one record of category, pack name, level range and unlock count, read from a binary
 * stream.
 */
using UnityEngine;
using sysIO = System.IO;

namespace StaticData.Data
{
    public class SkillData : BaseDataObject
    {
        public ushort mCategoryID = 0;
        public ushort mCategoryName = 0;
        public ushort mPackName = 0;
        public ushort mLevelStartID = 0;
        public ushort mLevelEndID = 0;
        public int mUnlockStartCount = 0;

        /// <summary>
        /// Six ushorts, counting the ID, then one int: 16 bytes per record, with no variable-length
        /// data.
        /// </summary>
        public override void ReadFromStream(sysIO.BinaryReader br) 
        {
            mID = br.ReadUInt16();
            mCategoryID = br.ReadUInt16();
            mCategoryName = br.ReadUInt16();
            mPackName = br.ReadUInt16();
            mLevelStartID = br.ReadUInt16();
            mLevelEndID = br.ReadUInt16();
            mUnlockStartCount = br.ReadInt32();
        }
    }
}
