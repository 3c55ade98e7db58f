using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// The loaded colour themes and the one in use: as a theme (IDockPanel) it serves the selected
    /// theme's colours, gradients and images, and tells the views when another theme is
    /// selected (Invalidated, and InvalidatedIds with the ids of all its colours).
    /// </summary>
    public class LegendOptions : IDockPanel
    {
        private readonly List<Theme> themes = new List<Theme>();
        private Theme selected;

        public override event Action Invalidated;

        public override event Action<List<long>> InvalidatedIds;

        /// <summary>
        /// Adds a loaded theme; the first one added is in use until another is selected.
        /// </summary>
        public void jram(Theme theme)
        {
            themes.Add(theme);
            if (selected == null)
            {
                selected = theme;
            }
        }

        /// <summary>
        /// The names of the loaded themes, in the order they were added.
        /// </summary>
        public IEnumerable<string> jram()
        {
            return themes.Select(theme => theme.Name);
        }

        /// <summary>
        /// Puts the named theme in use; every colour may then have changed.
        /// </summary>
        public void jran(string name)
        {
            Theme theme = themes.FirstOrDefault(t => t.Name == name);
            if (theme == null || theme == selected)
            {
                return;
            }
            selected = theme;
            EventHelper.Raise(Invalidated);
            EventHelper.Raise(InvalidatedIds, theme.Colors.Keys.Union(theme.ColorMaps.Keys)
                .Select(nm => theme.GetColorStyle(nm).Size).ToList());
        }

        public override IStyle GetColorStyle(string nm)
        {
            return Selected.GetColorStyle(nm);
        }

        public override IGradientStyle GetGradientStyle(string nm)
        {
            return Selected.GetGradientStyle(nm);
        }

        public override IImageStyle GetImageStyle(string nm)
        {
            return Selected.GetImageStyle(nm);
        }

        private Theme Selected
        {
            get
            {
                if (selected == null)
                {
                    throw new InvalidOperationException("No theme has been loaded.");
                }
                return selected;
            }
        }
    }
}
