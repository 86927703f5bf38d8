/*
 * Stores the application number given at construction in a private string field and adds no other
 * state or behavior.
 */
using System.Runtime.CompilerServices;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Utils;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 批量接受-上游指令页面View
    /// </summary>
    public class AgreeMarginUpstreamOrdersViewModel : BaseViewModel
    {
        string _AppNo = string.Empty;
        public AgreeMarginUpstreamOrdersViewModel(string AppNo)
        {
            _AppNo = AppNo;
        }

    }
}
