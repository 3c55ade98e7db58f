/*
 * Groups child views under one overlay node and keeps a projection binding built from the solver,
 * the extent source and the node's Transform. Each linked view goes into two sets: one is exposed
 * as Children and the other is walked on disposal. Each link or unlink raises the matching
 * children notification with a one-item list.
 */
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    internal class ChildViewContainer : OverlayBase, IAttachableNode, IChildView, ChildItem, IDisposable
    {
        private readonly ProjectionBinding projection;
        private readonly HashSet<ChildItem> children = new HashSet<ChildItem>();
        private readonly HashSet<IChildView> childViews = new HashSet<IChildView>();

        public ChildViewContainer(DefaultSolver solver, IExtentSource extentSource)
        {
            projection = new ProjectionBinding(solver, extentSource, Transform);
        }

        public override ICollection<ChildItem> Children
        {
            get
            {
                return children;
            }
        }

        public void Dispose()
        {
            // The binding is released first, then every child view still linked is disposed.
            projection.Dispose();
            foreach (IChildView childView in childViews)
            {
                ((IDisposable)childView).Dispose();
            }
        }

        /// <summary>
        /// The view must also be a ChildItem, otherwise the cast throws before either set changes.
        /// </summary>
        public void Link(IChildView view)
        {
            children.Add((ChildItem)view);
            childViews.Add(view);
            OnChildrenAdded(new List<ChildItem> { (ChildItem)view });
        }

        public void Unlink(IChildView view)
        {
            children.Remove((ChildItem)view);
            childViews.Remove(view);
            OnChildrenRemoved(new List<ChildItem> { (ChildItem)view });
        }
    }
}
