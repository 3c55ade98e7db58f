/*
 * Holds the target points of the latest calculation, raising Started through the GUI framework
 * whenever a new list is set and Finished whenever a level is set. Any state change away from
 * Valid replaces the items with an empty list. That replacement also raises Started, so listeners
 * see an empty result while a calculation is reset or has failed.
 */
using Geometry;
using S4.ObjectModel.Interfaces;
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// Holds the calculated target points and informs about new results.
    /// </summary>
    internal class LevelSpectraDataObject : DataObject2, IItemWorker, IDataSource
    {
        private readonly GuiFramework guiFramework;
        private IList<IDeviceInfo> items = new List<IDeviceInfo>();

        public event Action Finished;

        public LevelSpectraDataObject(GuiFramework guiFramework) : base(default(DataObjectType))
        {
            this.guiFramework = guiFramework;
            StateChanged += OnStateChanged;
        }

        private void OnStateChanged(object sender, EventArgs e)
        {
            // Any state other than Valid empties the items, and SetItems then raises Started, so
            // subscribers can read an empty list as no result.
            if (State != DataObjectState.Valid)
            {
                SetItems(new List<IDeviceInfo>());
            }
        }

        public void SetItems(IList<IDeviceInfo> items)
        {
            this.items = items;
            guiFramework.Invoke(RaiseStarted);
        }

        public IList<IDeviceInfo> Items
        {
            get
            {
                return items;
            }
        }

        public event Action Started;

        public void ResetResults()
        {
            // Being recomputed: the state change empties the items.
            xerg();
        }

        void IItemWorker.NotifyUpdated()
        {
            NotifyUpdated();
        }

        public void ResetAlwaysOnResults()
        {
            // Failed: the state change empties the items.
            xeri();
        }

        /// <summary>
        /// Stores the level and raises Finished through the GUI framework; the return value is
        /// false in every case.
        /// </summary>
        public bool SetLevel(float level)
        {
            CurrentLevel = level;
            guiFramework.Invoke(RaiseFinished);
            return false;
        }

        public float CurrentLevel { get; private set; }

        private void RaiseStarted()
        {
            EventHelper.Raise(Started);
        }

        private void RaiseFinished()
        {
            EventHelper.Raise(Finished);
        }
    }
}
