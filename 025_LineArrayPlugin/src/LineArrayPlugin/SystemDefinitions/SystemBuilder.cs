namespace LineArrayPlugin
{
    /// <summary>
    /// Reads a system definition's bytes into its model (the data engine's decoder).
    /// </summary>
    internal static class AcousticModelReader
    {
        public static AcousticModel Read(byte[] data)
        {
            Guard.NotNull(data, "data");
            return AcousticModel.Decode(data);
        }
    }

    /// <summary>
    /// The decoder that reads every time (CachingSystemFactory keeps its results). Its export comes
    /// after CachingSystemFactory's, so that stays the default decoder and gets this one.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    internal class BlobDecoder : IBlobDecoder
    {
        public AcousticModel Decode(byte[] data)
        {
            return AcousticModelReader.Read(data);
        }
    }

    /// <summary>
    /// A system definition built into the engine's source definition of its kind: Spec is the
    /// model, GetDefinition the definition (made once).
    /// </summary>
    internal class BuiltSystem<TDefinition>
        where TDefinition : class
    {
        private readonly System.Func<AcousticModel, TDefinition> create;
        private TDefinition definition;

        public BuiltSystem(AcousticModel spec, System.Func<AcousticModel, TDefinition> create)
        {
            Guard.NotNull(spec, "spec");
            Spec = spec;
            this.create = create;
        }

        public AcousticModel Spec { get; private set; }

        public TDefinition GetDefinition()
        {
            return definition ?? (definition = create(Spec));
        }
    }

    /// <summary>
    /// Builds a system definition as a loudspeaker, a cluster or a line array.
    /// </summary>
    internal class SystemBuilder
    {
        public BuiltSystem<LoudspeakerDefinition> BuildLoudspeaker(AcousticModel spec)
        {
            return new BuiltSystem<LoudspeakerDefinition>(spec, model => new LoudspeakerDefinition(model));
        }

        public BuiltSystem<ClusterDefinition> BuildCluster(AcousticModel spec)
        {
            return new BuiltSystem<ClusterDefinition>(spec, model => new ClusterDefinition(model));
        }

        public BuiltSystem<LinearrayDefinition> BuildLinearray(AcousticModel spec)
        {
            return new BuiltSystem<LinearrayDefinition>(spec, model => new LinearrayDefinition(model));
        }
    }

    partial class SystemDefinitionView
    {
        private readonly S4.SoundSources.ILibrary _library;
        private System.Drawing.Color _color;
        private BuiltSystem<LoudspeakerDefinition> _loudspeaker;
        private BuiltSystem<ClusterDefinition> _cluster;
        private BuiltSystem<LinearrayDefinition> _linearray;
    }
}
