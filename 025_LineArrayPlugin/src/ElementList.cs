/*
 * Holds the array's elements with one session per element, created by the scheduler, in a second
 * list kept at the same indexes. When grouping is on and the group size exceeds one, active
 * sessions are split into runs of that size whose first member leads and the rest merge into it;
 * otherwise every session is cleared. Changes are reported through ModeChanged with a mask: Right
 * for the group size, Left for the open state, None for changes to the element list.
 */
namespace LineArrayPlugin {
    using System;
    using System.Collections.Generic;
    using BRASATRA.Focus.Model.SoundSources.Linearray;
    using System.Linq;

    internal class ElementList : IOptionSet {
        /// <summary>
        /// Parallel to sessions: an element and its session share an index, which RemoveElementAt
        /// and InsertElement rely on.
        /// </summary>
        private readonly List<ArrayElement> elements = new List<ArrayElement>();
        private readonly List<IMergeableSession> sessions = new List<IMergeableSession>();
        private readonly System.Action updateSystem;
        private readonly IJobScheduler scheduler;
        private readonly UndoRedoHandler undoRedo;

        private bool isGrouped;
        private int groupSize;
        private IRequest speakerDef;
        private bool isOpen;

        public ElementList(System.Action updateSystem, bool isOpen, IRequest speakerDef, IJobScheduler scheduler, UndoRedoHandler undoRedo, IToggleState grouping) {
            if (speakerDef == null) {
                throw new System.Exception("Cannot initialized without valid speaker def.");
            }

            this.speakerDef = speakerDef;
            this.scheduler = scheduler;
            this.undoRedo = undoRedo;
            isGrouped = grouping.IsEnabled;
            this.updateSystem = updateSystem;
            // A disabled grouping toggle starts the list with groups of one, whatever its Level.
            groupSize = isGrouped ? grouping.Level : 1;
            this.isOpen = isOpen;
        }

        /// <summary>
        /// Count of speakers in the current system.
        /// </summary>
        public int ElementCount => elements.Count;

        /// <summary>
        /// MUltiple speakerss = 1 element
        /// </summary>
        public bool IsGrouped {
            get => isGrouped;
            set {
                if (isGrouped == value) {
                    return;
                }

                isGrouped = value;

                // Turning grouping off resets the size to one; turning it on keeps the current
                // size, so nothing merges until Count exceeds one.
                if (isGrouped == false && groupSize != 1) {
                    groupSize = 1;
                    this.OnModeChanged(ChannelMask.Right);
                }

                this.UpdateGrouping();
            }
        }

        public IList<ArrayElement> Elements => elements.AsReadOnly();

        bool IOptionSet.IsMirrored => IsOpen;

        event System.Action<ChannelMask> IOptionSet.ChannelsChanged
        {
            add { ModeChanged += value; }
            remove { ModeChanged -= value; }
        }

        /// <summary>
        /// Action to update the system.
        /// </summary>
        public System.Action UpdateSystem => updateSystem;

        public IRequest SpeakerDef => speakerDef;

        /// <summary>
        /// group by this many
        /// </summary>
        public int Count {
            get => groupSize;
            set {
                if (value == groupSize) {
                    return;
                }

                // There is no range check here: a size of zero or less fails the groupSize > 1
                // test in UpdateGrouping and clears all groups, so ApplyGrouping never takes a
                // modulo by zero.
                groupSize = value;
                this.UpdateGrouping();
                this.OnModeChanged(ChannelMask.Right);
                undoRedo.Commit();
            }
        }

        public IEnumerable<IElementState> ElementStates => sessions;

        IEnumerable<IElementState> IOptionSet.Elements => ElementStates;

        public IEnumerable<IElementState> tofk => ElementStates;

        public IEnumerable<IElementState> States => ElementStates;

        public bool IsOpen => isOpen;

        public event System.Action<ChannelMask> ModeChanged;

        public void RemoveElementAt(int index) {
            // An out-of-range index throws here before the session list is touched; the session is
            // unsubscribed and disposed before it leaves the list.
            elements.RemoveAt(index);
            sessions[index].PropertyChanged -= this.OnElementPropertyChanged;
            sessions[index].Dispose();
            sessions.RemoveAt(index);
            this.UpdateGrouping();
            this.OnModeChanged(ChannelMask.None);
        }

        public void AddElement(ArrayElement element) {
            elements.Add(element);
            sessions.Add(scheduler.Schedule(element, updateSystem, speakerDef));
            sessions.Last().PropertyChanged += this.OnElementPropertyChanged;
            this.UpdateGrouping();
            this.OnModeChanged(ChannelMask.None);
        }

        public void InsertElement(int index, ArrayElement element) {
            elements.Insert(index, element);
            sessions.Insert(index, scheduler.Schedule(element, updateSystem, speakerDef));
            sessions[index].PropertyChanged += this.OnElementPropertyChanged;
            this.UpdateGrouping();
            this.OnModeChanged(ChannelMask.None);
        }

        public void ClearElements() {
            // No regrouping is needed afterwards since no sessions remain.
            elements.Clear();

            foreach (var session in sessions) {
                session.PropertyChanged -= this.OnElementPropertyChanged;
                session.Dispose();
            }

            sessions.Clear();
            this.OnModeChanged(ChannelMask.None);
        }

        public void SetSpeakerDef(IRequest definition) {
            if (definition == null) {
                throw new System.Exception("SpeakerDef is null.");
            }

            speakerDef = definition;
        }

        /// <summary>
        /// The open state is what the option set reports as IsMirrored.
        /// </summary>
        public void SetMuted(bool open) {
            if (isOpen != open) {
                isOpen = open;
                this.OnModeChanged(ChannelMask.Left);
            }
        }

        private void UpdateGrouping() {
            if (isGrouped && groupSize > 1) {
                this.ApplyGrouping();

                return;
            }

            this.ClearGrouping();
        }

        private void ApplyGrouping() {
            var position = 0;
            IMergeableSession leader = null;

            // Position counts only active sessions, so inactive ones neither lead nor break a
            // group and keep their current state. With a size of 3 and sessions A, B, inactive C,
            // D, E: A leads, B and D merge into A, and E leads a new group.
            foreach (var session in sessions) {
                if (session.IsActive == false) {
                    continue;
                }

                // The first active session gets position 0 and becomes leader, so leader is set
                // before any Merge.
                if (position % groupSize == 0) {
                    session.Clear();
                    leader = session;
                } else {
                    session.Merge(leader);
                }

                position++;
            }
        }

        private void ClearGrouping() {
            foreach (var session in sessions) {
                session.Clear();
            }
        }

        private void OnElementPropertyChanged(ElementProperty property) {
            // Only Location reports regroup; other properties are ignored.
            if (property == ElementProperty.Location) {
                this.UpdateGrouping();
            }
        }

        private void OnModeChanged(ChannelMask mask) {
            System.Action<ChannelMask> handler = this.ModeChanged;

            if (handler != null) {
                handler(mask);
            }
        }
    }
}
