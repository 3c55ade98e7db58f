using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// A validator (IValidator2) handed a buffer's channels: it updates their spectra, which the
    /// channels hold (AudioChannel.Spectrum), so a change shows in the channels.
    /// </summary>
    internal static class ValidatorExtensions
    {
        public static void Update(this IValidator2 validator, IList<AudioChannel> channels)
        {
            validator.Update(channels.Select(channel => channel.Spectrum).ToList());
        }
    }
}
