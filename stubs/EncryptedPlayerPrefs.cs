// Stand-in for the EncryptedPlayerPrefs script: strings are stored through PlayerPrefs beside a
// check value made from the key, the value and one of keys; a value whose check no longer fits
// reads as missing.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class EncryptedPlayerPrefs
{
    public static string[] keys;

    public static void SetString(string a_key, string a_value)
    {
        PlayerPrefs.SetString(a_key, a_value);
        PlayerPrefs.SetString(a_key + "_check", Check(a_key, a_value));
    }

    public static string GetString(string a_key, string a_defaultValue)
    {
        string value = PlayerPrefs.GetString(a_key, null);
        if (value == null || PlayerPrefs.GetString(a_key + "_check") != Check(a_key, value))
            return a_defaultValue;

        return value;
    }

    private static string Check(string a_key, string a_value)
    {
        string secret = keys[a_key.Length % keys.Length];
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(a_key + "|" + a_value + "|" + secret)));
    }
}
