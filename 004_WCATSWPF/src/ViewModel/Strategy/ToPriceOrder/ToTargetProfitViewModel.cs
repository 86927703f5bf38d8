/*
 * Hosts the two tabs for the rise-to-take-profit (ZZZY) and seek-high-profit (XQZY) strategies,
 * each of whose content view models is built by its tab's Generator with this object as parent.
 * Changes of the selected tab set the window title, the help text and the private subtype field
 * `type`. That field decides which subtype the add dialog creates and which parameter model
 * receives a symbol when a position row is double-clicked. Double-clicking a position registered
 * through Messenger opens the add dialog prefilled from that position as a sell. CSV import and
 * template export act on the selected tab's content. The help panel is shown until closed once,
 * after which a saved system parameter keeps it hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using WCATSWPF.Const;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.ToPriceOrder;
using WCATSWPF.ViewModel;
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel.Mine;
using MessageBoxUtils;
using WCATSWPF.Common.Mvvm;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    //止盈止损
    public class ToTargetProfitViewModel : FrameViewModelEx, IShowPosition
    {
        #region 标题
        /// <summary>
        /// The header text is also the dictionary key for help text, and SetSubType matches the
        /// same literal string, so changing this value requires changing both places.
        /// </summary>
        public static string ZZZYJ
        {
            get
            {
                return "Res_RiseToTakeProfitPrice";
            }
        }

        /// <summary>
        /// Used like ZZZYJ: tab header, help-map key and the string SetSubType maps to XQZY.
        /// </summary>
        public static string XQGWZY
        {
            get
            {
                return "Res_SeekingHighProfit";
            }
        }

        private static string ZZZYJDesc
        {
            get
            {
                return "Res_UpToProfitStopPriceWhenThePriceOfTheMonitoringObjectRisesMore";
            }
        }

        private static string XQGWZYDesc
        {
            get
            {
                return "Res_SeekHighProfitSetHighPriceForTheMonitoringTargetAfterTheStrategy";
            }
        }
        #endregion
        public override int LayoutRegionCount
        {
            get
            {
                return 2;
            }
        }

        #region 是否需要提示用户点击右上角问号帮助图标查看帮助信息（只需要提示用户一次）
        /// <summary>
        /// Loaded from the Strategy_HelpPrompt system parameter. It is true only when that value is
        /// "1", or when the key is missing, since the default is "1". CloseHelpCommand clears it
        /// after the reminder is shown.
        /// </summary>
        private bool _IsNeedPromptUserAbountHelpInfo;
        #endregion

        #region  是否显示帮助(只在刚加载界面时显示)
        /// <summary>
        /// Starts equal to the prompt flag, so the help panel shows at startup only while the saved
        /// parameter is still "1".
        /// </summary>
        private bool _IsShowHelpInfo;
        public bool IsShowHelpInfo
        {
            get { return _IsShowHelpInfo; }
            set
            {
                if (_IsShowHelpInfo != value)
                {
                    _IsShowHelpInfo = value;
                    OnPropertyChanged("IsShowHelpInfo");
                }
            }
        }

        #endregion

        #region 标签对应的帮助信息文本
        /// <summary>
        /// Holds the selected tab's Header string. ShowDlg also uses it as the dialog's window
        /// title.
        /// </summary>
        private string _SelectedTabTitle;
        /// <summary>
        /// 标签的标题
        /// </summary>
        public string SelectedTabTitle
        {
            get { return _SelectedTabTitle; }
            set
            {
                if (_SelectedTabTitle != value)
                {
                    _SelectedTabTitle = value;
                    OnPropertyChanged("SelectedTabTitle");
                }
            }
        }

        /// <summary>
        /// Looked up from _TitleHelpMap each time the selected tab changes. It is empty for a title
        /// with no entry.
        /// </summary>
        private string _CurrentHelpText;
        public string CurrentHelpText
        {
            get { return _CurrentHelpText; }
            set
            {
                if (_CurrentHelpText != value)
                {
                    _CurrentHelpText = value;
                    OnPropertyChanged("CurrentHelpText");
                }
            }
        }

        /// <summary>
        /// 标签对应的帮助文本
        /// </summary>
        private readonly IDictionary<string, string> _TitleHelpMap = new Dictionary<string, string>()
        {
            {ZZZYJ, ZZZYJDesc},
            {XQGWZY, XQGWZYDesc},
        };
        #endregion

        #region 构造函数
        /// <summary>
        /// The handler for this object's own PropertyChanged is attached before the tabs are added
        /// and SelectedTab is set, so selecting the first tab already fills the title, help text
        /// and subtype.
        /// </summary>
        public ToTargetProfitViewModel()
        {
            // Any stored value other than "1" disables the prompt, for example the "0" written by
            // SaveParam.
            _IsNeedPromptUserAbountHelpInfo = GetParam(SettingConst.Strategy_HelpPrompt, "1") == "1" ? true : false;
            IsShowHelpInfo = _IsNeedPromptUserAbountHelpInfo;

            PropertyChanged += ToTargetProfitViewModel_PropertyChanged;
            // The tab's content is not built here. The Generator creates
            // ToTargetProfitRiseViewModel with this object as its parent.
            AppendTab(new TabHeaderedContentViewModel() { Header = ZZZYJ,
                Generator = () =>
                {
                    return new ToTargetProfitRiseViewModel(this);
                }
            });
            AppendTab(new TabHeaderedContentViewModel() { Header = XQGWZY,
                Generator = () =>
                {
                    return new ToTargetProfitHighStopViewModel(this);
                }
            });

            // Selects the first tab, or null if there are none, in which case the title and help
            // text become empty.
            SelectedTab = Tabs.FirstOrDefault();
            foreach (var vm in Tabs)
            {
                (vm as TabHeaderedContentViewModel).PropertyChanged += Tab_PropertyChanged;
            }

            // Registered last, after the tabs exist, because both handlers read SelectedTab's
            // content.
            FillPosition();
        }
        #endregion

        #region 切换标签时更新持仓
        /// <summary>
        /// Wires two reactions to the current tab's content: showing positions raises its
        /// asset-view change, and double-clicking a position opens a prefilled add dialog.
        /// </summary>
        private void FillPosition()
        {
            this.PropertyChanged += (sender, e) =>
            {
                // Exceptions from the handler body are swallowed, so a failure while raising the
                // asset-view change does not propagate into the property setter.
                if (!(sender is ToTargetProfitViewModel)) return;
                try
                {
                    switch (e.PropertyName)
                    {
                        case "IsShowPosition":
                            {
                                // The content is null until the tab has been generated, or when it
                                // is not the category base type, and then nothing happens.
                                var content = (SelectedTab as TabHeaderedContentViewModel)
                                    ?.Content as ToPriceOrderStrategyCategoryBase<ToTargetProfitViewModel>;
                                if (content == null)
                                    return;
                                // Only switching positions on raises the change; switching them
                                // off does nothing.
                                if (IsShowPosition)
                                {
                                    content.RaiseAccountAssetViewChanged();
                                }
                            }
                            break;
                    }
                }
                catch (Exception)
                { }
            };

            // The double-click token ties this handler to AccountStockPositionView. The handler
            // stays registered with this view model as recipient.
            Messenger.Default.Register<DoubleClickEntry>(this, AccountStockPositionView.DoubleClickToken, (item) =>
            {
                var content = (SelectedTab as TabHeaderedContentViewModel)
                    ?.Content as ToPriceOrderStrategyCategoryBase<ToTargetProfitViewModel>;
                if (null == content) return;
                // The double-click is ignored unless it carries an item and came from the view
                // that belongs to the current tab's content, which keeps other tabs' position
                // lists from opening this dialog.
                if (null == item?.Item || !content.IsSameView(item.View)) return;

                // The dialog takes its subtype from the current content, not from the `type`
                // field.
                var addVm = new ToPriceOrderAddViewModel(content.StrategeSubType, OprationTypeEnum.Add);
                // A stock position is tried first; if the item is not one, a credit-position row
                // is used instead.
                var position = (item.Item as AccountStockPositionViewModel)??(item.Item as AccountCreditPositionViewModel);

                addVm.SetAccount(position.Account, position.AccountType);
                addVm.SymbolFull = position.SymbolFull;
                // The whole available quantity is preset as the amount to trade.
                addVm.TradeAmount = (int)position.EnabledQty;
                addVm.TradeSide = "2"; // 预设为卖

                //设置监控代码
                switch (this.type)
                {
                    // The switch is on the `type` field. SetSubType only ever assigns ZZZY or
                    // XQZY, and ZZZY is the initial value, so for this host the ZZZY and XQZY
                    // cases are the ones that apply.
                    case DJXDStrategeSubType.SZTP:
                        (addVm.ParamViewModel as UpOverParamViewModel).MoniterSymbolFull = position.SymbolFull;
                        break;
                    case DJXDStrategeSubType.XDTP:
                        (addVm.ParamViewModel as DownOverParamViewModel).MoniterSymbolFull = position.SymbolFull;
                        break;
                    case DJXDStrategeSubType.SZQS:
                        (addVm.ParamViewModel as RasingTrendParamViewModel).MoniterSymbolFull = position.SymbolFull;
                        break;
                    case DJXDStrategeSubType.XDQS:
                        (addVm.ParamViewModel as FallTrendParamViewModel).MoniterSymbolFull = position.SymbolFull;
                        break;
                    case DJXDStrategeSubType.CGHL:
                        (addVm.ParamViewModel as FallDownParamViewModel).MoniterSymbolFull = position.SymbolFull;
                        break;
                    case DJXDStrategeSubType.CDFT:
                        (addVm.ParamViewModel as BounceBackParamViewModel).MoniterSymbolFull = position.SymbolFull;
                        break;
                    case DJXDStrategeSubType.DLXD:
                        (addVm.ParamViewModel as EstimatedTotalAmountExceededParamViewModel).MoniterSymbolFull = position.SymbolFull;
                        break;
                    case DJXDStrategeSubType.ZZZY:
                        (addVm.ParamViewModel as ToTargetProfitRiseParamViewModel).MoniterSymbolFull = position.SymbolFull;
                        break;
                    case DJXDStrategeSubType.XQZY:
                        (addVm.ParamViewModel as ToTargetProfitHighStopParamViewModel).MoniterSymbolFull = position.SymbolFull;
                        break;
                    case DJXDStrategeSubType.DZZS:
                        (addVm.ParamViewModel as ToTargetLossDropParamViewModel).MoniterSymbolFull = position.SymbolFull;
                        break;
                    case DJXDStrategeSubType.ZZZS:
                        (addVm.ParamViewModel as ToTargetLossHighPointParamViewModel).MoniterSymbolFull = position.SymbolFull;
                        break;
                    default:
                        break;
                }
                // Opens the dialog modally. The handler returns once the window is closed.
                ShowDlg(addVm);
            });
        }



        /// <summary>
        /// Protected backing field. The public setter raises IsShowPosition only on a real change,
        /// which FillPosition's handler reacts to.
        /// </summary>
        protected bool _IsShowPosition = false;
        /// <summary>
        /// 显示持仓
        /// </summary>
        public bool IsShowPosition
        {
            get { return _IsShowPosition; }
            set
            {
                if (_IsShowPosition != value)
                {
                    _IsShowPosition = value;
                    OnPropertyChanged("IsShowPosition");
                }
            }
        }
        #endregion


        /// <summary>
        /// Maps a tab's resource-key title to its subtype. Example: "Res_SeekingHighProfit" sets
        /// XQZY. A blank or unknown name leaves `type` unchanged.
        /// </summary>
        void SetSubType(string selectedTabName)
        {
            if (string.IsNullOrWhiteSpace(selectedTabName))
                return;
            switch (selectedTabName)
            {
                case "Res_RiseToTakeProfitPrice": type = DJXDStrategeSubType.ZZZY; break;
                case "Res_SeekingHighProfit": type = DJXDStrategeSubType.XQZY; break;
                default: break;
            }
        }
        /// <summary>
        /// Reacts to any property change on a tab. The first block re-syncs the subtype from
        /// DisplayName while the tab is selected; the second handles only IsSelected.
        /// </summary>
        void Tab_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is TabHeaderedContentViewModel)
            {
                var obj = sender as TabHeaderedContentViewModel;
                if (obj != null && obj.IsSelected)
                {
                    SetSubType(obj.DisplayName);
                }
            }
            if (e.PropertyName == "IsSelected")
            {
                var tabItem = sender as TabHeaderedContentViewModel;
                // A tab whose content has not been generated yet is skipped, so layout changes
                // apply only to content that already exists.
                if (tabItem == null || tabItem.Content == null)
                    return;
                if (tabItem.Content is BaseViewModel)
                {
                    var content = tabItem.Content as BaseViewModel;
                    if (content != null)
                    {
                        // A deselected tab's content hides its layout, and the newly selected one
                        // restores it. The two calls pair up as the selection moves between tabs.
                        if (!tabItem.IsSelected)
                        {
                            content.LayoutInvisible();
                        }
                        else
                        {
                            content.RecoverLayoutVisible();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Recomputes the title, subtype and help text whenever SelectedTab changes.
        /// </summary>
        void ToTargetProfitViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedTab")
            {
                if (this.SelectedTab != null)
                {
                    var tabVM = this.SelectedTab as TabHeaderedContentViewModel;
                    if (tabVM != null)
                    {
                        // A Header that is not a string yields a null title. SetSubType and
                        // GetHelpText then both treat it as empty.
                        this.SelectedTabTitle = tabVM.Header as string;
                        SetSubType(this.SelectedTabTitle);
                    }
                    else
                    {
                        this.SelectedTabTitle = string.Empty;
                    }
                }
                else
                {
                    this.SelectedTabTitle = string.Empty;
                }
                this.CurrentHelpText = GetHelpText(this.SelectedTabTitle);
            }
        }

        /// <summary>
        /// Returns the mapped help key for a known title, for example ZZZYJ gives ZZZYJDesc. A
        /// null, empty or unknown title gives an empty string.
        /// </summary>
        private string GetHelpText(string title)
        {
            if (string.IsNullOrEmpty(title))
            {
                return string.Empty;
            }
            if (_TitleHelpMap.ContainsKey(title))
            {
                return _TitleHelpMap[title];
            }
            return string.Empty;
        }

        #region 变量
        /// <summary>
        /// Created once on first read. The command parameter is passed through but not used by
        /// DoAddInstance.
        /// </summary>
        public ICommand AddInstanceCommand
        {
            get
            {
                if (addInstanceCommand == null)
                {
                    addInstanceCommand = new RelayCommand(o =>
                    {
                        DoAddInstance(o);
                    });
                }
                return addInstanceCommand;
            }
        }

        /// <summary>
        /// Starts as ZZZY to match the first tab. It controls the add dialog's subtype, the
        /// parameter switch in FillPosition and the height check in ShowDlg.
        /// </summary>
        private DJXDStrategeSubType type = DJXDStrategeSubType.ZZZY;
        private ICommand addInstanceCommand;
        private ICommand _ImportCSVCommand;
        private ICommand _ExportCSVCommand;

        #endregion

        #region 显示添加界面
        /// <summary>
        /// 显示添加界面
        /// </summary>
        private void DoAddInstance(object paramer)
        {
            // Each call creates a fresh add view model in Add mode for the current subtype.
            var vm = new ToPriceOrderAddViewModel(type, OprationTypeEnum.Add);
            ShowDlg(vm);
        }

        /// <summary>
        /// Shows the view model in a fixed-size modal window, centered on and owned by the main
        /// window.
        /// </summary>
        private void ShowDlg(ToPriceOrderAddViewModel vm)
        {
            var win = new DefaultWindow
            {
                Title = SelectedTabTitle,
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 870,
                Height = 540,
                Content = vm
            };

            // Once the window has loaded, focus goes to the element named "_symbol" if the
            // template contains one; otherwise focus is left alone.
            win.Loaded += (sender, arg) =>
            {
                FrameworkElement f = WPFHelper.FindElement<FrameworkElement>(win, "_symbol");
                if (f != null)
                {
                    f.Focus();
                }
            };
            // The view model closes its own window by raising RequestClose. That handler must be
            // attached before ShowDialog, which blocks until the window closes.
            vm.RequestClose += (o, e) => { win.Close(); };

            if (type == DJXDStrategeSubType.XQZY)
            {
                win.Height = 540;
            }
            win.ShowDialog();
        }
        #endregion

        #region 导入CSV文件命令
        /// <summary>
        /// 导入CSV文件
        /// </summary>
        public ICommand ImportCSVCommand
        {
            get
            {
                if (_ImportCSVCommand == null)
                {
                    _ImportCSVCommand = new RelayCommand((o) =>
                    {
                        // Hands the selected tab's content, as the category base type, to the
                        // shared import helper.
                        ToPriceOrderHelper.DoImportCSVFile((SelectedTab as TabHeaderedContentViewModel).Content as ToPriceOrderStrategyCategoryBase<ToTargetProfitViewModel>);
                    });
                }
                return _ImportCSVCommand;
            }
        }
        #endregion
        #region 导出CSV文件命令
        public ICommand ExportCSVCommand
        {
            get
            {
                if (_ExportCSVCommand == null)
                {
                    // Exports a CSV template built from the model type registered for the current
                    // subtype together with ToPriceOrderAddViewModel. Any exception, such as a
                    // subtype missing from the dictionary, is shown in a message box instead of
                    // propagating.
                    _ExportCSVCommand = new RelayCommand((param) =>
                    {
                        try
                        {
                            ToPriceOrderStrategyCategoryBase<ToTargetProfitViewModel> currentContent = (SelectedTab as TabHeaderedContentViewModel).Content as ToPriceOrderStrategyCategoryBase<ToTargetProfitViewModel>;
                            // This local array named `type` hides the subtype field inside the
                            // lambda.
                            Type[] type = new Type[] { ToPriceOrderCSVImportViewModel.StrategeSubType2ModelTypeDic[currentContent.StrategeSubType], typeof(ToPriceOrderAddViewModel) };
                            Common.Helpers.ExportCsvTemplate(type, true);
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.Show(ex.Message, true);
                        }
                    }, (param) =>
                    {
                        // The command can always execute. Failures are reported only when it runs.
                        return true;
                    });
                }
                return _ExportCSVCommand;
            }
        }
        #endregion
        #region 关闭帮助信息命令

        ICommand _CloseHelpCommand;
        public ICommand CloseHelpCommand
        {
            get
            {
                if (_CloseHelpCommand == null)
                {
                    // The first close, while the flag is set, shows a reminder that help is still
                    // available from the question-mark icon, and then clears the flag in memory.
                    // Every close hides the panel and saves "0".
                    _CloseHelpCommand = new RelayCommand((param) =>
                    {
                        if (_IsNeedPromptUserAbountHelpInfo)
                        {
                            WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_ClickTheQuestionMarkIconAtTheTopRightToViewTheHelpInformation"), System.ResourcesHelper.GetResource("Res_Remind"), true);
                            _IsNeedPromptUserAbountHelpInfo = false;
                        }
                        IsShowHelpInfo = false; SaveParam();
                    });
                }
                return _CloseHelpCommand;
            }
        }
        #endregion
        #region 保存提示参数
        /// <summary>
        /// Persists Strategy_HelpPrompt as "0" in one batch. It writes the value on every close,
        /// even if it is already "0".
        /// </summary>
        void SaveParam()
        {
            var valueFeildsForSave = new List<SystemParamValueField>();
            WHelper.AddToSaveSystemParamValueField(valueFeildsForSave, SettingConst.Strategy_HelpPrompt, "0");
            WHelper.SaveSystemParamValueField(valueFeildsForSave);
        }
        #endregion
        #region 获取参数值

        /// <summary>
        /// Reads from the GlobalHelper singleton's parameter table. A missing key returns
        /// defaultValue, not null and not an exception.
        /// </summary>
        private static string GetParam(string key, string defaultValue = "")
        {
            var globalSystemParam = GlobalHelper.GetInstance().GlobalSystemParam;
            return globalSystemParam.ContainsKey(key) ? globalSystemParam[key] : defaultValue;
        }
        #endregion
    }
}
