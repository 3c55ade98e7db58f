/// <summary>
/// Small string helpers for names and file tokens.
/// </summary>
public static class StringHelper
{
    /// <summary>
    /// Splits a trailing run of digits off text: "Zone12" gives "Zone" and 12; text without
    /// trailing digits gives itself and 0.
    /// </summary>
    public static void SplitTrailingNumber(string text, out string baseName, out long number)
    {
        int start = text.Length;
        while (start > 0 && char.IsDigit(text[start - 1]))
            start--;
        baseName = text.Substring(0, start);
        if (start == text.Length || !long.TryParse(text.Substring(start), out number))
            number = 0;
    }

    /// <summary>
    /// Removes every character in chars from both ends of text.
    /// </summary>
    public static string TrimChars(string text, string chars)
    {
        return text.Trim(chars.ToCharArray());
    }
}
