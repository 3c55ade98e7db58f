/*
 * Contract for a selectable pair of axis lists, exposing the chosen index into each, an enabled
 * flag and change notification.
 */
using System.Collections.Generic;
using System.ComponentModel;

public interface IAxisSelection
{
    bool IsEnabled { get; set; }
    int SelectedLimitIndex { get; set; }
    int SelectedSpaceIndex { get; set; }
    IEnumerable<IAxisLimit> AxisLimits { get; }
    IEnumerable<IAxisSpace> AxisSpaces { get; }
    event PropertyChangedEventHandler PropertyChanged;
}
