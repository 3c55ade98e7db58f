/*
 * Supplies the default option flags: Soloed, Muted and Locked are off, ten others are on, and
 * IsHidden keeps its field default of false. Each call returns a new FilterSettings object, so
 * callers may change it freely.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class DefaultSettingsFactory : IOptionsProvider
    {
        public IOptionsFlags GetOptions()
        {
            return new FilterSettings
            {
                IsSoloed = false,
                IsMuted = false,
                IsArmed = true,
                IsLocked = false,
                IsPinned = true,
                IsSnapEnabled = true,
                IsGridVisible = true,
                IsLabelShown = true,
                IsLinked = true,
                IsMirrored = true,
                IsInverted = true,
                IsSmoothed = true,
                IsAnimated = true
            };
        }
    }
}
