/*
 * Converts between hex colour strings and Unity colours; parsing accepts a leading # and short
 * input, while output drops alpha.
 */
using System.Globalization;
using UnityEngine;
using System;

public class HEXConverter {

	public static Color hexToColor(string hex)
	{
		hex = hex.Replace ("#", string.Empty);
		hex = CorrectHex (hex);

		byte a = 255;
		try
		{
			byte r = byte.Parse (hex.Substring (0, 2), NumberStyles.HexNumber);
			byte g = byte.Parse (hex.Substring (2, 2), NumberStyles.HexNumber);
			byte b = byte.Parse (hex.Substring (4, 2), NumberStyles.HexNumber);
			// Only an eight-digit string supplies alpha; with six or seven digits the seventh is
			// ignored and alpha stays 255.
			if (hex.Length == 8)
				a = byte.Parse (hex.Substring (6, 2), NumberStyles.HexNumber);

			return new Color32 (r, g, b, a);
		}
		catch (FormatException ex)
		{
			Debug.Log ("FromatException!!! " + ex.Message);
			return Color.white;
		}
	}

	public static string colorToHex(Color c)
	{
		return string.Format("{0:X2}{1:X2}{2:X2}", (int)(c.r * 255f), (int)(c.g * 255f), (int)(c.b * 255f));
	}

	private static string CorrectHex(string hex)
	{
		if (hex.Length < 6)
		{
			// Short input is left-padded: "F0" becomes "0000F0", pure blue at 240.
			hex = new string ('0', 6 - hex.Length) + hex;
		}

		return hex;
	}
}
