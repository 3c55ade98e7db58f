using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// A linear sub-array of a source as its presenters, reports and copy commands see it
    /// (SoundSourceSession implements it): the number of boxes (Index), their spacing (Pitch),
    /// the coverage angle (Gain), the horizontal angle (Offset), the stacking (IsMuted: centred; Stack: boxes stacked per position),
    /// the box positions, its names (its shown text, also nybg), and the event telling it was
    /// renamed. It is a section of the project (the copy commands take it as one).
    /// </summary>
    internal interface IAudioClip : ISectionItem
    {
        int Index { get; set; }

        double Pitch { get; set; }

        double Gain { get; set; }

        double Offset { get; set; }

        bool IsMuted { get; set; }

        int Stack { get; set; }

        Point3D Source { get; set; }

        List<Point3D> Samples { get; }

        List<double> Values { get; }

        double Duration { get; }

        string Name { get; }

        string nybg { get; set; }

        string Key2 { get; }

        /// <summary>The source the sub-array belongs to (its parameter source, a LinearArraySource).</summary>
        object xpxr { get; }

        event Action<string> Renamed;
    }
}
