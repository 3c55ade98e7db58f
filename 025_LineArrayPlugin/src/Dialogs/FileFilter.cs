/// <summary>
/// One entry of a file dialog's type list: extensions without the dot ("gll", "*") and their
/// description; ToString gives the dialog's "Description (*.ext)|*.ext" form.
/// </summary>
public class FileFilter
{
    public FileFilter(string extension, string description) : this(new[] { extension }, description)
    {
    }

    public FileFilter(string[] extensions, string description)
    {
        Extensions = (string[])extensions.Clone();
        Description = description;
    }

    /// <summary>The first extension.</summary>
    public string Extension
    {
        get { return Extensions[0]; }
    }

    public string[] Extensions { get; private set; }

    public string Description { get; private set; }

    public string Pattern
    {
        get { return string.Join(";", System.Array.ConvertAll(Extensions, e => e == "*" ? "*.*" : "*." + e)); }
    }

    /// <summary>Filters are equal when their extensions and description are.</summary>
    public override bool Equals(object obj)
    {
        FileFilter other = obj as FileFilter;
        return other != null && other.Description == Description
            && System.Linq.Enumerable.SequenceEqual(other.Extensions, Extensions);
    }

    public override int GetHashCode()
    {
        return (Description ?? "").GetHashCode() ^ string.Join(";", Extensions).GetHashCode();
    }

    public override string ToString()
    {
        return Description + " (" + Pattern + ")|" + Pattern;
    }
}
