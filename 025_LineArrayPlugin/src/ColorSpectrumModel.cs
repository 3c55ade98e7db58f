/*
 * Keeps two color-gradient settings objects, one for the top view and one for the side view of a
 * dB color spectrum, and rebuilds them from value ranges passed in through Move, SetBounds and
 * Scale. The setters only store ranges and raise dirty flags. The gradients are rebuilt lazily by
 * UpdateIfDirty when Center, Origin, Size or Apply is called. BuildSpectrum handles the plain
 * case, while BuildLimitedSpectrum, used after SetBounds, marks values outside a lower and upper
 * limit with out-of-range colors. isSelected decides which range is primary, and the other view is
 * widened to cover both ranges. Rebuilt results are copied into the same two settings instances,
 * which the Start and End controls hold.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    internal class ColorSpectrumModel : ISelectableItem
    {
        /// <summary>
        /// Provides the font that the labels of Start and End are made bold from.
        /// </summary>
        private readonly IProjectInfo appCustomization;
        private readonly ColorBlendSettings topViewSettings;
        private readonly ColorBlendSettings sideViewSettings;
        /// <summary>
        /// Resolved once; its Color is read again on every access to Start or End.
        /// </summary>
        private readonly ThemeColor foregroundColor;
        /// <summary>
        /// The four range fields are NaN after the main constructor or Refresh, and the builders
        /// test for NaN to mean that range is missing; the top-view pair is written by Move.
        /// </summary>
        private float minTopView;
        private float maxTopView;
        /// <summary>
        /// Side-view range, written by Scale.
        /// </summary>
        private float minSideView;
        private float maxSideView;
        /// <summary>
        /// Computed by SetBounds as center minus and plus halfRange; only read while hasLimits is
        /// true.
        /// </summary>
        private float lowerLimit;
        private float upperLimit;
        private ColorSpectrumControl startControl;
        private ColorSpectrumControl endControl;
        /// <summary>
        /// Set by SetBounds and cleared by Move; makes UpdateIfDirty use BuildLimitedSpectrum
        /// instead of BuildSpectrum.
        /// </summary>
        private bool hasLimits;
        private float limitCenter;
        private bool isHighlighted;
        /// <summary>
        /// Both views start dirty, so the first read builds them.
        /// </summary>
        private bool topViewDirty = true;
        private bool sideViewDirty = true;
        /// <summary>
        /// When true the top-view range is primary and the side view is widened to cover both
        /// ranges; when false the roles swap.
        /// </summary>
        private bool isSelected = true;

        /// <summary>
        /// Ignores its argument and assigns no readonly field, so appCustomization, foregroundColor
        /// and both settings objects stay null and the four ranges stay 0 rather than NaN; only the
        /// initializers of the dirty flags and isSelected take effect.
        /// </summary>
        public ColorSpectrumModel(bool empty)
        {
        }

        public ColorSpectrumModel(IProjectInfo appCustomization, ThemeResources themeManager)
        {
            if (appCustomization == null)
            {
                throw new ArgumentNullException("appCustomization");
            }
            if (themeManager == null)
            {
                throw new ArgumentNullException("themeManager");
            }
            this.appCustomization = appCustomization;
            // The theme key is looked up here once, and later accesses read the color from this
            // object.
            foregroundColor = themeManager.GetColor("Charts_ForegroundColor");
            minTopView = float.NaN;
            maxTopView = float.NaN;
            minSideView = float.NaN;
            maxSideView = float.NaN;
            // These two instances live as long as the model; rebuilds copy into them instead of
            // replacing them, so references handed out by Center and End stay current.
            topViewSettings = new ColorBlendSettings();
            sideViewSettings = new ColorBlendSettings();
        }

        /// <summary>
        /// Raised only from Apply, and only when at least one view was dirty.
        /// </summary>
        public event SelectionHandler Changed;

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                if (isSelected == value)
                {
                    return;
                }
                // A selection change swaps which range is primary (see PrimaryMin), so both views
                // must be rebuilt.
                isSelected = value;
                sideViewDirty = true;
                topViewDirty = true;
            }
        }

        public bool IsHighlighted
        {
            get
            {
                return isHighlighted;
            }
            set
            {
                if (isHighlighted == value)
                {
                    return;
                }
                // The highlight flag is copied into each rebuilt settings object, so both views
                // need rebuilding.
                sideViewDirty = true;
                topViewDirty = true;
                isHighlighted = value;
            }
        }

        public ColorSpectrumControl Start
        {
            get
            {
                // Built on first access only; later accesses only refresh the text color.
                if (startControl == null)
                {
                    startControl = new ColorSpectrumControl();
                    startControl.BackColor = Color.Pink;
                    startControl.ForeColor = Color.Pink;
                    startControl.BorderStyle = BorderStyle.FixedSingle;
                    startControl.LabelFont = new Font(appCustomization.Font, FontStyle.Bold);
                    startControl.Unit = "dB";
                    // Center rebuilds dirty views first and returns the live topViewSettings
                    // instance, so later rebuilds show up in this control.
                    startControl.Settings = Center();
                }
                startControl.TextColor = foregroundColor.Color;
                return startControl;
            }
        }

        public ColorSpectrumControl End
        {
            get
            {
                if (endControl == null)
                {
                    endControl = new ColorSpectrumControl();
                    endControl.BackColor = Color.White;
                    endControl.BorderStyle = BorderStyle.FixedSingle;
                    endControl.LabelFont = new Font(appCustomization.Font, FontStyle.Bold);
                    endControl.Unit = "dB";
                    // Unlike Start, this takes sideViewSettings directly and does not trigger
                    // UpdateIfDirty.
                    endControl.Settings = sideViewSettings;
                }
                endControl.TextColor = foregroundColor.Color;
                return endControl;
            }
        }

        public bool CanMove
        {
            get
            {
                // Reads the cached top-view settings without rebuilding them; true only when their
                // range is non-empty.
                return topViewSettings.Maximum > topViewSettings.Minimum;
            }
        }

        public bool CanResize
        {
            get
            {
                return sideViewSettings.Maximum > sideViewSettings.Minimum;
            }
        }

        /// <summary>
        /// The primary range is the top view when selected and the side view otherwise; the
        /// Secondary properties return the other range.
        /// </summary>
        private float PrimaryMin
        {
            get
            {
                return isSelected ? minTopView : minSideView;
            }
        }

        private float PrimaryMax
        {
            get
            {
                return isSelected ? maxTopView : maxSideView;
            }
        }

        private float SecondaryMin
        {
            get
            {
                return isSelected ? minSideView : minTopView;
            }
        }

        private float SecondaryMax
        {
            get
            {
                return isSelected ? maxSideView : maxTopView;
            }
        }

        /// <summary>
        /// Returns the cached instance itself, not a copy.
        /// </summary>
        public ColorBlendSettings Center()
        {
            UpdateIfDirty();
            return topViewSettings;
        }

        /// <summary>
        /// Only clears the four ranges; the dirty flags and cached settings stay as they are until
        /// a later call marks a view dirty.
        /// </summary>
        public void Refresh()
        {
            minTopView = float.NaN;
            maxTopView = float.NaN;
            minSideView = float.NaN;
            maxSideView = float.NaN;
        }

        public void Apply(object sender, bool topView, bool sideView)
        {
            SelectionHandler handler = Changed;
            if (handler != null)
            {
                // The flags are captured before UpdateIfDirty clears them, so the event reports
                // which views actually changed.
                bool sideDirty = sideViewDirty;
                bool topDirty = topViewDirty;
                if (sideDirty | topDirty)
                {
                    UpdateIfDirty();
                    handler(this, new SettingsChangedArgs(sender, topDirty, sideDirty));
                }
            }
        }

        public override string ToString()
        {
            return string.Format("minTV={0}, maxTV={1}, minSV={2}, maxSV={3}, TVdirty={4}, SVdirty={5}", minTopView, maxTopView, minSideView, maxSideView, topViewDirty, sideViewDirty);
        }

        /// <summary>
        /// Returns a copy of the rebuilt top-view settings, so the caller can change it without
        /// touching the cache.
        /// </summary>
        public ColorBlendSettings Origin()
        {
            UpdateIfDirty();
            ColorBlendSettings copy = new ColorBlendSettings();
            topViewSettings.CopyTo(copy);
            return copy;
        }

        /// <summary>
        /// Returns a copy of the rebuilt side-view settings.
        /// </summary>
        public ColorBlendSettings Size()
        {
            UpdateIfDirty();
            ColorBlendSettings copy = new ColorBlendSettings();
            sideViewSettings.CopyTo(copy);
            return copy;
        }

        public void Move(float min, float max)
        {
            // Leaving limited mode changes the gradient even when the range is unchanged, so both
            // views are marked.
            if (hasLimits)
            {
                topViewDirty = true;
                sideViewDirty = true;
            }
            if (minTopView != min || maxTopView != max)
            {
                minTopView = min;
                maxTopView = max;
                sideViewDirty = true;
                topViewDirty = true;
            }
            hasLimits = false;
        }

        /// <summary>
        /// Example: center 0 and halfRange 3 give limits -3 and 3.
        /// </summary>
        public void SetBounds(float min, float max, float center, float halfRange)
        {
            float lower = center - halfRange;
            float upper = center + halfRange;
            if (!hasLimits)
            {
                topViewDirty = true;
                sideViewDirty = true;
            }
            // Move clears hasLimits, so it is set again right after the call.
            Move(min, max);
            hasLimits = true;
            limitCenter = center;
            if (lowerLimit != lower || upperLimit != upper)
            {
                sideViewDirty = true;
                topViewDirty = true;
                lowerLimit = lower;
                upperLimit = upper;
            }
        }

        public void Scale(float min, float max)
        {
            if (float.IsNegativeInfinity(min))
            {
                throw new Exception("Invalid limit for sideview.");
            }
            if (min != minSideView || max != maxSideView)
            {
                minSideView = min;
                maxSideView = max;
                sideViewDirty = true;
                // When not selected, the side range is primary and the top-view build reads it, so
                // the top view goes dirty too; when selected, only the side view is affected.
                topViewDirty |= !isSelected;
            }
        }

        private void UpdateIfDirty()
        {
            // The top view is rebuilt before the side view, and each builder clears only its own
            // flag.
            if (topViewDirty)
            {
                if (hasLimits)
                {
                    BuildLimitedSpectrum(true);
                }
                else
                {
                    BuildSpectrum(true);
                }
            }
            if (sideViewDirty)
            {
                if (hasLimits)
                {
                    BuildLimitedSpectrum(false);
                    return;
                }
                BuildSpectrum(false);
            }
        }

        private void BuildLimitedSpectrum(bool topView)
        {
            // The base range is always the top-view range, with the limit center as midpoint.
            ColorBlendSettings settings = new ColorBlendSettings();
            settings.Minimum = minTopView;
            settings.Maximum = maxTopView;
            settings.Midpoint = limitCenter;
            bool extendedBelow = false;
            bool extendedAbove = false;
            // Only the non-primary view is widened, and only on a side where the side range
            // reaches further out; the flags add an extra color stop on that side.
            if (topView != IsSelected)
            {
                if (!float.IsNaN(minSideView) && minSideView < minTopView)
                {
                    settings.Minimum = minSideView;
                    extendedBelow = true;
                }
                if (!float.IsNaN(maxSideView) && maxSideView > maxTopView)
                {
                    settings.Maximum = maxSideView;
                    extendedAbove = true;
                }
            }

            List<float> positions = new List<float>();
            List<Color> colors = new List<Color>();
            float lowerPosition = 0f;
            // Example: range -10 to 10 with lowerLimit -3 gives 7 / 20 = 0.35. Without widening
            // the stops are 0, 0.349 and 0.35 with OutOfRange 1, OutOfRange 2 and the in-range
            // color. With widening, OutOfRange 0 at 0 and OutOfRange 1 at 0.175 come first.
            if (settings.Minimum < lowerLimit)
            {
                lowerPosition = (lowerLimit - settings.Minimum) / (settings.Maximum - settings.Minimum);
                positions.Add(0f);
                if (extendedBelow)
                {
                    colors.Add(ColorBlendSettings.OutOfRangeColors[0]);
                    positions.Add(0.5f * lowerPosition);
                }
                colors.Add(ColorBlendSettings.OutOfRangeColors[1]);
                // The 0.001 gap makes an almost sharp step from out-of-range to in-range color at
                // the limit.
                positions.Add(lowerPosition - 0.001f);
                colors.Add(ColorBlendSettings.OutOfRangeColors[2]);
            }
            // If the minimum is not below the lower limit, the in-range color starts at position
            // 0.
            positions.Add(lowerPosition);
            colors.Add(ColorBlendSettings.InRangeColor);
            // The upper side mirrors the lower. Example: upperLimit 3 in -10 to 10 gives 0.65,
            // then 0.651 with OutOfRange 3, then OutOfRange 4 at 1. With widening, OutOfRange 4
            // sits at 0.825 and OutOfRange 5 at 1.
            if (settings.Maximum > upperLimit)
            {
                float upperPosition = (upperLimit - settings.Minimum) / (settings.Maximum - settings.Minimum);
                positions.Add(upperPosition);
                colors.Add(ColorBlendSettings.InRangeColor);
                positions.Add(upperPosition + 0.001f);
                colors.Add(ColorBlendSettings.OutOfRangeColors[3]);
                colors.Add(ColorBlendSettings.OutOfRangeColors[4]);
                if (extendedAbove)
                {
                    positions.Add(1f - 0.5f * (1f - upperPosition));
                    colors.Add(ColorBlendSettings.OutOfRangeColors[5]);
                }
                positions.Add(1f);
            }
            else
            {
                // The whole range lies inside the upper limit, so the in-range color runs to 1.
                positions.Add(1f);
                colors.Add(ColorBlendSettings.InRangeColor);
            }

            // In every branch the lists start at 0, end at 1 and hold one color per position, as a
            // GDI+ ColorBlend needs.
            settings.Blend.Positions = positions.ToArray();
            settings.Blend.Colors = colors.ToArray();
            settings.IsHighlighted = isHighlighted;
            if (topView)
            {
                // The result is copied into the cached instance, its flag is cleared and its
                // change is raised, so holders such as Start's control pick up the new gradient.
                settings.CopyTo(topViewSettings);
                topViewDirty = false;
                topViewSettings.RaiseChanged("AllSettings");
                return;
            }
            settings.CopyTo(sideViewSettings);
            sideViewDirty = false;
            sideViewSettings.RaiseChanged("AllSettings");
        }

        /// <summary>
        /// Squeezes the existing positions into the span from offset to 1 via p + offset * (1 - p),
        /// then puts the new stops in front. Example with offset 0.5: 0 becomes 0.5, 0.5 becomes
        /// 0.75 and 1 stays 1.
        /// </summary>
        private static void PrependToBlend(ColorBlend blend, List<Color> colors, List<float> positions, float offset)
        {
            List<Color> newColors = new List<Color>(blend.Colors);
            List<float> newPositions = new List<float>(blend.Positions);
            newColors.InsertRange(0, colors);
            for (int i = 0; i < newPositions.Count; i++)
            {
                newPositions[i] = newPositions[i] + offset * (1f - newPositions[i]);
            }
            newPositions.InsertRange(0, positions);
            blend.Colors = newColors.ToArray();
            blend.Positions = newPositions.ToArray();
        }

        /// <summary>
        /// Scales the existing positions into the span from 0 to scale, then appends the new stops.
        /// Example with scale 0.667: 1 becomes 0.667, followed by a stop at 1.
        /// </summary>
        private static void AppendToBlend(ColorBlend blend, List<Color> colors, List<float> positions, float scale)
        {
            List<Color> newColors = new List<Color>(blend.Colors);
            List<float> newPositions = new List<float>(blend.Positions);
            for (int i = 0; i < newPositions.Count; i++)
            {
                newPositions[i] = scale * newPositions[i];
            }
            newColors.AddRange(colors);
            newPositions.AddRange(positions);
            blend.Colors = newColors.ToArray();
            blend.Positions = newPositions.ToArray();
        }

        private void BuildSpectrum(bool topView)
        {
            ColorBlendSettings settings = new ColorBlendSettings();
            // Starts from the default blend, which is then widened or resampled.
            settings.ResetBlend(true);
            // True when this view's own range is the primary one; only the other view is widened.
            bool isPrimary = topView == IsSelected;
            // A missing primary range falls back to the secondary one.
            settings.Minimum = float.IsNaN(PrimaryMin) ? SecondaryMin : PrimaryMin;
            settings.Maximum = float.IsNaN(PrimaryMax) ? SecondaryMax : PrimaryMax;
            if (!isPrimary)
            {
                if (!float.IsNaN(SecondaryMin) && !float.IsNaN(PrimaryMin) && SecondaryMin < PrimaryMin)
                {
                    // Offset is where the old minimum lands in the widened range. Example: primary
                    // -10 to 10 and secondary minimum -30 give 20 / 40 = 0.5, so the first half
                    // blends from OutOfRange 0 into the old blend.
                    float offset = (settings.Minimum - SecondaryMin) / (settings.Maximum - SecondaryMin);
                    List<Color> belowColors = new List<Color>();
                    List<float> belowPositions = new List<float>();
                    belowColors.Add(ColorBlendSettings.OutOfRangeColors[0]);
                    belowPositions.Add(0f);
                    PrependToBlend(settings.Blend, belowColors, belowPositions, offset);
                    settings.Minimum = SecondaryMin;
                }
                if (!float.IsNaN(SecondaryMax) && !float.IsNaN(PrimaryMax) && SecondaryMax > PrimaryMax)
                {
                    List<Color> aboveColors = new List<Color>();
                    List<float> abovePositions = new List<float>();
                    aboveColors.Add(ColorBlendSettings.OutOfRangeColors[ColorBlendSettings.OutOfRangeColors.Length - 1]);
                    abovePositions.Add(1f);
                    // Measured from the minimum, which may already be widened. Continuing the
                    // example: minimum -30, maximum 10 and secondary maximum 30 give 40 / 60 ≈
                    // 0.667.
                    float scale = (settings.Maximum - settings.Minimum) / (SecondaryMax - settings.Minimum);
                    AppendToBlend(settings.Blend, aboveColors, abovePositions, scale);
                    settings.Maximum = SecondaryMax;
                }
            }
            settings.IsHighlighted = isHighlighted;
            if (topView)
            {
                // Comparisons with NaN are false, so a missing or empty top range skips the
                // resampling.
                if (minTopView < maxTopView)
                {
                    List<Color> colors = new List<Color>();
                    List<float> positions = new List<float>();
                    // Resamples the gradient onto exactly the top-view range. The end colors are
                    // what settings.GetColor returns at the range ends, and each stop whose value
                    // lies inside the range is remapped. Example: in settings -30 to 30, the stop
                    // at 0.5 has value 0, which becomes 0.5 in a top range of -10 to 10.
                    colors.Add(settings.GetColor(minTopView));
                    positions.Add(0f);
                    for (int i = 0; i < settings.Blend.Positions.Length; i++)
                    {
                        float value = settings.Minimum + settings.Blend.Positions[i] * (settings.Maximum - settings.Minimum);
                        if (value >= minTopView && value <= maxTopView)
                        {
                            colors.Add(settings.Blend.Colors[i]);
                            positions.Add((value - minTopView) / (maxTopView - minTopView));
                        }
                    }
                    colors.Add(settings.GetColor(maxTopView));
                    positions.Add(1f);
                    settings.Blend.Colors = colors.ToArray();
                    settings.Blend.Positions = positions.ToArray();
                }
                // The top-view settings always end up with the top-view range, even after
                // widening.
                settings.SetRange(minTopView, maxTopView);
                settings.CopyTo(topViewSettings);
                topViewDirty = false;
                topViewSettings.RaiseChanged("AllSettings");
            }
            else
            {
                settings.CopyTo(sideViewSettings);
                sideViewDirty = false;
                sideViewSettings.RaiseChanged("AllSettings");
            }
            // This check runs after the cached settings have already been replaced and their
            // change raised.
            if (float.IsNegativeInfinity(settings.Minimum))
            {
                throw new Exception("Invalid minimum value for color spectrum");
            }
        }
    }
}
