/*
 * Static string helpers: UTF-8 text to and from Base64, and an MD5 digest written as lowercase
 * hex.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;


public class Encoder : MonoBehaviour
{

    public static string Encode(string str)
    {
        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(str);
        return Convert.ToBase64String(byteArray);
	}

	public static string MD5(string str)
	{
		UTF8Encoding ue = new UTF8Encoding();
		byte[] bytes = ue.GetBytes(str);

		// hash bytes
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);

		// Convert the hashed bytes to a string (base 16)
		string hashString = "";

		for (int i = 0; i < hashBytes.Length; i++)
		{
			// Base 16 conversion gives lowercase digits without padding, so PadLeft keeps two per
			// byte: 0x0A becomes "0a", not "a".
			hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}

		return hashString.PadLeft(32, '0');
	}

    public static string Decode(string str)
    {
        return Encoding.UTF8.GetString(Convert.FromBase64String(str));
    }
}
