using LineArrayPlugin;
using Xunit;

public class FilterWarningTests
{
    [Fact]
    public void TheDefaultFilterBankWarnsOnlyOnceItsHighPassIsEngaged()
    {
        // A bank as ChainConfig makes one, its entry as the container joins the filter-activity parts.
        var bank = new FilterCache(new FilterBankFactory());
        using (var entry = new BankFiltersEntryBuilder(new ActiveFilterMonitorFactory(), new SubscriptionMerger()).BuildEntry(bank))
        {
            Assert.False(entry.IsActive);
            ((IFilterBandSettings)bank.Bands[0]).Bypass = false;
            Assert.True(entry.IsActive);
        }
    }
}
