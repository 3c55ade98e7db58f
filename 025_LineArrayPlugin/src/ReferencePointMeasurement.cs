/*
 * Measures an editable area's Background and Foreground points against a reference point at (0,
 * referencePoint.Value). For each point it drives a horizontal, a vertical and a reference length
 * wire plus an angle arc. Between the two points it drives a span length offset to one side and a
 * span angle, giving ten child wires, and it keeps two thin reference lines in Lines directly.
 * Geometry is recomputed on reference changes, scaling X changes and area states None or Starting,
 * while theme events only rebuild the reference lines. The flag set created for the area decides
 * which children and lines are shown, and Dispose removes all fifteen subscriptions and disposes
 * the ten children.
 */
using System;
using System.Collections.Generic;
using static System.Math;

namespace LineArrayPlugin
{
  internal class ReferencePointMeasurement : OverlayBase, IChildView, ChildItem, IDisposable
  {
    private const double SpanOffset = 0.006;

    private readonly IWireLengthFactory angleSymbolVisuFactory;

    private readonly IEditableItem area;

    private readonly IFlagSet2 flags;

    private readonly int zOrder;

    private readonly IWireLookup lengthIndicatorVisuFactory;

    private readonly IValueControl referencePoint;

    private readonly IPoint2D scalingFactors;

    private readonly ThemeResources themeManager;

    private IWireWithLength spanAngle;

    private IDualEndWire spanLength;

    private BarPath foregroundReferenceLine;

    private IWireWithLength foregroundAngle;

    private IDualEndWire foregroundHorizontal;

    private IDualEndWire foregroundReference;

    private IDualEndWire foregroundVertical;

    private BarPath backgroundReferenceLine;

    private IWireWithLength backgroundAngle;

    private IDualEndWire backgroundHorizontal;

    private IDualEndWire backgroundReference;

    private IDualEndWire backgroundVertical;

    private readonly List<ChildItem> children = new List<ChildItem>();

    private readonly List<IShape> lines = new List<IShape>();

    public ReferencePointMeasurement(IValueControl referencePoint, IEditableItem area, IFlagSetFactory audienceAreaCoordinateHighlightingFactory, ThemeResources themeManager, IChannelIndices layerInfo, IWireLookup lengthIndicatorVisuFactory, IWireLengthFactory angleSymbolVisuFactory, IPoint2D scalingFactors)
    {
      qvgf = ChartAlignment.Near;
      if (referencePoint == null)
      {
        throw new ArgumentNullException("referencePoint");
      }
      if (area == null)
      {
        throw new ArgumentNullException("area");
      }
      if (audienceAreaCoordinateHighlightingFactory == null)
      {
        throw new ArgumentNullException("audienceAreaCoordinateHighlightingFactory");
      }
      if (themeManager == null)
      {
        throw new ArgumentNullException("themeManager");
      }
      if (layerInfo == null)
      {
        throw new ArgumentNullException("layerInfo");
      }
      if (lengthIndicatorVisuFactory == null)
      {
        throw new ArgumentNullException("lengthIndicatorVisuFactory");
      }
      if (angleSymbolVisuFactory == null)
      {
        throw new ArgumentNullException("angleSymbolVisuFactory");
      }
      if (scalingFactors == null)
      {
        throw new ArgumentNullException("scalingFactors");
      }
      this.referencePoint = referencePoint;
      this.area = area;
      // The flag set is created per area, and its ten events are the only triggers for visibility
      // updates.
      flags = audienceAreaCoordinateHighlightingFactory.Create(this.area);
      this.themeManager = themeManager;
      this.lengthIndicatorVisuFactory = lengthIndicatorVisuFactory;
      this.angleSymbolVisuFactory = angleSymbolVisuFactory;
      this.scalingFactors = scalingFactors;
      this.scalingFactors.XChanged += new Action(UpdateGeometry);
      zOrder = layerInfo.Index22;
      this.area.StateChanged += new Action<PlaybackState>(OnAreaStateChanged);
      this.themeManager.laxy += new Action(UpdateReferenceLines);
      this.themeManager.laxz += new Action<List<long>>(OnThemeColorsChanged);
      this.referencePoint.ValueChanged += new Action<double>(OnReferencePointChanged);
      flags.Shown += new Action(OnFlagsChanged);
      flags.Hidden += new Action(OnFlagsChanged);
      flags.Locked += new Action(OnFlagsChanged);
      flags.Unlocked += new Action(OnFlagsChanged);
      flags.Selected += new Action(OnFlagsChanged);
      flags.Deselected += new Action(OnFlagsChanged);
      flags.Grouped += new Action(OnFlagsChanged);
      flags.Ungrouped += new Action(OnFlagsChanged);
      flags.Cleaned += new Action(OnFlagsChanged);
      flags.Dirtied += new Action(OnFlagsChanged);
      // CreateChildren must come first, because UpdateGeometry and OnFlagsChanged dereference
      // every child field and both reference lines.
      CreateChildren();
      UpdateGeometry();
      OnFlagsChanged();
    }

    public override int ZOrder
    {
      get
      {
        return zOrder;
      }
    }

    public override ICollection<IShape> Lines
    {
      get
      {
        return lines;
      }
    }

    public override ICollection<ChildItem> Children
    {
      get
      {
        return children;
      }
    }

    public void Dispose()
    {
      area.StateChanged -= new Action<PlaybackState>(OnAreaStateChanged);
      themeManager.laxy -= new Action(UpdateReferenceLines);
      themeManager.laxz -= new Action<List<long>>(OnThemeColorsChanged);
      referencePoint.ValueChanged -= new Action<double>(OnReferencePointChanged);
      flags.Shown -= new Action(OnFlagsChanged);
      flags.Hidden -= new Action(OnFlagsChanged);
      flags.Locked -= new Action(OnFlagsChanged);
      flags.Unlocked -= new Action(OnFlagsChanged);
      flags.Selected -= new Action(OnFlagsChanged);
      flags.Deselected -= new Action(OnFlagsChanged);
      flags.Grouped -= new Action(OnFlagsChanged);
      flags.Ungrouped -= new Action(OnFlagsChanged);
      flags.Cleaned -= new Action(OnFlagsChanged);
      flags.Dirtied -= new Action(OnFlagsChanged);
      scalingFactors.XChanged -= new Action(UpdateGeometry);
      DisposeChildren();
    }

    private void DisposeChildren()
    {
      // Only the ten child wires are disposed; the two reference BarPaths are not disposed here.
      spanAngle.Dispose();
      spanLength.Dispose();
      foregroundAngle.Dispose();
      foregroundHorizontal.Dispose();
      foregroundReference.Dispose();
      foregroundVertical.Dispose();
      backgroundAngle.Dispose();
      backgroundHorizontal.Dispose();
      backgroundReference.Dispose();
      backgroundVertical.Dispose();
    }

    private void OnFlagsChanged()
    {
      // Any of the ten flag events re-evaluates all children and both lines, so the handler needs
      // no arguments.
      UpdateChildVisibility();
      UpdateLines();
      qkol();
    }

    private void UpdateLines()
    {
      // Rebuilt from scratch so a line is never listed twice. The background line follows IsLocked
      // and the foreground line follows IsDirty, the same flags passed to SetVisible for
      // backgroundAngle and foregroundAngle.
      lines.Clear();
      if (flags.IsLocked)
      {
        lines.Add(backgroundReferenceLine);
      }
      if (flags.IsDirty)
      {
        lines.Add(foregroundReferenceLine);
      }
    }

    private void UpdateReferenceLines()
    {
      Point2D origin = new Point2D(0.0, referencePoint.Value);
      // Both lines are new BarPath instances, so UpdateLines must run afterwards; otherwise lines
      // would keep the previous shapes.
      backgroundReferenceLine = CreateLine(origin, area.Background);
      foregroundReferenceLine = CreateLine(origin, area.Foreground);
      UpdateLines();
      qkol();
    }

    private void CreateChildren()
    {
      // All wires share this overlay's zOrder, and the angle arcs start at 0 until
      // UpdateMeasurements sets their Length.
      backgroundHorizontal = lengthIndicatorVisuFactory.FindWire(zOrder);
      backgroundVertical = lengthIndicatorVisuFactory.FindWire(zOrder);
      backgroundReference = lengthIndicatorVisuFactory.FindWire(zOrder);
      backgroundAngle = angleSymbolVisuFactory.CreateWireWithLength(zOrder, 0.0);
      foregroundHorizontal = lengthIndicatorVisuFactory.FindWire(zOrder);
      foregroundVertical = lengthIndicatorVisuFactory.FindWire(zOrder);
      foregroundReference = lengthIndicatorVisuFactory.FindWire(zOrder);
      foregroundAngle = angleSymbolVisuFactory.CreateWireWithLength(zOrder, 0.0);
      backgroundReferenceLine = CreateLine(Point2D.remv(), Point2D.remv());
      foregroundReferenceLine = CreateLine(Point2D.remv(), Point2D.remv());
      spanLength = lengthIndicatorVisuFactory.FindWire(zOrder);
      spanAngle = angleSymbolVisuFactory.CreateWireWithLength(zOrder, 0.0);
      // The two reference lines are not added to children; they are reached through Lines instead.
      children.Add(backgroundHorizontal);
      children.Add(backgroundVertical);
      children.Add(backgroundReference);
      children.Add(backgroundAngle);
      children.Add(foregroundHorizontal);
      children.Add(foregroundVertical);
      children.Add(foregroundReference);
      children.Add(foregroundAngle);
      children.Add(spanLength);
      children.Add(spanAngle);
    }

    private void OnReferencePointChanged(double value)
    {
      UpdateGeometry();
    }

    private void UpdateGeometry()
    {
      // Measurements run first, then the reference lines, whose rebuild ends with qkol.
      UpdateMeasurements();
      UpdateReferenceLines();
    }

    private void UpdateMeasurements()
    {
      Point2D origin = new Point2D(0.0, referencePoint.Value);
      // Angle in radians from the reference origin to Background: with referencePoint.Value = 1
      // and Background (3, 4) this is Atan2(3, 3) = π/4. num2 does the same for Foreground, and
      // num3 is the direction from Background to Foreground.
      double num = Atan2(area.Background.Y - referencePoint.Value, area.Background.X);
      double num2 = Atan2(area.Foreground.Y - referencePoint.Value, area.Foreground.X);
      double num3 = Atan2(area.Foreground.Y - area.Background.Y, area.Foreground.X - area.Background.X);
      // The horizontal wire starts on the y axis at Background's height and the vertical wire
      // starts on the x axis below it; both end at Background.
      backgroundHorizontal.StartPoint = new Point2D(0.0, area.Background.Y);
      backgroundHorizontal.EndPoint = area.Background;
      backgroundVertical.StartPoint = new Point2D(area.Background.X, 0.0);
      backgroundVertical.EndPoint = area.Background;
      backgroundReference.StartPoint = origin;
      backgroundReference.EndPoint = area.Background;
      // Each angle arc's qvgd.chsv.dqde is set to the point its angle is measured from: the
      // reference origin here, and Background for spanAngle.
      backgroundAngle.qvgd.chsv.dqde = origin;
      backgroundAngle.Length = num;
      foregroundHorizontal.StartPoint = new Point2D(0.0, area.Foreground.Y);
      foregroundHorizontal.EndPoint = area.Foreground;
      foregroundVertical.StartPoint = new Point2D(area.Foreground.X, 0.0);
      foregroundVertical.EndPoint = area.Foreground;
      foregroundReference.StartPoint = origin;
      foregroundReference.EndPoint = area.Foreground;
      foregroundAngle.qvgd.chsv.dqde = origin;
      foregroundAngle.Length = num2;
      // The offset (0, -0.006 × scalingFactors.X), which is (0, -0.006) when X = 1, is passed
      // through Rotation(num3).toyf. Adding the same vector to both ends moves the span line
      // without changing its length.
      Point2D vector = new Rotation(num3).toyf(new Point2D(0.0, -0.006 * scalingFactors.X));
      spanLength.StartPoint = area.Background + vector;
      spanLength.EndPoint = area.Foreground + vector;
      spanAngle.qvgd.chsv.dqde = area.Background;
      spanAngle.Length = num3;
    }

    private void OnAreaStateChanged(PlaybackState state)
    {
      // Only None and Starting trigger a recompute; every other state returns without touching
      // geometry.
      if (state != PlaybackState.None && state != PlaybackState.Starting)
      {
        return;
      }
      UpdateGeometry();
    }

    private void OnThemeColorsChanged(List<long> changedColors)
    {
      // Any theme color change rebuilds the lines, because CreateLine reads GetLineColor each time
      // it runs.
      UpdateReferenceLines();
    }

    private ThemeColor GetLineColor()
    {
      return themeManager.GetColor("ColorPlot");
    }

    private BarPath CreateLine(Point2D start, Point2D end)
    {
      return new BarPath(new List<Point2D>
      {
        start,
        end
      }, GetLineColor(), 0.0001, global::FillMode.None, LineCap.Flat);
    }

    private void UpdateChildVisibility()
    {
      // Each child follows exactly one flag; the pairing is fixed here and does not depend on the
      // order of children.
      SetVisible(flags.IsVisible, backgroundHorizontal);
      SetVisible(flags.IsEnabled, backgroundVertical);
      SetVisible(flags.IsSelected, backgroundReference);
      SetVisible(flags.IsLocked, backgroundAngle);
      SetVisible(flags.IsHidden, foregroundHorizontal);
      SetVisible(flags.IsGrouped, foregroundVertical);
      SetVisible(flags.IsReadOnly, foregroundReference);
      SetVisible(flags.IsDirty, foregroundAngle);
      SetVisible(flags.IsPinned, spanLength);
      SetVisible(flags.IsExpanded, spanAngle);
    }

    private void SetVisible(bool visible, IWire wire)
    {
      // A true value calls Disconnect and a false one calls Connect; on AngleArcVisual and
      // ColorPlotVisual these set qvga to true and to false respectively.
      if (visible)
      {
        wire.Disconnect();
        return;
      }
      wire.Connect();
    }
  }
}
