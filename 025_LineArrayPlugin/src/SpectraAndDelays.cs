/*
 * Pairs a spectra data object with a weight list of source input delays. The constructor throws
 * ArgumentNullException for either null, and the properties are set only there, so both are
 * non-null once an instance exists.
 */
using BRASATRA.Drawing.Themes.Interfaces;
using S4.ObjectModel;
using System;

namespace LineArrayPlugin
{
    internal class SpectraAndDelays
    {
        public SpectraAndDelays(
            ChannelInfo2 spectraDataObject,
            WeightList soundSourceInputDelaysDataObject
        )
        {
            if (spectraDataObject is null)
            {
                throw new ArgumentNullException(nameof(spectraDataObject));
            }
            if (soundSourceInputDelaysDataObject is null)
            {
                throw new ArgumentNullException(nameof(soundSourceInputDelaysDataObject));
            }

            SpectraDataObject = spectraDataObject;
            SoundSourceDelays = soundSourceInputDelaysDataObject;
        }

        public ChannelInfo2 SpectraDataObject { get; private set; }

        public WeightList SoundSourceDelays { get; private set; }
    }
}
