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

    /// <summary>The chains of joints the height presets set: each chain from its second box on.</summary>
    System.Collections.Generic.IList<IBoxView> Paths { get; }

    /// <summary>RefreshSystem, as the height presets call it.</summary>
    void Refresh();
}

/// <summary>A group of receivers to pick from (an audience zone and its lines).</summary>
internal interface IReceiverGroup
{
    string Label { get; }

    System.Collections.Generic.IEnumerable<ITargetReceiver> Items { get; }
}

/// <summary>A receiver line the beam steering may aim at: its name and its content id.</summary>
internal interface ITargetReceiver
{
    string Name { get; }

    ulong Id { get; }
}

/// <summary>
/// The beam steering dialog: the box labels (irkm), the chosen frame range from irkn up to irko,
/// the receiver groups (irkp) and the chosen receiver ids (irkq), whether the array keeps its
/// tilt (irkr; irks whether that can be changed), the selection strategy (irkt), whether a result
/// is shown (irku), the two sections' expanded state (irkv strategy, irkw target areas); trxv
/// asks for the calculation, trxw for closing; uqqi shows it (until closed), uqqj closes it.
/// </summary>
internal interface IBeamPresenterView
{
    System.Collections.Generic.List<string> irkm { get; set; }

    int irkn { get; set; }

    int irko { get; set; }

    System.Collections.Generic.List<IReceiverGroup> irkp { get; set; }

    System.Collections.Generic.List<ulong> irkq { get; set; }

    bool irkr { get; set; }

    bool irks { get; set; }

    Geometry.SelectionStrategy irkt { get; set; }

    bool irku { get; set; }

    bool irkv { get; set; }

    bool irkw { get; set; }

    event System.Action trxv;

    event System.Action trxw;

    void uqqj();

    void uqqi();
}
