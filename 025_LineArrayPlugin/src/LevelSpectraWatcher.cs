using System;
using System.Linq;

namespace LineArrayPlugin
{
	/// <summary>
	/// Flushes the element of an area when its level spectra become empty.
	/// </summary>
	internal class LevelSpectraWatcher : System.IDisposable
	{
		private readonly IEditableItem area;
		private readonly IItemWorker levelSpectraDataObject;

		/// <summary>
		/// Initializes a new instance of the <see cref="LevelSpectraWatcher" /> class.
		/// </summary>
		/// <param name="area">The area.</param>
		/// <param name="levelSpectraDataObject">The level spectra data object.</param>
		/// <exception cref="System.ArgumentNullException">
		/// <para><paramref name="area"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="levelSpectraDataObject"/> is <see langword="null"/>.</para>
		/// </exception>
		public LevelSpectraWatcher(IEditableItem area, IItemWorker levelSpectraDataObject)
		{
			Guard.NotNull(area, "area");
			Guard.NotNull(levelSpectraDataObject, "levelSpectraDataObject");

			this.area = area;
			this.levelSpectraDataObject = levelSpectraDataObject;

			this.levelSpectraDataObject.Started += OnLevelSpectraStarted;
		}

		/// <summary>
		/// Flushes the area's element if no level spectra are available.
		/// </summary>
		private void OnLevelSpectraStarted()
		{
			// Precondition: the area's Payload must be an IElement2, because element is used
			// unchecked when the spectra are empty.
			IElement2 element = area.Payload as IElement2;
			// Only an empty result set flushes; any non-empty result leaves the element as it is.
			if (!levelSpectraDataObject.Items.Any())
			{
				element.Flush();
			}
		}

		public void Dispose()
		{
			// The watcher owns neither the area nor the worker, so disposing only detaches the
			// handler.
			levelSpectraDataObject.Started -= OnLevelSpectraStarted;
		}
	}
}
