/*
 * Builds the three drag tools for an editable item. All three share the objects collection, step
 * control, point transform and slider. The primary tool also gets anchorObjects, the secondary
 * gets hoverObjects, and the tertiary gets neither.
 */
namespace LineArrayPlugin
{
    internal class ViewNodeFactory : IPathProvider
    {
        private readonly IObjectCollection objects;
        private readonly IStepControl stepControl;
        private readonly IPointTransform pointTransform;
        private readonly ISlider slider;
        private readonly IObjectCollection anchorObjects;
        private readonly IObjectCollection hoverObjects;


        public ViewNodeFactory(IObjectCollection objects, IStepControl stepControl, IPointTransform pointTransform, ISlider slider, IObjectCollection anchorObjects, IObjectCollection hoverObjects)
        {
            this.objects = objects;
            this.stepControl = stepControl;
            this.pointTransform = pointTransform;
            this.slider = slider;
            this.anchorObjects = anchorObjects;
            this.hoverObjects = hoverObjects;
        }


        public ITool GetPrimaryPath(IEditableItem item)
        {
            // A new tool is created on each call; none are cached.
            return new AnchorDragTool(item, objects, stepControl, pointTransform, slider, anchorObjects);
        }


        public ITool GetSecondaryPath(IEditableItem item)
        {
            // Takes the same arguments as the primary tool, except hoverObjects in place of
            // anchorObjects.
            return new HoverDragTool(item, objects, stepControl, pointTransform, slider, hoverObjects);
        }


        public ITool GetTertiaryPath(IEditableItem item)
        {
            // Takes no extra object collection beyond the four shared arguments.
            return new SnapDragTool(item, objects, stepControl, pointTransform, slider);
        }
    }
}
