/*
 * Routes view-state and selection events to the current state of an editor state machine for
 * inserting receivers and audience areas. The constructor builds one shared AudienceAreaCollection
 * and ToggleableItem, creates five states that each receive the same EditorContext, and stores
 * them in the context's Left, Top, Right, Bottom and Center slots. The machine starts in the
 * LoadingState. After that, each insert-receiver, insert-audience-area or selection change is
 * forwarded to whichever state is current, so what happens next is decided by the states.
 * GetMeasure and GetItems only read from the bounds provider and the view state.
 */
using BRASATRA.Focus.Model;

using System.Collections.Generic;


namespace LineArrayPlugin
{
	/// <summary>
	/// Drives the editor states for inserting receivers and audience areas.
	/// </summary>
	internal class EditSession : IMeasureProvider, IItemProvider2
	{
		private readonly IBoundsProvider m_boundsProvider;
		private readonly Geometry.ViewState m_viewState;
		private readonly StateMachine<EditorState> m_states;


		public EditSession(
			IBoundsProvider boundsProvider,
			IItemCollection2<IPlacedItem> placedItems,
			IItemCollection2<ISectionItem> sections,
			IItemCollection2<IItemContainer> containers,
			IPortLinker portLinker,
			IPortLookup portLookup,
			IPortFinder portFinder,
			IPathFinder pathFinder,
			IObjectCollection selection,
			IModeSource modeSource,
			IItemMirror mirror,
			Geometry.ViewState viewState,
			IJointFactory jointFactory,
			IAcceptorProvider acceptorProvider,
			IChartContainer chartContainer,
			IPortConnector portConnector,
			IPortProvider portProvider)
		{
			this.m_boundsProvider = boundsProvider;
			this.m_viewState = viewState;
			// These handlers use m_states, which is assigned further down in this constructor.
			this.m_viewState.InsertReceiverChanged += this.OnInsertReceiverChanged;
			this.m_viewState.InsertAudienceAreaChanged += this.OnInsertAudienceAreaChanged;

			var audienceAreas = new AudienceAreaCollection(boundsProvider.GetLimits(), placedItems, portLinker);
			var toggleable = new ToggleableItem(mirror, boundsProvider.GetLimits());

			// The context starts empty and each slot is filled after its state is built, because
			// every state takes this same context as a constructor argument.
			var context = new EditorContext();
			context.Left = new LoadingState(modeSource, audienceAreas, context, toggleable, viewState);
			context.Top = new CreateItemState(acceptorProvider, jointFactory, chartContainer, portConnector, boundsProvider.GetLimits(), viewState, context, audienceAreas, toggleable);
			context.Right = new ChooseNodesState(context, portLookup, portFinder, sections, selection, boundsProvider.GetLimits(), toggleable, audienceAreas);
			context.Bottom = new SelectExistingState(context, viewState, pathFinder, containers, boundsProvider.GetLimits(), selection);
			context.Center = new InitialState(context, toggleable, audienceAreas, viewState, portProvider, containers, boundsProvider.GetLimits());

			// The machine starts in the state held in Left, the LoadingState; the cast requires it
			// to be an EditorState.
			this.m_states = new StateMachine<EditorState>((EditorState)context.Left);

			selection.ValueChanged += this.OnValueChanged;
		}


		public Visu GetMeasure()
		{
			return this.m_boundsProvider.GetBounds();
		}


		public IEnumerable<object> GetItems()
		{
			return this.m_viewState.GetSelectedItems();
		}


		private void OnInsertReceiverChanged()
		{
			// The view state's flag, not the event, says whether insertion started or ended: true
			// calls OnStartInsertReceiver and false calls OnEndInsertReceiver.
			if ( this.m_viewState.IsInsertingReceiver )
			{
				this.m_states.Current.OnStartInsertReceiver();
				return;
			}

			this.m_states.Current.OnEndInsertReceiver();
		}


		private void OnInsertAudienceAreaChanged()
		{
			// Same pattern as the receiver handler, driven by IsInsertingAudienceArea.
			if ( this.m_viewState.IsInsertingAudienceArea )
			{
				this.m_states.Current.OnStartInsertAudienceArea();
				return;
			}

			this.m_states.Current.OnEndInsertAudienceArea();
		}


		/// <summary>
		/// The changed value is ignored; the current state is only told that the selection changed.
		/// </summary>
		private void OnValueChanged(object value)
		{
			this.m_states.Current.OnSelectedVenueItemChanged();
		}
	}
}
