using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace LineArrayPlugin
{
    /// <summary>
    /// One filter of a FilterCache (a band of 003's filter bank) by the names the source-level
    /// code copies: IsActive, FilterType (the band's kind), Frequency, Gain, Quality, Slope, Order
    /// and Characteristic (the response shape).
    /// </summary>
    internal interface FilterItem
    {
        bool IsActive { get; set; }

        /// <summary>The band's kind; a band's kind is fixed, so only the same kind can be set.</summary>
        global::FilterType FilterType { get; set; }

        double Frequency { get; set; }

        double Gain { get; set; }

        double Quality { get; set; }

        /// <summary>The index of the selected slope in the band's slope list.</summary>
        int Slope { get; set; }

        /// <summary>The filter's order: the bank keeps order n as slope index n - 1.</summary>
        int Order { get; set; }

        /// <summary>The response shape; the bank's bands are Butterworth, so only that can be set.</summary>
        FilterShape Characteristic { get; set; }
    }

    /// <summary>
    /// A band of the filter bank as the source-level reports and warnings read it: high- and
    /// low-pass bands are Threshold filters and shelves Shelf filters (their level is the selected
    /// slope, Thresholds/ThresholdIndex), peaks Optimized filters (their level is Gain); Stretch is
    /// the band's Q. PropertyChanged passes on the band's changes, its Offset as "Gain".
    /// </summary>
    internal class FilterParameters : FilterItem, INotifyPropertyChanged
    {
        private readonly IFilterBandSettings band;
        private bool suppressWarning;

        public FilterParameters(IFilterBandSettings band)
        {
            Guard.NotNull(band, "band");
            this.band = band;
            band.PropertyChanged += OnBandChanged;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The band this filter stands for.</summary>
        public IFilterBandSettings Band => band;

        public LineArrayPlugin.FilterType Type
        {
            get
            {
                switch (band.Kind)
                {
                    case global::FilterType.HighPass:
                    case global::FilterType.LowPass:
                        return LineArrayPlugin.FilterType.Threshold;
                    case global::FilterType.LowShelf:
                    case global::FilterType.HighShelf:
                        return LineArrayPlugin.FilterType.Shelf;
                    default:
                        return LineArrayPlugin.FilterType.Optimized;
                }
            }
        }

        /// <summary>True for the kinds that have a gain (peaks and shelves).</summary>
        public bool HasGain => band.Kind != global::FilterType.HighPass && band.Kind != global::FilterType.LowPass && band.Kind != global::FilterType.AllPass;

        /// <summary>Set when the user has dismissed this filter's warning.</summary>
        public bool SuppressWarning
        {
            get { return suppressWarning; }
            set
            {
                if (suppressWarning == value) return;
                suppressWarning = value;
                Raise("SuppressWarning");
            }
        }

        /// <summary>
        /// True while the band's slope takes effect: a high- or low-pass band that is not bypassed
        /// (the filter warning reads the selected slope only then).
        /// </summary>
        public bool Bypass => Type == LineArrayPlugin.FilterType.Threshold && !band.Bypass;

        public IEnumerable<double> SlopeList => band.SlopeList;

        public int SelectedSlopeIndex
        {
            get { return band.SelectedSlopeIndex; }
            set { band.SelectedSlopeIndex = value; }
        }

        public IEnumerable<double> Thresholds => band.SlopeList;

        public int ThresholdIndex => band.SelectedSlopeIndex;

        public double Stretch => band.QFactor;

        public bool IsActive
        {
            get { return band.Active; }
            set { band.Active = value; }
        }

        public global::FilterType FilterType
        {
            get { return band.Kind; }
            set
            {
                if (value != band.Kind)
                {
                    throw new InvalidOperationException("A " + band.Kind + " band cannot become a " + value + " band.");
                }
            }
        }

        public FilterShape Characteristic
        {
            get { return FilterShape.Butterworth; }
            set
            {
                if (value != FilterShape.Butterworth)
                {
                    throw new InvalidOperationException("The filter bank's bands are Butterworth, not " + value + ".");
                }
            }
        }

        public double Frequency
        {
            get { return band.Frequency; }
            set { band.Frequency = value; }
        }

        public double Gain
        {
            get { return band.Offset; }
            set { band.Offset = value; }
        }

        public double Quality
        {
            get { return band.QFactor; }
            set { band.QFactor = value; }
        }

        public int Slope
        {
            get { return band.SelectedSlopeIndex; }
            set { band.SelectedSlopeIndex = value; }
        }

        public int Order
        {
            get { return band.SelectedSlopeIndex + 1; }
            set { band.SelectedSlopeIndex = value - 1; }
        }

        private void OnBandChanged(object sender, PropertyChangedEventArgs e)
        {
            Raise(e.PropertyName == "Offset" ? "Gain" : e.PropertyName);
        }

        private void Raise(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
