/*
 * Enumerates an ObjectGraph's LayoutNodes bucket by bucket. Only levels listed in EnabledIds are
 * visited, in that collection's order, and ids with no LevelBuckets entry are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class NestedNodeEnumerator : IEnumerator<LayoutNode>
{
	private readonly ObjectGraph fStack;
	private readonly IEnumerator fSteps;
	private IEnumerator fFrame;

	internal NestedNodeEnumerator(ObjectGraph stack)
	{
		fStack = stack;
		fSteps = fStack.EnabledIds.GetEnumerator();
		// If no enabled id has a bucket, fFrame stays null and MoveNext returns false at once.
		NextStack();
	}

	public LayoutNode Current => fFrame.Current as LayoutNode;

	public void Dispose()
	{
	}

	object IEnumerator.Current => Current;

	public bool MoveNext()
	{
		if (fFrame == null)
		{
			return false;
		}
		if (fFrame.MoveNext()) return true;
		// An exhausted bucket moves on to the next enabled one and recurses, so empty buckets cost
		// one more recursion each.
		if (!NextStack()) return false;
		int num = (int)fSteps.Current;
		fFrame = fStack.LevelBuckets[num].GetEnumerator();
		return MoveNext();
	}

	public void Reset()
	{
		throw new NotSupportedException();
	}

	private bool NextStack()
	{
		while (fSteps.MoveNext())
		{
			int num = (int)fSteps.Current;
			if (!fStack.LevelBuckets.ContainsKey(num)) continue;
			fFrame = fStack.LevelBuckets[num].GetEnumerator();
			return true;
		}

		return false;
	}
}
