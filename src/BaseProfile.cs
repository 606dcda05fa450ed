/*
 * Static helpers that read and write player preferences through PlayerPrefs and the PlayerPrefsX
 * array and bool extensions, calling PlayerPrefs.Save after every write so each change is stored
 * at once. Single-value getters return 0, false or an empty string when the key is absent. Indexed
 * array getters instead create and store a fresh default array for a missing key (10 strings, or
 * 50 ints, floats or bools) and return the default, so later index reads of that key must stay
 * inside that length. Indexed setters read, change and rewrite the whole array.
 */
using UnityEngine;
using AldaRex;

public class BaseProfile : MonoBehaviour 
{
	public static void SetIntArrayValueWithIndex(string key, int index, int val)
	{
		int[] val_arr = PlayerPrefsX.GetIntArray (key);
		val_arr [index] = val;
		PlayerPrefsX.SetIntArray (key, val_arr);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Adds val to one element, except that -1 acts as a reset. Stored [3, 5] with index 1 and val
	/// 2 becomes [3, 7], while val -1 makes it [3, 0]. The index must lie inside the stored array
	/// or the indexer throws.
	/// </summary>
	public static void AddToIntArrayValueWithIndex(string key, int index, int val)
	{
		int[] val_arr = PlayerPrefsX.GetIntArray (key);
		if (val == -1) {
			val_arr[index] = 0;
		}
		else {
			val_arr [index] += val;
		}
		
		PlayerPrefsX.SetIntArray (key, val_arr);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Stores the int as a float, except that -1 is stored as 0, the same reset rule the add
	/// variants use.
	/// </summary>
	public static void SetFloatArrayValueWithIndex(string key, int index, int val)
	{
		float[] val_arr	= PlayerPrefsX.GetFloatArray (key);
		if (val == -1) {
			val_arr[index] = 0;
		}
		else {
			val_arr[index] = val;
		}
		
		PlayerPrefsX.SetFloatArray (key, val_arr);
		PlayerPrefs.Save ();
	}
	
	public static void AddToFloatArrayValueWithIndex(string key, int index, int val)
	{
		float[] val_arr = PlayerPrefsX.GetFloatArray (key);
		if (val == -1) {
			val_arr [index] = 0;
		}
		else {
			val_arr [index] += val;
		}
		PlayerPrefsX.SetFloatArray (key, val_arr);
		PlayerPrefs.Save ();
	}
	
	public static void SetStringArrayValueWithIndex(string key, int index, string val)
	{
		string[] val_arr	= PlayerPrefsX.GetStringArray (key);
		if (val == string.Empty) {
			val_arr[index] = string.Empty;
		}
		else {
			val_arr[index] = val;
		}
		
		PlayerPrefsX.SetStringArray (key, val_arr);
		PlayerPrefs.Save ();
	}

	public static void SetStringArrayValue(string key, string[] values)
	{
		PlayerPrefsX.SetStringArray (key, values);
		PlayerPrefs.Save ();
	}
	
	public static void SetIntArrayValue(string key, int[] values)
	{
		PlayerPrefsX.SetIntArray (key, values);
		PlayerPrefs.Save ();
	}
	
	public static void SetFloatArrayValue(string key, float[] values)
	{
		PlayerPrefsX.SetFloatArray (key, values);
		PlayerPrefs.Save ();
	}

	public static void SetBoolArrayValue(string key, bool[] values)
	{
		PlayerPrefsX.SetBoolArray (key, values);
		PlayerPrefs.Save ();
	}

	public static void SetStringValue(string key, string value)
	{
		PlayerPrefs.SetString (key, value);
		PlayerPrefs.Save ();
	}
	
	public static void SetIntValue(string key, int value)
	{
		PlayerPrefs.SetInt (key, value);
		PlayerPrefs.Save ();
	}
	
	public static void SetFloatValue(string key, float value)
	{
		PlayerPrefs.SetFloat (key, value);
		PlayerPrefs.Save ();
	}

	public static void SetBoolValue(string key, bool value)
	{
		PlayerPrefsX.SetBool (key, value);
		PlayerPrefs.Save ();
	}
	
	/// <summary>
	/// A missing key reads as 0 from PlayerPrefs.GetInt, so the first add stores value itself.
	/// </summary>
	public static void AddIntValue(string key, int value)
	{
		int val = PlayerPrefs.GetInt (key);
		val += value;
		PlayerPrefs.SetInt (key, val);
		PlayerPrefs.Save ();
	}

	public static void AddFloatValue(string key, float value)
	{
		float val = PlayerPrefs.GetFloat (key);
		val += value;
		PlayerPrefs.SetFloat (key, val);
		PlayerPrefs.Save ();
	}

	public static string GetStringValue(string key)
	{
		if (PlayerPrefs.HasKey (key))
			return PlayerPrefs.GetString (key);

		return string.Empty;
	}

	public static float GetFloatValue(string key)
	{
		if (PlayerPrefs.HasKey (key))
			return PlayerPrefs.GetFloat (key);

		return 0f;
	}

	public static int GetIntValue(string key)
	{
		if (PlayerPrefs.HasKey (key))
			return PlayerPrefs.GetInt (key);

		return 0;
	}

	public static bool GetBoolValue(string key)
	{
		// Presence is checked with PlayerPrefs.HasKey under the same key that PlayerPrefsX then
		// reads.
		if (PlayerPrefs.HasKey (key))
			return PlayerPrefsX.GetBool (key);

		return false;
	}

	public static string GetStringArrayIndex(string key, int index)
	{
		if (PlayerPrefs.HasKey (key))
			return PlayerPrefsX.GetStringArray (key) [index];

		// The requested index is not looked up on this path. The new array holds null entries, and
		// the method returns an empty string whatever index was asked for.
		string[] val_arr = new string[10];
		SetStringArrayValue (key, val_arr);
		Debug.LogWarning ("String array not existed and creating one now");
		return string.Empty;
	}

	public static int GetIntArrayIndex(string key, int index)
	{
		if (PlayerPrefs.HasKey (key))
			return PlayerPrefsX.GetIntArray (key) [index];

		int[] val_arr = new int[50];
		SetIntArrayValue (key, val_arr);
		Debug.LogWarning ("Integer array not existed and creating one now");
		return 0;
	}

	public static float GetFloatArrayIndex(string key, int index)
	{
		if (PlayerPrefs.HasKey (key))
			return PlayerPrefsX.GetFloatArray (key) [index];

		float[] val_arr = new float[50];
		SetFloatArrayValue (key, val_arr);
		Debug.LogWarning ("Float array not existed and creating one now");
		return 0f;
	}

	public static bool GetBoolArrayIndex(string key, int index)
	{
		if (PlayerPrefs.HasKey (key))
			return PlayerPrefsX.GetBoolArray (key) [index];

		// Unlike the other array getters, this one logs no warning when it creates the default
		// array.
		bool[] val_arr = new bool[50];
		SetBoolArrayValue (key, val_arr);
		return false;
	}
}
