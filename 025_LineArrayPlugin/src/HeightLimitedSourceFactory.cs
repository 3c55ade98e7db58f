/*
 * Exported composition part whose Resolve creates a new HeightLimitedSource for each section, all
 * sharing the one extent source given to the constructor.
 */
namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;

    [Export]
    internal class HeightLimitedSourceFactory : IViewResolver
    {
        private readonly IExtentSource extentSource;

        public HeightLimitedSourceFactory(IExtentSource extentSource)
        {
            this.extentSource = extentSource;
        }

        public IViewport Resolve(ISectionItem section)
        {
            return new HeightLimitedSource(section, this.extentSource);
        }
    }
}
