/*
 * Immutable two-value tuple with value equality: Equals and GetHashCode compare both members
 * through their default equality comparers, and ToString prints them.
 */
using System;
using System.Collections.Generic;

internal sealed class Pair<TFirst, TSecond>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly TFirst first;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly TSecond second;
	public TFirst First
	{
		get
		{
			return first;
		}
	}
	public TSecond Second
	{
		get
		{
			return second;
		}
	}
	[System.Diagnostics.DebuggerHidden]
	public Pair(TFirst first, TSecond second)
	{
		this.first = first;
		this.second = second;
	}
	[System.Diagnostics.DebuggerHidden]
	public override bool Equals(Object obj)
	{
		// as yields null for null or any other type, including a Pair with different type
		// arguments, so Equals returns false in those cases.
		Pair<TFirst, TSecond> other = obj as Pair<TFirst, TSecond>;
		return other != null && EqualityComparer<TFirst>.Default.Equals(first, other.first) && EqualityComparer<TSecond>.Default.Equals(second, other.second);
	}
	[System.Diagnostics.DebuggerHidden]
	public override int GetHashCode()
	{
		// Adds the first member's hash to a fixed seed, multiplies by a constant and adds the
		// second member's hash; the default comparer hashes a null member as 0.
		return (unchecked(-2115354248 * -1521134295) + EqualityComparer<TFirst>.Default.GetHashCode(first)) * -1521134295 + EqualityComparer<TSecond>.Default.GetHashCode(second);
	}
	[System.Diagnostics.DebuggerHidden]
	public override string ToString()
	{
		// Labels are fixed as Text and i whatever the members hold, and doubled braces print
		// literal braces, giving { Text = a, i = 1 } for the values a and 1.
		return String.Format(null, "{{ Text = {0}, i = {1} }}", new Object[] { first == null ? null : first.ToString(), second == null ? null : second.ToString() });
	}
}
