using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// A node of a view's interactive scene tree (005's ISceneNode under 025's names): what the
    /// view's mouse handling walks. Its implementers each name their children, position, tools and
    /// events themselves; the views read the members below through this interface.
    /// </summary>
    public interface IItemMirror
    {
        /// <summary>The node's identity, by which a layer removes it (also named Key).</summary>
        FrameInfo Surface { get; }

        /// <summary>The node's identity (the same as Surface).</summary>
        FrameInfo Key { get; }

        /// <summary>Where the node sits in its parent.</summary>
        ParentPosition ifsj { get; }

        /// <summary>The node's child nodes.</summary>
        System.Collections.Generic.ICollection<IItemMirror> ifsk { get; }

        /// <summary>Raised after the node's placement changed.</summary>
        event Action<IItemMirror> qekf;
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
