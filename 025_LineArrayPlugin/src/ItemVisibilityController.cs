/*
 * Shows or hides an item view depending on whether the selected value is the payload of any
 * container or label, and checks again on each selection change. When the view raises tfvp, it
 * looks up a skin for the selection, builds a new one if none exists, and acquires it. The acquire
 * and release callbacks then send refresh and idle messages. skinFound and skin are shared between
 * Activate and OnAcquired, so a later activation overwrites what an earlier callback reads.
 */
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    class ItemVisibilityController : IItemProvider2
    {
        private readonly Geometry.ngec view;

        private readonly IObjectCollection selection;

        private readonly IItemCollection2<IItemContainer> containers;

        private readonly IItemCollection2<ILabelItem> labels;

        private readonly ISkinProvider skinProvider;

        private readonly IMessageSink messageSink;

        private readonly IAcquirableFactory acquirableFactory;

        private readonly IBuilderFactory skinBuilder;

        private ISkin skin;

        private bool skinFound;

        public ItemVisibilityController(
            Geometry.ngec itemView,
            IAcquirableFactory factory,
            IObjectCollection objectCollection,
            IItemCollection2<IItemContainer> containerCollection,
            IItemCollection2<ILabelItem> labelCollection,
            ISkinProvider skins,
            IMessageSink sink,
            IBuilderFactory builder)
        {
            view = itemView;
            view.tfvp += Activate;
            acquirableFactory = factory;
            selection = objectCollection;
            selection.ValueChanged += OnValueChanged;
            containers = containerCollection;
            labels = labelCollection;
            skinProvider = skins;
            messageSink = sink;
            skinBuilder = builder;
            // Runs once during construction so the view matches the current selection before any
            // ValueChanged arrives.
            UpdateVisibility();
        }

        public IEnumerable<object> GetItems()
        {
            return view.knws();
        }

        private void Activate()
        {
            skinFound = skinProvider.TryGetSkin(selection.Value, out skin);
            if (!skinFound)
            {
                skin = skinBuilder.Build();
            }

            var acquirable = acquirableFactory.CreateAcquirable(skin);
            // Both handlers are attached before Acquire so that an event raised from inside
            // Acquire is not missed.
            acquirable.Released += OnReleased;
            acquirable.Acquired += OnAcquired;
            acquirable.Acquire();
        }

        private void OnReleased()
        {
            messageSink.RefreshSelected(selection.Value);
            messageSink.ReportIdle();
        }

        private void OnAcquired()
        {
            // Only a built skin is reported with RefreshMatching; a skin found through the
            // provider skips that call, and both paths end with ReportIdle.
            if (!skinFound)
            {
                messageSink.RefreshMatching(selection.Value, skin);
            }

            messageSink.ReportIdle();
        }

        private void UpdateVisibility()
        {
            var inContainers = containers.Items.Any(Matches);
            var inLabels = labels.Items.Any(Matches);
            // When both collections are empty, neither Any call matches, so the view takes the
            // knwr branch.
            if (inContainers || inLabels)
            {
                view.knwq();
            }
            else
            {
                view.knwr();
            }
        }

        private void OnValueChanged(object value)
        {
            UpdateVisibility();
        }

        private bool Matches(IItemContainer container)
        {
            return container.Payload == selection.Value;
        }

        private bool Matches(ILabelItem label)
        {
            return label.Payload == selection.Value;
        }
    }
}
