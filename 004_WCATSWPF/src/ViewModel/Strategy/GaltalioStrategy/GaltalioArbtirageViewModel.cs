/*
 * Hosts a tabbed workspace for four arbitrage strategy categories and the commands that go with
 * them. Each tab is created with a resource-key header and a generator for its category view
 * model. The selected tab's key is mapped to a GaltalioType kept in a private field, and that
 * field decides which add-instance dialog opens, which CSV template is exported and whether the
 * import control is visible. Selection reaches the field by two paths: the handler for SelectedTab
 * changes and each tab's own property-change handler. When a tab loses or gains selection, its
 * content's layout is hidden or restored.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.GaltalioStrategy.FutureRollover;
using WCATSWPF.ViewModel.Strategy.GaltalioStrategy.ETFIndexFuturesArbitrage;
using WCATSWPF.ViewModel.Strategy.GaltalioStrategy.CalendarSpreadArbitrage;
using WCATSWPF.ViewModel.Strategy.GaltalioStrategy.BasketFutturesIndexArb;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.ViewModel.Trade.Option;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy
{
    public class GaltalioArbtirageViewModel: FrameViewModelEx
    {
        public override int LayoutRegionCount => 2;

        private string _SelectedTabTitle;
        /// <summary>
        /// Holds the selected tab's header, which is a resource key such as Res_FuturesRollover and
        /// not translated text; it is empty when no tab is selected or the selected tab is not a
        /// TabHeaderedContentViewModel.
        /// </summary>
        public string SelectedTabTitle
        {
            get => _SelectedTabTitle;
            set
            {
                if (_SelectedTabTitle != value)
                {
                    _SelectedTabTitle = value;
                    OnPropertyChanged("SelectedTabTitle");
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
                    OnPropertyChanged("CurrentHelpText");
                }
            }
        }


        // 组合分类，期货展期
        private static string FuturesRollover => "Res_FuturesRollover"; 
        // 组合分类，日历价差套利
        private static string CalendarSpread => "Res_CalendarSpreadArbitrage";
        // 组合分类，ETF指数期货
        private static string ETFIndexFutures => "Res_FuturesArbitrage";
        // 组合分类，篮子期指
        private static string BasketFutures => "Res_BasketFuturesArbitrage";

        /// <summary>
        /// 多tab的实例
        /// </summary>
        public GaltalioArbtirageViewModel()
        {
            // Attached before the tabs are added and the first one is selected, so that the
            // initial selection can already set the title and the strategy type.
            PropertyChanged += GaltalioArbtirageViewModel_PropertyChanged;

            //添加我们的tab选项
            AppendTab(new TabHeaderedContentViewModel()
            {
                Header = FuturesRollover,
                Generator = () => new FutureRolloverStrategyCategoryViewModel()
            });

            // Each header also serves as the key that SetGaltalioType and GetGaltalioName match
            // on, so a header must stay equal to its static key for the add, export and
            // import-visibility logic to follow it.
            AppendTab(new TabHeaderedContentViewModel()
            {
                Header = ETFIndexFutures,
                Generator = () => new ETFIndexFuturesArbCategoryViewModel()
            });

            AppendTab(new TabHeaderedContentViewModel()
            {
                Header = CalendarSpread,
                Generator = () => new CalendarSpreadArbitrageViewModel()
            });
            
            AppendTab(new TabHeaderedContentViewModel()
            {
                Header = BasketFutures,
                Generator = () => new BasketFuturesIndexArbViewModel()
            });

            // Selects the first tab, or null when there are none; with the tabs added above this
            // is futures rollover, which matches the initial true value of IsVisibilityZQImport.
            SelectedTab = Tabs.FirstOrDefault();
            // Every tab is subscribed so that selection changes on each tab are seen directly, not
            // only through SelectedTab.
            foreach (var tab in Tabs)
            {
                (tab as TabHeaderedContentViewModel).PropertyChanged += Tab_PropertyChanged;
            }
        }

        /// <summary>
        /// Current strategy category; it is written only by SetGaltalioType and read by the add and
        /// export commands, and before any match it holds the enum's default value.
        /// </summary>
        private GaltalioType type;
        /// <summary>
        /// 根据选中tabName，设置DalphaType 
        /// </summary>
        /// <param name="selectedTabName">GaltalioType转变的模拟名字</param>
        private void SetGaltalioType(string selectedTabName)
        {
            // A blank name leaves both the type and the import visibility unchanged, and so does a
            // name that matches none of the four keys.
            if (String.IsNullOrWhiteSpace(selectedTabName))
            {
                return;
            }

            // Only the futures rollover category shows the import control; the other three hide
            // it.
            if (selectedTabName == FuturesRollover)
            {
                type = GaltalioType.FuturesRollover;
                IsVisibilityZQImport = true;
            }
            else if (selectedTabName == ETFIndexFutures)
            {
                type = GaltalioType.ETFIndexFutures;
                IsVisibilityZQImport = false;
            }
            else if (selectedTabName == CalendarSpread)
            {
                type = GaltalioType.CalendarSpread;
                IsVisibilityZQImport = false;
            }
            else if(selectedTabName == BasketFutures)
            {
                type = GaltalioType.BasketFutures;
                IsVisibilityZQImport = false;
            }
        }

        /// <summary>
        /// 取得dalphaType的资源名字
        /// </summary>
        /// <param name="type">dalpha类型</param>
        /// <returns>galtalioType的资源名字</returns>
        private string GetGaltalioName(GaltalioType type)
        {
            // Maps the enum by its name to the same resource keys that the tab headers use, and
            // returns an empty string for an unmatched value; for example,
            // GaltalioType.CalendarSpread gives Res_CalendarSpreadArbitrage.
            String result = string.Empty;
            switch (type.ToString())
            {
                case "FuturesRollover":
                    result = "Res_FuturesRollover";
                    break;
                case "CalendarSpread":
                    result = "Res_CalendarSpreadArbitrage";
                    break;
                case "ETFIndexFutures":
                    result = "Res_FuturesArbitrage";
                    break;
                case "BasketFutures":
                    result = "Res_BasketFuturesArbitrage";
                    break;
                default:
                    break;
            }
            return result;
        }

        private void Tab_PropertyChanged(object sender , PropertyChangedEventArgs e)
        {
            // This runs on a change to any property of a tab. Whenever the sender is currently
            // selected, its DisplayName is passed to SetGaltalioType, so this path only takes
            // effect when DisplayName equals one of the header keys.
            if (sender is TabHeaderedContentViewModel)
            {
                TabHeaderedContentViewModel tab = sender as TabHeaderedContentViewModel;
                if (tab != null && tab.IsSelected)
                {
                    SetGaltalioType(tab.DisplayName);
                }
            }

            // Acts only on IsSelected changes: the tab that loses selection hides its content's
            // layout and the newly selected tab restores it; tabs with null Content are skipped.
            if (e.PropertyName == "IsSelected")
            { 
                TabHeaderedContentViewModel tab = sender as TabHeaderedContentViewModel;
                if (tab == null || tab.Content == null)
                {
                    return;
                }

                if (tab.Content is BaseViewModel)
                {
                    var baseVM = tab.Content as BaseViewModel;
                    if (baseVM != null)
                    {
                        if (!tab.IsSelected)
                        {
                            baseVM.LayoutInvisible();
                        }
                        else
                        {
                            baseVM.RecoverLayoutVisible();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 选中tab变化时，更新标题和DalphaType
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GaltalioArbtirageViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to SelectedTab changes; any other property change on this view model is
            // ignored.
            if (e.PropertyName == nameof(this.SelectedTab))
            {
                if (this.SelectedTab != null)
                {
                    if (this.SelectedTab is TabHeaderedContentViewModel tab)
                    {
                        // Headers are resource keys, so the title holds the key and
                        // SetGaltalioType compares it against the constants.
                        this.SelectedTabTitle = tab.Header as string;
                        SetGaltalioType(this.SelectedTabTitle);
                    }
                    else
                    {
                        this.SelectedTabTitle = String.Empty;
                    }
                }
                else
                {
                    this.SelectedTabTitle = String.Empty;
                }
            }
        }

        private ICommand addInstanceCommand;
        /// <summary>
        /// 增加Dalpha实例的command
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
        /// Opens a modal add dialog for the current category, owned by and centred on the main
        /// window, with height 740 and width 640 in Chinese or 760 to 780 otherwise; a type
        /// matching none of the four branches opens nothing.
        /// </summary>
        private void DoAddInstance(object paramer)
        {
            if (type == GaltalioType.FuturesRollover)
            {
                //期货展期套利
                FutureRolloverAddViewModel addVM = new FutureRolloverAddViewModel();
                var window = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_FuturesRollover"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = LocalizationHelper.Singleton.IsZh ? 640 : 780,
                    Height = 740,
                    Content = addVM,
                };

                // The view model's own close request closes the window, which ends the blocking
                // ShowDialog call and returns control to the command.
                addVM.RequestClose += (o, e) =>
                    {
                        window.Close();
                    };

                window.ShowDialog();
            }
            else if (type == GaltalioType.CalendarSpread)
            {
                //日历价差套利
                var addVM = new CalendarSpreadArbitrageAddViewModel();
                var window = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_CalendarSpreadArbitrage"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = LocalizationHelper.Singleton.IsZh ? 640 : 770,
                    Height = 740,
                    Content = addVM,
                };

                addVM.RequestClose += (o, e) =>
                {
                    window.Close();
                };

                window.ShowDialog();
            }
            else if (type == GaltalioType.ETFIndexFutures)
            {
                //ETF指数期货套利
                var addVM = new ETFIndexFuturesArbAddViewModel();
                var window = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_FuturesArbitrage"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = LocalizationHelper.Singleton.IsZh ? 640 : 760,
                    Height = 740,
                    Content = addVM,
                };

                addVM.RequestClose += (o, e) =>
                    {
                        window.Close();
                    };

                window.ShowDialog();
            }
            else if(type == GaltalioType.BasketFutures)
            {
                //篮子期货
                var addVM = new BasketFuturesIndexArbAddViewModel();
                var window = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_BasketFuturesArbitrage"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = LocalizationHelper.Singleton.IsZh ? 640 : 760,
                    Height = 740,
                    Content = addVM,
                };

                addVM.RequestClose += (o, e) =>
                {
                    window.Close();
                };

                window.ShowDialog();
            }
        }

        /// <summary>
        /// 打开投资组合管理
        /// </summary>
        private ICommand _PortfolioManagerCommand;
        public ICommand PortfolioManagerCommand
        {
            get
            {
                if (_PortfolioManagerCommand == null)
                {
                    // Opens a resizable modal basket management window with no padding; it does
                    // not depend on the selected category.
                    _PortfolioManagerCommand = new RelayCommand(param =>
                    {
                        FutureStockArbPortfolioCollectionViewModel vm = new FutureStockArbPortfolioCollectionViewModel();
                        var window = new DefaultWindow()
                        {
                            Title = ResourcesHelper.GetResource("Res_BasketManagement"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.CanResizeWithGrip,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Padding = new Thickness(0),
                            Width = 800,
                            Height = 670,
                            Content = vm,
                        };
                        vm.RequestClose += (o, e) =>
                        {
                            window.Close();
                        };
                        window.ShowDialog();

                    });
                }

                return _PortfolioManagerCommand;
            }
        }

        /// <summary>
        /// 对应高级策略里的导出样例的逻辑
        /// </summary>
        private ICommand _ExportCSVCommand;
        public ICommand ExportCSVCommand
        {
            get
            {
                if (_ExportCSVCommand == null)
                {
                    _ExportCSVCommand = new RelayCommand(
                                param =>
                                {
                                    try
                                    {
                                        // The category's resource key looks up the CSV model type,
                                        // and if the lookup or the export throws, only the
                                        // exception message is shown and nothing is exported.
                                        var csvEntiesType = GaltalioCSVImportViewModel.StrategeSubType2ModelTypeDic[GetGaltalioName(type)];
                                        // 导出
                                        Helpers.ExportCsvTemplate(new Type[] { csvEntiesType }, true);
                                    }
                                    catch (System.Exception ex)
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show(ex.Message, true); 
                                    }
                                },
                                param =>
                                {
                                    // Always enabled, whatever category is selected.
                                    return true;
                                }
                    );
                }
                return _ExportCSVCommand;
            }
        }

        /// <summary>
        /// 导入 CSV 命令
        /// </summary>
        private ICommand _ImportCSVCommand;
        public ICommand ImportCSVCommand
        {
            get
            {
                if (_ImportCSVCommand == null)
                {
                    _ImportCSVCommand = new RelayCommand(o =>
                    {
                        // Import receives no category from this view model, unlike export.
                        GaltalioHelper.DoImportCSVFile();
                    });
                }
                return _ImportCSVCommand;
            }
        }

        /// <summary>
        /// Starts true because the first tab, futures rollover, is selected at construction; after
        /// that, SetGaltalioType updates it on each recognised selection.
        /// </summary>
        private bool _IsVisibilityZQImport =true;
        public bool IsVisibilityZQImport
        {
            get => _IsVisibilityZQImport;
            set
            {
                if (_IsVisibilityZQImport != value)
                {
                    _IsVisibilityZQImport = value;
                    OnPropertyChanged("IsVisibilityZQImport");
                }
            }
        }
    }
}
