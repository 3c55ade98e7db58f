namespace LineArrayPlugin
{
    /// <summary>
    /// Every per-index accessor reads the same list, system.Entries. So index i names the same
    /// entry in togi, togj and togk.
    /// </summary>
    internal class BaseLicenseChecking : IStringLookup
    {
        public int togi(AcousticModel system)
        {
            return ((ItemList<EaseEntry>)system.Entries).Count;
        }

        public string togj(AcousticModel system, int i)
        {
            return ((ItemList<EaseEntry>)system.Entries)[i].afwv;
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
            return system.phhn;
        }

        public bool togn(AcousticModel system)
        {
            return system.phhk != null;
        }
    }
}
