using LineArrayPlugin;
/// <summary>
/// A splayable line array as the beam steering sees it (SystemAdapter presents a plugin's
/// system so): its first boxes, its placement, the axis it turns about, and its tilt handling.
/// </summary>
internal interface ISystemView
{
    System.Collections.Generic.IList<IBoxView> Boxes { get; }

    DefaultSolver Transform { get; }

    Point3D RotationAxis { get; }

    void Rotate(double angle);

    void RefreshSystem();

    TiltHandling Tilt { get; }
}

/// <summary>A group of receivers to pick from (an audience zone and its lines).</summary>
internal interface IReceiverGroup
{
    string Label { get; }

    System.Collections.Generic.IEnumerable<IReceiverItem> Items { get; }
}
