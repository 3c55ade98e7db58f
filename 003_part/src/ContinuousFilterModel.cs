using System.Numerics;

/// <summary>
/// A filter given by its continuous transfer function.
/// </summary>
public interface IContinuousFilter
{
    Complex GetResponse(double frequency);
}

/// <summary>
/// Holds its filters as one continuous filter.
/// </summary>
public interface IContinuousFilterHost
{
    IContinuousFilter ContinuousFilter { get; }
}

/// <summary>
/// The bank model seen as one continuous filter; it follows every change of the bank.
/// </summary>
public class ContinuousFilterModel : FilterCore, IContinuousFilter
{
    private const string BankKey = "_filterBank";
    private FilterBankModel _bank;

    public ContinuousFilterModel(FilterBankModel bank)
    {
        _bank = bank;
    }

    public override string TypeName
    {
        get { return TypePrefix + "ContinuousFilterModel"; }
    }

    public override Complex Response(double frequency)
    {
        return _bank.Response(frequency);
    }

    public override void Save(IPropertyStore store, StoreKey key, SaveContext context)
    {
        PersistenceHelper.Save(_bank, store, key + BankKey, context);
    }

    public override void Load(IPropertyStore store, StoreKey key, LoadContext context)
    {
        _bank = (FilterBankModel)PersistenceHelper.Load(store, key + BankKey, context);
    }
}
