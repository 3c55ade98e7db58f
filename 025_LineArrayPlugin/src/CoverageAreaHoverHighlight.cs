/*
 * Hover tool that adds the coverage area's Payload to a shared highlight collection when the
 * pointer enters and removes it when the pointer leaves. The shape is read once from the snapshot
 * reader at construction and is returned as Shape. Dispose passes on to that shape, which detaches
 * it from the connection. The exported factory hands its reader to each new tool.
 */
using System;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    internal class CoverageAreaHoverHighlight : EditHandleBase, IDragTool
    {
        private readonly IConnection _coverageArea;
        private readonly IObjectCollection _highlightedCoverageArea;
        private IEditHandleShape _shape;

        /// <summary>
        /// The base tool option gives this handle its description and the Highlight action kind.
        /// </summary>
        public CoverageAreaHoverHighlight(IConnection coverageArea, IObjectCollection highlightedCoverageArea, ISnapshotReader coverageAreaEditHandleShapeFactory)
            : base(new ToolOption("highlight coverage area on hover", ActionKind.Highlight))
        {
            if (coverageArea == null)
            {
                throw new ArgumentNullException("coverageArea");
            }

            if (highlightedCoverageArea == null)
            {
                throw new ArgumentNullException("highlightedCoverageArea");
            }

            if (coverageAreaEditHandleShapeFactory == null)
            {
                throw new ArgumentNullException("coverageAreaEditHandleShapeFactory");
            }

            _coverageArea = coverageArea;
            _highlightedCoverageArea = highlightedCoverageArea;
            _shape = coverageAreaEditHandleShapeFactory.ReadSnapshot(_coverageArea);
        }

        #region Overrides of EditHandleBase

        public override void OnHoverEnter(FrameInfo pointerPosition, Point2D worldPosition)
        {
            // Enter and leave are expected to arrive in pairs; the collection is the caller's and
            // may be shared with other handles.
            _highlightedCoverageArea.Add(_coverageArea.Payload);
        }

        public override void OnHoverLeave(FrameInfo pointerPosition, Point2D worldPosition)
        {
            _highlightedCoverageArea.Remove(_coverageArea.Payload);
        }

        public override ToolState Shape
        {
            // Returns the shape built once in the constructor; it is never replaced.
            get { return _shape; }
        }

        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {
            // Disposing the shape removes its handler from the connection's Changed.
            _shape.Dispose();
        }

        #endregion
    }

    [Export]
    internal class CoverageAreaEditHandleFactory : IHydrator
    {
        private readonly ISnapshotReader _shapeFactory;

        public CoverageAreaEditHandleFactory(ISnapshotReader coverageAreaEditHandleShapeFactory)
        {
            _shapeFactory = coverageAreaEditHandleShapeFactory;
        }

        #region Implementation of IHydrator

        /// <summary>
        /// Builds a new tool per call; the connection and highlight collection come from the
        /// caller, and the shape reader comes from this factory.
        /// </summary>
        public IDragTool Hydrate(IConnection coverageArea, IObjectCollection highlightedCoverageArea)
        {
            return new CoverageAreaHoverHighlight(coverageArea, highlightedCoverageArea, _shapeFactory);
        }

        #endregion
    }
}
