// Replacement of Anti-Cheat Toolkit's ObscuredPrefs (Code Stage, CodeStage.AntiCheat.ObscuredTypes): values
// stored in PlayerPrefs under an encrypted key with an encrypted value, as the toolkit does, so they are not
// the plain PlayerPrefs entries of the same name.
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		const string cryptoKey = "e806f6";

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetString(EncryptKey(key), Encrypt(key, "i:" + value));
		}

		public static void SetFloat(string key, float value)
		{
			PlayerPrefs.SetString(EncryptKey(key), Encrypt(key, "f:" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)));
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}

		static string EncryptKey(string key)
		{
			return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(key), cryptoKey));
		}

		static string Encrypt(string key, string value)
		{
			return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(value), cryptoKey + key));
		}

		static byte[] Xor(byte[] data, string key)
		{
			byte[] k = Encoding.UTF8.GetBytes(key);
			byte[] result = new byte[data.Length];
			for (int i = 0; i < data.Length; i++) result[i] = (byte)(data[i] ^ k[i % k.Length]);
			return result;
		}
	}
}
