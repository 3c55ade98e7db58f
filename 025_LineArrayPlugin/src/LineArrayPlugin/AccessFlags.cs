namespace LineArrayPlugin
{
    /// <summary>
    /// What of a receiver an edit changed, as the receiver panel reports it: pcam its place in
    /// the plan (X, Y), pcan its height or its anchoring to a zone, Execute its orientation.
    /// </summary>
    [System.Flags]
    internal enum AccessFlags
    {
        None = 0,
        pcam = 1,
        pcan = 2,
        Execute = 4
    }
}
