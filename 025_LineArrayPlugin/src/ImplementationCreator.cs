global using SourceImplementation = LineArrayPlugin.IRequest;

namespace LineArrayPlugin
{
    /// <summary>
    /// Makes the data-engine side of a new source from its decoded system definition: a line
    /// array's request (SourceImplementation, the IRequest LinearArray builds its definition
    /// from) or a loudspeaker's or cluster's group implementation.
    /// </summary>
    internal class ImplementationCreator
    {
        public SourceImplementation CreateSource(AcousticModel model)
        {
            return new ModelRequest(model);
        }

        public GroupImplementation CreateGroup(AcousticModel model)
        {
            return new GroupImplementation(model);
        }

        /// <summary>
        /// A line array's definition request over one decoded system definition.
        /// </summary>
        private class ModelRequest : IRequest
        {
            private readonly AcousticModel model;

            public ModelRequest(AcousticModel model)
            {
                this.model = model;
            }

            /// <summary>
            /// The definitions come from .gll files, the one format the decoder reads.
            /// </summary>
            public string FormatName
            {
                get { return "GLL"; }
            }

            public LinearrayDefinition CreateDefinition()
            {
                return new LinearrayDefinition(model);
            }

            public System.Collections.Generic.IDictionary<string, BoxDefinition> Boxes
            {
                get { return System.Linq.Enumerable.ToDictionary(model.Entries, entry => entry.Name, entry => new BoxDefinition(entry)); }
            }
        }
    }

    /// <summary>
    /// A loudspeaker's or cluster's data-engine side: the decoded system definition (xbos, written
    /// with the source's patches) and the definition the engine evaluates (lrjp).
    /// </summary>
    internal class GroupImplementation
    {
        public GroupImplementation(AcousticModel model)
        {
            xbos = model;
        }

        public AcousticModel xbos { get; }

        public LoudspeakerDefinition lrjp()
        {
            return new LoudspeakerDefinition(xbos);
        }
    }
}
