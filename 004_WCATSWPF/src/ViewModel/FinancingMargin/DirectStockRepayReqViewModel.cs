/*
 * Drives the form for a single direct stock repayment. It owns the Req request and a
 * credit-account info view model, and keeps the two accounts in step in both directions. It also
 * keeps the cash-group dropdown and Req.CashgroupProp in step through a code-to-resource-key
 * dictionary. RepayCommand checks the input, asks for confirmation, and submits through a callback
 * whose result is shown on the UI thread. IsSubmitting blocks repeat clicks in different ways for
 * popup and embedded use.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using MessageBoxUtils;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.FinancingMargin;
#nullable enable

public class DirectStockRepayReqViewModel : CloseableViewModel
{
    /// <summary>
    /// Maps the cash-group code to a resource key. The dropdown list is built from these keys in
    /// the order the dictionary enumerates them.
    /// </summary>
    public static Dictionary<string, string> _CashGroupToUIKeyDic = new Dictionary<string, string>
    {
        { "2","Res_SpecialBusinessPosition" },
        { "1", "Res_GeneralBusinessPosition" }
    };

    public IList<string> CashGroupCnList
    {
        get;
        private set;
    }
    private string _SelelctedCashGroupCn = string.Empty;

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
                OnPropertyChanged("SelelctedCashGroupCn");
                // Setting CashgroupProp triggers Req_PropertyChanged, which maps the code back to
                // this same key. The equality check above then stops the round trip; for example,
                // "Res_GeneralBusinessPosition" becomes "1", which maps back to the same key.
                Req.CashgroupProp = UIKeyToCashGroup(_SelelctedCashGroupCn);
            }
        }
    }

    /// <summary>
    /// This is a reverse lookup by value; the values are distinct, so at most one key matches, and
    /// an unknown text yields an empty code.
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

    private ICommand resetCommand;
    public ICommand ResetCommand
    {
        get
        {
            if (resetCommand == null)
            {
                resetCommand = new RelayCommand(
                    param =>
                    {
                        // Reset clears only the quantity; the account, symbol and cash group stay
                        // as they were.
                        ReSetInput();
                    }
                    );
            }

            return resetCommand;
        }
    }
    private ICommand? _RepayCommand;

    public ICommand RepayCommand
    {
        get
        {
            if (_RepayCommand is null)
            {
                _RepayCommand = new RelayCommand
                     (
                        param =>
                        {
                            // The quantity is checked again here so that a stale CanExecute cannot
                            // let a zero or negative quantity reach the confirmation step.
                            if (Req.Qty <= 0)
                            {
                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheNumberOfReturnedBondsMustBeGreaterThan", WordsType.Space) + "0：\r\n" + Req.Symbol, ResourcesHelper.GetResource("Res_Remind"), true);
                                return;
                            }

                            if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureToSubmitCashBondsForRepayment"),
                                ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                            {
                                // Setting this flag disables the button through CanExecute. An
                                // embedded form re-enables it after 1.5 s whether or not the
                                // server has replied, while a popup waits for the callback below.
                                IsSubmitting = true;
                                if (!IsPopup) // 非弹窗的按钮，1.5s内不能重复点击
                                {
                                    Task.Delay(1500).ContinueWith(x =>
                                    {
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() => { IsSubmitting = false; }));
                                    });
                                }

                                // The callback may arrive on another thread, so its result is
                                // handled through the dispatcher.
                                FinancingSecuritiesRequestManage.DirectStockReturn(Req, (ret, msg) =>
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        if (!ret)
                                        {
                                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ErrorInCashBondReturn", WordsType.Colon) + "\r\n" + msg, ResourcesHelper.GetResource("Res_Remind"), true);
                                        }
                                        else
                                        {
                                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheCommissionOfCashBondRepaymentWasSubmittedSuccessfully"), ResourcesHelper.GetResource("Res_Remind"), true);
                                            // After success a popup closes itself; an embedded
                                            // form stays open for the next request.
                                            if (IsPopup)
                                            {
                                                CloseCommand.Execute(null);
                                            }
                                        }

                                        if (IsPopup) IsSubmitting = false;
                                    }));
                                });
                            }
                        },
                        param =>
                        {
                            return !IsSubmitting && InputComplete();
                        }
                     );
            }
            return _RepayCommand;
        }
    }

    private bool _IsSubmitting = false;

    public bool IsSubmitting
    {
        get
        {
            return _IsSubmitting;
        }
        set
        {
            if (_IsSubmitting != value)
            {
                _IsSubmitting = value;
                OnPropertyChanged("IsSubmitting");
                // CanExecute depends on IsSubmitting, so WPF is asked to query it again. The
                // request is posted to the dispatcher because this setter can run outside the UI
                // thread.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }));
            }
        }
    }

    /// <summary>
    /// The command stays disabled until there is a current credit account, a symbol and a positive
    /// quantity.
    /// </summary>
    private bool InputComplete()
    {
        if (CreditAccountComprehensiveInfo.CurrentAccount == null) return false;

        if (string.IsNullOrEmpty(Req.Symbol)) return false;

        if (Req.Qty <= 0)
        {
            return false;
        }

        return true;
    }

    private void ReSetInput()
    {
        Req.Qty = 0;
    }

    public DirectStockRepayReqViewModel(bool isPopup = false)
    {
        IsPopup = isPopup;
       
        CashGroupCnList = _CashGroupToUIKeyDic.Values.ToList();

        // The handlers are attached before OnAccountChanged so that the first account pushed into
        // Req also reaches the account info through Req_AccountChanged.
        Req.AccountChanged += Req_AccountChanged;
        Req.PropertyChanged += Req_PropertyChanged;
        CreditAccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
        OnAccountChanged();
    }

    private void Req_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(Req.CashgroupProp))
        {
            SelelctedCashGroupCn = _CashGroupToUIKeyDic.ContainsKey(Req.CashgroupProp) ? _CashGroupToUIKeyDic[Req.CashgroupProp] : string.Empty;
        }//两边配合，当SelelctedCashGroupCn变化时Req.CashgroupProp会变化；反之，当Req.CashgroupProp变化时SelelctedCashGroupCn会变化//根据Req.CashgroupProp找到已设置在窗口上面的下拉选择框里显示的值
    }

    /// <summary>
    /// The Req account is pushed to the account info. If the info's current account does not then
    /// match both values, Req is cleared to empty. That raises AccountChanged again with the empty
    /// pair.
    /// </summary>
    private void Req_AccountChanged(object? sender, EventArgs e)
    {
        CreditAccountComprehensiveInfo.SetAccount(Req.Acct, Req.AcctType);

        if (!(CreditAccountComprehensiveInfo.CurrentAccount?.Account == Req.Acct && CreditAccountComprehensiveInfo.CurrentAccount?.AcctType == Req.AcctType))
        {
            Req.SetAccount(string.Empty, string.Empty);
        }
    }

    private void AccountComprehensiveInfo_AccountChanged(object? sender, EventArgs e)
    {
        OnAccountChanged();
    }

    /// <summary>
    /// When there is no current account, Req gets an empty account and type, which keeps
    /// InputComplete false.
    /// </summary>
    private void OnAccountChanged()
    {
        if (CreditAccountComprehensiveInfo.CurrentAccount is not null)
        {
            Req.SetAccount(CreditAccountComprehensiveInfo.CurrentAccount.Account, CreditAccountComprehensiveInfo.CurrentAccount.AcctType);
        }
        else
        {
            Req.SetAccount(string.Empty, string.Empty);
        }
    }

    public DirectStockRepayReq Req { get; private set; } = new()
    {
        NeedLock = true
    };

    /// <summary>
    /// Declared as the base type, but always the credit variant, whose compact-view events
    /// DirectStockRepayViewModel uses.
    /// </summary>
    public AccountComprehensiveInfoViewModel CreditAccountComprehensiveInfo { get; private set; } = new CreditAccountComprehensiveInfoViewModel();

    public bool IsPopup { get; private set; }
}
