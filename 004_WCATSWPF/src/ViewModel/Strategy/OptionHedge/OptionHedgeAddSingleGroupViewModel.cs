/*
 * Backs the dialog for adding or modifying one hedge group on an underlying. It holds the group
 * name, a cash-delta trigger range and target range, the contracts to be hedged and the contract
 * used to hedge them. The constructor passes the underlying to both child view models and records
 * the option account. ConfirmCommand runs ValidateInput and raises Confirmed only when every check
 * passes, while CancelCommand raises Canceled with no checks; the dialog's owner reacts through
 * these two events.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.DataModel;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    public class OptionHedgeAddSingleGroupViewModel : CloseableViewModel
    {
        /// <summary>
        /// IsModify, IsJustViewing and IsForUpdateParam are only stored and announced by this
        /// class; none of its own logic reads them.
        /// </summary>
        private bool _IsModify = false;

        public bool IsModify
        {
            get { return _IsModify; }
            set
            {
                if (_IsModify != value)
                {
                    _IsModify = value;
                    OnPropertyChanged("IsModify");
                }
            }
        }

        private bool _IsJustViewing = false;
        public bool IsJustViewing
        {
            get { return _IsJustViewing; }
            set
            {
                if (_IsJustViewing != value)
                {
                    _IsJustViewing = value;
                    OnPropertyChanged("IsJustViewing");
                }
            }
        }

        private bool _IsForUpdateParam = false;
        public bool IsForUpdateParam
        {
            get { return _IsForUpdateParam; }
            set
            {
                if (_IsForUpdateParam != value)
                {
                    _IsForUpdateParam = value;
                    OnPropertyChanged("IsForUpdateParam");
                }
            }
        }

        private string _Underlying;
        public string Underlying
        {
            get { return _Underlying; }
            set
            {
                if(_Underlying != value)
                {
                    _Underlying = value;
                    OnPropertyChanged("Underlying");
                }
            }
        }
        
        private string _GroupName;
        public string GroupName
        {
            get { return _GroupName; }
            set
            {
                if (_GroupName != value)
                {
                    _GroupName = value;
                    OnPropertyChanged("GroupName");
                }
            }
        }

        /// <summary>
        /// Trigger and target ranges are kept as plain doubles with change notification; this class
        /// neither combines them nor checks them against each other.
        /// </summary>
        private double _CashDeltaThresholdMax;
        /// <summary>
        /// 触发范围最大值
        /// </summary>
        public double CashDeltaThresholdMax
        {
            get { return _CashDeltaThresholdMax; }
            set
            {
                if (_CashDeltaThresholdMax != value)
                {
                    _CashDeltaThresholdMax = value;
                    OnPropertyChanged("CashDeltaThresholdMax");
                }
            }
        }

        private double _CashDeltaThresholdMin;
        /// <summary>
        /// 触发范围最小值
        /// </summary>
        public double CashDeltaThresholdMin
        {
            get { return _CashDeltaThresholdMin; }
            set
            {
                if (_CashDeltaThresholdMin != value)
                {
                    _CashDeltaThresholdMin = value;
                    OnPropertyChanged("CashDeltaThresholdMin");
                }
            }
        }

        private double _CashDeltaTargetValueMax;
        /// <summary>
        /// 目标范围最大值
        /// </summary>
        public double CashDeltaTargetValueMax
        {
            get { return _CashDeltaTargetValueMax; }
            set
            {
                if (_CashDeltaTargetValueMax != value)
                {
                    _CashDeltaTargetValueMax = value;
                    OnPropertyChanged("CashDeltaTargetValueMax");
                }
            }
        }

        private double _CashDeltaTargetValueMin;
        /// <summary>
        /// 目标范围最小值
        /// </summary>
        public double CashDeltaTargetValueMin
        {
            get { return _CashDeltaTargetValueMin; }
            set
            {
                if (_CashDeltaTargetValueMin != value)
                {
                    _CashDeltaTargetValueMin = value;
                    OnPropertyChanged("CashDeltaTargetValueMin");
                }
            }
        }

        /// <summary>
        /// Contracts to be hedged; ValidateInput requires at least one entry in its
        /// SelectedContractList.
        /// </summary>
        private OptionHedgeSelectListViewModel _ParticiateHedgeContractVm;

        public OptionHedgeSelectListViewModel ParticiateHedgeContractVm
        {
            get { return _ParticiateHedgeContractVm; }
            set
            {
                if (_ParticiateHedgeContractVm != value)
                {
                    _ParticiateHedgeContractVm = value;
                    OnPropertyChanged("ParticiateHedgeContractVm");
                }
            }
        }
        
        /// <summary>
        /// Holds the hedging-contract choice; its ContractType and SelectedUsedForContractList
        /// drive the last checks in ValidateInput.
        /// </summary>
        private OptionContractUsedForHedgeViewModel _UsedForContractVM;
        public OptionContractUsedForHedgeViewModel UsedForContractVM
        {
            get { return _UsedForContractVM; }
            set 
            {
                if (_UsedForContractVM != value)
                {
                    _UsedForContractVM = value;
                    OnPropertyChanged("UsedForContractVM");
                }
            }
        }

        public ModelAccount CurrentOptionAccount { get; set; }

        /// <summary>
        /// isSwitchUndering defaults to false, and the child's Underlying is assigned after the
        /// flag is applied. With the default, no debounce timer starts and this constructor does
        /// not load the option list.
        /// </summary>
        public OptionHedgeAddSingleGroupViewModel(string underlying, string acctType, string account, bool isModify = false, bool isSwitchUndering = false)
        {
            Underlying = underlying;
            ParticiateHedgeContractVm = new OptionHedgeSelectListViewModel(true);
            ParticiateHedgeContractVm.Title = "需对冲的合约";
            ParticiateHedgeContractVm.Underlying = underlying;
            
            UsedForContractVM = new OptionContractUsedForHedgeViewModel();
            UsedForContractVM.IsSwitchUndering = isSwitchUndering;
            UsedForContractVM.Underlying = underlying;
            // The option account is kept as a ModelAccount built from the passed account type and
            // account.
            CurrentOptionAccount = new ModelAccount()
            {
                AcctType = acctType,
                Account = account
            };
            IsModify = isModify;
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure: the group name, at least one
        /// contract to hedge, then, by ContractType, either the futures contract and futures
        /// account or the option contract. Each failure posts its message box through BeginInvoke,
        /// so the method returns false before the message appears.
        /// </summary>
        private bool ValidateInput()
        {
            if (GroupName.IsNullOrEmptyOrWhiteSpace())
            {
                Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show("请输入分组名称", true);
                    }), null);
                return false;
            }
            if (ParticiateHedgeContractVm.SelectedContractList.Count == 0)
            {
                Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show("请选择需要对冲的合约", true);
                    }), null);
                return false;
            }
            // For a futures hedge the contract is checked before the account; the all-account view
            // checks them the other way round, so the first message shown can differ between the
            // two forms.
            if (UsedForContractVM.ContractType == OptionContractUsedForHedgeViewModel.StockIndexFutureContract)
            {
                if (UsedForContractVM.SelectedUsedForContractList.Count == 0)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show("请选择用于对冲的股指期货合约", true);
                    }), null);
                    return false;
                }

                // FutureAccountComprehensiveInfo is tested for null as well as its CurrentAccount,
                // since the property has a public setter.
                if (UsedForContractVM.FutureAccountComprehensiveInfo == null || UsedForContractVM.FutureAccountComprehensiveInfo.CurrentAccount == null)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show("请选择用于对冲的期货账户", true);
                    }), null);
                    return false;
                }
            }
            // A ContractType other than the two constants skips both contract checks and passes.
            if (UsedForContractVM.ContractType == OptionContractUsedForHedgeViewModel.OptionContract)
            {
                if (UsedForContractVM.SelectedUsedForContractList.Count == 0)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show("请选择用于对冲的期权合约", true);
                    }), null);
                    return false;
                }
            }
            return true;
        }

        public event EventHandler Confirmed;
        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                // Created on first access and cached by the null-coalescing assignment, so every
                // read returns the same command object.
                _ConfirmCommand = _ConfirmCommand ?? new RelayCommand((o) =>
                    {
                        // Confirmed is raised only after every check passes; a failed check leaves
                        // the dialog as it is with only the queued message.
                        if (ValidateInput())
                        {
                            Confirmed?.Invoke(this, new System.EventArgs());
                        } 
                    });
                return _ConfirmCommand;
            }
        }

        public event EventHandler Canceled;
        private ICommand _CancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                _CancelCommand = _CancelCommand ?? new RelayCommand((o) =>
                    {
                        // Cancel raises its event without any validation.
                        Canceled?.Invoke(this, new System.EventArgs());
                    });
                return _CancelCommand;
            }
        }
    }
}
