/*
 * Runs the local database's queries in memory as query objects bound to a DatabaseService. The
 * factory creates a query, the caller adds conditions or search text, and Execute hands the query
 * to the service, which calls Run with the items. FilteredQuery holds the shared AND/OR
 * conditions, the word search and a fixed sort order. Its subclasses turn the matching items into
 * a list, a count, a page, a page number or the distinct values of one property. SingleItemQuery
 * and ItemTotalQuery look at every item and apply no conditions.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using App.Listing;

    /// <summary>
    /// Builds the queries of the local database: the listing's queries (App.Listing) and the ones
    /// the import and compatibility code sends.
    /// </summary>
    public interface IQueryObjectFactory : App.Listing.IQueryObjectFactory
    {
        /// <summary>
        /// Items whose field has one of the values; "" matches a missing or empty field.
        /// </summary>
        ItemsQuery CreateFieldQuery(string field, IEnumerable<string> values);

        /// <summary>
        /// Items whose Id is one of the given ones.
        /// </summary>
        ItemsQuery CreateQuery(IEnumerable<string> ids);

        /// <summary>
        /// The item with this Id or name, or null.
        /// </summary>
        TypedQuery<ProjectFile> CreateQuery(string label);

        /// <summary>
        /// Items narrowed by QueryString(field, value) conditions; with none, every item.
        /// </summary>
        ItemsQuery CreateObjectsQuery();

        /// <summary>
        /// Items whose name, or name with version, is the title.
        /// </summary>
        ItemsQuery Query(string title);

        /// <summary>
        /// The item with this Id or name, or null.
        /// </summary>
        TypedQuery<ProjectFile> GetCommonFileObject(string name);

        /// <summary>
        /// The number of stored items.
        /// </summary>
        TypedQuery<int> CreateDebugOutputQuery();
    }

    /// <summary>
    /// A query bound to the service it runs on: Execute sends it there.
    /// </summary>
    public abstract class TypedQuery<TResult> : IStoreQuery<TResult>
    {
        private readonly DatabaseService server;

        protected TypedQuery(DatabaseService server)
        {
            this.server = server;
        }

        public TResult Execute()
        {
            // The result is whatever the service returns for this query; Run is where the items
            // are evaluated.
            return server.Execute(this);
        }

        public abstract TResult Run(IEnumerable<ProjectFile> items);
    }

    /// <summary>
    /// The item conditions all queries share: a condition (property, values) matches when the
    /// item's property has any of the values, all conditions must match; the search text matches
    /// when each of its words is found (ignoring case) in one of the search properties.
    /// </summary>
    public abstract class FilteredQuery<TResult> : TypedQuery<TResult>, IFlagValueSink<TResult>
    {
        /// <summary>
        /// Maps a property to the values it accepts. The values within one key are ORed and the
        /// keys are ANDed: {Creator: [A, B], Id: [x]} matches items whose Creator is A or B and
        /// whose Id is x.
        /// </summary>
        private readonly Dictionary<string, List<string>> conditions = new Dictionary<string, List<string>>();
        private readonly List<string> searchProperties = new List<string>();
        /// <summary>
        /// An empty search text applies no text filter.
        /// </summary>
        private string searchText = string.Empty;

        protected FilteredQuery(DatabaseService server)
            : base(server)
        {
        }

        public void SetSearchProperties(IEnumerable<string> properties)
        {
            searchProperties.Clear();
            if (properties != null)
            {
                searchProperties.AddRange(properties);
            }
        }

        public void SetSearchText(string text)
        {
            searchText = text ?? string.Empty;
        }

        public void AddFilterValue(string key, string value)
        {
            List<string> values;
            if (!conditions.TryGetValue(key, out values))
            {
                values = new List<string>();
                conditions.Add(key, values);
            }
            // A null value is stored as "", which IsMatch reads as "property missing or empty".
            // Adding a second value under the same key widens that key's OR set; it does not add a
            // new AND condition.
            values.Add(value ?? string.Empty);
        }

        /// <summary>
        /// Add and QueryString both do exactly what AddFilterValue does.
        /// </summary>
        public void Add(string key, string value)
        {
            AddFilterValue(key, value);
        }

        public void QueryString(string key, string value)
        {
            AddFilterValue(key, value);
        }

        /// <summary>
        /// Each flag becomes its own condition under "Flags." plus the flag's key, so all flags
        /// must match. The matching values together form one OR condition on property, and that
        /// step is skipped when either the values or the property is null. The text replaces any
        /// earlier search text.
        /// </summary>
        public void AddFilters(IDictionary<string, string> flags, string text, string property, IEnumerable<string> matchingValues)
        {
            if (flags != null)
            {
                foreach (var flag in flags)
                {
                    AddFilterValue("Flags." + flag.Key, flag.Value);
                }
            }
            SetSearchText(text);
            if (matchingValues != null && property != null)
            {
                foreach (string value in matchingValues)
                {
                    AddFilterValue(property, value);
                }
            }
        }

        protected IEnumerable<ProjectFile> Matching(IEnumerable<ProjectFile> items)
        {
            // Name is compared ignoring case, then Version and Id are compared ordinally, so items
            // with equal names still come in a fixed order. Paging and ItemIndexQuery depend on
            // that order being the same on every run.
            return items.Where(IsMatch)
                        .OrderBy(item => item.Name, StringComparer.CurrentCultureIgnoreCase)
                        .ThenBy(item => item.Version, StringComparer.Ordinal)
                        .ThenBy(item => item.Id, StringComparer.Ordinal);
        }

        private bool IsMatch(ProjectFile item)
        {
            foreach (var condition in conditions)
            {
                // Empty values are dropped here, so a wanted "" matches only items that have no
                // non-empty value for the property.
                var present = item.GetPropertyValues(condition.Key).Where(value => !string.IsNullOrEmpty(value)).ToList();
                // With wanted values [A, ""], an item whose property is A matches, an item without
                // the property matches, and an item whose property is B fails.
                bool matched = condition.Value.Any(wanted => wanted.Length == 0 ? present.Count == 0 : present.Contains(wanted));
                if (!matched)
                {
                    return false;
                }
            }
            // Words are split on spaces and tabs; text made only of blanks applies no filter.
            string[] words = searchText.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            // With no search properties set, only Name is searched.
            var properties = searchProperties.Count > 0 ? searchProperties : new List<string> { "Name" };
            var texts = properties.SelectMany(item.GetPropertyValues).Where(value => value != null).ToList();
            CompareInfo compare = CultureInfo.InvariantCulture.CompareInfo;
            // Every word must be found, ignoring case, in at least one value: "line ARR" matches
            // the name "Line Array 2", and "line foo" does not.
            return words.All(word => texts.Any(text => compare.IndexOf(text, word, CompareOptions.IgnoreCase) >= 0));
        }
    }

    public class ItemsQuery : FilteredQuery<IEnumerable<ProjectFile>>
    {
        public ItemsQuery(DatabaseService server)
            : base(server)
        {
        }

        public override IEnumerable<ProjectFile> Run(IEnumerable<ProjectFile> items)
        {
            // The result is copied into a list, so it is read once when the query runs.
            return Matching(items).ToList();
        }

        public ProjectFile FindFirst()
        {
            // Returns the first match in sort order, or null when nothing matches.
            return Execute().FirstOrDefault();
        }
    }

    internal class SingleItemQuery : TypedQuery<ProjectFile>
    {
        private readonly string label;

        public SingleItemQuery(DatabaseService server, string label)
            : base(server)
        {
            this.label = label;
        }

        public override ProjectFile Run(IEnumerable<ProjectFile> items)
        {
            var list = items.ToList();
            // An Id match is tried before a name match, so an item whose Id equals the label wins
            // over another item with that name. The list is built first because the items are
            // searched twice.
            return list.FirstOrDefault(item => item.Id == label) ?? list.FirstOrDefault(item => item.Name == label);
        }
    }

    internal class ItemCountQuery : FilteredQuery<int>, IIntQuery
    {
        public ItemCountQuery(DatabaseService server)
            : base(server)
        {
        }

        public override int Run(IEnumerable<ProjectFile> items)
        {
            return Matching(items).Count();
        }
    }

    internal class ItemPageQuery : FilteredQuery<IEnumerable<ListItem>>, IPagedQuery
    {
        public ItemPageQuery(DatabaseService server)
            : base(server)
        {
        }

        public int PageSize { get; set; }

        public int PageNumber { get; set; }

        public override IEnumerable<ListItem> Run(IEnumerable<ProjectFile> items)
        {
            var matching = Matching(items);
            // A page size of zero or less returns every matching item.
            if (PageSize <= 0)
            {
                return matching.Cast<ListItem>().ToList();
            }
            // Pages are 1-based, and page numbers below 1 are read as page 1. With PageSize 20 and
            // PageNumber 3, items 40 to 59 are returned.
            return matching.Skip(Math.Max(0, PageNumber - 1) * PageSize).Take(PageSize).Cast<ListItem>().ToList();
        }
    }

    internal class AllItemsQuery : FilteredQuery<IEnumerable<ListItem>>, IDictionaryQuery
    {
        public AllItemsQuery(DatabaseService server)
            : base(server)
        {
        }

        public override IEnumerable<ListItem> Run(IEnumerable<ProjectFile> items)
        {
            return Matching(items).Cast<ListItem>().ToList();
        }
    }

    /// <summary>
    /// The 1-based page that holds the item at the page size; 1 when it does not match.
    /// </summary>
    internal class ItemIndexQuery : FilteredQuery<int>
    {
        private readonly string id;
        private readonly int pageSize;

        public ItemIndexQuery(DatabaseService server, string id, int pageSize)
            : base(server)
        {
            this.id = id;
            this.pageSize = pageSize;
        }

        public override int Run(IEnumerable<ProjectFile> items)
        {
            // This counts the matching items that come before the one with this id in sort order,
            // which gives its zero-based position.
            int index = Matching(items).TakeWhile(item => item.Id != id).Count();
            // Returns 1 when the page size is zero or less, or when no item has this id.
            if (pageSize <= 0 || !items.Any(item => item.Id == id))
            {
                return 1;
            }
            // With pageSize 20, position 45 gives 45 / 20 + 1 = 3, position 39 gives page 2, and
            // position 40 gives page 3.
            return index / pageSize + 1;
        }
    }

    /// <summary>
    /// The distinct values of one property over the matching items, sorted.
    /// </summary>
    internal class PropertyValuesQuery : FilteredQuery<IEnumerable<string>>
    {
        private readonly string property;

        public PropertyValuesQuery(DatabaseService server, string property)
            : base(server)
        {
            this.property = property;
        }

        public override IEnumerable<string> Run(IEnumerable<ProjectFile> items)
        {
            // Empty values are dropped. Distinct compares case-sensitively and only the sort
            // ignores case, so "abc" and "ABC" both stay in the result, side by side.
            return Matching(items).SelectMany(item => item.GetPropertyValues(property))
                                  .Where(value => !string.IsNullOrEmpty(value))
                                  .Distinct()
                                  .OrderBy(value => value, StringComparer.CurrentCultureIgnoreCase)
                                  .ToList();
        }
    }

    internal class ItemTotalQuery : TypedQuery<int>
    {
        public ItemTotalQuery(DatabaseService server)
            : base(server)
        {
        }

        public override int Run(IEnumerable<ProjectFile> items)
        {
            // Counts every item the service passes in, with no conditions, since this query is not
            // a FilteredQuery.
            return items.Count();
        }
    }

    /// <summary>
    /// The query factory of the local database; valuesProperty is the listing's property whose
    /// values Create() lists (the manufacturer, "Creator").
    /// </summary>
    public class QueryObjectFactory : IQueryObjectFactory
    {
        private readonly DatabaseService server;
        /// <summary>
        /// This property receives the matching values in CreateAllItemsQuery and CreateIndexQuery,
        /// and its values are what Create lists.
        /// </summary>
        private readonly string valuesProperty;

        public QueryObjectFactory(DatabaseService server)
            : this(server, "Creator")
        {
        }

        public QueryObjectFactory(DatabaseService server, string valuesProperty)
        {
            Guard.NotNull(server, "server");
            this.server = server;
            this.valuesProperty = valuesProperty;
        }

        /// <summary>
        /// The count and page queries start with no conditions; the caller adds them through the
        /// listing interfaces before running the query.
        /// </summary>
        public IIntQuery CreateCountQuery()
        {
            return new ItemCountQuery(server);
        }

        public IPagedQuery CreatePagedQuery()
        {
            return new ItemPageQuery(server);
        }

        public IDictionaryQuery CreateAllItemsQuery(IDictionary<string, string> flags, string searchText, IEnumerable<string> matchingValues)
        {
            var query = new AllItemsQuery(server);
            query.AddFilters(flags, searchText, valuesProperty, matchingValues);
            return query;
        }

        public IQuery<int> CreateIndexQuery(string id, int pageSize, IDictionary<string, string> flags, string searchText, IEnumerable<string> matchingValues)
        {
            var query = new ItemIndexQuery(server, id, pageSize);
            query.AddFilters(flags, searchText, valuesProperty, matchingValues);
            return query;
        }

        public IFlagValueSink<IEnumerable<string>> Create()
        {
            return new PropertyValuesQuery(server, valuesProperty);
        }

        public ItemsQuery CreateFieldQuery(string field, IEnumerable<string> values)
        {
            var query = new ItemsQuery(server);
            // All values go under one field, so they form a single OR condition. An empty sequence
            // adds no condition and the query then matches every item.
            foreach (string value in values)
            {
                query.AddFilterValue(field, value);
            }
            return query;
        }

        public ItemsQuery CreateQuery(IEnumerable<string> ids)
        {
            var query = new ItemsQuery(server);
            bool any = false;
            foreach (string id in ids)
            {
                query.AddFilterValue("Id", id);
                any = true;
            }
            if (!any)
            {
                // No ids match no item (an empty condition list would match every item).
                query.AddFilterValue("Id", "\0");
            }
            return query;
        }

        public TypedQuery<ProjectFile> CreateQuery(string label)
        {
            return new SingleItemQuery(server, label);
        }

        public ItemsQuery CreateObjectsQuery()
        {
            return new ItemsQuery(server);
        }

        public ItemsQuery Query(string title)
        {
            // A TitleQuery still accepts conditions like any ItemsQuery; the title test is applied
            // after them.
            return new TitleQuery(server, title);
        }

        public TypedQuery<ProjectFile> GetCommonFileObject(string name)
        {
            // Gives the same lookup as CreateQuery(label): by Id first, then by name.
            return new SingleItemQuery(server, name);
        }

        public TypedQuery<int> CreateDebugOutputQuery()
        {
            return new ItemTotalQuery(server);
        }

        private class TitleQuery : ItemsQuery
        {
            private readonly string title;

            public TitleQuery(DatabaseService server, string title)
                : base(server)
            {
                this.title = title;
            }

            public override IEnumerable<ProjectFile> Run(IEnumerable<ProjectFile> items)
            {
                // base.Run applies the conditions and sort order first; the exact, case-sensitive
                // comparison with Name or NameWithVersion then keeps that order.
                return base.Run(items).Where(item => item.Name == title || item.NameWithVersion == title).ToList();
            }
        }
    }
}
