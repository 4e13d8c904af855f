/*
 * Holds one level record and fills it from a binary reader: an ID, then stage, move, score, four
 * colour-percentage and spawn fields. StaticDataMgr calls ReadFromStream repeatedly to fill
 * mLevelDataMap from Level.bytes.
 */
using UnityEngine;
using sysIO = System.IO;

namespace StaticData.Data
{
    public class LevelData : BaseDataObject
    {
        public int mStage = 0;
        public int mMoves = 0;
        public int mTotalScore = 0;
        public float mRedScorePercent = 0;
        public float mBlueScorePercent = 0;
        public float mYellowScorePercent = 0;
        public float mGreenScorePercent = 0;
        public int mNumberStart = 0;
        public int mMaxMagicBallValue = 0;
        public float mStoneProbability = 0f;
        public float mBubbleFlowerProbability = 0f;
        public int mLadyBugCount = 0;
        public float mSwitchFlowerProbability = 0f;

        /// <summary>
        /// The read order is the file format: a little-endian ushort ID, then thirteen 4-byte ints
        /// and floats, so each record is 54 bytes. Reordering or adding a field without rebuilding
        /// Level.bytes shifts every later record.
        /// </summary>
        public override void ReadFromStream(sysIO.BinaryReader br) 
        {
            mID = br.ReadUInt16();
            mStage = br.ReadInt32();
            mMoves = br.ReadInt32();
            mTotalScore = br.ReadInt32();
            mRedScorePercent = br.ReadSingle();
            mBlueScorePercent = br.ReadSingle();
            mYellowScorePercent = br.ReadSingle();
            mGreenScorePercent = br.ReadSingle();
            mNumberStart = br.ReadInt32();
            mMaxMagicBallValue = br.ReadInt32();
            mStoneProbability = br.ReadSingle();
            mBubbleFlowerProbability = br.ReadSingle();
            mLadyBugCount = br.ReadInt32();
            mSwitchFlowerProbability = br.ReadSingle();
        }
    }
}
