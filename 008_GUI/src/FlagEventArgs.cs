/// <summary>
/// Event data carrying a flag that event handlers may set.
/// </summary>
public class FlagEventArgs : System.EventArgs
{
    private bool handled;
    /// <summary>
    /// Returns the value set by the last event handler.  
    /// </summary>
    public bool Handled
    {
        get
        {
            return handled;
        }
        set
        {
            // This defaults to false. Each handler may overwrite what earlier handlers set, so the
            // last writer wins.
            handled = value;
        }
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="FlagEventArgs"/> class
    /// </summary>
    public FlagEventArgs()
        : base()
    {
    }
}
