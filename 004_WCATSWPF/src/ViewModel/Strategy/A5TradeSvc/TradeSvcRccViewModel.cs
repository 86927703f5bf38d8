/*
 * Exposes the trade-service channel parameter items for binding and reloads them on demand.
 * RefreshCommand asks CATSTradeSvcRccAdapter to reload asynchronously, then copies the adapter's
 * items into the same ObservableCollection instance and raises TradeSvcRccListRefreshed.
 * _IsQuerying disables the command while a reload is pending.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.A5TradeSvc
{
    public class TradeSvcRccViewModel : CloseableViewModel
    {
        private ObservableCollection<OrderTradeSvcControlParamRspItem> _TradeSvcRccList = new ObservableCollection<OrderTradeSvcControlParamRspItem>();

        public ObservableCollection<OrderTradeSvcControlParamRspItem> TradeSvcRccList
        {
            get { return _TradeSvcRccList; }
            set
            {
                if (_TradeSvcRccList != value)
                {
                    _TradeSvcRccList = value;
                    OnPropertyChanged("TradeSvcRccList");
                }
            }
        }

        bool _IsQuerying = false;
        object _SyncObject = new object();
        public event EventHandler TradeSvcRccListRefreshed;
        public ICommand _RefreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                // The command is created on first read and then reused, so every binding shares
                // one command and one _IsQuerying gate.
                if (_RefreshCommand == null)
                {
                    _RefreshCommand = new RelayCommand(
                        async param =>
                        {
                            // 向 RCC 请求通道参数
                            _IsQuerying = true;
                            try
                            {
                                await CATSTradeSvcRccAdapter.GetInstance().ReLoadTradeSvcRccItems();
                            }
                            catch (Exception)
                            {
                                // A failed reload leaves the current list untouched and raises no
                                // event; the finally block still clears _IsQuerying so the command
                                // can run again.
                                return;
                            }
                            finally
                            {
                                _IsQuerying = false;
                            }
                            // The clear and refill run under _SyncObject so overlapping
                            // completions cannot interleave their edits. The collection object is
                            // kept, so existing bindings see the new rows without a new
                            // TradeSvcRccList assignment.
                            lock (_SyncObject)
                            {
                                this._TradeSvcRccList.Clear();
                                _TradeSvcRccList.AddRange(CATSTradeSvcRccAdapter.GetInstance().GetTradeSvcRccItems());
                            }
                            // Raised only after a successful reload, once the list holds the new
                            // items.
                            TradeSvcRccListRefreshed?.Invoke(this, new EventArgs());
                        },
                        param => !_IsQuerying
                    );
                }
                return _RefreshCommand;
            }
        }
    }
}
