/*
 * Wraps PlayerPrefs so that every key and value is stored shifted character by character. Ints and
 * floats are stored as invariant-culture text with eight decimals, and bools as random numbers on
 * either side of a threshold. Reads run the same path backwards: GetBool uses GetInt, which
 * truncates GetFloat, which parses GetString.
 */
using System;
using System.Globalization;

using UnityEngine;

// SECURED PlayerPrefs
public static class ZPlayerPrefs
{
	private static readonly bool useSecure = true;

	public static void DeleteAll()
	{
		PlayerPrefs.DeleteAll();
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(EncryptString(key));
	}

	public static bool GetBool(string key)
	{
		// A missing or unreadable entry parses to 0 and so reads as false.
		int itemValue = GetInt(key);

		// Range checking.
		return itemValue > 5999;
	}

	public static float GetFloat(string key)
	{
		string itemValue = GetString(key);

		float ret;
		if(float.TryParse(itemValue, NumberStyles.Float, CultureInfo.InvariantCulture, out ret))
		{
			return ret;
		}
		return 0f;
	}

	public static int GetInt(string key)
	{
		// Values pass through float, so ints are exact only up to 16,777,216 in magnitude, and the
		// fraction is truncated toward zero.
		int itemValue = (int)GetFloat(key);
		
		return itemValue;
	}

	public static string GetString(string key)
	{
		return DecryptString(PlayerPrefs.GetString(EncryptString(key)));
	}

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(EncryptString(key));
	}

	public static void SetBool(string key, bool itemValue)
	{
		// Random.Range excludes its upper int bound, so true stores 6000 to 9998 and false stores
		// 1111 to 5989; both read back correctly against GetBool's 5999 threshold.
		if(itemValue)
			SetInt(key, UnityEngine.Random.Range(6000, 9999));
		else
			SetInt(key, UnityEngine.Random.Range(1111, 5990));
	}

	public static void SetInt(string key, int value)
	{
		string itemValue = value.ToString("0.00000000", CultureInfo.InvariantCulture);
		SetString(key, itemValue);
	}

	public static void SetFloat(string key, float value)
	{
		string itemValue = value.ToString("0.00000000", CultureInfo.InvariantCulture);
		SetString(key, itemValue);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(EncryptString(key), EncryptString(value));
	}

	public static void Save1()
	{
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Adds to each character the next digit of the key string, cycling through it, and wraps
	/// values at 256. The index restarts on each call, so equal inputs give equal outputs, which
	/// lets encoded keys be looked up again.
	/// </summary>
	private static string EncryptString(string tString)
	{
		if (useSecure == true)
		{
			string retKey = string.Empty;
			string sKey = "4329145639215463921456739285439728";
			int kIndex = 0;
			
			for(int n = 0; n < tString.Length; n++)
			{
				int kShift = int.Parse(sKey.Substring(kIndex, 1));
				int tChar = tString[n];
				
				tChar  += kShift;
				if (tChar >= 256)
				{
					tChar -= 256;
				}
				
				retKey += char.ToString((char)tChar);
				kIndex++;
				if (kIndex >= sKey.Length)
				{
					kIndex = 0;
				}
			}
			return retKey;
		}
		else
		{
			return tString;
		}
	}
	
	private static string DecryptString(string tString)
	{
		if (useSecure == true)
		{
			string retKey = string.Empty;
			string sKey = "4329145639215463921456739285439728";
			int kIndex = 0;
			
			for(int n = 0; n < tString.Length; n++)
			{
				int kShift = int.Parse(sKey.Substring(kIndex, 1));
				int tChar = tString[n];
				
				tChar -= kShift;
				// Undoes the shift: a code of 254 with a digit of 5 encodes to 3, and 3 - 5 + 256
				// gives 254 back.
				if (tChar < 0)
				{
					tChar += 256;
				}
				
				retKey += char.ToString((char)tChar);
				kIndex++;
				if (kIndex >= sKey.Length)
				{
					kIndex = 0;
				}
			}
			return retKey;
		}
		else
		{
			return tString;
		}
	}
}
