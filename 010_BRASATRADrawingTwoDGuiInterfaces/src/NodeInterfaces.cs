/*
 * Item interfaces referenced from IDocumentNode's collections, plus the factories that create
 * models and style resolvers. The chain, relay, branch and list nodes each have a method that
 * returns their own interface type, so each node can yield another node of its kind.
 * IResolverProvider hands out an IStyleResolver that turns an ILayerItem into a GeometryPath.
 */
using System.Collections.Generic;
using System.Drawing;
using BRASATRA.Core;
using BRASATRA.Geometry;

namespace BRASATRA.Drawing.TwoD.GuiInterfaces
{
    public interface IStateFactory
    {
        IDocumentModel CreateState();
    }

    public interface IImageItem
    {
        /// <summary>
        /// The type is System.Drawing.Image, so implementers depend on that library.
        /// </summary>
        Image Icon { get; }
        double Left { get; }
        double Top { get; }
        Point2D Anchor { get; }
        StyleKind Style { get; }
        double Opacity { get; }
    }

    public interface IChainNode
    {
        IChainNode Next();
        TargetShape Target { get; }
        IList<BrushInfo> Items { get; }
    }

    public interface IRelayNode
    {
        IRelayNode Relay();
        TargetShape Target { get; }
        BrushInfo Brush { get; }
    }

    public interface IBranchNode
    {
        IBranchNode Branch();
        TargetShape Target { get; }
        double Weight { get; }
        DirectionKind Alignment { get; }
        AlignmentKind Direction { get; }
        BrushInfo Brush { get; }
        BrushInfo Fill { get; }
    }

    /// <summary>
    /// Has the same shape as IReadOnlyListNode minus Brush, but Points is a mutable IList;
    /// IDocumentNode.ListNodes holds the read-only form.
    /// </summary>
    public interface IListNode
    {
        IListNode Next();
        IList<Point2D> Points { get; }
        double Weight { get; }
        DirectionKind Alignment { get; }
        AlignmentKind Direction { get; }
    }

    public interface IReadOnlyListNode
    {
        IReadOnlyListNode Next();
        IReadOnlyList<Point2D> Points { get; }
        double Weight { get; }
        DirectionKind Alignment { get; }
        AlignmentKind Direction { get; }
        BrushInfo Brush { get; }
    }

    public interface ILayerItem
    {
        string Label { get; }
        BrushInfo Brush { get; }
        ItemKind Kind { get; }
        bool IsVisible { get; }
        bool IsLocked { get; }
        Point2D Position { get; }
        double Weight { get; }
        StyleKind Style { get; }
        bool IsSelected { get; }
        int Level { get; }
        /// <summary>
        /// Returns an ILayerItem, so callers can get a copy without knowing the concrete type.
        /// </summary>
        ILayerItem Clone();
    }

    public interface IStyleResolver
    {
        GeometryPath Resolve(ILayerItem item);
    }

    public interface IResolverProvider
    {
        IStyleResolver GetResolver();
    }
}
