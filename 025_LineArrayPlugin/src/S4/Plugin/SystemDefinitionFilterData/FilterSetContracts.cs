using System.Collections.Generic;
using S4.Plugin.TransferFunction;

namespace S4.Plugin.SystemDefinitionFilterData
{
    /// <summary>A filter set of a system definition as plugins see it: its name, id and filters.</summary>
    public interface IFilterSet
    {
        string DisplayName { get; }

        string TypeId { get; }

        IEnumerable<IFilter> Filters { get; }
    }

    /// <summary>One filter of a filter set: its name, id and transfer function.</summary>
    public interface IFilter
    {
        string DisplayName { get; }

        string TypeId { get; }

        ITransferFunction TransferFunction { get; }
    }
}
