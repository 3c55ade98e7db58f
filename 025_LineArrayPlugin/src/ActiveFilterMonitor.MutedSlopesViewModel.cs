/*
 * Tracks whether a filter item should show a warning, and raises Changed only when that yes/no
 * state flips. The monitor listens to the item's property notifications, ignores names outside a
 * fixed list, recomputes the state and compares it with the cached flag. The factory creates one
 * monitor per item, and the caller owns it and must Dispose it to detach the handler.
 */
namespace LineArrayPlugin
{
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;

class ActiveFilterMonitor : ISubscription, IDisposable
{
    readonly FilterItem
        filterItem;
    bool
        isActive;
    System.Action
        changed;
    /// <summary>
    /// Only notifications for these property names trigger a recheck; changes to any other property
    /// leave the cached state untouched.
    /// </summary>
    readonly string[]
        watchedProperties = new[] { "HasGain", "Gain", "Bypass", "SlopeList", "SelectedSlopeIndex", "SuppressWarning" };

    public ActiveFilterMonitor(FilterItem soundSource)
    {
        filterItem = soundSource;
        ((FilterParameters)filterItem).PropertyChanged += this.OnSoundSourceChanged;
        // The initial state is computed here without raising Changed, so subscribers should read
        // IsActive once after attaching.
        isActive = ShouldShowWarning();
    }

    public event Action Changed
    {
        add
        {
            System.Action
                original,
                current = (System.Action)changed;

            // Lock-free update: combine against the snapshot and retry if another thread replaced
            // the delegate in between.
            do
            {
                original = current;
                System.Action combined = (System.Action)Delegate.Combine(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref changed, combined, original);
            } while (current != original);
        }
        remove
        {
            System.Action
                original,
                current = (System.Action)changed;

            do
            {
                original = current;
                System.Action combined = (System.Action)Delegate.Remove(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref changed, combined, original);
            } while (current != original);
        }
    }

    public bool IsActive => isActive;

    public void Dispose() =>
        ((FilterParameters)filterItem).PropertyChanged -= this.OnSoundSourceChanged;

    /// <summary>
    /// Example: SuppressWarning false, HasGain true and Gain -3 give Math.Abs(-3) &gt; 0, so the
    /// warning shows; SuppressWarning true hides it whatever the other values are.
    /// </summary>
    bool ShouldShowWarning() =>
        !((FilterParameters)filterItem).SuppressWarning && (HasInvalidSlopeGain(filterItem) || HasInvalidSlopeToSlopeValues(filterItem));

    void OnSoundSourceChanged(object sender, PropertyChangedEventArgs e)
    {
        if (!watchedProperties.Contains(e.PropertyName))
        {
            return;
        }

        CheckHasWarningsChanged();
    }

    void CheckHasWarningsChanged()
    {
        bool
            shouldShow = this.ShouldShowWarning();

        if (shouldShow != this.isActive)
        {
            this.isActive = shouldShow;
            EventHelper.Raise(this.changed);
        }
    }

    private static bool HasInvalidSlopeGain(FilterItem soundSource) =>
        ((FilterParameters)soundSource).HasGain && Math.Abs(((FilterParameters)soundSource).Gain) > 0;

    /// <summary>
    /// SelectedSlopeIndex must lie within SlopeList, since ElementAt throws otherwise.
    /// </summary>
    private static bool HasInvalidSlopeToSlopeValues(FilterItem soundSource) =>
        ((FilterParameters)soundSource).Bypass &&
        Math.Abs(((FilterParameters)soundSource).SlopeList.ElementAt(((FilterParameters)soundSource).SelectedSlopeIndex)) > 0;
}

[Export]
class ActiveFilterMonitorFactory : IEntryLookup
{
    public ISubscription FindEntry(FilterItem soundSource) => new ActiveFilterMonitor(soundSource);
}
}
