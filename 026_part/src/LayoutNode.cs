/*
 * Builds a tree node from a NodeSource. It keeps the Clone() results of the source's polygons,
 * lines, arcs and texts that have enough points. For each cell it keeps a clone, a bound from the
 * IBoundsProvider and a visibility flag. A child's scope is the parent's combined with its own
 * through NodeScope.Clone, and the child is active only when its parent is too. RecomputeScope and
 * RecomputeActive push these down the tree, and Rebuild re-reads the source.
 */
using Anchor = BoundingBox;
using CellIndex = TextLabelBase;
using NodeScope = Bounds;
using LineElement = StyledPolygonBase;
using ArcElement = ColoredPolygonBase;
using PolygonElement = PolylineBase;
using TextElement = FilledPolygonBase;
using System;
using System.Collections.Generic;


public class LayoutNode
{
	private readonly NodeSource fLayer;
	private readonly LayoutNode fParent;
	private readonly HashSet<LayoutNode> fChildren;
	private NodeScope fScope;
	private bool fActive;
	private int fDepth;
	private readonly List<LineElement> fLines;
	private readonly List<ArcElement> fArcs;
	private readonly List<PolygonElement> fPolygons;
	private readonly List<TextElement> fTexts;
	private readonly List<CellIndex> fCells;
	private readonly bool fClosed;
	/// <summary>
	/// Cells, Anchors and Flags are parallel: entry i in each belongs to the same source cell.
	/// </summary>
	private readonly List<Anchor?> fAnchors;
	private readonly List<bool> fFlags;
	private readonly IBoundsProvider fBoundsProvider;

	internal LayoutNode(NodeSource frame, IBoundsProvider boundsProvider, LayoutNode parent = null)
	{
		fChildren = new HashSet<LayoutNode>();
		fLines = new List<LineElement>();
		fArcs = new List<ArcElement>();
		fPolygons = new List<PolygonElement>();
		fTexts = new List<TextElement>();
		fCells = new List<CellIndex>();
		fAnchors = new List<Anchor?>();
		fFlags = new List<bool>();
		fLayer = frame;
		fDepth = frame.Depth;
		fBoundsProvider = boundsProvider;
		fClosed = fLayer.IsClosed;
		// A root takes the source's scope and active state as they are. A child registers with its
		// parent and combines both values with the parent's, so the parent must already be
		// constructed.
		if (parent == null)
		{
			fScope = frame.Scope.Clone();
			fActive = frame.IsActive;
		}
		else
		{
			fParent = parent;
			fParent.AddChild(this);
			fScope = NodeScope.Clone(parent.fScope, frame.Scope);
			fActive = frame.IsActive && fParent.IsActive;
		}
		// Rebuild runs last because RebuildAnchors reads fScope.
		Rebuild();
	}

	private void AddChild(LayoutNode child)
	{
		fChildren.Add(child);
	}

	private void _RebuildShapes()
	{
		fPolygons.Clear();
		foreach (PolygonElement polygon in fLayer.Polygons)
		{
			// Minimum point counts differ by kind: polygons and arcs keep 2 or more, lines and
			// texts need 3 or more, and shorter elements are dropped without notice.
			if (polygon.Points.Count >= 2)
			{
				fPolygons.Add(polygon.Clone());
			}
		}

		fLines.Clear();
		foreach (LineElement line in fLayer.Lines)
		{
			if (line.Points.Count >= 3)
			{
				fLines.Add(line.Clone());
			}
		}

		fArcs.Clear();
		foreach (ArcElement arc in fLayer.Arcs)
		{
			if (arc.Points.Count >= 2)
			{
				fArcs.Add(arc.Clone());
			}
		}

		fTexts.Clear();
		foreach (TextElement text in fLayer.Texts)
		{
			if (text.Points.Count >= 3)
			{
				fTexts.Add(text.Clone());
			}
		}
	}

	public void RebuildAnchors()
	{
		fCells.Clear();
		fAnchors.Clear();
		fFlags.Clear();
		// Each rebuild resets every flag to true, and an anchor entry may be null because the list
		// holds Anchor?.
		foreach (CellIndex cell in fLayer.Cells)
		{
			fCells.Add(cell.Clone());
			fAnchors.Add(fBoundsProvider.GetBounds(cell, fScope, fLayer.PickRange));
			fFlags.Add(true);
		}
	}


	public NodeSource Layer => fLayer;
	public int Depth => fDepth;
	public NodeScope Scope => fScope;
	public bool IsActive => fActive;


	public IList<TextElement> Texts => fTexts;
	public IList<LineElement> Lines => fLines;
	public IList<ArcElement> Arcs => fArcs;
	public IList<PolygonElement> Polygons => fPolygons;
	public IList<CellIndex> Cells => fCells;
	public bool IsClosed => fClosed;

	

	public IList<Anchor?> Anchors => fAnchors;
	public IList<bool> Flags => fFlags;

	public void DetachFromParent()
	{
		// fParent is readonly and stays set, so a detached node still reads its old parent in
		// RecomputeScope and RecomputeActive.
		fParent?.fChildren.Remove(this);
	}

	public void RecomputeScope()
	{
		// The parent's scope is updated before recursing, so each child combines the fresh value.
		// Anchors keep the old scope until RebuildAnchors runs.
		fScope = fParent != null ? NodeScope.Clone(fParent.fScope, fLayer.Scope) : fLayer.Scope.Clone();
		foreach (LayoutNode child in fChildren)
		{
			child.RecomputeScope();
		}
	}

	public void RecomputeActive()
	{
		// Top-down like RecomputeScope, so a node made inactive makes its whole subtree inactive.
		if (fParent != null)
			fActive = fParent.IsActive && fLayer.IsActive;
		else
			fActive = fLayer.IsActive;
		foreach (LayoutNode child in fChildren)
		{
			child.RecomputeActive();
		}
	}

	public void RefreshDepth()
	{
		// Only re-reads Depth from the source; children are left as they are.
		fDepth = fLayer.Depth;
	}

	public void Rebuild()
	{
		_RebuildShapes();
		RebuildAnchors();
	}

	public void SetFlag(bool visible, int index)
	{
		// index must lie within Flags, otherwise the List indexer throws
		// ArgumentOutOfRangeException.
		fFlags[index] = visible;
	}
}
