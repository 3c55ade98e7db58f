/*
 * Checks that the unit system follows the metric setting and that an unoffered UI language falls
 * back to English. Both tests change process-wide state, a static setting and the thread culture,
 * and restore it in finally blocks so later tests see the original values.
 */
using System.Globalization;
using System.Threading;
using LineArrayPlugin;
using Xunit;

public class SettingsOptionsTests
{
    [Fact]
    public void TheUnitSystemFollowsTheMetricUnitsSetting()
    {
        bool metric = MainWindow.AppSettings.MetricUnits;
        try
        {
            MainWindow.AppSettings.MetricUnits = true;
            ModuleConfiguration configuration = new DefaultModuleConfiguration();
            // The selector is created only for its effect on the configuration; flipping
            // MetricUnits afterwards switches the configuration with no further call.
            new UnitSystemSelector(configuration);
            Assert.Equal(20d, configuration.FromSI(UnitSystemSelector.TemperatureName, 20d));

            MainWindow.AppSettings.MetricUnits = false;
            Assert.Equal("US", configuration.CurrentSystemName);
            // 20 °C in US units is 20·9/5+32 = 68 °F.
            Assert.Equal(68d, configuration.FromSI(UnitSystemSelector.TemperatureName, 20d), 9);
            // 3.280839895 ft is one metre, so parsing returns 1 in SI.
            Assert.Equal(1d, configuration.Parse("3.280839895 ft", UnitSystemSelector.LengthName), 9);
        }
        finally
        {
            MainWindow.AppSettings.MetricUnits = metric;
        }
    }

    [Fact]
    public void ALanguageNotOfferedFallsBackToEnglish()
    {
        CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
        try
        {
            // As MainWindow builds it: the languages are en-US and the folders beside the program.
            LanguageSelector selector = new LanguageSelector(new System.IO.Abstractions.FileSystem());
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
            // sw-KE is not offered, so the culture becomes en-US rather than staying fr-FR.
            selector.Name = "sw-KE";
            Assert.Equal("en-US", Thread.CurrentThread.CurrentUICulture.Name);
        }
        finally
        {
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }
}
