/*
 * Mirrors the bounds of another plane into its own SectionBounds while it observes that plane.
 * StepUp detaches and leaves the last bounds in place; StepDown reattaches and immediately writes
 * in the current bounds.
 */
namespace LineArrayPlugin
{
    using BoundingBox = LineArrayPlugin.SectionBounds;

    /// <summary>
    /// <para>Follows the bounds of another plane while it is observed.</para>
    /// </summary>
    internal class BoundsTracker : IBasePlane, IStepControl
    {
        public BoundsTracker(IBasePlane maximumVisibleModelSection)
        {
            this.maximumVisibleModelSection = maximumVisibleModelSection;
            area = new BoundingBox(this.maximumVisibleModelSection.Plane);
            // Starts attached: unobserved is initially true, so this call subscribes and syncs.
            StepDown();
        }

        public IBoundingBox Plane => area;

        public void StepUp()
        {
            maximumVisibleModelSection.Plane.Changed -= OnMaximumVisibleModelSectionValueChanged;
            unobserved = true;
        }

        public void StepDown()
        {
            // Keeps StepDown from subscribing a second time when the tracker is already attached.
            if (!unobserved)
            {
                return;
            }

            maximumVisibleModelSection.Plane.Changed += OnMaximumVisibleModelSectionValueChanged;

            // Resync right away so that changes made while detached are picked up.
            OnMaximumVisibleModelSectionValueChanged();

            unobserved = false;
        }

        private void OnMaximumVisibleModelSectionValueChanged()
        {
            area.SetBounds(maximumVisibleModelSection.Plane.Min, maximumVisibleModelSection.Plane.Max);
        }

        private readonly IBasePlane maximumVisibleModelSection;

        private readonly BoundingBox area;

        private bool unobserved = true;
    }
}
