/*
 * Holds one unlock rule, read as an ID, a length-prefixed reference name and the ushort level it
 * unlocks from.
 */
using UnityEngine;
using sysIO = System.IO;

namespace StaticData.Data
{
    public class UnlockData : BaseDataObject
    {
        public string mRefName = string.Empty;
        public ushort mUnlockFromLevel = 0;

        public override void ReadFromStream(sysIO.BinaryReader br) 
        {
            mID = br.ReadUInt16();
            mRefName = br.ReadString();
            mUnlockFromLevel = br.ReadUInt16();
        }
    }
}
