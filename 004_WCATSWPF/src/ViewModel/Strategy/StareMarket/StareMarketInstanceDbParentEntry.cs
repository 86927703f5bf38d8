namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    /// <summary>
    /// The row of a buy task (Level0), parent of its rule rows.
    /// </summary>
    [Helper.DbTable(Name = InstanceEntry.TabName)]
    public class StareMarketInstanceDbParentEntry : StareMarketInstanceDbBuyEntry
    {
    }
}
