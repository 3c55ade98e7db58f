/*
 * Abstract base for editors that hold a non-empty list of edit modes, a context identity, a group
 * of items and a current mode. Construction validates the mode list and starts with an empty
 * ItemGroup. The pointer, drag, key and cancel hooks are empty virtuals for subclasses to
 * override.
 */
using ItemKey = ObjectIdentity;
using System;
using System.Collections.Generic;
using System.Linq;

public abstract class EditorBase : lwej
{
	private System.Collections.Generic.ICollection<lwep> editModes;
	private AttachOptions group;
	private lwek mode;
	/// <summary>
	/// Wraps the single mode in an array, so a null mode is rejected by the element check in the
	/// main constructor.
	/// </summary>
	protected EditorBase(lwep editMode) : this(new lwep[] { editMode })
	{
	}
	private readonly ItemKey context = new ItemKey();
	protected EditorBase(System.Collections.Generic.IEnumerable<lwep> editModes) : base()
	{
		if (editModes == null)
		{
			throw new System.ArgumentNullException("editModes");
		}
		// Copied into a new List, so later changes to the caller's sequence do not reach
		// EditModes, and the input is enumerated only once.
		EditModes = new System.Collections.Generic.List<lwep>(editModes);
		if (!EditModes.Any<lwep>())
		{
			throw new System.ArgumentException("At least one edit mode is required.", "editModes");
		}
		// The null-element predicate is created on first use and cached in a static field; a list
		// containing any null throws ArgumentException.
		if (EditModes.Any<lwep>(NullChecks.NullModeFilter == null ? (NullChecks.NullModeFilter = new Func<lwep, bool>(NullChecks.Instance.IsNullMode))
 : NullChecks.NullModeFilter))
		{
			throw new System.ArgumentException("Invalid edit mode (null).", "editModes");
		}
		// Group starts as an empty ItemGroup; Mode is not assigned here and keeps its default
		// until a subclass sets it.
		Group = new ItemGroup();
	}
	public ItemKey Context
	{
		get
		{
			return context;
		}
	}
	public System.Collections.Generic.ICollection<lwep> EditModes
	{
		get
		{
			return editModes;
		}
		private set
		{
			editModes = value;
		}
	}
	public AttachOptions Group
	{
		get
		{
			return group;
		}
		protected set
		{
			group = value;
		}
	}
	public virtual lwek Mode
	{
		get
		{
			return mode;
		}
		protected set
		{
			mode = value;
		}
	}
	/// <summary>
	/// The default does nothing, and the same holds for every hook down to OnCancel.
	/// </summary>
	public virtual void OnPointerDown(ItemKey key, Point2D point)
	{
	}
	public virtual void OnPointerMove(ItemKey key, Point2D point)
	{
	}
	public virtual void OnPointerUp(ItemKey key, Point2D point)
	{
	}
	public virtual void OnDragStart(ItemKey key, Point2D point)
	{
	}
	public virtual void OnDragMove(ItemKey key, Point2D point)
	{
	}
	public virtual void OnDragEnd(ItemKey key, Point2D point)
	{
	}
	public virtual void OnKeyDown(ItemKey key, Point2D point)
	{
	}
	public virtual void OnKeyUp(ItemKey key, Point2D point)
	{
	}
	public virtual void OnCancel(ItemKey key)
	{
	}
	[System.Serializable]
	private sealed class NullChecks
	{
		public static Func<lwep, bool> NullModeFilter;
		public static readonly NullChecks Instance = new NullChecks();
		public NullChecks()
		{
		}
		internal bool IsNullMode(lwep mode)
		{
			return mode == null;
		}
	}
}
