/*
 * Keeps the element visuals produced for each header item of a section, adding and removing them
 * as the section's header collection changes. The factory builds each header's visuals using the
 * stored stack and row counts. The visuals go both into a per-header dictionary, used for removal,
 * and into a flat set exposed as Children. Connect hides the group and Disconnect shows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
	internal class LayerGroup : VisuBase, IWire, ElementVisuBase, ElementVisu, IDisposable
	{
		public LayerGroup(ISectionItem soundSourceValue, IWireLister factory, int objectsPerStack, int objectsPerRow)
		{
			soundSource = soundSourceValue;
			this.factory = factory;
			this.objectsPerStack = objectsPerStack;
			this.objectsPerRow = objectsPerRow;
			addXCurves(soundSource.Headers);
			soundSource.HeadersAdded += addXCurves;
			soundSource.HeadersRemoved += removeXCurves;
		}

		public override ICollection<ElementVisu> Children
		{
			get
			{
				return allElements;
			}
		}

		public void Dispose()
		{
			soundSource.HeadersAdded -= addXCurves;
			soundSource.HeadersRemoved -= removeXCurves;
			foreach (var element in xCurveVisus.Values.SelectMany(e => e.OfType<ElementVisuBase>()))
			{
				((IDisposable)element).Dispose();
			}
		}

		#region IWire interface

		public void Connect()
		{
			IsVisible = false;
		}

		public void Disconnect()
		{
			IsVisible = true;
		}

		#endregion

		#region Private Handles X-Curve visualization

		private void removeXCurves(IEnumerable<IHeaderItem> sources)
		{
			List<ElementVisu> elementsToRemove = new List<ElementVisu>();
			foreach (IHeaderItem xCurve in sources)
			{
				// A header not present in the dictionary throws KeyNotFoundException here.
				elementsToRemove.AddRange(xCurveVisus[xCurve]);
				xCurveVisus.Remove(xCurve);
			}

			foreach (ElementVisu element in elementsToRemove)
			{
				allElements.Remove(element);
				if (element is ElementVisuBase disposable)
				{
					((IDisposable)disposable).Dispose();
				}
			}

			// Elements are gathered first and removed afterward, and qkoj receives the whole batch
			// in one call.
			qkoj(elementsToRemove);
		}

		private void addXCurves(IEnumerable<IHeaderItem> sources)
		{
			List<ElementVisu> elementsToAdd = new List<ElementVisu>();

			foreach (IHeaderItem xCurve in sources)
			{
				// ToArray materializes the factory result once, so the dictionary entry and the
				// set hold the same instances.
				var visus = factory.ListWires(xCurve, objectsPerStack, objectsPerRow).Cast<ElementVisu>().ToArray();
				elementsToAdd.AddRange(visus);
				allElements.UnionWith(visus);
				// Adding a header that is already present throws ArgumentException.
				xCurveVisus.Add(xCurve, visus);
			}

			qkoi(elementsToAdd);
		}
		#endregion

		#region Fields

		private readonly HashSet<ElementVisu> allElements = new HashSet<ElementVisu>();
		private readonly Dictionary<IHeaderItem, IEnumerable<ElementVisu>> xCurveVisus = new Dictionary<IHeaderItem, IEnumerable<ElementVisu>>();

		private readonly ISectionItem soundSource;
		private readonly IWireLister factory;
		private readonly int objectsPerStack;
		private readonly int objectsPerRow;

		#endregion
	}
}
