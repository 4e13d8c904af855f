/*
 * Reads one shop-item row from a binary stream in a fixed order. The shop items find rows by
 * mRefName and use mPrice and mWatchAdCount; bottle upgrades also take the new level from
 * mParamID.
 */
using System.IO;
using UnityEngine;

namespace StaticData.Data
{
    public class IAPData : BaseDataObject
    {
        public string mRefName = string.Empty;
        public GlobalDefine.EChannel mChanel = 0;
        public float mPrice = 0;
        public string mIAPID = string.Empty;
        public GlobalDefine.EIAPFunction mIAPFunction = 0;
        public ushort mParamID = 0;
        public int mParamCount = 0;
        public int mWatchAdCount = 0;

        public override void ReadFromStream(BinaryReader br)
        {
            mID = br.ReadUInt16();
            mRefName = br.ReadString();
            // Both enums are stored as ushort and cast, so an unknown stored number becomes an
            // unnamed enum value rather than an error.
            mChanel = (GlobalDefine.EChannel)br.ReadUInt16();
            mPrice = br.ReadSingle();
            mIAPID = br.ReadString();
            mIAPFunction = (GlobalDefine.EIAPFunction)br.ReadUInt16();
            mParamID = br.ReadUInt16();
            mParamCount = br.ReadInt32();
            mWatchAdCount = br.ReadInt32();
        }
    }
}
