/*
 * Keeps one inner coverage connection current for an element by following its Body.Parent chain to
 * a base element. Refresh is the single entry point. It drops the old event subscriptions,
 * collects the chain again, subscribes to each element on it, and then UpdateCoverageArea disposes
 * the previous inner connection and asks the edge factory for a new one. Changed events from the
 * inner connection are forwarded. Dispose unhooks the chain and disposes whatever inner connection
 * is current.
 */
using System;
using System.Collections.Generic;


namespace LineArrayPlugin
{
	/// <summary>
	/// Coverage between an element and the nearest open element below it along the Body.Parent chain.
	/// With no such element, Position is empty, Dx and Dy are 0, and Payload is a placeholder
	/// object, never null.
	/// </summary>
	class ChainedSoundCoverage : IConnection, IDisposable, IPayloadHolder
	{
		public ChainedSoundCoverage(IScene soundSourcePosition, IHeaderItem upperSoundSourceElement, IEdgeFactory coverageAreaFactory)
		{
			if (soundSourcePosition == null)
			{
				throw new ArgumentNullException("soundSourcePosition");
			}
			if (upperSoundSourceElement == null)
			{
				throw new ArgumentNullException("upperSoundSourceElement");
			}
			if (coverageAreaFactory == null)
			{
				throw new ArgumentNullException("coverageAreaFactory");
			}
			this.soundSourcePosition = soundSourcePosition;
			this.upperSoundSourceElement = upperSoundSourceElement;
			this.coverageAreaFactory = coverageAreaFactory;
			// The first Refresh runs here, so the chain is subscribed and the properties reflect
			// the current state once construction ends. Every field it reads is assigned above.
			this.Refresh();
		}
		readonly IEdgeFactory coverageAreaFactory;
		readonly IScene soundSourcePosition;
		readonly IHeaderItem upperSoundSourceElement;
		readonly PointList emptyPosition = new PointList(new List<Point2D>());
		public object Payload
		{
			get
			{
				if (this.coverageArea == null)
				{
					return this.emptyPayload;
				}
				return this.coverageArea.Payload;
			}
		}
		public void Dispose()
		{
			this.Unsubscribe();
			if (coverageArea != null)
			{
				coverageArea.Dispose();
			}
		}
		readonly object emptyPayload = new object();
		List<IHeaderItem> elements = new List<IHeaderItem>();
		IConnection coverageArea;
		public PointList Position
		{
			get
			{
				if (this.coverageArea == null)
				{
					return this.emptyPosition;
				}
				return this.coverageArea.Position;
			}
		}
		public double Dx
		{
			get
			{
				if (this.coverageArea == null)
				{
					return 0;
				}
				return this.coverageArea.Dx;
			}
		}
		public double Dy
		{
			get
			{
				if (this.coverageArea == null)
				{
					return 0;
				}
				return this.coverageArea.Dy;
			}
		}
		public event Action Changed;
		/// <summary>
		/// Changed is raised every time a new inner connection is created. On the no-base path it
		/// is raised only if a connection existed before, so repeated refreshes with no base stay
		/// silent.
		/// </summary>
		void UpdateCoverageArea()
		{
			// remove the old element if there was one
			if (coverageArea != null)
			{
				// The handler is unhooked before disposing, so the replaced connection cannot
				// forward Changed any more.
				coverageArea.Changed -= OnCoverageAreaChanged;
				coverageArea.Dispose();
			}
			IHeaderItem neighbour;
			//	check if the base exists and is calculable
			if (TryFindBase(out neighbour))
			{
				coverageArea = coverageAreaFactory.Create(soundSourcePosition, upperSoundSourceElement, neighbour);
				coverageArea.Changed += OnCoverageAreaChanged;
				EventHelper.Raise(Changed);
				return;
			}
			bool triggerUpdate = coverageArea != null;
			// reset coverage area
			coverageArea = null;
			if (triggerUpdate) 
			{
				EventHelper.Raise(Changed);
			}
		}
		/// <summary>
		/// Fails at once when the upper element is closed. Otherwise the loop moves to the parent
		/// before testing, so the upper element is never returned as its own base.
		/// </summary>
		bool TryFindBase(out IHeaderItem baseElement)
		{
			// check if there is a valid base 
			if (!upperSoundSourceElement.IsOpen)
			{
				baseElement = default(IHeaderItem);
				return false;
			}
			// check the base of the base etc until valid or not valid
			IHeaderItem neighbour = upperSoundSourceElement;
			while (neighbour.Body != null)
			{
				neighbour = neighbour.Body.Parent;
				if (neighbour.IsOpen)
				{
					baseElement = neighbour;
					return true;
				}
			}
			baseElement = null;
			return false;
		}
		void Subscribe()
		{
			// The chain is collected again on every call because parents may differ after a
			// change. Unsubscribe later walks this same list.
			elements = CollectElements();
			foreach (var el in elements)
			{
				el.Opened += Refresh;
				el.StateChanged += OnStateChanged;
			}
		}
		void Unsubscribe()
		{
			foreach (var el in elements)
			{
				el.Opened -= Refresh;
				el.StateChanged -= OnStateChanged;
			}
		}
		/// <summary>
		/// Starts with the upper element and adds each Body.Parent in turn, stopping after the
		/// first element whose Body is null. A lone element therefore yields a list of one.
		/// </summary>
		List<IHeaderItem> CollectElements()
		{
			var elements = new List<IHeaderItem>();
			var el = upperSoundSourceElement;
			
			while (true)
			{
				elements.Add(el);
				if (el.Body == null)
				{
					break;
				}
				el = el.Body.Parent;
			}
			return elements;
		}
		void OnStateChanged(Phase state)
		{
			Refresh();
		}
		void Refresh()
		{
			// Unsubscribing first keeps handlers from being attached twice to elements that stay
			// on the chain. Otherwise one event would run Refresh several times.
			this.Unsubscribe();
			this.Subscribe();
			this.UpdateCoverageArea();
		}
		void OnCoverageAreaChanged()
		{
			EventHelper.Raise(Changed);
		}
	}
}
