/*
 * Asset view contracts: base account and currency info, a data-loading view model, and nested
 * groupings of funds and positions.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Mine
{
    public interface IAssetBaseInfo
    {
        string Currency { get; set; }
        string Account { get; set; }
        string AccountType { get; set; }
    }

    public interface IAssetViewModel
    {
        void LoadData();
    }

    public interface IFundGroup
    {
        IEnumerable<object> Funds { get; }
    }

    /// <summary>
    /// Two-level grouping: each inner group exposes its funds as untyped objects.
    /// </summary>
    public interface IFundGroupGroup
    {
        IEnumerable<IFundGroup> Groups { get; }
    }

    public interface IPositionGroupGroup
    {
        IEnumerable<PositionGroup> Groups { get; }
    }
}
