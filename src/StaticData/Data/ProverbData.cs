/*
 * Holds one proverb record: an ID, a 16-bit content value and a difficulty, read as 8 bytes
 * (ushort, ushort, float).
 */
using UnityEngine;
using sysIO = System.IO;

namespace StaticData.Data
{
    public class ProverbData : BaseDataObject
    {
        public ushort mContentText = 0;
        public float mDifficulty = 0f;

        public override void ReadFromStream(sysIO.BinaryReader br) 
        {
            mID = br.ReadUInt16();
            mContentText = br.ReadUInt16();
            mDifficulty = br.ReadSingle();
        }
    }
}
