using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// A rectangle of a view's model plane that can change (the visible or editable section): its
    /// lower-left and upper-right corners, and an event when they moved.
    /// </summary>
    internal interface IBoundingBox
    {
        Point2D Min { get; }

        Point2D Max { get; }

        event Action Changed;
    }
}
