/*
 * Hosts a tab-based frame whose single tab holds an EstimatedTotalAmountExceededViewModel, and
 * tracks the selected tab's title, help text and strategy subtype. When SelectedTab changes, the
 * header string becomes the title, which is mapped to help text through _TitleHelpMap and to the
 * type field through SetSubType. That subtype drives the add dialog opened by AddInstanceCommand,
 * or by a double-click on a position row. CSV import and template export act on the selected tab's
 * content. The help panel shows until it is closed, and closing it saves "0" under
 * Strategy_HelpPrompt.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;
using WCATSWPF.Common.Mvvm;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    public class ToAmountOrderViewModel : FrameViewModelEx, IShowPosition
    {
        #region 属性
        /// <summary>
        /// True while the one-time reminder in CloseHelpCommand has not yet been shown; loaded from
        /// the Strategy_HelpPrompt setting.
        /// </summary>
        private bool _IsNeedPromptUserAbountHelpInfo = false;
        private bool _IsShowHelpInfo = false;

        #endregion

        #region 源数据

        /// <summary>
        /// Used as the tab header, as the _TitleHelpMap key and as the title SetSubType matches, so
        /// these three must keep using this same string.
        /// </summary>
        public static string YGZLCG
        {
            get => "Res_TheEstimatedTotalAmountExceeds";
        }

        private static string YGZLCGDesc
        {
            get => "Res_TheEstimatedTotalAmountExceedsWhenTheTransactionVolumeOr";
        }

        #endregion

        public override int LayoutRegionCount => 2;

        public bool IsShowHelpInfo
        {
            get => _IsShowHelpInfo;
            set
            {
                if (_IsShowHelpInfo != value)
                {
                    _IsShowHelpInfo = value;
                    OnPropertyChanged(nameof(IsShowHelpInfo));
                }
            }
        }

        private string _SelectedTabTitle;

        public string SelectedTabTitle
        {
            get => _SelectedTabTitle;
            set
            {
                if (_SelectedTabTitle != value)
                {
                    _SelectedTabTitle = value;
                    OnPropertyChanged(nameof(SelectedTabTitle));
                }
            }
        }

        private string _CurrentHelpText;

        public string CurrentHelpText
        {
            get => _CurrentHelpText;
            set
            {
                if (_CurrentHelpText != value)
                {
                    _CurrentHelpText = value;
                    OnPropertyChanged(nameof(CurrentHelpText));
                }
            }
        }

        /// <summary>
        /// Maps a tab title to its help text; GetHelpText returns an empty string for titles not in
        /// the map.
        /// </summary>
        private readonly IDictionary<string, string> _TitleHelpMap = new Dictionary<string, string>()
        {
            { YGZLCG, YGZLCGDesc}
        };

        /// <summary>
        /// A missing Strategy_HelpPrompt setting counts as "1", so help shows by default.
        /// PropertyChanged is hooked before SelectedTab is assigned, so a change notification from
        /// that assignment reaches the title and help handler. Tab handlers are attached after
        /// AppendTab, covering the tabs present at that point.
        /// </summary>
        public ToAmountOrderViewModel()
        {
            _IsNeedPromptUserAbountHelpInfo = GetParam(SettingConst.Strategy_HelpPrompt, "1") == "1" ? true : false;
            IsShowHelpInfo = _IsNeedPromptUserAbountHelpInfo;

            PropertyChanged += ToPriceOrderViewModel_PropertyChanged;

            AppendTab(new TabHeaderedContentViewModel() { Header = YGZLCG, Generator = new ContentGenerator(() => new EstimatedTotalAmountExceededViewModel(this)) });
            SelectedTab = Tabs.FirstOrDefault();

            foreach (var item in Tabs)
            {
                (item as TabHeaderedContentViewModel).PropertyChanged += Tab_PropertyChanged;
            }
            FillPosition();
        }

        /// <summary>
        /// Wires two listeners. Switching IsShowPosition on makes the selected tab's content raise
        /// its account-asset change. A position double-click opens a prefilled add dialog.
        /// </summary>
        private void FillPosition()
        {
            this.PropertyChanged += ((sender, e) =>
            {
                try
                {
                    if (sender is not ToAmountOrderViewModel vm)
                    {
                        return;
                    }
                    if (e.PropertyName == nameof(IsShowPosition))
                    {
                        // Only the switch to true acts; switching off does nothing, and an
                        // exception thrown in this handler is caught and dropped.
                        if (!IsShowPosition)
                        {
                            return;
                        }
                        var vmContent = (SelectedTab as TabHeaderedContentViewModel)?.Content as ToPriceOrderStrategyCategoryBase<ToAmountOrderViewModel>;
                        if (vmContent == null)
                        {
                            return;
                        }
                        vmContent.RaiseAccountAssetViewChanged();
                    }
                }
                catch (Exception)
                {
                }
            });

            Messenger.Default.Register<DoubleClickEntry>(this, AccountStockPositionView.DoubleClickToken, item =>
            {
                var vmContent = (SelectedTab as TabHeaderedContentViewModel)?.Content as ToPriceOrderStrategyCategoryBase<ToAmountOrderViewModel>;
                if (vmContent == null) return;

                // The double-click message can come from any position view; IsSameView drops
                // clicks from views that do not belong to the selected tab's content.
                if (item?.Item == null || !vmContent.IsSameView(item.View)) return;

                // The dialog is built for the content's own StrategeSubType, while the switch
                // below uses the type field that SetSubType derives from the tab title.
                ToPriceOrderAddViewModel vm = new ToPriceOrderAddViewModel(vmContent.StrategeSubType, OprationTypeEnum.Add);

                // Accepts a stock or a credit position row. The trade amount is EnabledQty cast to
                // int, so 1500.0 becomes 1500, and the side code is set to "2".
                var p = (item.Item as AccountStockPositionViewModel) ?? (item.Item as AccountCreditPositionViewModel);
                vm.SetAccount(p.Account, p.AccountType);
                vm.SymbolFull = p.SymbolFull;
                vm.TradeAmount = (int)p.EnabledQty;
                vm.TradeSide = "2";
                // Each case sets the monitored symbol on the matching parameter view-model to the
                // position's symbol; with the one tab here, type is DLXD once SetSubType has seen
                // its title.
                switch (type)
                {
                    case DJXDStrategeSubType.SZTP:
                        (vm.ParamViewModel as UpOverParamViewModel).MoniterSymbolFull = p.SymbolFull;
                        break;
                    case DJXDStrategeSubType.XDTP:
                        (vm.ParamViewModel as DownOverParamViewModel).MoniterSymbolFull = p.SymbolFull;
                        break;
                    case DJXDStrategeSubType.SZQS:
                        (vm.ParamViewModel as RasingTrendParamViewModel).MoniterSymbolFull = p.SymbolFull;
                        break;
                    case DJXDStrategeSubType.XDQS:
                        (vm.ParamViewModel as FallTrendParamViewModel).MoniterSymbolFull = p.SymbolFull;
                        break;
                    case DJXDStrategeSubType.CGHL:
                        (vm.ParamViewModel as FallDownParamViewModel).MoniterSymbolFull = p.SymbolFull;
                        break;
                    case DJXDStrategeSubType.CDFT:
                        (vm.ParamViewModel as BounceBackParamViewModel).MoniterSymbolFull = p.SymbolFull;
                        break;
                    case DJXDStrategeSubType.DLXD:
                        (vm.ParamViewModel as EstimatedTotalAmountExceededParamViewModel).MoniterSymbolFull = p.SymbolFull;
                        break;
                    case DJXDStrategeSubType.ZZZY:
                        (vm.ParamViewModel as ToTargetProfitRiseParamViewModel).MoniterSymbolFull = p.SymbolFull;
                        break;
                    case DJXDStrategeSubType.XQZY:
                        (vm.ParamViewModel as ToTargetProfitHighStopParamViewModel).MoniterSymbolFull = p.SymbolFull;
                        break;
                    case DJXDStrategeSubType.DZZS:
                        (vm.ParamViewModel as ToTargetLossDropParamViewModel).MoniterSymbolFull = p.SymbolFull;
                        break;
                    case DJXDStrategeSubType.ZZZS:
                        (vm.ParamViewModel as ToTargetLossHighPointParamViewModel).MoniterSymbolFull = p.SymbolFull;
                        break;
                    default:
                        break;
                }

                ShowDlg(vm);
            });
        }


        protected bool _IsShowPosition;
        /// <summary>
        /// 显示持仓列表
        /// </summary>
        public bool IsShowPosition
        {
            get => _IsShowPosition;
            set
            {
                if (_IsShowPosition != value)
                {
                    _IsShowPosition = value;
                    OnPropertyChanged(nameof(IsShowPosition));
                }
            }
        }

        /// <summary>
        /// Starts at the enum's zero value; SetSubType changes it only for the YGZLCG title and
        /// leaves it unchanged for any other title.
        /// </summary>
        DJXDStrategeSubType type;
        private void SetSubType(string selectedTabName)
        {
            if (string.IsNullOrWhiteSpace(selectedTabName))
                return;

            if (selectedTabName == YGZLCG)
            {
                type = DJXDStrategeSubType.DLXD;
            }
        }

        /// <summary>
        /// Any property change on a selected tab re-derives the subtype from its DisplayName. A
        /// change of IsSelected hides the layout of a BaseViewModel content when deselected and
        /// restores it when selected. Tabs with null Content are skipped.
        /// </summary>
        private void Tab_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is TabHeaderedContentViewModel)
            {
                var s = sender as TabHeaderedContentViewModel;
                if (s != null && s.IsSelected)
                {
                    SetSubType(s.DisplayName);
                }
            }

            if (e.PropertyName == nameof(TabHeaderedContentViewModel.IsSelected))
            {
                var tab = sender as TabHeaderedContentViewModel;
                if (tab == null || tab.Content == null) return;
                if (tab.Content is BaseViewModel)
                {
                    var v = tab.Content as BaseViewModel;

                    if (v != null)
                    {
                        if (!tab.IsSelected)
                        {
                            v.LayoutInvisible();
                        }
                        else
                        {
                            v.RecoverLayoutVisible();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reacts only to SelectedTab. A null tab, or one that is not a
        /// TabHeaderedContentViewModel, gives an empty title and so empty help text. Otherwise the
        /// header sets the title, the subtype and the help text; a non-string header gives a null
        /// title, which GetHelpText also maps to empty.
        /// </summary>
        private void ToPriceOrderViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectedTab))
            {
                if (SelectedTab != null)
                {
                    var selectedTab = SelectedTab as TabHeaderedContentViewModel;
                    if (selectedTab != null)
                    {
                        SelectedTabTitle = selectedTab.Header as string;
                        SetSubType(SelectedTabTitle);
                    }
                    else
                    {
                        SelectedTabTitle = string.Empty;
                    }
                }
                else
                {
                    SelectedTabTitle = string.Empty;
                }
                CurrentHelpText = GetHelpText(SelectedTabTitle);
            }
        }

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
            else
            {
                return string.Empty;
            }
        }

        private ICommand addInstanceCommand;
        public ICommand AddInstanceCommand
        {
            get
            {
                if (addInstanceCommand == null)
                {
                    addInstanceCommand = new RelayCommand((o) =>
                    {
                        DoAddInstance(o);
                    });
                }
                return addInstanceCommand;
            }
        }

        /// <summary>
        /// Opens the add dialog for whichever subtype type holds when the command runs.
        /// </summary>
        private void DoAddInstance(object paramer)
        {
            ToPriceOrderAddViewModel addViewModel = new ToPriceOrderAddViewModel(type, OprationTypeEnum.Add);
            ShowDlg(addViewModel);
        }


        /// <summary>
        /// Shows a 660 by 420 non-resizable modal window, owned by the main window and titled with
        /// the selected tab title; ShowDialog blocks until it closes. On load, focus moves to the
        /// element named "_symbol" if it is found. The view-model's RequestClose closes the window.
        /// </summary>
        private void ShowDlg(ToPriceOrderAddViewModel vm)
        {
            System.Windows.Window dlg = new DefaultWindow
            {
                Title = this.SelectedTabTitle,
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = System.Windows.Application.Current.MainWindow,
                Width = 660,
                Height = 420,
                Content = vm,
            };
            dlg.Loaded += (object sender, RoutedEventArgs arg) => 
            {
                var fe = WPFHelper.FindElement<FrameworkElement>(dlg,"_symbol");
                if (fe != null)
                {
                    fe.Focus();
                }
            };
            vm.RequestClose += (o, e) =>
            {
                dlg.Close();
            };
            dlg.ShowDialog();
        }


        private ICommand _ImportCSVCommand;
        /// <summary>
        /// 装载CSV文件命令
        /// </summary>
        public ICommand ImportCSVCommand
        {
            get
            {
                if (_ImportCSVCommand == null)
                {
                    _ImportCSVCommand = new RelayCommand((o) =>
                    {
                        // Passes the selected tab's content, cast to the category base type, to
                        // the shared import helper; content of another type arrives there as null.
                        var content = (SelectedTab as TabHeaderedContentViewModel).Content as ToPriceOrderStrategyCategoryBase<ToAmountOrderViewModel>;
                        ToPriceOrderHelper.DoImportCSVFile(content);
                        return;
                    });
                }
                return _ImportCSVCommand;
            }
        }

        private ICommand _ExportCSVCommand;
        /// <summary>
        /// 导出CSV模板命令
        /// </summary>
        public ICommand ExportCSVCommand
        {
            get
            {
                if (_ExportCSVCommand == null)
                {
                    _ExportCSVCommand = new RelayCommand(
                        (param) =>
                        {
                            try
                            {
                                // The template's column types come from the model type registered
                                // for the page's subtype, followed by ToPriceOrderAddViewModel.
                                // Any exception, such as a subtype with no entry in the
                                // dictionary, is shown in a message box.
                                var page = (SelectedTab as TabHeaderedContentViewModel).Content as ToPriceOrderStrategyCategoryBase<ToAmountOrderViewModel>;
                                Helpers.ExportCsvTemplate(new Type[] { ToPriceOrderCSVImportViewModel.StrategeSubType2ModelTypeDic[page.StrategeSubType], typeof(ToPriceOrderAddViewModel) });
                            }
                            catch (Exception ex)
                            {
                                WPFMessageBox.Show(ex.Message);
                            }
                            return;
                        },
                        (param) =>
                        {
                            return true;
                        });
                }
                return _ExportCSVCommand;
            }
        }


        private ICommand _CloseHelpCommand;
        public ICommand CloseHelpCommand
        {
            get
            {
                if (_CloseHelpCommand == null)
                {
                    // The question-mark reminder appears only on the first close after
                    // construction, and only when the prompt setting was "1". The panel is then
                    // hidden and the setting saved.
                    _CloseHelpCommand = new RelayCommand((param) =>
                    {
                        if (_IsNeedPromptUserAbountHelpInfo)
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ClickTheQuestionMarkIconAtTheTopRightToViewTheHelpInformation"),
                                ResourcesHelper.GetResource("Res_Remind"));
                            _IsNeedPromptUserAbountHelpInfo = false;
                        }
                        IsShowHelpInfo = false;
                        SaveParam();
                    });
                }
                return _CloseHelpCommand;
            }
        }

        /// <summary>
        /// Stores "0" under Strategy_HelpPrompt, the key the constructor compares against "1" to
        /// decide whether help starts shown.
        /// </summary>
        private void SaveParam()
        {
            List<SystemParamValueField> paramList = new List<SystemParamValueField>();
            WHelper.AddToSaveSystemParamValueField(paramList, SettingConst.Strategy_HelpPrompt, "0");
            WHelper.SaveSystemParamValueField(paramList);
        }

        /// <summary>
        /// Looks the key up in the global system-parameter dictionary and returns defaultValue when
        /// the key is absent.
        /// </summary>
        private static string GetParam(string key, string defaultValue = "")
        {
            var configFile = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!configFile.ContainsKey(key))
                return defaultValue;
            else
                return configFile[key];
        }
    }
}
