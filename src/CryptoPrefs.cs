// PlayerPrefs with keys and values stored AES-encrypted under a fixed app key, so the saved game can't be read or edited by hand.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Keys and values both go through AES-CBC with one fixed key and IV and are stored as hex. The
/// same text therefore always encrypts to the same string, and GetString relies on this to find an
/// entry by encrypting its plain key again. The Int and Bool forms store numbers as decimal text,
/// and a bool as 1 or 0.
/// </summary>
public static class CryptoPrefs
{
    static readonly byte[] sKey = Encoding.ASCII.GetBytes("FlwrPrefsKey2016");
    static readonly byte[] sIV = Encoding.ASCII.GetBytes("FlwrPrefsIV_2016");

    static string Encrypt(string text)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = sKey;
            return Convert.ToHexString(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), sIV));
        }
    }

    static string Decrypt(string hex)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = sKey;
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromHexString(hex), sIV));
        }
    }

    public static string GetString(string key, string defaultValue)
    {
        string k = Encrypt(key);
        // A stored value that is not hex makes FromHexString throw here instead of giving the
        // default.
        return PlayerPrefs.HasKey(k) ? Decrypt(PlayerPrefs.GetString(k)) : defaultValue;
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(Encrypt(key), Encrypt(value));
    }

    public static int GetInt(string key, int defaultValue)
    {
        // The default takes the same text path: 5 becomes "5" and parses back to 5. Stored text
        // that is not a whole number makes int.Parse throw.
        return int.Parse(GetString(key, defaultValue.ToString()));
    }

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString());
    }

    public static bool GetBool(string key, bool defaultValue)
    {
        // Any stored nonzero number reads as true.
        return GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public static void SetBool(string key, bool value)
    {
        SetInt(key, value ? 1 : 0);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
