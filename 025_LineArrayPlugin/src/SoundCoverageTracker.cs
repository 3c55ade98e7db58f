/*
 * Recomputes a coverage area between an upper and a lower element when the scene moves, either
 * anchor moves or turns on, the barriers update, or the plane resizes. Update turns each element
 * into a long 2D segment, measures the area against a barrier snapshot, and raises Changed.
 * Position, Dx and Dy read from that area, and Payload is the upper element.
 */
using System;
using System.Linq;


namespace LineArrayPlugin
{
	class SoundCoverageTracker : IConnection, IDisposable, IPayloadHolder
	{
		public SoundCoverageTracker(IScene soundSourcePosition, IHeaderItem upperElement, IHeaderItem lowerElement, IEventSource2 barriers, IExtentSource projectionPlane, IMeasurer measurer)
		{
			if (soundSourcePosition == null)
			{
				throw new ArgumentNullException("soundSourcePosition");
			}

			if (upperElement == null)
			{
				throw new ArgumentNullException("upperElement");
			}

			if (lowerElement == null)
			{
				throw new ArgumentNullException("lowerElement");
			}

			if (barriers == null)
			{
				throw new ArgumentNullException("barriers");
			}

			if (projectionPlane == null)
			{
				throw new ArgumentNullException("projectionPlane");
			}

			this.soundSourcePosition = soundSourcePosition;
			this.upperElement = upperElement;
			this.lowerElement = lowerElement;
			this.barriers = barriers;
			this.projectionPlane = projectionPlane;
			this.measurer = measurer;

			this.soundSourcePosition.Moved += Update;
			this.upperElement.StateChanged += OnStateChanged;
			this.upperElement.Anchor.Moved += Update;
			this.lowerElement.StateChanged += OnStateChanged;
			this.lowerElement.Anchor.Moved += Update;
			this.barriers.Updated += Update;
			this.projectionPlane.Resized += Update;

			// Running Update here means area is set before any property reads it.
			Update();
		}

		readonly IEventSource2 barriers;
		readonly IMeasurer measurer;
		readonly IHeaderItem lowerElement;
		readonly IExtentSource projectionPlane;
		readonly IScene soundSourcePosition;
		readonly IHeaderItem upperElement;
		IVector2 area;
		public PointList Position
		{
			get { return area.Offset; }
		}
		public event Action Changed;
		public object Payload
		{
			get { return upperElement; }
		}
		public double Dx
		{
			get { return area.X; }
		}
		public double Dy
		{
			get { return area.Y; }
		}
		/// <summary>
		/// Removes the same seven handlers the constructor added.
		/// </summary>
		public void Dispose()
		{
			soundSourcePosition.Moved -= Update;
			upperElement.StateChanged -= OnStateChanged;
			upperElement.Anchor.Moved -= Update;
			lowerElement.StateChanged -= OnStateChanged;
			lowerElement.Anchor.Moved -= Update;
			projectionPlane.Resized -= Update;
			barriers.Updated -= Update;
		}
		void OnStateChanged(Phase state)
		{
			// Only a state carrying Phase.On triggers a recompute.
			if (state.HasFlag(Phase.On))
			{
				Update();
			}
		}
		void Update()
		{
			var ray1 = ToRay(upperElement);
			var ray2 = ToRay(lowerElement);
			// A null measurer falls back to a direct CoverageArea. The barrier items are copied to
			// a list, so each measurement works on a fixed set.
			this.area = measurer == null ? new CoverageArea(ray1, ray2, barriers.GetItems().ToList()) : measurer.Measure(ray1, ray2, barriers.GetItems().ToList());
			EventHelper.Raise(Changed);
		}
		Segment2D ToRay(IHeaderItem element)
		{
			var p1 = soundSourcePosition.ToGlobal(element.Anchor.ToGlobal(element.Start));
			// The far point lies 100000 times End beyond Start, so the segment reaches far along
			// the element's direction. Both points are mapped through the anchor and the scene to
			// global coordinates, then projected to 2D.
			var p2 = soundSourcePosition.ToGlobal(element.Anchor.ToGlobal(element.Start + element.End * 100000));
			var t1 = projectionPlane.Extent.Project(p1);
			var t2 = projectionPlane.Extent.Project(p2);
			return new Segment2D(t1, t2);
		}
	}
}
