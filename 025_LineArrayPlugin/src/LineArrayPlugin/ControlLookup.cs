namespace LineArrayPlugin
{
    /// <summary>
    /// The optimizer's step settings of a catalog frame (CredentialTile.BuildProfiles): the number
    /// of steps (oypq) and the step size in centimetres (oypr), as the definition gives them for
    /// the frame; -1 where it gives none, which ShapeDefinition reads as its defaults. The
    /// system-definition file carries no step settings.
    /// </summary>
    internal class ControlLookup
    {
        private const int NotGiven = -1;

        public ControlLookup(EaseCatalog catalog, string name)
        {
            Catalog = catalog;
            Name = name;
        }

        public EaseCatalog Catalog { get; }

        public string Name { get; }

        public int oypq()
        {
            return NotGiven;
        }

        public int oypr()
        {
            return NotGiven;
        }
    }
}
