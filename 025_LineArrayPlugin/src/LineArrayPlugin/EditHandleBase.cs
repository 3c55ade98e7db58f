using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// The base of the view's mouse tools: the mouse actions the tool listens to (ToolOptions),
    /// its hit area (Shape; a tool also sets it as DragBehaviour or Options), and one handler per
    /// pointer event, each given the action's trigger and the world position. A tool overrides the
    /// handlers of the actions it listens to; the others ignore the event.
    /// </summary>
    internal abstract class EditHandleBase : ITool
    {
        private readonly List<ToolOption> toolOptions;
        private ToolState shape;

        protected EditHandleBase(ToolOption option)
            : this(new[] { option })
        {
        }

        protected EditHandleBase(IEnumerable<ToolOption> options)
        {
            toolOptions = options.ToList();
        }

        public IList<ToolOption> ToolOptions => toolOptions.AsReadOnly();

        /// <summary>
        /// The tool's hit area or drag constraint. The tools name it Shape, DragBehaviour, Options
        /// or Behavior; each name reads the next (Shape -> DragBehaviour -> Options), so a tool may
        /// override any one of them, and setting any one sets it.
        /// </summary>
        public virtual ToolState Shape
        {
            get { return DragBehaviour; }
            protected set { shape = value; }
        }

        public virtual ToolState DragBehaviour
        {
            get { return Options; }
            protected set { shape = value; }
        }

        public virtual ToolState Options
        {
            get { return shape; }
            protected set { shape = value; }
        }

        protected ToolState Behavior
        {
            get { return Shape; }
            set { shape = value; }
        }

        // A drag's steps under the tools' several names: the first name of each step calls the
        // next, so a tool overrides the one it uses.
        public virtual void Press(FrameInfo frame, Point2D position)
        {
        }

        public virtual void OnDragStart(FrameInfo frame, Point2D position)
        {
            BeginDrag(frame, position);
        }

        public virtual void BeginDrag(FrameInfo frame, Point2D position)
        {
        }

        public virtual void OnDragMove(FrameInfo frame, Point2D position)
        {
            Move(frame, position);
        }

        public virtual void Move(FrameInfo frame, Point2D position)
        {
            Drag(frame, position);
        }

        public virtual void Drag(FrameInfo frame, Point2D position)
        {
        }

        public virtual void OnDragEnd(FrameInfo frame, Point2D position)
        {
            Drop(frame, position);
        }

        public virtual void Drop(FrameInfo frame, Point2D position)
        {
            EndDrag(frame, position);
        }

        public virtual void EndDrag(FrameInfo frame, Point2D position)
        {
        }

        public virtual void Release(FrameInfo frame, Point2D position)
        {
        }

        public virtual void Cancel(FrameInfo frame, Point2D position)
        {
        }

        public virtual void OnHoverEnter(FrameInfo frame, Point2D position)
        {
        }

        public virtual void OnHoverLeave(FrameInfo frame, Point2D position)
        {
        }

        public virtual void OnEnter(FrameInfo frame, Point2D position)
        {
        }

        public virtual void OnLeave(FrameInfo frame, Point2D position)
        {
        }

        public virtual void OnMove(FrameInfo frame, Point2D position)
        {
        }

        public virtual void OnPointerMove(FrameInfo frame, Point2D position)
        {
        }

        public virtual void OnClick(FrameInfo frame, Point2D position)
        {
        }

        public virtual void Dismiss(FrameInfo frame, Point2D position)
        {
        }

        public virtual void ReportIssue(FrameInfo frame, Point2D position)
        {
        }

        public virtual void Wheel(FrameInfo frame, Point2D position)
        {
        }
    }

    /// <summary>
    /// A tool's hit area that holds resources (event subscriptions) and is disposed with the tool.
    /// </summary>
    internal interface IEditHandleShape : ToolState, System.IDisposable
    {
    }
}
