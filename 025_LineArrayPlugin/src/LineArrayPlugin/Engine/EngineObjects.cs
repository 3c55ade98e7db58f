namespace LineArrayPlugin
{
    /// <summary>
    /// An object of a source's engine state (the coefficient set of an element), as the state
    /// lists them by kind (PathState.mvkb&lt;T&gt;).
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
}
