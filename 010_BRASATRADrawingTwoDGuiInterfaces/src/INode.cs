/*
 * A simpler tree node with visibility, lock state, name, label and nested Children.
 * IItemCollectionHolder exposes a collection of these nodes and is what
 * IInputHandler.TryGetPending returns.
 */
using System.Collections.Generic;
using BRASATRA.Core;
using BRASATRA.Geometry;

namespace BRASATRA.Drawing.TwoD.GuiInterfaces
{
    public interface INode
    {
        Element Owner { get; }
        bool IsVisible { get; }
        bool IsLocked { get; }
        string Name { get; }
        string Label { get; }
        ICollection<INode> Children { get; }
    }

    public interface IItemCollectionHolder
    {
        ICollection<INode> Items { get; }
    }
}
