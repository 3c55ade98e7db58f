using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// A 2-D visual that owns resources (event subscriptions) and is disposed with its view; it is
    /// a scene child (ElementVisu, ChildItem) too, so its placement can be read.
    /// </summary>
    internal interface ElementVisuBase : IDisposable, ChildItem
    {
    }
}
