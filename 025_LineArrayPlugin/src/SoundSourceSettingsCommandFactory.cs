/*
 * Exported IApplierFactory that creates a new SoundSourcePositionSetter for each sound source and
 * snapping zone it is given.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export(typeof(IApplierFactory))]
    internal class SoundSourceSettingsCommandFactory : IApplierFactory
    {
        public IApplier2 Create(ISectionItem soundSource, CompositeSnapper zone)
        {
            return new SoundSourcePositionSetter(soundSource, zone);
        }
    }
}
