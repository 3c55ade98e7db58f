/*
 * Acts as a move rule that measures a source's bounds and, depending on their flags, moves the
 * source vertically through a scaler from the injected provider. CanEnter acts only when the
 * bounds are enabled and locked, and CanLeave only when they are enabled and visible. In each case
 * the source is moved before true is returned, while false means nothing was touched. A fresh
 * scaler is fetched for every move.
 */
using System;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    /// <summary>
    /// Adjusts the height of a source when it enters or leaves its place.
    /// </summary>
    [Export]
    internal class HeightLimiter : IMoveRule
    {
        private readonly IMeasurer2 _sourceHeightLimitFactory;
        private readonly IScalerProvider _soundSourceHeightAdjustmentFactory;

        public HeightLimiter(IMeasurer2 sourceHeightLimitFactory, IScalerProvider soundSourceHeightAdjustmentFactory)
        {
            CheckArguments(sourceHeightLimitFactory, soundSourceHeightAdjustmentFactory);
            _sourceHeightLimitFactory = sourceHeightLimitFactory;
            _soundSourceHeightAdjustmentFactory = soundSourceHeightAdjustmentFactory;
        }

        /// <inheritdoc/>
        public bool CanEnter(ISectionItem source)
        {
            IBounds bounds = Measure(source);
            if (IsEnabledAndLocked(bounds))
            {
                // When the scaler is a SoundSourceHeightAdjuster, Expand puts the source's bottom
                // at the given height; with a measured Height of 2.5 the bottom lands at 2.5001,
                // Margin above it.
                Expand(source, bounds.Height + Margin);
                return true;
            }
            return false;
        }

        /// <inheritdoc/>
        public bool CanLeave(ISectionItem source)
        {
            IBounds bounds = Measure(source);
            if (IsEnabledAndVisible(bounds))
            {
                // When the scaler is a SoundSourceHeightAdjuster, Shrink puts the source's top at
                // the given value, so subtracting Margin leaves the top 0.0001 below the measured
                // value.
                Shrink(source, bounds.Width - Margin);
                return true;
            }
            return false;
        }

        private void Expand(ISectionItem source, double value)
        {
            GetScaler(source).Expand(value);
        }

        private void Shrink(ISectionItem source, double value)
        {
            GetScaler(source).Shrink(value);
        }

        private IScaler GetScaler(ISectionItem source)
        {
            return _soundSourceHeightAdjustmentFactory.Get(source);
        }

        private IBounds Measure(ISectionItem source)
        {
            return _sourceHeightLimitFactory.Measure(source);
        }

        private bool IsEnabledAndVisible(IBounds bounds)
        {
            return bounds.IsEnabled && bounds.IsVisible;
        }

        private bool IsEnabledAndLocked(IBounds bounds)
        {
            return bounds.IsEnabled && bounds.IsLocked;
        }

        /// <summary>
        /// The arguments are checked before any field is set, in parameter order, so the exception
        /// names the first null one.
        /// </summary>
        private static void CheckArguments(IMeasurer2 sourceHeightLimitFactory, IScalerProvider soundSourceHeightAdjustmentFactory)
        {
            if (sourceHeightLimitFactory == null)
            {
                throw new ArgumentNullException("sourceHeightLimitFactory");
            }
            if (soundSourceHeightAdjustmentFactory == null)
            {
                throw new ArgumentNullException("soundSourceHeightAdjustmentFactory");
            }
        }

        /// <summary> The distance added to or taken from the limit. </summary>
        public static double Margin = 0.0001;
    }
}
