/*
 * Backs the dialog for creating a GPDX strategy instance: it holds a GPDXParamEx filled with
 * defaults, a stock account view model and the chosen symbol, and keeps the symbol-dependent
 * limits in step with them. Setting SymbolFull or changing the account refreshes tick size, lot
 * size, the maximum usable position quantity and, when that option is on and the value is still
 * zero, a default stop-close PnL; toggling IsStopClosePnl on the parameters refreshes the PnL as
 * well. The commands are enabled only when IsInputCompleted passes. CheckValide runs before
 * ChangeParamEvent is raised and before AddStrategy builds and registers a GPDXInstanceViewModel.
 * While IsJustViewing is true none of the limit or PnL refreshes run.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.View.Strategy;

namespace WCATSWPF.ViewModel.Strategy.GPDX
{
    public class GPDXAddViewModel : BaseAddViewModel
    {
        /// <summary>
        /// Created once in Init; the setter is private, so the same parameter object and its
        /// PropertyChanged subscription stay in place for this view model's lifetime.
        /// </summary>
        private GPDXParamEx _ParamViewModel = null;
        /// <summary>
        /// When true, symbol, account and parameter changes leave the limits and stop-close PnL
        /// untouched, so values loaded for display are not overwritten.
        /// </summary>
        private bool _IsJustViewing = false;

        private bool _IsForChangeParam = false;
        public bool IsForChangeParam
        {
            get { return _IsForChangeParam; }
            set
            {
                if (_IsForChangeParam != value)
                {
                    _IsForChangeParam = value;
                    OnPropertyChanged("IsForChangeParam");
                }
            }
        }

        /// <summary>
        /// Starts as true; like IsForChangeParam it only stores the flag and raises a change
        /// notification when the value actually differs.
        /// </summary>
        private bool _IsForChangeBeforeRun = true;
        public bool IsForChangeBeforeRun
        {
            get { return _IsForChangeBeforeRun; }
            set
            {
                if (_IsForChangeBeforeRun != value)
                {
                    _IsForChangeBeforeRun = value;
                    OnPropertyChanged("IsForChangeBeforeRun");
                }
            }
        }

        /// <summary>
        /// Raised by ChangeParamCommand only after validation passes, just before the dialog
        /// closes, so subscribers can still read the edited ParamViewModel.
        /// </summary>
        public event EventHandler ChangeParamEvent;
        private ICommand _ChangeParamCommand;
        public ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                {
                    // Created lazily on first access. Its CanExecute is IsInputCompleted, so the
                    // command stays disabled until an account, a symbol and a known commodity
                    // exist; the SymbolFull setter calls InvalidateRequerySuggested so WPF asks
                    // again.
                    _ChangeParamCommand = new RelayCommand(
                        (param) =>
                        {
                            // On failure CheckValide has already shown a message box, and the
                            // dialog stays open without raising the event.
                            if (CheckValide() == true)
                            {
                                // 通知观察的页面.
                                if (ChangeParamEvent != null)
                                {
                                    ChangeParamEvent(this, new EventArgs());
                                }

                                // 关闭自己.
                                CloseCommand.Execute(null);
                            }
                        },
                        (param) => { return IsInputCompleted(); }
                    );

                }
                return _ChangeParamCommand;
            }
        }

        /// <summary>
        /// Handed to the parameter object in Init, so both share the same focus handling.
        /// </summary>
        public WCATSWPF.Common.FocusManagerLogicBox FocusLogicBox { get; set; }

        public GPDXAddViewModel()
        {
            Init();
        }

        private string mSymbolFull = string.Empty;

        /// <summary>
        /// Delegates to the account view model; when it raises AccountChanged, the handler below
        /// recomputes the position limit, stop-close PnL and lot size.
        /// </summary>
        public void SetAccount(string account, string acctType)
        {
            this.AccountComprehensiveInfo.SetAccount(account, acctType);
        }

        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }

        public string SymbolFull
        {
            get
            {
                return mSymbolFull;
            }

            set
            {
                mSymbolFull = value;

                Commodity symbolInfo = null;

                // A null or empty symbol skips the lookup and falls through to the defaults below.
                if (!string.IsNullOrEmpty(mSymbolFull))
                {
                    symbolInfo = CATSBizManager.GetInstance().GetCatsMDManager()
                        .GetCommodity(mSymbolFull);
                }
                
                if (symbolInfo != null)
                {
                    // 商品存在, 
                    this.ParamViewModel.CurrentSymbolTickSize = symbolInfo.m_dblTickSize;
                    // The lot size depends on the account type; with no account chosen yet the
                    // type passed is null, and AccountComprehensiveInfo_AccountChanged recomputes
                    // it once an account is selected.
                    this.ParamViewModel.CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(symbolInfo, this.AccountComprehensiveInfo?.CurrentAccount?.AcctType);
                }
                else
                {
                    // 商品缺失, 设置默认值.
                    this.ParamViewModel.CurrentSymbolTickSize = 0.01;
                    this.ParamViewModel.CurrentSymbolLotSize = 100;
                }

                // Must be set before SetInitStopClosePnl below, which fills a default only when
                // CurrentSymbol equals SymbolFull and a position for it is found.
                this.AccountComprehensiveInfo.CurrentSymbol = value;

                if (this.IsJustViewing == false)
                {
                    // The int cast truncates EnablePositionQty, e.g. 1500.9 becomes 1500, and the
                    // result caps the maximum usable position quantity.
                    this.ParamViewModel.MaxPositionUseQtyMaximum = (int)this.AccountComprehensiveInfo.EnablePositionQty;

                    SetInitStopClosePnl();
                }

                OnPropertyChanged("SymbolFull");
                // Makes WPF re-evaluate the commands' CanExecute, because IsInputCompleted depends
                // on the symbol.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public GPDXParamEx ParamViewModel
        {
            get
            {
                return _ParamViewModel;
            }
            private set
            {
                if (_ParamViewModel != value)
                {
                    _ParamViewModel = value;
                    OnPropertyChanged("ParamViewModel");
                }
            }
        }

        public bool IsJustViewing
        {
            get
            {
                return _IsJustViewing;
            }
            set
            {
                if (_IsJustViewing != value)
                {
                    _IsJustViewing = value;
                    OnPropertyChanged("IsJustViewing");
                }
            }
        }

        /// <summary>
        /// Must run before SymbolFull or SetAccount is used, because both dereference
        /// AccountComprehensiveInfo and ParamViewModel.
        /// </summary>
        private void Init()
        {
            FocusLogicBox = new FocusManagerLogicBox();

            GPDXParamEx param = new GPDXParamEx();

            param.SpreadThreshold = 0.02;
            param.TrendReverseThreshold =0.0001;
            param.AutoCancelSec = 5;
            param.ReplaceMaxCount = 3;
            // The times are built on today's date: start at 09:45, no new positions after 14:30,
            // end at 14:50. A dialog opened on another day gets that day's times.
            param.BeginTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 9, 45, 0);
            param.StopOpenPosTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 14, 30, 0);
            param.EndTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 14, 50, 0);
            param.BuyCostRate = 0.0002;
            param.SellCostRate = 0.0012;
            
            param.EnableBalancePosition = true;

            param.FocusLogicBox = FocusLogicBox;
            
            ParamViewModel = param;
            // Subscribed only after the defaults above are set, so filling them does not trigger
            // the stop-close PnL logic.
            ParamViewModel.PropertyChanged += ParamViewModel_PropertyChanged;

            // A stock-specific account view model; SetInitStopClosePnl expects its position to be
            // an AccountStockPositionViewModel.
            AccountComprehensiveInfo = new StockAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
        }

        /// <summary>
        /// Fills a default stop-close PnL of minus 5% of the position's market value, and only when
        /// the option is on and the value is still 0, so a value the user typed is never replaced.
        /// Example: a market value of 200000 gives -10000. Nothing changes when there is no
        /// position for the current symbol, the position is another type, or the market value is
        /// missing or NaN.
        /// </summary>
        private void SetInitStopClosePnl()
        {
            if (this.ParamViewModel.IsStopClosePnl == true &&
                this.ParamViewModel.StopClosePnl == 0)
            {
                if (this.AccountComprehensiveInfo != null &&
                    this.AccountComprehensiveInfo.CurrentSymbol == this.SymbolFull &&
                    this.AccountComprehensiveInfo.CurrentSymbolPosition != null)
                {
                    // 绑定的是账户.
                    var pos = this.AccountComprehensiveInfo.CurrentSymbolPosition as AccountStockPositionViewModel;
                    
                    if (pos != null && 
                        pos.MarketValue != null &&
                        pos.MarketValue.IsNaN == false)
                    {
                        ParamViewModel.StopClosePnl = - (pos.MarketValue.Value * 0.05);
                    }
                }
            }
        }

        /// <summary>
        /// Reacts only to IsStopClosePnl, so switching that option on fills the default at once;
        /// other parameter edits are ignored here.
        /// </summary>
        private void ParamViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.IsJustViewing == false)
            {
                if (e.PropertyName == "IsStopClosePnl")
                {
                    SetInitStopClosePnl();
                }
            }
        }

        /// <summary>
        /// Mirrors the SymbolFull setter for a newly selected account, but looks up the lot size
        /// from the symbol string rather than from a commodity object.
        /// </summary>
        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            if (this.IsJustViewing == false)
            {
                this.ParamViewModel.MaxPositionUseQtyMaximum = (int)this.AccountComprehensiveInfo.EnablePositionQty;

                SetInitStopClosePnl();

                // 选中交易账户之后，参与单量的限制应该根据交易账户所属交易所的市场类型来确定.
                if (SymbolFull.IsNullOrEmptyOrWhiteSpace() == false && this.ParamViewModel != null)
                {
                    this.ParamViewModel.CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(SymbolFull, this.AccountComprehensiveInfo?.CurrentAccount?.AcctType);
                }
            }
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure, showing one localized
        /// reminder. NaN marks an empty numeric field. Quantities must be positive. The stop-close
        /// PnL must be zero or negative: 0 passes, while 0.5 or NaN is rejected.
        /// </summary>
        private bool CheckValide()
        {
            if (double.IsNaN(ParamViewModel.SpreadThreshold))
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputScaleThreshold", null), ResourcesHelper.GetResource("Res_Remind", null), true);
                return false;
            }

            if (ParamViewModel.EachOrderQty <= 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputSingleOrderQuantitiy", null), ResourcesHelper.GetResource("Res_Remind", null), true);
                return false;
            }

            if (ParamViewModel.MaxPositionUseQty <= 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputTheMaximumOccupiedQuantityOfBottomBin", null), ResourcesHelper.GetResource("Res_Remind", null), true);
                return false;
            }

            if (ParamViewModel.MaxNetBuyQty <= 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputTheMaximumNetPurchaseQuantity", null), ResourcesHelper.GetResource("Res_Remind", null), true);
                return false;
            }

            if (double.IsNaN(ParamViewModel.StopClosePnl) || ParamViewModel.StopClosePnl > 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputAtuoStopLossProfitValueShouldBeLessThan0", null), ResourcesHelper.GetResource("Res_Remind", null), true);
                return false;
            }

            if (double.IsNaN(ParamViewModel.BuyCostRate))
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputPurchaseRate", null), ResourcesHelper.GetResource("Res_Remind", null), true);
                return false;
            }

            if (double.IsNaN(ParamViewModel.SellCostRate))
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputSellingRate", null), ResourcesHelper.GetResource("Res_Remind", null), true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks only that the selection is complete, not the parameter values; ChangeParamCommand
        /// and AddStrategy call CheckValide for those.
        /// </summary>
        protected override bool IsInputCompleted()
        {
            // 如果没有账户, 就不能下单.
            if (AccountComprehensiveInfo.CurrentAccount == null)
            {
                return false;
            }

            // 如果没有品种, 就不能下单.
            if (string.IsNullOrEmpty(SymbolFull))
            {
                return false;
            }

            // 如果指定品种不在当前账户的状态中.
            var commondity = CATSBizManager.GetInstance().GetCatsMDManager()
                .GetCommodity(SymbolFull);

            if (commondity == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false only when validation fails. Otherwise it builds an instance for the
        /// current account and symbol, copies the parameters into its InputParam and registers it
        /// with the factory. When start is true it then runs OperationCommand, so the instance is
        /// already registered when it starts.
        /// </summary>
        protected override bool AddStrategy(bool start)
        {
            if (!CheckValide()) { return false; }

            GPDXInstanceViewModel viewModel = new GPDXInstanceViewModel();
            viewModel.Account = AccountComprehensiveInfo.CurrentAccount.Account;
            viewModel.AccountType = AccountComprehensiveInfo.CurrentAccount.AcctType;
            viewModel.SymbolFull = this.SymbolFull;
            ParamViewModel.CopyTo(viewModel.InputParam); //复制用户输入的参数到InputParam
            StrategyViewModelFactory.GetInstance().AddStrategy(viewModel);
            if (start)
            {
                viewModel.OperationCommand.Execute(null);
            }

            return true;
        }
    }
}
