using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// A visual of the 2-D views as a child of its scene (also named ElementVisu): qvgd is the
    /// placement that puts it in its parent's coordinates (also named Transform); Frame is its
    /// identity, by which a view removes it.
    /// </summary>
    internal interface ChildItem
    {
        ParentPosition qvgd { get; }

        ParentPosition Transform { get; }

        FrameInfo Frame { get; }
    }

    /// <summary>
    /// A line-drawn part of an overlay (a path of points with colour, width and line ends).
    /// </summary>
    internal interface IShape
    {
    }

    /// <summary>
    /// An image of an overlay (a warning or status symbol).
    /// </summary>
    internal interface IWarningElement
    {
    }
}

namespace LineArrayPlugin
{
    /// <summary>
    /// An editor node of the side view (a handle tracker, a coverage layer, a venue node) as the
    /// view's layer takes it: an item mirror that the view disposes when it drops it.
    /// </summary>
    internal interface IHandlerBase : IItemMirror
    {
    }
}
