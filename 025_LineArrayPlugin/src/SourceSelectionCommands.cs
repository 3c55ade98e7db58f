/*
 * Ties a transaction to the selected source. Begin asks the move rule to let the source leave its
 * place, and End asks the rule to let it enter. The source is rebuilt only when the rule answers
 * true. When no source is selected, both do nothing.
 */
using System;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// Lets the selected source leave or enter its place when a transaction begins or ends.
    /// </summary>
    internal class SourceSelectionCommands : ITransaction
    {
        private readonly IMoveRule _moveRule;
        private readonly IItemCollection2<ISectionItem> _sources;
        private readonly IObjectCollection _selection;

        public SourceSelectionCommands(IMoveRule moveRule, IItemCollection2<ISectionItem> sources, IObjectCollection selection)
        {
            _moveRule = moveRule;
            _sources = sources;
            _selection = selection;
        }

        /// <inheritdoc/>
        public void Begin()
        {
            ApplyToSelected(LeaveIfPossible);
        }

        /// <inheritdoc/>
        public void End()
        {
            ApplyToSelected(EnterIfPossible);
        }

        /// <summary>
        /// xebh and xebi forward to Begin and End.
        /// </summary>
        public void xebh()
        {
            Begin();
        }

        public void xebi()
        {
            End();
        }

        private void ApplyToSelected(Action<ISectionItem> action)
        {
            ISectionItem selected = FindSelected();
            if (selected != null)
            {
                action(selected);
            }
        }

        private ISectionItem FindSelected()
        {
            // Only the first source whose payload equals the selection's value is used; the two
            // are compared with ==.
            return _sources.Items.FirstOrDefault(IsSelected);
        }

        private void LeaveIfPossible(ISectionItem source)
        {
            // With HeightLimiter as the rule, CanLeave has already moved the source when it
            // returns true, so Rebuild follows the move.
            if (_moveRule.CanLeave(source))
            {
                source.Rebuild();
            }
        }

        private void EnterIfPossible(ISectionItem source)
        {
            if (_moveRule.CanEnter(source))
            {
                source.Rebuild();
            }
        }

        private bool IsSelected(ISectionItem source)
        {
            return source.Payload == _selection.Value;
        }
    }
}
