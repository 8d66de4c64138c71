/*
 * Stores booleans in PlayerPrefs as the float 1 or 0.
 */
using UnityEngine;

/// <summary>
/// PlayerPrefs with extras
/// </summary>
public static class PlayerPrefsX
{
	public static void SetBool( string name, bool booleanValue )
	{
		PlayerPrefs.SetFloat (name, booleanValue ? 1 : 0);
	}
	
	public static bool GetBool( string name )
	{
		// Returns true only when the stored float is exactly 1; a missing key reads as 0 and gives
		// false.
		return PlayerPrefs.GetFloat (name) == 1 ? true : false;
	}

	public static bool GetBool( string name, bool defaultValue )
	{
		// HasKey lets a missing key return the caller's default instead of false.
		if (PlayerPrefs.HasKey(name)) {
			return PlayerPrefsX.GetBool (name);
		} 
		return defaultValue;
	}
}
