/*
 * Exposes the element source's flown state and elements unchanged and relays its events. The
 * constructor subscribes to AnglesChanged and ElementsChanged; an angle change raises
 * ElementsChanged, and an element change raises IsFlownChanged.
 */
using System;
using System.Collections.Generic;
using S4.Plugin.LineArrayMechanics;

namespace LineArrayPlugin
{
    class LineArrayMechanicsAdapter : ILineArrayMechanics
    {
        private readonly IElementAngleSource elementSource;

        public LineArrayMechanicsAdapter(IElementAngleSource eventBasedElements)
        {
            elementSource = eventBasedElements;
            elementSource.AnglesChanged += OnAnglesChanged;
            elementSource.ElementsChanged += OnElementsChanged;
        }

        public bool IsFlown
        {
            get { return elementSource.IsFlown; }
        }

        public IEnumerable<IElement> Elements
        {
            get { return elementSource.Elements; }
        }

        public event Action ElementsChanged;

        public event Action IsFlownChanged;

        /// <summary>
        /// EventHelper.Raise is given the event field, so no subscriber check is written here.
        /// </summary>
        private void OnAnglesChanged() => EventHelper.Raise(ElementsChanged);
        private void OnElementsChanged() => EventHelper.Raise(IsFlownChanged);
    }
}
