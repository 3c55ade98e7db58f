/*
 * Wraps each section in a HeightLimitMonitor that shares the single measurer given at
 * construction.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class SpatialPlacementFactory : IPreparer
    {
        public SpatialPlacementFactory(IMeasurer2 value) { measurer = value; }
        public IButtonState Prepare(ISectionItem section) { return new HeightLimitMonitor(section, measurer); }
        private readonly IMeasurer2 measurer;
    }
}
