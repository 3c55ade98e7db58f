using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using System.Threading;

public class GeneralUtilities
{
	/// <summary>
	/// Splits a path env variable to a enumerable of paths that actually exists as directories
	/// </summary>
	/// <param name="paths"></param>
	/// <returns></returns>
	public static IEnumerable<string> SplitExistingPaths(string paths)
	{
		// Each entry is checked with Directory.Exists once, here. ToList fixes the result at call
		// time. Empty entries, such as one after a trailing separator, are dropped.
		return paths.Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries).Where(Directory.Exists).ToList();
	}

	public static double ParseDoubleOrDefault(string text, double defaultValue)
	{
		try
		{
			// Any failure returns defaultValue, including null text or a malformed number. Parsing
			// uses the current culture.
			return double.Parse(NormalizeDecimalSeparator(text));
		}
		catch
		{
			return defaultValue;
		}
	}

	/// <summary>
	/// Replaces all instances of & with && to circumvent problem of single character underscore placement in UI
	/// </summary>
	/// <param name="text">string to parse</param>
	/// <returns>parsed string</returns>
	public static string EscapeAmpersands(string text)
	{
		// A second '&' is inserted at each match and the search resumes past the pair, so "A&B"
		// becomes "A&&B" and "&&" becomes "&&&&".
		for (var i = 0; text.IndexOf("&", i) >= 0; i = text.IndexOf("&", i), text = text.Insert(i, "&"), i += 2) { }
		return text;
	}

	/// <summary>
	/// Tries to substitute \\t and \\r\\n with their respective escape codes.
	/// </summary>
	/// <param name="text">input string </param>
	/// <returns>out string</returns>
	public static string NormalizeNewlines(string text)
	{
		text = text.Replace("\\t", '\t'.ToString());
		// This must run before the lone \n replacement, otherwise "\r\n" would leave a literal
		// "\r" behind.
		text = text.Replace("\\r\\n", Environment.NewLine);
		text = text.Replace("\\n", Environment.NewLine);
		return text;
	}

	/// <summary>
	/// Computes MD5 checksum from file.
	/// </summary>
	/// <param name="path">File path</param>
	/// <returns>Computed hash</returns>
	public static string ComputeFileMd5(string path)
	{
		string res;
		using (Stream file = new FileStream(path, FileMode.Open, FileAccess.Read))
		{
			res = Convert.ToBase64String(new MD5CryptoServiceProvider().ComputeHash(file));
			file.Close();
		}
		return res;
	}

	/// <summary>
	/// Computes MD5 checksum from array of bytes.
	/// </summary>
	/// <param name="data">Array of bytes</param>
	/// <returns>Computed hash</returns>
	public static string ComputeMd5Base64(byte[] data)
	{
		return Convert.ToBase64String(new MD5CryptoServiceProvider().ComputeHash(data));
	}

	/// <summary>
	/// Computes MD5 checksum from string.
	/// </summary>
	/// <param name="text">Input string</param>
	/// <returns>Computed hash</returns>
	public static string ComputeAsciiMd5(string text)
	{
		// Non-ASCII characters encode as '?', so strings that differ only in such characters hash
		// the same.
		var ue = new ASCIIEncoding();
		return Convert.ToBase64String(new MD5CryptoServiceProvider()
			.ComputeHash(ue.GetBytes(text)));
	}

	/// <summary>
	/// Changes the separator of a string representing a decimal value to the current culture's decimal separator.
	/// </summary>
	/// <param name="text">Parameter to handle.</param>
	/// <returns>Output string</returns>
	static string NormalizeDecimalSeparator(string text)
	{
		var separator = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;

		// Both '.' and ',' become the culture's separator, so "2.5" and "2,5" both parse as two
		// and a half.
		if (!separator.Equals("."))
		{
			text = text.Replace(".", separator);
		}

		if (!separator.Equals(","))
		{
			text = text.Replace(",", separator);
		}
		return text;
	}
}
