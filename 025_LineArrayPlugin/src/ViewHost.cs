/*
 * Registers the given mouse controllers with the limits host of a bounds provider once, in the
 * constructor, and reports that provider's bounds as its measure.
 */
using System.Collections.Generic;


namespace LineArrayPlugin
{
	internal class ViewHost : IMeasureProvider
	{
		private readonly IBoundsProvider m_mouseInteraction;

		public ViewHost(IBoundsProvider mouseInteraction, IEnumerable<IItemMirror> mouseControllers)
		{
			this.m_mouseInteraction = mouseInteraction;
			this.m_mouseInteraction.GetLimits().AddRange(mouseControllers);
		}

		public Visu GetMeasure() => this.m_mouseInteraction.GetBounds();
	}
}
