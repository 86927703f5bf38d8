/*
 * Drives a WPF screen where a credit account applies to borrow securities from a chosen lending
 * source, and where that account's existing applications are listed and cancelled. Choosing an
 * account queries its direct-lending and auto-extension qualifications. When the account is
 * qualified and a symbol is set, the lender list is loaded into CompanyList. Picking a lender
 * through CompanyID derives FARE_RATE from the lender's rate mode, from SL_DAYS and, in mode "4",
 * from PublicLendRate. AgreeApplyCommand validates, confirms and submits the form, then resets it
 * and reloads the list. RefreshCommand reloads the list, and CancelEntrustOrderCommand cancels the
 * selected rows one by one.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class AgreeMarginTargetSourceApplyViewModel : BaseViewModel
    {
        public override int LayoutRegionCount
        {
            get { return 2; }
        }

        /// <summary>
        /// Backing flag for direct-lending qualification. Every account change clears it, and a
        /// failed lender query clears it too; only the qualification query sets it true. While it
        /// is false, symbol changes empty the lender list without reloading it.
        /// </summary>
        bool _IsHasOrientationRoot;

        /// <summary>
        /// 是否拥定向出借资格
        /// </summary>
        public bool IsHasOrientationRoot
        {
            get { return _IsHasOrientationRoot; }
            set
            {
                if (_IsHasOrientationRoot != value)
                {
                    _IsHasOrientationRoot = value;
                    OnPropertyChanged(@"IsHasOrientationRoot");
                }
            }
        }

        /// <summary>
        /// Credit asset entry for the current account. On account change and on first load it is
        /// looked up among CATSAssetAdapter's mainland credit assets, so it is null when no entry
        /// matches. An empty instance replaces it when no account is selected.
        /// </summary>
        protected AccountCreditAssetViewModel _AccountCreditAsset;
        
        public AccountCreditAssetViewModel AccountCreditAsset
        {
            get { return _AccountCreditAsset; }
            set
            {
                if (!ReferenceEquals(_AccountCreditAsset, value))
                {
                    _AccountCreditAsset = value;
                    OnPropertyChanged(@"AccountCreditAsset");
                }
            }
        }


        AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;

        /// <summary>
        /// Application rows shown in the grid. The constructor wraps this exact instance in
        /// CollctionEntrustView, and RefreshEntrustData clears and refills it in place. A new
        /// collection given to the setter would not be wrapped by that view.
        /// </summary>
        ObservableCollection<AgreeMarginEntrustViewModel> _ContractVoucherEntrustRspDataSource = new ObservableCollection<AgreeMarginEntrustViewModel>();
        public ObservableCollection<AgreeMarginEntrustViewModel> ContractVoucherEntrustRspDataSource
        {
            get
            {
                return _ContractVoucherEntrustRspDataSource;
            }
            set
            {
                if (!(_ContractVoucherEntrustRspDataSource == value))
                {
                    _ContractVoucherEntrustRspDataSource = value;
                    OnPropertyChanged(@"ContractVoucherEntrustRspDataSource");
                }
            }
        }

        /// <summary>
        /// 约定类型清单
        /// </summary>
        public Dictionary<string, string> _DateTypeList = EDateType.FilterDateTypeDic(false, new string[] { "0" });
        public Dictionary<string, string> DateTypeList
        {
            get
            {
                return _DateTypeList;
            }
            set
            {
                if (!(_DateTypeList == value))
                {
                    _DateTypeList = value;
                    OnPropertyChanged(@"DateTypeList");
                }
            }
        }

        /// <summary>
        /// Date type key sent with each application. It starts at "0", and ResetEditData sets it
        /// back to "0".
        /// </summary>
        string _DateType = "0";

        /// <summary>
        /// 约定类型选择
        /// </summary>
        public string APP_DATE_TYPE
        {
            get
            {
                return _DateType;
            }
            set
            {
                if (_DateType != value)
                {
                    _DateType = value;
                    OnPropertyChanged(@"APP_DATE_TYPE");
                }
            }
        }

        /// <summary>
        /// Lenders for the current account and symbol. RequestNC0013Data appends to it, and it is
        /// emptied whenever the symbol or the account changes. CalculateRete and the confirmation
        /// text both look lenders up here by CompanyID.
        /// </summary>
        ObservableCollection<AgreeMarginDirectTradingPartersViewModel> _CompanyList = new ObservableCollection<AgreeMarginDirectTradingPartersViewModel>();
        public ObservableCollection<AgreeMarginDirectTradingPartersViewModel> CompanyList
        {
            get { return _CompanyList; }
            set
            {
                if (!(_CompanyList == value))
                {
                    _CompanyList = value;
                    OnPropertyChanged(@"CompanyList");
                }
            }
        }

        string _Company;
        /// <summary>
        /// 单一约券券商选择
        /// </summary>
        public string CompanyID
        {
            get
            {
                return _Company;
            }
            set
            {
                if (_Company != value)
                {
                    // The new id is stored and announced at once, while the rate work runs about
                    // 100 ms later through Invoke on the dispatcher captured here. A non-blank id
                    // goes through CalculateRete. A blank id clears the rate mode, the public
                    // rate, the stored tax, diff and fixed rates, and FARE_RATE.
                    var currentDispatcher = Dispatcher.CurrentDispatcher;
                    Task.Delay(100).ContinueWith(x => currentDispatcher.Invoke(() => 
                    {
                        if(!string.IsNullOrWhiteSpace(value))
                        {
                            CalculateRete(value);
                        }
                        else
                        {
                            RateMode = string.Empty;
                            PublicLendRate = string.Empty;
                            _IfHasTax = string.Empty;
                            _DiffRate = string.Empty;
                            _FixedRate = string.Empty;
                            FARE_RATE = string.Empty;
                        }
                    }));
                    _Company = value;
                    OnPropertyChanged(@"CompanyID");
                }
            }

        }
        String _PublicLendRate;

        /// <summary>
        /// 公募费率
        /// </summary>
        public string PublicLendRate
        {
            get { return _PublicLendRate; }
            set
            {
                if(_PublicLendRate != value)
                {
                    // A non-blank public rate recomputes FARE_RATE about 100 ms later, on the
                    // captured dispatcher, and only when RateMode is "4". A blank value clears
                    // FARE_RATE immediately in any mode.
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        var currentDispatcher = Dispatcher.CurrentDispatcher;
                        Task.Delay(100).ContinueWith(x => currentDispatcher.Invoke(() =>
                        {
                            if (RateMode == "4")
                            {
                                // Mode 4 takes the public rate, adds the lender's stored _DiffRate
                                // and 0.6, and multiplies the sum by 1.06 when _IfHasTax is "1".
                                // Example: public rate 2.0 with diff 0.5 gives
                                // KeepTwoDecimals(3.1) untaxed and KeepTwoDecimals(3.286) taxed. A
                                // tax flag other than "0" or "1" leaves FARE_RATE unchanged.
                                if (_IfHasTax == "0")
                                {
                                    FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals(decimal.Parse(value) + decimal.Parse(_DiffRate) + decimal.Parse(0.6.ToString()));
                                }
                                else if (_IfHasTax == "1")
                                {
                                    FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals((decimal.Parse(value) + decimal.Parse(_DiffRate) + decimal.Parse(0.6.ToString())) * decimal.Parse(1.06.ToString()));
                                }
                            }
                        }));
                    }
                    else
                    {
                        FARE_RATE = string.Empty;
                    }
                    _PublicLendRate = value;
                    OnPropertyChanged(@"PublicLendRate");
                }
            }
        }
        /// <summary>
        /// 根据输入的账户号获取对于的费率模式，公募费率，无风险费率是否含税，费率差（只针对按比例下的出借公司）
        /// </summary>
        /// <param name="companyID"></param>
        private void CalculateRete(string companyID)
        {
            // A company id that is not in the list changes nothing. Only a matching lender sets
            // RateMode and then, depending on its mode, FARE_RATE or the stored rate parts.
            if (CompanyList != null)
            {
                if (CompanyList.FirstOrDefault(a => a.CompanyID == companyID) != null)
                {
                    AgreeMarginDirectTradingPartersViewModel mod = CompanyList.First(a => a.CompanyID == companyID);
                    RateMode = mod.RateMode;
                    // Modes "1" and "3" take the lender's FixedRate as FARE_RATE and clear the
                    // public rate, since neither mode uses one.
                    if (mod.RateMode == "1" || mod.RateMode == "3")
                    {
                        PublicLendRate = string.Empty;
                        FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals(decimal.Parse(mod.FixedRate));
                        return;
                    }
                    else if (mod.RateMode == "2")
                    {
                        // Mode "2" starts from a base rate chosen by term and adds the lender's
                        // DiffRate. The tiers are 4 for 2–3 days, 3.9 for 4–7, 3.8 for 8–14, 3.7
                        // for 15–28 and 3.5 for 29–182. A term outside 2–182 matches no tier, so
                        // FARE_RATE keeps its previous value.
                        if (mod.IfHasTax == "0")
                        {
                            if (2 <= SL_DAYS && SL_DAYS <= 3)
                            {
                                FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals(4 + decimal.Parse(mod.DiffRate));
                                return;
                            }
                            else if (3 < SL_DAYS && SL_DAYS <= 7)
                            {
                                // Example: SL_DAYS 5 with DiffRate 0.5 lands in the 4–7 day tier
                                // and gives KeepTwoDecimals(3.9 + 0.5), that is
                                // KeepTwoDecimals(4.4).
                                FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals(decimal.Parse(3.9.ToString()) + decimal.Parse(mod.DiffRate));
                                return;
                            }
                            else if (7 < SL_DAYS && SL_DAYS <= 14)
                            {
                                FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals(decimal.Parse(3.8.ToString()) + decimal.Parse(mod.DiffRate));
                                return;
                            }
                            else if (14 < SL_DAYS && SL_DAYS <= 28)
                            {
                                FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals(decimal.Parse(3.7.ToString()) + decimal.Parse(mod.DiffRate));
                                return;
                            }
                            else if (28 < SL_DAYS && SL_DAYS <= 182)
                            {
                                FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals(decimal.Parse(3.5.ToString()) + decimal.Parse(mod.DiffRate));
                                return;
                            }
                        }
                        else
                        {
                            // Any tax flag other than "0" takes this taxed path, which multiplies
                            // the same sum by 1.06. The 5-day example becomes (3.9 + 0.5) × 1.06 =
                            // 4.664 before KeepTwoDecimals.
                            if (2 <= SL_DAYS && SL_DAYS <= 3)
                            {
                                FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals((decimal.Parse(4.ToString()) + decimal.Parse(mod.DiffRate)) * decimal.Parse(1.06.ToString()));
                                return;
                            }
                            else if (3 < SL_DAYS && SL_DAYS <= 7)
                            {
                                FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals((decimal.Parse(3.9.ToString()) + decimal.Parse(mod.DiffRate)) * decimal.Parse(1.06.ToString()));
                                return;
                            }
                            else if (7 < SL_DAYS && SL_DAYS <= 14)
                            {
                                FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals((decimal.Parse(3.8.ToString()) + decimal.Parse(mod.DiffRate)) * decimal.Parse(1.06.ToString()));
                                return;
                            }
                            else if (14 < SL_DAYS && SL_DAYS <= 28)
                            {
                                FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals((decimal.Parse(3.7.ToString()) + decimal.Parse(mod.DiffRate)) * decimal.Parse(1.06.ToString()));
                                return;
                            }
                            else if (28 < SL_DAYS && SL_DAYS <= 182)
                            {
                                FARE_RATE = SecuritiesLendingHelper.KeepTwoDecimals((decimal.Parse(3.5.ToString()) + decimal.Parse(mod.DiffRate)) * decimal.Parse(1.06.ToString()));
                                return;
                            }
                        }

                    }
                    else
                    {
                        // The remaining modes, "4" among them, cannot produce a rate yet. The
                        // lender's tax flag, diff rate and fixed rate are kept for the
                        // PublicLendRate setter, and FARE_RATE stays empty until a public rate is
                        // typed.
                        PublicLendRate = string.Empty;
                        _IfHasTax = mod.IfHasTax;
                        _DiffRate = mod.DiffRate;
                        _FixedRate = mod.FixedRate;
                        FARE_RATE = string.Empty;
                        return;
                    }
                }
            }
            else
            {
                // With no list at all, the rate mode and the stored rate parts are cleared, but
                // FARE_RATE keeps whatever it held.
                RateMode = string.Empty;
                PublicLendRate = string.Empty;
                _IfHasTax = string.Empty;
                _DiffRate = string.Empty;
                _FixedRate = string.Empty;
            }            
        }

        /// <summary>
        /// 是否含税
        /// </summary>
        public string _IfHasTax { get; set; } = string.Empty;
        /// <summary>
        /// 费率差
        /// </summary>
        public string _DiffRate { get; set;} = string.Empty;        
        /// <summary>
        /// 固定费率
        /// </summary>
        public string _FixedRate { get; set; } = string.Empty;

        /// <summary>
        /// 费率模式
        /// </summary>
        string _RateMode = string.Empty;
        /// <summary>
        /// Lender rate mode copied in by CalculateRete. The PublicLendRate setter and
        /// IsNc0003DataValid both treat "4" specially, as the mode that needs a public lending
        /// rate.
        /// </summary>
        public string RateMode
        {
            get { return _RateMode; }
            set
            {
                UpdateProperty(ref _RateMode, value, nameof(RateMode));
            }
        }
       
        /// <summary>
        /// 约定时间
        /// </summary>
        DateTime _App_Date = DateTime.Now;
        /// <summary>
        /// Agreed date, submitted as yyyyMMdd. Validation compares only the calendar day with
        /// today, so the time of day carried by DateTime.Now is ignored.
        /// </summary>
        public DateTime APP_DATE
        {
            get
            {
                return _App_Date;
            }
            set
            {
                if (_App_Date != value)
                {
                    _App_Date = value;
                    OnPropertyChanged(@"APP_DATE");
                }
            }
        }

        /// <summary>
        /// 约定融券费率(APP_USED_RATIO)
        /// </summary>
        string _FARE_RATE;
        public string FARE_RATE
        {
            get { return _FARE_RATE; }
            set
            {
                if (_FARE_RATE != value)
                {
                    _FARE_RATE = value;
                    OnPropertyChanged(@"FARE_RATE");

                    // Every change of FARE_RATE copies the same text into SUB_FARE_RATIO. The
                    // early-return rate therefore follows the lending rate until the user edits it
                    // separately, and clearing FARE_RATE clears it as well.
                    SUB_FARE_RATIO = FARE_RATE;
                }
            }
        }
        /// <summary>
        /// 约定委托查询时间
        /// </summary>
        DateTime _AppDate = DateTime.Now;
        /// <summary>
        /// Day filter for the application list. RefreshEntrustData sends it as yyyyMMdd, or sends
        /// an empty date instead when IsQueryAll is set.
        /// </summary>
        public DateTime QueryAppDate
        {
            get
            {
                return _AppDate;
            }
            set
            {
                if (_AppDate != value)
                {
                    _AppDate = value;
                    OnPropertyChanged(@"QueryAppDate");
                }
            }
        }


        /// <summary>
        /// 仅允许输入数字
        /// </summary>
        public void IsAllowedInput(object sender, TextCompositionEventArgs e)
        {
            // e.Handled is set when the typed text contains any character other than a digit, '.'
            // or '-', so letters and other symbols are refused while signs and dots pass.
            Regex regex = new Regex("[^0-9.-]+");
            e.Handled = regex.IsMatch(e.Text);
            TextBox ts = e.OriginalSource as TextBox;
            // MaxLength is tuned from the box's current text. Text with no dot is capped at 10
            // characters. Text ending in a dot gets a limit of its length plus 2, so "12." (3
            // characters) caps at 5, which leaves room for two decimals. Text with a dot earlier
            // keeps its last limit.
            if (ts != null && !string.IsNullOrWhiteSpace(ts.Text))
            {
                if (ts.Text.Substring(ts.Text.Length - 1) != ".")
                {
                    if (!ts.Text.Contains("."))
                    {
                        ts.MaxLength = 10;
                    }
                }
                else
                {
                    ts.MaxLength = ts.Text.Length + 2;
                }
            }
        }
        

        /// <summary>
        /// 违约金比例
        /// </summary>
        string _FINE_RATIO = "0";
        /// <summary>
        /// Penalty ratio text, starting at "0". It is shown as a percentage at confirmation,
        /// submitted as 0 when it is not a number, and not reset by ResetEditData.
        /// </summary>
        public string FINE_RATIO
        {
            get { return _FINE_RATIO; }
            set
            {
                if (_FINE_RATIO != value)
                {
                    _FINE_RATIO = value;
                    OnPropertyChanged(@"FINE_RATIO");
                }
            }
        }
        /// <summary>
        /// Early-return rate text behind SUB_FARE_RATIO. Each FARE_RATE change overwrites it.
        /// </summary>
        string _SUB_RARE_RATIO;
        /// <summary>
        /// 提前归还费率
        /// </summary>
        public string SUB_FARE_RATIO
        {
            get { return _SUB_RARE_RATIO; }
            set
            {
                if (_SUB_RARE_RATIO != value)
                {
                    _SUB_RARE_RATIO = value;
                    OnPropertyChanged(@"SUB_FARE_RATIO");
                }
            }
        }
        /// <summary>
        /// Quantity as typed. Validation requires a value that passes IsIntergerNonZero and clears
        /// the field when the value fails.
        /// </summary>
        string _ORDER_QTY = string.Empty;
        public string ORDER_QTY
        {
            get
            {
                return _ORDER_QTY;
            }
            set
            {
                if (_ORDER_QTY != value)
                {
                    _ORDER_QTY = value;
                    OnPropertyChanged(@"ORDER_QTY");
                }
            }
        }
        /// <summary>
        /// Lending term in days. It starts at 2, which is also the value ResetEditData restores.
        /// </summary>
        int _SL_DAYS = 2;
        public int SL_DAYS
        {
            get
            {
                return _SL_DAYS;
            }
            set
            {
                if (_SL_DAYS != value)
                {
                    _SL_DAYS = value;
                    // ForwordDays is kept equal to the term. A selected lender also has its rate
                    // recalculated straight away, so in mode "2" a new term picks the matching
                    // tier.
                    ForwordDays = SL_DAYS;
                    if (!string.IsNullOrWhiteSpace(CompanyID))
                    {
                        CalculateRete(CompanyID);
                    }
                    OnPropertyChanged(@"SL_DAYS");
                }
            }
        }

        /// <summary>
        /// 可撤
        /// </summary>
        public static string _OrderCancelableText
        {
            // These are resource keys, not display text. CheckedEntrustOrderText holds one of
            // them, and RefreshEntrustData sends request type "C" whenever it holds anything other
            // than the all key and "A" otherwise.
            get { return "Res_Cancel_KeChe"; }
        }
        /// <summary>
        /// 全部
        /// </summary>
        public static string _OrderAllText
        {
            get { return "Res_All"; }
        }
        string _CheckedEntrustOrderText = _OrderAllText;
        public string CheckedEntrustOrderText
        {
            get
            {
                return _CheckedEntrustOrderText;
            }
            set
            {
                if (_CheckedEntrustOrderText != value)
                {
                    // An empty selection is ignored, so the filter always keeps a key.
                    if (string.IsNullOrEmpty(value))
                        return;

                    _CheckedEntrustOrderText = value;
                    OnPropertyChanged(@"CheckedEntrustOrderText");
                    // The refresh runs after roughly 100 ms and is queued with BeginInvoke on the
                    // dispatcher captured here, so RefreshCommand executes on that thread rather
                    // than on the task continuation.
                    var currentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
                    Task.Delay(100).ContinueWith(x =>
                    {
                        currentDispatcher.BeginInvoke(new Action(() => RefreshCommand.Execute(null)));
                    });
                }
            }
        }
        /// <summary>
        /// Set only in the constructor, to a credit-account info view model. Its filtered
        /// LoginedAccountsView and its AccountChanged event drive most of this screen.
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get
            {
                return _AccountComprehensiveInfo;
            }
            private set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged(@"AccountComprehensiveInfo");
                }
            }
        }

        Dictionary<string, string> _DicTradeTypeList = ETradeType.FilterETradeTypeDic(true, new string[] { "0", "1" });

        public Dictionary<string, string> DicTradeTypeList
        {
            get
            {
                return _DicTradeTypeList;
            }
            set
            {
                if (_DicTradeTypeList != value)
                {
                    _DicTradeTypeList = value;
                    OnPropertyChanged(@"DicTradeTypeList");
                }
            }
        }

        Dictionary<string, string> _Busi_Code_List = EBusiCodeType.FilterContractTypeDic(false, new string[] { "111B" });
        public Dictionary<string, string> Busi_Code_List
        {
            get
            {
                return _Busi_Code_List;
            }
            set
            {
                if (_Busi_Code_List != value)
                {
                    _Busi_Code_List = value;
                    OnPropertyChanged(@"Busi_Code_List");
                }
            }
        }
        /// <summary>
        /// Agreement mode, defaulting to "111B" and reset to it. That same code turns on the 3–182
        /// day term check in IsNc0003DataValid.
        /// </summary>
        string _BUSI_CODE = "111B";

        public string BUSI_CODE
        {
            get
            {
                return _BUSI_CODE;
            }
            set
            {
                if (_BUSI_CODE != value)
                {
                    _BUSI_CODE = value;
                    OnPropertyChanged(@"BUSI_CODE");
                }
            }
        }
        /// <summary>
        /// Sent as the order type filter whenever the application list is queried.
        /// </summary>
        string _SelectTradeType;
        public string SelectTradeType
        {
            get
            {
                return _SelectTradeType;
            }
            set
            {
                if (_SelectTradeType != value)
                {
                    _SelectTradeType = value;

                    // Changes made before OnFirstLoad only store the value. From then on, each
                    // change reloads the list.
                    if (_IsFirstLoad)
                        RefreshCommand.Execute(null);

                    OnPropertyChanged(@"SelectTradeType");
                }
            }
        }
        /// <summary>
        /// Holds the symbol being applied for. Its SymbolChanged event empties and may reload the
        /// lender list, and submission splits its text into code and exchange.
        /// </summary>
        OrderViewModel _order;
        public OrderViewModel Order
        {
            get
            {
                return _order;
            }
            private set
            {
                if (_order != value)
                {
                    _order = value;
                    OnPropertyChanged(@"Order");
                }
            }

        }


        /// <summary>
        /// Grid view over ContractVoucherEntrustRspDataSource. It is created in the constructor
        /// with ViewLock and shared with SelectionManager.
        /// </summary>
        SyncNeedListCollecitonView collectionEntrustView;
        public SyncNeedListCollecitonView CollctionEntrustView
        {
            get { return collectionEntrustView; }
            set
            {
                if (collectionEntrustView != value)
                {
                    collectionEntrustView = value;
                    OnPropertyChanged(@"CollctionEntrustView");
                }
            }
        }
        public object ViewLock { get; private set; } = new object();
        
        public ItemsSelectionManager SelectionManager { get; set; }
        

        /// <summary>
        /// Lock for the logged-in accounts view. It is the view's own SyncObject when the view is a
        /// SyncNeedListCollecitonView, or a private object otherwise. The constructor's filter
        /// setup and AccountLoginChanged both take it.
        /// </summary>
        object _SyncLoginAcctObject = new object();

        /// <summary>
        /// Provides the lock that RefreshEntrustData holds while it clears and refills the
        /// application rows.
        /// </summary>
        private CollectionSynchronization ColSync { get; set; } = new CollectionSynchronization();

        public AgreeMarginTargetSourceApplyViewModel()
        {
            Order = new OrderViewModel();
            Order.SymbolChanged += Order_SymbolChanged;

            AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();

            // The filter is installed under the view's sync lock, so it does not run while another
            // thread changes the account list.
            _SyncLoginAcctObject = (AccountComprehensiveInfo.LoginedAccountsView as SyncNeedListCollecitonView)?.SyncObject ?? new object();
            lock (_SyncLoginAcctObject)
            {
                // DeferRefresh batches the change, so the view refreshes once when the using block
                // ends. The filter keeps only credit accounts for which SecuritiesLendingHelper
                // finds fund account info, and it drops items that are not accounts.
                using (AccountComprehensiveInfo.LoginedAccountsView.DeferRefresh())
                {
                    AccountComprehensiveInfo.LoginedAccountsView.Filter += item =>
                    {
                        var acct = item as ModelAccount;
                        if (acct == null)
                        {
                            return false;
                        }

                        return CATSBizBase.IsCreditAcct(acct.AcctType) && SecuritiesLendingHelper.GetFundAcctInfo(acct.AcctType, acct.Account) != null;
                    };
                }
                // Makes the first filtered account, if there is one, the current account.
                AccountComprehensiveInfo.LoginedAccountsView.MoveCurrentToPosition(0);
            }

            // Static event: when credit accounts become available, the filter is run again so they
            // show up in the account list.
            SecuritiesLendingHelper.CreditAcctAvaliabled += AccountLoginChanged;

            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;

            // The rows, the view and SelectionManager all share ViewLock, which keeps selection
            // work and view updates on the same lock.
            CollctionEntrustView = SyncNeedListCollecitonView.SafeCreateView(_ContractVoucherEntrustRspDataSource, ViewLock);

            SelectionManager = new ItemsSelectionManager(CollctionEntrustView, ViewLock); SelectionManager.EditCommand.Execute("0");
        }

        /// <summary>
        /// 用于两融账户上线 在界面加载时可进行刷新，显示账户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AccountLoginChanged(object sender, EventArgs e)
        {
            lock (_SyncLoginAcctObject)
            {
                AccountComprehensiveInfo.LoginedAccountsView.Refresh();
            }
        }

        private void Order_SymbolChanged(object sender, EventArgs e)
        {
            // Lenders depend on the symbol, so the list is always emptied first. It is reloaded
            // only when an account is selected, that account holds direct-lending qualification,
            // and the new symbol is not blank.
            CompanyList.Clear();
            if (AccountComprehensiveInfo.CurrentAccount !=null && IsHasOrientationRoot)
            {
                if (!string.IsNullOrWhiteSpace( Order?.Symbol))
                {
                    RequestNC0013Data(AccountComprehensiveInfo.CurrentAccount);
                }
            }            
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            //清空已选约券券商
            ResetEditData();
            // Switching accounts clears the form and the lender list. The direct-lending flag
            // stays off until QueryAgreeMarginQualification answers for the new account.
            IsHasOrientationRoot = false;

            //重置
            CompanyList.Clear();
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                // The asset entry is found by matching the current account against the mainland
                // credit assets. FirstOrDefault leaves it null when nothing matches.
                var accts = CATSAssetAdapter.Singleton.SubMainlandCreditAssets();
                AccountCreditAsset = accts.FirstOrDefault(p => p.EqualsAcct(AccountComprehensiveInfo.CurrentAccount));

                //信用账户(融资融券账户、两融账户)查询定向出借资格和自动展期权限
                QueryAgreeMarginQualification(AccountComprehensiveInfo.CurrentAccount);
            }
            else
            {
                AccountCreditAsset = new AccountCreditAssetViewModel();
            }
        }

        bool _IsFirstLoad = false;
        protected override void OnFirstLoad(object param)
        {
            // The flag is set before the account check, so SelectTradeType changes start
            // refreshing even when no account is selected yet.
            _IsFirstLoad = true;

            if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
                return;

            // With an account already selected, the asset lookup and the qualification query from
            // account change are repeated here, since no account change may have fired before the
            // screen loaded.
            var accts = CATSAssetAdapter.Singleton.SubMainlandCreditAssets();
            AccountCreditAsset = accts.FirstOrDefault(p => p.EqualsAcct(AccountComprehensiveInfo.CurrentAccount));

            //信用账户(融资融券账户、两融账户)查询自动展期权限
            QueryAgreeMarginQualification(AccountComprehensiveInfo.CurrentAccount);
            
        }


        /// <summary>
        /// Static lock, so appends to the lender list are serialised across every instance of this
        /// view model.
        /// </summary>
        private static readonly Object Nc0013Lock = new Object();
        /// <summary>
        /// True when idle and false while the lender query is outstanding; it starts as true.
        /// </summary>
        bool isNc0013Querying = true;
        public bool IsNc0013Querying
        {
            get { return isNc0013Querying; }
            set
            {
                if (isNc0013Querying != value)
                {
                    isNc0013Querying = value;
                    OnPropertyChanged("IsNc0013Querying");
                }
            }
        }
        /// <summary>
        /// 定向出借公司查询
        /// </summary>
        public async void RequestNC0013Data(ModelAccount Accountmod)
        {
            IsNc0013Querying = false;

            var ret = await CATSAwaitAdapter.QueryAgreeMarginDirectTradingParters(Accountmod?.AcctType, Accountmod?.Account, Order?.Symbol);

            IsNc0013Querying = true;
            if (ret != null && ret.nRetCode == 0)
            {
                // Results are appended without clearing, which relies on callers having emptied
                // CompanyList. The application list is refreshed after any successful reply, even
                // one with no lenders.
                lock (Nc0013Lock)
                {
                    if (ret.retVal != null && ret.retVal.Count > 0)
                    {
                        ret.retVal.ForEach(p => CompanyList.Add(p));
                    }

                    RefreshCommand.Execute(null);
                }

            }
            else
            {
                // A failed query also drops the direct-lending flag, so later symbol changes stop
                // querying until the account is qualified again. The failure is logged and shown
                // to the user.
                IsHasOrientationRoot = false;
                WHelper.AppendEventLog(LogLevel.Error, $@"NewZZSvc_NC0013 message query error : {ret?.nRetCode}-{ret?.sErrorMsg}");
                MessageBoxUtils.WPFMessageBox.Show($@"客户定向出借公司查询失败:[{ret?.nRetCode}]{ret?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind", null));
            }



            // Asks WPF to re-evaluate CanExecute, so commands that read the querying flags update
            // their enabled state.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        /// <summary>
        /// True while the list query is outstanding. RefreshCommand is disabled for that time,
        /// which prevents overlapping reloads.
        /// </summary>
        bool isQuerying = false;
        public bool IsQuerying
        {
            get
            {
                return isQuerying;
            }
            set
            {
                if (isQuerying != value)
                {
                    isQuerying = value;
                    OnPropertyChanged(@"IsQuerying");
                }
            }
        }
        private async void RefreshEntrustData()
        {
            // Most query fields are sent empty, the position starts at "0" and the query type is
            // "A". The request type follows the order filter, and the date is QueryAppDate unless
            // IsQueryAll is set.
            string account = AccountComprehensiveInfo?.CurrentAccount?.Account;
            string acctType = AccountComprehensiveInfo?.CurrentAccount?.AcctType;
            string oper_wayno = "";
            string fundaccount = "";
            string clientid = "";
            string querytype = "A";
            string symbol = "";
            string position_str = "0";
            string requesttype = _CheckedEntrustOrderText != _OrderAllText ? "C" : "A";
            string reqnum = "";
            string busincodestr = "1";
            string reserve = "";
            string orderno = "";
            string sessionno = "";
            string begin = "";
            string sendonly = "";
            string busi_code = "";
            string OrderType = SelectTradeType;
            string Market = "";
            string booknum_s = "";
            string app_date = IsQueryAll ? "" : QueryAppDate.ToString("yyyyMMdd");
            string app_date_st = "";

            IsQuerying = true;
            var ret = await CATSAwaitAdapter.QueryCreditAgreeMarginApplyOrderNew(acctType, account, oper_wayno, fundaccount, clientid, querytype, sendonly, busi_code, symbol, position_str, requesttype, reqnum, busincodestr, reserve, orderno, sessionno, begin, OrderType, Market, booknum_s, app_date, app_date_st);
            IsQuerying = false;

            if (ret != null && ret.nRetCode == 0)
            {
                // On success the rows are cleared and refilled under the ColSync lock. On a failed
                // query the old rows stay on screen, and the error is logged and shown.
                lock (ColSync.GetCollectionSyncLock())
                {
                    ContractVoucherEntrustRspDataSource.Clear();
                    var dataSource = ret.retVal;
                    if (dataSource != null && dataSource.Count > 0)
                    {

                        dataSource.ForEach((a) =>
                        {
                            // CurrTime is read as a number laid out as hour, minute, second and
                            // three more digits. For example, "93015000" gives 93015000 / 10000000
                            // = 9, then 3015000 / 100000 = 30, then 15000 / 1000 = 15, so the text
                            // is "AppDate 09:30:15".
                            a.CurrTimeFormat = $@"{a.AppDate} {(int.Parse(a.CurrTime.TrimEnd()) / 10000000).ToString("00")}:{((int.Parse(a.CurrTime.TrimEnd()) % 10000000) / 100000).ToString("00")}:{((int.Parse(a.CurrTime.TrimEnd()) % 100000) / 1000).ToString("00")}";
                        });
                        dataSource.ForEach(p => ContractVoucherEntrustRspDataSource.Add(p));
                    }
                }
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Error, $@"NewZZSvc_NC0008 message query error :{ret?.nRetCode}-{ret?.sErrorMsg}");
                MessageBoxUtils.WPFMessageBox.Show($@"目标券源合约查询失败:[{ret?.nRetCode}]{ret?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind", null));
            }



            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        /// <summary>
        /// True when idle and false while an application is being submitted. AgreeApplyCommand can
        /// run only while it is true, so a second submit cannot start during the first.
        /// </summary>
        bool isnc0003Querying = true;
        public bool Isnc0003Querying
        {
            get { return isnc0003Querying; }
            set
            {
                if (isnc0003Querying != value)
                {
                    isnc0003Querying = value;
                    OnPropertyChanged("Isnc0003Querying");
                }
            }
        }
        private async void RequestNC0003Data()
        {
            // The user confirms a summary before anything is converted or sent; cancelling sends
            // nothing.
            if (!ComfirmRequestNC0003())
                return;

            string symbol = string.Empty;
            string market = string.Empty;
            int order_qty = 0;
            // Quantity falls back to 0 when it is blank or fails IsIntergerNonZero.
            // IsNc0003DataValid has already required a valid quantity before this point.
            if (!string.IsNullOrWhiteSpace(ORDER_QTY) && SecuritiesLendingHelper.IsIntergerNonZero(ORDER_QTY))
            {
                order_qty = int.Parse(ORDER_QTY);
            }
            int sl_days = SL_DAYS;

            // The symbol is split into code and exchange. Exchange "SZ" maps to market "0", and
            // every other exchange maps to "1".
            symbol = WHelper.RipExchange(Order.Symbol);
            market = WHelper.ExtractExchange(Order.Symbol) == "SZ" ? "0" : "1";

            // sl_rate is always sent as 0. The lending, early-return and penalty rates each fall
            // back to 0 when their text is not numeric.
            double sl_rate = 0;
            double fare_rate = 0;
            if (FARE_RATE.IsDoubleNotNaN())
            {
                fare_rate = FARE_RATE.ToDouble(0);
            }

            double sub_fare_ratio = 0;
            if (SUB_FARE_RATIO.IsDoubleNotNaN())
            {
                sub_fare_ratio = SUB_FARE_RATIO.ToDouble(0);
            }

            double fine_ratio = 0;
            if (FINE_RATIO.IsDoubleNotNaN())
            {
                fine_ratio = double.Parse(FINE_RATIO);
            }
            string AutoPostponeFlag = "";
            int PostponeDays = 0;
            // Auto-extension values are sent only when the account holds the permission and option
            // 1 was chosen. Otherwise the flag is empty and the days are 0, and ForwordDays equals
            // SL_DAYS unless changed since.
            if (IsHasAutoForwordpermit && ApplyAutoPostponeType == int.Parse("1"))
            {
                AutoPostponeFlag = ApplyAutoPostPoneMode;
                PostponeDays = ForwordDays;
            }

            Isnc0003Querying = false;

            await Task.Delay(100);
            var ret = await CATSAwaitAdapter.DoCreditAgreeMarginApply(
                AccountComprehensiveInfo?.CurrentAccount?.AcctType, 
                AccountComprehensiveInfo?.CurrentAccount?.Account, 
                market, 
                symbol,
                 order_qty, 
                 sl_days, 
                APP_DATE_TYPE,
                APP_DATE.ToString("yyyyMMdd"),
                BUSI_CODE, 
                "",
                 sl_rate, 
                 fare_rate, 
                 sub_fare_ratio, 
                 fine_ratio,
                 CompanyID, 
                 "",
                true, 
                ApplyAutoPostponeType == int.Parse("1"), 
                AutoPostponeFlag,
                 PostponeDays,
                 PublicLendRate);
            Isnc0003Querying = true;
            // Success shows the returned application number, resets the inputs and reloads the
            // list. Failure shows the code and message and keeps the inputs so they can be
            // corrected.
            if (ret != null && ret.nRetCode == 0)
            {
                MessageBoxUtils.WPFMessageBox.Show($"提交成功,委托编号为:" +  ret?.retVal?.AppNo, ResourcesHelper.GetResource("Res_Remind", null));
                ResetEditData();
                RefreshCommand.Execute(null);
            }
            else
            {
                MessageBoxUtils.WPFMessageBox.Show($@"委托失败:[{ret?.nRetCode}]{ret?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind", null));
            }

            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        private async void SyncRequestNC0006Data(System.Collections.Generic.IList<AgreeMarginEntrustViewModel> listmods)
        {
            // Cancels the given applications one at a time inside a single background task,
            // awaiting each before the next, so the counters and the StringBuilder are only
            // touched in sequence. A wait window covers the work and closes before a summary of
            // failure and success counts, with each failure's message on its own line. Null or
            // empty input does nothing, not even a refresh.
            if (listmods != null && listmods.Count > 0)
            {
                var sb = new StringBuilder();
                var failcount = 0;
                var successcount = 0;
                var waitWindow = SecuritiesLendingHelper.ShowWaitWindow();

                await Task.Run(async () =>
                {
                    foreach (var mod in listmods)
                    {
                        var tup = await RequestNC0006Data(mod);
                        if (tup.Item1 != 0)
                        {
                            failcount++;
                            sb.Append(tup.Item2);
                            sb.Append("\r\n");
                        }
                        else
                        {
                            successcount++;
                        }
                    }
                });

                waitWindow.Close();

                MessageBoxUtils.WPFMessageBox.Show($@"委托撤单结果: " +
                    $@"[失败= {failcount} 条]," +
                    $@"[成功= {successcount} 条]."
                    + $"\r\n\r\n" +
                    $@"{(failcount > 0 ? "失败结果如下:\r\n\r\n" + sb.ToString() : string.Empty)}", ResourcesHelper.GetResource("Res_Remind", null));

                RefreshCommand.Execute(null);
            }
        }
        private async Task<Tuple<int, string>> RequestNC0006Data(AgreeMarginEntrustViewModel mod)
        {
            // Turns one cancel call into a (code, message) pair. No reply gives (-1, fixed text),
            // success gives (0, success text), and any other reply gives the server's code and
            // error message, which is also logged. The caller counts only code 0 as success.
            string acctType = AccountComprehensiveInfo?.CurrentAccount?.AcctType;
            string account = AccountComprehensiveInfo?.CurrentAccount?.Account;
            string app_no = mod.AppNo;
            var ret = await CATSAwaitAdapter.DoAgreeMarginCancelApplyOrder(acctType, account, app_no);
            if (ret == null)
            {
                return new Tuple<int, string>(-1, @"委托撤单失败");
            }

            if (ret.nRetCode == 0)
            {
                return new Tuple<int, string>(0, $@"委托撤单成功");
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Error, $@"NewZZSvc_NC0006 message query error : {ret?.sErrorMsg}");
                return new Tuple<int, string>(ret.nRetCode, ret.sErrorMsg);
            }
        }

        private bool IsNc0003DataValid()
        {
            // Checks run in a fixed order and stop at the first failure, each showing its own
            // message. The order is: symbol, quantity present, quantity passing IsIntergerNonZero,
            // date, lender, public rate in mode "4", lending rate present, numeric and positive,
            // and term range for "111B".
            if (string.IsNullOrWhiteSpace(Order.Symbol))
            {
                MessageBoxUtils.WPFMessageBox.Show("请输入证券代码", ResourcesHelper.GetResource("Res_Remind", null));
                return false;
            }
            else if (string.IsNullOrWhiteSpace(ORDER_QTY))
            {
                MessageBoxUtils.WPFMessageBox.Show("申报数量不能为空", ResourcesHelper.GetResource("Res_Remind", null));
                return false;
            }
            else if (!string.IsNullOrWhiteSpace(ORDER_QTY) && !SecuritiesLendingHelper.IsIntergerNonZero(ORDER_QTY))
            {
                MessageBoxUtils.WPFMessageBox.Show("申报数量必须为100的正整数倍", ResourcesHelper.GetResource("Res_Remind", null));
                // An invalid quantity is also cleared, so the user has to retype it.
                ORDER_QTY = string.Empty;
                return false;
            }
            else if ((DateTime.ParseExact(APP_DATE.ToString("yyyyMMdd"), "yyyyMMdd", CultureInfo.CurrentCulture) - DateTime.ParseExact(DateTime.Now.ToString("yyyyMMdd"), "yyyyMMdd", CultureInfo.CurrentCulture)).Days < 0)
            {
                // Both dates are cut to yyyyMMdd before subtracting, so only whole days count.
                // Today gives 0 and passes; yesterday gives -1 and fails.
                MessageBoxUtils.WPFMessageBox.Show("约定日期必须大于等于当前日期", ResourcesHelper.GetResource("Res_Remind", null));
                return false;
            }
            else if (string.IsNullOrWhiteSpace(CompanyID))
            {
                MessageBoxUtils.WPFMessageBox.Show("券源不能为空", ResourcesHelper.GetResource("Res_Remind", null));
                return false;
            }
            //公募费率必输性校验【添加该判断，因料账户费率为数值类型，且不为空】
            else if (RateMode == "4" && string.IsNullOrWhiteSpace(PublicLendRate))
            {
                MessageBoxUtils.WPFMessageBox.Show("公募出借费率不能为空", ResourcesHelper.GetResource("Res_Remind", null));
                return false;
            }
            //融券费率必输性校验【添加该判断，因料账户费率为数值类型，且不为空】
            else if (string.IsNullOrWhiteSpace(FARE_RATE))
            {
                MessageBoxUtils.WPFMessageBox.Show("约定融券费率不能为空", ResourcesHelper.GetResource("Res_Remind", null));
                return false;
            }
            //融券费率必输性校验【添加该判断，确保用户输入的融券费率能转为数值类型】
            else if (!FARE_RATE.IsDouble())
            {
                MessageBoxUtils.WPFMessageBox.Show("约定融券费率必须为数值", ResourcesHelper.GetResource("Res_Remind", null));
                return false;
            }
            //融券费率必输性校验【添加该判断，配合用户输入的融券费率转为数值类型后，再来判断融券费率大于0】
            else if (decimal.Parse(FARE_RATE) <= 0)
            {
                // decimal.Parse here depends on the IsDouble check just above having passed.
                MessageBoxUtils.WPFMessageBox.Show("约定融券费率必须大于0", ResourcesHelper.GetResource("Res_Remind", null));
                return false;
            }
            else if(BUSI_CODE == "111B")
            {
                // For "111B", a term of 2 or 183 days fails, while 3 and 182 pass. Other business
                // codes skip the range check.
                if (SL_DAYS < 3 || SL_DAYS > 182)
                {
                    MessageBoxUtils.WPFMessageBox.Show("约定模式为预约，融券期限必须大于等于3，小于等于182", ResourcesHelper.GetResource("Res_Remind", null));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 目标券源申请确认
        /// </summary>
        /// <returns></returns>
        private bool ComfirmRequestNC0003()
        {
            // Lists every value that will be submitted, one per line, with the three rates shown
            // as percentages. Auto-extension lines appear only when the account holds that
            // permission, and only an OK answer returns true. CompanyList.First throws if
            // CompanyID is not among the loaded lenders.
            StringBuilder sb = new StringBuilder();
            sb.Append("信用账户：");
            sb.Append(AccountComprehensiveInfo.CurrentAccount.Account);
            sb.Append("\r\n");
            sb.Append("证券代码：");
            sb.Append(WHelper.RipExchange(Order.Symbol));
            sb.Append("\r\n");
            sb.Append("证券名称：");
            sb.Append(WHelper.GetCommodityName(Order.Symbol));
            sb.Append("\r\n");
            sb.Append("约定模式：");
            sb.Append(EBusiCodeType.GetText (BUSI_CODE));
            sb.Append("\r\n");
            sb.Append("日期类型：");
            sb.Append(EDateType.GetText(APP_DATE_TYPE));
            sb.Append("\r\n");
            sb.Append("融券期限：");
            sb.Append(SL_DAYS);
            sb.Append("\r\n");
            sb.Append("约定日期：");
            sb.Append(APP_DATE.ToString("yyyyMMdd"));
            sb.Append("\r\n");
            sb.Append("券源：");
            sb.Append(CompanyList.First(a => a.CompanyID == CompanyID).CompanyName);
            sb.Append("\r\n");
            sb.Append("约定融券费率：");
            sb.Append(FARE_RATE + "%");
            sb.Append("\r\n");
            sb.Append("提前归还费率：");
            sb.Append(SUB_FARE_RATIO + "%");
            sb.Append("\r\n");
            sb.Append("违约金率：");
            sb.Append(FINE_RATIO + "%");
            sb.Append("\r\n");
            if (IsHasAutoForwordpermit)
            {
                sb.Append("自动展期：");
                sb.Append(ApplyAutoPostponeType == int.Parse("1") ? ResourcesHelper.GetResource("Res_Yes", null) : ResourcesHelper.GetResource("Res_No", null));
                sb.Append("\r\n");
                if (ApplyAutoPostponeType == int.Parse("1"))
                {
                    sb.Append("展期模式：");
                    sb.Append(EAutoPostponeFlag.GetText(ApplyAutoPostPoneMode));
                    sb.Append("\r\n");

                    sb.Append("展期天数：");
                    sb.Append($"{ForwordDays} {ResourcesHelper.GetResource("Res_Day", null)}");
                    sb.Append("\r\n");
                }
            }
            if (WPFMessageBox.Show(sb.ToString(), "借入申请确认", MessageBoxButton.OKCancel) != MessageBoxResult.OK)
            {
                return false;
            }
            return true;

        }
        /// <summary>
        /// 用于导入操作提交成功后重置输入数据
        /// </summary>
        public void ResetEditData()
        {
            // Restores the form defaults. Setting SL_DAYS to 2, when the term differs, also sets
            // ForwordDays and recalculates the selected lender's rate. FARE_RATE and
            // SUB_FARE_RATIO are cleared afterwards, so that rate does not survive. CompanyID,
            // FINE_RATIO, PublicLendRate and the extension mode are left as they are.
            Order.Symbol = string.Empty;
            BUSI_CODE = "111B";
            APP_DATE_TYPE = "0";
            SL_DAYS = 2;
            APP_DATE = DateTime.Now;
            ORDER_QTY = string.Empty;
            FARE_RATE = string.Empty;
            SUB_FARE_RATIO = string.Empty;
            ApplyAutoPostponeType = int.Parse("0");
            ForwordDays = 2;
        }
        public void DoAddInstance()
        {
            // Import needs a selected account. The import view model is shown in a modal window
            // centred on the main window, so this call blocks until that window closes.
            if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
            {
                MessageBoxUtils.WPFMessageBox.Show("请选择信用账户，再做导入操作", ResourcesHelper.GetResource("Res_Remind", null));
                return;
            }
            ImportAgreeMarginTargetApplyViewModel viewmod = new ImportAgreeMarginTargetApplyViewModel();
            System.Windows.Window window = new DefaultWindow
            {
                ShowInTaskbar = false,
                ResizeMode = System.Windows.ResizeMode.NoResize,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Title = "目标券源批量导入",
                Padding = new Thickness(0, 0, 0, 0),
                Width = 800,
                Height = 495,
                Content = viewmod
            };
            // When the import view asks to close, the window is closed and the list reloaded, so
            // imported applications appear.
            viewmod.RequestClosing += (o, e) =>
            {
                window.Close();
                //导入操作提交成功后关闭，并刷新
                RefreshCommand.Execute(null);
            };
            window.ShowDialog();
        }

        public ICommand importCommand;
        public ICommand ImportCommand
        {
            get
            {
                // Created on first read and reused afterwards, as are the other commands below.
                if (importCommand == null)
                    importCommand = new RelayCommand(o =>
                    {
                        DoAddInstance();
                    });
                return importCommand;
            }
        }
        ICommand _RefreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                    _RefreshCommand = new RelayCommand(o =>
                    {
                        // Does nothing when there is no current account. While IsQuerying is true
                        // the command is disabled, so a reload cannot overlap a running one.
                        if (AccountComprehensiveInfo.CurrentAccount != null)
                        {
                            if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
                            {
                                MessageBoxUtils.WPFMessageBox.Show("请添加信用账户，再进行目标券源约券操作", ResourcesHelper.GetResource("Res_Remind", null));
                                return;
                            }

                            RefreshEntrustData();
                        }

                    }, o => !IsQuerying);
                return _RefreshCommand;
            }
        }
        ICommand _CancelEntrustOrderCommand;
        public ICommand CancelEntrustOrderCommand
        {
            get
            {
                if (_CancelEntrustOrderCommand == null)
                    _CancelEntrustOrderCommand = new RelayCommand(o =>
                    {
                        // Asks for confirmation, then cancels every row currently selected through
                        // SelectionManager. The command is enabled only while at least one row is
                        // selected.
                        if (WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AreYouSureToCancelTheOrder", null)), ResourcesHelper.GetResource("Res_Remind", null), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            var listmods = SelectionManager.GetSelectedItems<AgreeMarginEntrustViewModel>();
                            SyncRequestNC0006Data(listmods);
                        }
                    },
                    o => SelectionManager.SelectedCount > 0);
                return _CancelEntrustOrderCommand;
            }
        }


        ICommand agreeApplyCommand;
        public ICommand AgreeApplyCommand
        {
            get
            {
                if (agreeApplyCommand == null)
                    agreeApplyCommand = new RelayCommand(o =>
                    {
                        // An account must be selected and every validation rule must pass before
                        // the confirmation and submit in RequestNC0003Data. While a submit is
                        // pending, Isnc0003Querying keeps the command disabled.
                        if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
                        {
                            MessageBoxUtils.WPFMessageBox.Show("请选择信用账户，再进行目标券源约券操作", ResourcesHelper.GetResource("Res_Remind", null));
                            return;
                        }

                        if (IsNc0003DataValid())
                        {
                            RequestNC0003Data();
                        }
                    }, o => Isnc0003Querying);
                return agreeApplyCommand;
            }
        }

        ICommand resetCommand;
        public ICommand ResetCommand
        {
            get
            {
                if (resetCommand == null)
                    resetCommand = new RelayCommand(param =>
                    {
                        // Only restores the entry fields; the lender list and the application rows
                        // are left as they are.
                        ResetEditData();
                    });
                return resetCommand;
            }
        }
        /// <summary>
        /// When true, the list query sends an empty date instead of QueryAppDate.
        /// </summary>
        bool _IsQueryAll;
        /// <summary>
        /// 是否查询全部
        /// </summary>
        public bool IsQueryAll
        {
            get
            {
                return _IsQueryAll;
            }
            set
            {
                if (_IsQueryAll != value)
                {
                    _IsQueryAll = value;
                    OnPropertyChanged(@"IsQueryAll");
                }
            }
        }
        /// <summary>
        /// The row the user last picked. CheckCommand reads it to open that application's upstream
        /// details.
        /// </summary>
        AgreeMarginEntrustViewModel _SelectColltionEntrustViewItem;
        public AgreeMarginEntrustViewModel SelectCollctionEntrustViewItem
        {
            get
            {
                return _SelectColltionEntrustViewItem;
            }
            set
            {
                if (_SelectColltionEntrustViewItem != value)
                {
                    _SelectColltionEntrustViewItem = value;
                    OnPropertyChanged(@"SelectCollctionEntrustViewItem");
                }
            }
        }

        ICommand _CheckCommand;
        public ICommand CheckCommand
        {
            get
            {
                if (_CheckCommand == null)
                    _CheckCommand = new RelayCommand(p =>
                    {
                        // Opens the upstream order details for the selected row in a modal window.
                        // For accounts that WHelper.IsA5CreditAcct accepts, the row's ClientID is
                        // passed as the account; otherwise its FundAccount is passed.
                        if (SelectCollctionEntrustViewItem != null)
                        {
                            var acctType = SelectCollctionEntrustViewItem.AcctType;
                            var account = WHelper.IsA5CreditAcct(acctType) ? SelectCollctionEntrustViewItem.ClientID : SelectCollctionEntrustViewItem.FundAccount;
                            AgreeMarginTargetUpstreamOrderViewModel vm = new AgreeMarginTargetUpstreamOrderViewModel(acctType, account, SelectCollctionEntrustViewItem.AppNo);
                            var window = new DefaultWindow
                            {
                                Title = "上游转融通借入委托明细",
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Padding = new Thickness(0, 0, 0, 0),
                                Width = 600,
                                Height = 350,
                                Content = vm
                            };
                            // The detail view closes its own window through RequestClose; nothing
                            // is reloaded afterwards.
                            vm.RequestClose += (o, e) =>
                            {
                                window.Close();
                            };

                            window.ShowDialog();
                        }
                    });
                return _CheckCommand;
            }
        }
        /// <summary>
        /// Yes/no choices keyed 0 and 1 for ApplyAutoPostponeType, with labels taken from
        /// resources.
        /// </summary>
        Dictionary<int, string> _ListEAutoPostponeYesOrNoType = new Dictionary<int, string>
        {
            { 0, ResourcesHelper.GetResource("Res_No", null) },  { 1, ResourcesHelper.GetResource("Res_Yes", null) }
        };
        public Dictionary<int, string> ListEAutoPostponeYesOrNoType
        {
            get
            {
                return _ListEAutoPostponeYesOrNoType;
            }
            set
            {
                if (_ListEAutoPostponeYesOrNoType != value)
                {
                    _ListEAutoPostponeYesOrNoType = value;
                    OnPropertyChanged(@"ListEAutoPostponeYesOrNoType");
                }
            }
        }
        int _AutoPostponeYesOrNoType;
        /// <summary>
        /// 1 means auto-extension was requested. Submission and the confirmation text both compare
        /// against 1, and ResetEditData sets it back to 0.
        /// </summary>
        public int ApplyAutoPostponeType
        {
            get
            {
                return _AutoPostponeYesOrNoType;
            }
            set
            {
                if (_AutoPostponeYesOrNoType != value)
                {
                    _AutoPostponeYesOrNoType = value;
                    OnPropertyChanged(nameof(ApplyAutoPostponeType));
                }
            }

        }

        /// <summary>
        /// Starts true and is replaced by the qualification query's answer; a failed query sets it
        /// false.
        /// </summary>
        bool isHasAutoForwordpermit = true;
        /// <summary>
        /// 是否拥有自动展期权限
        /// </summary>
        public bool IsHasAutoForwordpermit
        {
            get
            {
                return isHasAutoForwordpermit;
            }
            set
            {
                if (isHasAutoForwordpermit != value)
                {
                    isHasAutoForwordpermit = value;
                    // Losing the permission forces the yes/no choice back to 0, so no extension
                    // can be sent afterwards.
                    if (!IsHasAutoForwordpermit)
                    {
                        ApplyAutoPostponeType = 0;
                    }
                    OnPropertyChanged(@"IsHasAutoForwordpermit");
                }
            }
        }

        Dictionary<string, string> _ListEAutoPostPoneMode = EAutoPostponeFlag.FilteAutoPostponeFlagDic(false, new string[] { "1", "2" });
        public Dictionary<string, string> ListEAutoPostPoneMode
        {
            get
            {
                return _ListEAutoPostPoneMode;
            }
            set
            {
                if (_ListEAutoPostPoneMode != value)
                {
                    _ListEAutoPostPoneMode = value;
                    OnPropertyChanged(nameof(ListEAutoPostPoneMode));
                }
            }

        }
        /// <summary>
        /// Extension mode sent as the flag when extension is requested. ResetEditData does not
        /// reset it.
        /// </summary>
        string _ApplyAutoPostPoneMode;
        public string ApplyAutoPostPoneMode
        {
            get
            {
                return _ApplyAutoPostPoneMode;
            }
            set
            {
                if (_ApplyAutoPostPoneMode != value)
                {
                    _ApplyAutoPostPoneMode = value;
                    OnPropertyChanged(nameof(ApplyAutoPostPoneMode));
                }
            }

        }


        /// <summary>
        /// Extension days. The value follows SL_DAYS on every term change and is reset to 2.
        /// </summary>
        int forworddays;
        public int ForwordDays
        {
            get
            {
                return forworddays;
            }
            set
            {
                if (forworddays != value)
                {
                    forworddays = value;
                    OnPropertyChanged(@"ForwordDays");
                }
            }
        }

        /// <summary>
        /// 信用账户(融资融券账户、两融账户)查询定向出借资格和自动展期权限
        /// </summary>
        /// <param name="CurrentAccount"></param>
        private async void QueryAgreeMarginQualification(ModelAccount CurrentAccount)
        {
            // A null account leaves both flags as they are.
            if (CurrentAccount == null)
            {
                return;
            }
            var ret = await CATSAwaitAdapter.QueryAgreeMarginQualification(CurrentAccount.AcctType, CurrentAccount.Account);
            if (ret != null && ret.nRetCode == 0)
            {
                // A flag counts only when the reply holds exactly "1"; any other value or a
                // missing value leaves it false.
                IsHasOrientationRoot = ret?.retVal?.DirectQualification == "1" ? true : false;
                IsHasAutoForwordpermit = ret?.retVal?.AutoExtendQualification == "1" ? true : false;

                // Direct qualification with a symbol already entered loads the lender list
                // straight away, without waiting for a symbol change.
                if (IsHasOrientationRoot)
                {
                    if (!string.IsNullOrWhiteSpace(Order?.Symbol))
                    {
                        RequestNC0013Data(AccountComprehensiveInfo.CurrentAccount);
                    }
                }
            }
            else
            {
                // A failed query clears only the extension permission. The direct-lending flag
                // keeps the false value set on account change.
                IsHasAutoForwordpermit = false;
            }
        }
    }
}
