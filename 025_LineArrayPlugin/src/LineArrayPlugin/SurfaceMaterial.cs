namespace LineArrayPlugin
{
    /// <summary>
    /// The key of one acoustic input of a sound source (a box of a group), named by its label;
    /// keys are compared by reference. Id is the frame that a channel's results carry. The source's
    /// processor saves its keys with the project (its label; a key saved twice is one object).
    /// </summary>
    public class SurfaceMaterial : IMatrixContainer
    {
        private const string TypeId = "S4.Focus.Model.SurfaceMaterial";
        private const string LabelKey = "Label";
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
            string label = null;
            source.Read(prefix + LabelKey, ref label, "");
            Label = label;
        }

        public void Save(IDataSource source, KeyPrefix prefix, SaveCallback callback)
        {
            source.Write(prefix + LabelKey, Label);
        }

        internal static void Register()
        {
            FileStore.Register(TypeId, CurrentVersion, () => new SurfaceMaterial(""));
        }

        public override string ToString()
        {
            return Label;
        }
    }
}
