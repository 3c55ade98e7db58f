/*
 * Returns two fixed sets of three price tiers, each call building a new array that pairs a numeric
 * value with a label formatted from a localized resource string.
 */
using System.Collections.Generic;
using System.Linq;

using S4.Core;
using S4.Sync;
using BRASATRA.Focus;
using S4.Geometry;
using BRASATRA.Focus.GUI.WinForms;

using S4.Core.Maths;

namespace LineArrayPlugin
{
    static class PriceTierCatalog
    {
        public static PriceTier[] GetStandardTiers()
        {
            // The label shows the same number as the tier value, so 40 is formatted as 40.
            return new List<PriceTier>()
            {
                new PriceTier(40, string.Format(Strings.HzSmall, 40d)),
                new PriceTier(60, string.Format(Strings.HzSmallMedium, 60d)),
                new PriceTier(80, string.Format(Strings.HzSmallLarge, 80d))
            }.ToArray();
        }

        public static PriceTier[] GetPremiumTiers()
        {
            // The label shows the tier value divided by 100, so 98000 is formatted as 980.
            return new List<PriceTier>()
            {
                new PriceTier(98000, string.Format(Strings.Hz4DigitsSmall, 980d)),
                new PriceTier(101000, string.Format(Strings.Hz4DigitsMedium, 1010d)),
                new PriceTier(104000, string.Format(Strings.Hz4DigitsLarge, 1040d))
            }.ToArray();
        }
    }
}
