/*
 * Keeps a filter bank's global gain, delay and polarity in step with a filter view, and shows an
 * indicator for the bypass state. The constructor loads the view from the bank, sets the
 * indicator, and then subscribes to changes on both sides. A bank property change reloads only the
 * matching view field. A view change writes to the bank and notifies the project document. Dispose
 * removes all four subscriptions.
 */
using System;
using System.ComponentModel;

namespace LineArrayPlugin
{
    internal class GlobalSettingsBinder : IDisposable
    {
        private readonly FilterBank filterBank;
        private readonly IDocumentContext project;
        private readonly Geometry.IFilterView view;

        public GlobalSettingsBinder(FilterBank bank, Geometry.IFilterView filterView, IDocumentContext documentContext)
        {
            Guard.NotNull(bank, "filterBank");
            Guard.NotNull(filterView, "view");
            Guard.NotNull(documentContext, "project");
            filterBank = bank;
            project = documentContext;
            view = filterView;
            LoadFromFilterBank();
            UpdateIndicator();
            filterBank.PropertyChanged += OnFilterBankPropertyChanged;
            view.GainChanged += OnGainChanged;
            view.DelayChanged += OnDelayChanged;
            view.InvertPolarityChanged += OnPolarityChanged;
        }

        public void Dispose()
        {
            filterBank.PropertyChanged -= OnFilterBankPropertyChanged;
            view.GainChanged -= OnGainChanged;
            view.DelayChanged -= OnDelayChanged;
            view.InvertPolarityChanged -= OnPolarityChanged;
        }

        private void UpdateIndicator()
        {
            // A value counts as changing when the delay or gain magnitude is above 1e-20, or when
            // polarity is inverted. For example, with gain 0, delay 0 and no inversion, the
            // indicator stays hidden even when bypass is on.
            var gainChanging = Math.Abs(filterBank.GlobalDelay) > 1e-20 || Math.Abs(filterBank.GlobalGain.Value) > 1e-20 ? true : filterBank.InvertPolarity;
            // The indicator is shown only when bypass is on and at least one of those values is
            // changing.
            if (filterBank.GlobalBypass & gainChanging)
            {
                view.ShowActiveIndicator();
            }
            else
            {
                view.HideActiveIndicator();
            }
        }

        public object GetView()
        {
            return view;
        }

        private void LoadFromFilterBank()
        {
            LoadGain();
            LoadDelay();
            LoadPolarity();
        }

        private void LoadGain()
        {
            view.Gain = filterBank.GlobalGain.Value;
        }

        private void LoadDelay()
        {
            view.Delay = filterBank.GlobalDelay;
        }

        private void LoadPolarity()
        {
            view.InvertPolarity = filterBank.InvertPolarity;
        }

        private void OnFilterBankPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names not listed here are ignored. A GlobalBypass change affects only the
            // indicator, since the view has no bypass field to reload.
            switch (e.PropertyName)
            {
                case "GlobalGain":
                    LoadGain();
                    UpdateIndicator();
                    break;
                case "GlobalDelay":
                    LoadDelay();
                    UpdateIndicator();
                    break;
                case "InvertPolarity":
                    LoadPolarity();
                    UpdateIndicator();
                    break;
                case "GlobalBypass":
                    UpdateIndicator();
                    break;
            }
        }

        private void OnGainChanged()
        {
            // The view's gain is wrapped in a new SimulationResult before it is stored, because
            // the bank keeps gain in that type.
            filterBank.GlobalGain = new SimulationResult(view.Gain);
            NotifyProjectChanged();
        }

        private void OnDelayChanged()
        {
            filterBank.GlobalDelay = view.Delay;
            NotifyProjectChanged();
        }

        private void OnPolarityChanged()
        {
            filterBank.InvertPolarity = view.InvertPolarity;
            NotifyProjectChanged();
        }

        private void NotifyProjectChanged()
        {
            // Every view edit reports a project change with EdgeFlags.Mask.
            project.Apply(new ProjectStateEventArgs(EdgeFlags.Mask));
        }
    }
}
