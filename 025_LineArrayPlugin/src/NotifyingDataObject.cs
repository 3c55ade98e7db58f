/*
 * Data object that exposes the resolution measurement and raises its property-changed notification
 * whenever the measurement's unit changes. The constructor points MeasurementChanged at
 * InvokePropertyChanged and then subscribes; the handler calls whatever MeasurementChanged
 * currently holds.
 */
using System;
using System.ComponentModel;
using S4.ObjectModel.Interfaces;
using S4.Utils;

namespace LineArrayPlugin
{
    internal class NotifyingDataObject : DataObject2, IChannelHolder
    {
        private readonly IMeasurement _mappingResolutionSettings;

        public NotifyingDataObject(IMeasurement mappingResolutionSettings) 
            : base(DataObjectType.PointVisualization)
        {
            // Set before subscribing, so the handler has a delegate from the start; if a caller
            // sets it to null, the next unit change throws NullReferenceException.
            MeasurementChanged = InvokePropertyChanged;
            _mappingResolutionSettings = mappingResolutionSettings;
            _mappingResolutionSettings.UnitChanged += OnMappingResolutionSettingsChanged;
        }

        #region Implementation of IChannelHolder

        public IMeasurement Measurement
        {
            get { return _mappingResolutionSettings; }
        }

        private void OnMappingResolutionSettingsChanged()
        {
            MeasurementChanged();
        }

        /// <summary>
        /// Public and settable: replacing it changes what a unit change triggers.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Action MeasurementChanged { get; set; }
        #endregion
    }
}
