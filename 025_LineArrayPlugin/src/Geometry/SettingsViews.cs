namespace Geometry
{
    using System;

    /// <summary>
    /// The view of a filter bank's global settings (gain in dB, delay in ms, polarity), and the
    /// dock host it is shown in: pyck puts the content in, pycl gives the dock window.
    /// </summary>
    public interface IFilterView
    {
        event Action GainChanged;

        event Action DelayChanged;

        event Action InvertPolarityChanged;

        double Gain { get; set; }

        double Delay { get; set; }

        bool InvertPolarity { get; set; }

        void ShowActiveIndicator();

        void HideActiveIndicator();

        void pyck(object content);

        object pycl();
    }

    /// <summary>
    /// The sidebar's mapping settings view: jbko shows the colour legend control, aarz tells
    /// whether the legend is shown, aasa whether the settings can be used now; agfk is raised when
    /// a setting changed, agfj when the legend was switched; jbkn gives the view itself.
    /// </summary>
    public interface ngdy
    {
        event Action agfk;

        event Action agfj;

        bool aarz { get; set; }

        bool aasa { get; set; }

        void jbko(LineArrayPlugin.ColorSpectrumControl legend);

        object jbkn();
    }
}
