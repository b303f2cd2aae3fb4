// Stand-in for Easy Save 3: every key is kept as JSON in one file under Application.persistentDataPath, AES if asked.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES3
{
    public enum EncryptionType
    {
        None,
        AES
    }

    static readonly object Gate = new object();

    static string FilePath => Path.Combine(Application.persistentDataPath, "SaveFile.es3");

    public static void Save<T>(string key, T value, ES3Settings settings = null)
    {
        lock (Gate)
        {
            JObject all = ReadAll();
            JToken token = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            // Only this key's value is encrypted, as base64 text beside plain keys, whereas Easy
            // Save 3 encrypts the whole file and stores each value together with its type.
            all[key] = Encrypted(settings) ? Encrypt(token.ToString(Formatting.None), settings.Password) : token;
            File.WriteAllText(FilePath, all.ToString());
        }
    }

    // A key never saved loads as default(T).
    public static T Load<T>(string key)
    {
        // Easy Save 3 throws here instead: KeyNotFoundException, or FileNotFoundException when
        // there is no file.
        return Load(key, default(T));
    }

    public static T Load<T>(string key, T defaultValue, ES3Settings settings = null)
    {
        lock (Gate)
        {
            JToken token = ReadAll()[key];
            if (token == null)
            {
                return defaultValue;
            }
            if (Encrypted(settings))
            {
                token = Parse(Decrypt((string)token, settings.Password));
            }
            return token.ToObject<T>();
        }
    }

    static bool Encrypted(ES3Settings settings)
    {
        return settings != null && settings.Encryption == EncryptionType.AES;
    }

    // Strings stay strings (no date parsing) so they load back exactly as saved.
    static JToken Parse(string json)
    {
        return JsonConvert.DeserializeObject<JToken>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
    }

    static JObject ReadAll()
    {
        return File.Exists(FilePath) ? (JObject)Parse(File.ReadAllText(FilePath)) : new JObject();
    }

    // Stored as base64 of salt (16 bytes), IV (16 bytes) and the CBC cipher text.
    static string Encrypt(string text, string password)
    {
        using Aes aes = Aes.Create();
        byte[] salt = RandomNumberGenerator.GetBytes(16);
        aes.Key = Key(password, salt);
        byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
        return Convert.ToBase64String([.. salt, .. aes.IV, .. data]);
    }

    static string Decrypt(string text, string password)
    {
        byte[] all = Convert.FromBase64String(text);
        using Aes aes = Aes.Create();
        aes.Key = Key(password, all[..16]);
        return Encoding.UTF8.GetString(aes.DecryptCbc(all.AsSpan(32), all.AsSpan(16, 16)));
    }

    static byte[] Key(string password, byte[] salt)
    {
        return Rfc2898DeriveBytes.Pbkdf2(password ?? "", salt, 10000, HashAlgorithmName.SHA256, 32);
    }
}
