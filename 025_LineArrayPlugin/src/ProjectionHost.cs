/*
 * Puts a replaceable projection source behind a fixed Rectangle2 and an Updated event, so
 * consumers can hold one reference while the source behind it changes. Link swaps the source: it
 * unsubscribes from the old one and subscribes to the new one. It then writes the new source's
 * bounds into the rectangle and raises Updated. Value is always read from the current source.
 */
using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// <para>Represents the mutable version of <see cref="IProvidedItem"/>.</para>
    /// <para>Reacts to changes of the visible section of the linked projection.</para>
    /// </summary>
    internal class ProjectionHost : IChannelNode, IProvidedItem, IDisposable
    {
        public ProjectionHost()
        {
            visibleSection = new Rectangle2(default(Point2D), default(Point2D));
            // The field initializer has already set an empty ScenePresenter as the source, so
            // there is something to subscribe to before any Link.
            InitializeDependencies();
            Synchronize();
        }

        public void Link(IProvidedItem newProjection)
        {
            if (newProjection == null)
            {
                throw new ArgumentNullException("Projection source must not be null.");
            }

            // Linking to itself would subscribe OnPreProjectionChanged to this object's own
            // Updated event, so raising that event would recurse without end.
            if (ReferenceEquals(this, newProjection))
            {
                throw new ArgumentException("Projection source must not be the object itself.");
            }

            // Must run before the field is overwritten, because it unsubscribes through the
            // current source.
            RemoveDependencies();

            projectionSource = newProjection;

            InitializeDependencies();
            Synchronize();
        }

        public CoordinateFrame Value => projectionSource.Value;

        public IBoundingBox Source => visibleSection;

        public event Action Updated;

        public void Dispose()
        {
            RemoveDependencies();
        }

        private void RemoveDependencies()
        {
            // unregister change notifcation
            projectionSource.Source.Changed -= OnVisibleSectionChanged;
            projectionSource.Updated -= OnPreProjectionChanged;
        }

        private void InitializeDependencies()
        {
            // register change notification
            projectionSource.Source.Changed += OnVisibleSectionChanged;
            projectionSource.Updated += OnPreProjectionChanged;
        }

        private void OnVisibleSectionChanged()
        {
            UpdateVisibleRegion();
        }

        private void OnPreProjectionChanged()
        {
            var handler = Updated;
            handler?.Invoke();
        }

        private void Synchronize()
        {
            UpdateVisibleRegion();
            OnPreProjectionChanged();
        }

        private void UpdateVisibleRegion()
        {
            visibleSection.SetBounds(projectionSource.Source.Min, projectionSource.Source.Max);
        }

        private IProvidedItem projectionSource = new ScenePresenter();

        private readonly Rectangle2 visibleSection;
    }
}
