/*
 * Keeps one mirror per content item of a container, keyed by the item's Content frame. The
 * constructor connects the container through the connector, subscribes to the collection's Added
 * and Removed events, then builds mirrors for the items already present. Added items get new
 * mirrors from the path factory and are reported through ItemsAdded. Removed items lose their
 * mirrors, which are reported through ItemsRemoved. Dispose unsubscribes from the collection and
 * disposes it.
 */
namespace LineArrayPlugin
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Keeps a mirror for each content item of a container.
	/// </summary>
	internal class ObjectMirror :
		IHandlerBase, IItemMirror, IDisposable
	{
		/// <summary>
		/// Surface and Key both return the same Owner frame.
		/// </summary>
		FrameInfo IItemMirror.Surface => Owner;

		FrameInfo IItemMirror.Key => Owner;

		ParentPosition IItemMirror.ifsj => Pipeline;

		ICollection<IItemMirror> IItemMirror.ifsk => Items;

		/// <summary>
		/// Handlers added through this interface event go onto Activated.
		/// </summary>
		event Action<IItemMirror> IItemMirror.qekf
		{
			add { Activated += value; }
			remove { Activated -= value; }
		}

		#region Fields

		private readonly IItemCollection itemCollection;

		private readonly IChannelIndices channelIndices;

		private readonly IPathFactory pathFactory;

		private readonly FrameInfo owner = new FrameInfo();

		private readonly ParentPosition pipeline = new ParentPosition(new Rotation(), new Translation());

		/// <summary>
		/// Dictionary.Add throws ArgumentException if two items share a Content key.
		/// </summary>
		private readonly Dictionary<FrameInfo, IItemMirror> mirrors = new Dictionary<FrameInfo, IItemMirror>();

		private readonly List<ITool> tools = new List<ITool>();

		#endregion


		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectMirror"/> class.
		/// </summary>
		/// <param name="sources">Collection of sources to display.</param>
		/// <param name="sourceScreenItems">Collection of source items.</param>
		/// <param name="idUiFactory">Id UI factory.</param>
		/// <param name="screenItemFactory">Screen item factory.</param>
		public ObjectMirror(
			IItemContainer sources,
			IConnector2 sourceScreenItems,
			IChannelIndices idUiFactory,
			IPathFactory screenItemFactory)
		{
			// The collection comes from Connect and is disposed in Dispose, so this class owns it.
			this.itemCollection = sourceScreenItems.Connect(sources);
			this.itemCollection.Added += this.OnItemsAdded;
			this.itemCollection.Removed += this.OnItemsRemoved;
			this.channelIndices = idUiFactory;
			this.pathFactory = screenItemFactory;

			// Existing items are loaded without raising ItemsAdded.
			this.LoadItems();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Each get returns a new list copied from the dictionary values, so changing it leaves the
		/// mirrors unchanged.
		/// </summary>
		public ICollection<IItemMirror> Items { get => new List<IItemMirror>(this.mirrors.Values); }

		public bool IsReady => true;

		public ParentPosition Pipeline => this.pipeline;

		public ICollection<ITool> Tools => this.tools;

		public FrameInfo Owner => this.owner;

		public int Priority => 0;

		#endregion

		#region Events

		public event Action<IItemMirror, ICollection<IItemMirror>> ItemsAdded;

		public event Action<IItemMirror, ICollection<IItemMirror>> ItemsRemoved;

		public event Action<IItemMirror> Activated;

		public event Action<IItemMirror> Deactivated;

		public event Action<IItemMirror> Selected;

		public event Action<IItemMirror> Deselected;

		public event Action<IItemMirror> Updated;

		#endregion

		#region Methods

		/// <summary>
		/// Dispose. Unsubscribe to events.
		/// </summary>
		public void Dispose()
		{
			this.itemCollection.Added -= this.OnItemsAdded;
			this.itemCollection.Removed -= this.OnItemsRemoved;
			// Unsubscribing first stops Added and Removed from reaching this object while the
			// collection is disposed.
			this.itemCollection.Dispose();
		}

		private void LoadItems()
		{
			foreach (IContentItem current in this.itemCollection.Items)
			{
				IItemMirror screenItem = this.pathFactory.CreatePath(current);
				this.mirrors.Add(current.Content, screenItem);
			}
		}

		private void OnItemsAdded(IEnumerable<IContentItem> idSources)
		{
			List<IItemMirror> variable = new List<IItemMirror>();
			foreach (IContentItem current in idSources)
			{
				IItemMirror screenItem = this.pathFactory.CreatePath(current);
				this.mirrors.Add(current.Content, screenItem);
				variable.Add(screenItem);
			}
			// The list holds only the mirrors created in this call; it is empty when idSources is
			// empty.
			EventHelper.Raise(this.ItemsAdded, this, variable);
		}

		private void OnItemsRemoved(IEnumerable<IContentItem> idSources)
		{
			List<IItemMirror> variable = new List<IItemMirror>();
			foreach (IContentItem current in idSources)
			{
				// The mirror is read before Remove so it can be reported; a Content with no mirror
				// throws KeyNotFoundException.
				variable.Add(this.mirrors[current.Content]);
				this.mirrors.Remove(current.Content);
			}
			EventHelper.Raise(this.ItemsRemoved, this, variable);
		}

		#endregion
	}
}
