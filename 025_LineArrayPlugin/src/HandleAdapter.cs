/*
 * Wraps a LineSegment as a labelled item whose endpoints, label and payload are read live from the
 * segment. The constructor subscribes to both of the segment's change events. Either event raises
 * Selected, Deselected and TextChanged in that order, whatever changed, so listeners must re-read
 * the state rather than rely on the event's name. Payload returns the segment itself, which lets
 * other code match this adapter against a selection by reference.
 */
using S4.Geometry.TwoDimensional;
using S4.SoundSources.DllInterfaceTypes;
using System;

namespace LineArrayPlugin
{
    internal class HandleAdapter : ILabelItem, IPayloadHolder
    {
        /// <summary>
        /// Read on every property access and never cached, so the values always reflect the
        /// segment's current state.
        /// </summary>
        private readonly LineSegment segment;

        private Action selected;

        private Action deselected;

        private Action textChanged;
        public HandleAdapter(LineSegment segment)
        {
            this.segment = segment;
            // The two OnSegmentChanged overloads exist because the two events use different
            // delegate types; both overloads do the same work.
            this.segment.Changed += new Action<object, ChangeArgs>(OnSegmentChanged);
            this.segment.Changed2 += new SelectHandler(OnSegmentChanged);
        }

        /// <summary>
        /// Foreground is the segment's second endpoint (X2, Y2), and Background is its first (X1,
        /// Y1).
        /// </summary>
        public Point2D Foreground
        {
            get
            {
                return new Point2D((double)segment.X2, (double)segment.Y2);
            }
        }

        public Point2D Background
        {
            get
            {
                return new Point2D((double)segment.X1, (double)segment.Y1);
            }
        }

        public object Payload
        {
            get
            {
                return segment;
            }
        }

        /// <summary>
        /// Uses the same lock-free compare-exchange subscription as the other events: a combined
        /// delegate is stored only if no other thread changed the field in the meantime.
        /// </summary>
        public event Action Selected
        {
            add
            {
                Action a = selected;
                Action b;
                do
                {
                    b = a;
                    Action c = (Action)Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action>(ref selected, c, b);
                }
                while (a != b);
            }
            remove
            {
                Action a = selected;
                Action b;
                do
                {
                    b = a;
                    Action c = (Action)Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action>(ref selected, c, b);
                }
                while (a != b);
            }
        }

        public event Action Deselected
        {
            add
            {
                Action a = deselected;
                Action b;
                do
                {
                    b = a;
                    Action c = (Action)Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action>(ref deselected, c, b);
                }
                while (a != b);
            }
            remove
            {
                Action a = deselected;
                Action b;
                do
                {
                    b = a;
                    Action c = (Action)Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action>(ref deselected, c, b);
                }
                while (a != b);
            }
        }

        private void OnSegmentChanged(object sender, ChangeArgs args)
        {
            // Each Raise call reads its field at that moment, so the three events go to whoever is
            // subscribed at the time of each call.
            EventHelper.Raise(selected);
            EventHelper.Raise(deselected);
            EventHelper.Raise(textChanged);
        }

        /// <summary>
        /// Handles the second event type and mirrors the overload above.
        /// </summary>
        private void OnSegmentChanged(object sender, ChangedEventArgs args)
        {
            EventHelper.Raise(selected);
            EventHelper.Raise(deselected);
            EventHelper.Raise(textChanged);
        }

        public string Text
        {
            get
            {
                // The label comes straight from the segment, so TextChanged listeners see the new
                // text when they re-read this property.
                return segment.Label;
            }
        }

        public event Action TextChanged
        {
            add
            {
                Action a = textChanged;
                Action b;
                do
                {
                    b = a;
                    Action c = (Action)Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action>(ref textChanged, c, b);
                }
                while (a != b);
            }
            remove
            {
                Action a = textChanged;
                Action b;
                do
                {
                    b = a;
                    Action c = (Action)Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action>(ref textChanged, c, b);
                }
                while (a != b);
            }
        }
    }
}
