/*
 * Extension methods that encrypt a string with DES into Base64 and turn it back, using one static
 * key and IV for both directions.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System;

public static class StringUtil
{
	/// <summary>
	/// DES takes an 8-byte key and an 8-byte IV, and ASCII gives one byte per character.
	/// </summary>
	private static byte[] key = Encoding.ASCII.GetBytes("YOUR_KEY");
	private static byte[] iv = Encoding.ASCII.GetBytes("YOUR_IV_");

	public static string Crypt(this string text)
	{
		SymmetricAlgorithm algorithm = DES.Create();
		ICryptoTransform transform = algorithm.CreateEncryptor(key, iv);
		// Text is encoded as UTF-16 (Encoding.Unicode), so Decrypt must decode with the same
		// encoding for the round trip to work.
		byte[] inputbuffer = Encoding.Unicode.GetBytes(text);
		byte[] outputBuffer = transform.TransformFinalBlock(inputbuffer, 0, inputbuffer.Length);
		return Convert.ToBase64String(outputBuffer);
	}

	public static string Decrypt(this string text)
	{
		SymmetricAlgorithm algorithm = DES.Create();
		ICryptoTransform transform = algorithm.CreateDecryptor(key, iv);
		// Input that is not valid Base64 throws a FormatException here.
		byte[] inputbuffer = Convert.FromBase64String(text);
		byte[] outputBuffer = transform.TransformFinalBlock(inputbuffer, 0, inputbuffer.Length);
		return Encoding.Unicode.GetString(outputBuffer);
	}
}
