namespace LineArrayPlugin
{
	/// <summary>
	/// Exposes a children host as the bounds and limits of a view.
	/// </summary>
	internal class ViewAdapter : IBoundsProvider
	{
		private readonly ChildrenHost host;


		public ViewAdapter(ChildrenHost host)
		{
			this.host = host;
		}


		public Visu GetBounds()
		{
			// The cast goes through object, so it throws InvalidCastException at run time if the
			// host is not a Visu.
			return (Visu)(object)this.host;
		}


		public ChildrenHost GetLimits()
		{
			return this.host;
		}
	}
}
