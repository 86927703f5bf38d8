/*
 * Hosts six strategy tabs whose header resource keys are also the keys of two lookup tables: one
 * to help-description keys and one to TrackingLimitInstanceType. Each tab gets a ContentGenerator
 * factory for its own sub view model. Selecting a tab refreshes CurrentHelpText from the current
 * header. Each tab's IsSelected change hides or restores that tab's content layout.
 * AddInstanceCommand looks up the instance type from the current header and shows a modal input
 * dialog for it. Whether the help panel opens at start comes from a global system parameter, and
 * closing the panel writes "0" back to that parameter.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using MessageBox = MessageBoxUtils.WPFMessageBox;

namespace WCATSWPF.ViewModel.Strategy.TrackLimit
{
    public class TrackingLimitViewModel : FrameViewModelEx
    {
        /// <summary>
        /// The tab title keys are used as tab headers and as keys in both _TitleToHelpDescDic and
        /// _TitleToSubTypeDic. Renaming one means the lookups fall back to empty help and no dialog
        /// unless all three places agree.
        /// </summary>
        private static string _BLTabTitle = "Res_SalesOfReducedProportionOfSealedOrders";
        /// <summary>
        /// 涨停最小封单数卖出
        /// </summary>
        private static string _ZSSLTabTitle = "Res_MinimumSalesOfSealedOrders";
        /// <summary>
        /// 买入收盘封住
        /// </summary>
        private static string _MRTabTitle = "Res_PurchaseOfSealingPlate";
        /// <summary>
        /// 总量买入收盘封住
        /// </summary>
        private static string _ZMLMRTabTitle = "Res_TotalVolumeBuying";
        /// <summary>
        /// 触板买入
        /// </summary>
        private static string _CBMRTitle = "Res_TouchpadBuying";
        /// <summary>
        /// 涨停价买入
        /// </summary>
        private static string _ZTMRTitle = "Res_LimitUpBuy";

        private static string _BLDesc = "Res_ClosingOrderReductionRatioSellingForThePriceLimitTargetRecordThe";

        private static string _ZSSLDesc = "Res_MinimumNumberOfSealedOrdersToSellForThePriceLimitTargetRecordThe";

        private static string _MRDesc = "Res_ClosedBoardBuyingWhenTheTransactionOfTheDesignatedSubjectMatter";

        private static string ZMLMRDesc = "Res_TotalSellingVolumeBuyingWhenTheTotalSalesVolumeInTheMarketDataOf";

        private static string _CBMRDesc = "Res_TouchBoardBuyingWhenTheTransactionOfTheDesignatedSubjectMatter";

        private static string _ZTMRDesc = "Res_LimitBuyingWhenTheSellingPriceOfTheDesignatedSubjectMatterIsThe";

        /// <summary>
        /// True until the reminder about the question-mark icon has been shown once in this
        /// session; it starts from the saved Strategy_HelpPrompt setting.
        /// </summary>
        private bool _IsNeedPromptUserAbountHelpInfo;

        public override int LayoutRegionCount
        {
            get
            {
                return 2;
            }
        }
        /// <summary>
        /// The backing field starts as true; the constructor then sets it from the saved setting.
        /// Change notification is raised only on a real change.
        /// </summary>
        public bool IsShowHelpInfo
        {
            get
            {
                return _IsShowHelpInfo;
            }
            set
            {
                if (_IsShowHelpInfo != value)
                {
                    _IsShowHelpInfo = value;
                    OnPropertyChanged(nameof(IsShowHelpInfo));
                }
            }
        }
        private string _CurrentHelpText;
        public string CurrentHelpText
        {
            get
            {
                return _CurrentHelpText;
            }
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
        /// Returns an empty string for a null or empty title and for any title not in
        /// _TitleToHelpDescDic, so callers never get null.
        /// </summary>
        private  string GetHelpText(string title)
        {
            if (string.IsNullOrEmpty(title))
            {
                return string.Empty;
            }
            if(_TitleToHelpDescDic.ContainsKey(title))
            {
                return _TitleToHelpDescDic[title];
            }
            return string.Empty;
        }
        /// <summary>
        /// Instance field initialisers run before the constructor body, so this table is ready when
        /// SelectTabChanged first fires during construction.
        /// </summary>
        private readonly IDictionary<string, string> _TitleToHelpDescDic = new Dictionary<string, string>()
        {
            {_BLTabTitle,_BLDesc },
            {_ZSSLTabTitle,_ZSSLDesc },
            {_MRTabTitle,_MRDesc },
            {_ZMLMRTabTitle,ZMLMRDesc },
            {_CBMRTitle,_CBMRDesc },
            {_ZTMRTitle,_ZTMRDesc }
        };
        private ICommand _CloseHelpCommand;
        public ICommand CloseHelpCommand
        {
            get
            {
                if (_CloseHelpCommand == null)
                {
                    // The reminder box is shown only while _IsNeedPromptUserAbountHelpInfo is
                    // true, then the flag is cleared so a later close skips it. SaveParam still
                    // runs on every close and writes "0" each time.
                    _CloseHelpCommand = new RelayCommand(param =>
                    {
                        if(_IsNeedPromptUserAbountHelpInfo)
                        {
                            MessageBox.Show(ResourcesHelper.GetResource("Res_ClickTheQuestionMarkIconAtTheTopRightToViewTheHelpInformation"), ResourcesHelper.GetResource("Res_Remind"), true);
                            _IsNeedPromptUserAbountHelpInfo = false;
                        }
                        IsShowHelpInfo = false;
                        SaveParam();
                    });
                }
                return _CloseHelpCommand;
            }
        }
        public TrackingLimitViewModel()
        {
            // A missing Strategy_HelpPrompt entry defaults to "1", so help is shown on first use;
            // any stored value other than "1" hides it and suppresses the reminder.
            _IsNeedPromptUserAbountHelpInfo = GetParam(SettingConst.Strategy_HelpPrompt, "1") == "1" ? true : false;
            IsShowHelpInfo = _IsNeedPromptUserAbountHelpInfo;
            // Attached before the tabs are added and the first one selected, so any
            // SelectTabChanged raised by those steps already updates CurrentHelpText.
            SelectTabChanged += TrackingLimitViewModel_SelectTabChanged;
            // The order of the AppendTab calls sets the tab order. The ZMLMR tab is added last,
            // even though its key is listed fourth in both dictionaries.
            AppendTab(new TabHeaderedContentViewModel()
            {
                Header = _BLTabTitle,
                Generator = new ContentGenerator(() => {
                    return new TrackingLimitBLViewModel();
                })
            });
            AppendTab(new TabHeaderedContentViewModel()
            {
                Header = _ZSSLTabTitle,
                Generator = new ContentGenerator(() => {
                    return new TrackingLimitZSSLViewModel();
                })
            });
            AppendTab(new TabHeaderedContentViewModel()
            {
                Header = _MRTabTitle,
                Generator = new ContentGenerator(() => {
                    return new TrackingLimitMRViewModel();
                })
            });
            AppendTab(new TabHeaderedContentViewModel()
            {
                Header = _CBMRTitle,
                Generator = new ContentGenerator(() => {
                    return new TrackingLimitCBMRViewModel();
                })
            });
            AppendTab(new TabHeaderedContentViewModel()
            {
                Header = _ZTMRTitle,
                Generator = new ContentGenerator(() => {
                    return new TrackingLimitZTMRViewModel();
                })
            });
            AppendTab(new TabHeaderedContentViewModel()
            {
                Header = _ZMLMRTabTitle,
                Generator = new ContentGenerator(() => {
                    return new TrackingLimitZMLMRViewModel();
                })
            });
            // Selects the BL tab, the first one appended; FirstOrDefault would give null only if
            // no tabs existed.
            SelectedTab = Tabs.FirstOrDefault();

            // Every tab appended above is a TabHeaderedContentViewModel, so the cast yields a
            // non-null tab for each handler subscription.
            foreach (var tab in Tabs)
            {
                (tab as TabHeaderedContentViewModel).PropertyChanged += Tab_PropertyChanged;
            }
            LayoutInvisible();
        }
        /// <summary>
        /// 获取当前Tab的Title
        /// </summary>
        /// <returns></returns>
        private string GetCurrentTabTitle()
        {
            // If Header is not a string, the `as string` below yields null rather than throwing.
            var tab = SelectedTab != null ? SelectedTab as TabHeaderedContentViewModel : null;
            if (tab == null)
            {
                return string.Empty;
            }
            return tab.Header as string;
        }
        private void TrackingLimitViewModel_SelectTabChanged(object sender, EventArgs e)
        {
            CurrentHelpText = GetHelpText(GetCurrentTabTitle());
        }
        private void Tab_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsSelected changes matter here. A tab whose Content has not been created yet is
            // skipped, so its layout is not toggled on that change.
            if (e.PropertyName == "IsSelected")
            {
                TabHeaderedContentViewModel tab = sender as TabHeaderedContentViewModel;
                if (tab == null || tab.Content == null)
                {
                    return;
                }
                if (tab.Content is BaseViewModel)
                {
                    var vm = tab.Content as BaseViewModel;
                    if (vm != null)
                    {
                        // A tab being deselected hides its content's layout, and the newly
                        // selected tab restores its own, so only the visible tab keeps its layout
                        // shown.
                        if (!tab.IsSelected)
                        {
                            vm.LayoutInvisible();
                        }
                        else
                        {
                            vm.RecoverLayoutVisible();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Maps each tab title to the instance type passed to TrackingLimitOpenViewModel; all six
        /// appended headers have an entry.
        /// </summary>
        private readonly IDictionary<string, TrackingLimitInstanceType> _TitleToSubTypeDic = new Dictionary<string, TrackingLimitInstanceType>
        {
            { _BLTabTitle, TrackingLimitInstanceType.BL },
            { _ZSSLTabTitle, TrackingLimitInstanceType.ZSSL },
            { _MRTabTitle, TrackingLimitInstanceType.MR },
            {_ZMLMRTabTitle,TrackingLimitInstanceType.ZMLMR },
            { _CBMRTitle, TrackingLimitInstanceType.CBMR },
            { _ZTMRTitle, TrackingLimitInstanceType.ZTMR }
        };
        private ICommand _addinstancecommand;
        /// <summary>
        /// 添加
        /// </summary>
        public ICommand AddInstanceCommand
        {
            get
            {
                if (_addinstancecommand == null)
                {
                    _addinstancecommand = new RelayCommand(o =>
                    {
                        DoAddInstance(o);
                    });
                }
                return _addinstancecommand;
            }
        }
        private void DoAddInstance(object paramer)
        {
            //弹出窗口进行输入
            string title = this.GetCurrentTabTitle();
            // A title with no entry, such as an empty string when no tab is selected, opens
            // nothing.
            if (_TitleToSubTypeDic.ContainsKey(title))
            {
                var type = _TitleToSubTypeDic[title];
                // Passes this frame's MarkVol, which starts at 100 from _MarkVol, as the dialog's
                // initial value.
                TrackingLimitOpenViewModel model = new TrackingLimitOpenViewModel(type, MarkVol);
                // BL and ZSSL dialogs are 500 high and 400 wide in Chinese or 600 otherwise; every
                // other type is 400 by 360 in any language.
                Window win = new DefaultWindow()
                {
                    Title = title,
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = type == TrackingLimitInstanceType.BL || type == TrackingLimitInstanceType.ZSSL ? (LocalizationHelper.Singleton.IsZh ? 400 : 600 ):(LocalizationHelper.Singleton.IsZh ? 400 : 400),
                    Height = type == TrackingLimitInstanceType.BL || type == TrackingLimitInstanceType.ZSSL  ? (500) : 360,
                    Content = model

                };
                // ShowDialog blocks until the window closes, which happens when the dialog's view
                // model raises RequestClose.
                model.RequestClose += (o, e) =>
                {
                    win.Close();
                };
                win.ShowDialog();

            }
        }

        public int MarkVol
        {
            get { return _MarkVol; }
            set
            {
                if (_MarkVol != value)
                {
                    _MarkVol = value;
                    OnPropertyChanged(nameof(MarkVol));
                }
            }
        }
        /// <summary>
        /// 保存参数到系统中
        /// </summary>
        private void SaveParam()
        {
            // Persists only the help-prompt setting, always as "0", so the next constructor call
            // starts with help hidden and no reminder.
            List<SystemParamValueField> vlist = new List<SystemParamValueField>();

            WHelper.AddToSaveSystemParamValueField(vlist, SettingConst.Strategy_HelpPrompt, "0");

            WHelper.SaveSystemParamValueField(vlist);
        }
        /// <summary>
        /// 获取系统参数
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private static string GetParam(string key, string defaultValue = "")
        {
            // A key absent from the global parameter dictionary returns defaultValue; a stored
            // value is returned as it is.
            ConcurrentDictionary<string, string> dic = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!dic.ContainsKey(key))
            {
                return defaultValue;
            }
            return dic[key];
        }
        bool _IsShowHelpInfo = true;
        int _MarkVol = 100;
    }
}
