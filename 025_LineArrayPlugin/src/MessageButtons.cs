namespace LineArrayPlugin
{
    /// <summary>
    /// The buttons a message box offers. Ok and vfjd are other names of OK.
    /// </summary>
    internal enum MessageButtons
    {
        OK,
        Ok = OK,
        vfjd = OK,
        OkCancel,
        YesNo,
        YesNoCancel
    }

    /// <summary>
    /// The button the user closed a message box with.
    /// </summary>
    internal enum DialogOutcome
    {
        None,
        Ok,
        Cancel,
        Yes,
        No
    }
}
