namespace LineArrayPlugin
{
    /// <summary>
    /// An object of a source's engine state (a placed box, the coefficient set of an element), as
    /// the state lists them by kind (PathState.mvkb&lt;T&gt;).
    /// </summary>
    internal abstract class euuh
    {
    }

    /// <summary>
    /// The filter coefficients assigned to an element of a source, an object of its engine
    /// state. The point-source engine takes no coefficient sets, so its states hold none.
    /// </summary>
    internal class ElementCoefficients : euuh
    {
    }

    /// <summary>
    /// One box of a source as its geometry places it: the box of the definition it is (Box, by
    /// name), where it sits from the source's origin in the source's own frame (metres: Forward
    /// along the source's aim, Left of it, Up from it) and how far its aim is tilted up from the
    /// source's (Tilt, degrees).
    /// </summary>
    internal class BoxPlacement : euuh
    {
        public BoxPlacement(string box, double forward, double left, double up, double tilt)
        {
            Box = box;
            Forward = forward;
            Left = left;
            Up = up;
            Tilt = tilt;
        }

        public string Box { get; }

        public double Forward { get; }

        public double Left { get; }

        public double Up { get; }

        public double Tilt { get; }
    }
}
