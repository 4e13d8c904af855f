/*
 * Keeps two static folder paths, one for XML and one for binary data. Each setter appends a
 * backslash if needed, so a stored path always ends in one.
 */
using UnityEngine;

namespace StaticData
{
    public class FolderCfg
    {
	    private static string BinPath = @"Xml\";
        private static string XmlPath = @".\Xml\";

        static public string XmlFolder()
        {
            return XmlPath;
        }

        /// <summary>
        /// folder must be non-empty, because Substring(Length - 1, 1) reads its last character; for
        /// example, Data becomes Data\.
        /// </summary>
        static public void SetXmlFolder(string folder)
        {
            XmlPath = folder;
            if (XmlPath.Substring(XmlPath.Length - 1, 1) != @"\")
            {
                XmlPath += @"\";
            }
        }

        static public string BinFolder()
        {
            return BinPath;
        }

        static public void SetBinFolder(string folder)
        {
            BinPath = folder;
            if (BinPath.Substring(BinPath.Length - 1, 1) != @"\")
            {
                BinPath += @"\";
            }
        }
    }
}
