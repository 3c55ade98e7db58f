/*
 * Keeps a flat index of a tree of node sources and the layout nodes built for them, and decides
 * which label cells are shown so that labels on one depth do not overlap. Adding a source expands
 * its whole subtree into source and node pairs; each node is filed in a per-depth bucket and its
 * source's change events are subscribed. After an add, a removal or most events, the affected
 * depths are recomputed: cells of closed nodes are grouped by priority and placed greedily,
 * highest first. A cell is flagged visible when its anchor overlaps no cell already placed at that
 * depth, and most updates end by raising Changed.
 */
using Anchor = BoundingBox;
using CellIndex = TextLabelBase;
using ItemKey = ObjectIdentity;
using ChangeNotifier = EventHelper;
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

public class ObjectGraph : IEnumerable<LayoutNode>, IDisposable
{
    /// <summary>
    /// Maps each key to its source and the layout node built for it; a key may appear only once,
    /// and AddEntry throws on a duplicate.
    /// </summary>
    private readonly Dictionary<ItemKey, Tuple<NodeSource, LayoutNode>> entries;
    /// <summary>
    /// Nodes bucketed by depth; each bucket is the same HashSet instance held in levelBuckets, and
    /// both maps gain and lose a depth together.
    /// </summary>
    private readonly Dictionary<int, HashSet<LayoutNode>> nodesByDepth;
    private readonly IBoundsProvider boundsProvider;
    /// <summary>
    /// Set from the constructor's levels argument when one is given, otherwise left as an empty
    /// set.
    /// </summary>
    private SortedSet<int> levels;
    /// <summary>
    /// Chooses which enumerator GetEnumerator returns.
    /// </summary>
    private bool enumerateNodeSets;
    /// <summary>
    /// Sorted view of the same depth buckets, so UpdateAllDepths walks depths in ascending order.
    /// </summary>
    private readonly SortedList<int, HashSet<LayoutNode>> levelBuckets;
    /// <summary>
    /// The sources taken out by RemoveItems, by their key, so AddItems can put them back.
    /// </summary>
    private readonly Dictionary<ItemKey, NodeSource> removedSources = new Dictionary<ItemKey, NodeSource>();

    public ObjectGraph(
      IBoundsProvider boundsProvider,
      bool enumerateNodeSets = true,
      IEnumerable<int> levels = null)
    {
        entries = new Dictionary<ItemKey, Tuple<NodeSource, LayoutNode>>();
        nodesByDepth = new Dictionary<int, HashSet<LayoutNode>>();
        this.levels = new SortedSet<int>();
        levelBuckets = new SortedList<int, HashSet<LayoutNode>>();
        EnumerateNodeSets = enumerateNodeSets;
        if (levels != null)
        {
            EnabledIds = new SortedSet<int>(levels);
        }

        this.boundsProvider = boundsProvider;
    }

    /// <summary>
    /// Unsubscribes from every source still held, so the sources no longer call back into this
    /// graph; entries and buckets are kept.
    /// </summary>
    public void Dispose()
    {
        foreach (KeyValuePair<ItemKey, Tuple<NodeSource, LayoutNode>> keyValuePair in entries)
        {
            NodeSource source = keyValuePair.Value.Item1;
            this.Unsubscribe(source);
        }
    }

    public SortedSet<int> EnabledIds
    {
        get => levels;
        private set =>
            levels = value;

    }

    public bool EnumerateNodeSets
    {
        get => enumerateNodeSets;
        set => enumerateNodeSets = value;

    }

    internal SortedList<int, HashSet<LayoutNode>> LevelBuckets
    {
        get => levelBuckets;

    }

    /// <summary>
    /// Each source is expanded into its full subtree in pre-order, so a parent's layout node exists
    /// before its children are built. Depths are read from the sources and deduplicated, then each
    /// is recomputed once after all entries are in. A duplicate key throws from AddEntry, leaving
    /// earlier entries added with no depth recomputed and no Changed raised. Changed is raised only
    /// when at least one entry was added, so an empty input is silent.
    /// </summary>
    public void AddItems(IEnumerable<NodeSource> sources)
    {
        var sortedSet = new SortedSet<int>();
        bool added = false;
        foreach (Tuple<NodeSource, LayoutNode> entry in sources.SelectMany(ExpandSource))
        {
            this.AddEntry(entry);
            if (!sortedSet.Contains(entry.Item1.Depth))
            {
                sortedSet.Add(entry.Item1.Depth);
            }

            added = true;
        }

        foreach (int depth in sortedSet)
        {
            this.UpdateDepth(depth);
        }

        if (added)
        {
            ChangeNotifier.Raise(Changed);
        }
    }

    /// <summary>
    /// Puts back the sources that RemoveItems took out under these keys, with their subtrees.
    /// </summary>
    public void AddItems(IEnumerable<ItemKey> keys)
    {
        // Each key must have come from an earlier RemoveItems; a key not held in removedSources
        // throws on lookup.
        var sources = new List<NodeSource>();
        foreach (ItemKey key in keys)
        {
            sources.Add(removedSources[key]);
            removedSources.Remove(key);
        }

        AddItems(sources);
    }

    public void RemoveItems(IEnumerable<ItemKey> keys)
    {
        var sortedSet = new SortedSet<int>();
        bool removed = false;
        // Materialised once because the keys are walked twice below.
        keys = keys.ToList();
        foreach (ItemKey key in keys)
        {
            // Only the listed roots are remembered, not their descendants, since AddItems rebuilds
            // the subtrees from these sources.
            removedSources[key] = entries[key].Item1;
        }

        // Both filters run lazily, key by key, so a listed key inside a subtree already removed
        // earlier in this loop is skipped. Example: with keys A then B where B is a child of A,
        // expanding A removes B, and B then fails the first ContainsKey test.
        foreach (ItemKey key in keys.Where(entries.ContainsKey).SelectMany(ExpandKey).Where(entries.ContainsKey))
        {
            // The depth is read before RemoveEntry drops the entry.
            if (!sortedSet.Contains(entries[key].Item1.Depth))
            {
                sortedSet.Add(entries[key].Item1.Depth);
            }

            this.RemoveEntry(key);
            removed = true;
        }

        foreach (int depth in sortedSet)
        {
            this.UpdateDepth(depth);
        }

        if (removed)
        {
            ChangeNotifier.Raise(Changed);
        }
    }

    /// <summary>
    /// Rebuilds the anchors of every node this graph enumerates, then recomputes every depth,
    /// without raising Changed.
    /// </summary>
    public void Refresh()
    {
        foreach (LayoutNode node in this)
        {
            node.RebuildAnchors();
        }

        this.UpdateAllDepths();
    }

    private void AddEntry(Tuple<NodeSource, LayoutNode> entry)
    {
        NodeSource item1 = entry.Item1;
        LayoutNode item2 = entry.Item2;
        // The entry is stored first; a duplicate throws before the node is bucketed or subscribed.
        if (!entries.ContainsKey(item1.Key))
        {
            entries[item1.Key] = entry;
        }
        else
        {

            throw new Exception(string.Concat("IVisuObj2D with Id ", entry.Item1.Key,
              " can't be added because it is allready present."));
        }

        // Nodes are bucketed by the layout node's own depth, and a new bucket is shared by both
        // depth maps.
        if (!nodesByDepth.ContainsKey(item2.Depth))
        {
            var hashSet = new HashSet<LayoutNode>();
            hashSet.Add(item2);
            nodesByDepth.Add(item2.Depth, hashSet);
            LevelBuckets.Add(item2.Depth, hashSet);
        }
        else
        {
            nodesByDepth[item2.Depth].Add(item2);
        }

        // The seven handlers subscribed here must match those in Unsubscribe one for one.
        item1.ChildrenAdded += this.OnChildrenAdded;
        item1.ChildrenRemoved += this.OnChildrenRemoved;
        item1.ScopeChanged += this.OnScopeChanged;
        item1.ActiveChanged += this.OnActiveChanged;
        item1.AppearanceChanged += this.OnAppearanceChanged;
        item1.DepthChanged += this.OnDepthChanged;
        item1.RebuildRequested += this.OnRebuildRequested;
    }

    private void RemoveEntry(ItemKey key)
    {
        if (!entries.ContainsKey(key))
        {

            throw new Exception(string.Format("IVisuObj2D with Id {0} can't be removed because it is not present.", key));
        }

        NodeSource item1 = entries[key].Item1;
        LayoutNode item2 = entries[key].Item2;
        // Depth comes from the layout node, matching the bucket AddEntry or OnDepthChanged filed
        // it under.
        int depth = item2.Depth;
        HashSet<LayoutNode> nodes = nodesByDepth[depth];
        entries.Remove(key);
        nodes.Remove(item2);
        // An emptied bucket is dropped from both maps, so UpdateDepth later skips that depth.
        if (nodes.Count == 0)
        {
            nodesByDepth.Remove(depth);
            LevelBuckets.Remove(depth);
        }

        // The node is detached from its parent before the source's handlers are removed.
        item2.DetachFromParent();
        this.Unsubscribe(item1);
    }

    private void Unsubscribe(NodeSource source)
    {
        source.ChildrenAdded -= this.OnChildrenAdded;
        source.ChildrenRemoved -= this.OnChildrenRemoved;
        source.ScopeChanged -= this.OnScopeChanged;
        source.ActiveChanged -= this.OnActiveChanged;
        source.AppearanceChanged -= this.OnAppearanceChanged;
        source.DepthChanged -= this.OnDepthChanged;
        source.RebuildRequested -= this.OnRebuildRequested;
    }

    /// <summary>
    /// Walks the source tree depth first, building each node with its parent's node and appending
    /// the pair before its children, so the list ends up in pre-order. The one result list gathers
    /// the whole subtree across the recursion.
    /// </summary>
    private List<Tuple<NodeSource, LayoutNode>> CreateEntries(
      NodeSource source,
      List<Tuple<NodeSource, LayoutNode>> result = null,
      LayoutNode parent = null)
    {
        if (result == null)
        {
            result = new List<Tuple<NodeSource, LayoutNode>>();
        }

        var node = new LayoutNode(source, boundsProvider, parent);
        var tuple = new Tuple<NodeSource, LayoutNode>(source, node);
        result.Add(tuple);
        foreach (NodeSource child in source.Children)
        {
            this.CreateEntries(child, result, node);
        }

        return result;
    }

    /// <summary>
    /// Collects the keys of a source and all its descendants in the same pre-order as
    /// CreateEntries.
    /// </summary>
    private static List<ItemKey> CollectKeys(NodeSource source, List<ItemKey> keys = null)
    {
        if (keys == null)
        {
            keys = new List<ItemKey>();
        }

        keys.Add(source.Key);
        foreach (NodeSource child in source.Children)
        {
            CollectKeys(child, keys);
        }

        return keys;
    }

    /// <summary>
    /// New subtrees are linked under the parent's existing layout node, so the parent must already
    /// be an entry. Changed is raised even when the collection is empty.
    /// </summary>
    private void OnChildrenAdded(NodeSource parent, ICollection<NodeSource> children)
    {
        var sortedSet = new SortedSet<int>();
        foreach (Tuple<NodeSource, LayoutNode> entry in children.SelectMany(
            child => this.CreateEntries(child, new List<Tuple<NodeSource, LayoutNode>>(), entries[parent.Key].Item2)))
        {
            this.AddEntry(entry);
            if (!sortedSet.Contains(entry.Item1.Depth))
            {
                sortedSet.Add(entry.Item1.Depth);
            }
        }

        foreach (int depth in sortedSet)
        {
            this.UpdateDepth(depth);
        }

        ChangeNotifier.Raise(Changed);
    }

    private void OnChildrenRemoved(NodeSource parent, ICollection<NodeSource> children)
    {
        var sortedSet = new SortedSet<int>();
        // Every key in each removed child's subtree must still be present; a missing one throws on
        // lookup.
        foreach (ItemKey key in children.SelectMany(child => CollectKeys(child)))
        {
            int depth = entries[key].Item1.Depth;
            if (!sortedSet.Contains(depth))
            {
                sortedSet.Add(depth);
            }

            this.RemoveEntry(key);
        }

        foreach (int depth in sortedSet)
        {
            this.UpdateDepth(depth);
        }

        ChangeNotifier.Raise(Changed);
    }

    private void OnScopeChanged(NodeSource source)
    {
        // The source's own scope is recomputed before the anchors of its subtree, which includes
        // the source itself, are rebuilt.
        entries[source.Key].Item2.RecomputeScope();
        // The whole subtree gets new anchors, and every depth it spans is recomputed here.
        var depths = new SortedSet<int>();
        foreach (ItemKey key in CollectKeys(source))
        {
            entries[key].Item2.RebuildAnchors();
            depths.Add(entries[key].Item1.Depth);
        }

        foreach (int depth in depths)
        {
            this.UpdateDepth(depth);
        }

        ChangeNotifier.Raise(Changed);
    }

    private void OnActiveChanged(NodeSource source)
    {
        // Only the source's own depth is recomputed, not the depths of its descendants.
        entries[source.Key].Item2.RecomputeActive();
        this.UpdateDepth(source.Depth);
        ChangeNotifier.Raise(Changed);
    }

    /// <summary>
    /// No anchor or visibility is recomputed here; only Changed is raised.
    /// </summary>
    private void OnAppearanceChanged(NodeSource source) =>
        ChangeNotifier.Raise(Changed);

    private void OnDepthChanged(NodeSource source)
    {
        Tuple<NodeSource, LayoutNode> tuple = entries[source.Key];
        // The source already carries the new depth, while the node keeps the old one until
        // RefreshDepth runs.
        int newDepth = tuple.Item1.Depth;
        int oldDepth = tuple.Item2.Depth;
        tuple.Item2.RefreshDepth();
        // Example: a node alone at depth 2 moving to 3 empties bucket 2, which is dropped, and
        // joins or creates bucket 3; UpdateDepth(2) then returns at once.
        HashSet<LayoutNode> nodes = nodesByDepth[oldDepth];
        nodes.Remove(tuple.Item2);
        if (nodes.Count == 0)
        {
            nodesByDepth.Remove(oldDepth);
            LevelBuckets.Remove(oldDepth);
        }

        if (nodesByDepth.ContainsKey(newDepth))
        {
            nodesByDepth[newDepth].Add(tuple.Item2);
        }
        else
        {
            var hashSet = new HashSet<LayoutNode>();
            hashSet.Add(tuple.Item2);
            nodesByDepth.Add(newDepth, hashSet);
            LevelBuckets.Add(newDepth, hashSet);
        }

        // Both depths are recomputed, since leaving one can free room for other cells and joining
        // the other can hide some.
        this.UpdateDepth(oldDepth);
        this.UpdateDepth(newDepth);
        ChangeNotifier.Raise(Changed);
    }

    private void OnRebuildRequested(NodeSource source)
    {
        entries[source.Key].Item2.Rebuild();
        this.UpdateDepth(source.Depth);
        ChangeNotifier.Raise(Changed);
    }

    private void UpdateAllDepths()
    {
        foreach (int depth in LevelBuckets.Keys)
        {
            this.UpdateDepth(depth);
        }
    }

    /// <summary>
    /// A depth with no bucket, including one just emptied, is skipped.
    /// </summary>
    private void UpdateDepth(int depth)
    {
        if (!nodesByDepth.ContainsKey(depth))
        {
            return;
        }

        SortedDictionary<int, HashSet<Tuple<LayoutNode, int>>> groups = this.GroupByPriority(depth);
        this.PlaceAnchors(groups);
    }

    /// <summary>
    /// Only closed nodes take part. Each cell is keyed by its negated priority, so the ascending
    /// SortedDictionary yields the highest priority first: cells of priorities 5 and 1 land under
    /// -5 and -1, and the priority 5 cells are placed first. Order within one priority follows the
    /// HashSet and is not defined.
    /// </summary>
    private SortedDictionary<int, HashSet<Tuple<LayoutNode, int>>> GroupByPriority(
        int depth)
    {
        HashSet<LayoutNode> nodes = nodesByDepth[depth];
        var sortedDictionary = new SortedDictionary<int, HashSet<Tuple<LayoutNode, int>>>();
        foreach (LayoutNode node in nodes.Where(candidate => candidate.IsClosed))
        {
            foreach (var indexed in node.Cells.Select((cell, index) => new
            {
                Cell = cell,
                Index = index
            }))
            {
                CellIndex cell = indexed.Cell;
                if (sortedDictionary.ContainsKey(-cell.Priority))
                {
                    sortedDictionary[-cell.Priority].Add(new Tuple<LayoutNode, int>(node, indexed.Index));
                }
                else
                {
                    var group = new HashSet<Tuple<LayoutNode, int>>();
                    group.Add(new Tuple<LayoutNode, int>(node, indexed.Index));
                    sortedDictionary.Add(-cell.Priority, group);
                }
            }
        }

        return sortedDictionary;
    }

    /// <summary>
    /// Greedy placement: a cell is shown only when it has an anchor and that anchor overlaps no
    /// cell already placed in this call. Every visited cell has its flag set, so a cell hidden
    /// before becomes visible again once room frees up. The placed set is local to one depth, so
    /// cells on different depths never hide each other.
    /// </summary>
    private void PlaceAnchors(SortedDictionary<int, HashSet<Tuple<LayoutNode, int>>> groups)
    {
        var placed = new HashSet<Tuple<LayoutNode, int>>();
        foreach (KeyValuePair<int, HashSet<Tuple<LayoutNode, int>>> keyValuePair in groups)
        {
            foreach (Tuple<LayoutNode, int> item in keyValuePair.Value)
            {
                var nullable = item.Item1.Anchors[item.Item2];
                bool visible = nullable.HasValue && this.IsFree(placed, nullable.Value);
                if (visible)
                {
                    placed.Add(item);
                }

                item.Item1.SetFlag(visible, item.Item2);
            }
        }
    }

    /// <summary>
    /// Returns true for an empty placed set; otherwise every placed anchor must be separate from
    /// this one. Placed cells always have an anchor, since PlaceAnchors adds only those with a
    /// value.
    /// </summary>
    private bool IsFree(HashSet<Tuple<LayoutNode, int>> placed, Anchor anchor)
    {
        var flag = true;
        foreach (Tuple<LayoutNode, int> item in placed)
        {
            var nullable = item.Item1.Anchors[item.Item2];
            flag = flag && AreSeparate(anchor, nullable.Value);
        }

        return flag;
    }

    /// <summary>
    /// Boxes are separate when one lies wholly left of, right of, above or below the other, and
    /// shared edges count as separate. Example: a first box spanning X 0 to 10 and a second
    /// starting at X 10 are separate.
    /// </summary>
    private static bool AreSeparate(Anchor first, Anchor second) =>
        (second.Min.X >= first.Max.X) || (second.Max.X <= first.Min.X) ||
        (second.Min.Y >= first.Max.Y) || (second.Max.Y <= first.Min.Y);

    /// <summary>
    /// Adapters that let SelectMany expand a source or a key into its whole subtree.
    /// </summary>
    private IEnumerable<Tuple<NodeSource, LayoutNode>> ExpandSource(NodeSource source) =>
        this.CreateEntries(source, null, null);

    private IEnumerable<ItemKey> ExpandKey(ItemKey key) =>
        CollectKeys(entries[key].Item1, null);

    public event Action Changed;

    /// <summary>
    /// The non-generic GetEnumerator throws NotSupportedException, so only this generic form can be
    /// used to enumerate.
    /// </summary>
    public IEnumerator<LayoutNode> GetEnumerator()
    {
        if (EnumerateNodeSets)
        {
            return new NodeSetEnumerator(this);
        }

        return new NestedNodeEnumerator(this);
    }

    IEnumerator IEnumerable.GetEnumerator() =>
      throw new NotSupportedException();
}
