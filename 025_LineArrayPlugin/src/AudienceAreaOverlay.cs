/*
 * Draws an editable audience area as a solid front line from Background to Foreground and a dotted
 * back line shifted along y by Opacity. It also hosts child overlays: two drag handles, plus
 * front/back labels and coordinate highlighting made by the injected factories. Line thickness and
 * the reported State depend on whether the shared highlighted object equals this area's Payload.
 * Theme, highlight and playback events all lead to the parameterless onThemeChanged, which works
 * under syncRoot and only while visible: it refreshes the color, rebuilds both lines and moves the
 * handles to the area's end points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using BRASATRA.Drawing.Themes.Interfaces;
using S4.GUI.Interfaces;

namespace LineArrayPlugin
{
	internal class AudienceAreaOverlay : VisuBase, IWire, ElementVisuBase, ElementVisu, IDisposable
	{
		public AudienceAreaOverlay(
			IValueControl referencePoint,
			IEditableItem area,
			IObjectCollection highlightedObject,
			IDockPanel themeManager,
			IChannelIndices layerInfo,
			IObjectCollection singleSelectionForFrontDrag,
			IObjectCollection singleSelectionForBackDrag,
			IWireCreatorFrom areaFrontBackLabelsVisuFactory,
			IWireCreator areaCoordinateHighlightingVisuFactory)
		{
			// Every dependency is required; a null throws ArgumentNullException naming the
			// parameter.
			if (referencePoint == null) throw new ArgumentNullException("referencePoint");
			if (area == null) throw new ArgumentNullException("area");
			if (highlightedObject == null) throw new ArgumentNullException("highlightedObject");
			if (themeManager == null) throw new ArgumentNullException("themeManager");
			if (layerInfo == null) throw new ArgumentNullException("layerInfo");
			if (singleSelectionForFrontDrag == null) throw new ArgumentNullException("singleSelectionForFrontDrag");
			if (singleSelectionForBackDrag == null) throw new ArgumentNullException("singleSelectionForBackDrag");
			if (areaFrontBackLabelsVisuFactory == null) throw new ArgumentNullException("areaFrontBackLabelsVisuFactory");
			if (areaCoordinateHighlightingVisuFactory == null) throw new ArgumentNullException("areaCoordinateHighlightingVisuFactory");

			this.SortingAxis = Axis.VisualSorting;

			this.referencePoint = referencePoint;
			this.area = area;
			this.highlightingFactory = areaCoordinateHighlightingVisuFactory;
			this.labelsFactory = areaFrontBackLabelsVisuFactory;
			this.highlightedObject = highlightedObject;
			this.themeManager = themeManager;
			this.layerInfo = layerInfo;
			this.frontDragSelection = singleSelectionForFrontDrag;
			this.backDragSelection = singleSelectionForBackDrag;

			this.area.StateChanged += onAreaCoordinatesChanged;
			this.highlightedObject.ValueChanged += onHighlightedObjectChanged;
			this.themeManager.ThemeChanged += onThemeChanged;
			this.themeManager.ColorsRemovedFromCache += onThemeChanged;

			// The color is fetched first because onThemeChanged_Area reads it. The children must
			// exist before onThemeChanged runs, since its handle step indexes children[0] and
			// children[1].
			this.onThemeChanged_Sync_TransferFunctionShape();
			this.onThemeChanged_Sync_LineColor();
			this.onAreaCoordinatesChanged();
			this.onThemeChanged();
		}

		public override ICollection<Shape> Shapes
		{
			get
			{
				lock (this.syncRoot)
				{
					return this.shapes;
				}
			}
		}

		public override Axis RenderLayer
		{
			get
			{
				return Axis.ObjectSelection;
			}
		}

		public override int ZIndex
		{
			get
			{
				return layerInfo.Index13;
			}
		}

		public override ColorRole State
		{
			get
			{
				// A highlighted area reports MouseOffWithDrag and any other area
				// MouseOffWithDragSolid.
				return this.isHighlighted() ? ColorRole.MouseOffWithDrag : ColorRole.MouseOffWithDragSolid;
			}
		}

		public void Dispose()
		{
			this.area.StateChanged -= onAreaCoordinatesChanged;
			this.highlightedObject.ValueChanged -= onHighlightedObjectChanged;
			this.themeManager.ThemeChanged -= onThemeChanged;
			this.themeManager.ColorsRemovedFromCache -= onThemeChanged;

			// Only children that are ElementVisuBase are disposed, and each one is cast explicitly
			// to IDisposable, so each must implement it.
			foreach (ElementVisuBase editors in this.children.OfType<ElementVisuBase>())
			{
				((IDisposable)editors).Dispose();
			}
		}

		/// <summary>
		/// Showing the overlay redraws it at once, because onThemeChanged does nothing while the
		/// overlay is hidden.
		/// </summary>
		public void Disconnect() { this.Visible = true; this.onThemeChanged(); }

		public void Connect() { this.Visible = false; }

		public override ICollection<ElementVisu> Children
		{
			get { return this.children; }
		}

		/// <summary>
		/// Each call appends new children. The two handles are added first so that they sit at
		/// indexes 0 and 1 for onThemeChanged_Area_HandlePosition.
		/// </summary>
		private void onAreaCoordinatesChanged()
		{
			createAudienceAreaEditors();
			createFrontBackLabels();
			createCoordinateHighlighting();
		}

		private void createFrontBackLabels()
		{
			ElementVisuBase editor = this.labelsFactory.CreateWireFrom(
				this.area,
				this.themeManager,
				this.layerInfo);
			this.children.Add((ElementVisu)editor);
		}

		private void createCoordinateHighlighting()
		{
			ElementVisuBase highlighting = this.highlightingFactory.CreateWire(
				this.referencePoint,
				this.area,
				this.themeManager,
				this.layerInfo);
			this.children.Add((ElementVisu)highlighting);
		}

		private void onAreaCoordinatesChanged(PlaybackState state)
		{
			// Default, Starting and Stopping states redraw the lines and reposition the handles;
			// other states are ignored.
			if (state == default(PlaybackState) || state == PlaybackState.Starting || state == PlaybackState.Stopping)
			{
				this.onThemeChanged();
			}
		}

		private void createAudienceAreaEditors()
		{
			// The handle watching frontDragSelection goes to index 0 and the one watching
			// backDragSelection to index 1.
			this.children.Add(new MouseHandleOverlay(this.themeManager, this.layerInfo.Index13, this.area, this.frontDragSelection));
			this.children.Add(new MouseHandleOverlay(this.themeManager, this.layerInfo.Index13, this.area, this.backDragSelection));
		}

		private void onThemeChanged()
		{
			lock (this.syncRoot)
			{
				if (!this.Visible) return;

				this.onThemeChanged_Sync_TransferFunctionShape();
				this.onThemeChanged_Area();
				this.onThemeChanged_Area_HandlePosition();
			}
		}

		private void onThemeChanged_Sync_TransferFunctionShape()
		{
			outlineColor = themeManager.GetColor("SideView_AudienceArea_OutlineColor");
		}

		private void onThemeChanged_Sync_LineColor()
		{
		}

		private void onThemeChanged_Area()
		{
			// Both lines are recreated on each call, so shapes holds exactly the front line
			// followed by the back line.
			this.shapes.Clear();

			// Front
			List<Point2D> contourOfLine = new List<Point2D>
			{
				this.area.Background, this.area.Foreground
			};

			// Highlighted areas get ThickLineWidth and all others ThinLineWidth.
			double lineThickness = this.isHighlighted() ? ThickLineWidth : ThinLineWidth;
			this.frontLine = new OutlineVisu(
				contourOfLine,
				outlineColor,
				lineThickness,
				FillMode.Solid,
				LineCap.Center);

			// Back
			contourOfLine = new List<Point2D>
			{
				this.area.Background + new Point2D(0.0, this.area.Opacity),
				this.area.Foreground + new Point2D(0.0, this.area.Opacity)
			};

			lineThickness = this.isHighlighted() ? ThickLineWidth : ThinLineWidth;
			// The back line uses the front's end points shifted along y by Opacity. For example,
			// Background (0,0), Foreground (4,0) and Opacity 2 give a dotted line from (0,2) to
			// (4,2).
			this.backLine = new OutlineVisu(
				contourOfLine,
				outlineColor,
				lineThickness,
				FillMode.Dotted,
				LineCap.Center);

			this.shapes.Add(this.frontLine);
			this.shapes.Add(this.backLine);

			// EVENT INVOKE
			base.OnShapesChanged();
		}

		private void onThemeChanged_Area_HandlePosition()
		{
			// Places handle 0 at Background and handle 1 at Foreground, which relies on the order
			// set in createAudienceAreaEditors.
			this.children[0].qvgd.Translation.Offset = this.area.Background;
			this.children[1].qvgd.Translation.Offset = this.area.Foreground;
		}

		private bool isHighlighted()
		{
			// True only while the shared highlighted object equals this area's Payload.
			return highlightedObject.Value == area.Payload;
		}

		/// <summary>
		/// Redraws first so the new line width is already in place, then raises OnStateChanged so
		/// that State is read again.
		/// </summary>
		private void onHighlightedObjectChanged(object selectedObject)
		{
			onThemeChanged();

			// EVENT INVOKE
			base.OnStateChanged();
		}

		private void onThemeChanged(List<long> ids)
		{
			onThemeChanged();
		}

		private const double ThinLineWidth = 0.0005291666666666666;

		private const double ThickLineWidth = 0.0007937500000000000;

		private readonly IValueControl referencePoint;
		private readonly IEditableItem area;
		private readonly IWireCreator highlightingFactory;
		private readonly IWireCreatorFrom labelsFactory;
		private readonly IObjectCollection highlightedObject;
		private readonly IChannelIndices layerInfo;
		private readonly IObjectCollection backDragSelection;
		private readonly IObjectCollection frontDragSelection;
		private readonly IDockPanel themeManager;
		private OutlineVisu frontLine;
		private OutlineVisu backLine;

		private readonly List<ElementVisu> children = new List<ElementVisu>();
		private IColorSetting outlineColor;
		private readonly object syncRoot = new object();
		private readonly List<Shape> shapes = new List<Shape>();
	}
}
