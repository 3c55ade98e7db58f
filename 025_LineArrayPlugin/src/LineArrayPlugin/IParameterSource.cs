using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// The sound source a LineArrayModel drives (a LinearArraySource): its description (Info) and
    /// key (its box type's), its origin (Settings) and horizontal angle (Offset, radians), the box positions relative
    /// to the origin (Positions), the height between stacked boxes (Maximum), the delay added to
    /// every box's (Minimum, seconds), the number of splay boxes behind each box (GetIndices) and their delays in seconds
    /// (SetValues, one per splay box). PropertyChanged and Updated2 tell the model of changes.
    /// </summary>
    internal interface IParameterSource
    {
        ISystemInfo Info { get; }

        string Key { get; }

        AxisVectors Mode { get; }

        Vector32 Settings { get; set; }

        double Offset { get; set; }

        List<Point3D> Positions { get; set; }

        double Minimum { get; }

        double Maximum { get; }

        List<int> GetIndices();

        void SetValues(List<double> delays);

        event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        event Action<object, ProjectChangeArgs> Updated2;
    }
}
