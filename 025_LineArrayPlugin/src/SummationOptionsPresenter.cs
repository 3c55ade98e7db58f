/*
 * Connects a summation options view to stored settings through a cache. The constructor pushes the
 * stored lock state, the frequency list and the value into the view. Later view edits update only
 * the cache. The stored settings change only when SaveSettings copies the cache's Offset and
 * IsFixed back.
 */
using System;
using System.Collections.Generic;
using Geometry;

namespace LineArrayPlugin
{
    internal class SummationOptionsPresenter
    {
        private readonly IMovable controllerCache;
        private readonly ISummationOptionsView summationOptionsView;
        private readonly IValueSource summationSettings;

        public SummationOptionsPresenter(ISummationOptionsView summationOptionsView, IValueSource summationSettings, IMovable controllerCache)
        {
            CheckArguments(summationOptionsView, summationSettings, controllerCache);
            this.summationOptionsView = summationOptionsView;
            this.summationSettings = summationSettings;
            this.controllerCache = controllerCache;
            // The lock state is sent before the handlers are attached, but the value is sent
            // after, so any ValueChanged raised by SetValue reaches the cache.
            this.summationOptionsView.SetLocked(this.summationSettings.IsLocked);
            this.summationOptionsView.ValueChanged += new Action<double>(OnValueChanged);
            this.summationOptionsView.LockedChanged += new Action<bool>(OnLockedChanged);
            // These are ten fixed values from 31.5 to 16000, each about double the one before.
            this.summationOptionsView.SetFrequencies(new List<double> { 31.5, 63d, 125d, 250d, 500d, 1000d, 2000d, 4000d, 8000d, 16000d });
            this.summationOptionsView.SetValue(this.summationSettings.Value);
        }

        private static void CheckArguments(ISummationOptionsView summationOptionsView, IValueSource summationSettings, IMovable controllerCache)
        {
            if (summationOptionsView == null)
            {
                throw new ArgumentNullException("summationOptionsView");
            }

            if (summationSettings == null)
            {
                throw new ArgumentNullException("summationSettings");
            }

            if (controllerCache == null)
            {
                throw new ArgumentNullException("controllerCache");
            }
        }

        private void OnLockedChanged(bool isLocked)
        {
            controllerCache.IsFixed = isLocked;
        }

        private void OnValueChanged(double value)
        {
            controllerCache.Offset = value;
        }

        /// <summary>
        /// The values written come only from the cache, meaning from view events or from whatever
        /// the cache already held.
        /// </summary>
        public void SaveSettings()
        {
            summationSettings.Value = controllerCache.Offset;
            summationSettings.IsLocked = controllerCache.IsFixed;
        }

        public object GetView()
        {
            return summationOptionsView;
        }
    }
}
