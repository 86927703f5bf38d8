/*
 * Shows a fixed set of CATSBizOrderUpdate records as a closeable, exportable order list. The
 * constructor converts each record to an OrderUpdateViewModel through
 * CATSOrderUpdateExAdapter.CopyOrder, collects their order numbers, and builds an
 * OrderUpdateCollectionViewModelEx filtered to those numbers. ExportCommand sends that
 * collection's view to the shared export command, tagged as order data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataService;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.HA
{
    public class HAUnknownOrderUpdatesViewModel : CloseableViewModel
    {
        // ==========================================
        // 构造函数
        // ==========================================
        public HAUnknownOrderUpdatesViewModel(IList<CATSBizOrderUpdate> orderUpdates)
        {
            var orders = new ObservableCollection<OrderUpdateViewModel>();
            // Null or empty input leaves orders empty, so the number set built next is empty and
            // the filter admits no orders.
            if (orderUpdates != null && orderUpdates.Count > 0)
            {
                orders.AddRange(orderUpdates.Select(x =>
                {
                    var vm = new OrderUpdateViewModel();
                    CATSOrderUpdateExAdapter.CopyOrder(vm, x);
                    return vm;
                }));
            }
            // The collection views the shared order cache, so it is limited to these order numbers.
            var orderNos = new HashSet<string>(orders.Select(x => x.OrderNo));
            // The lambda captures orderNos, so duplicate order numbers collapse to one entry;
            // after this line the converted view models are used only for their numbers.
            OrderCollection = new OrderUpdateCollectionViewModelEx(x => orderNos.Contains(x.OrderNo));
        }

        // ==========================================
        // 属性：订单集合
        // ==========================================
        public OrderUpdateCollectionViewModelEx OrderCollection { get; private set; }

        private ICommand _ExportCommand;
        // ==========================================
        // 命令：导出数据
        // ==========================================
        public ICommand ExportCommand
        {
            get
            {
                // Built lazily on first read and cached, so every binding gets the same command
                // instance.
                if (_ExportCommand == null)
                {
                    _ExportCommand = new RelayCommand(
                        param =>
                        {
                            // The argument is an object array holding the view and then the export
                            // type.
                            ExportData.ExportDataCommand.Execute(new object[] { OrderCollection.View, ExportDataType.Orders });
                        });
                }
                return _ExportCommand;
            }
        }
    }
}
