/*
 * Builds the filter-activity entries of a filter bank. Each entry is an ISubscription with an
 * IsActive flag and a Changed event that fires only when the flag flips. SubscriptionMerger ORs
 * several entries into one. BankFiltersEntryBuilder looks up one entry per band and merges them,
 * rebuilding when the bank's band list changes, while BankSettingsEntryFactory watches the bank's
 * own settings. Every entry caches its last state, recomputes on each notification, and on Dispose
 * unhooks its handlers and disposes the entries it owns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// Joins the filter-activity entries ActiveFilterProvider collects into one: it is active
    /// while any entry is, raises Changed when that flips, and disposes every entry with itself.
    /// </summary>
    internal class SubscriptionMerger : IMerger
    {
        public ISubscription Merge(IEnumerable<ISubscription> subscriptions)
        {
            // ToList fixes the set of parts once, so the constructor's Any and foreach do not
            // enumerate a lazy sequence twice.
            return new MergedSubscription(subscriptions.ToList());
        }

        private sealed class MergedSubscription : ISubscription
        {
            private readonly IList<ISubscription> parts;
            private bool isActive;

            public MergedSubscription(IList<ISubscription> parts)
            {
                this.parts = parts;
                // The first state is computed without raising Changed; an empty list gives false,
                // and it never changes.
                isActive = parts.Any(part => part.IsActive);
                foreach (ISubscription part in parts)
                {
                    // Any part's Changed triggers a full recheck over all parts.
                    part.Changed += OnPartChanged;
                }
            }

            public event Action Changed;

            public bool IsActive => isActive;

            public void Dispose()
            {
                // The merged entry owns its parts: each is unhooked first, then disposed.
                foreach (ISubscription part in parts)
                {
                    part.Changed -= OnPartChanged;
                    part.Dispose();
                }
            }

            private void OnPartChanged()
            {
                // The state is recomputed over all parts instead of trusting the one that fired.
                // With A active and B turning inactive, the OR stays true and no Changed is
                // raised.
                bool active = parts.Any(part => part.IsActive);
                if (active != isActive)
                {
                    isActive = active;
                    EventHelper.Raise(Changed);
                }
            }
        }
    }

    /// <summary>
    /// The entry of a filter bank's bands: active while any band's settings warrant the filter
    /// warning (one ActiveFilterMonitor a band, merged). A change of the bank's bands builds the
    /// band entries again.
    /// </summary>
    internal class BankFiltersEntryBuilder : IEntryBuilder
    {
        private readonly IEntryLookup filterEntries;
        private readonly IMerger merger;

        public BankFiltersEntryBuilder(IEntryLookup filterEntries, IMerger merger)
        {
            Guard.NotNull(filterEntries, "filterEntries");
            Guard.NotNull(merger, "merger");
            this.filterEntries = filterEntries;
            this.merger = merger;
        }

        public ISubscription BuildEntry(FilterBank filterBank)
        {
            return new BankFiltersEntry(filterBank, this);
        }

        private ISubscription BuildBandEntries(IEnumerable<FilterItem> filters)
        {
            // FindEntry runs once per filter, and ToList makes those lookups happen now, before
            // Merge.
            return merger.Merge(filters.Select(filterEntries.FindEntry).ToList());
        }

        private static IList<FilterItem> FiltersOf(FilterBank bank)
        {
            FilterCache cache = bank as FilterCache;
            // A FilterCache supplies its own filter list. Any other bank gets a FilterParameters
            // wrapped around each band, and the cast throws if a band is not an
            // IFilterBandSettings.
            return cache != null ? cache.Filters : bank.Bands.Select(band => (FilterItem)new FilterParameters((IFilterBandSettings)band)).ToList();
        }

        private sealed class BankFiltersEntry : ISubscription
        {
            private readonly FilterBank bank;
            private readonly BankFiltersEntryBuilder builder;
            private IList<IFilterBand2> bands;
            private ISubscription bandEntries;
            private bool isActive;

            public BankFiltersEntry(FilterBank bank, BankFiltersEntryBuilder builder)
            {
                this.bank = bank;
                this.builder = builder;
                // Build runs before the bank is subscribed, and the first state is copied without
                // raising Changed.
                Build();
                isActive = bandEntries.IsActive;
                bank.StructureChanged += OnStructureChanged;
            }

            public event Action Changed;

            public bool IsActive => isActive;

            public void Dispose()
            {
                bank.StructureChanged -= OnStructureChanged;
                // Unhooked before disposal, so the old merged entry can no longer reach Update.
                bandEntries.Changed -= Update;
                bandEntries.Dispose();
            }

            private void Build()
            {
                // A snapshot of the band list, compared in OnStructureChanged to decide whether a
                // rebuild is needed.
                bands = bank.Bands.ToList();
                bandEntries = builder.BuildBandEntries(FiltersOf(bank));
                bandEntries.Changed += Update;
            }

            private void OnStructureChanged()
            {
                // SequenceEqual checks order and element equality: the same bands in the same
                // order keep the entries, while a reorder, addition or removal rebuilds them.
                if (bands.SequenceEqual(bank.Bands))
                {
                    return;
                }
                bandEntries.Changed -= Update;
                bandEntries.Dispose();
                Build();
                // Update compares the new merged state with the cached one and raises Changed only
                // if the new band set flipped it.
                Update();
            }

            private void Update()
            {
                if (bandEntries.IsActive != isActive)
                {
                    isActive = bandEntries.IsActive;
                    EventHelper.Raise(Changed);
                }
            }
        }
    }

    /// <summary>
    /// The entry of a filter bank's own settings: active while the bank (not bypassed) changes
    /// the signal by its gain, delay or polarity.
    /// </summary>
    internal class BankSettingsEntryFactory : IEntryFactory
    {
        public ISubscription CreateEntry(FilterBank filterBank)
        {
            return new BankSettingsEntry(filterBank);
        }

        private sealed class BankSettingsEntry : ISubscription
        {
            private readonly FilterBank bank;
            private bool isActive;

            public BankSettingsEntry(FilterBank bank)
            {
                this.bank = bank;
                isActive = Evaluate();
                bank.PropertyChanged += OnBankChanged;
            }

            public event Action Changed;

            public bool IsActive => isActive;

            public void Dispose()
            {
                bank.PropertyChanged -= OnBankChanged;
            }

            private bool Evaluate()
            {
                // Bypass always gives inactive. Otherwise any non-neutral setting gives active:
                // gain 0, delay 0 and no inversion is inactive, while gain -3 alone is active.
                return !bank.GlobalBypass && (bank.GlobalGain.Value != 0 || bank.GlobalDelay != 0 || bank.InvertPolarity);
            }

            private void OnBankChanged(object sender, PropertyChangedEventArgs e)
            {
                // Every property change re-evaluates, but Changed fires only on a flip.
                bool active = Evaluate();
                if (active != isActive)
                {
                    isActive = active;
                    EventHelper.Raise(Changed);
                }
            }
        }
    }
}
