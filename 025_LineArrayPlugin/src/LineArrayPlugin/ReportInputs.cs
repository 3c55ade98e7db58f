namespace LineArrayPlugin
{
    /// <summary>
    /// Gives the input configuration selector of a loudspeaker.
    /// </summary>
    internal interface IHandlerResolver
    {
        IItemSelector Resolve(IDocumentEditor editor);
    }

    /// <summary>
    /// A section item that stands for a placed loudspeaker and can be validated.
    /// </summary>
    internal interface IEnabledUnit : BRASATRA.Focus.Model.Validation.IRunInput
    {
    }

    /// <summary>
    /// A named element position of a cabinet; hmjt is the name.
    /// </summary>
    internal class ElementName
    {
        public ElementName(string name, IEdgeRef location)
        {
            this.hmjt = name;
            this.Location = location;
        }

        public string hmjt { get; private set; }

        public IEdgeRef Location { get; private set; }
    }

    /// <summary>
    /// The display origin shift (ConversionMath) as the project and the reports name it; dkff and
    /// dkfg are the origin's X and Y.
    /// </summary>
    internal class CoordinateConverter : ConversionMath
    {
        public static double dkff
        {
            get { return OriginX; }
        }

        public static double dkfg
        {
            get { return OriginY; }
        }
    }
}

namespace BRASATRA.Focus.Model.Validation
{
    using LineArrayPlugin;

    /// <summary>
    /// The source whose validation messages the loudspeaker chapter reports (IRunner.Run's input).
    /// </summary>
    internal interface IRunInput : ISourceEntry
    {
    }
}
