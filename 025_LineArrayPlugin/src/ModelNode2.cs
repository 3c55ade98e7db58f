/*
 * Presents one fixed root node through IItemMirror. The explicitly implemented members forward to
 * the public Metadata, Attributes, Children and Activated members, so Surface and Key hand out the
 * same FrameInfo object. Priority and tool are set once at construction: Depth returns the
 * priority, and Parents wraps the tool.
 */
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    internal class ModelNode2 : IItemMirror
    {
        FrameInfo IItemMirror.Surface => Metadata;

        FrameInfo IItemMirror.Key => Metadata;

        ParentPosition IItemMirror.ifsj => Attributes;

        System.Collections.Generic.ICollection<IItemMirror> IItemMirror.ifsk => Children;

        /// <summary>
        /// Handlers added through IItemMirror.qekf are stored on Activated, so both ways of
        /// subscribing share one invocation list.
        /// </summary>
        event System.Action<IItemMirror> IItemMirror.qekf
        {
            add { Activated += value; }
            remove { Activated -= value; }
        }

        private readonly ITool _tool;
        private readonly int _priority;

        public ModelNode2(int priority, ITool tool)
        {
            this._priority = priority;
            this._tool = tool;
        }

        /// <summary>
        /// Every instance returns the same static list, which starts empty, so an item added
        /// through one node shows up in all of them.
        /// </summary>
        public ICollection<IItemMirror> Children => _noneItems;

        public ParentPosition Attributes { get; } = new ParentPosition();

        /// <summary>
        /// A new one-element list is built on each read, so changes made to the returned collection
        /// are not kept.
        /// </summary>
        public ICollection<ITool>
            Parents => new List<ITool>
            {
                _tool
            };

        public bool IsRoot => true;

        public FrameInfo Metadata { get; } = new FrameInfo();

        public int Depth => _priority;

        public event Action<IItemMirror, ICollection<IItemMirror>> ChildAdded;
        public event Action<IItemMirror, ICollection<IItemMirror>> ChildRemoved;
        public event Action<IItemMirror> Activated;
        public event Action<IItemMirror> Deactivated;
        public event Action<IItemMirror> Disposed;
        public event Action<IItemMirror> Started;
        public event Action<IItemMirror> Stopped;

        private static readonly List<IItemMirror> _noneItems = new List<IItemMirror>();
    }
}
