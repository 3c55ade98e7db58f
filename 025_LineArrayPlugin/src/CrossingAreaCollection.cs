/*
 * Keeps one CrossingAreaOverlay per item of the collection the connector returns for a container,
 * keyed by the item's Content, and exposes them as children. Items already present are wrapped in
 * the constructor without raising an event. Later Added and Removed events create or drop overlays
 * and raise OnChildrenAdded or OnChildrenRemoved with the affected overlays. Dispose detaches both
 * handlers and disposes the item collection.
 */
using System;
using System.Collections.Generic;

using S4.Core;

using S4.GUI.Interfaces;

namespace LineArrayPlugin
{
	internal class CrossingAreaCollection : VisuBase, IWire, ElementVisuBase, ElementVisu, IDisposable
	{
		public CrossingAreaCollection(
			IItemContainer container, 
			IConnector2 connector,
			IDockPanel themeManager,
			IChannelIndices layerInfo,
			IWireFromSource wireSource)
		{
			this.areas = connector.Connect(container);

			this.areas.Added += onAreasAdded;
			this.areas.Removed += onAreasRemoved;

			this.themeManager = themeManager;

			this.layerInfo = layerInfo;
			this.wireSource = wireSource;

			this.onAreasAdded();
		}

		public override ICollection<ElementVisu> Children
		{
			// Returns a fresh list each time, so changing the result does not change the overlays
			// dictionary.
			get { return new List<ElementVisu>(this.overlays.Values); }
		}

		public void Dispose()
		{
			this.areas.Added -= onAreasAdded;
			this.areas.Removed -= onAreasRemoved;
			this.areas.Dispose();
		}

		public void Disconnect() { Visible = true; }

		public void Connect() { Visible = false; }

		private void onAreasAdded()
		{
			List<ElementVisu> newPlugins = new List<ElementVisu>();

			foreach (IContentItem element in this.areas.Items)
			{
				CrossingAreaOverlay plugin = new CrossingAreaOverlay(element, this.themeManager, this.layerInfo, this.wireSource);

				// Dictionary.Add throws ArgumentException if two items share the same Content.
				this.overlays.Add(element.Content, plugin);
				newPlugins.Add(plugin);
			}
		}

		private void onAreasAdded(IEnumerable<IContentItem> addedAreas)
		{
			List<ElementVisu> newPlugins = new List<ElementVisu>();

			foreach (IContentItem element in addedAreas)
			{
				CrossingAreaOverlay plugin = new CrossingAreaOverlay(element, this.themeManager, this.layerInfo, this.wireSource);

				// Dictionary.Add throws ArgumentException if an added item's Content already has
				// an overlay.
				this.overlays.Add(element.Content, plugin);
				newPlugins.Add(plugin);
			}

			// EVENT INVOKE
			base.OnChildrenAdded(newPlugins);
		}

		private void onAreasRemoved(IEnumerable<IContentItem> removedAreas)
		{
			List<ElementVisu> deletedPlugins = new List<ElementVisu>();

			foreach (IContentItem element in removedAreas)
			{
				// The indexer throws KeyNotFoundException for a removed item whose Content has no
				// overlay.
				deletedPlugins.Add(this.overlays[element.Content]);
				this.overlays.Remove(element.Content);
			}

			// EVENT INVOKE
			base.OnChildrenRemoved(deletedPlugins);
		}

		private readonly IItemCollection areas;
		private readonly IDockPanel themeManager;
		private readonly IChannelIndices layerInfo;
		private readonly IWireFromSource wireSource;

		private readonly Dictionary<FrameInfo, CrossingAreaOverlay> overlays = new Dictionary<FrameInfo, CrossingAreaOverlay>();
	}
}
