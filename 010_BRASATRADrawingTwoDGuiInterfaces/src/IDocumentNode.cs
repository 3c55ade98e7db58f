/*
 * Describes one node of the document tree as passed to IDocumentModel.SetItems: its owning
 * Element, level, transform and path, four anchor settings, and collections of branch, relay,
 * chain, list, layer and image items. Nodes nest through Children, and lifecycle and child changes
 * are reported by events that pass the node itself.
 */
using System;
using System.Collections.Generic;
using BRASATRA.Core;
using BRASATRA.Geometry;

namespace BRASATRA.Drawing.TwoD.GuiInterfaces
{
    public interface IDocumentNode
    {
        Element Owner { get; }
        int Level { get; }
        bool IsExpanded { get; }
        ToggleState Kind { get; }
        Transform2D Transform { get; }
        PathData Path { get; }
        AnchorKind StartAnchor { get; }
        AnchorKind EndAnchor { get; }
        AnchorKind ControlAnchor { get; }
        AnchorKind PivotAnchor { get; }
        bool IsSelected { get; }
        ICollection<IBranchNode> Branches { get; }
        ICollection<IRelayNode> Relays { get; }
        ICollection<IChainNode> ChainNodes { get; }
        ICollection<IReadOnlyListNode> ListNodes { get; }
        ICollection<ILayerItem> Layers { get; }
        ICollection<IImageItem> Images { get; }
        bool IsLinked { get; }
        ICollection<IDocumentNode> Children { get; }
        event Action<IDocumentNode> Opened;
        event Action<IDocumentNode> Closed;
        event Action<IDocumentNode> Activated;
        event Action<IDocumentNode> Deactivated;
        event Action<IDocumentNode> Disposed;
        /// <summary>
        /// Both events pass the node and a collection of nodes, so a single raise can report
        /// several nodes at once.
        /// </summary>
        event Action<IDocumentNode, ICollection<IDocumentNode>> ChildAdded;
        event Action<IDocumentNode, ICollection<IDocumentNode>> ChildRemoved;
    }
}
