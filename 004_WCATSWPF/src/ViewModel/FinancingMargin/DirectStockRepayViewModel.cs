/*
 * Backs a direct stock repayment page. It exposes credit position and contract views filtered to
 * the current credit account, together with the ReqVM form. Each time Req's account changes,
 * UpdatePositionsInfo re-filters the contract view to that account and type with Compact_type "1"
 * and clears the selection. Picking a contract copies its full symbol and contract id into the
 * request. When no usable credit view exists, empty placeholder views are exposed instead.
 */
using System.Collections;
using System.ComponentModel;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.FinancingMargin;

public class DirectStockRepayViewModel : BaseViewModel
{
    #region Properties

    private SyncNeedListCollecitonView _CreditPositionView;
    public SyncNeedListCollecitonView CreditPositionView
    {
        get
        {
            return _CreditPositionView;
        }
        set
        {
            if (_CreditPositionView != value)
            {
                _CreditPositionView = value;
                OnPropertyChanged(nameof(CreditPositionView));
            }
        }
    }

    private SyncNeedListCollecitonView _CreditCompactView;
    public SyncNeedListCollecitonView CreditCompactView
    {
        get
        {
            return _CreditCompactView;
        }
        set
        {
            if (_CreditCompactView != value)
            {
                _CreditCompactView = value;
                OnPropertyChanged(nameof(CreditCompactView));
            }
        }
    }

    public string Title { get; set; }

    /// <summary>
    /// ReqVM is built in the field initializer, so its first account push happens before the
    /// handlers below are attached; the constructor therefore calls UpdatePositionsInfo itself.
    /// </summary>
    public DirectStockRepayReqViewModel ReqVM { get; private set; } = new DirectStockRepayReqViewModel();
    #endregion

    public DirectStockRepayViewModel(string title)
    {
        Title = title;
        ReqVM.Req.AccountChanged += Req_AccountChanged;
        ReqVM.CreditAccountComprehensiveInfo.CurrentCreditAccountCompactViewCurrentChanged += CreditAccountComprehensiveInfo_CurrentCreditAccountCompactViewCurrentChanged;

        UpdatePositionsInfo();
        if (ReqVM.CreditAccountComprehensiveInfo.CurrentAccountPositionView is AccountCreditPositionView accountCreditPositionView)
            accountCreditPositionView.CompactView.InitSelectionManager();
    }

    private void CreditAccountComprehensiveInfo_CurrentCreditAccountCompactViewCurrentChanged(object? sender, EventArgs e)
    {
        // When there is no current item, for example after MoveCurrentToPosition(-1), the symbol
        // and contract id are cleared so the request cannot keep a stale contract.
        if ((sender as ICollectionView)?.CurrentItem is AccountCreditCompactViewModel vm)
        {
            ReqVM.Req.Symbol = vm.FullSymbol;
            ReqVM.Req.CompactId = vm.Compact_id;
        }
        else
        {
            ReqVM.Req.Symbol = string.Empty;
            ReqVM.Req.CompactId = string.Empty;
        }
    }

    private void Req_AccountChanged(object? sender, EventArgs e)
    {
        UpdatePositionsInfo();
    }

    private void UpdatePositionsInfo()
    {
        // Both branches apply the same filter. The else branch runs while CurrentAccount is
        // null.
        if (ReqVM.CreditAccountComprehensiveInfo.CurrentAccount is not null)
        {
            var creditPositionView = ReqVM.CreditAccountComprehensiveInfo.CurrentAccountPositionView;

            // A missing position view leaves the previously exposed views unchanged.
            if (creditPositionView is null) return;


            if (creditPositionView is not null && creditPositionView is AccountCreditPositionView accountCreditPositionView)
            {
                var creditAccountCompactView = accountCreditPositionView.CompactView;

                if (creditAccountCompactView is not null)
                {
                    var account = ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.Account;
                    var accountType = ReqVM.CreditAccountComprehensiveInfo.CurrentAccount.AcctType;
                    // The filter is swapped while holding the view's SyncObject. DeferRefresh
                    // holds off the refresh until both settings are in place, so only one refresh
                    // runs.
                    lock (creditAccountCompactView.SyncObject)
                    {
                        using (creditAccountCompactView.DeferRefresh())
                        {
                            creditAccountCompactView.IsLiveFiltering = true;
                            // The account and type are copied into locals, so the filter keeps the
                            // values from this update even if CurrentAccount changes later.
                            creditAccountCompactView.Filter = item =>
                            {
                                var compactItem = item as AccountCreditCompactViewModel;
                                return compactItem.Account == account && compactItem.AccountType == accountType && compactItem.Compact_type == "1";
                            };
                        }
                    }
                    creditAccountCompactView.InitSelectionManager();
                    // Position -1 leaves no contract selected, so a new account never starts with
                    // a contract from the previous one.
                    creditAccountCompactView.MoveCurrentToPosition(-1);
                }

                CreditCompactView = creditAccountCompactView;
                CreditPositionView = creditPositionView;

                return;
            }
        }
        else
        {
            var creditPositionView = ReqVM.CreditAccountComprehensiveInfo.CurrentAccountPositionView;

            if (creditPositionView is null) return;


            // A position view that is not a credit view gives empty placeholder views, each with
            // its own new lock object.
            if (creditPositionView is not AccountCreditPositionView accountCreditPositionView)
            {
                CreditCompactView = AccountCreditCompactView.CreateCompactView(new ArrayList(0), new object());
                CreditPositionView = SyncNeedListCollecitonView.SafeCreateView(new ArrayList(0), new object());
                return;
            }
            var creditAccountCompactView = accountCreditPositionView.CompactView;
            if (creditAccountCompactView is not null)
            {
                // CurrentAccount is null in this branch, so both values are null and the filter
                // keeps only items whose Account and AccountType are null.
                var account = ReqVM.CreditAccountComprehensiveInfo.CurrentAccount?.Account;
                var accountType = ReqVM.CreditAccountComprehensiveInfo.CurrentAccount?.AcctType;
                lock (creditAccountCompactView.SyncObject)
                {
                    using (creditAccountCompactView.DeferRefresh())
                    {
                        creditAccountCompactView.IsLiveFiltering = true;
                        creditAccountCompactView.Filter = item =>
                        {
                            var compactItem = item as AccountCreditCompactViewModel;
                            return compactItem.Account == account && compactItem.AccountType == accountType && compactItem.Compact_type == "1";
                        };
                    }
                }
                creditAccountCompactView.InitSelectionManager();
                creditAccountCompactView.MoveCurrentToPosition(-1);
            }


            CreditCompactView = creditAccountCompactView;
            CreditPositionView = creditPositionView;


            return;
        }


        // This point is reached only when there is a current account but its position view is not
        // a credit position view.
        CreditCompactView = AccountCreditCompactView.CreateCompactView(new ArrayList(0), new object());
        CreditPositionView = SyncNeedListCollecitonView.SafeCreateView(new ArrayList(0), new object());
    }
}
