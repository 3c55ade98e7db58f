using Geometry;

namespace ReportFactoryBase
{
    /// <summary>Makes the line array editor's filter panel.</summary>
    internal class FilterDefaults : IFilterControlFactory
    {
        public FilterControl Create() => new FilterControl();
    }
}
