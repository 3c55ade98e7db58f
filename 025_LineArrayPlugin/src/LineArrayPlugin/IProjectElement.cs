using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// A finding about a sound source (a crossed height limit, a locked reference overlay, a too
    /// old client, ...): its kind, the value it concerns, the text it carries and the source or
    /// section it belongs to. A finding with its own text is a warning; the others are errors
    /// whose message follows from the kind (ValidationItem.BuildMessage). Kind Slot7 (the upper
    /// height limit) is the secondary kind.
    /// </summary>
    internal class IProjectElement
    {
        public IProjectElement(PaletteSlot kind, string text, string owner, double value)
        {
            Kind = kind;
            Text = text ?? "";
            Owner = owner ?? "";
            Value = value;
        }

        public IProjectElement(PaletteSlot kind, string text, double value, string owner)
            : this(kind, text, owner, value)
        {
        }

        public PaletteSlot Kind { get; }

        public string Text { get; }

        /// <summary>The label of the source the finding belongs to; empty for any source.</summary>
        public string Owner { get; }

        public double Value { get; }

        /// <summary>
        /// The section of the source's definition the finding is about (its key in the
        /// definition's Sections).
        /// </summary>
        public string SectionIndex { get; set; }

        public bool IsWarning => Text.Length > 0;

        public bool IsSecondary => Kind == PaletteSlot.Slot7;

        public bool BelongsTo(IWorkspaceItem item)
        {
            return Owner.Length == 0 || Owner == item.Label;
        }

        /// <summary>
        /// True when both lists hold equal findings in the same order (two nulls are equal).
        /// </summary>
        public static bool AreEqual(IList<IProjectElement> first, IList<IProjectElement> second)
        {
            if (first == null || second == null)
                return first == second;
            return first.Count == second.Count && first.Zip(second, (a, b) => a.Equals(b)).All(equal => equal);
        }

        public override bool Equals(object obj)
        {
            var other = obj as IProjectElement;
            return other != null && other.Kind == Kind && other.Text == Text && other.Owner == Owner
                && other.Value.Equals(Value) && other.SectionIndex == SectionIndex;
        }

        public override int GetHashCode()
        {
            return ((int)Kind * 397) ^ Text.GetHashCode() ^ Value.GetHashCode();
        }
    }
}
