/*
 * Reads one bottle-level row from a binary stream: a ushort id, then its collecting ratio as a
 * float.
 */
using System.IO;
using UnityEngine;

namespace StaticData.Data
{
    public class BottleLevelData : BaseDataObject
    {
        public float mCollectingRatio = 0;

        public override void ReadFromStream(BinaryReader br)
        {
            mID = br.ReadUInt16();
            mCollectingRatio = br.ReadSingle();
        }
    }
}
