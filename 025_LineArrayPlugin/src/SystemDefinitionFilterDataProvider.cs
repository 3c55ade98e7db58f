/*
 * Builds a fixed list of filter sets from the system definition, once, during construction. A
 * filter set is left out when its Id is referenced by any filter parameter set in any version of
 * the definition. Each filter in a kept set gets a transfer function: the filter is extracted, the
 * result is converted, and then its frequencies and complex values are copied into two lists. The
 * nested classes are read-only holders that the interfaces expose.
 */
using S4.Core;
using S4.Plugin.SystemDefinitionFilterData;
using S4.Plugin.TransferFunction;
using System;
using System.Collections.Generic;
using System.Numerics;

namespace LineArrayPlugin
{
    class SystemDefinitionFilterDataProvider : ISystemDefinitionFilterData
    {
        private readonly SystemSpec system;
        private readonly TransferFunctionExtractor transferFunctionExtractor;
        private readonly SignalProcConverter signalConverter;
        /// <summary>
        /// Filled only by the constructor; FilterSets returns this same list.
        /// </summary>
        private readonly List<IFilterSet> filterSets = new List<IFilterSet>();

        public SystemDefinitionFilterDataProvider(SystemSpec genSystem, TransferFunctionExtractor extractTransferFunctionFromGenericFilterBank, SignalProcConverter signalProcS3ToS4Converter)
        {
            Guard.NotNull(genSystem, nameof(genSystem));
            Guard.NotNull(extractTransferFunctionFromGenericFilterBank, nameof(extractTransferFunctionFromGenericFilterBank));
            Guard.NotNull(signalProcS3ToS4Converter, nameof(signalProcS3ToS4Converter));

            system = genSystem;
            transferFunctionExtractor = extractTransferFunctionFromGenericFilterBank;
            signalConverter = signalProcS3ToS4Converter;

            // Must run last, because it reads system, transferFunctionExtractor and
            // signalConverter.
            CollectFilterSets();
        }

        public IEnumerable<IFilterSet> FilterSets
        {
            get { return filterSets; }
        }

        private void CollectFilterSets()
        {
            // All referenced ids are gathered first, before any filter set is checked. Contains is
            // a linear search, and duplicate ids in the list do no harm.
            List<string> usedFilterIds = CollectUsedFilterIds();

            for (int i = 0; i < system.Definition.Filters.Count; i++)
            {
                ActionRecord filterSet = system.Definition.Filters[i];
                // For example, if the versions reference "A" and "B" and the definition has sets
                // "A" and "C", only "C" is kept.
                if (!usedFilterIds.Contains(filterSet.Id))
                {
                    FilterSetData newFilterSet = new FilterSetData(filterSet.Name, filterSet.Id);
                    // The bound is read through system.Definition.Filters[i], which is the same
                    // set as filterSet.
                    for (int j = 0; j < system.Definition.Filters[i].Filters.Count; j++)
                    {
                        ActionItem filter = filterSet.Filters[j];
                        newFilterSet.AddFilter(new FilterData(filter.Name, filter.Id, CreateTransferFunction(filter.Filter)));
                    }
                    filterSets.Add(newFilterSet);
                }
            }
        }

        private List<string> CollectUsedFilterIds()
        {
            List<string> usedFilterIds = new List<string>();
            for (int i = 0; i < system.Definition.Versions.Count; i++)
            {
                // Ids from every version go into one flat list, so an id used by any version
                // excludes its set.
                usedFilterIds.AddRange(CollectUsedFilterIds(system.Definition.Versions[i]));
            }
            return usedFilterIds;
        }

        private List<string> CollectUsedFilterIds(EaseEntry systemFilterSet)
        {
            List<string> usedFilterIds = new List<string>();
            // Declared once outside the loops and passed by ref: each key adds whatever
            // GetFilterId leaves in filterId, so the list gets one entry per key.
            string filterId = null;
            for (int i = 0; i < systemFilterSet.SincsAndSwitchCases.Count; i++)
            {
                ActionGroup sincAndSwitchCases = systemFilterSet.SincsAndSwitchCases[i];
                for (int j = 0; j < sincAndSwitchCases.FilterParamSets.Count; j++)
                {
                    ActionBinding filterSet = sincAndSwitchCases.FilterParamSets[j];
                    foreach(string filterKey in filterSet.GetKeys())
                    {
                        filterSet.GetFilterId(filterKey, ref filterId);
                        usedFilterIds.Add(filterId);
                    }
                }
            }
            return usedFilterIds;
        }

        private ITransferFunction CreateTransferFunction(FilterState filter)
        {
            // Extraction feeds straight into conversion; only the converted result is read.
            PathNode transferFunctionValues = signalConverter.Convert(transferFunctionExtractor.Extract(filter));
            List<double> frequencies = new List<double>();
            List<Complex> complexValues = new List<Complex>();
            // Frequency i and value i are read at the same index, so the two lists stay paired one
            // to one.
            for (int i=0; i < transferFunctionValues.FrequenciesInHz.Count; i++)
            {
                frequencies.Add(transferFunctionValues.FrequenciesInHz[i]);
                complexValues.Add(transferFunctionValues[i]);
            }

            return new TransferFunctionData(frequencies, complexValues);
        }

        /// <summary>
        /// Keeps the lists it is given and exposes them read-only through IReadOnlyList.
        /// </summary>
        private class TransferFunctionData : ITransferFunction
        {
            private readonly IReadOnlyList<double> frequencies;
            private readonly IReadOnlyList<Complex> values;

            public TransferFunctionData(List<double> frequencies, List<Complex> values)
            {
                this.frequencies = frequencies;
                this.values = values;
            }

            public IReadOnlyList<double> Frequencies
            {
                get { return frequencies; }
            }

            public IReadOnlyList<Complex> Values
            {
                get { return values; }
            }
        }

        /// <summary>
        /// Filters keep the order in which AddFilter receives them.
        /// </summary>
        private class FilterSetData : IFilterSet
        {
            private readonly string displayName;
            private readonly string typeId;
            private readonly List<IFilter> filters = new List<IFilter>();

            public FilterSetData(string name, string typeId)
            {
                displayName = name;
                this.typeId = typeId;
            }

            public string DisplayName
            {
                get { return displayName; }
            }

            public string TypeId
            {
                get { return typeId; }
            }

            public IEnumerable<IFilter> Filters
            {
                get { return filters; }
            }

            public void AddFilter(IFilter filter)
            {
                filters.Add(filter);
            }
        }

        /// <summary>
        /// Name, id and transfer function are fixed at construction.
        /// </summary>
        private class FilterData : IFilter
        {
            private readonly string displayName;
            private readonly string typeId;
            private readonly ITransferFunction transferFunction;

            public FilterData(string name, string typeId, ITransferFunction transferFunction)
            {
                displayName = name;
                this.typeId = typeId;
                this.transferFunction = transferFunction;
            }

            public string DisplayName
            {
                get { return displayName; }
            }

            public string TypeId
            {
                get { return typeId; }
            }

            public ITransferFunction TransferFunction
            {
                get { return transferFunction; }
            }
        }
    }
}
