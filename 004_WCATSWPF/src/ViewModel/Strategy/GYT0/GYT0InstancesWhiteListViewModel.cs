/*
 * Backs a dialog that shows a custom white list beside a list of failed rows, both held in static
 * properties shared by all instances. The constructor fills in missing limits on the failed rows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.ViewModel.Strategy.GYT0
{
    public class GYT0InstancesWhiteListViewModel : CloseableViewModel
    {
        public static List<GYT0ImportWhiteListItem> CustomWhiteList { get; private set; } = new List<GYT0ImportWhiteListItem>();
        public static List<GYT0ImportWhiteListItem> FailWhiteList { get; private set; } = new List<GYT0ImportWhiteListItem>();

        ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand((param) =>
                    {
                        this.CloseCommand.Execute(null);
                    }, param =>
                    {
                        return true;
                    });
                }
                return _ConfirmCommand;
            }
        }
        
        public GYT0InstancesWhiteListViewModel(List<GYT0ImportWhiteListItem> customList, List<GYT0ImportWhiteListItem> failList)
        {
            GYT0InstancesWhiteListViewModel.CustomWhiteList = customList;
            GYT0InstancesWhiteListViewModel.FailWhiteList = failList;
            // 修正 形势报表 失败列表 自定义股票白名单
            if (FailWhiteList.Count > 0)
            {
                FailWhiteList.ForEach(item =>
                {
                    // A failed row with LongLimitQty 0 takes the limit of the first custom row
                    // with the same symbol. For example, failed AAA at 0 and custom AAA at 500
                    // gives 500, while a symbol not in the custom list stays at 0.
                    if (item.LongLimitQty == 0)
                    {
                        var cItem = CustomWhiteList.FirstOrDefault(p => p.Symbol == item.Symbol);
                        // The row objects from the caller's list are changed in place, so the
                        // caller also sees the filled-in limits.
                        if (cItem != null) item.LongLimitQty = cItem.LongLimitQty;
                    }
                });
            }
        }
    }
}
