/*
 * Drives a screen for returning securities on contracts of the current credit account. When the
 * account is set at construction or changes, it copies the account into itself and into the
 * embedded entrust view model, then runs two asynchronous queries. One fills the list of contracts
 * due for return today. The other fills the list of unfinished contracts and the allot-number
 * choices. Choosing an allot number copies that contract's fields and queries its returnable
 * quantity. The apply command asks for confirmation, sends a finish request, reports the result
 * and refreshes everything. Every query result is applied on the UI dispatcher.
 */
using CATSBizManager_CSharp;
using System;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class ReturnTreasuryViewModel : BaseViewModel
    {
        //----------------------------------------属性---------------------------------------------

        #region class property

        private ObservableCollection<AgreeMarginConfirmRspViewModel> needReturnTodayAgreeMarginCollection        // 需要今天返券归还的约定购回合同
         = new ObservableCollection<AgreeMarginConfirmRspViewModel>();

        /// <summary>
        /// Source for every lookup by allot number, both in the selection handler and in the apply
        /// command. It is rebuilt together with AllotNoList on each successful unfinished-contract
        /// query, so the two stay in the same order with one allot number per contract.
        /// </summary>
        private ObservableCollection<AgreeMarginConfirmRspViewModel> confirmRspCollection        // 未交易完成的约定购回合约信息
         = new ObservableCollection<AgreeMarginConfirmRspViewModel>();
        private string acct;
        /// <summary>
        /// Filled from the current account in SetParamViewModeAccountInfo. While it is blank, both
        /// list queries return early and IsCanApply reports false.
        /// </summary>
        public string Acct
        {
            get => acct;
            set
            {
                if (acct != value)
                {
                    acct = value;
                    OnPropertyChanged("Acct");
                }
            }
        }
        private string acctType;
        public string AcctType
        {
            get => acctType;
            set
            {
                if(acctType != value)
                {
                    acctType = value;
                    OnPropertyChanged("AcctType");
                }
            }
        }
        private string symbol;
        public string Symbol
        {
            get => symbol;
            set
            {
                if (symbol != value)
                {
                    symbol = value;
                    OnPropertyChanged("Symbol");
                }
            }
        }

        public ObservableCollection<AgreeMarginConfirmRspViewModel> NeedReturnTodayAgreeMarginCollection
        {
            get => needReturnTodayAgreeMarginCollection;
            set
            {
                if(needReturnTodayAgreeMarginCollection != value)
                {
                    needReturnTodayAgreeMarginCollection = value;
                    OnPropertyChanged("NeedReturnTodayAgreeMarginCollection");
                }
            }
        }

        public ObservableCollection<AgreeMarginConfirmRspViewModel> ConfirmRspCollection
        {
            get => confirmRspCollection;
            set
            {
                if(confirmRspCollection != value)
                {
                    confirmRspCollection = value;
                    OnPropertyChanged("ConfirmRspCollection");
                }
            }
        }

        AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;        // 账户综合信息
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo   
        {
            get => _AccountComprehensiveInfo;
            private set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged("AccountComprehensiveInfo");
                }
            }
        }




        private EntrustViewModel entrustVm;
        /// <summary>
        /// 委托控件ViewModel
        /// </summary>
        public EntrustViewModel EntrustVM
        {
            get { return entrustVm; }
            set
            {
                if (entrustVm != value)
                {
                    entrustVm = value;
                    OnPropertyChanged("EntrustVM");
                }
            }
        }
        /// <summary>
        /// The apply command clears this at the start of each run and sets it back on the UI thread
        /// about two seconds later.
        /// </summary>
        private bool _IsCanExecute = true;
        public bool IsCanExecute
        {
            get => _IsCanExecute;
            set
            {
                if (_IsCanExecute != value)
                {
                    _IsCanExecute = value;
                    OnPropertyChanged("IsCanExecute");
                }
            }
        }



        /// <summary>
        /// Maps credit-type codes "0" and "1" to resource keys. Indexing with any other code throws
        /// KeyNotFoundException, and this happens in the apply command and in both double-click
        /// commands.
        /// </summary>
        Dictionary<string, string> creditTtypeDic = new Dictionary<string, string>() { { "1", "Res_StockBorrowing" }, { "0", "Res_MarginFinancing" } };       // 合同类型
        /// <summary>
        /// Builds a new list of the resource keys on every read; the values are not translated
        /// text.
        /// </summary>
        public List<string> CreditTypeList { get => creditTtypeDic.Values.ToList(); }
        private string selectedCreditTypeText;
        public string SelectedCreditTypeText
        {
            get => selectedCreditTypeText;
            set
            {
                if (selectedCreditTypeText != value)
                {
                    selectedCreditTypeText = value;
                    OnPropertyChanged("SelectedCreditTypeText");
                }
            }
        }

        private ObservableCollection<string> allotNoList = new ObservableCollection<string>();
        public ObservableCollection<string> AllotNoList
        {
            get => allotNoList;
            set
            {
                if (allotNoList != value)
                {
                    allotNoList = value;
                    OnPropertyChanged("AllotNoList");
                }
            }
        }

        /// <summary>
        /// Changing this value is what fills the contract detail fields, through the class's own
        /// PropertyChanged handler.
        /// </summary>
        private string selectedAllotNo;
        public string SelectedAllotNo   
        {
            get => selectedAllotNo;
            set
            {
                if(selectedAllotNo != value)
                {
                    selectedAllotNo = value;
                    OnPropertyChanged("SelectedAllotNo");
                }
            }
        }

        /// <summary>
        /// Row selected in the due-today grid; it only reaches the apply form through
        /// LeftDoubleClickCommand.
        /// </summary>
        private AgreeMarginConfirmRspViewModel selectedObj;     // 选中返券合约
        public AgreeMarginConfirmRspViewModel SelectedObj
        {
            get => selectedObj;
            set
            {
                if (selectedObj != value)
                {
                    selectedObj = value;
                    OnPropertyChanged("SelectedObj");
                }
            }
        }//AgreeMarginConfirmRspViewModel SelectedObj

        /// <summary>
        /// Row selected in the unfinished-contract grid; it is copied into the apply form by
        /// LeftDoubleClickCommand2.
        /// </summary>
        private AgreeMarginConfirmRspViewModel selectedObj2;     // 选中未交易完成的约定购回合约
        public AgreeMarginConfirmRspViewModel SelectedObj2
        {
            get => selectedObj2;
            set
            {
                if (selectedObj2 != value)
                {
                    selectedObj2 = value;
                    OnPropertyChanged("SelectedObj2");
                }
            }
        }

        private string agreeAmount;
        public string AgreeAmount       // 合约数量
        {
            get => agreeAmount;
            set
            {
                if(agreeAmount != value)
                {
                    agreeAmount = value;
                    OnPropertyChanged("AgreeAmount");
                }
            }
        }

        private string tradeDate;
        public string TradeDate
        {
            get => tradeDate;
            set
            {
                if(tradeDate != value)
                {
                    tradeDate = value;
                    OnPropertyChanged("TradeDate");
                }
            }
        }

        private string endDate;
        public string EndDate
        {
            get => endDate;
            set
            {
                if(endDate != value)
                {
                    endDate = value;
                    OnPropertyChanged("EndDate");
                }
            }
        }

        private string enableAmount;
        public string EnableAmount      // 返券可还数量
        {
            get => enableAmount;
            set
            {
                if (enableAmount != value)
                {
                    enableAmount = value;
                    OnPropertyChanged("EnableAmount");
                }
            }
        }
        /// <summary>
        /// Defaults to the contract quantity when a contract is selected, and is sent as the
        /// quantity to return in the finish request.
        /// </summary>
        private double repaidAmount;
        public double RepaidAmount
        {
            get => repaidAmount;
            set
            {
                if(repaidAmount != value)
                {
                    repaidAmount = value;
                    OnPropertyChanged("RepaidAmount");
                }
            }
        }

        public string Title { get; set; }
        #endregion class property
        //-----------------------------------------方法--------------------------------------------
        #region class method

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="title"></param>
        public ReturnTreasuryViewModel(string title ) : base()
        {
            // The order of these steps matters. EntrustVM must exist before
            // SetParamViewModeAccountInfo writes the account into it. The handlers are attached
            // before the first load so that later selection and account changes are seen.
            this.Title = title; 

            if (this.EntrustVM == null)
            {
                EntrustVM = new EntrustViewModel();
            }

            // Listens to this object's own property changes so that setting SelectedAllotNo,
            // whether from the combo box, a double-click or a refresh, reloads the detail fields.
            this.PropertyChanged += ReturnTreasuryViewModel_PropertyChanged;

            // A credit-account variant is used here, and AccountChanged is attached before the
            // initial load.
            this.AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;

            // Loads the lists right away if an account is already current; otherwise nothing is
            // queried until AccountChanged fires.
            SetParamViewModeAccountInfo();
        }

        /// <summary>
        /// Reacts only to SelectedAllotNo. For example, picking "A1", whose contract has
        /// ConfirmAmount 1000, sets AgreeAmount to "1000" and RepaidAmount to 1000.0, then queries
        /// the returnable quantity for that contract's stock code. If no contract matches, because
        /// the value is null, empty or stale, the text fields are cleared but RepaidAmount keeps
        /// its previous value.
        /// </summary>
        private void ReturnTreasuryViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedAllotNo")
            {
                var contract = ConfirmRspCollection.FirstOrDefault(a => a.AllotNo.Equals(SelectedAllotNo));
                if (contract != null)
                {
                    Symbol = contract.StockCode;
                    AgreeAmount = contract.ConfirmAmount.ToString();
                    TradeDate = contract.InitDate;
                    EndDate = contract.EndDate ;

                    // RepaidAmount changes only when the quantity text parses as a number;
                    // otherwise the earlier value stays.
                    if (!string.IsNullOrEmpty(AgreeAmount) && AgreeAmount.IsDouble())
                    {
                        RepaidAmount = AgreeAmount.ToDouble();
                    }

                    // Runs after Symbol has been set above, because the query sends Symbol.
                    AgreeMarginCanbeReturnedAmountQuery();
                }
                else
                {
                    AgreeAmount = "";
                    EnableAmount = "";
                    Symbol = "";
                    TradeDate = "";
                    EndDate = "";
                }
            }
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            SetParamViewModeAccountInfo();
        }

        private void SetParamViewModeAccountInfo()
        {
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                // Chained assignment: the same value goes into EntrustVM and then into this
                // object, so both forms use one account.
                AcctType = EntrustVM.AccountType = AccountComprehensiveInfo.CurrentAccount.AcctType;
                Acct = EntrustVM.Account = AccountComprehensiveInfo.CurrentAccount.Account;
              
                // Both queries are async void and are not awaited, so they run at the same time
                // and each reports its own failure.
                AgreeMarginReturnTodayQuery();
                QueryAgreeMargin();
            }
        }

        /// <summary>
        /// 约定购回可还标的证券数量查询
        /// </summary>
        private void AgreeMarginCanbeReturnedAmountQuery()
        {
            // Unlike the list queries, which return silently on a blank account, this one prompts
            // the user to choose a credit account.
            if (string.IsNullOrWhiteSpace(Acct) || string.IsNullOrWhiteSpace(AcctType))
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectCreditAccountFirst"), true);
                return;
            }
            // The callback can arrive off the UI thread, so EnableAmount is set and any error box
            // is shown through the dispatcher.
            FinancingSecuritiesRequestManage.AgreeMarginCanbeReturnedAmountQuery(AcctType, Acct, Symbol,
                (ret, amount, msg) =>
                {

                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        if (ret)
                        {
                            EnableAmount = amount.ToString();
                        }
                        else
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ErrorInQueryingRecoverableQuantity",WordsType.Alert) + msg, ResourcesHelper.GetResource("Res_Remind"),true);
                        }
                    });

                });

        }
        /// <summary>
        /// 约定购回当日需返券约定合约信息查询
        /// </summary>
        private async void AgreeMarginReturnTodayQuery()
        {
            if (string.IsNullOrWhiteSpace(Acct))
            {
                return;
            }
            // The result carries nRetCode, where 0 means success, retVal with the rows and
            // sErrorMsg; the two trailing arguments are fixed values.
            var rid = await FinancingSecuritiesRequestManage.AgreeMarginReturnTodayQuery(AcctType,
               Acct, "1", string.Empty);

            // The existing collection is cleared and refilled rather than replaced, so bindings to
            // this instance see the new rows.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                if (rid.nRetCode == 0)
                {
                    NeedReturnTodayAgreeMarginCollection.Clear();
                    foreach (var item in rid.retVal)
                    {
                        NeedReturnTodayAgreeMarginCollection.Add(item);
                    }
                }
                else
                {
                    // The message combines the resource text, the return code in brackets and the
                    // server error text.
                    var msg = $"{ResourcesHelper.GetResource("Res_FailedToQueryTheOutboundContractToBeReturned",WordsType.Query)}[{rid.nRetCode}]{rid.sErrorMsg}";
                    MessageBoxUtils.WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind"),true);
                }
            });
           
        }

        /// <summary>
        /// 查询约定购回未交易完成合约
        /// </summary>
        private async void QueryAgreeMargin()
        {
            if (string.IsNullOrWhiteSpace(Acct))
            {
                return;
            }
            // CreditType "1" is the key that creditTtypeDic maps to Res_StockBorrowing.
            var viewModel = new AgreeMarginConfirmViewModel()
            {
                Acct = Acct,
                AcctType = AcctType,
                CreditType = "1"   // 只返融券
            };
            var ret = await FinancingSecuritiesRequestManage.AgreeMarginConfirmQuery(viewModel);

            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                if (ret.nRetCode == 0)
                {
                    // The selection is saved before the lists are cleared so it can be put back.
                    // When the old value is still present, the setter sees an equal value and
                    // raises no event, so the details and EnableAmount stay as they were. When it
                    // is gone, the value becomes empty and the handler clears the fields.
                    var tmpAllotNo = SelectedAllotNo;
                    ConfirmRspCollection.Clear();
                    AllotNoList.Clear();
                    foreach (var item in ret.retVal)
                    {
                        ConfirmRspCollection.Add(item);
                        AllotNoList.Add(item.AllotNo);
                    }
                    if(AllotNoList.Contains(tmpAllotNo))
                    {
                        SelectedAllotNo = tmpAllotNo;
                    }
                    else
                    {
                        SelectedAllotNo = string.Empty;
                    }
                }
                else
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ContractQueryFailed", WordsType.Query) + $"[{ret.nRetCode}]{ret.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"),true);
                }
            });

           
        }
        #endregion class method
        //-------------------------------------------commands-----------------------------------------------
        #region command
        private ICommand _RefreshCommand;
        /// <summary>
        /// 刷新命令
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    // Created on first read and reused afterwards; the command has no CanExecute
                    // check.
                    _RefreshCommand = new RelayCommand(param =>
                    {
                        Refresh();
                    });
                }
                return _RefreshCommand;
            }//get
        }

        /// <summary>
        /// 刷新
        /// </summary>
        private void Refresh()
        {
            AgreeMarginReturnTodayQuery();
            QueryAgreeMargin();
            EntrustVM.QueryApply();
        }
        TabControl tabControl;
        /// <summary>
        /// Expects the view's Grid as the load parameter and looks up the TabControl named "_tab"
        /// before the base load runs.
        /// </summary>
        protected override void OnLoad(object param)
        {
            var grid = param as Grid;
            tabControl = grid.FindElement<TabControl>("_tab");
           
            base.OnLoad(param);

           
        }

        private ICommand resetCommand;
        /// <summary>
        /// 重置
        /// </summary>
        public ICommand ResetCommand
        {
            get
            {
                if (resetCommand == null)
                {
                    resetCommand = new RelayCommand(param =>
                    {
                        Reset();
                    });
                }
                return resetCommand;
            }
        }
        /// <summary>
        /// Setting the value to null runs the selection handler. No contract matches null, so the
        /// detail fields are cleared, while RepaidAmount keeps its value.
        /// </summary>
        private void Reset()
        {
            SelectedAllotNo = null;
        }


        #region 申请
        private ICommand agreeApplyCommand;
        /// <summary>
        /// 申请
        /// </summary>
        public ICommand AgreeApplyCommand
        {
            get
            {
                if (agreeApplyCommand == null)
                {
                    agreeApplyCommand = new RelayCommand(async param =>
                    {

                        // Disables the command for about two seconds. The delay continuation runs
                        // on a pool thread, so it switches back with Dispatcher.Invoke before
                        // changing the bound flag.
                        IsCanExecute = false;
                        _ = Task.Delay(2000).ContinueWith(t =>
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                IsCanExecute = true;
                            });
                        });
                        // The contract is looked up again from the current list, so a selection
                        // that disappeared after a refresh leads to the "select a contract"
                        // prompt.
                        var obj = ConfirmRspCollection.FirstOrDefault(x => x.AllotNo == SelectedAllotNo);

                        if (obj != null)
                        {
                            // The confirmation lists the contract type, number, contract quantity,
                            // returnable quantity and quantity to return. The type text comes from
                            // the contract's own CreditType, translated through its resource key.
                            var msg = $"\n{ResourcesHelper.GetResource( "Res_ContractType",WordsType.Alert)}{ResourcesHelper.GetResource(creditTtypeDic[obj.CreditType])}\n" +
                                $"{ResourcesHelper.GetResource("Res_ContractNo",WordsType.Alert)}{SelectedAllotNo}\n" +
                                $"{ResourcesHelper.GetResource("Res_ContractQuantity",WordsType.Alert)}{obj.ConfirmAmount}\n" +
                                $"{ResourcesHelper.GetResource("Res_QuanitiyOfSharesCanBeReturned",WordsType.Alert)}{EnableAmount}\n" +
                                $"{ResourcesHelper.GetResource("Res_QuanitiyOfSharesToBeReturned",WordsType.Alert)}{RepaidAmount}\n" +
                                $"\n\r{ResourcesHelper.GetResource("Res_AreYouSureTheAboveReturnIssueCommission",WordsType.Information)}\n";

                            
                            // Only a Yes answer sends the request; No ends the command with no
                            // further action.
                            if (MessageBoxResult.Yes == MessageBoxUtils.WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false))
                            {
                                var param2 = new AgreeMarginFinishViewModel()
                                {
                                    Acct = Acct,
                                    AcctType = AcctType,
                                    AllotNo = SelectedAllotNo,
                                    RepaidAmount = RepaidAmount
                                };
                                // The finish request takes the form's current values, including
                                // any edited RepaidAmount, not just the contract quantity.
                                var ret = await FinancingSecuritiesRequestManage.AgreeMarginFinish2(param2);


                                await Application.Current.Dispatcher.BeginInvoke(() =>
                                {

                                    if (ret.nRetCode == 0)
                                    {
                                        // On success it shows the returned allot number and the
                                        // PromiseFare cost that the response carries.
                                        var msg1 = $"{ResourcesHelper.GetResource("Res_Contract",WordsType.Prefix)}{ret.retVal.AllotNo}{ResourcesHelper.GetResource("Res_ReturnedSuccessfully",WordsType.Information2)}\r\n{ResourcesHelper.GetResource("Res_TotalCost",WordsType.Alert)}{ret.retVal.PromiseFare}";
                                        MessageBoxUtils.WPFMessageBox.Show(msg1, ResourcesHelper.GetResource("Res_Remind"),true);
                                    }
                                    else
                                    {
                                       
                                        var msg1 = $"{ResourcesHelper.GetResource( "Res_ContractReturnError", WordsType.Query) }[{ret.nRetCode}]{ret.sErrorMsg}";
                                        MessageBoxUtils.WPFMessageBox.Show(msg1, ResourcesHelper.GetResource("Res_Remind"),true);
                                    }
                                    // Runs after both success and failure, reloading the lists so
                                    // the form reflects the server state.
                                    Refresh();
                                });     
                            }
                        }
                        else
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource( "Res_PleaseSelectContract"),true);
                        }
                    }, o =>
                    {
                        return IsCanApply();
                    });
                }
                return agreeApplyCommand;
            }//get
        }
        /// <summary>
        /// Acts as the CanExecute check of AgreeApplyCommand; it requires a selected allot number,
        /// an account and an account type.
        /// </summary>
        private bool IsCanApply()
        {
            if (string.IsNullOrWhiteSpace(SelectedAllotNo))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(Acct))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(AcctType))
            {
                return false;
            }
            // double.Equals treats NaN as equal to NaN, so this test catches a NaN amount, which a
            // plain == comparison would never do.
            if (RepaidAmount.Equals(double.NaN))
            {
                return false;
            }
            return true;
        }
        #endregion
        private ICommand leftDoubleClickCommand;
        /// <summary>
        /// 鼠标左键双击命令
        /// </summary>
        public ICommand LeftDoubleClickCommand
        {
            get
            {
                if (leftDoubleClickCommand == null)
                {
                    // Copies the due-today row into the apply form. Setting SelectedAllotNo starts
                    // the lookup, but it searches only ConfirmRspCollection, so a due-today
                    // contract missing from the unfinished list leaves the detail fields cleared.
                    leftDoubleClickCommand = new RelayCommand(p =>
                    {
                        if (SelectedObj != null)
                        {
                            SelectedCreditTypeText = creditTtypeDic[SelectedObj.CreditType];
                            SelectedAllotNo = SelectedObj.AllotNo;
                           
                        }
                    });
                }
                return leftDoubleClickCommand;
            }//get
        }

        private ICommand leftDoubleClickCommand2;

        /// <summary>
        /// 双击未完成合约显示到申请框
        /// </summary>
        public ICommand LeftDoubleClickCommand2
        {
            get
            {
                if (leftDoubleClickCommand2 == null)
                {
                    // Same as the first double-click, but for the unfinished-contract grid, whose
                    // rows come from ConfirmRspCollection, so the lookup finds the contract and
                    // fills the fields.
                    leftDoubleClickCommand2 = new RelayCommand(p =>
                    {
                        if (SelectedObj2 != null)
                        {
                          
                            SelectedCreditTypeText = creditTtypeDic[SelectedObj2.CreditType];
                            SelectedAllotNo = SelectedObj2.AllotNo;
                        }
                    });
                }
                return leftDoubleClickCommand2;
            }//get
        }
        #endregion commands
    }
}
