// The data-table cipher: DES-CBC with the project's fixed key and IV; the game decrypts, tools/StaticDataTool encrypts.
using System.IO;
using System.Security.Cryptography;

namespace StaticDataTool
{
    /// <summary>
    /// Each table is decrypted whole with DES-CBC under a fixed key and IV. The plaintext is
    /// wrapped in a MemoryStream that the class also keeps, so CloseStream can close the last one
    /// handed out. EncryptData uses the same key and IV, so its output reads back through
    /// DecryptDataToStream.
    /// </summary>
    public class FileDes
    {
        static readonly byte[] mKey = { 0x60, 0x49, 0x5A, 0x2C, 0x58, 0x19, 0x07, 0x6F };
        static readonly byte[] mIV = { 0x13, 0x57, 0x9b, 0xdf, 0x24, 0x68, 0xac, 0xe0 };
        static Stream mStream;

        static DES Create()
        {
            DES des = DES.Create();
            des.Key = mKey;
            return des;
        }

        public static Stream DecryptDataToStream(byte[] data)
        {
            using (DES des = Create())
            {
                mStream = new MemoryStream(des.DecryptCbc(data, mIV));
            }
            return mStream;
        }

        public static byte[] EncryptData(byte[] data)
        {
            using (DES des = Create())
            {
                return des.EncryptCbc(data, mIV);
            }
        }

        public static void CloseStream()
        {
            if (mStream != null)
            {
                mStream.Close();
                // Cleared so that a second CloseStream does nothing.
                mStream = null;
            }
        }
    }
}
