namespace WCATSWPF.DataModel.Strategy
{
    /// <summary>
    /// Adds nothing to BaseAlgoParam; subclasses share only this abstract type.
    /// </summary>
    public abstract class OrderTypeAlgoParam : BaseAlgoParam
    {
    }
}
