/*
 * Creates audience area overlays, passing each one the same highlight tracker, theme manager,
 * layer info, front and back drag selections and child-overlay factories that the constructor
 * received. All constructor arguments and the area are checked with Guard.NotNull. referencePoint
 * is not checked here, but the AudienceAreaOverlay constructor throws ArgumentNullException for
 * it. Because the selections and highlight tracker are shared, every overlay made by one factory
 * reacts to the same highlight and drag state, and each compares it with its own area's Payload.
 */
using S4.Core;

using S4.GUI.Interfaces;

namespace LineArrayPlugin
{
	internal class AudienceAreaOverlayFactory : IEndpointMaker
	{
		public AudienceAreaOverlayFactory(
			IObjectCollection highlightedObject,
			IDockPanel themeManager,
			IChannelIndices layerInfo,
			IObjectCollection frontDragSelection,
			IObjectCollection backDragSelection,
			IWireCreatorFrom labelsFactory,
			IWireCreator highlightingFactory)
		{
			Guard.NotNull(highlightedObject);
			Guard.NotNull(themeManager);
			Guard.NotNull(layerInfo);
			Guard.NotNull(frontDragSelection);
			Guard.NotNull(backDragSelection);
			Guard.NotNull(labelsFactory);
			Guard.NotNull(highlightingFactory);

			this.themeManager = themeManager;
			this.highlightedObject = highlightedObject;
			this.layerInfo = layerInfo;
			this.frontDragSelection = frontDragSelection;
			this.backDragSelection = backDragSelection;
			this.labelsFactory = labelsFactory;
			this.highlightingFactory = highlightingFactory;
		}

		public IWire MakeEndpoint(
			IValueControl referencePoint,
			IEditableItem area)
		{
			Guard.NotNull(area);
			return new AudienceAreaOverlay(
				referencePoint,
				area,
				this.highlightedObject,
				this.themeManager,
				this.layerInfo,
				this.frontDragSelection,
				this.backDragSelection,
				this.labelsFactory,
				this.highlightingFactory);
		}

		private readonly IWireCreatorFrom labelsFactory;
		private readonly IObjectCollection highlightedObject;
		private readonly IChannelIndices layerInfo;
		private readonly IObjectCollection backDragSelection;
		private readonly IObjectCollection frontDragSelection;
		private IDockPanel themeManager;
		private readonly IWireCreator highlightingFactory;
	}
}
