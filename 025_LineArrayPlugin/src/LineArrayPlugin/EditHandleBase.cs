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

        public virtual ToolState Shape
        {
            get { return shape; }
            protected set { shape = value; }
        }

        protected ToolState DragBehaviour
        {
            get { return Shape; }
            set { Shape = value; }
        }

        protected ToolState Options
        {
            get { return Shape; }
            set { Shape = value; }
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
