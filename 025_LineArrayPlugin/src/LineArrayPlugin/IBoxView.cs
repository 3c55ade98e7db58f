using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// A box of a splayable system as the splay tools see it: its acoustic axis and centre, its
    /// place and aiming, the axis it turns about and the angles it may take, chained to the next
    /// box (null ends the chain).
    /// </summary>
    internal interface IBoxView
    {
        string Label { get; }

        bool HasSource { get; }

        Point3D AcousticAxis { get; }

        Point3D AcousticCenter { get; }

        Position3D Position { get; }

        Rotation2 Orientation { get; }

        Point3D RotationAxis { get; }

        IList<double> AllowedRotationAngles { get; }

        int RotationIndex { get; set; }

        IBoxView Next { get; }

        /// <summary>Label and Next under the names the beam steering reads.</summary>
        string nyyg { get; }

        IBoxView nyyf { get; }

        /// <summary>HasSource, Next, RotationIndex and AllowedRotationAngles under the names the path collection and the height presets read.</summary>
        bool IsEnabled { get; }

        IBoxView Child { get; }

        int SelectedIndex { get; set; }

        IList<double> Values { get; }
    }
}
