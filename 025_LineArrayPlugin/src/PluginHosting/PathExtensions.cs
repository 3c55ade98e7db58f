using System.IO;

/// <summary>
/// The parts of a file path the plugin host and the report export take apart.
/// </summary>
internal static partial class PathExtensions
{
    /// <summary>
    /// The directory of the path, ending with a separator ("C:\Plugins\Foo.dll" gives
    /// "C:\Plugins\").
    /// </summary>
    internal static string orny(string path)
    {
        string directory = Path.GetDirectoryName(path) ?? string.Empty;
        if (directory.Length > 0 && directory[directory.Length - 1] != Path.DirectorySeparatorChar)
        {
            directory += Path.DirectorySeparatorChar;
        }
        return directory;
    }

    /// <summary>
    /// The file name without its extension ("Foo.dll" gives "Foo").
    /// </summary>
    internal static string ornx(string path)
    {
        return Path.GetFileNameWithoutExtension(path);
    }

    /// <summary>
    /// The extension of the path, with its dot when withDot is set (".rtf"), without it otherwise
    /// ("rtf").
    /// </summary>
    internal static string ornu(string path, bool withDot)
    {
        string extension = Path.GetExtension(path) ?? string.Empty;
        return withDot || extension.Length == 0 ? extension : extension.Substring(1);
    }
}
