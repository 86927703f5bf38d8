/*
 * Drives the ZTBGM strategy category page. It opens dialogs for the default parameters and the
 * rise-rate grouping, imports instances from a CSV file, and starts instances for the symbol
 * selected in the portfolio list using one of three default-parameter modes. A static Instance and
 * a static copy of the hotkey-confirmation flag let the static StartInstanceByDefaultParam and
 * ZTBGMAddViewModel reach this page's state. The constructor loads the confirmation flag from the
 * global system parameters and starts a two-second timer that marks rise-rate rows whose symbol
 * has an executing strategy of this type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using CATSUpdateDll;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ZTBGM
{
    public class ZTBGMCategoryViewModel : DataGridStrategyCategoryViewModel
    {
        /// <summary>
        /// Static mirror of IsHotkeyStartInstanceNeedConfirm, kept in step by the setter and the
        /// constructor, so the static StartInstanceByDefaultParam can read it without an instance.
        /// </summary>
        private static bool SIsHotkeyStartInstanceNeedConfirm
        {
            get;
            set;
        } = true;

        /// <summary>
        /// The initial value is replaced in the constructor from the stored system parameter.
        /// </summary>
        private bool _IsHotkeyStartInstanceNeedConfirm = true;
        public bool IsHotkeyStartInstanceNeedConfirm
        {
            get { return _IsHotkeyStartInstanceNeedConfirm; }
            set
            {
                if (_IsHotkeyStartInstanceNeedConfirm != value)
                {
                    _IsHotkeyStartInstanceNeedConfirm = value;
                    OnPropertyChanged("IsHotkeyStartInstanceNeedConfirm");
                    // Updated together with the field so static callers see the change at once.
                    SIsHotkeyStartInstanceNeedConfirm = value;

                    var listToSave = new List<SystemParamValueField>();
                    // Persisted as "1" or "0"; the constructor reads any value other than "0" back
                    // as true.
                    WHelper.AddToSaveSystemParamValueField(listToSave, SettingConst.ZTBGM_KEY_DEF_STARTINSTANCE_CONFIRM, IsHotkeyStartInstanceNeedConfirm ? "1" : "0");
                    WHelper.SaveSystemParamValueField(listToSave);

                    // The reminder appears only when confirmation is switched off, not when it is
                    // switched back on.
                    if (!_IsHotkeyStartInstanceNeedConfirm)
                    {
                        MessageBoxUtils.WPFMessageBox.Show($"{Res.Res_AfterClosingTheConfirmationPromptTheOperationShortcutKeyWill}", $"{Res.Res_Remind}");
                    }
                }
            }
        }

        private ICommand _SetDefaultParamCommand;
        public ICommand SetDefaultParamCommand
        {
            get
            {
                if (_SetDefaultParamCommand == null)
                {
                    _SetDefaultParamCommand = new RelayCommand(param =>
                    {
                        // LoadDefault fills the dialog with the currently saved defaults before it
                        // opens.
                        ZTBGMParamSettingViewModel vmodel = new ZTBGMParamSettingViewModel();
                        vmodel.LoadDefault();
                        // Modal window, owned by and centred on the main window, with no taskbar
                        // entry.
                        var window = new DefaultWindow()
                        {
                            Title = Res.Res_StrategySettingDefaultParameters,
                            ShowInTaskbar = false,
                            ResizeMode = System.Windows.ResizeMode.NoResize,
                            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                            Owner = System.Windows.Application.Current.MainWindow,
                            Width = 500,
                            Height = 400,
                        };
                        // Closing goes through RequestClose, which is wired to window.Close before
                        // ShowDialog blocks until the window is closed.
                        vmodel.RequestClose += (o, e) =>
                        {
                            window.Close();
                        };
                        window.Content = vmodel;
                        window.ShowDialog();
                    });
                }
                return _SetDefaultParamCommand;
            }
        }

        private ICommand _SetRateRangeCommand;
        public ICommand SetRateRangeCommand
        {
            get
            {
                if (_SetRateRangeCommand == null)
                {
                    _SetRateRangeCommand = new RelayCommand(param =>
                    {
                        // Passes the shared Monitor, so the dialog edits a copy of its rate tuples
                        // and writes them back on save.
                        IncreateRateRangeSettingViewModel vmodel = new IncreateRateRangeSettingViewModel(Monitor);
                        var window = new DefaultWindow()
                        {
                            Title = Res.Res_RiseIncrementGroupingSetup,
                            ShowInTaskbar = false,
                            ResizeMode = System.Windows.ResizeMode.NoResize,
                            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                            Owner = System.Windows.Application.Current.MainWindow,
                            Width = 310,
                            Height = 255,
                        };
                        vmodel.RequestClose += (o, e) =>
                        {
                            window.Close();
                        };
                        window.Content = vmodel;
                        window.ShowDialog();
                    });
                }
                return _SetRateRangeCommand;
            }
        }

        private ICommand _addinstancecommandEx;

        public ICommand AddInstanceCommandEx
        {
            get
            {
                if (_addinstancecommandEx == null)
                {
                    _addinstancecommandEx = new RelayCommand(o =>
                    {
                        // Only string parameters are acted on, and the string is forwarded as the
                        // hotkey to DoAddInstance. Anything else is ignored, even though
                        // CanExecute always returns true.
                        if (o is string)
                        {
                            string hotkey = o as string;
                            DoAddInstance(StrategyType, hotkey);
                        }
                    }, o => true);
                }
                return _addinstancecommandEx;
            }
        }

        private System.Windows.Input.ICommand _ImportCSVFileCommand;
        public System.Windows.Input.ICommand ImportCSVFileCommand
        {
            get
            {
                if (_ImportCSVFileCommand == null)
                {
                    _ImportCSVFileCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            var dialog = new System.Windows.Forms.OpenFileDialog
                            {
                                DefaultExt = "*.csv",
                                AddExtension = true,
                                Filter = "csv files|*.csv",
                                CheckPathExists = true,
                                Title = Res.Res_Import
                            };
                            // Continues only when the user confirms the file dialog; cancelling
                            // leaves the command without effect.
                            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                if (dialog.FileName != null)
                                {
                                    // Each item read from the CSV is passed to the FromDic fill
                                    // methods below, and its position is used in error messages.
                                    var insturctions = ZTBGMInstructionReader.ReadCSVFile(dialog.FileName);
                                    // A null or empty read result ends the command without any
                                    // message.
                                    if (insturctions != null && insturctions.Count() > 0)
                                    {
                                        List<ZTBGMInstanceViewModel> instances = new List<ZTBGMInstanceViewModel>();
                                        List<string> wrongInstructions = new List<string>();
                                        foreach (var item in insturctions)
                                        {
                                            // A throwaway ZTBGMAddViewModel receives the row's
                                            // symbol, account and Param only so its GetInputCode
                                            // validation and message lookup can be reused.
                                            var addvm = new ZTBGMAddViewModel();
                                            var instance = new ZTBGMInstanceViewModel();
                                            // Set before filling, so IsAlterAndCancel stays false
                                            // unless the fill methods change it.
                                            instance.Param.IsAlterAndCancel = false;
                                            WCATSWPF.CATSAdapter.CATSAdapterBase<ZTBGMInstanceViewModel>.FillInstanceBaseInfoFromDic(instance, item);
                                            ZTBGMUtils.FillInstanceFromDic(instance, item);
                                            addvm.SymbolFull = instance.SymbolFull;
                                            addvm.AccountComprehensiveInfo.SetAccount(instance.Account, instance.AccountType);
                                            instance.Param.CopyTo(addvm.Param);
                                            var code = addvm.GetInputCode();
                                            if (code != 0)
                                            {
                                                var msg = addvm.InputCodeToMsg(code);
                                                // Rows are reported by 1-based position. For
                                                // example, a second row with no symbol gives "2. "
                                                // followed by the message for code 2.
                                                wrongInstructions.Add($"{insturctions.IndexOf(item) + 1}. {msg}");
                                                continue;
                                            }
                                            instances.Add(instance);
                                        }
                                        // All-or-nothing: a single bad row reports every error and
                                        // adds none of the valid rows.
                                        if (wrongInstructions.Count > 0)
                                        {
                                            MessageBoxUtils.WPFMessageBox.Show($"{Res.Res_Following}{wrongInstructions.Count}{Res.Res_ItemInstructionParameterError}\r\n{string.Join("\r\n", wrongInstructions)}", $"{Res.Res_Remind}");
                                            return;
                                        }
                                        else
                                        {
                                            foreach (var item in instances)
                                            {
                                                // Instances go straight to the factory, so the add
                                                // view model's CreateInstance and AddStrategy steps
                                                // (max-amount confirmation and adding the symbol to
                                                // the portfolio list) are not run for imports.
                                                StrategyViewModelFactory.GetInstance().AddStrategy(item);
                                            }
                                            // The count shown is the number of instances handed to
                                            // the factory.
                                            MessageBoxUtils.WPFMessageBox.Show($"{Res.Res_SuccessfullyAdded}{instances.Count}{Res.Res_ItemToStartInstance}", $"{Res.Res_Remind}");
                                        }
                                    }
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // Any exception from the dialog, the reading or the adding is shown as
                            // a message instead of leaving the command.
                            MessageBoxUtils.WPFMessageBox.Show(ex.Message, $"{Res.Res_Remind}");
                        }
                    });
                }
                return _ImportCSVFileCommand;
            }
        }

        private ICommand _StartHQPortfolioFillInstanceCommand;
        public ICommand StartHQPortfolioFillInstanceCommand
        {
            get
            {
                if (_StartHQPortfolioFillInstanceCommand == null)
                {
                    _StartHQPortfolioFillInstanceCommand = new RelayCommand(param =>
                    {
                        // Does nothing without a selected row. hotKey false means the confirmation
                        // dialog always opens, whatever IsHotkeyStartInstanceNeedConfirm says.
                        if (PortfolioHQList.SelectedMDItem == null)
                            return;
                        StartInstanceByDefaultParam(PortfolioHQList.SelectedMDItem.SymbolFull, ZTBGMParam._FillFlag, false);
                    });
                }
                return _StartHQPortfolioFillInstanceCommand;
            }
        }
        private ICommand _StartHQPortfolioBid1VolumeInstanceCommand;
        public ICommand StartHQPortfolioBid1VolumeInstanceCommand
        {
            get
            {
                if (_StartHQPortfolioBid1VolumeInstanceCommand == null)
                {
                    _StartHQPortfolioBid1VolumeInstanceCommand = new RelayCommand(param =>
                    {
                        if (PortfolioHQList.SelectedMDItem == null)
                            return;
                        StartInstanceByDefaultParam(PortfolioHQList.SelectedMDItem.SymbolFull, ZTBGMParam._Bid1VolumeFlag, false);
                    });
                }
                return _StartHQPortfolioBid1VolumeInstanceCommand;
            }
        }

        private ICommand _StartHQPortfolioSingleFillInstanceCommand;
        public ICommand StartHQPortfolioSingleFillInstanceCommand
        {
            get
            {
                if (_StartHQPortfolioSingleFillInstanceCommand == null)
                {
                    _StartHQPortfolioSingleFillInstanceCommand = new RelayCommand(param =>
                    {
                        if (PortfolioHQList.SelectedMDItem == null)
                            return;
                        StartInstanceByDefaultParam(PortfolioHQList.SelectedMDItem.SymbolFull, ZTBGMParam._MinSingleMatchVolumeFlag, false);
                    });
                }
                return _StartHQPortfolioSingleFillInstanceCommand;
            }
        }

        private ICommand _HotkeyStartHQPortfolioFillInstanceCommand;
        public ICommand HotkeyStartHQPortfolioFillInstanceCommand
        {
            get
            {
                if (_HotkeyStartHQPortfolioFillInstanceCommand == null)
                {
                    _HotkeyStartHQPortfolioFillInstanceCommand = new RelayCommand(param =>
                    {
                        // The hotkey variants differ from the commands above only by passing
                        // hotKey true, which lets the confirmation setting skip the dialog.
                        if (PortfolioHQList.SelectedMDItem == null)
                            return;
                        StartInstanceByDefaultParam(PortfolioHQList.SelectedMDItem.SymbolFull, ZTBGMParam._FillFlag, true);
                    });
                }
                return _HotkeyStartHQPortfolioFillInstanceCommand;
            }
        }
        private ICommand _HotkeyStartHQPortfolioBid1VolumeInstanceCommand;
        public ICommand HotkeyStartHQPortfolioBid1VolumeInstanceCommand
        {
            get
            {
                if (_HotkeyStartHQPortfolioBid1VolumeInstanceCommand == null)
                {
                    _HotkeyStartHQPortfolioBid1VolumeInstanceCommand = new RelayCommand(param =>
                    {
                        if (PortfolioHQList.SelectedMDItem == null)
                            return;
                        StartInstanceByDefaultParam(PortfolioHQList.SelectedMDItem.SymbolFull, ZTBGMParam._Bid1VolumeFlag, true);
                    });
                }
                return _HotkeyStartHQPortfolioBid1VolumeInstanceCommand;
            }
        }
        private ICommand _HotkeyStartHQPortfolioSingleFillInstanceCommand;

        public ICommand HotkeyStartHQPortfolioSingleFillInstanceCommand
        {
            get
            {
                if (_HotkeyStartHQPortfolioSingleFillInstanceCommand == null)
                {
                    _HotkeyStartHQPortfolioSingleFillInstanceCommand = new RelayCommand(param =>
                    {
                        if (PortfolioHQList.SelectedMDItem == null)
                            return;
                        StartInstanceByDefaultParam(PortfolioHQList.SelectedMDItem.SymbolFull, ZTBGMParam._MinSingleMatchVolumeFlag, true);
                    });
                }
                return _HotkeyStartHQPortfolioSingleFillInstanceCommand;
            }
        }

        /// <summary>
        /// Shared with the rate-range dialog and the refresh timer; its Init runs in OnFirstLoad
        /// rather than in the constructor.
        /// </summary>
        public IncreaseRateMonitorViewModel Monitor { get; set; } = new IncreaseRateMonitorViewModel();




        public static string _MyPortfolioID => "Res_OptionalShares";
        /// <summary>
        /// Portfolio list whose selected row feeds the Start commands, and to which
        /// ZTBGMAddViewModel.AddStrategy adds symbols.
        /// </summary>
        public PortfolioHQListViewModel PortfolioHQList { get; private set; } = new PortfolioHQListViewModel(_MyPortfolioID);
        private DispatcherTimer _Timer { get; set; } = new DispatcherTimer();

        /// <summary>
        /// Holds the most recently constructed instance; ZTBGMAddViewModel uses it to reach
        /// PortfolioHQList.
        /// </summary>
        public static ZTBGMCategoryViewModel Instance { get; private set; }
        public ZTBGMCategoryViewModel():base(StrategyType.Buy_RiseLimit)
        {
            Instance = this;

            Layout_IsBottomSideVisible = true;

            // A missing key means confirmation is on. A stored "0" turns it off, and any other
            // value turns it on.
            if(GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.ZTBGM_KEY_DEF_STARTINSTANCE_CONFIRM))
                _IsHotkeyStartInstanceNeedConfirm = GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.ZTBGM_KEY_DEF_STARTINSTANCE_CONFIRM] != "0";
            else
                _IsHotkeyStartInstanceNeedConfirm = true;

            SIsHotkeyStartInstanceNeedConfirm = _IsHotkeyStartInstanceNeedConfirm;

            // Every two seconds, on the dispatcher thread, RefreshIncreaseItemStatus updates the
            // running flags.
            _Timer.Interval = TimeSpan.FromSeconds(2);
            _Timer.Tick += _Timer_Tick;
            _Timer.Start();
        }

        private void _Timer_Tick(object sender, EventArgs e)
        {
            RefreshIncreaseItemStatus();
        }

        /// <summary>
        /// 刷新所有涨幅榜记录的标的是否正在执行策略
        /// </summary>
        private void RefreshIncreaseItemStatus()
        {
            List<string> runningStrategySymbols = null;

            // Executing symbols are copied out under the instance view's lock first, so that lock
            // is released before each group's lock is taken and the two are never held together.
            var syncNeedList = StrategyViewModelFactory.GetInstance().CreateStrategyTypeInstancesView(StrategyType.Buy_RiseLimit);
            lock (syncNeedList.SyncObject)
            {
                runningStrategySymbols = syncNeedList.Cast<StrategyInstanceViewModel>().Where(x => x.Status == StrategyStatus.Executing).Select(x => x.SymbolFull).ToList();
            }
            foreach (var group in Monitor.RateGroups)
            {
                lock (group.View.SyncObject)
                {
                    foreach (var item in group.View.Cast<IncreaseRateItemViewModelEx>())
                    {
                        // For example, with executing instances for symbols A and B, rows for A
                        // and B get true and every other row gets false. The match uses exact
                        // string equality.
                        item.HasStrategyRunning = runningStrategySymbols.Contains(item.Symbol);
                    }
                }
            }
        }

        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);

            // The monitor is initialised only when the page first loads, after the base first-load
            // handling.
            Monitor.Init();
        }

        /// <summary>
        /// Builds a fresh ZTBGMAddViewModel on each call. It is static so this page's commands and
        /// other callers can start an instance without a page reference.
        /// </summary>
        public static void StartInstanceByDefaultParam(string symbolFull, string paramFlag,bool hotKey)
        {
            ZTBGMAddViewModel viewModel = new ZTBGMAddViewModel();
            // MatchFillVolume使用独立的默认参数
            if (paramFlag == ZTBGMParam._FillFlag)
            {
                viewModel.LoadDefaultParam_MatchFill();
            }
            // MinSingleMatchVolume使用独立的默认参数
            else if (paramFlag == ZTBGMParam._MinSingleMatchVolumeFlag)
            {
                viewModel.LoadDefaultParam_MinSingleMatch();
            }
            else
            {
                // Any flag other than the fill and single-match flags falls back to the Bid1Volume
                // defaults.
                viewModel.LoadDefaultParam_Bid1Volume();
            }
            // Set after the defaults are loaded, which touch only Param and the account, so the
            // symbol is not overwritten.
            viewModel.SymbolFull = symbolFull;
            // Only hotkey starts with confirmation turned off skip the dialog. For example, hotKey
            // true with the setting on still opens it.
            if (hotKey && !SIsHotkeyStartInstanceNeedConfirm)
            {
                // Runs the add directly with the loaded defaults, passing the string "true" as the
                // command parameter.
                viewModel.AddCommand.Execute("true");
                return;
            }
            {
                // The same dialog serves every mode; its title is built from the strategy type's
                // resource name.
                var window = new DefaultWindow()
                {
                    Title = $"{Res.Res_Add}{StrategyType.Buy_RiseLimit.GetStrategyResource()}{Res.Res_Example_ShiLi}",
                    ShowInTaskbar = false,
                    ResizeMode = System.Windows.ResizeMode.NoResize,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                    Owner = System.Windows.Application.Current.MainWindow,
                    Width = 430,
                    Height = 330
                };
                // After the window loads, focus moves to the element named "_symbol" if it is
                // found.
                window.Loaded += (o, e) =>
                {
                    var element = WPFHelper.FindElement<System.Windows.FrameworkElement>(window, "_symbol");
                    element?.Focus();
                };
                viewModel.RequestClose += (o, e) =>
                {
                    window.Close();
                };
                window.Content = viewModel;
                window.ShowDialog();
            }
        }
    }
}
