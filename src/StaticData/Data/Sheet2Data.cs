/*
 * Holds one record with the same byte layout as PackData, except that the group fields are named
 * main type. ReadFromStream consumes 20 bytes per record.
 */
using UnityEngine;
using sysIO = System.IO;

namespace StaticData.Data
{
    public class Sheet2Data : BaseDataObject
    {
        public ushort mMainTypeID = 0;
        public ushort mMainTypeName = 0;
        public ushort mCategoryID = 0;
        public ushort mCategoryName = 0;
        public ushort mPackName = 0;
        public ushort mLevelStartID = 0;
        public ushort mLevelEndID = 0;
        public int mUnlockStartCount = 0;

        /// <summary>
        /// The order must match the file: the ID, seven ushorts for type, category, name and level
        /// range, then a 4-byte unlock count.
        /// </summary>
        public override void ReadFromStream(sysIO.BinaryReader br) 
        {
            mID = br.ReadUInt16();
            mMainTypeID = br.ReadUInt16();
            mMainTypeName = br.ReadUInt16();
            mCategoryID = br.ReadUInt16();
            mCategoryName = br.ReadUInt16();
            mPackName = br.ReadUInt16();
            mLevelStartID = br.ReadUInt16();
            mLevelEndID = br.ReadUInt16();
            mUnlockStartCount = br.ReadInt32();
        }
    }
}
