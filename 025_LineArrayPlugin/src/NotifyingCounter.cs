/*
 * Exported counter whose setter stores the value and raises CountChanged on every assignment, even
 * an unchanged one.
 */
using System;
using System.ComponentModel.Composition;


namespace LineArrayPlugin
{
	[Export]
	class NotifyingCounter : ICounter
	{
		int count;
		public int Count
		{
			get { return count; }
			set 
			{ 
				count = value;
				Action handler;
				handler = CountChanged;
				if (handler != null)
				{
					handler();
				}
			}
		}
		public event Action CountChanged;
	}
}
