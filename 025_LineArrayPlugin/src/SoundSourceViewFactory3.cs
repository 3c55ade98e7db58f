/*
 * Exported binder that wraps each source and element pair in a new SoundSourceViewModel;
 * construction throws if the element is null.
 */
using System.ComponentModel.Composition;
using S4.Geometry.TwoDimensional;

namespace LineArrayPlugin
{
    [Export]
    internal class SoundSourceViewFactory3 : IBinder2
    {
        public IToggleViewport Bind(IAmountColor source, IActivatable3 element)
        {
            return new SoundSourceViewModel(source, element);
        }
    }
}
