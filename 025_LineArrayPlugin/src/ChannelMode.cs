/// <summary>
/// The credentials a system definition or an edition carries.
/// </summary>
public static class ChannelMode
{
    /// <summary>
    /// simple/full: the edition's level, which a definition's entries are checked against;
    /// Enabled: the definition may be used; Licensed/Unlocked: a licence or an unlock was granted.
    /// </summary>
    [System.Flags]
    public enum CredentialFlag
    {
        None = 0,
        simple = 1,
        full = 2,
        Enabled = 4,
        Licensed = 8,
        Unlocked = 16,
    }
}
