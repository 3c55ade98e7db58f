using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// A node of a view's interactive scene tree (005's ISceneNode under 025's names): what the
    /// view's mouse handling walks. Its implementers each name their children, position, tools and
    /// events themselves; nothing in 025 reads them through this interface yet, so it declares no
    /// members.
    /// </summary>
    public interface IItemMirror
    {
    }

    /// <summary>
    /// A mouse tool or edit handle of a scene node (005's IEditSession under 025's names). Like
    /// IItemMirror, nothing in 025 calls its implementers through it yet.
    /// </summary>
    public interface ITool
    {
    }

    /// <summary>
    /// An item a view shows and follows: where it is, what it carries, and when it changed.
    /// </summary>
    internal interface IContentItem
    {
        Point2D Position { get; }

        /// <summary>The item's identity, by which views find the visual they made for it.</summary>
        FrameInfo Content { get; }

        object Data { get; }

        object Tag { get; }

        event Action Changed;
    }

    /// <summary>A text label of a visual (005's TextLabelBase).</summary>
    internal interface IChartLabel
    {
    }

    /// <summary>A filled polygon of a visual (005's FilledPolygonBase).</summary>
    internal interface Visu2
    {
    }

    /// <summary>A polygon with fill and outline of a visual (005's StyledPolygonBase).</summary>
    internal interface IBorderShape
    {
    }

    /// <summary>A polygon filled with a colour per corner (005's ColoredPolygonBase).</summary>
    internal interface IShapePath
    {
    }
}
