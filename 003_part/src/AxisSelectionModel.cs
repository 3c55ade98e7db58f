/*
 * Holds two fixed lists of axis choices, limits and spaces, with a selected index into each and an
 * enabled flag. PropertyChanged is raised only for the two indexes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

public class AxisSelectionModel : IAxisSelection
{
    readonly IList<IAxisLimit> axisLimitList;
    readonly IList<IAxisSpace> axisSpaceList;

    public IEnumerable<IAxisLimit> AxisLimits { get { return axisLimitList; } }
    public IEnumerable<IAxisSpace> AxisSpaces { get { return axisSpaceList; } }

    /// <summary>
    /// Both sequences are copied into new lists, so later changes to the caller's collections are
    /// not seen here. A null argument makes the List constructor throw ArgumentNullException.
    /// </summary>
    public AxisSelectionModel (IEnumerable<IAxisLimit> axisLimits, IEnumerable<IAxisSpace> axisSpaces)
    {
        axisLimitList = new List<IAxisLimit>(axisLimits);
        axisSpaceList = new List<IAxisSpace>(axisSpaces);
    }

    public bool IsEnabled { get; set; }

    public int SelectedLimitIndex
    {
        get { return selectedAxisLimitIndex; }
        set
        {
            // Any int is stored without a check against the list counts, and the event fires even
            // when the value is unchanged.
            selectedAxisLimitIndex = value;
            NotifyPropertyChanged("SelectedLimitIndex");
        }
    }
    
    public int SelectedSpaceIndex
    {
        get { return selectedAxisSpaceIndex; }
        set
        {
            selectedAxisSpaceIndex = value;
            NotifyPropertyChanged("SelectedSpaceIndex");
        }
    }
    
    #region IAxisSelection Members

    int selectedAxisLimitIndex;
    int selectedAxisSpaceIndex;

    #endregion

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;

    void NotifyPropertyChanged(String info)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
    }

    #endregion
}
