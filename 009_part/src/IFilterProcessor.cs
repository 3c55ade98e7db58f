/// <summary>
/// Extends the processor contract with a sampled-signal kernel that can be read and replaced.
/// </summary>
internal interface IFilterProcessor : IProcessor, IComponent, IDescribable, IConfigurable, IStorable
{
    SampledSignal Kernel
    {
        get;
        set;
    }
}
