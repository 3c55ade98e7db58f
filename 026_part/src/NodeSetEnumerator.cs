/*
 * Enumerates every LayoutNode in every LevelBuckets entry, in the dictionary's own order, without
 * checking EnabledIds.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class NodeSetEnumerator : IEnumerator<LayoutNode>
{
	private readonly ObjectGraph fGraph;
	private readonly IEnumerator fLevels;
	private IEnumerator fNodes;

	internal NodeSetEnumerator(ObjectGraph graph)
	{
		fGraph = graph;
		fLevels = fGraph.LevelBuckets.GetEnumerator();
		// With no buckets, fNodes stays null, so MoveNext returns false.
		if (!fLevels.MoveNext()) return;
		int level = ((KeyValuePair<int, HashSet<LayoutNode>>)fLevels.Current).Key;
		fNodes = fGraph.LevelBuckets[level].GetEnumerator();
	}

	public LayoutNode Current => fNodes.Current as LayoutNode;

	public void Dispose()
	{
	}

	object IEnumerator.Current => Current;

	public bool MoveNext()
	{
		if (fNodes == null)
		{
			return false;
		}
		// The loop steps past empty buckets until one yields a node or the levels run out.
		while (!fNodes.MoveNext())
		{
			if (!fLevels.MoveNext()) return false;
			int level = ((KeyValuePair<int, HashSet<LayoutNode>>)fLevels.Current).Key;
			fNodes = fGraph.LevelBuckets[level].GetEnumerator();
		}
		return true;
	}

	public void Reset()
	{
		throw new NotSupportedException();
	}
}
