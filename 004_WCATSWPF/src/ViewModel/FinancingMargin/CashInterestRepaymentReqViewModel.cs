/*
 * Backs a cash interest repayment screen for a credit account. UI selections for position group,
 * pay type and repay type are turned into codes on one shared CashRepaymentReq (Req), which
 * RepayCommand checks and then submits. Account changes flow both ways between Req and
 * CreditAccountComprehensiveInfo. Asset updates from the CATSAssetAdapter singleton are registered
 * at construction and removed when the view model requests closing. If one item or none is
 * selected, RepayCommand makes a single CashRepayment call whose callback runs on the UI
 * dispatcher. If several are selected, SubmitPendFee or SubmitOtherLiabilities send them in
 * batches of at most 50, one after another, while IsSubmitting keeps the command disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;
using MessageBoxUtils;
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class CashInterestRepaymentReqViewModel : CloseableViewModel
    {
        /// <summary>
        /// Filled once in the constructor from the values of _CashGroupToUIKeyDic, so its entries
        /// are resource keys, not resolved display texts.
        /// </summary>
        public IList<string> CashGroupCnList { get; private set; }

        private string _CompactId = string.Empty;
        /// <summary>
        /// Only a view-side value. It is not copied into Req.CompactId anywhere in this class.
        /// </summary>
        public string CompactId
        {
            get => _CompactId;
            set => UpdateProperty<string>(ref _CompactId, value, nameof(CompactId));
        }

        private bool? _IsEnabled;
        public bool? IsEnabled
        {
            get => _IsEnabled;
            set
            {
                if (_IsEnabled != value)
                {
                    _IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        private int? _SelectedTabItemIndex;
        public int? SelectedTabItemIndex
        {
            get => _SelectedTabItemIndex;
            set
            {
                if (_SelectedTabItemIndex != value)
                {
                    _SelectedTabItemIndex = value;
                    OnPropertyChanged("SelectedTabItemIndex");
                }
            }
        }

        private string _InterestType;
        public string InterestType
        {
            get => _InterestType;
            set
            {
                if (_InterestType != value)
                {
                    _InterestType = value;
                    OnPropertyChanged("InterestType");
                }
            }
        }

        private bool _IsCompactIdReadonly;
        public bool IsCompactIdReadonly
        {
            get => _IsCompactIdReadonly;
            set
            {
                if (_IsCompactIdReadonly != value)
                {
                    _IsCompactIdReadonly = value;
                    OnPropertyChanged("IsCompactIdReadonly");
                }
            }
        }

        private string _SelelctedCashGroupCn = string.Empty;
        /// <summary>
        /// Setting this pushes the matching group code into Req.CashgroupProp through
        /// UIKeyToCashGroup. That raises Req_PropertyChanged, which writes this property again. The
        /// inequality check stops the round trip once both sides agree.
        /// </summary>
        public string SelelctedCashGroupCn
        {
            get => _SelelctedCashGroupCn;
            set
            {
                if (_SelelctedCashGroupCn != value)
                {
                    _SelelctedCashGroupCn = value;
                    OnPropertyChanged(nameof(SelelctedCashGroupCn));
                    Req.CashgroupProp = UIKeyToCashGroup(_SelelctedCashGroupCn);
                }
            }
        }

        /// <summary>
        /// Maps group codes sent in the request ("1", "2") to resource keys. It is shared across
        /// instances and read both ways: by key in Req_PropertyChanged, and by value in
        /// UIKeyToCashGroup.
        /// </summary>
        private static Dictionary<string, string> _CashGroupToUIKeyDic = new Dictionary<string, string>()
        {
            { "1", "Res_GeneralBusinessPosition" },
            { "2", "Res_SpecialBusinessPosition" },
        };

        /// <summary>
        /// Reverse lookup by linear scan. For example, "Res_SpecialBusinessPosition" returns "2".
        /// Any text that is not a value in the map, including an empty string, returns
        /// string.Empty.
        /// </summary>
        public static string UIKeyToCashGroup(string cn)
        {
            foreach (var item in _CashGroupToUIKeyDic)
            {
                if (item.Value == cn)
                {
                    return item.Key;
                }
            }

            return string.Empty;
        }

        public IList<string> RepayTypeCnList
        {
            get;
            private set;
        }

        private string _SelelctedRepayTypeGroupCn = string.Empty;

        /// <summary>
        /// When the selection equals the literal compared below, Req.RePayTypeProp becomes "0". Any
        /// other selection clears it. RepayCommand later overwrites RePayTypeProp per tab whenever
        /// it submits a single request.
        /// </summary>
        public string SelelctedRepayTypeGroupCn
        {
            get => _SelelctedRepayTypeGroupCn;
            set
            {
                if (_SelelctedRepayTypeGroupCn != value)
                {
                    _SelelctedRepayTypeGroupCn = value;
                    OnPropertyChanged(nameof(SelelctedRepayTypeGroupCn));
                    if (_SelelctedRepayTypeGroupCn == "直接还息")
                    {
                        Req.RePayTypeProp = "0";
                    }
                    else
                    {
                        Req.RePayTypeProp = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the resource text each time it is read. Its result is both the value stored in
        /// _PayTypeToUIKeyDic and the text compared against SelectedPayType.
        /// </summary>
        public static string _PayType_Balance
        {
            get => System.ResourcesHelper.GetResource("Res_SequentialRepayment");
        }

        public static string _PayType_EachCompact
        {
            get => System.ResourcesHelper.GetResource("Res_DesignatedContractRepayment");
        }

        /// <summary>
        /// Its values are resource texts resolved once, when the instance is created.
        /// UIKeyToPayType only finds a code if SelectedPayType holds exactly one of these strings.
        /// </summary>
        private Dictionary<string, string> _PayTypeToUIKeyDic = new Dictionary<string, string>()
        {
            {"0", _PayType_Balance},
            {"1", _PayType_EachCompact},
        };

        public Dictionary<string, string> PayTypeToUIKeyDic
        {
            get => _PayTypeToUIKeyDic;
            set => UpdateProperty<Dictionary<string, string>>(ref _PayTypeToUIKeyDic, value, nameof(PayTypeToUIKeyDic));
        }

        private int _SelectPayTypeIndex;
        /// <summary>
        /// This index and SelectedPayType are separate. Changing the index does not touch
        /// Req.PayType; RepayCommand reads the index directly. Index 1 turns on the
        /// designated-contract checks, and index 0 skips them.
        /// </summary>
        public int SelectPayTypeIndex
        {
            get => _SelectPayTypeIndex;
            set
            {
                if (_SelectPayTypeIndex != value)
                {
                    _SelectPayTypeIndex = value;
                    // Raised before PropertyChanged, so listeners see the new value before
                    // bindings refresh. It is a public delegate field, so any holder can replace
                    // or invoke it.
                    SelectPayTypeIndexChanged?.Invoke(this, new EventArgs());

                    OnPropertyChanged("SelectPayTypeIndex");
                }
            }
        }

        public EventHandler SelectPayTypeIndexChanged;

        /// <summary>
        /// Same linear reverse lookup as UIKeyToCashGroup, but over this instance's map. The
        /// sequential-repayment text gives "0", the designated-contract text gives "1", and
        /// anything else gives string.Empty.
        /// </summary>
        public string UIKeyToPayType(string cn)
        {
            foreach (KeyValuePair<string, string> item in _PayTypeToUIKeyDic)
            {
                if (item.Value == cn)
                {
                    return item.Key;
                }
            }

            return string.Empty;
        }

        private List<string> _PayTypeList;
        public List<string> PayTypeList
        {
            get => _PayTypeList;
            set
            {
                if (_PayTypeList != value)
                {
                    _PayTypeList = value;
                    OnPropertyChanged(nameof(PayTypeList));
                }
            }
        }

        private string selectedPayType;
        /// <summary>
        /// The setter converts the chosen display text into Req.PayType. The constructor sets it to
        /// _PayType_Balance, so Req starts with PayType "0".
        /// </summary>
        public string SelectedPayType
        {
            get => selectedPayType;
            set
            {
                if (selectedPayType != value)
                {
                    selectedPayType = value;
                    OnPropertyChanged(nameof(SelectedPayType));
                    Req.PayType = UIKeyToPayType(SelectedPayType);
                }
            }
        }

        private double _RepaidInterest;
        public double RepaidInterest
        {
            get => _RepaidInterest;
            set
            {
                if (_RepaidInterest != value)
                {
                    _RepaidInterest = value;
                    OnPropertyChanged(nameof(RepaidInterest));
                }
            }
        }

        private double _CompactInterest;
        public double CompactInterest
        {
            get => _CompactInterest;
            set
            {
                if (_CompactInterest != value)
                {
                    _CompactInterest = value;
                    OnPropertyChanged(nameof(CompactInterest));
                }
            }
        }

        private double _RZCompactInterest;
        public double RZCompactInterest
        {
            get => _RZCompactInterest;
            set => UpdateProperty<double>(ref _RZCompactInterest, value, nameof(RZCompactInterest));
        }

        private double _TotalNeedPayBalance;
        /// <summary>
        /// Target of SetAllNeedRepayBalanceCommand. It is zeroed by UpdateBalances when the account
        /// has no credit fund and no compact id, and by Req_PropertyChanged for designated-contract
        /// repayment.
        /// </summary>
        public double TotalNeedPayBalance
        {
            get => _TotalNeedPayBalance;
            set => UpdateProperty<double>(ref _TotalNeedPayBalance, value, nameof(TotalNeedPayBalance));
        }

        public bool IsPopup { get; private set; }

        /// <summary>
        /// Created by the auto-property initializer, so it exists before the constructor body
        /// subscribes to its events. It is the one request object that single submissions send
        /// as-is.
        /// </summary>
        public CashRepaymentReq Req
        {
            get;
            private set;
        } = new CashRepaymentReq();

        /// <summary>
        /// 待还息合约
        /// </summary>
        public IList<AccountCreditCompactViewModel> SelectCompacts { get; set; } = new List<AccountCreditCompactViewModel>();

        /// <summary>
        /// 未还利息选中
        /// </summary>
        public IList<PendFeeQueryRspListViewModel> SelectPendFees { get; set; } = new List<PendFeeQueryRspListViewModel>();

        /// <summary>
        /// Declared as the base type but built as the credit variant. RepayCommand and
        /// UpdateBalances test CurrentAccountFund for AccountCreditFundViewModel to reach
        /// credit-only fields.
        /// </summary>
        public AccountComprehensiveInfoViewModel CreditAccountComprehensiveInfo
        {
            get;
            private set;
        } = new CreditAccountComprehensiveInfoViewModel();

        /// <summary>
        /// Kept in a field so that the same delegate instance given to RegisterAssetUpdate can be
        /// passed to UnRegisterAssetUpdate on closing.
        /// </summary>
        private EventHandler _AssetUpdateHandler;

        public CashInterestRepaymentReqViewModel(bool isPopup = false)
        {
            IsPopup = isPopup;
            PayTypeList = _PayTypeToUIKeyDic.Values.ToList();

            CashGroupCnList = _CashGroupToUIKeyDic.Values.ToList();

            // This runs the SelectedPayType setter, which sets Req.PayType to "0" before any
            // account is loaded.
            SelectedPayType = _PayType_Balance;

            // When the index is set here, no one can have subscribed to SelectPayTypeIndexChanged
            // yet, so only PropertyChanged fires.
            if (IsPopup)
            {
                // 如果是弹窗则默认指定合约还款
                SelectPayTypeIndex = 1;
            }

            // Subscribed before OnAccountChanged runs. Any AccountChanged raised by its
            // Req.SetAccount call therefore already reaches Req_AccountChanged.
            Req.AccountChanged += Req_AccountChanged;
            Req.PropertyChanged += Req_PropertyChanged;

            CreditAccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            OnAccountChanged();

            _AssetUpdateHandler = new EventHandler(AssetUpdateHandler);
            CATSAssetAdapter.Singleton.RegisterAssetUpdate(_AssetUpdateHandler);
            // Without this unregister, the singleton adapter would keep calling UpdateBalances on
            // a closed view model.
            RequestClosing += CashRepaymentReqViewModel_RequestClosing;
        }

        private void CashRepaymentReqViewModel_RequestClosing(object sender, EventArgs e)
        {
            CATSAssetAdapter.Singleton.UnRegisterAssetUpdate(_AssetUpdateHandler);
        }

        private void AssetUpdateHandler(object sender, EventArgs arg)
        {
            UpdateBalances();
        }

        /// <summary>
        /// Keeps the view in step with changes made directly on Req. A CashgroupProp code missing
        /// from the map clears the group selection. A RepaymentMethod change locks the compact id
        /// field. It then clears Req.CompactId for sequential repayment, or zeroes
        /// TotalNeedPayBalance otherwise.
        /// </summary>
        private void Req_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CashgroupProp")
            {
                SelelctedCashGroupCn = _CashGroupToUIKeyDic.ContainsKey(Req.CashgroupProp) ? _CashGroupToUIKeyDic[Req.CashgroupProp] : string.Empty;
            }
            else if (e.PropertyName == "RepaymentMethod")
            {
                IsCompactIdReadonly = true;
                if (SelectedPayType == _PayType_Balance)
                {
                    Req.CompactId = "";
                }
                else
                {
                    TotalNeedPayBalance = 0;
                }
            }
        }

        /// <summary>
        /// Hands Req's account to the info view model, then reads it back. If the info view model
        /// has no current account, or holds a different account or type, Req's account is cleared
        /// so the two never disagree.
        /// </summary>
        private void Req_AccountChanged(object sender, EventArgs e)
        {
            CreditAccountComprehensiveInfo.SetAccount(Req.Acct, Req.AcctType);
            if (CreditAccountComprehensiveInfo.CurrentAccount == null
                || CreditAccountComprehensiveInfo.CurrentAccount.Account != Req.Acct
                || CreditAccountComprehensiveInfo.CurrentAccount.AcctType != Req.AcctType)
            {
                Req.SetAccount(string.Empty, string.Empty);
            }
            UpdateBalances();
        }

        /// <summary>
        /// Only ever zeroes TotalNeedPayBalance, and only when Req has no compact id and the
        /// current fund is not a credit fund. In every other case the value is left as it was.
        /// </summary>
        private void UpdateBalances()
        {
            
            if (string.IsNullOrEmpty(Req.CompactId) && !(CreditAccountComprehensiveInfo.CurrentAccountFund is AccountCreditFundViewModel))
            {
                TotalNeedPayBalance = 0;
            }

        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            OnAccountChanged();
        }

        /// <summary>
        /// Copies the info view model's current account into Req. MoneyType becomes null when the
        /// account has no fund. SubmitCount is reset to 0, which also clears IsGreaterThan50 if the
        /// count was above 50.
        /// </summary>
        private void OnAccountChanged()
        {
            if (CreditAccountComprehensiveInfo.CurrentAccount != null)
            {
                Req.SetAccount(CreditAccountComprehensiveInfo.CurrentAccount.Account, CreditAccountComprehensiveInfo.CurrentAccount.AcctType);
                Req.MoneyType = CreditAccountComprehensiveInfo.CurrentAccountFund?.Currency;
            }
            else
            {
                Req.SetAccount(string.Empty, string.Empty);
                Req.MoneyType = string.Empty;
            }

            SubmitCount = 0;
        }

        /// <summary>
        /// 进度条已处理数量
        /// </summary>
        public int ComplateCount
        {
            get => _ComplateCount;
            set => UpdateProperty<int>(ref _ComplateCount, value, nameof(ComplateCount));
        }

        private int _ComplateCount = 0;

        /// <summary>
        /// 是否已提交还款申请
        /// </summary>
        public bool IsSubmitting
        {
            get => _IsSubmitting;
            set
            {
                if (_IsSubmitting != value)
                {
                    _IsSubmitting = value;
                    OnPropertyChanged(nameof(IsSubmitting));

                    // 通知命令是否可以执行
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }

        private int _submitcount;

        /// <summary>
        /// 已选择合约数量
        /// </summary>
        public int SubmitCount
        {
            get => _submitcount;
            set
            {
                if (_submitcount != value)
                {
                    _submitcount = value;
                    if (value > _reqCount)
                    {
                        IsGreaterThan50 = true;
                    }
                    else
                    {
                        IsGreaterThan50 = false;
                    }
                    OnPropertyChanged(nameof(SubmitCount));
                }
            }
        }

        private bool _IsGreaterThan50 = false;

        /// <summary>
        /// Read by both batch builders. When false, each batch amount is replaced by the
        /// user-entered Req.OccurBalance. When true, the summed item amounts are kept.
        /// </summary>
        public bool IsGreaterThan50
        {
            get => _IsGreaterThan50;
            set => UpdateProperty<bool>(ref _IsGreaterThan50, value, nameof(IsGreaterThan50));
        }

        private bool _IsSubmitting;

        private ICommand _RepayCommand;

        public ICommand RepayCommand
        {
            get
            {
                if (_RepayCommand == null)
                {
                    _RepayCommand = new RelayCommand(
                        (object param) =>
                        {
                            // In designated-contract mode something must be selected: unpaid fees
                            // on tab 0, contracts on any other tab. Sequential mode skips this
                            // check.
                            if (this.SelectPayTypeIndex == 1)
                            {
                                if (this.SelectedTabItemIndex == 0)
                                {
                                    if (this.SelectPendFees.Count == 0)
                                    {
                                        WPFMessageBox.Show("请至少选择一条" + this.InterestType + "合约进行现金还息操作", System.ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                }
                                else
                                {
                                    if (this.SelectCompacts.Count == 0)
                                    {
                                        WPFMessageBox.Show("请至少选择一条" + this.InterestType + "合约进行现金还息操作", System.ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                }
                            }
                            // Applies to A5 credit accounts in designated mode on tabs 1 and 2.
                            // The contracts must share one source, and each must match the chosen
                            // position group.
                            if (WHelper.IsA5CreditAcct(this.Req.AcctType) && this.SelectPayTypeIndex == 1 && (this.SelectedTabItemIndex == 1 || this.SelectedTabItemIndex == 2))
                            {
                                if (this.SelectCompacts.Count > 0)
                                {
                                    if (this.SelectCompacts.Count(p => p.Compact_source == "0") > 0 && this.SelectCompacts.Count(p => p.Compact_source == "1") > 0)
                                    {
                                        WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_BatchSimultaneousReturnOfRegularAndSpecialContractsIsCurrentlyNotSupported"), System.ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                    foreach (var item in this.SelectCompacts)
                                    {
                                        // Source "0" needs group "1" and source "1" needs group
                                        // "2". For example, a contract with source "1" while
                                        // Req.CashgroupProp is "1" stops the submission. An
                                        // unknown source expects an empty group.
                                        var expectedCashGroup = item.Compact_source == "0" ? "1" : item.Compact_source == "1" ? "2" : "";
                                        if (this.Req.CashgroupProp != expectedCashGroup)
                                        {
                                            WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_TheSourceOfTheReturnContractIsInconsistentWithTheSelectedPositionType"), System.ResourcesHelper.GetResource("Res_Remind"), true);
                                            return;
                                        }
                                    }
                                }
                            }

                            // The confirmation text depends on whether InterestType equals the
                            // resolved to-be-deducted or other-liabilities resource text. Any
                            // other value gets the contract-interest wording.
                            var mes = InterestType.Equals(System.ResourcesHelper.GetResource("Res_ToBeDeducted")) ? "确认归还待扣收？" :
                                InterestType.Equals(System.ResourcesHelper.GetResource("Res_OtherLiabilities")) ? "确认归还其他负债？" :
                                "确认归还合约利息？";

                            if (WPFMessageBox.Show(mes, System.ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true) == MessageBoxResult.Yes)
                            {
                                var accountBalanceViewModel = this.CreditAccountComprehensiveInfo.CurrentAccountFund as AccountCreditFundViewModel;
                                if (accountBalanceViewModel != null)
                                {
                                    // Applies only when the fund is a credit fund. The entered
                                    // amount may not exceed Fin_enrepaid_balance; for example, 500
                                    // against 300 is refused.
                                    if (this.Req.OccurBalance > accountBalanceViewModel.Fin_enrepaid_balance)
                                    {
                                        WPFMessageBox.Show("还款金额不能大于可还资金", System.ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                }

                                // Set before branching, so both the single request and the batch
                                // paths start with the command disabled. Each path clears it when
                                // its work ends.
                                IsSubmitting = true;
                                ComplateCount = 0;

                                if (this.SelectedTabItemIndex == 0)
                                {
                                    // Two or more unpaid fees go to SubmitPendFee, which sends
                                    // them itself and clears IsSubmitting, so this path must
                                    // return.
                                    if (this.SelectPendFees.Count > 1)
                                    {
                                        this.SubmitPendFee();
                                        return;
                                    }
                                    else
                                    {
                                        // For a single submission, PayType follows
                                        // SelectPayTypeIndex rather than SelectedPayType. Any
                                        // other index leaves the value the setter last wrote.
                                        if (this.SelectPayTypeIndex == 0)
                                        {
                                            this.Req.PayType = "0";
                                        }
                                        else if (this.SelectPayTypeIndex == 1)
                                        {
                                            this.Req.PayType = "1";
                                        }
                                        // Tab 0 sends "1", tab 1 sends an empty value, and tab 2
                                        // sends "0". The same table is repeated in both batch
                                        // builders.
                                        this.Req.RePayTypeProp = "1";
                                    }
                                }
                                else if (this.SelectedTabItemIndex == 1)
                                {
                                    if (this.SelectCompacts.Count > 1)
                                    {
                                        this.SubmitOtherLiabilities();
                                        return;
                                    }
                                    else
                                    {
                                        if (this.SelectPayTypeIndex == 0)
                                        {
                                            this.Req.PayType = "0";
                                        }
                                        else if (this.SelectPayTypeIndex == 1)
                                        {
                                            this.Req.PayType = "1";
                                        }
                                        this.Req.RePayTypeProp = string.Empty;
                                    }
                                }
                                else if (this.SelectedTabItemIndex == 2)
                                {
                                    if (this.SelectCompacts.Count > 1)
                                    {
                                        this.SubmitOtherLiabilities();
                                        return;
                                    }
                                    else
                                    {
                                        if (this.SelectPayTypeIndex == 0)
                                        {
                                            this.Req.PayType = "0";
                                        }
                                        else if (this.SelectPayTypeIndex == 1)
                                        {
                                            this.Req.PayType = "1";
                                        }
                                        this.Req.RePayTypeProp = "0";
                                    }
                                }

                                // Any other tab index, including null, skips the branches above,
                                // and Req is sent with whatever PayType and RePayTypeProp it
                                // already holds.
                                FinancingSecuritiesRequestManage.CashRepayment(Req, (ret, msg) =>
                                {
                                    // The callback may arrive off the UI thread, so the state
                                    // changes and message boxes run through the dispatcher.
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        IsSubmitting = false;

                                        if (!ret)
                                        {
                                            WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_CashRepaymentError", System.WordsType.Elect) + "\r\n" + msg, System.ResourcesHelper.GetResource("Res_Remind"), true);
                                        }
                                        else
                                        {
                                            WPFMessageBox.Show("现金还息请求提交成功", System.ResourcesHelper.GetResource("Res_Remind"), true);

                                            // In a popup, a successful submission closes the
                                            // window. In docked use the form stays open.
                                            if (IsPopup)
                                            {
                                                CloseCommand.Execute(null);
                                            }
                                        }

                                    }));
                                });
                            }
                        },
                        (object param) =>
                        {
                            // Disabled while a submission runs, and whenever InputComplete fails.
                            return !IsSubmitting && InputComplete();
                        });
                }

                return _RepayCommand;
            }
        }

        /// <summary>
        /// Sends several selected contracts in batches of up to _reqCount, awaiting each batch
        /// before the next. An async void method, so every failure is caught here, which also
        /// clears IsSubmitting.
        /// </summary>
        private async void SubmitOtherLiabilities()
        {
            try
            {
                if (SelectCompacts.Count == 0)
                {
                    return;
                }

                var items = new List<CashRepaymentReq>();
                SelectCompacts.ToList().ForEach(p =>
                {
                    var v = new CashRepaymentReq();
                    v.CompactId = p.Compact_id;
                    v.Symbol = p.FullSymbol;
                    // Compact_type "2" repays principal plus interest, and other types repay
                    // interest only. For example, type "2" with balance 1000 and interest 12.5
                    // gives 1012.5.
                    v.OccurBalance = p.Compact_type == "2" ? p.Real_compact_balance + p.Real_compact_interest : p.Real_compact_interest;
                    v.SetAccount(p.Account, p.AccountType);
                    v.CompactSource = p.Compact_source;
                    items.Add(v);
                });

                List<CashRepaymentReq> list = new List<CashRepaymentReq>();
                List<TaskReturnValue<CashRepaymentReq>> reqTask = new List<TaskReturnValue<CashRepaymentReq>>();

                var reqArray = new CashRepaymentReq[items.Count];
                items.CopyTo(reqArray);
                list = reqArray.ToList();

                var i = 0;

                double totalNeedPayBalance = 0;

                // With more than 50 items, the budget is the sum of all item amounts. Otherwise it
                // is the amount the user entered in Req.
                if (items.Count > _reqCount)
                {
                    items.ForEach(x => totalNeedPayBalance += x.OccurBalance);
                }
                else
                {
                    totalNeedPayBalance = Req.OccurBalance;
                }

                double reqOccuBalance = totalNeedPayBalance;

                // Each batch is capped at the remaining budget. For example, with a budget of 100
                // and a first batch of 70, the remainder is 30; a second batch of 50 is cut to 30,
                // leaving 0.
                while (list.Count > 0)
                {
                    var req = GetBatchCashInterestRepayment(list.Count > _reqCount ? list.Take(_reqCount).ToList() : list, "1");
                    if (req.OccurBalance > reqOccuBalance)
                    {
                        req.OccurBalance = reqOccuBalance;
                    }

                    reqOccuBalance = reqOccuBalance - req.OccurBalance;
                    if (req != null)
                    {
                        var taskReq = req;
                        var taskRsp = await FinancingSecuritiesRequestManage.DirectRepaymentReturnTask(taskReq);
                        taskRsp.Obj = taskReq;

                        reqTask.Add(taskRsp);
                        i++;
                    }

                    // 120 items give batches of 50, 50 and 20, and ComplateCount reaches 50, 100
                    // and then 120.
                    if (list.Count > _reqCount)
                    {
                        list.RemoveRange(0, _reqCount);
                        ComplateCount += _reqCount;
                    }
                    else
                    {
                        ComplateCount += list.Count;
                        break;
                    }
                }

                IsSubmitting = false;
                var buf = new StringBuilder();
                // Each failed batch adds its Msg to the summary. The success text appears only if
                // every batch succeeded.
                var errDataList = reqTask.Where(p => !p.IsSuccess).ToList();
                if (errDataList.Count > 0)
                {
                    errDataList.ForEach(err =>
                    {
                        buf.AppendLine($"{err.Msg}");
                    });
                }
                else
                {
                    buf.AppendLine("现金还息请求提交成功");
                }
                WPFMessageBox.Show($"{buf}", System.ResourcesHelper.GetResource("Res_Remind"), true);

            }
            catch (Exception ex)
            {
                IsSubmitting = false;
                WPFMessageBox.Show(ex.Message, true);
            }
        }

        /// <summary>
        /// Same batching flow as SubmitOtherLiabilities, applied to unpaid fees. The ids go into
        /// PendfareIdStr instead of CompactIdStr.
        /// </summary>
        private async void SubmitPendFee()
        {
            try
            {
                if (SelectPendFees.Count == 0)
                {
                    return;
                }

                var items = new List<CashRepaymentReq>();
                SelectPendFees.ToList().ForEach(p =>
                {
                    var v = new CashRepaymentReq();
                    v.CompactId = p.Pendfare_id;
                    v.Symbol = p.Stock_code;
                    // A fee whose Pend_fare is not a valid number keeps the request's default
                    // amount, and it still counts toward the batch.
                    if (p.Pend_fare.IsDoubleNotNaN())
                    {
                        v.OccurBalance = double.Parse(p.Pend_fare);
                    }

                    // The account number comes from the fee row, but the account type comes from
                    // Req.
                    v.SetAccount(p.Fund_account, Req.AcctType);

                    items.Add(v);
                });

                List<CashRepaymentReq> list = new List<CashRepaymentReq>();
                List<TaskReturnValue<CashRepaymentReq>> reqTask = new List<TaskReturnValue<CashRepaymentReq>>();

                var reqArray = new CashRepaymentReq[items.Count];
                items.CopyTo(reqArray);
                list = reqArray.ToList();

                var i = 0;

                double totalNeedPayBalance = 0;

                if (items.Count > _reqCount)
                {
                    items.ForEach(x => totalNeedPayBalance += x.OccurBalance);
                }
                else
                {
                    totalNeedPayBalance = Req.OccurBalance;
                }

                double reqOccuBalance = totalNeedPayBalance;

                while (list.Count > 0)
                {
                    var req = GetBatchPendFeeRepayment(list.Count > _reqCount ? list.Take(_reqCount).ToList() : list, "1");
                    if (req.OccurBalance > reqOccuBalance)
                    {
                        req.OccurBalance = reqOccuBalance;
                    }

                    reqOccuBalance = reqOccuBalance - req.OccurBalance;
                    if (req != null)
                    {
                        var taskReq = req;
                        var taskRsp = await FinancingSecuritiesRequestManage.DirectRepaymentReturnTask(taskReq);
                        taskRsp.Obj = taskReq;

                        reqTask.Add(taskRsp);
                        i++;
                    }

                    if (list.Count > _reqCount)
                    {
                        list.RemoveRange(0, _reqCount);
                        ComplateCount += _reqCount;
                    }
                    else
                    {
                        ComplateCount += list.Count;
                        break;
                    }
                }

                IsSubmitting = false;
                var buf = new StringBuilder();
                var errDataList = reqTask.Where(p => !p.IsSuccess).ToList();
                if (errDataList.Count > 0)
                {
                    errDataList.ForEach(err =>
                    {
                        buf.AppendLine($"{err.Msg}");
                    });
                }
                else
                {
                    buf.AppendLine("现金还息请求提交成功");
                }
                WPFMessageBox.Show($"{buf}", System.ResourcesHelper.GetResource("Res_Remind"), true);

            }
            catch (Exception ex)
            {
                IsSubmitting = false;
                WPFMessageBox.Show(ex.Message, true);
            }
        }

        /// <summary>
        /// 构造批量归还的现金归还请求
        /// </summary>
        /// <param name="compacts"></param>
        /// <param name="payType"></param>
        /// <returns></returns>
        private CashRepaymentReq GetBatchCashInterestRepayment(List<CashRepaymentReq> compacts, string payType)
        {
            // Returns null for a missing list or for more than _reqCount entries. The batching
            // loops only ever pass 50 or fewer.
            if (compacts == null || compacts.Count() > _reqCount)
            {
                return null;
            }

            var req = new CashRepaymentReq();

            compacts.ForEach(x =>
            {
                // Ids are joined with commas and the trailing comma is trimmed below. For example,
                // A and B give "A,B".
                req.CompactIdStr += x.CompactId + ",";
                req.OccurBalance += x.OccurBalance;
                // Account, type, and (for A5 designated repayment) the position group are
                // overwritten on each pass, so the last entry's values are sent.
                req.Acct = x.Acct;
                req.AcctType = x.AcctType;
                req.PayType = payType;
                req.MoneyType = Req.MoneyType;

                if (WHelper.IsA5CreditAcct(x.AcctType) && this.SelectPayTypeIndex == 1)
                {
                    req.CashgroupProp = x.CompactSource == "0" ? "1" : x.CompactSource == "1" ? "2" : "";
                }

                if (this.SelectedTabItemIndex == 0)
                {
                    req.RePayTypeProp = "1";
                }
                else if (this.SelectedTabItemIndex == 1)
                {
                    req.RePayTypeProp = string.Empty;
                }
                else if (this.SelectedTabItemIndex == 2)
                {
                    req.RePayTypeProp = "0";
                }
            });

            // Summed amounts are rounded to 2 decimals. For example, 1.111 + 2.222 + 3.333 gives
            // 6.67.
            req.OccurBalance = Math.Round(req.OccurBalance, 2);
            // With 50 or fewer selections counted, the batch sends the user-entered amount instead
            // of the sum.
            if (!IsGreaterThan50)
            {
                req.OccurBalance = Math.Round(Req.OccurBalance, 2);
            }
            req.CompactIdStr = req.CompactIdStr.TrimEnd(',');

            return req;
        }

        /// <summary>
        /// 构造批量归还的现金归还请求
        /// </summary>
        /// <param name="compacts"></param>
        /// <param name="payType"></param>
        /// <returns></returns>
        private CashRepaymentReq GetBatchPendFeeRepayment(List<CashRepaymentReq> compacts, string payType)
        {
            // Same limits, account copying and tab-to-RePayTypeProp mapping as
            // GetBatchCashInterestRepayment, but it sets no position group.
            if (compacts == null || compacts.Count() > _reqCount)
            {
                return null;
            }

            var req = new CashRepaymentReq();

            compacts.ForEach(x =>
            {
                req.PendfareIdStr += x.CompactId + ",";
                req.OccurBalance += x.OccurBalance;
                req.Acct = x.Acct;
                req.AcctType = x.AcctType;
                req.PayType = payType;
                req.MoneyType = Req.MoneyType;
                if (this.SelectedTabItemIndex == 0)
                {
                    req.RePayTypeProp = "1";
                }
                else if (this.SelectedTabItemIndex == 1)
                {
                    req.RePayTypeProp = string.Empty;
                }
                else if (this.SelectedTabItemIndex == 2)
                {
                    req.RePayTypeProp = "0";
                }

            });

            req.OccurBalance = Math.Round(req.OccurBalance, 2);
            if (!IsGreaterThan50)
            {
                req.OccurBalance = Math.Round(Req.OccurBalance, 2);
            }
            req.PendfareIdStr = req.PendfareIdStr.TrimEnd(',');

            return req;
        }

        /// <summary>
        /// Requires a current account and a positive, non-NaN amount. Zero, a negative amount, or
        /// NaN after a reset keeps RepayCommand disabled.
        /// </summary>
        private bool InputComplete()
        {
            if (CreditAccountComprehensiveInfo.CurrentAccount == null)
            {
                return false;
            }

            if (Double.IsNaN(Req.OccurBalance) || Req.OccurBalance <= 0)
            {
                return false;
            }

            return true;
        }

        private ICommand resetCommand = null;

        public ICommand ResetCommand
        {
            get
            {
                if (resetCommand == null)
                {
                    resetCommand = new RelayCommand(
                        (object param) =>
                        {
                            ReSetInput();
                        });
                }

                return resetCommand;
            }
        }

        private ICommand _SetAllNeedRepayBalanceCommand = null;

        public ICommand SetAllNeedRepayBalanceCommand
        {
            get
            {
                if (_SetAllNeedRepayBalanceCommand == null)
                {
                    _SetAllNeedRepayBalanceCommand = new RelayCommand(
                        (object param) =>
                        {
                            // Copies the computed total into the amount. A total of 0 leaves the
                            // amount invalid for InputComplete.
                            Req.OccurBalance = TotalNeedPayBalance;
                        });
                }

                return _SetAllNeedRepayBalanceCommand;
            }
        }

        private void ReSetInput()
        {
            // NaN marks the amount as not entered, so InputComplete fails until a new amount is
            // set.
            Req.OccurBalance = Double.NaN;
        }

        /// <summary>
        /// Batch size for both submitters, the largest list a batch builder accepts, and the
        /// threshold for IsGreaterThan50.
        /// </summary>
        private const int _reqCount = 50;
    }
}
