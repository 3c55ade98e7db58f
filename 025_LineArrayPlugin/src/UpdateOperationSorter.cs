/*
 * Orders IFilterInfo operations so that each comes after the operations whose FlagName it depends
 * on, and enumerates them in that order. The constructor first collects the operations with no
 * counted dependencies. It then adds the rest in repeated passes until none remain, or throws when
 * a pass adds nothing.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    /// <summary>
    /// Orders the flag update operations so that each runs after its dependencies.
    /// </summary>
    [Export]
    internal class UpdateOperationSorter : IUpdateOperationSequence, IEnumerable<IFilterInfo>
    {
        /// <summary>
        /// These names are treated as always available, so dependencies of filename and X count
        /// only X.
        /// </summary>
        private static readonly string[] IgnoredDependencies = new string[] { "filename", "soundSourceType" };

        private readonly List<IFilterInfo> sortedOperations = new List<IFilterInfo>();

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateOperationSorter"/> class.
        /// </summary>
        /// <param name="input">Flag update operations.</param>
        public UpdateOperationSorter(IEnumerable<IFilterInfo> input)
        {
            Guard.AssertIsNotNull(input, "input");

            IFilterInfo[] operations = input.ToArray();

            // Empty input yields an empty sequence; without this return, AddIndependentOperations
            // would throw.
            if (!operations.Any())
            {
                return;
            }

            this.AddIndependentOperations(operations);
            this.AddDependentOperations(operations);
        }

        /// <inheritdoc />
        public IEnumerator<IFilterInfo> GetEnumerator()
        {
            return this.sortedOperations.GetEnumerator();
        }

        /// <inheritdoc />
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        private void AddIndependentOperations(IEnumerable<IFilterInfo> operations)
        {
            IFilterInfo[] independentOperations = operations
                .Where(o => !o.Dependencies.Except(IgnoredDependencies).Any())
                .ToArray();

            if (!independentOperations.Any())
            {
                throw new ArgumentException("Dependencies missing or circular dependency in update operations.");
            }

            this.sortedOperations.AddRange(independentOperations);
        }

        private void AddDependentOperations(IEnumerable<IFilterInfo> operations)
        {
            // Except also drops duplicate operations from the remaining list.
            List<IFilterInfo> remaining = operations.Except(this.sortedOperations).ToList();
            bool isStalled = false;

            while (remaining.Any() && !isStalled)
            {
                int countBefore = remaining.Count;

                // The ToArray snapshot lets the loop remove items from remaining while iterating.
                // Because Where is evaluated lazily, an operation added earlier in a pass can
                // satisfy a later one in the same pass. For example, with A independent, B needing
                // A and C needing B, in the order C then B: pass one adds B and pass two adds C.
                foreach (IFilterInfo operation in remaining.ToArray().Where(this.AreDependenciesSatisfied))
                {
                    this.sortedOperations.Add(operation);
                    remaining.Remove(operation);
                }

                // A pass that adds nothing means a dependency is missing or circular.
                isStalled = countBefore == remaining.Count;
            }

            if (!isStalled)
            {
                return;
            }

            // The message lists each unresolved FlagName on its own line.
            throw new ArgumentException(
                remaining
                    .Select(o => o.FlagName)
                    .Aggregate(
                        "The following flag update operations are missing dependencies:\r\n",
                        (text, name) => text + "\r\n" + name));
        }

        /// <summary>
        /// Compares the FlagNames already sorted against the operation's dependencies, minus the
        /// ignored names.
        /// </summary>
        private bool AreDependenciesSatisfied(IFilterInfo operation)
        {
            return this.sortedOperations
                .Select(o => o.FlagName)
                .ContainsAll(operation.Dependencies.Except(IgnoredDependencies));
        }
    }
}
