/*
 * Computes tick positions and labels for one axis from its pixel length, value range, font and
 * label prefix and suffix. Results are built lazily by init on the first request and cached until
 * the orientation or range changes. With predefined ticks, it picks the first priority flag whose
 * labels fit without overlapping. With an empty range it uses a single label. Otherwise it
 * searches a fixed table of step sizes around the range's power of ten for the finest step whose
 * labels stay apart, then fills in subticks. It also tracks the widest label so callers can size
 * the label area.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ALSAZO.GUI
{
    class TickLayout
    {
        int _totalpixel;
        float _minVal, _maxVal;
        Font _fnt;
        PriorityLabel[] _PredefTicks;
        List<PriorityLabel> _PredefMid;
        List<PriorityLabel> _allpostickspredef;
        bool _needsUpdate;
        int _maxStringWidth;
        bool _vertical = true;
        /// <summary>
        /// The minimum pixel gap between the edges of neighbouring labels. Changing it does not
        /// mark the cache stale, so it only takes effect after another change triggers a recompute.
        /// </summary>
        public int minGap = 8;

        public TickLayout(bool vertical, int pixelsize, float minvalue, float maxvalue, Font fnt, string prefix, string suffix, string minimalDefaultLengthString,
                List<PriorityLabel> DefinedTicks)
        {
            _vertical = vertical;
            _totalpixel = pixelsize;
            _minVal = minvalue;
            _maxVal = maxvalue;
            _fnt = fnt;
            // Kept by reference; a non-empty list switches init to the predefined-tick path.
            _PredefMid = DefinedTicks;
            _needsUpdate = true;

            _prefix = prefix;
            _suffix = suffix;
            _minimalDefaultLengthString = minimalDefaultLengthString;
        }

        /// <summary>
        /// Passing a null tick list always selects the automatic or single-label path.
        /// </summary>
        public TickLayout(bool vertical, int pixelsize, float minvalue, float maxvalue, Font fnt, string prefix, string suffix, string minimalDefaultLengthString) : 
                                   this(vertical,pixelsize,minvalue,maxvalue,fnt,prefix,suffix,minimalDefaultLengthString,null)
        {
        }
        /// <summary>
        /// The pixel size, font and label strings are fixed at construction; only the orientation
        /// and the range can invalidate the cache.
        /// </summary>
        public bool vertical
        {
            get { return _vertical; }
            set 
            {
                if (_vertical != value)
                {
                    _vertical = value;
                    _needsUpdate = true;
                }
            }
        }

        public float minVal
        {
            get { return _minVal; }
            set 
            {
                if (_minVal != value)
                {
                    _minVal = value;
                    _needsUpdate = true;
                }
            }
        }

        public float MaxValue
        {
            get { return _maxVal; }
            set
            {
                if (_maxVal != value)
                {
                    _maxVal = value;
                    _needsUpdate = true;
                }
            }
        }

        void init()
        {
            if (_needsUpdate)
            {
                // The sample string's width counts only when vertical is false; otherwise the
                // widest label starts from 0.
                if (_vertical || (_minimalDefaultLengthString == ""))
                {
                    _maxStringWidth = 0;
                }
                else
                {
                    _maxStringWidth = Static.MeasureWidth(_prefix + _minimalDefaultLengthString + _suffix, _fnt);
                }

                if ((_PredefMid != null) && (_PredefMid.Count > 0))
                {
                    List<PriorityLabel> acceptable = new List<PriorityLabel>();
                    Features acceptMethod = Features.Flag5;
                    _PredefTicks = null;
                    // Tries the Features values in the order Enum.GetValues returns them, which is
                    // ascending by underlying value. The first flag whose matching ticks do not
                    // overlap wins; if none fits, acceptMethod stays Flag5.
                    foreach (Features alig in Enum.GetValues(typeof(Features)))
                    {
                        acceptable.Clear();
                        for (int i = 0; i < _PredefMid.Count; i++)
                        {
                            // A tick qualifies when its Priority contains every bit of the flag.
                            if ((_PredefMid[i].Priority & alig) == alig)
                            {
                                acceptable.Add(_PredefMid[i]);
                            }
                        }
                        if (acceptable.Count > 0)
                        {
                            bool passes = true;
                            Size sz = Static.MeasureTextSize(_prefix + acceptable[0].Label + _suffix, _fnt);
                            // The measured extent is the text width when vertical is true and the
                            // text height otherwise.
                            int tickwidth = (vertical ? sz.Width : sz.Height);
                            int pos = CoordinateFromValue(acceptable[0].Value);
                            for (int i = 1; i < acceptable.Count; i++)
                            {
                                sz = Static.MeasureTextSize(_prefix + acceptable[i].Label + _suffix, _fnt);
                                int tickwidth2 = (vertical ? sz.Width : sz.Height);
                                int pos2 = CoordinateFromValue(acceptable[i].Value);
                                // Only consecutive entries in list order are compared. Their
                                // centre distance must be at least half the sum of their extents
                                // plus minGap. Example: extents of 30 and 40 with minGap 8 need at
                                // least 35+8=43 pixels.
                                if (System.Math.Abs(pos2 - pos) < (tickwidth + tickwidth2) / 2 + minGap)
                                {
                                    passes = false;
                                    break;
                                }
                                tickwidth = tickwidth2;
                                pos = pos2;
                            }
                            if (passes)
                            {
                                acceptMethod = alig;
                                _PredefTicks = acceptable.ToArray();
                                break;
                            }
                        }
                    }
                    // A second pass over all ticks. Ticks matching the chosen flag get their label
                    // and Auto. Ticks whose GridPriority matches get an empty label and On, so
                    // they mark the axis without text. All other ticks get Off. Every tick goes
                    // into _allpostickspredef, while _PredefTicks holds only the labelled and grid
                    // ticks.
                    acceptable.Clear();
                    _allpostickspredef = new List<PriorityLabel>();
                    for (int i = 0; i < _PredefMid.Count; i++)
                    {
                        PriorityLabel tck = _PredefMid[i];
                        if ((_PredefMid[i].Priority & acceptMethod) == acceptMethod)
                        {
                            tck.Mode = Mode.Auto;
                            acceptable.Add(_PredefMid[i]);
                            _maxStringWidth = Math.Max(_maxStringWidth, Static.MeasureWidth(_prefix + _PredefMid[i].Label + _suffix, _fnt));
                        }
                        else if ((_PredefMid[i].GridPriority & acceptMethod) == acceptMethod)
                        {
                            tck.Mode = Mode.On;
                            PriorityLabel gridTick = _PredefMid[i];
                            gridTick.Label = "";
                            acceptable.Add(gridTick);
                        }
                        else
                        {
                            tck.Mode = Mode.Off;
                        }
                        _allpostickspredef.Add(tck);
                    }
                    _PredefTicks = acceptable.ToArray();
                }
                else if (_maxVal == _minVal)
                {
                    // An empty range has no step, so a single label at the value is used.
                    string lb = _minVal.ToString();
                    _maxStringWidth = Math.Max(_maxStringWidth, Static.MeasureWidth(_prefix + lb + _suffix, _fnt));
                    _PredefTicks = new PriorityLabel[1];
                    _PredefTicks[0] = new PriorityLabel(_minVal, lb);
                    _PredefTicks[0].Mode = Mode.Auto;
                    _allpostickspredef = new List<PriorityLabel>();
                    PriorityLabel singleTick = new PriorityLabel(_minVal, "");
                    singleTick.Mode = Mode.Auto;
                    _allpostickspredef.Add(singleTick);
                }
                else
                {
                    // Each step is 10^floor(log10(range)) divided by a table entry. Because the
                    // entries decrease, the steps grow from the finest to the coarsest, and the
                    // first step that fits is kept. Example: for a range of 0 to 10 the power is
                    // 10, so the steps tried are 0.5, 1, 2, 2.5, 4 and so on. If none fits, the
                    // last step tried, ten times the power, is used.
                    float[] standardTicks = new float[] { 20, 10, 5, 4, 2.5f, 2.0f, 1, 0.5f, 0.4f, 0.25f, 0.2f, 0.1f };
                    double range = _maxVal - _minVal;
                    double nearestpower = Math.Floor(Math.Log10(range));
                    double nearestpwValue = Math.Pow(10, nearestpower);

                    string format = ""; // standard format indicator
                    bool passes = true;
                    int left = 0, right = 0;
                    double offset = 0;
                    double standardTickLabel = 1;
                    for (int StandardTickInd = 0; StandardTickInd < standardTicks.Length; StandardTickInd++)
                    {
                        standardTickLabel = nearestpwValue / standardTicks[StandardTickInd];
                        right = (int)Math.Floor(_maxVal / standardTickLabel);
                        left = (int)Math.Ceiling(_minVal / standardTickLabel);
                        // When at most one multiple of the step lies inside the range, the labels
                        // are widened by one step on each side and shifted by the next finer table
                        // step.
                        if (left >= right)
                        {
                            offset = nearestpwValue / standardTicks[StandardTickInd - 1];
                            right = (int)Math.Floor(_maxVal / standardTickLabel) + 1;
                            left = (int)Math.Ceiling(_minVal / standardTickLabel) - 1;
                        }
                        // The number of decimals follows the step size. Example: with a power of
                        // 10 and table entry 4 the step is 2.5, floor(log10 2.5) is 0, and the
                        // extra decimal gives 1, so the labels read 2.5, 5.0 and so on.
                        int decimals = Math.Max(0, (int)-Math.Floor(Math.Log10(standardTickLabel)));
                        if ((standardTicks[StandardTickInd] == 4) || (standardTicks[StandardTickInd] == 0.4f))
                        {
                            decimals++; // catch 3.8 - 4.0 - 4.2, where 2 decimals are necessary. 
                        }
                        format = "{0:F" + decimals + "}";
                        Size sz = Static.MeasureTextSize(_prefix + string.Format(format, (left * standardTickLabel) + offset) + _suffix, _fnt);
                        int tickwidth = (vertical ? sz.Width : sz.Height);
                        int pos = CoordinateFromValue((left * standardTickLabel) + offset);
                        passes = true;
                        for (int i = left + 1; i <= right; i++)
                        {
                            sz = Static.MeasureTextSize(_prefix + string.Format(format, (i * standardTickLabel) + offset) + _suffix, _fnt);
                            int tickwidth2 = (vertical ? sz.Width : sz.Height);
                            int pos2 = CoordinateFromValue((i * standardTickLabel) + offset);
                            if (System.Math.Abs(pos2 - pos) < (tickwidth + tickwidth2) / 2 + minGap)
                            {
                                passes = false;
                                break;
                            }
                            tickwidth = tickwidth2;
                            pos = pos2;
                        }
                        if (passes) { break; }
                    }

                    // Labels are built from the left and right indices of the chosen step, and the
                    // widest label is tracked on the way.
                    _PredefTicks = new PriorityLabel[(right - left) + 1];
                    for (int i = left; i <= right; i++)
                    {
                        double val = (i * standardTickLabel) + offset;
                        string lb = (string.Format(format, val));
                        _maxStringWidth = Math.Max(_maxStringWidth, Static.MeasureWidth(_prefix + lb + _suffix, _fnt));
                        _PredefTicks[i - left] = new PriorityLabel(val, lb);
                        _PredefTicks[i - left].Mode = Mode.Auto;
                    }

                    // Subdivides the average label spacing into 10, 4 or 2 subticks, taking the
                    // first count that leaves more than 3 pixels per subtick. Example: labels 50
                    // pixels apart give 50 > 30, so 10 subticks are used.
                    int totalticks = 10, medticks = 4, minticks = 2;
                    int[] possibletickslogs = new int[] { totalticks, medticks, minticks};

                    double avgDist = (_PredefTicks[_PredefTicks.Length - 1].Value - _PredefTicks[0].Value) / (double)(_PredefTicks.Length - 1);
                    int totalpixelRange = (int)Math.Floor(avgDist * _totalpixel / (_maxVal - _minVal));
                    int numticks = 0;
                    for (int i = 0; i < possibletickslogs.Length; i++)
                    {
                        if (totalpixelRange > possibletickslogs[i] * 3)
                        {
                            numticks = possibletickslogs[i];
                            break;
                        }
                    }

                    double tickDist = avgDist / numticks;
                    // Starts one label spacing before the first label so that subticks below it
                    // inside the range are also produced. The loop stops once a tick passes the
                    // maximum.
                    double xxx = _PredefTicks[0].Value - avgDist;
                    double ticknum = xxx;
                    int counter = 0;
                    _allpostickspredef = new List<PriorityLabel>();
                    do
                    {
                        counter++;
                        ticknum = xxx + counter * tickDist;
                        if ((ticknum <= _maxVal) && (ticknum >= _minVal))
                        {
                            PriorityLabel tck = new PriorityLabel(ticknum, "");
                            // Every numticks/2-th subtick is a medium tick (On), and every
                            // numticks-th subtick falls on a label and gets Auto. Example: with
                            // numticks 4, counters 2 and 6 are On, and 4 and 8 are Auto.
                            if ((counter % (numticks / 2)) == 0)
                            {
                                if ((counter % numticks) != 0)
                                {
                                    tck.Mode = Mode.On;
                                }
                                else
                                {
                                    tck.Mode = Mode.Auto;
                                }
                            }
                            _allpostickspredef.Add(tck);
                        }
                    } while (ticknum <= _maxVal);
                }
                // Clearing the flag keeps these results until the orientation or range changes
                // again.
                _needsUpdate = false;
            }
        }

        string _prefix, _suffix, _minimalDefaultLengthString;

        // helper-routine, returns true pixel coordinate from doublevalue between min and maxVal
        int CoordinateFromValue(double doubleval)
        {
            // Maps a value linearly onto 0 to _totalpixel from the start of the axis, with no flip
            // for vertical axes. Example: with a range of 0 to 10 over 200 pixels, the value 2.5
            // maps to 50.
            return (int)Math.Round((doubleval - _minVal) * _totalpixel / (_maxVal - _minVal));
        }

        /// <summary>
        /// Recomputes first if the cached results are stale, and returns the cached array itself.
        /// </summary>
        public PriorityLabel[] GetTicks()
        {
            init();
            return _PredefTicks;
        }

        /// <summary>
        /// Returns a new array on each call, so callers cannot change the cached list through it.
        /// </summary>
        public PriorityLabel[] GetAllTicks()
        {
            init();
            if (_allpostickspredef != null)
            {
                return _allpostickspredef.ToArray();
            }
            return null;
        }

        /// <summary>
        /// The labelled ticks (GetTicks under the name ChartControl calls).
        /// </summary>
        public PriorityLabel[] GetLabels()
        {
            return GetTicks();
        }

        /// <summary>
        /// The widest label width (GetLabelSize under the name ChartControl calls).
        /// </summary>
        public int GetMaxLabelWidth()
        {
            return GetLabelSize();
        }

        /// <summary>
        /// Recomputes first if stale. The result includes the sample string's width when that was
        /// counted in init.
        /// </summary>
        public int GetLabelSize()
        {
            init();
            return _maxStringWidth;
        }
    }
}
