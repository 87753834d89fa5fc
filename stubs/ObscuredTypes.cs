// Replacement for CodeStage.AntiCheat.ObscuredTypes: plain values, and prefs kept in a file
// (prefs.json) under the persistent data folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        int value;
        public static implicit operator ObscuredInt(int value) => new ObscuredInt { value = value };
        public static implicit operator int(ObscuredInt o) => o.value;
        public static ObscuredInt operator ++(ObscuredInt o) => o.value + 1;
        public override string ToString() => value.ToString();
    }

    public struct ObscuredBool
    {
        bool value;
        public static implicit operator ObscuredBool(bool value) => new ObscuredBool { value = value };
        public static implicit operator bool(ObscuredBool o) => o.value;
        public override string ToString() => value.ToString();
    }

    public static class ObscuredPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");

        static Dictionary<string, string> Read() =>
            File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        static void Set(string key, object value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value.ToString();
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }

        static string Get(string key, object defaultValue) => Read().TryGetValue(key, out string value) ? value : defaultValue.ToString();

        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => int.Parse(Get(key, defaultValue));
        public static void SetInt(string key, int value) { Set(key, value); }
        public static long GetLong(string key, long defaultValue = 0) => long.Parse(Get(key, defaultValue));
        public static void SetLong(string key, long value) { Set(key, value); }
        public static bool GetBool(string key, bool defaultValue = false) => bool.Parse(Get(key, defaultValue));
        public static void SetBool(string key, bool value) { Set(key, value); }
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetString(string key, string value) { Set(key, value); }
    }
}
