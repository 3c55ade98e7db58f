/*
 * Pairs an input configuration with its list of filter definitions. It keeps references to the
 * objects passed in, so later changes to the list also appear through Filters.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
    internal class FilterCurveGroup
    {
        private readonly InputConfiguration input;
        private readonly IList<FilterDefinition> filters;

        internal FilterCurveGroup(InputConfiguration inputConfiguration, IList<FilterDefinition> filterDefinitions)
        {
            input = inputConfiguration;
            filters = filterDefinitions;
        }

        internal InputConfiguration Curve => input;

        internal IList<FilterDefinition> Filters => filters;
    }
}
