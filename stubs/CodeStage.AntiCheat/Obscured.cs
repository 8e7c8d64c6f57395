// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): Obscured values convert to and from their plain
// types (nothing is hidden in memory), and ObscuredPrefs stores through PlayerPrefs under the same keys.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// The number is kept as a plain field, unlike Anti-Cheat Toolkit, whose ObscuredInt holds it
    /// encrypted with a random key so it cannot be found by scanning memory.
    /// </summary>
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>
    {
        [SerializeField] int value;
        ObscuredInt(int v) { value = v; }
        public static implicit operator ObscuredInt(int v) => new ObscuredInt(v);
        public static implicit operator int(ObscuredInt v) => v.value;
        public bool Equals(ObscuredInt o) => value == o.value;
        public int CompareTo(ObscuredInt o) => value.CompareTo(o.value);
        public override bool Equals(object o) => o is ObscuredInt i && Equals(i);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>
    {
        [SerializeField] float value;
        ObscuredFloat(float v) { value = v; }
        public static implicit operator ObscuredFloat(float v) => new ObscuredFloat(v);
        public static implicit operator float(ObscuredFloat v) => v.value;
        public bool Equals(ObscuredFloat o) => value.Equals(o.value);
        public int CompareTo(ObscuredFloat o) => value.CompareTo(o.value);
        public override bool Equals(object o) => o is ObscuredFloat f && Equals(f);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    /// <summary>
    /// This stub offers no conversion to or from bool, unlike Anti-Cheat Toolkit's ObscuredBool,
    /// which converts implicitly both ways.
    /// </summary>
    [Serializable]
    public struct ObscuredBool
    {
        [SerializeField] bool value;
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        [SerializeField] string value;
        public ObscuredString() { value = ""; }
        ObscuredString(string v) { value = v; }
        public static implicit operator ObscuredString(string v) => v == null ? null : new ObscuredString(v);
        public static implicit operator string(ObscuredString v) => v?.value;
        public bool Equals(ObscuredString o) => o is object && value == o.value;
        public override bool Equals(object o) => o is ObscuredString s && Equals(s);
        public override int GetHashCode() => value?.GetHashCode() ?? 0;
        public override string ToString() => value;
    }

    public static class ObscuredPrefs
    {
        /// <summary>
        /// Data reaches PlayerPrefs exactly as given, unlike Anti-Cheat Toolkit's ObscuredPrefs,
        /// which encrypts what it stores.
        /// </summary>
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
        public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(key, defaultValue);
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
        public static bool GetBool(string key, bool defaultValue = false) => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
        public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
        public static void Save() => PlayerPrefs.Save();
    }
}
