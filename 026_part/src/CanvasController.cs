/*
 * Connects a canvas view to a visual model and an ObjectGraph. Model extent changes and graph
 * changes reset the view. A model modification also resizes every registered DrawItem, refreshes
 * the graph, resets the view and raises StateChanged. Input events from the view go to the
 * DrawItems in fImageMap, which are keyed by each item's Info. Most public properties pass
 * straight through to the model or the view, and length values are converted by ToMM on read and
 * ToPixels on write.
 */
using ChangeRequest = CursorKind;
using ItemKey = ObjectIdentity;
using PageSetup = TextAlignment;
using ChangeNotifier = EventHelper;
using KeyInfo = Key;
using DragMode = MouseButtonIndex;
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;


public class CanvasController :
	ViewBase
{
	private readonly ICanvasView fView;
	private readonly ObjectGraph fViewController;
	private IVisualObject fModel;
	private BrushStyle fBrush;
	/// <summary>
	/// Backing delegate for StateChanged, changed only through the compare-exchange accessors and
	/// invoked at the end of Update.
	/// </summary>
	private Action fViewControllerVisibleChanged;
	/// <summary>
	/// Every view handler iterates this map, so adding or removing entries from inside an item
	/// callback would break the running foreach.
	/// </summary>
	private readonly Dictionary<ItemKey, DrawItem> fImageMap = new Dictionary<ItemKey, DrawItem>();

	/// <summary>
	/// The model and Extent subscriptions are moved by SetDocument when the model is swapped, while
	/// the graph and view subscriptions stay for the controller's lifetime.
	/// </summary>
	public CanvasController(IVisualObject model, ICanvasView view, ObjectGraph viewController)
	{
		fView = view;
		fModel = model;
		fModel.Modified += Update;
		fModel.Extent.AreaChanged += _VisibleLayersChanged;
		fViewController = viewController;
		fViewController.Changed += _VisibleLayersChanged;

		// Setting up event receives from the view
		fView.Loaded += _OnLoaded;
		fView.ItemAttached += _OnItemAttached;
		fView.Selected += _OnSelected;
		fView.PointerPressed += _OnPointerPressed;
		fView.PointerReleased += _OnPointerReleased;
		fView.Focused += _OnFocused;
		fView.PointerMoved += _OnPointerMoved;
		fView.Cleared += _OnCleared;
		fView.KeyDown += _KeyDown;
		fView.KeyUp += _KeyUp;
	}

	#region Public

	public bool IsEnabled
	{
		get => fViewController.EnumerateNodeSets;
		// Every assignment resets the view, even when the value is unchanged.
		set
		{
			fViewController.EnumerateNodeSets = value;
			_VisibleLayersChanged();
		}
	}

	public IEnumerable<int> EnabledIds => fViewController.EnabledIds;

	public PageMargins CanvasBounds
	{
		get
		{
			return new PageMargins(ToMM(fModel.Fill.MargineLeft), ToMM(fModel.Fill.MargineRight), ToMM(fModel.Fill.MargineTop), ToMM(fModel.Fill.MargineBottom));
		}
		// Each margin is converted and truncated to int, and the view is resized to the summed
		// margins plus one before the model gets the new fill. For example, pixel margins 10, 20,
		// 5, 5 give a 31 by 11 view.
		set
		{
			FillStyle m = new FillStyle((int)ToPixels(value.Left), (int)ToPixels(value.Right), (int)ToPixels(value.Top), (int)ToPixels(value.Bottom));
			int width = m.MargineLeft + m.MargineRight + 1;
			int height = m.MargineTop + m.MargineBottom + 1;
			fView.Resize(width, height);
			fModel.Fill = m;
		}
	}

	public FillStyle Margins
	{
		get => fModel.Fill;
		set => fModel.Fill = value;
	}

	public PageSetup PageSetup
	{
		get => fModel.Stroke;
		set => fModel.Stroke = value;
	}

	public double OffsetX
	{
		get => ToMM(fModel.ScaleX);
		set => fModel.ScaleX = ToPixels(value);
	}

	public double OffsetY
	{
		get => ToMM(fModel.ScaleY);
		set => fModel.ScaleY = ToPixels(value);
	}

	public PlacementInfo ViewMode
	{
		get => fModel.Placement;
		set => fModel.Placement = value;
	}

	public double PageWidth => ToMM(fModel.Width);

	public double PageHeight => ToMM(fModel.Height);

	public ExtentBox UndoStack => fModel.Extent;

	public BrushStyle Brush
	{
		get => fBrush;
		set
		{
			// A null brush is ignored, so the view's Tint keeps the colour of the last non-null
			// brush.
			if (value is null) return;
			fBrush = value;
			fView.Tint = fBrush.Color;
		}
	}

	public PathData Selection => fModel.Geometry;

	public event Action StateChanged
	{
		// Lock-free subscribe: the combined delegate is stored only if the field still holds the
		// value that was read, otherwise the loop retries with the newer value.
		add
		{
			Action oldValue, newValue;
			do
			{
				oldValue = fViewControllerVisibleChanged;
				newValue = (Action)Delegate.Combine(oldValue, value);
			}
			while (Interlocked.CompareExchange(ref fViewControllerVisibleChanged, newValue, oldValue) != oldValue);
		}
		// Same retry loop as add, using Delegate.Remove; removing a handler that isn't subscribed
		// leaves the field unchanged.
		remove
		{
			Action oldValue, newValue;
			do
			{
				oldValue = fViewControllerVisibleChanged;
				newValue = (Action)Delegate.Remove(oldValue, value);
			}
			while (Interlocked.CompareExchange(ref fViewControllerVisibleChanged, newValue, oldValue) != oldValue);
		}
	}

	/// <summary>
	/// The early return keeps duplicates out of EnabledIds and avoids resetting the view for
	/// nothing; DisableId does the same for absent ids.
	/// </summary>
	public void EnableId(int id)
	{
		if (fViewController.EnabledIds.Contains(id)) return;
		fViewController.EnabledIds.Add(id);
		_VisibleLayersChanged();
	}

	public void DisableId(int id)
	{
		if (!fViewController.EnabledIds.Contains(id)) return;
		fViewController.EnabledIds.Remove(id);
		_VisibleLayersChanged();
	}

	public void AddItem(ChangeRequest request)
	{
		fView.ApplyChange(request);
	}

	public void AddNodes(IEnumerable<NodeSource> nodes)
	{
		fViewController.AddItems(nodes);
	}

	public void AddKeys(IEnumerable<ItemKey> keys)
	{
		fViewController.AddItems(keys);
	}

	public object GetCanvas()
	{
		return fView;
	}

	/// <summary>
	/// The item is sized to the current model before it is mapped by its Info, and a second item
	/// with the same Info makes Dictionary.Add throw.
	/// </summary>
	public void RegisterItem(DrawItem drawningImage)
	{
		drawningImage.AddArea(fModel.Width, fModel.Height);
		fImageMap.Add(drawningImage.Info, drawningImage);
	}

	/// <summary>
	/// Removing an unknown key does nothing.
	/// </summary>
	public void UnregisterItem(ItemKey key)
	{
		fImageMap.Remove(key);
	}

	public bool ShowRulers
	{
		get => fView.IsSelected;
		set => fView.IsSelected = value;
	}

	public int GridSpacing
	{
		get => fView.ZOrder;
		set => fView.ZOrder = value;
	}

	public bool SnapToGrid
	{
		get => fView.IsEnabledFlag;
		set => fView.IsEnabledFlag = value;
	}

	public bool UseTransparency
	{
		get => fView.IsVisible;
		set
		{
			fView.IsVisible = value;
			// Turning transparency on replaces Brush with a transparent ColorBrush; turning it off
			// keeps the current brush.
			if (value)
			{
				Brush = new ColorBrush(System.Drawing.Color.Transparent);
			}
		}
	}

	/// <summary>
	/// Only the model subscriptions move to the new model; nothing here refreshes the graph or
	/// resets the view.
	/// </summary>
	internal void SetDocument(IVisualObject model)
	{
		fModel.Modified -= Update;
		fModel.Extent.AreaChanged -= _VisibleLayersChanged;
		fModel = model;
		fModel.Modified += Update;
		fModel.Extent.AreaChanged += _VisibleLayersChanged;
	}

	private IEnumerable<DrawItem> Items => fImageMap.Values;



	#endregion

	#region Private Mithods
	/// <summary>
	/// ToPixels multiplies by Units.Ratio and the constant and ToMM divides by both, so
	/// ToMM(ToPixels(x)) gives x back up to floating-point rounding.
	/// </summary>
	private double ToMM(double x)
	{
		return x / Units.Ratio / 39.37007874015748;
	}

	private double ToPixels(double x)
	{
		return x * Units.Ratio * 39.37007874015748;
	}

	private void _OnLoaded()
	{
		// Stores the view's column and row counts in the model's Offset.
		fModel.Offset = new Tuple<int, int>(fView.Columns, fView.Rows);
	}

	private void _OnItemAttached(DrawItem item, ItemKey key)
	{
		item.Attach(key);
	}

	private void _OnSelected(Point2D point)
	{
		// The point is translated once through the model, and each item receives both the
		// translated and the raw point.
		var e = ConvertPoint(point);
		foreach (var image in Items)
			image.MouseScrolled(e, point);
	}

	private Point2D ConvertPoint(Point2D point)
	{
		return fModel.Translate(point);
	}

	private void _KeyDown(KeyInfo args)
	{
		foreach (DrawItem image in fImageMap.Values)
		{
			image.KeyDown(args);
		}
	}

	private void _KeyUp(KeyInfo args)
	{
		foreach (DrawItem image in fImageMap.Values)
		{
			image.KeyUp(args);
		}
	}

	private void _OnPointerPressed(DragMode mode, Point2D point)
	{
		// Presses with DragMode.None are dropped; the point itself is never passed on.
		if (mode == DragMode.None) return;
		foreach (DrawItem image in fImageMap.Values)
		{
			image.PointerPressed(mode);
		}
	}

	private void _OnPointerReleased(DragMode mode, Point2D point)
	{
		if (mode == DragMode.None) return;
		// options is shared across the loop and passed by ref, so each item's TryGetAttachOptions
		// starts from whatever an earlier item left in it. Under DragMode.Attach, items that
		// supply options are attached by the view and get no PointerReleased; every other mode
		// goes to PointerReleased.
		AttachOptions options = default;
		foreach (DrawItem image in fImageMap.Values)
		{
			if (mode == DragMode.Attach && image.TryGetAttachOptions(ref options))
				fView.Attach(image, options);
			else
				image.PointerReleased(mode);
		}
	}

	private void _OnFocused(Point2D point)
	{
		foreach (DrawItem image in fImageMap.Values)
		{
			image.Focus();
		}
	}

	private void _OnPointerMoved(DragMode mode, Point2D point)
	{
		// Unlike press and release, moves are forwarded even for DragMode.None.
		foreach (DrawItem image in fImageMap.Values)
		{
			image.PointerMoved(mode);
		}
	}

	private void _OnCleared()
	{
		foreach (DrawItem image in fImageMap.Values)
		{
			image.Clear();
		}
	}

	private void _VisibleLayersChanged()
	{
		fView.Reset();
	}

	private void Update()
	{
		// Items are resized to the new model size before the graph refresh and view reset, and
		// StateChanged is raised only after all of these.
		foreach (DrawItem image in fImageMap.Values)
		{
			image.AddArea(fModel.Width, fModel.Height);
		}
		fViewController.Refresh();
		_VisibleLayersChanged();
		ChangeNotifier.Raise(fViewControllerVisibleChanged);
	}
	#endregion
	
}
