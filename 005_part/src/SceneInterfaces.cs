using System;
using System.Collections.Generic;
using Vector2 = Point2D;

/// <summary>
/// An editable object of the scene: its id, placement, visibility, depth, children and the
/// components a pointer can hit. The events tell the registry what changed.
/// </summary>
public interface ISceneNode
{
    ObjectId ObjectId { get; }

    Bounds Bounds { get; }

    bool IsVisible { get; }

    int Depth { get; }

    IEnumerable<ISceneNode> Children { get; }

    IEnumerable<IEditSession> Components { get; }

    /// <summary>Raised when the placement changed.</summary>
    event Action<ISceneNode> Destroyed;

    /// <summary>Raised when the visibility changed.</summary>
    event Action<ISceneNode> Attached;

    /// <summary>Raised when the node was moved in the tree.</summary>
    event Action<ISceneNode> Activated;

    event Action<ISceneNode, ICollection<ISceneNode>> ChildrenAdded;

    event Action<ISceneNode, ICollection<ISceneNode>> ChildrenRemoved;
}

/// <summary>
/// A hittable component of a scene node: the shape that measures how far a point is from it.
/// </summary>
public interface IEditSession
{
    ObjectId NodeId { get; }

    ICoordinateMapper Shape { get; }
}

/// <summary>
/// Maps a point (in InputUnit) to its offset from a shape (in Layout units); a hit is an offset no
/// longer than Scale.
/// </summary>
public interface ICoordinateMapper
{
    Dimension InputUnit { get; }

    Dimension Layout { get; }

    double Scale { get; }

    Vector2 MapPoint(Vector2 point);
}

public interface IViewScale
{
    double ScaleX { get; }

    double ScaleY { get; }
}

/// <summary>
/// Tells when items enter and leave the selection.
/// </summary>
public interface ISelectionSource
{
    event Action<SelectableItem> SelectionStarted;

    event Action<SelectableItem> SelectionEnded;
}

/// <summary>
/// A document that holds a selection (Document).
/// </summary>
public interface ISelection
{
}

/// <summary>
/// The registry as the tools see it.
/// </summary>
internal interface ISceneEditor
{
    Tuple<ISceneNode, IEditSession> HitTest(SortedSet<int> depths, bool allDepths, Vector2 point);
}

/// <summary>
/// The tools a document switches between.
/// </summary>
internal interface IStateSet
{
    ToolBase DefaultState { get; }

    ToolBase SelectedState { get; }

    ScaledDragState CreateTool { get; }
}
