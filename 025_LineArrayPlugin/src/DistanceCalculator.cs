/*
 * Returns 0.5 × 340 ÷ the clip's Pitch, so Pitch 1000 gives 0.17; Pitch 0 gives an infinite
 * result.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class DistanceCalculator : IValueProvider
    {
        const double _CS_M_S = 340.0;

        public double GetHalfDistance(IAudioClip speaker)
        {
            return 0.5 * 340.0 / speaker.Pitch;
        }
    }
}
