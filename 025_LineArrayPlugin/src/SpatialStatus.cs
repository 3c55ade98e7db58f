/*
 * Reports height-limit state, giving the item's own grid limit priority over the layout's limit.
 * ActiveLimit returns null exactly when IsEnabled is false, so Width and Height may be read only
 * when IsEnabled is true.
 */
namespace LineArrayPlugin
{
    internal class SpatialStatus : IBounds
    {
        public SpatialStatus(ISectionItem section, IDocumentContext context)
        {
            this.itemLimit = (section.Payload as IWorkspaceItem).Grid;
            this.layoutLimit = context.Layout.HeightLimit;
        }
        public bool IsEnabled { get { return itemLimit.IsActive || IsLayoutLimitActive(); } }
        public bool IsVisible { get { return ActiveLimit() != null && ActiveLimit().UpperLimitEnabled; } }
        public bool IsLocked { get { return ActiveLimit() != null && ActiveLimit().LowerLimitEnabled; } }
        /// <summary>
        /// Width maps to the upper bound and Height to the lower bound of whichever limit is
        /// active.
        /// </summary>
        public double Width { get { return ActiveLimit().UpperLimit; } }
        public double Height { get { return ActiveLimit().LowerLimit; } }
        private LimitRange ActiveLimit()
        {
            if (itemLimit.IsActive)
                return itemLimit;
            if (IsLayoutLimitActive())
                return layoutLimit;
            return null;
        }
        /// <summary>
        /// The layout limit counts only when it is active and has at least one bound enabled; an
        /// active layout limit with both bounds off leaves the status disabled.
        /// </summary>
        private bool IsLayoutLimitActive() { return layoutLimit.IsActive && (layoutLimit.LowerLimitEnabled || layoutLimit.UpperLimitEnabled); }
        private readonly LimitRange itemLimit;
        private readonly LimitRange layoutLimit;
    }
}
