/*
 * View model that places one sound source in 3D and controls its visibility. The source's 2D point
 * is lifted into the ground plane once, at construction, with X as X and Y as Z, so later changes
 * to that point do not move Position. Scale reads and writes the source's amount and raises
 * Toggled with false after each write. Show and Hide both raise Toggled with true. Reset raises
 * Shown before it activates the element.
 */
using System;
using System.Drawing;

namespace LineArrayPlugin
{
    internal class SoundSourceViewModel : IToggleViewport, IViewport
    {
        private readonly IAmountColor source;

        private readonly IActivatable3 element;

        private readonly DefaultSolver placement;

        private Action shown;

        private Action<bool> toggled;

        public SoundSourceViewModel(IAmountColor source, IActivatable3 element)
        {
            // Checked before any field is set, so a null element fails construction with nothing
            // assigned.
            CheckElement(element);
            this.source = source;
            this.element = element;
            // Built once from the point's current values, with a height of zero and a newly
            // constructed AxisAngle.
            placement = new DefaultSolver(new AxisAngle(), new Placement(new Point3D(this.source.Color.X, 0.0, this.source.Color.Y)));
        }

        public IScene Position
        {
            get
            {
                return placement;
            }
        }

        public Point3D Size
        {
            get
            {
                // A new constant point on every read, with only the Y component set.
                return new Point3D(0.0, -1.0, 0.0);
            }
        }

        public double Scale
        {
            get
            {
                return source.Amount;
            }
            set
            {
                source.Amount = value;
                // Raised after the amount is stored, so handlers read the new Scale.
                EventHelper.Raise<bool>(toggled, false);
            }
        }

        public void Reset()
        {
            // Shown handlers run before the element is activated.
            EventHelper.Raise(shown);
            element.Activate();
        }

        public IHeaderItem Owner
        {
            get
            {
                return element;
            }
        }

        public event Action Shown
        {
            add
            {
                Action a = shown;
                Action b;
                do
                {
                    b = a;
                    Action c = (Action)Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action>(ref shown, c, b);
                }
                while (a != b);
            }
            remove
            {
                Action a = shown;
                Action b;
                do
                {
                    b = a;
                    Action c = (Action)Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action>(ref shown, c, b);
                }
                while (a != b);
            }
        }

        public void Hide()
        {
            EventHelper.Raise<bool>(toggled, true);
        }

        public event Action<bool> Toggled
        {
            add
            {
                Action<bool> a = toggled;
                Action<bool> b;
                do
                {
                    b = a;
                    Action<bool> c = (Action<bool>)Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action<bool>>(ref toggled, c, b);
                }
                while (a != b);
            }
            remove
            {
                Action<bool> a = toggled;
                Action<bool> b;
                do
                {
                    b = a;
                    Action<bool> c = (Action<bool>)Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action<bool>>(ref toggled, c, b);
                }
                while (a != b);
            }
        }

        public void Show()
        {
            EventHelper.Raise<bool>(toggled, true);
        }

        private static void CheckElement(IHeaderItem element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("soundSourceElement");
            }
        }
    }
}
