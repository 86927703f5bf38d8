/*
 * Backs the form for one direct cash repayment from a credit account. It keeps the request object
 * Req in step with two drop-down selections, the current credit account and the amounts owed.
 * Display keys the user picks are mapped to request codes through two static tables, and Req's own
 * property and account events are mapped back, so form and request stay in sync both ways. Account
 * changes pass from Req to CreditAccountComprehensiveInfo and back through OnAccountChanged, and
 * both they and asset updates from the adapter singleton refresh the balance, fee and interest
 * totals. RepayCommand asks for confirmation, sends Req through FinancingSecuritiesRequestManage
 * and uses IsSubmitting to block a second submit while one is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Trade;



namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class CashRepaymentReqViewModel : CloseableViewModel
    {
        public IList<string> CashGroupCnList { get; private set; }
        private string _SelelctedCashGroupCn = string.Empty;
        /// <summary>
        /// Holds a display key from CashGroupCnList. The setter writes the matching code into
        /// Req.CashgroupProp, so "Res_SpecialBusinessPosition" becomes "2" and an unknown key
        /// becomes an empty string. The inequality check also ends the round trip when
        /// Req_PropertyChanged pushes the same key back.
        /// </summary>
        public string SelelctedCashGroupCn
        {
            get
            {
                return _SelelctedCashGroupCn;
            }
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
        /// Maps the cash-group codes sent in the request to the resource keys shown in the list.
        /// Both directions use this one table, and its value order fixes the order of
        /// CashGroupCnList.
        /// </summary>
        private static Dictionary<string, string> _CashGroupToUIKeyDic = new Dictionary<string, string>()
        {
            { "1", "Res_GeneralBusinessPosition" },
            { "2", "Res_SpecialBusinessPosition" } ,
        };

        /// <summary>
        /// Reverse lookup by a linear scan of the table. It returns the code of the first entry
        /// whose key equals the argument, or an empty string for null or unknown input.
        /// </summary>
        public static string UIKeyToCashGroup(string cn)
        {
            foreach (var kv in _CashGroupToUIKeyDic)
            {
                if (kv.Value == cn)
                    return kv.Key;
            }
            return string.Empty;
        }
        public IList<string> RepayTypeCnList { get; private set; }
        private string _SelelctedRepayTypeGroupCn = string.Empty;
        /// <summary>
        /// Setting this to the fixed label compared below sets Req.RePayTypeProp to "0". Any other
        /// value, including an empty one, clears it.
        /// </summary>
        public string SelelctedPayTypeGroupCn
        {
            get
            {
                return _SelelctedRepayTypeGroupCn;
            }
            set
            {
                if(_SelelctedRepayTypeGroupCn != value)
                {
                    _SelelctedRepayTypeGroupCn = value;
                    OnPropertyChanged("SelelctedRepayTypeGroupCn");
                    if(_SelelctedRepayTypeGroupCn == "直接还息" )
                    {
                        Req.RePayTypeProp = "0";
                    }
                    else
                        Req.RePayTypeProp = string.Empty;
                }
            }
        }
        /// <summary>
        /// Maps pay-type codes to resource keys. It reads the two static properties below while the
        /// class is being initialized, and its value order fixes the order of PayTypeList.
        /// </summary>
        private static Dictionary<string, string> _PayTypeToUIKeyDic = new Dictionary<string, string>()
        {
            { "0", _PayType_Balance },
            { "1", _PayType_EachCompact } ,
        };
        public static string _PayType_Balance
        {
            get
            {
                return "Res_SequentialRepayment";
            }
        }
        public static string _PayType_EachCompact
        {
            get
            {
                return "Res_DesignatedContractRepayment";
            }
        }
        /// <summary>
        /// Works like UIKeyToCashGroup: "Res_DesignatedContractRepayment" gives "1", and anything
        /// unknown gives an empty string.
        /// </summary>
        public static string UIKeyToPayType(string cn)
        {
            foreach (var kv in _PayTypeToUIKeyDic)
            {
                if (kv.Value == cn)
                    return kv.Key;
            }
            return string.Empty;
        }

        private List<string> _PayTypeList;
        public List<string> PayTypeList
        {
            get { return _PayTypeList; }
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
        /// The setter stores the matching pay-type code in Req.PayType. The constructor sets it to
        /// the sequential-repayment key, so a new request starts with "0".
        /// </summary>
        public string SelectedPayType
        {
            get { return selectedPayType; }
            set
            {
                if (selectedPayType != value)
                {
                    selectedPayType = value;
                    OnPropertyChanged(nameof(SelectedPayType));
                    Req.PayType = UIKeyToPayType(selectedPayType);
                }
            }
        }

        private double _RZCompactBalance;
        public double RZCompactBalance
        {
            get
            {
                return this._RZCompactBalance;
            }
            set
            {
                this.UpdateProperty(ref _RZCompactBalance, value, nameof(RZCompactBalance));
            }
        }
        private double _RZCompactFare;
        public double RZCompactFare
        {
            get
            {
                return this._RZCompactFare;
            }
            set
            {
                this.UpdateProperty(ref _RZCompactFare, value, nameof(RZCompactFare));
            }
        }
        private double _RZCompactInterest;
        public double RZCompactInterest
        {
            get
            {
                return this._RZCompactInterest;
            }
            set
            {
                this.UpdateProperty(ref _RZCompactInterest, value, nameof(RZCompactInterest));
            }
        }



        private double _TotalNeedPayBalance;
        /// <summary>
        /// Sum of the financing balance, fee and interest, set by UpdateBalances.
        /// SetAllNeedRepayBalanceCommand copies it into Req.OccurBalance.
        /// </summary>
        public double TotalNeedPayBalance
        {
            get
            {
                return this._TotalNeedPayBalance;
            }
            set
            {
                this.UpdateProperty(ref _TotalNeedPayBalance, value, nameof(TotalNeedPayBalance));
            }
        }



        private bool? _IsCompactIdReadonly = null;
        /// <summary>
        /// Null until Req reports a RepaymentMethod change; after that it stays true.
        /// </summary>
        public bool? IsCompactIdReadonly
        {
            get
            {
                return this._IsCompactIdReadonly;
            }
            set
            {
                if (this._IsCompactIdReadonly != value)
                {
                    this._IsCompactIdReadonly = value;
                    OnPropertyChanged(nameof(IsCompactIdReadonly));
                }
            }
        }



        /// <summary>
        /// The request object bound to the form. It is created with the view model and never
        /// replaced, so the event subscriptions made in the constructor stay attached to the live
        /// request.
        /// </summary>
        public CashRepaymentReq Req { get; private set; } = new CashRepaymentReq();
        public AccountComprehensiveInfoViewModel CreditAccountComprehensiveInfo { get; private set; } = new CreditAccountComprehensiveInfoViewModel();
        public bool IsPopup { get; private set; } = false;
        /// <summary>
        /// isPopup decides how IsSubmitting is released after a repay and whether the window closes
        /// after a successful submit.
        /// </summary>
        public CashRepaymentReqViewModel(bool isPopup = false)
        {
            IsPopup = isPopup;
            PayTypeList = _PayTypeToUIKeyDic.Values.ToList();

            CashGroupCnList = _CashGroupToUIKeyDic.Values.ToList();

            // Set before the Req event handlers are attached, so this first selection only writes
            // Req.PayType.
            SelectedPayType = _PayType_Balance;
            this.Req.AccountChanged += this.Req_AccountChanged;
            this.Req.PropertyChanged += Req_PropertyChanged;
            this.CreditAccountComprehensiveInfo.AccountChanged += this.AccountComprehensiveInfo_AccountChanged;
            // Pulls the account already current in CreditAccountComprehensiveInfo into Req. Its
            // AccountChanged handler was attached only just above and has not fired yet.
            this.OnAccountChanged();
            // The delegate is kept in a field so the same instance can be passed to
            // UnRegisterAssetUpdate when the view closes.
            _AssetUpdateHandler = new EventHandler(AssetUpdateHandler);
            CATSAssetAdapter.Singleton.RegisterAssetUpdate(_AssetUpdateHandler);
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
        /// Mirrors Req changes back into the form. A CashgroupProp code maps to its display key,
        /// and an unknown code gives an empty selection. A RepaymentMethod change locks the compact
        /// id, then clears CompactId for sequential repayment or zeroes TotalNeedPayBalance for a
        /// designated contract.
        /// </summary>
        private void Req_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Req.CashgroupProp))
            {
                this.SelelctedCashGroupCn = _CashGroupToUIKeyDic.ContainsKey(this.Req.CashgroupProp) ? _CashGroupToUIKeyDic[this.Req.CashgroupProp] : string.Empty;
            }
            else
            if (e.PropertyName == "RepaymentMethod")
            {           
                IsCompactIdReadonly = true;
                if (this.SelectedPayType == _PayType_Balance)
                {
                    this.Req.CompactId = "";
                }
                else
                {
                    this.TotalNeedPayBalance = 0;
                }
            }
           
        }

        /// <summary>
        /// Pushes Req's account into CreditAccountComprehensiveInfo. If that object does not end up
        /// with the same account and type, Req is reset to no account, so Req never names an
        /// account the info object does not hold. The balances are refreshed in either case.
        /// </summary>
        private void Req_AccountChanged(object? sender, EventArgs e)
        {
            this.CreditAccountComprehensiveInfo.SetAccount(this.Req.Acct, this.Req.AcctType);
            if (this.CreditAccountComprehensiveInfo.CurrentAccount == null ||
                this.CreditAccountComprehensiveInfo.CurrentAccount.Account != this.Req.Acct ||
                this.CreditAccountComprehensiveInfo.CurrentAccount.AcctType != this.Req.AcctType)
            {
                this.Req.SetAccount(string.Empty, string.Empty);
            }
            UpdateBalances();
        }
        /// <summary>
        /// Refreshes only when no compact id is set; with a compact id the shown figures stay as
        /// they are. Example: balance 1000, fee 5 and interest 12.5 give a total of 1017.5. Without
        /// a credit fund view, all four values become 0.
        /// </summary>
        private void UpdateBalances()
        {
            if (String.IsNullOrEmpty(this.Req.CompactId))
            {
                Mine.AccountCreditFundViewModel? accountFund = this.CreditAccountComprehensiveInfo.CurrentAccountFund as Mine.AccountCreditFundViewModel;
                if (accountFund != null)
                {
                    this.RZCompactBalance = accountFund.RZCompactBalance;
                    this.RZCompactFare = accountFund.RZCompactFare;
                    this.RZCompactInterest = accountFund.RZCompactInterest;
                    this.TotalNeedPayBalance = this.RZCompactBalance + this.RZCompactFare + this.RZCompactInterest;
                }
                else
                {
                    this.RZCompactBalance = 0;
                    this.RZCompactFare = 0;
                    this.RZCompactInterest = 0;
                    this.TotalNeedPayBalance = 0;
                }
            }
        }

        private void AccountComprehensiveInfo_AccountChanged(object? sender, EventArgs e)
        {
            this.OnAccountChanged();
        }
        /// <summary>
        /// Copies the info object's current account and fund currency into Req, or clears both when
        /// there is no current account.
        /// </summary>
        private void OnAccountChanged()
        {
            if (this.CreditAccountComprehensiveInfo.CurrentAccount != null)
            {
                this.Req.SetAccount(this.CreditAccountComprehensiveInfo.CurrentAccount.Account,
                    this.CreditAccountComprehensiveInfo.CurrentAccount.AcctType);
                this.Req.MoneyType = CreditAccountComprehensiveInfo.CurrentAccountFund == null ? string.Empty : CreditAccountComprehensiveInfo.CurrentAccountFund.Currency;
            }
            else
            {
                this.Req.SetAccount(string.Empty, string.Empty);
                this.Req.MoneyType = string.Empty;
            }
        }

        private bool _IsSubmitting = false;
        private EventHandler? _AssetUpdateHandler;

        /// <summary>
        /// The setter queues InvalidateRequerySuggested on the UI dispatcher so RepayCommand's
        /// can-execute check is rerun. This keeps the button in step with the flag even when a
        /// background continuation sets it.
        /// </summary>
        public bool IsSubmitting
        {
            get { return _IsSubmitting; }
            set
            {
                if (_IsSubmitting != value)
                {
                    _IsSubmitting = value;
                    OnPropertyChanged(nameof(IsSubmitting));
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });

                }
            }
        }
        private ICommand _RepayCommand;
        public ICommand RepayCommand
        {
            get
            {
                if (_RepayCommand == null)
                {
                    // Runs only after the user confirms. In a non-popup form, a timer releases
                    // IsSubmitting 1500 ms later whether or not a reply has come. In a popup, it
                    // is released when the reply callback runs, and a successful reply also closes
                    // the window.
                    _RepayCommand = new RelayCommand((param) =>
                    {

                        if (System.Windows.MessageBoxResult.Yes ==
                            MessageBoxUtils.WPFMessageBox.Show("确认提交直接还款？", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question))
                        {
                            this.IsSubmitting = true;
                            if (!IsPopup)
                                Task.Delay(1500).ContinueWith((x) =>
                                {
                                    Application.Current.Dispatcher.BeginInvoke(() => { this.IsSubmitting = false; });
                                });
                            // The callback may run off the UI thread, so every message box and
                            // state change inside it goes through the dispatcher.
                            FinancingSecuritiesRequestManage.CashRepayment(this.Req,
                                (bool ret, string msg) =>
                                {
                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        if (!ret)
                                        {
                                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_CashRepaymentError", WordsType.ERROR) + "\r\n" + msg, ResourcesHelper.GetResource("Res_Remind"), true);
                                        }
                                        else
                                        {
                                            MessageBoxUtils.WPFMessageBox.Show("直接还款委托提交成功", ResourcesHelper.GetResource("Res_Remind"), true);

                                            if (IsPopup)
                                                this.CloseCommand.Execute(null);
                                        }
                                        if (IsPopup)
                                            this.IsSubmitting = false;
                                    });
                                });
                        }
                    },
                    (param) =>
                    {
                        // Enabled only while nothing is being submitted and InputComplete passes.
                        return !this.IsSubmitting && InputComplete();
                    });

                }
                return _RepayCommand;
            }
        }


        /// <summary>
        /// Requires a current credit account and a positive amount. NaN, which ReSetInput writes,
        /// counts as incomplete, so a reset form cannot be submitted.
        /// </summary>
        private bool InputComplete()
        {
            if (this.CreditAccountComprehensiveInfo.CurrentAccount == null)
                return false;
            if (double.IsNaN(this.Req.OccurBalance) || this.Req.OccurBalance <= 0)
                return false;
            return true;
        }

        private ICommand resetCommand;
        public ICommand ResetCommand
        {
            get
            {
                if (resetCommand == null)
                {
                    resetCommand = new RelayCommand(
                        (param) =>
                        {
                            ReSetInput();

                        });

                }
                return resetCommand;
            }
        }

        private ICommand _SetAllNeedRepayBalanceCommand;
        public ICommand SetAllNeedRepayBalanceCommand
        {
            get
            {
                if (_SetAllNeedRepayBalanceCommand == null)
                {
                    _SetAllNeedRepayBalanceCommand = new RelayCommand(
                        (param) =>
                        {
                            // Copies the computed total as it stands. If the total is 0,
                            // InputComplete still blocks submission.
                            this.Req.OccurBalance = this.TotalNeedPayBalance;

                        });

                }
                return _SetAllNeedRepayBalanceCommand;
            }
        }
        private void ReSetInput()
        {
            // NaN marks the amount field as empty, which is different from an amount of 0.
            this.Req.OccurBalance = double.NaN;
        }
    }
}
