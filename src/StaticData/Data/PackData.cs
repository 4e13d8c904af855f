/*
 * Holds one pack record read from a binary stream: group, category and pack values, the first and
 * last level IDs, and an unlock count.
 */
using UnityEngine;
using sysIO = System.IO;

namespace StaticData.Data
{
    public class PackData : BaseDataObject
    {
        public ushort mGroupTypeID = 0;
        public ushort mGroupTypeName = 0;
        public ushort mCategoryID = 0;
        public ushort mCategoryName = 0;
        public ushort mPackName = 0;
        public ushort mLevelStartID = 0;
        public ushort mLevelEndID = 0;
        public int mUnlockStartCount = 0;

        /// <summary>
        /// A record is the ID plus seven ushorts and one int, 20 bytes in all. The Name fields are
        /// read as 16-bit numbers, not as text.
        /// </summary>
        public override void ReadFromStream(sysIO.BinaryReader br) 
        {
            mID = br.ReadUInt16();
            mGroupTypeID = br.ReadUInt16();
            mGroupTypeName = br.ReadUInt16();
            mCategoryID = br.ReadUInt16();
            mCategoryName = br.ReadUInt16();
            mPackName = br.ReadUInt16();
            mLevelStartID = br.ReadUInt16();
            mLevelEndID = br.ReadUInt16();
            mUnlockStartCount = br.ReadInt32();
        }
    }
}
