/*
 * Fills a flags control with the values available under the currently selected flags, and passes
 * the values the user picks in it on to the property search as its matching values. On each flag
 * change it builds a query object with one condition per selected flag, runs it on the local
 * server and hands the result to the view. Server failures are caught and recorded in the shared
 * server state, after which no more queries are run.
 */
namespace App.Listing
{

    using System;
    using System.Linq;
    using Shared;
    
    
    public class FlagsViewModel : IFlagsViewModel
    {
        private readonly IFlagSet flagSet;
        private readonly IServerState serverState;
        private readonly IPropertySearch propertySearch;
        private readonly IQueryObjectFactory queryObjectFactory;
        private readonly ILocalServer localServer;
        private readonly FlagsControl view;

        public FlagsViewModel(FlagsControl view, IQueryObjectFactory queryObjectFactory, ILocalServer localServer, IFlagSet flagFilter, IServerState localServerState, IPropertySearch itemPropertyAnySearchFilter)
        {
            Guard.RequireNotNull(view, "view");
            Guard.RequireNotNull(queryObjectFactory, "queryObjectFactory");
            Guard.RequireNotNull(localServer, "localServer");
            Guard.RequireNotNull(flagFilter, "flagFilter");
            Guard.RequireNotNull(localServerState, "localServerState");
            Guard.RequireNotNull(itemPropertyAnySearchFilter, "itemPropertyAnySearchFilter");

            this.queryObjectFactory = queryObjectFactory;
            this.localServer = localServer;
            flagSet = flagFilter;
            serverState = localServerState;
            propertySearch = itemPropertyAnySearchFilter;
            this.view = view;
            
            this.view.ValuesSelected += OnValuesSelected;
            flagSet.FlagsChanged += RefreshValues;
            
            RefreshValues();
        }

        public object FlagsView
        {
            get { return view; }
        }

        private void RefreshValues()
        {
            var values = QueryAvailableValues();
            view.SetValues(values);
        }

        private void OnValuesSelected(System.Collections.Generic.IEnumerable<string> values)
        {
            propertySearch.MatchingValues = values;
        }

        private System.Collections.Generic.IEnumerable<string> QueryAvailableValues()
        {
            var query = queryObjectFactory.Create();
            AddFlagConditions<System.Collections.Generic.IEnumerable<string>>(query);

            // Starts empty so the view receives an empty list when the server is already faulted
            // or the call throws.
            System.Collections.Generic.IEnumerable<string> values = new string[0];
            RunGuarded(() => { values = localServer.Execute<System.Collections.Generic.IEnumerable<string>>(query); });
            
            // Materialised into an array before being handed to the view.
            return values.ToArray();
        }

        /// <summary>
        /// Adds one condition per selected flag, keyed as "Flags." plus the flag's name: a flag
        /// named Size with value 3 adds key "Flags.Size" with value 3. The query object must be
        /// usable as an IFlagValueSink of string sequences for the call in QueryAvailableValues to
        /// compile.
        /// </summary>
        private void AddFlagConditions<T>(IFlagValueSink<T> sink)
        {
            foreach (var flag in flagSet.Flags)
            {
                sink.Add($"Flags.{flag.Name}", flag.Value);
            }
        }

        /// <summary>
        /// Every exception is caught here and only turns into the fault flag. This class never
        /// clears IsFaulted, so once it is set, every later refresh skips the server and shows no
        /// values.
        /// </summary>
        private void RunGuarded(Action action)
        {
            if (serverState.IsFaulted)
            {
                return;
            }

            try
            {
                action();
            }
            catch (Exception)
            {
                serverState.IsFaulted = true;
            }
        }

    }
}
