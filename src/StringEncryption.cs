/*
 * Converts strings to and from a keyed Base64 form: encode passes UTF-8 bytes through
 * CryptDataFromKey with the first flag true, then Base64-encodes the buffer; decode reverses those
 * steps with the flag false.
 */
using System;

using System.Text;



public class StringEncryption {
    public StringEncryption() {}

    /// <summary>
    /// Null or empty data logs the key name and returns an empty string without encrypting.
    /// </summary>
    public static string encode(string keyName, string data) {
        if (string.IsNullOrEmpty(data)) {
            AppDbg.Debug.Log("data is Null : {0}", keyName);
            return string.Empty;
        }

        byte[] buffer = Encoding.UTF8.GetBytes(data);
        Zenlavan.PackUtility.CryptDataFromKey(
            true, buffer, 0, buffer.Length, keyName, true, 
            Zenlavan.PackUtility.Version.Default);
        //　文字列変換
        return Convert.ToBase64String(buffer);
    }


    public static string decode(string keyName, string data) {
        if (string.IsNullOrEmpty(data)) {
            AppDbg.Debug.Log("data is Null : {0}", keyName);
            return string.Empty;
        }

        // Malformed Base64 input throws FormatException here, before any decryption runs.
        byte[] buffer = Convert.FromBase64String(data);
        Zenlavan.PackUtility.CryptDataFromKey(
            false, buffer, 0, buffer.Length, keyName, true, 
            Zenlavan.PackUtility.Version.Default);
        return new UTF8Encoding().GetString(buffer);
    }
}
