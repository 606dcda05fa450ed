// Replacement of PlayerPrefsX (the Unify community "ArrayPrefs2" script): bools and arrays kept in PlayerPrefs
// under their own key, arrays as a Base64 string in the script's layout (a type byte, then the values; strings
// as one length byte each, "|", then the text), with its rules: a missing or mistyped key reads as an empty
// array, and a string array holding a null or a string over 255 characters is not saved.
using System;
using UnityEngine;

public static class PlayerPrefsX
{
	enum ArrayType { Float, Int32, Bool, String }

	public static bool SetBool(string name, bool value)
	{
		PlayerPrefs.SetInt(name, value ? 1 : 0);
		return true;
	}

	public static bool GetBool(string name)
	{
		return PlayerPrefs.GetInt(name) == 1;
	}

	public static bool SetIntArray(string key, int[] intArray)
	{
		return SetNumbers(key, ArrayType.Int32, intArray.Length, i => BitConverter.GetBytes(intArray[i]));
	}

	public static int[] GetIntArray(string key)
	{
		byte[] bytes = GetNumbers(key, ArrayType.Int32);
		int[] result = new int[bytes.Length / 4];
		for (int i = 0; i < result.Length; i++) result[i] = BitConverter.ToInt32(bytes, i * 4);
		return result;
	}

	public static bool SetFloatArray(string key, float[] floatArray)
	{
		return SetNumbers(key, ArrayType.Float, floatArray.Length, i => BitConverter.GetBytes(floatArray[i]));
	}

	public static float[] GetFloatArray(string key)
	{
		byte[] bytes = GetNumbers(key, ArrayType.Float);
		float[] result = new float[bytes.Length / 4];
		for (int i = 0; i < result.Length; i++) result[i] = BitConverter.ToSingle(bytes, i * 4);
		return result;
	}

	// Layout: type byte, the count as 4 bytes, then one bit per value.
	public static bool SetBoolArray(string key, bool[] boolArray)
	{
		byte[] bytes = new byte[5 + (boolArray.Length + 7) / 8];
		bytes[0] = (byte)ArrayType.Bool;
		BitConverter.GetBytes(boolArray.Length).CopyTo(bytes, 1);
		for (int i = 0; i < boolArray.Length; i++)
		{
			if (boolArray[i]) bytes[5 + i / 8] |= (byte)(1 << (i % 8));
		}
		PlayerPrefs.SetString(key, Convert.ToBase64String(bytes));
		return true;
	}

	public static bool[] GetBoolArray(string key)
	{
		if (!PlayerPrefs.HasKey(key)) return new bool[0];
		byte[] bytes = Convert.FromBase64String(PlayerPrefs.GetString(key));
		if (bytes.Length < 5 || bytes[0] != (byte)ArrayType.Bool)
		{
			Debug.LogError("Corrupt preference file for " + key);
			return new bool[0];
		}
		bool[] result = new bool[BitConverter.ToInt32(bytes, 1)];
		for (int i = 0; i < result.Length; i++) result[i] = (bytes[5 + i / 8] & (1 << (i % 8))) != 0;
		return result;
	}

	public static bool SetStringArray(string key, string[] stringArray)
	{
		byte[] bytes = new byte[stringArray.Length + 1];
		bytes[0] = (byte)ArrayType.String;
		for (int i = 0; i < stringArray.Length; i++)
		{
			if (stringArray[i] == null)
			{
				Debug.LogError("Can't save null entries in the string array when setting " + key);
				return false;
			}
			int length = stringArray[i].Length;
			if (length > 255)
			{
				Debug.LogError("Strings cannot be longer than 255 characters when setting " + key);
				return false;
			}
			bytes[i + 1] = (byte)length;
		}
		PlayerPrefs.SetString(key, Convert.ToBase64String(bytes) + "|" + string.Join("", stringArray));
		return true;
	}

	public static string[] GetStringArray(string key)
	{
		if (!PlayerPrefs.HasKey(key)) return new string[0];
		string complete = PlayerPrefs.GetString(key);
		int separator = complete.IndexOf("|");
		if (separator < 4)
		{
			Debug.LogError("Corrupt preference file for " + key);
			return new string[0];
		}
		byte[] bytes = Convert.FromBase64String(complete.Substring(0, separator));
		if (bytes[0] != (byte)ArrayType.String)
		{
			Debug.LogError(key + " is not a string array");
			return new string[0];
		}
		string[] result = new string[bytes.Length - 1];
		int offset = separator + 1;
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = complete.Substring(offset, bytes[i + 1]);
			offset += bytes[i + 1];
		}
		return result;
	}

	static bool SetNumbers(string key, ArrayType type, int count, Func<int, byte[]> toBytes)
	{
		byte[] bytes = new byte[count * 4 + 1];
		bytes[0] = (byte)type;
		for (int i = 0; i < count; i++) toBytes(i).CopyTo(bytes, 1 + i * 4);
		PlayerPrefs.SetString(key, Convert.ToBase64String(bytes));
		return true;
	}

	// The value bytes of a stored number array, or none if the key is missing or holds another type.
	static byte[] GetNumbers(string key, ArrayType type)
	{
		if (!PlayerPrefs.HasKey(key)) return new byte[0];
		byte[] bytes = Convert.FromBase64String(PlayerPrefs.GetString(key));
		if ((bytes.Length - 1) % 4 != 0 || bytes[0] != (byte)type)
		{
			Debug.LogError("Corrupt preference file for " + key);
			return new byte[0];
		}
		byte[] values = new byte[bytes.Length - 1];
		Array.Copy(bytes, 1, values, 0, values.Length);
		return values;
	}
}
