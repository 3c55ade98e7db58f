/*
 * Runs the editing of one sound source section. It creates a tilted-plane writer and one child
 * branch at the layer index. It builds a drag tool for every row with the discrete builder and for
 * every view with the continuous builder. Each tool is added to the branch and recorded by its row
 * or view, so removal can retract and dispose exactly that tool. Section add and remove events
 * keep the tools matched to the rows and views after construction. When the section has a header,
 * one extra connector tool is added. Dispose unsubscribes, then disposes the branch, each tool and
 * the plane writer.
 */
using BRASATRA.Drawing.TwoD;
using BRASATRA.Drawing.TwoD.GuiInterfaces;
using S4.Geometry.TwoD;
using S4.GUI.Interfaces.GuiElementActions;
using S4.ObjectModel;
using S4.Utils.TwoD;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal class SoundSourceEditSession : IHandlerBase, IItemMirror, IDisposable
    {
        /// <summary>
        /// Surface and Key both return the same Context frame; the other explicit members forward
        /// Selection, Nodes and ChildAdded.
        /// </summary>
        FrameInfo IItemMirror.Surface => Context;

        FrameInfo IItemMirror.Key => Context;

        ParentPosition IItemMirror.ifsj => Selection;

        System.Collections.Generic.ICollection<IItemMirror> IItemMirror.ifsk => Nodes;

        event System.Action<IItemMirror> IItemMirror.qekf
        {
            add { ChildAdded += value; }
            remove { ChildAdded -= value; }
        }

        private readonly ISectionItem section;
        private readonly IBranch branch;
        private readonly IBranchBuilderFrom discreteHandleBuilder;
        private readonly IBranchBuilder continuousHandleBuilder;
        private readonly IDragTool connectorTool;
        private readonly IProjectionBinding tiltedPlane;

        /// <summary>
        /// Adding a row or view twice throws from Dictionary.Add. Removing one that was never added
        /// throws KeyNotFoundException from the indexer.
        /// </summary>
        private readonly Dictionary<IRowItem, IDragTool> rowTools = new Dictionary<IRowItem, IDragTool>();

        private readonly
        Dictionary<IViewport, IDragTool> viewTools = new Dictionary<IViewport, IDragTool>();

        public SoundSourceEditSession(ISectionItem soundSource, IChannelIndices layerInfo, IBranchFactory childEditFactory,
        IBranchBuilderFrom rotateElementDiscreteHandleFactory, IBranchBuilder rotateElementContinuouslyHandleFactory,
        IViewResolver soundSourceRotateConnectorFactory, IChannelWriterFactory tiltedPlaneFactory)
        {
            if (soundSource == null)
            {
                throw new ArgumentNullException("soundSource");
            }
            if (layerInfo == null)
            {
                throw new ArgumentNullException("layerInfo");
            }
            if (childEditFactory == null)
            {
                throw new ArgumentNullException("childEditFactory");
            }
            if (rotateElementDiscreteHandleFactory == null)
            {
                throw new ArgumentNullException("rotateElementDiscreteHandleFactory");
            }
            if (rotateElementContinuouslyHandleFactory == null)
            {
                throw new ArgumentNullException("rotateElementContinuouslyHandleFactory");
            }
            if (soundSourceRotateConnectorFactory == null)
            {
                throw new ArgumentNullException("soundSourceRotateConnectorFactory");
            }
            if (tiltedPlaneFactory == null)
            {
                throw new ArgumentNullException("tiltedPlaneFactory");
            }
            // The plane writer is created first because every tool built below receives it.
            this.tiltedPlane = tiltedPlaneFactory.CreateWriter(soundSource.Owner);
            this.section = soundSource;
            // Index01 sets both the branch layer here and Depth below.
            this.branch = childEditFactory.CreateBranch(soundSource.Owner, layerInfo.Index01);
            this.discreteHandleBuilder = rotateElementDiscreteHandleFactory;
            this.continuousHandleBuilder = rotateElementContinuouslyHandleFactory;

            this.Context = new FrameInfo();
            this.Depth = layerInfo.Index01;
            this.IsActive = true;
            // Nodes holds only the branch, so Nodes.First() in AddTools is that branch. Nodes must
            // therefore be set before the AddTools calls.
            this.Nodes = new IItemMirror[] { this.branch};
            this.Selection = new ParentPosition();
            this.Handles = new List<ITool>();

            // Tools for existing rows and views are built before the event subscriptions, so later
            // events cover only changes.
            this.AddTools(this.section.Rows);
            this.AddTools(this.section.Views);
            this.section.RowsAdded += this.AddTools;
            this.section.RowsRemoved += this.RemoveTools;
            this.section.ViewsAdded += this.AddTools;
            this.section.ViewsRemoved += this.RemoveTools;

            // Without a header the constructor stops here and connectorTool stays null, which
            // Dispose checks for.
            if (this.section.Header == null)
            {
                return;
            }
            IViewport connectorView = soundSourceRotateConnectorFactory.Resolve(soundSource);
            // this.branch.ifsj is the same object AddTools reaches through Nodes.First().
            this.connectorTool = this.continuousHandleBuilder.BuildBranch(connectorView, this.branch.ifsj, this.tiltedPlane);
            this.branch.Extend(this.connectorTool);
        }

        public FrameInfo Context { get; private set; }
        public int Depth { get; private set; }
        public bool IsActive { get; private set; }
        public ICollection<ITool> Handles { get; private set; }
        public ParentPosition Selection { get; private set; }
        public ICollection<IItemMirror> Nodes { get; private set; }
        public event Action<IItemMirror> ChildAdded;
        public event Action<IItemMirror> ChildRemoved;
        public event Action<IItemMirror> ChildUpdated;
        public event Action<IItemMirror> ChildSelected;
        public event Action<IItemMirror> ChildDeselected;
        public event Action<IItemMirror, ICollection<IItemMirror>> ChildrenReordered;
        public event Action<IItemMirror, ICollection<IItemMirror>> ChildrenChanged;
        /// <summary>
        /// Handlers are detached first so no section event rebuilds or removes tools during
        /// teardown.
        /// </summary>
        public void Dispose()
        {
            this.section.RowsAdded -= this.AddTools;
            this.section.RowsRemoved -= this.RemoveTools;
            this.section.ViewsAdded -= this.AddTools;
            this.section.ViewsRemoved -= this.RemoveTools;
            this.branch.Dispose();
            foreach (IDragTool rowTool in this.rowTools.Values)
            {
                rowTool.Dispose();
            }
            foreach (IDragTool viewTool in this.viewTools.Values)
            {
                viewTool.Dispose();
            }
            if (this.connectorTool != null)
            {
                this.connectorTool.Dispose();
            }
            this.tiltedPlane.Dispose();
        }

        private void AddTools(System.Collections.Generic.IEnumerable<IRowItem> rows)
        {
            foreach (IRowItem row in rows)
            {
                IDragTool tool = this.discreteHandleBuilder.BuildBranchFrom(
                row, this.Nodes.First().ifsj,
                       this.tiltedPlane);
                this.branch.Extend(tool);
                this.rowTools.Add(row, tool);
            }
        }

        private void AddTools(System.Collections.Generic.IEnumerable<IViewport> views)
        {
            foreach (IViewport view in views)
            {
                IDragTool tool = this.continuousHandleBuilder.BuildBranch(
                view, this.Nodes.First().ifsj,
                       this.tiltedPlane);
                this.branch.Extend(tool);
                this.viewTools.Add(view, tool);
            }
        }

        private void RemoveTools(System.Collections.Generic.IEnumerable<IRowItem> rows)
        {
            foreach (IRowItem row in rows)
            {
                // Each tool is retracted from the branch before disposal, then dropped from the
                // map.
                this.branch.Retract(this.rowTools[row]);
                this.rowTools[row].Dispose();
                this.rowTools.Remove(row);
            }
        }

        private void RemoveTools(System.Collections.Generic.IEnumerable<IViewport> views)
        {
            foreach (IViewport view in views)
            {
                this.branch.Retract(this.viewTools[view]);
                this.viewTools[view].Dispose();
                this.viewTools.Remove(view);
            }
        }
    }
}
