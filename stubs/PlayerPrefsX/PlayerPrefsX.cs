// Stand-in for the community ArrayPrefs2 script (PlayerPrefsX, and its copy PlayerPrefsX2): arrays
// stored in UnityEngine.PlayerPrefs under the caller's key, in ArrayPrefs2's encoding so existing
// saves read back: base64 of [type byte][little-endian values]; bool arrays as
// [type][int32 count][bits]; string arrays as base64([type][one length byte each]) + "|" + the
// strings joined. A missing key reads as an empty array (or the identity quaternion).
using System;
using System.Collections;
using UnityEngine;

public static class PlayerPrefsX
{
    internal const byte FloatType = 0;
    internal const byte IntType = 1;
    internal const byte BoolType = 2;
    internal const byte StringType = 3;
    internal const byte QuaternionType = 6;

    public static bool SetIntArray(string key, int[] intArray)
    {
        byte[] bytes = new byte[1 + 4 * intArray.Length];
        bytes[0] = IntType;
        for (int i = 0; i < intArray.Length; i++)
        {
            WriteInt(bytes, 1 + 4 * i, intArray[i]);
        }
        return Store(key, Convert.ToBase64String(bytes));
    }

    public static int[] GetIntArray(string key)
    {
        byte[] bytes = Load(key, IntType, 4);
        if (bytes == null)
        {
            return new int[0];
        }
        int[] result = new int[(bytes.Length - 1) / 4];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = ReadInt(bytes, 1 + 4 * i);
        }
        return result;
    }

    public static bool SetBoolArray(string key, bool[] boolArray)
    {
        byte[] bytes = new byte[5 + (boolArray.Length + 7) / 8];
        bytes[0] = BoolType;
        WriteInt(bytes, 1, boolArray.Length);
        new BitArray(boolArray).CopyTo(bytes, 5);
        return Store(key, Convert.ToBase64String(bytes));
    }

    public static bool[] GetBoolArray(string key)
    {
        byte[] bytes = Load(key, BoolType, 1);
        if (bytes == null || bytes.Length < 5)
        {
            return new bool[0];
        }
        int count = ReadInt(bytes, 1);
        if (count < 0 || count > (bytes.Length - 5) * 8)
        {
            Debug.LogError("Corrupt preference file for " + key);
            return new bool[0];
        }
        bool[] result = new bool[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = (bytes[5 + i / 8] & (1 << (i % 8))) != 0;
        }
        return result;
    }

    public static bool SetStringArray(string key, string[] stringArray)
    {
        byte[] lengths = new byte[stringArray.Length + 1];
        lengths[0] = StringType;
        for (int i = 0; i < stringArray.Length; i++)
        {
            if (stringArray[i] == null || stringArray[i].Length > 255)
            {
                Debug.LogError("Can't save null entries or strings longer than 255 characters in the string array for " + key);
                return false;
            }
            lengths[i + 1] = (byte)stringArray[i].Length;
        }
        return Store(key, Convert.ToBase64String(lengths) + "|" + string.Join("", stringArray));
    }

    public static string[] GetStringArray(string key)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return new string[0];
        }
        string stored = PlayerPrefs.GetString(key);
        int separator = stored.IndexOf('|');
        byte[] lengths = separator < 4 ? null : Decode(stored.Substring(0, separator));
        if (lengths == null || lengths[0] != StringType)
        {
            Debug.LogError("Corrupt preference file for " + key);
            return new string[0];
        }
        string[] result = new string[lengths.Length - 1];
        int index = separator + 1;
        for (int i = 0; i < result.Length; i++)
        {
            int length = lengths[i + 1];
            if (index + length > stored.Length)
            {
                Debug.LogError("Corrupt preference file for " + key);
                return new string[0];
            }
            result[i] = stored.Substring(index, length);
            index += length;
        }
        return result;
    }

    internal static bool Store(string key, string value)
    {
        try
        {
            PlayerPrefs.SetString(key, value);
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError("PlayerPrefsX: can't save " + key + ": " + e.Message);
            return false;
        }
    }

    // Returns the stored bytes when the key holds an array of the given type whose payload is a
    // whole number of items of itemSize bytes; null (after logging, when corrupt) otherwise.
    internal static byte[] Load(string key, byte type, int itemSize)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return null;
        }
        byte[] bytes = Decode(PlayerPrefs.GetString(key));
        if (bytes == null || bytes[0] != type || (bytes.Length - 1) % itemSize != 0)
        {
            Debug.LogError("Corrupt preference file for " + key);
            return null;
        }
        return bytes;
    }

    private static byte[] Decode(string base64)
    {
        try
        {
            byte[] bytes = Convert.FromBase64String(base64);
            return bytes.Length == 0 ? null : bytes;
        }
        catch (FormatException)
        {
            return null;
        }
    }

    internal static void WriteInt(byte[] bytes, int offset, int value)
    {
        for (int i = 0; i < 4; i++)
        {
            bytes[offset + i] = (byte)(value >> (8 * i));
        }
    }

    internal static int ReadInt(byte[] bytes, int offset)
    {
        return bytes[offset] | bytes[offset + 1] << 8 | bytes[offset + 2] << 16 | bytes[offset + 3] << 24;
    }
}

// The same script under a second class name; the code uses its quaternion members.
public static class PlayerPrefsX2
{
    public static bool SetQuaternion(string key, Quaternion value)
    {
        return SetFloats(key, PlayerPrefsX.FloatType, new[] { value.x, value.y, value.z, value.w });
    }

    public static Quaternion GetQuaternion(string key)
    {
        float[] values = GetFloats(key, PlayerPrefsX.FloatType);
        return values.Length < 4 ? Quaternion.identity : new Quaternion(values[0], values[1], values[2], values[3]);
    }

    public static bool SetQuaternionArray(string key, Quaternion[] quaternionArray)
    {
        float[] values = new float[4 * quaternionArray.Length];
        for (int i = 0; i < quaternionArray.Length; i++)
        {
            values[4 * i] = quaternionArray[i].x;
            values[4 * i + 1] = quaternionArray[i].y;
            values[4 * i + 2] = quaternionArray[i].z;
            values[4 * i + 3] = quaternionArray[i].w;
        }
        return SetFloats(key, PlayerPrefsX.QuaternionType, values);
    }

    public static Quaternion[] GetQuaternionArray(string key)
    {
        float[] values = GetFloats(key, PlayerPrefsX.QuaternionType);
        Quaternion[] result = new Quaternion[values.Length / 4];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = new Quaternion(values[4 * i], values[4 * i + 1], values[4 * i + 2], values[4 * i + 3]);
        }
        return result;
    }

    private static bool SetFloats(string key, byte type, float[] values)
    {
        byte[] bytes = new byte[1 + 4 * values.Length];
        bytes[0] = type;
        for (int i = 0; i < values.Length; i++)
        {
            PlayerPrefsX.WriteInt(bytes, 1 + 4 * i, BitConverter.SingleToInt32Bits(values[i]));
        }
        return PlayerPrefsX.Store(key, Convert.ToBase64String(bytes));
    }

    private static float[] GetFloats(string key, byte type)
    {
        byte[] bytes = PlayerPrefsX.Load(key, type, type == PlayerPrefsX.QuaternionType ? 16 : 4);
        if (bytes == null)
        {
            return new float[0];
        }
        float[] result = new float[(bytes.Length - 1) / 4];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = BitConverter.Int32BitsToSingle(PlayerPrefsX.ReadInt(bytes, 1 + 4 * i));
        }
        return result;
    }
}
