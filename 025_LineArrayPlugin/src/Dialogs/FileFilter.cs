/// <summary>
/// One entry of a file dialog's type list: an extension without the dot ("gll", "*") and its
/// description; ToString gives the dialog's "Description (*.ext)|*.ext" form.
/// </summary>
public class FileFilter
{
    public FileFilter(string extension, string description)
    {
        Extension = extension;
        Description = description;
    }

    public string Extension { get; private set; }

    public string Description { get; private set; }

    public string Pattern
    {
        get { return Extension == "*" ? "*.*" : "*." + Extension; }
    }

    public override string ToString()
    {
        return Description + " (" + Pattern + ")|" + Pattern;
    }
}
