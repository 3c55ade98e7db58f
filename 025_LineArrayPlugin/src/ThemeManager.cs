/*
 * Loads themes lazily for every alias the service locator lists, through an injected loader. It
 * selects the second theme when dark theme is enabled and the first otherwise. SetThemeLoader must
 * run before ActiveTheme or ColorStore first loads themes, or an InvalidOperationException is
 * thrown. Sequence colours are cached per index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin {
    public static class ThemeManager {

        private static LegendOptions themes = null;
        private static ThemeResources overrideTheme = null;
        private static Dictionary<int, ThemeColor> sequenceColors = new Dictionary<int, ThemeColor>();
        private static IObjectFactory themeLoader;

        public static ThemeResources ActiveTheme {
            get {
                // An override theme takes precedence and skips loading, so no loader is needed
                // while one is set.
                if (overrideTheme != null) return overrideTheme;
                if (themes == null) LoadThemes();
                return themes;
            }
        }

        public static LegendOptions ColorStore {
            get {
                if (themes == null) LoadThemes();
                return themes;
            }
        }

        public static void SetOverrideTheme(ThemeResources theme) {
            overrideTheme = theme;
        }
        public static void SetThemeLoader(IObjectFactory loader) {
            themeLoader = loader;
        }
        /// <summary>
        /// Clears the loaded themes, colour cache and loader but keeps the override, so the next
        /// load needs a new loader. ResetAll does the same.
        /// </summary>
        public static void ResetThemes() {
            themes = null;
            sequenceColors = new Dictionary<int, ThemeColor>();
            themeLoader = null;
        }

        public static ThemeColor GetSequenceTheme(int index, ThemeResources resources) {

            ThemeColor color;
            // Colours are cached by index only, so a later call with other resources still returns
            // the colour built from the first ones.
            if (!sequenceColors.TryGetValue(index, out color)) {
                color = new klvs(resources.GetGradientStyle("sequence"), SequencePosition(index));
                sequenceColors[index] = color;
            }
            return color;
        }

        /// <summary>
        /// Indices 0, 1 and 2 give 0, 1/3 and 2/3. Later indices fill midpoints of groups of 3, 6,
        /// 12 and so on. For example, index 3 gives 0.5/3 ≈ 0.167, and index 6 falls to position 0
        /// in the group of 6, giving 0.5/6 ≈ 0.083.
        /// </summary>
        private static double SequencePosition(int index) {
            if (index < 3) return index / 3d;
            index -= 3;
            int groupSize = 3;
            while (index >= groupSize) {
                index -= groupSize;
                groupSize *= 2;
            }
            double offset = index;
            double count = groupSize;
            return (0.5 + offset) / count;
        }

        private static void LoadThemes() {
            CheckLoader();
            LoadAllThemes();
            SelectDefaultTheme();
        }

        private static void CheckLoader() {
            if (themeLoader == null) throw new InvalidOperationException("Inject ThemeLoader first.");
        }

        private static void LoadAllThemes() {
            themes = new LegendOptions();
            foreach (string i in ServiceLocator.GetServices().Aliases) themes.jram(themeLoader.Create(i));
        }

        private static void SelectDefaultTheme() {
            // With dark theme enabled at least two aliases are needed, because ElementAt(1) throws
            // otherwise.
            if (MainWindow.AppSettings.DarkThemeEnabled) themes.jran(themes.jram().ElementAt(1)); else themes.jran(themes.jram().ElementAt(0));
        }

        public static Theme LoadFirstTheme() {
            CheckLoader();
            // Creates a new theme from the first alias without reading or changing the cached
            // themes.
            return themeLoader.Create(ServiceLocator.GetServices().Aliases.First());
        }
        public static void ResetAll() {
            themes = null;
            sequenceColors = new Dictionary<int, ThemeColor>();
            themeLoader = null;
        }
    }
}
