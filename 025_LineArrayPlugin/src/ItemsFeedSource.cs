/*
 * Forwards the feed view's three command events to Cut, Copy and Paste on the edit commands, and
 * supplies the feed's dyig items to callers.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
	class ItemsFeedSource : IItemProvider2
	{
		private readonly Geometry.ngfs feed;

		private readonly IEditCommands editCommands;

		public ItemsFeedSource(Geometry.ngfs feedView, IEditCommands commands)
		{
			feed = feedView;
			editCommands = commands;
            feed.ummi += editCommands.Cut;
            feed.ummj += editCommands.Copy;
            feed.ummk += editCommands.Paste;
		}

		public IEnumerable<object> GetItems()
		{
			return feed.dyig();
		}
	}
}
