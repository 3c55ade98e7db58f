/*
 * Holds one area-selection setup and saves or loads it under dotted keys below a caller-given
 * prefix. The setup is a box range, a selection strategy, a tilt-angle mode, two expanded flags
 * for UI sections and a list of selected area ids. SaveSelection and LoadSelection write and read
 * the same set of keys, and SaveTo and LoadFrom only forward to them. Enums are stored as small
 * integers. The area list is stored as one indexed key per entry, so a load rebuilds it by probing
 * indices from zero.
 */
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    internal class AreaSelectionState : ObjectBase
    {
        private List<ulong> selectedAreas;
        private int firstBox;
        private int lastBox;
        private bool active;
        private Geometry.SelectionStrategy strategy;
        private TiltAngleMode tiltMode;
        private bool strategySectionExpanded;
        private bool targetAreasSectionExpanded;

        public AreaSelectionState()
        {
            // The constructor sets an empty list, Zero tilt, currentAngleLimits and Active;
            // firstBox and lastBox stay 0 until they are set or loaded.
            selectedAreas = new List<ulong>();
            TiltMode = TiltAngleMode.Zero;
            Strategy = Geometry.SelectionStrategy.currentAngleLimits;
            Active = true;
        }

        internal int FirstBox
        {
            get { return firstBox; }
            set { firstBox = value; }
        }

        internal int LastBox
        {
            get { return lastBox; }
            set { lastBox = value; }
        }

        internal bool Active
        {
            get { return active; }
            set { active = value; }
        }

        internal Geometry.SelectionStrategy Strategy
        {
            get { return strategy; }
            set { strategy = value; }
        }

        internal TiltAngleMode TiltMode
        {
            get { return tiltMode; }
            set { tiltMode = value; }
        }

        internal bool StrategySectionExpanded
        {
            get { return strategySectionExpanded; }
            set { strategySectionExpanded = value; }
        }

        internal bool TargetAreasSectionExpanded
        {
            get { return targetAreasSectionExpanded; }
            set { targetAreasSectionExpanded = value; }
        }

        internal List<ulong> SelectedAreas
        {
            get { return selectedAreas; }
            // The setter copies the given list, so later changes to the caller's list don't reach
            // this object, while the getter hands out the live list itself; a null value throws
            // ArgumentNullException from the List constructor.
            set { selectedAreas = new List<ulong>(value); }
        }

        public void SaveSelection(DataStore store, string prefix)
        {
            store.Write(prefix + ".FirstBox", FirstBox);
            store.Write(prefix + ".LastBox", LastBox);
            // Strategy is stored as 0, 1 or 2; a value outside these three cases writes no
            // .Strategy key, so a later load falls back to 0.
            switch (Strategy)
            {
                case Geometry.SelectionStrategy.currentAngleLimits:
                    store.Write(prefix + ".Strategy", 0);
                    break;
                case Geometry.SelectionStrategy.tiltAngleKept:
                    store.Write(prefix + ".Strategy", 1);
                    break;
                case Geometry.SelectionStrategy.userDefinedLimits:
                    store.Write(prefix + ".Strategy", 2);
                    break;
            }
            // The tilt mode is written as its enum integer (Zero 0, Keep 1, Free 2), which is the
            // same mapping LoadSelection reads back.
            store.Write(prefix + ".KeepArrayTiltAngle", (int) TiltMode);
            store.Write(prefix + ".StrategySectionExpanded", StrategySectionExpanded);
            store.Write(prefix + ".TargetAreasSectionExpanded", TargetAreasSectionExpanded);
            for (var i = 0; i < selectedAreas.Count; i++)
            {
                // Each id is cast to long for storage and cast back to ulong on load.
                store.Write(prefix + ".SelectedAreas[" + i + "]", (long) selectedAreas[i]);
            }
        }

        public void SaveTo(DataStore store, string prefix)
        {
            SaveSelection(store, prefix);
        }

        public void LoadFrom(DataStore store, string prefix)
        {
            LoadSelection(store, prefix);
        }

        public void LoadSelection(DataStore store, string prefix)
        {
            // Missing keys give FirstBox 0 and LastBox -1.
            FirstBox = store.Read(prefix + ".FirstBox", 0);
            LastBox = store.Read(prefix + ".LastBox", -1);
            var num = store.Read(prefix + ".Strategy", 0);
            // A stored number other than 0, 1 or 2 leaves the current Strategy unchanged; the tilt
            // switch below behaves the same way.
            switch (num)
            {
                case 0:
                    Strategy = Geometry.SelectionStrategy.currentAngleLimits;
                    break;
                case 1:
                    Strategy = Geometry.SelectionStrategy.tiltAngleKept;
                    break;
                case 2:
                    Strategy = Geometry.SelectionStrategy.userDefinedLimits;
                    break;
            }
            num = store.Read(prefix + ".KeepArrayTiltAngle", 0);
            switch (num)
            {
                case 0:
                    TiltMode = TiltAngleMode.Zero;
                    break;
                case 1:
                    TiltMode = TiltAngleMode.Keep;
                    break;
                case 2:
                    TiltMode = TiltAngleMode.Free;
                    break;
            }
            StrategySectionExpanded = store.Read(prefix + ".StrategySectionExpanded", false);
            TargetAreasSectionExpanded = store.Read(prefix + ".TargetAreasSectionExpanded", false);
            selectedAreas = new List<ulong>();
            // Indices are read from 0 upward until the first missing key, so with entries 0, 1 and
            // 3 only the first two are loaded.
            for (var i = 0; store.Contains(prefix + ".SelectedAreas[" + i + "]"); i++)
            {
                selectedAreas.Add((ulong) store.Read(prefix + ".SelectedAreas[" + i + "]", 0L));
            }
        }

        internal enum TiltAngleMode
        {
            Zero,
            Keep,
            Free
        }
    }
}
