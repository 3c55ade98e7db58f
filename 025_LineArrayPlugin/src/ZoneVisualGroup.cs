/*
 * Assembles the visuals of an audience zone and switches them between a selected set and an
 * unselected set. The broken-rule, reference-point and selected-profile visuals sit in the
 * selected set, and the unselected profile sits in the other. Every child item adds one area
 * visual to each set, tracked by the item's key. When the zone's payload is the current selection,
 * the selected set is activated and the other is deactivated, and the reverse happens otherwise.
 * Visuals exposes both sets as one list, rebuilt after each add or remove.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;

namespace LineArrayPlugin
{
  internal class ZoneVisualGroup : VisuBase, ElementVisuBase, ElementVisu, IDisposable
  {
    private readonly IEndpointMaker selectedAreaFactory;

    private readonly IEndpointSource unselectedAreaFactory;

    private readonly IItemContainer zone;

    private readonly IEndpointReader brokenRulesFactory;

    private readonly IEndpointBuilder selectedProfileFactory;

    private readonly IEndpointResolver unselectedProfileFactory;

    private readonly IEndpointFactory referencePointFactory;

    private readonly IObjectCollection selection;

    private readonly Dictionary<FrameInfo, IWire> selectedAreaVisus = new Dictionary<FrameInfo, IWire>();

    private readonly Dictionary<FrameInfo, IWire> unselectedAreaVisus = new Dictionary<FrameInfo, IWire>();

    private readonly List<ElementVisu> visuals = new List<ElementVisu>();

    private readonly HashSet<IWire> selectedVisus = new HashSet<IWire>();

    private readonly HashSet<IWire> unselectedVisus = new HashSet<IWire>();

    public ZoneVisualGroup(IItemContainer audienceZone, IObjectCollection selectedObject, IEndpointBuilder profileOfSelectedZoneVisuFactory, IEndpointResolver profileOfUnselectedZoneVisuFactory, IEndpointReader brokenCrossingRulesVisuFactory, IEndpointSource audienceAreaInUnselectedZoneVisuFactory, IEndpointMaker audienceAreaInSelectedZoneVisuFactory, IEndpointFactory referencePointVisuFactory)
    {
      if (audienceZone == null)
      {
        throw new ArgumentNullException("audienceZone");
      }

      if (selectedObject == null)
      {
        throw new ArgumentNullException("selectedObject");
      }

      if (profileOfSelectedZoneVisuFactory == null)
      {
        throw new ArgumentNullException("profileOfSelectedZoneVisuFactory");
      }

      if (profileOfUnselectedZoneVisuFactory == null)
      {
        throw new ArgumentNullException("profileOfUnselectedZoneVisuFactory");
      }

      if (brokenCrossingRulesVisuFactory == null)
      {
        throw new ArgumentNullException("brokenCrossingRulesVisuFactory");
      }

      if (audienceAreaInUnselectedZoneVisuFactory == null)
      {
        throw new ArgumentNullException("audienceAreaInUnselectedZoneVisuFactory");
      }

      if (audienceAreaInSelectedZoneVisuFactory == null)
      {
        throw new ArgumentNullException("audienceAreaInSelectedZoneVisuFactory");
      }

      if (referencePointVisuFactory == null)
      {
        throw new ArgumentNullException("referencePointVisuFactory");
      }

      zone = audienceZone;
      zone.ItemsAdded += OnItemsAdded;
      zone.ItemsRemoved += OnItemsRemoved;
      selection = selectedObject;
      selection.ValueChanged += OnSelectionChanged;
      selectedProfileFactory = profileOfSelectedZoneVisuFactory;
      unselectedProfileFactory = profileOfUnselectedZoneVisuFactory;
      brokenRulesFactory = brokenCrossingRulesVisuFactory;
      unselectedAreaFactory = audienceAreaInUnselectedZoneVisuFactory;
      selectedAreaFactory = audienceAreaInSelectedZoneVisuFactory;
      referencePointFactory = referencePointVisuFactory;

      // The fixed visuals join the sets here but reach Visuals only through the OnItemsAdded call
      // below. That call also sets their first activation, even when the zone has no children.
      AddBrokenRulesVisu();
      AddReferencePointVisu();
      AddProfileVisus();
      OnItemsAdded(zone.Children);
    }

    public void Dispose()
    {
      zone.ItemsAdded -= OnItemsAdded;
      zone.ItemsRemoved -= OnItemsRemoved;
      selection.ValueChanged -= OnSelectionChanged;

      // Disposes every visual still in either set, fixed and per-item alike. Area visuals removed
      // earlier were already disposed and taken out of the sets.
      foreach (var visu in unselectedVisus)
      {
        ((IDisposable)visu).Dispose();
      }

      foreach (var visu in selectedVisus)
      {
        ((IDisposable)visu).Dispose();
      }
    }

    public override ICollection<ElementVisu> Visuals => visuals;

    private void AddBrokenRulesVisu()
    {
      selectedVisus.Add(brokenRulesFactory.ReadEndpoint(zone));
    }

    private void AddReferencePointVisu()
    {
      selectedVisus.Add(referencePointFactory.CreateEndpoint(zone.Input));
    }

    private void AddProfileVisus()
    {
      selectedVisus.Add(selectedProfileFactory.BuildEndpoint(zone));
      unselectedVisus.Add(unselectedProfileFactory.ResolveEndpoint(zone));
    }

    private void UpdateActivation()
    {
      // Each selection change runs this, so the two sets always receive opposite calls.
      if (selection.Value == zone.Payload)
      {
        Activate(selectedVisus);
        Deactivate(unselectedVisus);
      }
      else
      {
        Deactivate(selectedVisus);
        Activate(unselectedVisus);
      }
    }

    /// <summary>
    /// Activation calls Disconnect on each wire. In ZoneOutlineVisual and ZoneSegmentVisual that
    /// sets IsActive and rebuilds, while the Connect call in Deactivate clears it.
    /// </summary>
    private void Activate(HashSet<IWire> wires)
    {
      foreach (var wire in wires)
      {
        wire.Disconnect();
      }
    }

    private void Deactivate(HashSet<IWire> wires)
    {
      foreach (var wire in wires)
      {
        wire.Connect();
      }
    }

    private void UpdateVisuals()
    {
      // Selected visuals come first, then unselected ones, and the order within each HashSet is
      // not fixed.
      visuals.Clear();
      visuals.AddRange(selectedVisus);
      visuals.AddRange(unselectedVisus);
    }

    private void OnItemsAdded(IEnumerable<IEditableItem> items)
    {
      var added = new List<ElementVisu>();

      foreach (var item in items)
      {
        // Each item gets a selected visual built from the zone's input and an unselected one built
        // from the zone's owner.
        IWire selectedVisu = selectedAreaFactory.MakeEndpoint(zone.Input, item);
        IWire unselectedVisu = unselectedAreaFactory.GetEndpoint(item, zone.Owner);
        added.Add(selectedVisu);
        added.Add(unselectedVisu);
        // Dictionary.Add throws on a key that is already present, so an item must not be added
        // twice.
        selectedAreaVisus.Add(item.Key, selectedVisu);
        selectedVisus.Add(selectedVisu);
        unselectedAreaVisus.Add(item.Key, unselectedVisu);
        unselectedVisus.Add(unselectedVisu);
      }

      // Activation is updated after the whole batch, so the new visuals match the current
      // selection before listeners see them.
      UpdateActivation();
      UpdateVisuals();
      RaiseChildrenAdded(added);
    }

    private void OnItemsRemoved(IEnumerable<IEditableItem> items)
    {
      var removed = new List<ElementVisu>();
      foreach (var item in items)
      {
        // A key that was never added makes the indexer throw KeyNotFoundException.
        removed.Add(selectedAreaVisus[item.Key]);
        removed.Add(unselectedAreaVisus[item.Key]);
        selectedVisus.Remove(selectedAreaVisus[item.Key]);
        unselectedVisus.Remove(unselectedAreaVisus[item.Key]);
        selectedAreaVisus.Remove(item.Key);
        unselectedAreaVisus.Remove(item.Key);
      }

      UpdateVisuals();
      RaiseChildrenRemoved(removed);
      // Disposal comes after RaiseChildrenRemoved so listeners still receive live visuals, and
      // only visuals that are ElementVisuBase are disposed.
      foreach (var visu in removed.OfType<ElementVisuBase>())
      {
        ((IDisposable)visu).Dispose();
      }
    }

    private void OnSelectionChanged(object value)
    {
      UpdateActivation();
    }
  }
}
