/*
 * Maintains one container of visuals for a section. It holds a wire visual for each row, plus
 * exactly one source visual: the 2D form while the section is selected and the 3D form otherwise.
 * The container is created before anything else, because both the view-mode switch and the row
 * handlers link into it. Row additions re-query the factory for the whole section and skip wires
 * whose End is already shown, and row removals unlink and dispose the matching wires. Dispose
 * detaches the three handlers and disposes the container.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
	internal class SoundSourceLayers2 : VisuBase, ElementVisuBase, ElementVisu, IDisposable
	{
		public SoundSourceLayers2(ISectionItem soundSource, IObjectCollection selectedItem, IExtentSource projectionPlane, IChannelIndices layerInfo,
			IWireSource possibleAnglesVisuFactory, IPointBuilder soundSource3DVisuFactory, IPointFactory soundSource2DVisuFactory)
		{
			Guard.NotNull(soundSource, "soundSource");
			Guard.NotNull(selectedItem, "selectedItem");
			Guard.NotNull(projectionPlane, "projectionPlane");
			Guard.NotNull(layerInfo, "layerInfo");
			Guard.NotNull(possibleAnglesVisuFactory, "possibleAnglesVisuFactory");
			Guard.NotNull(soundSource2DVisuFactory, "soundSource2DVisuFactory");
			Guard.NotNull(soundSource3DVisuFactory, "soundSource3DVisuFactory");

			qvgf = Axis.Center;

			layerInfo1300 = layerInfo;
			this.soundSource = soundSource;
			this.selectedItem = selectedItem;
			this.projectionPlane = projectionPlane;
			this.selectedItem.ValueChanged += setViewMode;
			this.possibleAnglesVisuFactory = possibleAnglesVisuFactory;
			this.soundSource3DVisuFactory = soundSource3DVisuFactory;
			this.soundSource2DVisuFactory = soundSource2DVisuFactory;

			createAnglesVisu();
			setViewMode();

			addAngles(this.soundSource.Rows);
			this.soundSource.RowsAdded += addAngles;
			this.soundSource.RowsRemoved += removeAngles;
		}

		public override ICollection<ElementVisu> Children => groupOfElements;

		public void Dispose()
		{
			selectedItem.ValueChanged -= setViewMode;
			soundSource.RowsAdded -= addAngles;
			soundSource.RowsRemoved -= removeAngles;

			allAnglesVisu.Dispose();
		}

		private void createAnglesVisu()
		{
			allAnglesVisu = new ChildViewContainer(soundSource.Owner, projectionPlane);

			groupOfElements.Add(allAnglesVisu);
		}

		private void addAngles(IEnumerable<IRowItem> anglesIds)
		{
			// The factory is asked for every wire of the section, not only the added rows, so
			// duplicates of existing children are expected.
			IWireEnd[] allAngles = possibleAnglesVisuFactory.GetWires(soundSource, allAnglesVisu.qvgd, layerInfo1300.Index10).ToArray();
			foreach (IWireEnd angleAndFocusVisu in allAngles)
			{
				// A wire counts as already shown when a child holds the very same End instance;
				// reference equality decides, not Equals. Wires that are already shown are
				// disposed instead of linked.
				bool angleVisualitionNotFound = allAnglesVisu.Children.OfType<IWireEnd>().All(angle => !ReferenceEquals(angle.End, angleAndFocusVisu.End));
				if (angleVisualitionNotFound)
					allAnglesVisu.Link(angleAndFocusVisu);
				else
					((IDisposable)angleAndFocusVisu).Dispose();
			}
		}

		private void removeAngles(IEnumerable<IRowItem> anglesIds1300)
		{
			// ToArray snapshots the matches before Unlink changes Children, which would otherwise
			// break the running enumeration.
			foreach (IWireEnd angleAndFocusVisu in allAnglesVisu.Children.OfType<IWireEnd>().
				Where(angleFocusVisu => anglesIds1300.Contains(angleFocusVisu.End)).ToArray())
			{
				allAnglesVisu.Unlink(angleAndFocusVisu);
				((IDisposable)angleAndFocusVisu).Dispose();
			}
		}

		private void setViewMode(object sender)
		{
			setViewMode();
		}

		private void setViewMode()
		{
			// The old form is removed before the new one is added, so the container never holds
			// both.
			if (selectedItem.Value == soundSource.Payload)
			{
				removeSoundSource3DVisu();
				addSoundSource2DVisu();
			}
			else
			{
				removeSoundSource2DVisu();
				addSoundSource3DVisu();
			}
		}

		private void addSoundSource3DVisu()
		{
			// The null checks make each add and remove idempotent, so repeated selection events
			// leave at most one visual of each form.
			if (currentSoundSource3DVisu != null)
				return;

			currentSoundSource3DVisu = soundSource3DVisuFactory.BuildPoint(soundSource, projectionPlane, layerInfo1300.Index10, layerInfo1300.Index11);
			allAnglesVisu.Link(currentSoundSource3DVisu);
		}

		private void removeSoundSource2DVisu()
		{
			if (currentSoundSource2DVisu == null)
				return;

			allAnglesVisu.Unlink(currentSoundSource2DVisu);
			((IDisposable)currentSoundSource2DVisu).Dispose();
			currentSoundSource2DVisu = null;
		}

		private void addSoundSource2DVisu()
		{
			if (currentSoundSource2DVisu != null)
				return;

			// The 3D form is built with projectionPlane, but the 2D form is built against the
			// container's qvgd.
			currentSoundSource2DVisu = soundSource2DVisuFactory.CreatePoint(soundSource, allAnglesVisu.qvgd, layerInfo1300.Index10, layerInfo1300.Index11);
			allAnglesVisu.Link(currentSoundSource2DVisu);
		}

		private void removeSoundSource3DVisu()
		{
			if (currentSoundSource3DVisu == null)
				return;

			allAnglesVisu.Unlink(currentSoundSource3DVisu);
			((IDisposable)currentSoundSource3DVisu).Dispose();
			currentSoundSource3DVisu = null;
		}
		#region Fields

		private readonly List<ElementVisu> groupOfElements = new List<ElementVisu>();

		// Graphical Elements
		private ChildViewContainer allAnglesVisu;

		// State fields
		private IWire currentSoundSource3DVisu;
		private IWire currentSoundSource2DVisu;

		// Dependencies
		private readonly ISectionItem soundSource;
		private readonly IObjectCollection selectedItem;
		private readonly IExtentSource projectionPlane;
		private readonly IWireSource possibleAnglesVisuFactory;
		private readonly IPointBuilder soundSource3DVisuFactory;
		private readonly IPointFactory soundSource2DVisuFactory;
		private readonly IChannelIndices layerInfo1300;

		#endregion
	}
}
