/*
 * Turns changes to the cabinet-gain grouping settings into Opened and Closed events, and reports
 * the effective group size as Level. The constructor subscribes to
 * MainWindow.AppSettings.PropertyChanged, and Dispose removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using JetBrains.Annotations;

namespace LineArrayPlugin
{
	[Export]
	internal class CabinetGainsMonitor : IToggleState, IDisposable
	{
		[NotNull]
		private readonly Dictionary<string, Action> propertyHandlers;

		public CabinetGainsMonitor()
		{
			// Maps each setting name to the event it raises. OnSettingsPropertyChanged ignores
			// every other property name.
			propertyHandlers = new Dictionary<string, Action>
			{
				{
					"GroupCabinetGainsEnabled",
					RaiseOpened
				},
				{
					"GroupCabinetGainsGroupSize",
					RaiseClosed
				}
			};
			MainWindow.AppSettings.PropertyChanged += OnSettingsPropertyChanged;
		}


		public bool IsEnabled
		{
			get
			{
				return MainWindow.AppSettings.GroupCabinetGainsEnabled;
			}
		}


		public int Level
		{
			get
			{
				// Level is 1 while grouping is off and the configured size otherwise. For example,
				// enabled with a group size of 4 gives 4.
				var groupSize = 1;
				if (IsEnabled)
				{
					groupSize = MainWindow.AppSettings.GroupCabinetGainsGroupSize;
				}

				return groupSize;
			}
		}


		public event Action Opened;


		public event Action Closed;


		public void Dispose()
		{
			MainWindow.AppSettings.PropertyChanged -= OnSettingsPropertyChanged;
		}


		private void OnSettingsPropertyChanged([NotNull] object sender, [NotNull] PropertyChangedEventArgs e)
		{
			if (!propertyHandlers.Keys.Contains(e.PropertyName))
			{
				return;
			}

			propertyHandlers[e.PropertyName].Invoke();
		}


		private void RaiseOpened()
		{
			EventHelper.Raise(Opened);
		}


		private void RaiseClosed()
		{
			EventHelper.Raise(Closed);
		}
	}
}
