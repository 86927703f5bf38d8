/*
 * Holds a bindable list of trade-service control items and a command that reloads them. The
 * command asks the adapter to reload, replaces the list contents, and then raises
 * TradeSvcRccListRefreshed. While a reload is running, the _IsQuerying flag makes the command's
 * can-execute predicate return false.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Security;
using System.Windows.Input;

namespace WCATSWPF.ViewModel.Strategy.TradeSvc
{
    public class TradeSvcRccViewModel : CloseableViewModel
    {
        /// <summary>
        /// The same collection instance is kept, and only its contents are replaced on refresh, so
        /// bindings to it stay attached. It stays empty until the first successful refresh.
        /// </summary>
        private ObservableCollection<OrderTradeSvcControlParamRspItem> _TradeSvcRccList = new();
        public ObservableCollection<OrderTradeSvcControlParamRspItem> TradeSvcRccList
        {
            get => _TradeSvcRccList;
            set
            {
                if (!object.ReferenceEquals(_TradeSvcRccList, value))
                {
                    _TradeSvcRccList = value;
                    OnPropertyChanged(nameof(TradeSvcRccList));
                }
            }
        }

        private bool _IsQuerying = false;
        public ICommand _RefreshCommand = null;
        public event EventHandler TradeSvcRccListRefreshed;
        private object _SyncObject = new();

        public ICommand RefreshCommand
        {
            get
            {
                // Created lazily on first access and cached, so every caller gets the same command
                // instance.
                if (_RefreshCommand == null)
                {
                    _RefreshCommand = new Common.RelayCommand(
                        async (param) =>
                        {
                            // Set before the await so the can-execute predicate returns false
                            // during the reload. The finally block clears it on both success and
                            // failure.
                            _IsQuerying = true;
                            try
                            {
                                await CATSAdapter.CATSTradeSvcRccAdapter.GetInstance().ReLoadTradeSvcRccItems();
                            }
                            catch (Exception)
                            {
                                // A failed reload returns here, leaving the current list unchanged
                                // and raising no refreshed event. The finally block still clears
                                // _IsQuerying.
                                return;
                            }
                            finally
                            {
                                _IsQuerying = false;
                            }
                            // Clear and refill run under one lock, so two overlapping refresh
                            // continuations cannot interleave their clear and add steps.
                            lock(_SyncObject)
                            {
                                _TradeSvcRccList.Clear();
                                _TradeSvcRccList.AddRange(CATSAdapter.CATSTradeSvcRccAdapter.GetInstance().GetTradeSvcRccItems());
                            }
                            
                            TradeSvcRccListRefreshed?.Invoke(this, new EventArgs());
                        },
                        (param) =>
                        {
                            return !_IsQuerying;
                        }
                        );
                }
                return _RefreshCommand;
            }
        }

        public TradeSvcRccViewModel()
        {
        }
    }
}
