/*
 * Keeps a ready flag that is true only while the parameter set is muted, the document validates,
 * and the selection can be resized. The flag is recomputed at construction and whenever any of the
 * three sources raises its change event. ReadyChanged is raised after every recompute, even when
 * the value stays the same.
 */
using EASE;
using System;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class EnableMonitor : IReadyState
    {
        //
        // constructors
        //

        public EnableMonitor(IParameterSet parameters, IDocumentContext document, ISelectableItem selection)
        {
            // All three sources are required, because the constructor subscribes to an event on
            // each of them.
            Guard.NotNull(parameters);
            Guard.NotNull(document);
            Guard.NotNull(selection);

            this.parameters = parameters;
            this.document = document;
            this.selection = selection;

            // The first computation runs before any ReadyChanged handler can be attached.
            UpdateReadyState();

            this.document.Changed += UpdateReadyState;
            this.parameters.ModeChanged += UpdateReadyState;
            this.selection.Changed += UpdateReadyState;
        }

        //
        // properties
        //

        public bool IsReady
        {
            get => isReady;
            private set => isReady = value;
        }

        //
        // attributes
        //

        private readonly IParameterSet parameters;

        private readonly IDocumentContext document;

        private readonly ISelectableItem selection;

        private        bool isReady;

        private Action readyChanged;

        //
        // events
        //

        public event Action ReadyChanged
        {
            // Combines the handler into a copy and swaps it in only if the field still holds the
            // delegate that was read; otherwise it retries with the newer value, so concurrent
            // adds and removes do not lose a handler.
            add
            {
                Action action = readyChanged;

                Action action2;
                do
                {
                    action2 = action;

                    Action value2 = (Action) Delegate.Combine(action2, value);

                    action =
                        System.Threading.Interlocked.CompareExchange(location1: ref readyChanged, value: value2,
                            comparand: action2);
                } while (action       != action2);
            }

            // Uses the same compare-and-retry loop as add, but removes the handler.
            remove
            {
                Action action = readyChanged;

                Action action2;
                do
                {
                    action2 = action;

                    Action value2 = (Action) Delegate.Remove(action2, value);

                    action =
                        System.Threading.Interlocked.CompareExchange(location1: ref readyChanged, value: value2,
                            comparand: action2);
                } while (action       != action2);
            }
        }

        //
        // methods
        //

        private void UpdateReadyState()
        {
            // All three conditions must hold, and they are evaluated left to right.
            IsReady = parameters.IsMuted && document.Validate() && selection.CanResize;

            EventHelper.Raise(readyChanged);
        }

        /// <summary>
        /// These overloads only match the event signatures of the document and the parameters;
        /// their arguments are ignored.
        /// </summary>
        private void UpdateReadyState(object sender, ModelChangedArgs e)
        {
            UpdateReadyState();
        }

        private void UpdateReadyState(object sender, SettingsChangedArgs e)
        {
            UpdateReadyState();
        }
    }
}
