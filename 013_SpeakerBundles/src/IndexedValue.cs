/*
 * Immutable pair of a value and its position; FileBundle uses it to report the index of the first
 * null additional file. Equality and hashing both use the default comparers for each part, so
 * pairs that compare equal also hash equally.
 */
namespace SpeakerBundles
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;

    internal sealed class IndexedValue<TValue, TIndex>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TValue value;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TIndex index;

        public TValue Value
        {
            get
            {
                return this.value;
            }
        }

        public TIndex Index
        {
            get
            {
                return this.index;
            }
        }

        [DebuggerHidden]
        public IndexedValue(TValue value, TIndex index)
        {
            this.value = value;
            this.index = index;
        }

        [DebuggerHidden]
        public override bool Equals(object obj)
        {
            var other = obj as IndexedValue<TValue, TIndex>;
            // The as cast yields null for null or for any other type, so those compare unequal;
            // the class is sealed, so no subclass can be involved.
            return other != null && EqualityComparer<TValue>.Default.Equals(this.value, other.value) && EqualityComparer<TIndex>.Default.Equals(this.index, other.index);
        }

        [DebuggerHidden]
        public override int GetHashCode()
        {
            // Multiplies before adding the index hash, so a pair's result depends on which
            // component is value and which is index; a null component hashes to 0 under the
            // default comparer.
            return unchecked(1140703263 * -1521134295 + EqualityComparer<TValue>.Default.GetHashCode(this.value)) * -1521134295 + EqualityComparer<TIndex>.Default.GetHashCode(this.index);
        }

        [DebuggerHidden]
        public override string ToString()
        {
            // Doubled braces print literal braces, and a null component prints as empty, e.g. "{
            // Value = a, Index = 2 }".
            return string.Format(null, "{{ Value = {0}, Index = {1} }}", this.value?.ToString(), this.index?.ToString());
        }
    }
}
