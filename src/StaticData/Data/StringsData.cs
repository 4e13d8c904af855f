/*
 * Holds one text record: an ID, a reference name and a list of strings, all read from a binary
 * stream.
 */
using UnityEngine;
using sysIO = System.IO;

namespace StaticData.Data
{
    public class StringsData : BaseDataObject
    {
        public string mRefName = string.Empty;
        public string[] mStrings = new string[2];

        public override void ReadFromStream(sysIO.BinaryReader br) 
        {
            mID = br.ReadUInt16();
            mRefName = br.ReadString();
            // A ushort count comes before the strings. ReadString reads each one as a
            // length-prefixed UTF-8 value, so records vary in size.
            var sentenceNum = br.ReadUInt16();
            mStrings = new string[Mathf.Max(mStrings.Length, sentenceNum)];
            for (ushort i = 0; i < sentenceNum; ++i)
            {
                mStrings[i] = br.ReadString();
            }
        }
    }
}
