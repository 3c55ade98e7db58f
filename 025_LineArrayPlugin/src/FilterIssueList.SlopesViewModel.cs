/*
 * Turns height-limit and filter-warning state for one source entry into a list of validation
 * issues, and tells listeners when that list changes. FilterIssueList gathers its inputs on
 * construction, builds the initial list, then subscribes to every input's change event. Each event
 * rebuilds the list and raises ItemsChanged only if the contents differ. ValidationIssue is an
 * immutable value compared field by field, which makes that comparison work. The factory wires the
 * shared services into a new list per source entry and passes it through a transformer.
 */
namespace LineArrayPlugin
{
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

public struct ValidationIssue
{
    string
        message,
        id;

    BRASATRA.Focus.DerivedModel.Severity
        severity;

    public ValidationIssue(
        BRASATRA.Focus.DerivedModel.Severity severity,
        string message,
        string id)
    {
        // Clearing the whole struct first assigns every field, which the language requires before
        // property setters may be called inside a struct constructor.
        this = default(ValidationIssue);
        this.Severity = severity;
        this.Message = message;
        this.Id = id;
    }

    public string Message
    {
        get => this.message;
        private set => this.message = value;
    }
    public string Id
    {
        get => this.id;
        private set => this.id = value;
    }
    public BRASATRA.Focus.DerivedModel.Severity Severity
    {
        get => this.severity;
        private set => this.severity = value;
    }

    /// <summary>
    /// Equals here is the value-type default, so two issues are equal when severity, message and id
    /// all match.
    /// </summary>
    public static bool operator ==(ValidationIssue x, ValidationIssue y) =>
        x.Equals(y);
    public static bool operator !=(ValidationIssue x, ValidationIssue y) =>
        !x.Equals(y);

    public override string ToString() =>
        string.Format("[{0}] {1} (Id: {2})",
             this.Severity,
            this.Message,
            this.Id);
}

class FilterIssueList
    : IBatch, IDisposable
{
    readonly IButtonState
        heightLimit;
    readonly IRecordHolder
        unitSystem;
    readonly IVisibilityState
        expertMode;
    readonly ISectionItem
        soundSource;
    readonly ISubscription
        filterActive;
    System.Action
        itemsChanged;
    IEnumerable<ValidationIssue> items;

    public FilterIssueList(
        ISourceEntry soundSource,
        IVisibilityState systemExpertMode,
        ICollector filterActiveFactory,
        IPreparer heightLimitFactory,
        IRecordHolder unitSystem)
    {
        Guard.NotNull(soundSource, "soundSource");
        Guard.NotNull(systemExpertMode, "expertModeSettings");
        Guard.NotNull(filterActiveFactory, "filterActiveFactory");
        Guard.NotNull(heightLimitFactory, "heightLimitFactory");
        Guard.NotNull(unitSystem, "unitSystem");

        // The monitor is created per source entry and owned by this list, which disposes it in
        // Dispose.
        this.filterActive = filterActiveFactory.Collect(soundSource);
        this.expertMode = systemExpertMode;
        this.soundSource = soundSource;
        this.unitSystem = unitSystem;
        this.heightLimit = heightLimitFactory.Prepare(soundSource);
        this.Items      = Enumerable.Empty<ValidationIssue>();
        // Items is filled before Subscribe runs, so the first handler call compares against the
        // real initial list rather than an empty one.
        this.Items = this.BuildIssues();

        this.Subscribe();
    }

    public event Action ItemsChanged
    {
        add
        {
            System.Action
                original,
                current = (System.Action)this.itemsChanged;

            // Same lock-free pattern as the add accessor above: retry the combine until no other
            // thread changed the delegate between the read and the swap.
            do
            {
                original = current;
                System.Action combined = (System.Action)Delegate.Combine(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref this.itemsChanged, combined, original);
            } while (current != original);
        }
        remove
        {
            System.Action
                original,
                current = (System.Action)this.itemsChanged;

            do
            {
                original = current;
                System.Action combined = (System.Action)Delegate.Remove(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref this.itemsChanged, combined, original);
            } while (current != original);
        }
    }

    public IEnumerable<ValidationIssue> Items
    {
        get => this.items;
        private set => this.items = value;
    }

    /// <summary>
    /// Releases the owned filter monitor and detaches all six handlers attached in Subscribe, so no
    /// further rebuilds happen.
    /// </summary>
    public void Dispose()
    {
        filterActive.Dispose();
        filterActive.Changed -= this.OnChanged;
        expertMode.VisibilityChanged -= this.OnChanged;
        heightLimit.ActiveChanged -= this.OnChanged;
        heightLimit.LockChanged -= this.OnChanged;
        heightLimit.HeldChanged -= this.OnChanged;
        unitSystem.Record.Changed -= this.OnChanged;
    }

    void Subscribe()
    {
        filterActive.Changed += this.OnChanged;
        expertMode.VisibilityChanged += this.OnChanged;
        heightLimit.ActiveChanged += this.OnChanged;
        heightLimit.LockChanged += this.OnChanged;
        heightLimit.HeldChanged += this.OnChanged;
        unitSystem.Record.Changed += this.OnChanged;
    }

    void OnChanged()
    {
        // ToArray fixes the rebuilt list once, so the comparison and the stored Items see the same
        // values.
        var
            issues = this.BuildIssues().ToArray();

        // Listeners are notified only when the issues differ; an event that changes no issue, such
        // as a unit change while no height limit is held, stays silent.
        if (!Enumerable.SequenceEqual(this.Items, issues))
        {
            this.Items = issues;
            EventHelper.Raise(this.itemsChanged);
        }
    }

    /// <summary>
    /// Height issues come first, followed by at most one filter warning, so a fully triggered list
    /// holds three entries in that order.
    /// </summary>
    IEnumerable<ValidationIssue> BuildIssues() =>
        this.GetHeightIssues().Concat(this.GetFilterIssues()).ToArray();

    IEnumerable<ValidationIssue> GetFilterIssues()
    {
        List<ValidationIssue>
            issues = new List<ValidationIssue>();

        // The warning is suppressed in expert mode, even when the monitor reports an active
        // filter.
        if (!expertMode.IsVisible && filterActive.IsActive)
        {
            issues.Add(
                new ValidationIssue(
                    BRASATRA.Focus.DerivedModel.Severity.Warning,
                    BRASATRA.Focus.Strings.seqx,
                         soundSource.Key
                       .ToString()));
        }

        return issues;
    }

    IEnumerable<ValidationIssue> GetHeightIssues()
    {
        List<ValidationIssue>
            issues = new List<ValidationIssue>();

        // Nothing is reported unless the limit is held; after that, the active and locked flags
        // each add one error independently, using Left and Right respectively.
        if (!heightLimit.IsHeld)
        {
            return issues;
        }

        if (heightLimit.IsActive)
        {
            issues.Add(
                CreateHeightIssue(
                    BRASATRA.Focus.Strings.seqv,
                    heightLimit.Left));
        }

        if (heightLimit.IsLocked)
        {
            issues.Add(
                CreateHeightIssue(
                    BRASATRA.Focus.Strings.seqs,
                    heightLimit.Right));
        }

        return issues;
    }

    /// <summary>
    /// The height is formatted through the current unit system as a length and placed into the
    /// message template; the issue id is the source entry's key.
    /// </summary>
    ValidationIssue CreateHeightIssue(string str, double height) =>
        new ValidationIssue(
            BRASATRA.Focus.DerivedModel.Severity.Error,
                  string.Format(str,
                      unitSystem.Record.Format("Length", height)),
                      soundSource.Key.ToString());
}

[Export]
class FilterIssueListFactory
    : IRunner
{
    readonly IVisibilityState
        expertMode;
    readonly ICollector
        filterActiveFactory;
    readonly IPreparer
        heightLimitFactory;
    readonly IRecordHolder
        unitSystem;
    readonly ITransformer
        transformer;

    public FilterIssueListFactory(
        IVisibilityState systemExpertMode,
        ICollector filterActiveFactory,
        IPreparer heightLimitFactory,
        IRecordHolder unitSystem,
        ITransformer systemElementsCompositeFactory)
    {
        transformer = systemElementsCompositeFactory;
        expertMode = systemExpertMode;
        this.filterActiveFactory = filterActiveFactory;
        this.heightLimitFactory = heightLimitFactory;
        this.unitSystem = unitSystem;
    }

    /// <summary>
    /// Each call builds a fresh list for the given entry with the shared services and returns
    /// whatever the transformer makes of it.
    /// </summary>
    public IBatch Run(ISourceEntry soundSource) =>
        this.transformer.Transform(
            new FilterIssueList(
                soundSource,
                expertMode,
                filterActiveFactory,
                heightLimitFactory,
                unitSystem));
}
}
