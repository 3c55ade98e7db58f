/*
 * Exposes a named image together with a set of string tags and its ImageFormat.
 */
namespace SpeakerBundles
{
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.Drawing;

    public interface IImageResource
    {
        string Name { get; }


        Image Image { get; }


        IEnumerable<string> Tags { get; }


        ImageFormat Format { get; }
    }
}
