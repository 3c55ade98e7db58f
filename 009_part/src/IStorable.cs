/// <summary>
/// 009's names for the save/load contracts (003_part/src/IPersistableObject.cs): a type recreated
/// by its registered TypeName, with an identity, that loads and saves its state.
/// </summary>
public interface IComponent : IPersistableObject
{
}

public interface IDescribable : IIdentifiable
{
}

public interface IConfigurable : IStateful
{
}

public interface IStorable : ISaveable
{
}

