/*
 * Drives a panel that lists stock positions and hands each one to a Sell_ScanOrder or
 * Sell_AutoFollowOrder strategy, either one at a time through a dialog or in bulk with no dialog.
 * The constructor builds a filtered, account-grouped position view from the shared asset adapter,
 * and InstanceFilter narrows the strategy instance list to those two types. Parameters edited
 * through ChangeParamCommand are kept per position in _PositionSPParamMap and reused as defaults
 * by DoPositionSPMC, which backs the single, batch and all-position start commands. A bottom
 * layout row can be collapsed and restored, and a check-box selection set tracks the chosen
 * positions.
 */
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;
using WCATSWPF.Helper;
using WCATSWPF.View;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Strategy.ZDGP;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace WCATSWPF.ViewModel.Strategy.SP;

public class SPMCStrategyCategoryViewModel : StrategyCategoryViewModel
{
    private bool _Layout_IsBottomSideVisible = true;

    /// <summary>
    /// Height to restore when the bottom side is shown again; it is updated only while the bottom
    /// side is visible, so the collapsed 26-pixel height never overwrites it.
    /// </summary>
    private GridLength _Layout_LastBottomRowHeight = new GridLength(1, GridUnitType.Star);

    private GridLength _Layout_BottomRowHeight = new GridLength(1, GridUnitType.Star);

    private AccountStockPositionView _StockPositionView;

    /// <summary>
    /// Per-position target quantity and sell parameters saved by ChangeParamCommand, keyed by the
    /// position view model and used to prefill later start dialogs and silent starts.
    /// </summary>
    private Dictionary<AccountStockPositionViewModel, Tuple<long, SPParam>> _PositionSPParamMap = new Dictionary<AccountStockPositionViewModel, Tuple<long, SPParam>>();

    public bool Layout_IsBottomSideVisible
    {
        get
        {
            return _Layout_IsBottomSideVisible;
        }
        set
        {
            if (_Layout_IsBottomSideVisible != value)
            {
                // The field is set before Layout_BottomRowHeight is assigned below, so that setter
                // already sees the side as hidden and does not record the 26-pixel collapsed
                // height as the height to restore.
                _Layout_IsBottomSideVisible = value;
                OnPropertyChanged("Layout_IsBottomSideVisible");
                if (value)
                {
                    Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                }
                else
                {
                    // Collapsing leaves a fixed 26-pixel strip rather than hiding the row
                    // entirely.
                    Layout_BottomRowHeight = new GridLength(26);
                }
            }
        }
    }

    public GridLength Layout_BottomRowHeight
    {
        get
        {
            return _Layout_BottomRowHeight;
        }
        set
        {
            // The comparison uses the raw incoming value, while the stored value may already have
            // been converted from star to pixels.
            if (_Layout_BottomRowHeight != value)
            {
                // A star length other than 1 is stored as a pixel length of the same number, so
                // 250* becomes 250 pixels, while 1* is kept as a star; the same conversion is
                // applied to the remembered height below.
                _Layout_BottomRowHeight = ((value.IsStar && value.Value != 1.0) ? new GridLength(value.Value) : value);
                OnPropertyChanged("Layout_BottomRowHeight");
                if (Layout_IsBottomSideVisible)
                {
                    if (value.IsStar && value.Value != 1.0)
                    {
                        _Layout_LastBottomRowHeight = new GridLength(value.Value);
                    }
                    else
                    {
                        _Layout_LastBottomRowHeight = value;
                    }
                }
            }
        }
    }

    public AccountStockPositionView StockPositionView
    {
        get
        {
            return _StockPositionView;
        }
        private set
        {
            if (_StockPositionView != value)
            {
                _StockPositionView = value;
                OnPropertyChanged("StockPositionView");
            }
        }
    }

    /// <summary>
    /// The category lays out two regions: the strategy instance list and the position panel in the
    /// bottom row.
    /// </summary>
    public override int LayoutRegionCount => 2;

    public SPMCStrategyCategoryViewModel()
        : base(StrategyType.Sell_ScanOrder)
    {
        // Both strategy types get their own visibility and enable flags, which gate the matching
        // start commands.
        IsSPMCVisible = new StrategyPrivileges(StrategyType.Sell_ScanOrder).IsVisible;
        IsSPMCEnable = new StrategyPrivileges(StrategyType.Sell_ScanOrder).IsEnable;
        IsAJESPMCVisible = new StrategyPrivileges(StrategyType.Sell_AutoFollowOrder).IsVisible;
        IsAJESPMCEnable = new StrategyPrivileges(StrategyType.Sell_AutoFollowOrder).IsEnable;
        AccountStockPositionView accountStockPositionView = AccountStockPositionView.CreatePositionView(CATSAssetAdapter.Singleton.GetPositionCollection(), CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());
        // The position collection is shared with the asset adapter, so filter and grouping are
        // changed under its sync object to avoid racing with updates to the collection.
        lock (accountStockPositionView.SyncObject)
        {
            accountStockPositionView.IsLiveFiltering = true;
            // Keeps positions whose Currency is "0", or "2" when WHelper.IsGGTAcct accepts the
            // account type, and whose account is a stock or credit account; live filtering
            // re-evaluates this as items change.
            accountStockPositionView.Filter = (object item) => ((item as BasePositionViewModel).Currency == "0" || ((item as BasePositionViewModel).Currency == "2" && WHelper.IsGGTAcct((item as BasePositionViewModel).AccountType))) && (CATSBizBase.IsStockAcct((item as BasePositionViewModel).AccountType) || CATSBizBase.IsCreditAcct((item as BasePositionViewModel).AccountType));
            accountStockPositionView.GroupDescriptions.Add(new PropertyGroupDescription("Account", new AccountToWithRemarkConverter()));
        }
        StockPositionView = accountStockPositionView;
        // Runs after the view is assigned, so the selection manager is attached to the view that
        // BatchStartCommand reads selections from.
        StockPositionView.InitSelectionManager();
    }

    /// <summary>
    /// Besides the base subscription, also subscribes Sell_AutoFollowOrder instances so both
    /// strategy types reach the instance list.
    /// </summary>
    protected override void SubInstances(StrategyType strategyType)
    {
        base.SubInstances(strategyType);
        StrategyViewModelFactory.GetInstance().SubInstance(StrategyType.Sell_AutoFollowOrder);
    }

    /// <summary>
    /// Uses the full instance view of every strategy; InstanceFilter then keeps only the two types
    /// shown by this category.
    /// </summary>
    protected override SyncNeedListCollecitonView InitInstanceView(StrategyType strategyType)
    {
        return StrategyViewModelFactory.GetInstance().CreateFullInstancesView();
    }

    /// <summary>
    /// Keeps Sell_ScanOrder and Sell_AutoFollowOrder instances whose account is still valid; any
    /// other strategy type is rejected first.
    /// </summary>
    protected override bool InstanceFilter(StrategyInstanceViewModel instance)
    {
        if (instance.StrategyType != StrategyType.Sell_ScanOrder && instance.StrategyType != StrategyType.Sell_AutoFollowOrder)
        {
            return false;
        }
        return CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType);
    }

    private ICommand _ChangeParamCommand;

    public ICommand ChangeParamCommand
    {
        get
        {
            if (_ChangeParamCommand == null)
            {
                // Opens a modal dialog in change-parameter mode with account and symbol locked,
                // prefilled from any saved parameters for the position, and saves the edited
                // values back into _PositionSPParamMap without starting a strategy.
                _ChangeParamCommand = new RelayCommand(delegate (object param)
                {
                    if (param is AccountStockPositionViewModel accountStockPositionViewModel)
                    {
                        SPAddViewModel sPAddViewModel = new SPAddViewModel("2");
                        sPAddViewModel.IsJustViewing = false;
                        sPAddViewModel.IsForChangeParam = true;
                        sPAddViewModel.EnableAccountAndSymbolChange = false;
                        sPAddViewModel.SetAccount(accountStockPositionViewModel.Account, accountStockPositionViewModel.AccountType);
                        sPAddViewModel.SymbolFull = accountStockPositionViewModel.SymbolFull;
                        long targetQty = 0L;
                        SPParam sPParam = null;
                        if (_PositionSPParamMap.ContainsKey(accountStockPositionViewModel))
                        {
                            // The saved quantity is capped by what is currently sellable: a saved
                            // 1000 with EnabledQty 600 prefills 600. EnabledQty is truncated by
                            // the int cast, so 600.7 becomes 600.
                            targetQty = Math.Min(_PositionSPParamMap[accountStockPositionViewModel].Item1, (int)accountStockPositionViewModel.EnabledQty);
                            sPParam = _PositionSPParamMap[accountStockPositionViewModel].Item2;
                            sPAddViewModel.TargetQty = targetQty;
                            sPAddViewModel.ParamViewModel.SPLimitPrice = sPParam.SPLimitPrice;
                            sPAddViewModel.ParamViewModel.SPPKValue = sPParam.SPPKValue;
                            sPAddViewModel.ParamViewModel.SPBL = sPParam.SPBL;
                            sPAddViewModel.ParamViewModel.SPPL = sPParam.SPPL;
                            sPAddViewModel.ParamViewModel.AutoCancelSec = sPParam.AutoCancelSec;
                        }
                        else
                        {
                            // With nothing saved, the dialog defaults to the whole sellable
                            // quantity.
                            targetQty = (int)accountStockPositionViewModel.EnabledQty;
                            sPAddViewModel.TargetQty = targetQty;
                        }
                        Window window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_ModifyParameters"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = 360.0,
                            Height = 420.0,
                            Content = sPAddViewModel
                        };
                        sPAddViewModel.RequestClose += delegate
                        {
                            window.Close();
                        };
                        // The handler captures targetQty and sPParam from the enclosing scope; an
                        // existing SPParam is updated in place, and a new SPMC one is created only
                        // for a position with no saved entry.
                        sPAddViewModel.ChangeParamEvent += delegate
                        {
                            if (sPParam == null)
                            {
                                sPParam = new SPParam(SPParamType.SPMC);
                            }
                            targetQty = sPAddViewModel.TargetQty;
                            sPParam.SPLimitPrice = sPAddViewModel.ParamViewModel.SPLimitPrice;
                            sPParam.SPPKValue = sPAddViewModel.ParamViewModel.SPPKValue;
                            sPParam.SPBL = sPAddViewModel.ParamViewModel.SPBL;
                            sPParam.SPPL = sPAddViewModel.ParamViewModel.SPPL;
                            sPParam.AutoCancelSec = sPAddViewModel.ParamViewModel.AutoCancelSec;
                            // Stores a fresh tuple each time, so a later open of the dialog or
                            // start picks up the latest quantity and parameters.
                            _PositionSPParamMap[accountStockPositionViewModel] = new Tuple<long, SPParam>(targetQty, sPParam);
                        };
                        window.ShowDialog();
                    }
                }, (object param) => true);
            }
            return _ChangeParamCommand;
        }
    }

    private RelayCommand _StartCommand;

    public ICommand StartCommand
    {
        get
        {
            if (_StartCommand == null)
            {
                _StartCommand = new RelayCommand(delegate (object param)
                {
                    if (param is AccountStockPositionViewModel position)
                    {
                        DoPositionSPMC(position);
                    }
                }, (object param) => IsSPMCEnable && param != null && (param as AccountStockPositionViewModel).EnabledQty > 0.0);
            }
            return _StartCommand;
        }
    }

    private RelayCommand _SetPriceRangeLowestVolsCommand;

    public ICommand SetPriceRangeLowestVolsCommand
    {
        get
        {
            if (_SetPriceRangeLowestVolsCommand == null)
            {
                _SetPriceRangeLowestVolsCommand = new RelayCommand(delegate
                {
                    // Opens the shared SPMC price-range minimum-quantity settings dialog handled
                    // by SPPriceRangeLowestVolsSettingViewModel.
                    SPParam.ShowPriceRangeVolsSetDialog(SPParamType.SPMC);
                });
            }
            return _SetPriceRangeLowestVolsCommand;
        }
    }

    /// <summary>
    /// Builds an add view model for a Sell_ScanOrder instance on the position; with needConfirm
    /// true the user reviews it in a dialog, and with false it is submitted at once, which is how
    /// the batch and all-position commands use it.
    /// </summary>
    private void DoPositionSPMC(AccountStockPositionViewModel position, bool needConfirm = true)
    {
        if (!IsSPMCEnable || position == null)
        {
            return;
        }
        SPAddViewModel sPAddViewModel = new SPAddViewModel("2");
        sPAddViewModel.IsJustViewing = false;
        sPAddViewModel.IsForChangeParam = false;
        sPAddViewModel.EnableAccountAndSymbolChange = false;
        sPAddViewModel.SetAccount(position.Account, position.AccountType);
        sPAddViewModel.SymbolFull = position.SymbolFull;
        int num = 0;
        SPParam sPParam = null;
        if (_PositionSPParamMap.ContainsKey(position))
        {
            // Same cap as in ChangeParamCommand: the saved quantity, cast from long to int, is
            // limited to the truncated EnabledQty.
            num = Math.Min((int)_PositionSPParamMap[position].Item1, (int)position.EnabledQty);
            sPParam = _PositionSPParamMap[position].Item2;
            sPAddViewModel.TargetQty = num;
            sPAddViewModel.ParamViewModel.SPLimitPrice = sPParam.SPLimitPrice;
            sPAddViewModel.ParamViewModel.SPPKValue = sPParam.SPPKValue;
            sPAddViewModel.ParamViewModel.SPBL = sPParam.SPBL;
            sPAddViewModel.ParamViewModel.SPPL = sPParam.SPPL;
            sPAddViewModel.ParamViewModel.AutoCancelSec = sPParam.AutoCancelSec;
        }
        else
        {
            num = (int)position.EnabledQty;
            sPAddViewModel.TargetQty = num;
        }
        if (needConfirm)
        {
            Window window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_Add") + Helpers.GetStrategyResource(StrategyType.Sell_ScanOrder) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 360.0,
                Height = 420.0,
                Content = sPAddViewModel
            };
            sPAddViewModel.RequestClose += delegate
            {
                window.Close();
            };
            window.ShowDialog();
        }
        else
        {
            // With no user watching, error message boxes are turned off before AddCommand runs, so
            // a bulk loop is not stopped by one prompt per failing position.
            sPAddViewModel.DisableErrorPromptMsgBox = true;
            // The string "true" is the command parameter passed to the add view model's
            // AddCommand.
            sPAddViewModel.AddCommand.Execute("true");
        }
    }

    private RelayCommand _StartCommandByMony;

    public ICommand StartCommandByMony
    {
        get
        {
            if (_StartCommandByMony == null)
            {
                _StartCommandByMony = new RelayCommand(delegate (object param)
                {
                    if (param is AccountStockPositionViewModel position)
                    {
                        DoPositionSPMCByMoney(position);
                    }
                }, (object param) => IsAJESPMCEnable && param != null && (param as AccountStockPositionViewModel).EnabledQty > 0.0);
            }
            return _StartCommandByMony;
        }
    }

    /// <summary>
    /// Counterpart of DoPositionSPMC for Sell_AutoFollowOrder through ZDGPMRAddViewModel; it sets
    /// only account and symbol and uses none of the parameters saved in _PositionSPParamMap.
    /// </summary>
    private void DoPositionSPMCByMoney(AccountStockPositionViewModel position, bool needConfirm = true)
    {
        if (!IsAJESPMCEnable || position == null)
        {
            return;
        }
        ZDGPMRAddViewModel zDGPMRAddViewModel = new ZDGPMRAddViewModel("2");
        zDGPMRAddViewModel.IsJustViewing = false;
        zDGPMRAddViewModel.IsForChangeParam = false;
        zDGPMRAddViewModel.IsEnableChanged = false;
        zDGPMRAddViewModel.SetAccount(position.Account, position.AccountType);
        zDGPMRAddViewModel.SymbolFull = position.SymbolFull;
        if (needConfirm)
        {
            Window window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_Add") + Helpers.GetStrategyResource(StrategyType.Sell_AutoFollowOrder) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 360.0,
                Height = 380.0,
                Content = zDGPMRAddViewModel
            };
            zDGPMRAddViewModel.RequestClose += delegate
            {
                window.Close();
            };
            window.ShowDialog();
        }
        else
        {
            zDGPMRAddViewModel.AddCommand.Execute("true");
        }
    }

    private RelayCommand _BatchStartCommand;

    public ICommand BatchStartCommand
    {
        get
        {
            if (_BatchStartCommand == null)
            {
                _BatchStartCommand = new RelayCommand(delegate
                {
                    // Acts only while the selection manager is in its editing mode and the user
                    // confirms; otherwise nothing is started.
                    if (StockPositionView.SelectionManager.IsEditingIteration
                        && MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToPerformSweepSellOnTheSelectedPosition"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OKCancel, MessageBoxImage.Asterisk, true, false) == MessageBoxResult.OK)
                    {
                        // The selected items are copied into a list before the loop, and only
                        // those still marked IsSelected are started, each without a dialog.
                        foreach (AccountStockPositionViewModel item in (from x in StockPositionView.SelectionManager.GetSelectedItems<AccountStockPositionViewModel>()
                                                                        where x.IsSelected
                                                                        select x).ToList())
                        {
                            DoPositionSPMC(item, needConfirm: false);
                        }
                        // Turning editing mode off afterwards ends the selection round once the
                        // batch has run.
                        StockPositionView.SelectionManager.IsEditingIteration = false;
                    }
                }, (object param) => IsSPMCEnable);
            }
            return _BatchStartCommand;
        }
    }

    private RelayCommand _AllStartCommand;

    public ICommand AllStartCommand
    {
        get
        {
            if (_AllStartCommand == null)
            {
                _AllStartCommand = new RelayCommand(delegate
                {
                    if (StockPositionView != null)
                    {
                        // Enumerates the view, so only positions that pass the constructor's
                        // filter are included.
                        IEnumerable<AccountStockPositionViewModel> enumerable = StockPositionView.Cast<AccountStockPositionViewModel>();
                        // An empty view shows a no-position notice instead of the confirmation
                        // prompt.
                        if (enumerable.Count() > 0)
                        {
                            if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToPerformSweepSellForAllPositions"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OKCancel, MessageBoxImage.Asterisk, true, false) != MessageBoxResult.OK)
                            {
                                return;
                            }
                            foreach (AccountStockPositionViewModel item in enumerable)
                            {
                                // Every filtered position is started silently after one
                                // confirmation, with quantities and parameters from
                                // _PositionSPParamMap where saved.
                                DoPositionSPMC(item, needConfirm: false);
                            }
                        }
                        else
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_NoOutstandingPosition"), ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                    }
                }, (object param) => IsSPMCEnable);
            }
            return _AllStartCommand;
        }
    }

    private int _SelectedCount;

    public int SelectedCount
    {
        get
        {
            return _SelectedCount;
        }
        set
        {
            if (_SelectedCount != value)
            {
                _SelectedCount = value;
                OnPropertyChanged("SelectedCount");
            }
        }
    }

    /// <summary>
    /// Set of positions ticked through CheckCommand; being a set, ticking the same position twice
    /// adds it only once.
    /// </summary>
    public ISet<AccountStockPositionViewModel> SelectedPositionList { get; } = new HashSet<AccountStockPositionViewModel>();

    private bool _IsEditingIteration;

    public bool IsEditingIteration
    {
        get
        {
            return _IsEditingIteration;
        }
        set
        {
            // Any change of the editing flag, on or off, clears every selection: each selected
            // position is unticked, the set is emptied and SelectedCount drops to 0.
            if (_IsEditingIteration != value)
            {
                _IsEditingIteration = value;
                OnPropertyChanged("IsEditingIteration");
                if (SelectedPositionList != null && SelectedPositionList.Count > 0)
                {
                    // Iterates over a copy so the set is not read while its members are changed.
                    SelectedPositionList.ToList().ForEach(delegate (AccountStockPositionViewModel p)
                    {
                        p.IsSelected = false;
                    });
                }
                SelectedPositionList.Clear();
                SelectedCount = 0;
            }
        }
    }

    private ICommand _CheckCommand;

    public ICommand CheckCommand
    {
        get
        {
            if (_CheckCommand == null)
            {
                _CheckCommand = new RelayCommand(delegate (object param)
                {
                    // Expects the CheckBox itself as the parameter, with a position view model as
                    // its DataContext; IsChecked.Value requires a non-null check state.
                    if (param is CheckBox checkBox)
                    {
                        AccountStockPositionViewModel accountStockPositionViewModel = checkBox.DataContext as AccountStockPositionViewModel;
                        accountStockPositionViewModel.IsSelected = checkBox.IsChecked.Value;
                        if (checkBox.IsChecked.Value)
                        {
                            SelectedPositionList.Add(accountStockPositionViewModel);
                        }
                        else
                        {
                            SelectedPositionList.Remove(accountStockPositionViewModel);
                        }
                        // The count is read back from the set, so it stays correct when the same
                        // box raises the command twice.
                        SelectedCount = SelectedPositionList.Count;
                    }
                });
            }
            return _CheckCommand;
        }
    }

    public bool IsSPMCVisible { get; set; }

    public bool IsSPMCEnable { get; set; }

    public bool IsAJESPMCVisible { get; set; }

    /// <summary>
    /// Unlike the other privilege flags, this one can only be set inside the class, as the
    /// constructor does.
    /// </summary>
    public bool IsAJESPMCEnable { get; private set; }
}
