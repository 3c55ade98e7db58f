namespace LineArrayPlugin
{
	/// <summary>
	/// Factory of object mirrors.
	/// </summary>
	internal class ObjectMirrorFactory :
		IPathResolver
	{
		#region Fields

		private readonly IConnector2 connector;

		private readonly IChannelIndices channelIndices;

		private readonly IPathFactory pathFactory;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectMirrorFactory"/> class.
		/// </summary>
		/// <param name="sourceScreenItems">Source screen items.</param>
		/// <param name="idUiFactory">Id UI factory.</param>
		/// <param name="screenItemFactory">Screen item factory.</param>
		public ObjectMirrorFactory(
			IConnector2 sourceScreenItems,
			IChannelIndices idUiFactory,
			IPathFactory screenItemFactory)
		{
			// The dependencies are checked once here and shared by every mirror this factory
			// creates.
			Guard.NotNull(sourceScreenItems);
			Guard.NotNull(idUiFactory);
			Guard.NotNull(screenItemFactory);
			this.connector = sourceScreenItems;
			this.channelIndices = idUiFactory;
			this.pathFactory = screenItemFactory;
		}

		#endregion

		#region Methods

		public IItemMirror ResolvePath(IItemContainer idSource)
		{
			Guard.NotNull(idSource);
			// Each call builds a new mirror that connects to the container and subscribes to it;
			// disposing the mirror detaches it again.
			return new ObjectMirror(
				idSource, 
				this.connector, 
				this.channelIndices, 
				this.pathFactory);
		}

		#endregion
	}
}
