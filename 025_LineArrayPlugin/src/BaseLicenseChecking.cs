namespace LineArrayPlugin
{
    /// <summary>
    /// Every per-index accessor reads the same list, system.Entries. So index i names the same
    /// entry in togi, togj and togk. An entry is licensed as a model (the box) of a group (the
    /// system it belongs to).
    /// </summary>
    internal class BaseLicenseChecking : IStringLookup
    {
        public int togi(AcousticModel system)
        {
            return ((ItemList<EaseEntry>)system.Entries).Count;
        }

        public string togj(AcousticModel system, int i)
        {
            return system.Name;
        }

        public string togk(AcousticModel system, int i)
        {
            return ((ItemList<EaseEntry>)system.Entries)[i].nrtw;
        }

        public bool togl(AcousticModel system, ChannelMode.CredentialFlag flag, string group, string model)
        {
            return system.phhk.lhyd(flag, group, model);
        }

        public bool togm(AcousticModel system)
        {
            return system.HasCredential(ChannelMode.CredentialFlag.Licensed);
        }

        public bool togn(AcousticModel system)
        {
            return system.phhk != null;
        }
    }
}
