namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    /// <summary>
    /// 风控参数: the JSON payload of the SystemDictionary row of type RiskControlParameters.
    /// </summary>
    public class RiskControlParameters
    {
    }
}
