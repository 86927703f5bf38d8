/*
 * Lists the logged-in stock and credit accounts as a sorted, filtered view and keeps each
 * portfolio component's available quantity in step with the selected account. When the current
 * account in that view changes, each component's quantity is re-read from the account manager's
 * position copy and CalcZjcj is called, before AccountSelectionChanged is raised. The add command
 * opens a modal dialog. Each component the dialog returns is rejected if already present;
 * otherwise it gets its available quantity, is added and announced through AddComponentEvent, and
 * is saved at once for a non-local portfolio.
 */
using System.ComponentModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.CATSAdapter;
using static CATSBizManager_CSharp.CATSBizBase;


namespace WCATSWPF.ViewModel.Strategy
{
    public class AvalOrderPortfolioViewModel : PortfolioViewModel
    {
        public event EventHandler AccountSelectionChanged;

        public AvalOrderPortfolioViewModel() : base()
        {
            LoginedAccountsSource = CATSAccountInfoAdapter.CreateValideAccountViewSource();
            LoginedAccountsView = LoginedAccountsSource.View;
            // Sorts by SortIndex and breaks ties by Account, so the entry selected below is the
            // one with the lowest SortIndex.
            LoginedAccountsSource.SortDescriptions.Add(new SortDescription("SortIndex", ListSortDirection.Ascending));
            LoginedAccountsSource.SortDescriptions.Add(new SortDescription("Account", ListSortDirection.Ascending));
            //考虑到兼容，辅助账户的账户类型采用账户类型+辅助账户序号的方式，因此需要判断前缀
            LoginedAccountsSource.Filter += (o, e) =>
            {
                // Items are expected to be ModelAccount. An account passes only while IsLogined is
                // true and its type counts as a stock or credit type.
                ModelAccount acct = e.Item as ModelAccount;
                e.Accepted = acct.IsLogined && (IsStockAcct(acct.AcctType) || IsCreditAcct(acct.AcctType));
            };
            LoginedAccountsView.CurrentChanged += (o, e) =>
            {
                // Quantities are refreshed before the public event fires, so subscribers already
                // see AvailableNumbers for the new account.
                OnAccountSelectionChanged();
                AccountSelectionChanged?.Invoke(o, e);
            };
            // Selects the first sorted account when any exist. The explicit refresh after this
            // runs whether or not the move raised CurrentChanged.
            if (LoginedAccountsView.Cast<ModelAccount>().Count() > 0)
            {
                LoginedAccountsView.MoveCurrentToPosition(0);
            }
            OnAccountSelectionChanged();
        }

        /// <summary>
        /// Does nothing when no account is selected or the portfolio has no components. For each
        /// component it fetches a position copy by account type, account and symbol. The enabled
        /// quantity is truncated to int, with 0 when no position is found, and then CalcZjcj is
        /// called.
        /// </summary>
        private void OnAccountSelectionChanged()
        {
            // 回归到账户登陆页面的时候 Position上还留着Stock类型的数据，显示的时候还是按照Netted的形式进行显示
            if (SelectedAccount != null && Componets != null && Componets.Count > 0)
            {
                foreach (PortfolioComponetViewModel componet in Componets.Cast<PortfolioComponetViewModel>())
                {
                    CATSBizTradeAcctPosition position;
                    CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(SelectedAccount.AcctType,
                        SelectedAccount.Account, componet.Symbol, out position);
                    componet.AvailableNumbers = position == null ? 0 : (int)position.m_nEnabledQty;
                    componet.CalcZjcj();
                }
            }
        }

        // AddComponent to parent portfolio
        public event Action<PortfolioComponetViewModel> AddComponentEvent;

        /// <summary>
        /// Built once and cached in _AddComponentCommand. ShowDialog blocks this call until the add
        /// view model raises RequestClose or the window is closed.
        /// </summary>
        public override ICommand AddComponentCommand
                                    => _AddComponentCommand ?? (_AddComponentCommand = new RelayCommand(param =>
                                    {
                                        var addComponentVM = new PortfolioComponentAddViewModel();
                                        addComponentVM.AddComponentEvent += component =>
                                        {
                                            // A null component is ignored. A component that
                                            // IsRepetitionComponent matches against any existing
                                            // member produces a reminder message, and nothing is
                                            // added.
                                            if (component != null)
                                            {
                                                //先判断组合中是否已经存在对应的股票
                                                if (this.Componets.Any(x => x.IsRepetitionComponent(component)))
                                                {
                                                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheCombinationMemberAlreadyExistsAndCannotBeAdded"), ResourcesHelper.GetResource("Res_Remind"), true);
                                                    return;
                                                }
                                                //查找Position赋值
                                                CATSBizTradeAcctPosition position;
                                                // SelectedAccount may be null here; in that case
                                                // null account type and account are passed to the
                                                // lookup.
                                                CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(SelectedAccount?.AcctType,
                                                    SelectedAccount?.Account, component.Symbol, out position);
                                                component.AvailableNumbers = position == null ? 0 : (int)position.m_nEnabledQty;

                                                // Adding locally, then raising AddComponentEvent,
                                                // then saving keeps the save after the add. A local
                                                // portfolio is not saved here.
                                                AddComponet(component);
                                                AddComponentEvent?.Invoke(component);

                                                if (!IsLocalPortfolio)
                                                {
                                                    SavePortfolio(null);
                                                }
                                            }
                                        };

                                        var win = new DefaultWindow()
                                        {
                                            Title = ResourcesHelper.GetResource("Res_AddGroupMembers"),
                                            ShowInTaskbar = false,
                                            ResizeMode = ResizeMode.NoResize,
                                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                            Owner = Application.Current.MainWindow,
                                            Width = 260,
                                            Height = 320,
                                            Content = addComponentVM
                                        };
                                        addComponentVM.RequestClose += (o, e) =>
                                        {
                                            win.Close();
                                        };
                                        win.ShowDialog();
                                    }));

    }
}
