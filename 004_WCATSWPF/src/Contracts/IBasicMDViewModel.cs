/*
 * Contract for a view model that holds a market-data view model, a bool flag and a plain
 * EventHandler property.
 */
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.Contracts
{
    public interface IBasicMDViewModel
    {
        BasicMDViewModel MDViewModel { get; set; }
        /// <summary>
        /// 判断是否是询价
        /// </summary>
        bool IsCallDirect { get; set; }
        System.EventHandler Handler { get; set; }
    }
}
