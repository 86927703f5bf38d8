/*
 * Hosts the to-price stop-loss screen as two tabs, DZZS and ZZZS, whose content is created through
 * ContentGenerator delegates. It keeps the selected tab's title, the current subtype and the help
 * text in step with tab selection. SetSubType records the subtype from the selected tab. The add
 * command and the position double-click handler then build a ToPriceOrderAddViewModel of a
 * matching subtype and open it in a modal dialog. Double-clicks on a position row arrive through
 * the messenger and prefill account, symbol, quantity and side. The import and export commands act
 * on the selected tab's content. The help banner's visibility comes from a system parameter, which
 * closing the banner saves as "0".
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.XPath;
using WCATSCS.Utils;
using WCATSWPF;
using WCATSWPF.Common;
using WCATSWPF.Common.Mvvm;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    /// <summary>
    /// 到价止损（两个子类型均添加这个类）
    /// </summary>
    public class ToTargetLossViewModel : FrameViewModelEx, IShowPosition
    {
        /// <summary>
        /// Starts true only when the help-prompt parameter is "1", and is cleared after the first
        /// close of the help banner. It therefore gates a reminder that is shown at most once per
        /// instance.
        /// </summary>
        private bool _IsNeedPromptUserAbountHelpInfo;
        private bool _IsShowHelpInfo;

        private string _SelectedTabTitle;

        private string _CurrentHelpText;

        /// <summary>
        /// DZZSJ and ZZGDZS serve as tab headers and as keys of _TitleHelpMap. SetSubType matches
        /// the same literal strings, so these values and its case labels must stay identical.
        /// </summary>
        public static string DZZSJ { get { return "Res_DropToStopLossPrice"; } }

        public static string ZZGDZS { get { return "Res_TrackingHighStopLoss"; } }

        private static string DZZSJDesc { get { return "Res_DropToStopLossPriceWhenThePriceOfTheMonitoredObjectFallsMoreThan"; } }

        private static string ZZGDZSDesc { get { return "Res_TrackingHighStopLossSellSpecifiedPositionWhenTheLatestPriceOfThe"; } }

        public override int LayoutRegionCount
        {
            get
            {
                return 2;
            }
        }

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
        /// Maps a tab header to its help resource key. A header not in the map gets empty help
        /// text.
        /// </summary>
        private readonly IDictionary<string, string> _TitleHelpMap = new Dictionary<string, string>()
        {
            {
                DZZSJ,
                DZZSJDesc
            },
            {
                ZZGDZS,
                ZZGDZSDesc
            },
        };

        /// <summary>
        /// The help-prompt parameter defaults to "1" when absent, so help is shown until it has
        /// been saved as "0". The PropertyChanged handler is attached before the tabs are added and
        /// the first one selected, so a SelectedTab notification raised during construction is
        /// already handled.
        /// </summary>
        public ToTargetLossViewModel()
        {
            _IsNeedPromptUserAbountHelpInfo = GetParam(SettingConst.Strategy_HelpPrompt, "1") == "1" ? true : false;
            IsShowHelpInfo = _IsNeedPromptUserAbountHelpInfo;
            this.PropertyChanged += ToTargetLossViewModel_PropertyChanged;
            AppendTab(new TabHeaderedContentViewModel
            {
                Header = DZZSJ,
                Generator = new ContentGenerator(() => new ToTargetLossDropViewModel(this))
            });

            AppendTab(new TabHeaderedContentViewModel
            {
                Header = ZZGDZS,
                Generator = new ContentGenerator(() => new ToTargetLossHighPointViewModel(this))
            });
            // The DZZS tab, added first, is selected by default.
            SelectedTab = this.Tabs.FirstOrDefault();
            foreach (var tab in this.Tabs)
            {
                ((TabHeaderedContentViewModel)tab).PropertyChanged += Tab_PropertyChanged;
            }
            FillPosition();
        }
        protected bool _IsShowPosition;
        public bool IsShowPosition
        {
            get
            {
                return _IsShowPosition;
            }
            set
            {
                if (_IsShowPosition != value)
                {
                    _IsShowPosition = value;
                    OnPropertyChanged("IsShowPosition");
                }
            }
        }
        /// <summary>
        /// Current subtype used by DoAddInstance and the double-click switch. It holds the enum's
        /// default value until SetSubType matches a tab title.
        /// </summary>
        private DJXDStrategeSubType type;
        /// <summary>
        /// Registers two handlers. The first reacts only when IsShowPosition turns true: it asks
        /// the selected tab's content to raise its account-asset view change. It does nothing if
        /// that content is not a ToPriceOrderStrategyCategoryBase. The second handles position
        /// double-clicks.
        /// </summary>
        private void FillPosition()
        {
            this.PropertyChanged += (sender, e) =>
            {
                if (!(sender is ToTargetLossViewModel))
                {
                    return;
                }

                try
                {
                    if (e.PropertyName == nameof(IsShowPosition))
                    {
                        var toTgService = (SelectedTab as TabHeaderedContentViewModel)?.Content as ToPriceOrderStrategyCategoryBase<ToTargetLossViewModel>;
                        if (toTgService == null)
                        {
                            return;
                        }
                        if (IsShowPosition)
                        {
                            toTgService.RaiseAccountAssetViewChanged();
                        }
                    }
                }
                catch (Exception ex)
                {

                }

            };

            // Only messages sent with AccountStockPositionView.DoubleClickToken arrive here. They
            // are ignored unless the selected tab has content, the entry carries an item, and
            // IsSameView confirms the click came from that content's own position view.
            WCATSWPF.Common.Mvvm.MessengerExtensions.Register<WCATSWPF.ViewModel.Mine.DoubleClickEntry>(WCATSWPF.Common.Mvvm.Messenger.Default, this, WCATSWPF.ViewModel.Mine.AccountStockPositionView.DoubleClickToken, (item) =>
            {
                var instance = (this.SelectedTab as TabHeaderedContentViewModel)?.Content as ToPriceOrderStrategyCategoryBase<ToTargetLossViewModel>;
                if (instance == null)
                {
                    return;
                }
                if (item?.Item == null || !instance.IsSameView(item.View))
                {
                    return;
                }

                // The dialog's subtype comes from the selected content's StrategeSubType, while
                // the switch below chooses its cast from the type field.
                var vm = new ToPriceOrderAddViewModel(instance.StrategeSubType, OprationTypeEnum.Add);

                // The row can be either a stock position or a credit position; both supply
                // account, symbol and enabled quantity.
                var row = (item.Item as AccountStockPositionViewModel) ?? (item.Item as AccountCreditPositionViewModel);
                vm.SetAccount(row.Account, row.AccountType);
                vm.SymbolFull = row.SymbolFull;

                // The enabled quantity is cast to int, so 1500.0 becomes 1500 and any fractional
                // part is dropped.
                vm.TradeAmount = (int)row.EnabledQty;
                vm.TradeSide = "2";

                //设置监控标的
                switch (type)
                {
                    // Each case sets the monitored symbol on the parameter model of its subtype
                    // and expects ParamViewModel to be that type. A type with no case leaves the
                    // symbol unset. SetSubType only ever assigns DZZS or ZZZS.
                    case DJXDStrategeSubType.SZTP:
                        {
                            ((UpOverParamViewModel)vm.ParamViewModel).MoniterSymbolFull = row.SymbolFull;
                            break;
                        }
                    case DJXDStrategeSubType.XDTP:
                        {
                            ((DownOverParamViewModel)vm.ParamViewModel).MoniterSymbolFull = row.SymbolFull;
                            break;
                        }
                    case DJXDStrategeSubType.SZQS:
                        {
                            ((RasingTrendParamViewModel)vm.ParamViewModel).MoniterSymbolFull = row.SymbolFull;
                            break;
                        }
                    case DJXDStrategeSubType.XDQS:
                        {
                            ((FallTrendParamViewModel)vm.ParamViewModel).MoniterSymbolFull = row.SymbolFull;
                            break;
                        }
                    case DJXDStrategeSubType.CGHL:
                        {
                            ((FallDownParamViewModel)vm.ParamViewModel).MoniterSymbolFull = row.SymbolFull;
                            break;
                        }
                    case DJXDStrategeSubType.CDFT:
                        {
                            ((BounceBackParamViewModel)vm.ParamViewModel).MoniterSymbolFull = row.SymbolFull;
                            break;
                        }
                    case DJXDStrategeSubType.DLXD:
                        {
                            ((EstimatedTotalAmountExceededParamViewModel)vm.ParamViewModel).MoniterSymbolFull = row.SymbolFull;
                            break;
                        }
                    case DJXDStrategeSubType.ZZZY:
                        {
                            ((ToTargetProfitRiseParamViewModel)vm.ParamViewModel).MoniterSymbolFull = row.SymbolFull;
                            break;
                        }
                    case DJXDStrategeSubType.XQZY:
                        {
                            ((ToTargetProfitHighStopParamViewModel)vm.ParamViewModel).MoniterSymbolFull = row.SymbolFull;
                            break;
                        }
                    case DJXDStrategeSubType.DZZS:
                        {
                            ((ToTargetLossDropParamViewModel)vm.ParamViewModel).MoniterSymbolFull = row.SymbolFull;
                            break;
                        }
                    case DJXDStrategeSubType.ZZZS:
                        {
                            ((ToTargetLossHighPointParamViewModel)vm.ParamViewModel).MoniterSymbolFull = row.SymbolFull;
                            break;
                        }
                }
                // The dialog is modal, so this handler does not return until the dialog closes.
                this.ShowDlg(vm);
            });

        }



        /// <summary>
        /// A blank title, or one that matches neither literal, leaves type unchanged. For example,
        /// "Res_TrackingHighStopLoss" sets ZZZS.
        /// </summary>
        private void SetSubType(string selectedTabName)
        {
            if (string.IsNullOrWhiteSpace(selectedTabName))
            {
                return;
            }
            switch (selectedTabName)
            {
                case "Res_DropToStopLossPrice":
                    {
                        type = DJXDStrategeSubType.DZZS;
                        break;
                    }
                case "Res_TrackingHighStopLoss":
                    {
                        type = DJXDStrategeSubType.ZZZS;
                        break;
                    }
            }
        }
        /// <summary>
        /// On any property change of a tab that is currently selected, the subtype is re-read from
        /// its DisplayName. For IsSelected changes, the content of a deselected tab has its layout
        /// hidden and the newly selected one has it restored. Tabs whose Content is still null are
        /// skipped.
        /// </summary>
        void Tab_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            if (sender is TabHeaderedContentViewModel)
            {
                TabHeaderedContentViewModel instance = sender as TabHeaderedContentViewModel;

                if (instance != null && instance.IsSelected)
                {
                    SetSubType(instance.DisplayName);
                }
            }

            if (e.PropertyName == "IsSelected")
            {
                var tab = sender as TabHeaderedContentViewModel;
                if (tab != null
                    && tab.Content != null)
                {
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
        }

        /// <summary>
        /// Only SelectedTab changes are handled. The title is taken from the tab's Header. A
        /// missing tab, or a header that is not a string, gives an empty or null title, which
        /// SetSubType and GetHelpText both treat as no match.
        /// </summary>
        private void ToTargetLossViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedTab")
            {
                if (SelectedTab != null)
                {
                    TabHeaderedContentViewModel selectedTab = SelectedTab as TabHeaderedContentViewModel;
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

                CurrentHelpText = this.GetHelpText(SelectedTabTitle);
            }
        }

        /// <summary>
        /// Returns the mapped help key, or an empty string for a null, empty or unmapped title.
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
            else
            {
                return string.Empty;
            }
        }

        #region 添加 命令
        private ICommand addInstanceCommand;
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
        /// Uses the subtype recorded from the last tab selection. Before any title has matched,
        /// this is the enum's default value.
        /// </summary>
        private void DoAddInstance(object paramer)
        {
            var vm = new ToPriceOrderAddViewModel(type, OprationTypeEnum.Add);

            ShowDlg(vm);
        }

        /// <summary>
        /// Opens a fixed-size 860x540 modal window centred over the main window and titled with the
        /// selected tab's title. Once the window has loaded, focus moves to the element named
        /// "_symbol" if one is found. The view model's RequestClose closes the window, which ends
        /// ShowDialog.
        /// </summary>
        private void ShowDlg(ToPriceOrderAddViewModel vm)
        {
            var window = new DefaultWindow
            {
                Title = SelectedTabTitle,
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 860,
                Height = 540,
                Content = vm
            };

            window.Loaded += (sender, arg) =>
            {
                var element = WPFHelper.FindElement<FrameworkElement>(window, "_symbol");
                if (element != null)
                {
                    element.Focus();
                }
            };

            vm.RequestClose += (o, e) =>
            {
                window.Close();
            };
            window.ShowDialog();
        }


        #endregion
        #region 导入 导出
        private ICommand _ImportCSVCommand;
        public ICommand ImportCSVCommand
        {
            get
            {
                if (_ImportCSVCommand == null)
                {
                    _ImportCSVCommand = new RelayCommand(o =>
                    {
                        // Imports into the content of whichever tab is currently selected.
                        ToPriceOrderHelper.DoImportCSVFile((ToPriceOrderStrategyCategoryBase<ToTargetLossViewModel>)((TabHeaderedContentViewModel)this.SelectedTab).Content);
                    });
                }
                return _ImportCSVCommand;
            }
        }
        private ICommand _ExportCSVCommand;
        public ICommand ExportCSVCommand
        {
            get
            {
                if (_ExportCSVCommand == null)
                {
                    // Looks up the CSV model type for the selected content's subtype. It then
                    // exports a template built from that type together with
                    // ToPriceOrderAddViewModel. Any exception, including a subtype missing from
                    // the dictionary, is shown in a message box. The command can always execute.
                    _ExportCSVCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            var vm = (ToPriceOrderStrategyCategoryBase<ToTargetLossViewModel>)((TabHeaderedContentViewModel)this.SelectedTab).Content;
                            var model = ToPriceOrderCSVImportViewModel.StrategeSubType2ModelTypeDic[vm.StrategeSubType];

                            var txtList = new System.Type[] { model, typeof(ToPriceOrderAddViewModel) };
                            WCATSWPF.Common.Helpers.ExportCsvTemplate(txtList, true, null, null);
                        }
                        catch (Exception ex)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ex.Message, true);
                        }

                    }, param =>
                    {

                        return true;
                    });
                }
                return _ExportCSVCommand;
            }
        }
        #endregion


        private ICommand _CloseHelpCommand;
        public ICommand CloseHelpCommand
        {
            get
            {
                if (_CloseHelpCommand == null)
                {
                    // The first close in this instance shows a reminder about the help icon, and
                    // later closes skip it. Every close hides the banner and saves the help-prompt
                    // parameter as "0", the value the constructor reads to decide whether help
                    // starts shown.
                    _CloseHelpCommand = new RelayCommand(param =>
                    {
                        if (this._IsNeedPromptUserAbountHelpInfo)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ClickTheQuestionMarkIconAtTheTopRightToViewTheHelpInformation"), ResourcesHelper.GetResource("Res_Remind"), true);
                            this._IsNeedPromptUserAbountHelpInfo = false;
                        }
                        IsShowHelpInfo = false;
                        SaveParam();
                    });

                }
                return _CloseHelpCommand;
            }
        }
        /// <summary>
        /// Saves only the help-prompt field, always with the value "0".
        /// </summary>
        private void SaveParam()
        {
            List<SystemParamValueField> fields = new List<SystemParamValueField>();
            WHelper.AddToSaveSystemParamValueField(fields, WCATSWPF.Const.SettingConst.Strategy_HelpPrompt, "0");

            WHelper.SaveSystemParamValueField(fields, false, false, 5000);
        }
        /// <summary>
        /// Returns the global system parameter for the key, or the default when the key is absent.
        /// In the constructor, an absent key yields "1", so help is shown.
        /// </summary>
        private static string GetParam(string key, string defaultValue = "")
        {
            var setting = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!setting.ContainsKey(key))
            {
                return defaultValue;
            }
            return setting[key];
        }
    }
}
