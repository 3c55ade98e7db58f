/*
 * Copies chosen parts of a layout state to each layout writer, with every writer given the same
 * sequence of steps. The steps run in this order: position and scale flags, anchor, content,
 * network style, and placement options. Each part is written only when its flag is set. The flags
 * object must also implement IFlagSet, because the first step casts it to that type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class SettingsApplier : IBatchWriter
    {
        public void WriteBatch(ILayoutState state, IEnumerable<ILayoutWriter> writers, IOptionsFlags flags, bool includeStyle)
        {
            foreach (var writer in writers)
            {
                ApplyFlags(state, writer, (IFlagSet)flags);
                ApplyAnchor(state, writer, flags);
                ApplyContent(state, writer, flags);
                ApplyNetwork(state, writer, flags, includeStyle);
                ApplyOptions(state, writer, flags);
            }
        }

        private static void ApplyFlags(ILayoutState state, ILayoutWriter writer, IFlagSet flags)
        {
            // The mapping is Soloed to Top, Muted to Bottom, Armed to Left, Locked to Right, and
            // Pinned to Scale.
            if (flags.IsSoloed)
            {
                writer.Top = state.Top;
            }
            if (flags.IsMuted)
            {
                writer.Bottom = state.Bottom;
            }
            if (flags.IsArmed)
            {
                writer.Left = state.Left;
            }
            if (flags.IsLocked)
            {
                writer.Right = state.Right;
            }
            if (flags.IsPinned)
            {
                writer.Scale = state.Scale;
            }
        }

        private static void ApplyAnchor(ILayoutState state, ILayoutWriter writer, IOptionsFlags flags)
        {
            if (flags.IsSnapEnabled)
            {
                writer.Anchor = state.Anchor;
            }
        }

        private static void ApplyContent(ILayoutState state, ILayoutWriter writer, IOptionsFlags flags)
        {
            if (flags.IsGridVisible)
            {
                writer.ApplyItems(state.Mode, state.Count, state.Items);
            }
            if (flags.IsLabelShown)
            {
                writer.ApplyValues(state.Values, state.IsLocked, state.Index);
            }
            if (flags.IsLinked)
            {
                writer.Values = state.Weights;
            }
            if (flags.IsMirrored)
            {
                writer.Entries = state.Entries;
            }
        }

        private static void ApplyNetwork(ILayoutState state, ILayoutWriter writer, IOptionsFlags flags, bool includeStyle)
        {
            // ApplyStyle needs both the style option and IsInverted, while ResetStyle depends only
            // on IsSmoothed. When both apply, the whole style is applied first, and then the
            // palette values are copied on top.
            if (includeStyle && flags.IsInverted)
            {
                writer.ApplyStyle(state.Style);
            }
            if (flags.IsSmoothed)
            {
                writer.ResetStyle(state.Style);
            }
        }

        private static void ApplyOptions(ILayoutState state, ILayoutWriter writer, IOptionsFlags flags)
        {
            if (flags.IsAnimated)
            {
                writer.Options = state.Options;
            }
        }
    }
}
