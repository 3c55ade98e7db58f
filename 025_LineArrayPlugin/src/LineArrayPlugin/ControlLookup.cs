namespace LineArrayPlugin
{
    /// <summary>
    /// The optimizer's step settings of a catalog frame (CredentialTile.BuildProfiles): the number
    /// of steps (oypq) and the step size in centimetres (oypr), as the definition gives them for
    /// the frame's box type; -1 where it gives none, which ShapeDefinition reads as its defaults.
    /// </summary>
    internal class ControlLookup
    {
        private const int NotGiven = -1;

        private readonly EaseEntry entry;

        public ControlLookup(EaseCatalog catalog, string name)
        {
            var entries = catalog == null ? null : catalog.Entries as NamedItemList<EaseEntry>;
            entry = entries == null ? null : entries.Find(name);
        }

        public int oypq()
        {
            return entry == null ? NotGiven : entry.Box.StepCount;
        }

        public int oypr()
        {
            return entry == null ? NotGiven : entry.Box.StepSize;
        }
    }
}
