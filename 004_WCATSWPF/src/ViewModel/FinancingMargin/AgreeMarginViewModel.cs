/*
 * Drives the agreed-margin screen. It owns the apply parameters (ParamViewModel), an entrust list
 * (EntrustVM), the main list of loanable shares and a sub list for the selected share. An account
 * change reloads the main list and copies the account into EntrustVM; a symbol or type change
 * selects the matching row and refreshes the enterable amount; selecting a row writes its code
 * back to the request and loads the sub list. Queries run asynchronously and apply their results
 * on the WPF dispatcher, showing a message box with the return code and error text on failure.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using WCATSWPF.Common;
using CATSBizManager_CSharp;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MessageBoxUtils;
using System.ComponentModel.Design;
using WCATSWPF.ViewModel.Trade;
namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class AgreeMarginViewModel:BaseViewModel
    {
        #region 成员变量
        private AgreeMarginApplyViewModelEx paramViewModel;
        private List<LoanSharesQueryNewViewModel> loanSharesList;
        private List<LoanSharesQueryNewViewModel> _SubLoanSharesList;
        public List<LoanSharesQueryNewViewModel> SubLoanSharesList { get { return this._SubLoanSharesList; } set { if (this._SubLoanSharesList != value) { this._SubLoanSharesList = value; OnPropertyChanged("SubLoanSharesList"); } } }
        /// <summary>
        /// The property setter, on a real change to a non-null item, starts
        /// QuerySubLoanFundsAndShares for that stock code. Its PropertyChanged also reaches
        /// AgreeMarginViewModel_PropertyChanged, which copies the code into Request.Symbol; that
        /// re-runs SwitchToLoanShareItem, which finds the same item, and the setter's equality
        /// check ends the cycle.
        /// </summary>
        private LoanSharesQueryNewViewModel _CurrentSelectedLoanShare;
        /// <summary>
        /// 当前选择的券
        /// </summary>
        public LoanSharesQueryNewViewModel CurrentSelectedLoanShare { get { return this._CurrentSelectedLoanShare; } set { if (this._CurrentSelectedLoanShare != value) { this._CurrentSelectedLoanShare = value; OnPropertyChanged("CurrentSelectedLoanShare"); if (CurrentSelectedLoanShare != null) { QuerySubLoanFundsAndShares(CurrentSelectedLoanShare.StockCode); } } } }
        private EntrustViewModel entrustVM;
        #endregion

        #region 属性
        /// <summary>
        /// 参数
        /// </summary>
        public AgreeMarginApplyViewModelEx ParamViewModel { get { return this.paramViewModel; } set { if (this.paramViewModel != value) { this.paramViewModel = value; OnPropertyChanged("ParamViewModel"); } } }
        /// <summary>
        /// 主交易区/可融卖券列表
        /// </summary>
        public List<LoanSharesQueryNewViewModel> LoanSharesList { get { return this.loanSharesList; } set { if (this.loanSharesList != value) { this.loanSharesList = value; OnPropertyChanged("LoanSharesList"); } } }
        public override int LayoutRegionCount
        {
            get
            {
                return 3;
            }
        }

        public FocusManagerLogicBox FocusLogicBox { get; set; }

        /// <summary>
        /// 模块标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 委托VM
        /// </summary>
        public EntrustViewModel EntrustVM { get { return this.entrustVM; } private set { if (this.entrustVM != value) { this.entrustVM = value; OnPropertyChanged("EntrustVM"); } } }
        #endregion

        #region 构造
        /// <summary>
        /// Creates the helpers, subscribes to request and apply events, then calls OnAccountChanged
        /// once, so a request that already holds an account loads its shares at once. The null
        /// checks pass here because the backing fields start null.
        /// </summary>
        public AgreeMarginViewModel(string title)
        {       
            FocusLogicBox = new FocusManagerLogicBox();
            Title = title;
            if (ParamViewModel == null)
            {
                ParamViewModel = new AgreeMarginApplyViewModelEx();
            }

            if (EntrustVM == null)
            {
                EntrustVM = new EntrustViewModel();
            }

            // The handlers are attached to the current ParamViewModel.Request, so replacing
            // ParamViewModel or its Request later leaves them on the old object.
            ParamViewModel.Request.PropertyChanged += Request_PropertyChanged;
            ParamViewModel.Request.AccountChanged += Request_AccountChanged;

            ParamViewModel.ApplySuccessEvent += ParamViewModel_ApplySuccessEvent;
            this.PropertyChanged += AgreeMarginViewModel_PropertyChanged;

            OnAccountChanged();
        }
        

        /// <summary>
        /// After a successful apply, re-queries the entrust list so the new application appears.
        /// </summary>
        void ParamViewModel_ApplySuccessEvent(object sender, EventArgs e)
        {
            EntrustVM.QueryApply();
        }

        void Request_AccountChanged(object sender, EventArgs e)
        {
            OnAccountChanged();
        }

        /// <summary>
        /// QueryLoanFundsAndShares is async void and not awaited, so the account is copied into
        /// EntrustVM before the share results arrive.
        /// </summary>
        private void OnAccountChanged()
        {
            QueryLoanFundsAndShares();
            EntrustVM.AccountType = ParamViewModel.Request.AcctType;
            EntrustVM.Account = ParamViewModel.Request.Acct;
        }

        /// <summary>
        /// Symbol and TType changes both select the matching grid row and update the enterable
        /// amount, a CompactTerm change only updates the amount, and other properties are ignored.
        /// </summary>
        void Request_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Symbol")
            {
                SwitchToLoanShareItem(ParamViewModel.Request.Symbol, ParamViewModel.Request.TType.ToString());
                UpdateEnableEntrustAmount();
                return;
            }
            if (e.PropertyName == "TType")
            { 
                SwitchToLoanShareItem(ParamViewModel.Request.Symbol, ParamViewModel.Request.TType.ToString());
                UpdateEnableEntrustAmount();
                return;
            }
            if (e.PropertyName == "CompactTerm") 
            {
                UpdateEnableEntrustAmount();
                return;
            }
        }


        void AgreeMarginViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentSelectedLoanShare")
            {
                if (CurrentSelectedLoanShare != null)
                {
                    ParamViewModel.Request.Symbol = CurrentSelectedLoanShare.StockCode;
                }
            }

        }


        /// <summary>
        /// Does nothing when either key is empty, the list is not loaded, or no row matches both
        /// StockCode and Type. Otherwise it selects the row and scrolls the "_loan" DataGrid to it,
        /// but only if OnLoad found the tab control.
        /// </summary>
        private void SwitchToLoanShareItem(string stockCode,string type)
        {
            if (!string.IsNullOrEmpty(stockCode) && !string.IsNullOrEmpty(type) 
                && LoanSharesList != null)
            {
                LoanSharesQueryNewViewModel item = LoanSharesList.FirstOrDefault(x => x.StockCode == stockCode && x.Type == type);
                if (item == null)
                {
                    return;
                }

                CurrentSelectedLoanShare = item;

                if (_TabControl != null)
                {
                    DataGrid loanDataGrid = _TabControl.FindElement<DataGrid>("_loan");
                    if (loanDataGrid != null)
                    {
                        loanDataGrid.ScrollIntoView(item);
                    }
                }
            }
        }

        /// <summary>
        /// A row that matches the request's symbol and type copies its Amount into
        /// EnableEntrustAmount, and no match sets NaN. A null or empty list leaves the previous
        /// value untouched.
        /// </summary>
        private void UpdateEnableEntrustAmount()
        {
            if (LoanSharesList != null && LoanSharesList.Count > 0)
            {
                LoanSharesQueryNewViewModel item = LoanSharesList.FirstOrDefault(a => a.StockCode.Equals(ParamViewModel.Request.Symbol)
                    && a.Type.Equals(ParamViewModel.Request.TType));
                
                if (item != null)
                {
                    ParamViewModel.EnableEntrustAmount = item.Amount;
                    return;
                }

                ParamViewModel.EnableEntrustAmount = Double.NaN;
            }
        }
        #endregion

        #region 加载处理
        /// <summary>
        /// Treats the parameter as the view's Grid and finds the TabControl named "_tab" in it;
        /// SwitchToLoanShareItem later uses it to scroll the loan grid.
        /// </summary>
        protected override void OnLoad(object param)
        {
            Grid grid = param as Grid;
            _TabControl = grid.FindElement<TabControl>("_tab");
            base.OnLoad(param);
        }

        private TabControl _TabControl;
        #endregion

        #region 命令
        /// <summary>
        /// Created on first read and cached, so every binding shares one command instance.
        /// </summary>
        private ICommand _RefreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    _RefreshCommand = new RelayCommand((param) =>
                    {
                        Refresh();
                    });
                }

                return _RefreshCommand;
            }
        }

        private void Refresh()
        {
            QueryLoanFundsAndShares();
            EntrustVM.QueryApply();
        }
        #endregion

        #region 共用接口处理
        /// <summary>
        /// Needs both account type and account. With either one missing, it empties the current
        /// list object in place instead of querying.
        /// </summary>
        private async void QueryLoanFundsAndShares()
        {
            if (!string.IsNullOrEmpty(ParamViewModel.Request.AcctType)
                && !string.IsNullOrEmpty(ParamViewModel.Request.Acct))
            {
                CRetVal<List<LoanSharesQueryNewViewModel>> ret = await FinancingSecuritiesRequestManage.QueryLoanFundsAndSharesNew(ParamViewModel.Request.Acct, ParamViewModel.Request.AcctType,string.Empty,string.Empty,"");

                // Results are applied through the dispatcher so the bound list is replaced on the
                // UI thread.
                await Application.Current.Dispatcher.BeginInvoke(new Action(()=> 
                {
                    if (ret.nRetCode == 0)
                    {
                        // The previous selection is captured before the list is swapped and then
                        // found again by StockCode and Type. For example, a selected row with code
                        // X and type 1 maps to the new row with the same pair, or to null if the
                        // new list lacks it.
                        LoanSharesQueryNewViewModel currentLoan = CurrentSelectedLoanShare;
                        LoanSharesList = ret.retVal;
                        if (currentLoan != null)
                        {                            
                            {
                                CurrentSelectedLoanShare = LoanSharesList.FirstOrDefault(x => x.StockCode == currentLoan.StockCode && x.Type == currentLoan.Type);
                            }
                        }
                    }
                    else
                    {
                        MessageBoxUtils.WPFMessageBox.Show(string.Format("{0}[{1}]{2}", ResourcesHelper.GetResource("Res_FailedToQueryTheInformationOfTradableShares", WordsType.NotationalPoster), ret.nRetCode, ret.sErrorMsg), ResourcesHelper.GetResource("Res_Remind"), true);
                    }
                }));           
            }
            else
            {
                if (LoanSharesList != null && LoanSharesList.Count > 0)
                {
                    LoanSharesList.Clear();
                }
            }
        }

        /// <summary>
        /// Follows the same flow as QueryLoanFundsAndShares but passes the selected symbol and a
        /// "1" argument where the main query passes empty strings. It fills SubLoanSharesList with
        /// no selection handling.
        /// </summary>
        private async void QuerySubLoanFundsAndShares(string symbol)
        {
            if (!string.IsNullOrEmpty(ParamViewModel.Request.AcctType)
                && !string.IsNullOrEmpty(ParamViewModel.Request.Acct))
            {
                CRetVal<List<LoanSharesQueryNewViewModel>> ret = await FinancingSecuritiesRequestManage.QueryLoanFundsAndSharesNew(ParamViewModel.Request.Acct, ParamViewModel.Request.AcctType, string.Empty, symbol, "1");

                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (ret.nRetCode == 0)
                    {
                        SubLoanSharesList = ret.retVal;
                    }
                    else
                    {
                        MessageBoxUtils.WPFMessageBox.Show(string.Format("{0}[{1}]{2}", ResourcesHelper.GetResource("Res_FailedToQueryTheInformationOfTradableShares", WordsType.NotationalPoster), ret.nRetCode, ret.sErrorMsg), ResourcesHelper.GetResource("Res_Remind"), true);
                    }
                }));
            }
            else
            {
                // With no account, the sub list is emptied in place rather than replaced.
                if (SubLoanSharesList != null && SubLoanSharesList.Count > 0)
                {
                    SubLoanSharesList.Clear();
                }
            }
        }
        #endregion
    }
}
