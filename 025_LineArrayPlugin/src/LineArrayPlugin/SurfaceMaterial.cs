namespace LineArrayPlugin
{
    /// <summary>
    /// The key of one acoustic input of a sound source (a box of a group), named by its label;
    /// keys are compared by reference. Id is the frame that a channel's results carry. The
    /// source's processor saves its inputs as a list of these (its label under "L").
    /// </summary>
    public class SurfaceMaterial : IMatrixContainer
    {
        private const string TypeId = "S4.Focus.Model.SurfaceMaterial";
        private const string LabelKey = "L";
        private static readonly ModelVersion CurrentVersion = new ModelVersion(1, 0);

        public SurfaceMaterial(string label)
        {
            Label = label;
            Id = FrameInfo.Create();
        }

        public string Label { get; private set; }

        public FrameInfo Id { get; }

        public string TypeName => TypeId;

        public ModelVersion Version => CurrentVersion;

        public void Load(IDataSource source, KeyPrefix prefix, LoadCallback callback)
        {
            source.Read(prefix + LabelKey, out string label, Label);
            Label = label;
        }

        public void Save(IDataSource source, KeyPrefix prefix, SaveCallback callback)
        {
            source.Write(prefix + LabelKey, Label);
        }

        /// <summary>Registers the type for loading (AppHost.tgmj.rvaz).</summary>
        public static void Register()
        {
            FileStore.Register(TypeId, CurrentVersion, () => new SurfaceMaterial(null));
        }

        public override string ToString()
        {
            return Label;
        }
    }
}
