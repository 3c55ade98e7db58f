using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    // The starting placement is a copy of the source's frame; a rotation handed around is the
    // frame's rotation.
    using BoundingBox = DefaultSolver;
    using IRenderCommand = DefaultSolver.SolverRotation;

    /// <summary>
    /// Places a source on top of the highest overlapping source it is moved over.
    /// </summary>
    internal class SoundSourceStacker : IApplier2
    {
        /// <summary> The <see cref="double"/> equality threshold. </summary>
        public const double Tolerance = 0.001;

        /// <summary> The <see cref="ISectionItem"/> this class moves. </summary>
        private readonly ISectionItem _source;

        /// <summary> The <see cref="IFormattingFactory"/> that creates the box of a source. </summary>
        private readonly IFormattingFactory _boundingBoxFactory;

        /// <summary> Saves the <see cref="IScaler"/> instance for later retrieval.</summary>
        private readonly IScaler _heightAdjustment;

        /// <summary> Stack entries of all other sources. </summary>
        private readonly IEnumerable<StackEntry> _otherSources;

        /// <summary> The box of the moved source, tested against the boxes of all other sources. </summary>
        private readonly FormattingStyle _allOtherSoundSourcesBox;

        /// <summary> The initial placement of the source. </summary>
        private readonly BoundingBox _initialPlacement;

        /// <summary>
        /// Creates a new <see cref="SoundSourceStacker"/> instance.
        /// </summary>
        /// <param name="source">The source to move.</param>
        /// <param name="allSources">All sources, including <paramref name="source"/>.</param>
        /// <param name="boundingBoxFactory">Creates the box of a source.</param>
        /// <param name="sourceHeightAdjustmentFactory">Provides the <see cref="IScaler"/> of <paramref name="source"/>.</param>
        public SoundSourceStacker(ISectionItem source, IItemCollection2<ISectionItem> allSources, IFormattingFactory boundingBoxFactory, IScalerProvider sourceHeightAdjustmentFactory)
        {
            _source = source;
            _boundingBoxFactory = boundingBoxFactory;
            _heightAdjustment = sourceHeightAdjustmentFactory.Get(source);
            // The moved box is taken once, at the starting placement, and later tests shift it by
            // an offset from that placement. It must be captured before the source moves.
            _allOtherSoundSourcesBox = _boundingBoxFactory.Create(source).BorderBox;

            // The moved source is left out so that it can never be a stack target for itself.
            var all = allSources.Items
                      .Except(new[] { source })
                      ;
            // The boxes of the other sources are computed once into a list, so they reflect their
            // placement when this stacker is created.
            _otherSources = all.Select(GetSourceBoundingBoxData).ToList();
            // Keeps the starting rotation and location. Offsets are measured from this location,
            // and a free move restores this azimuth.
            _initialPlacement = new BoundingBox(source.Owner.Rotation, source.Owner.Location);
        }

        /// <inheritdoc/>
        public void Apply(IPosition position)
        {
            // A stack target takes precedence. Without one, the source follows the position and
            // its bottom goes to height 0.
            StackEntry target = FindStackTarget(position);
            if (target != null)
            {
                StackOn(target);
                return;
            }
            MoveFreely(position);
        }

        /// <summary>
        /// Gets all other sources whose boxes overlap the moved box in the plan view.
        /// </summary>
        /// <param name="offset">The displacement of the moved source.</param>
        /// <returns>The overlapping entries.</returns>
        private IEnumerable<StackEntry> GetOverlapping(Point2D offset)
        {
            return _otherSources.Where(s => Overlaps(offset, s.EntryBox, _allOtherSoundSourcesBox));
        }

        /// <summary>
        /// Gets whether <paramref name="box"/> overlaps <paramref name="movedBox"/> shifted by <paramref name="offset"/>.
        /// </summary>
        private bool Overlaps(Point2D offset, FormattingStyle box, FormattingStyle movedBox)
        {
            // The tests use strict > and <, so boxes that only touch at an edge still overlap.
            // With box.MinX 2, movedBox.MaxX 1 and offset.X 1, the test 2 > 2 fails and X
            // overlaps.
            if (box.MinX > movedBox.MaxX + offset.X || box.MaxX < movedBox.MinX + offset.X)
            {
                return false;
            }
            if (box.MinY > movedBox.MaxY + offset.Y || box.MaxY < movedBox.MinY + offset.Y)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the plan position of <paramref name="source"/>.
        /// </summary>
        private Point2D GetPlanPosition(ISectionItem source)
        {
            return new Point2D(source.Owner.Location.X, source.Owner.Location.Y);
        }

        /// <summary>
        /// Moves the source to <paramref name="position"/> without stacking it.
        /// </summary>
        private void MoveFreely(IPosition position)
        {
            // A free move returns to the starting azimuth, which undoes any azimuth taken from an
            // earlier stack target.
            AdoptAzimuth(_initialPlacement.Rotation);
            SetPosition(position);
            _heightAdjustment.Expand(0d);
        }

        /// <summary>
        /// Places the source on top of the source of <paramref name="entry"/>.
        /// </summary>
        private void StackOn(StackEntry entry)
        {
            AdoptAzimuth(entry.Source.Owner.Rotation);
            // The target's full position is taken, so the plan position snaps to the target rather
            // than to the cursor. Z is overwritten by Expand below.
            IPosition position = entry.Source.Owner.Location.Position;
            SetPosition(position);
            // Puts the bottom of the moved source at the top of the target's box.
            _heightAdjustment.Expand(entry.EntryBox.MaxZ);
        }

        /// <summary>
        /// Finds the source to stack on when moving to <paramref name="position"/>.
        /// </summary>
        /// <returns>The entry to stack on, or <c>null</c> if nothing overlaps.</returns>
        private StackEntry FindStackTarget(IPosition position)
        {
            // The offset is the requested plan position minus the starting plan location. ToArray
            // evaluates the overlap filter only once.
            IEnumerable<StackEntry> candidates = GetOverlapping(new Point2D(position.X, position.Y) - new Point2D(_initialPlacement.Location.X, _initialPlacement.Location.Y)).ToArray();
            if (!candidates.Any())
            {
                return null;
            }
            StackEntry highest = GetHighest(candidates);
            // Tops within Tolerance of the highest count as equally high. With a highest top of
            // 2.0, a top of 1.9995 is included and 1.998 is not.
            List<StackEntry> topmost = GetAtHeight(candidates, highest.EntryBox.MaxZ);
            if (topmost.Count <= 1)
            {
                return highest;
            }
            // Ties are broken by plan distance from the requested position to each candidate's own
            // location.
            return GetNearest(topmost, new Point2D(position.X, position.Y));
        }

        /// <summary>
        /// Gets the entry whose source lies nearest to <paramref name="point"/>.
        /// </summary>
        private StackEntry GetNearest(List<StackEntry> entries, Point2D point)
        {
            return EnumerableExtensions.MinBy(entries, e => (GetPlanPosition(e.Source) - point).Length);
        }

        /// <summary>
        /// Gets the entries whose top reaches <paramref name="height"/>.
        /// </summary>
        private static List<StackEntry> GetAtHeight(IEnumerable<StackEntry> entries, double height)
        {
            // The test is strict, so a top exactly Tolerance below height is excluded.
            return entries.Where(e => e.EntryBox.MaxZ > height - Tolerance).ToList();
        }

        /// <summary>
        /// Gets the entry with the highest top.
        /// </summary>
        private static StackEntry GetHighest(IEnumerable<StackEntry> entries)
        {
            return EnumerableExtensions.MaxBy(entries, e => e.EntryBox.MaxZ);
        }

        /// <summary>
        /// Sets the position of <see cref="_source"/>.
        /// </summary>
        private void SetPosition(IPosition position)
        {
            _source.Owner.Location.Position = position;
        }

        /// <summary>
        /// Takes the azimuth of <paramref name="rotation"/> and keeps the other angles of <see cref="_source"/>.
        /// </summary>
        private void AdoptAzimuth(IRenderCommand rotation)
        {
            var calculator = new SoundSourceGeometryCalculator();
            // The own angles are read before CopyFrom overwrites the rotation.
            EulerAngles ownAngles = calculator.ToEulerAngles(_source.Owner.Rotation);
            // Only the azimuth is taken from rotation. Elevation and roll stay those of the moved
            // source.
            _source.Owner.Rotation.CopyFrom(calculator.FromEulerAngles(calculator.ToEulerAngles(rotation).Azimuth, ownAngles.Elevation, ownAngles.Roll));
        }

        /// <summary>
        /// Gets the <see cref="StackEntry"/> of <paramref name="source"/>.
        /// </summary>
        /// <param name="source">The source to derive the <see cref="StackEntry"/> from.</param>
        /// <returns>The <see cref="StackEntry"/> belonging to <paramref name="source"/>.</returns>
        private StackEntry GetSourceBoundingBoxData(ISectionItem source)
        {
            return new StackEntry(source, _boundingBoxFactory.Create(source).BorderBox);
        }

        /// <summary>
        /// A source together with its box.
        /// </summary>
        private class StackEntry
        {
            public StackEntry(ISectionItem source, FormattingStyle entryBox)
            {
                Source = source;
                EntryBox = entryBox;
            }

            public ISectionItem Source { get; private set; }

            public FormattingStyle EntryBox { get; private set; }
        }
    }
}
