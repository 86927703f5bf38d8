/*
 * Builds a fixed list of strategy category tabs, each holding a header name, icons and a generator
 * that creates the category view model only when asked. When the page loads, the default
 * collection view of that list gets a filter that shows only the categories whose privileges are
 * visible, looked up from each tab's header text. Clicking a tab runs a command that checks the
 * enable privilege, generates the content and hands it to the main window's tab frame, or
 * otherwise shows a not-authorized message. A separate converter turns a strategy status text into
 * a command caption.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class StrategyPageViewModel : FloatableViewModel
    {
        /// <summary>
        /// Created on the first get and then reused, so bindings always receive the same command
        /// instance.
        /// </summary>
        private ICommand _StrategyClickCommand;
        public ICommand StrategyClickCommand
        {
            get
            {
                if (_StrategyClickCommand == null)
                {
                    _StrategyClickCommand = new RelayCommand((o) =>
                    {
                        // A parameter that is not a HeaderedContentViewModel, including null,
                        // makes the click do nothing.
                        HeaderedContentViewModel headeredContent = o as HeaderedContentViewModel; 
                        if (headeredContent != null)
                        {
                            // The strategy type is recovered from the header text, so this relies
                            // on GetStrategyType recognizing the name that GetStrategyName
                            // produced in the constructor.
                            StrategyPrivileges strategyPrivileges = new StrategyPrivileges( StrategyInstanceViewModel.GetStrategyType(headeredContent.Header as string)); 
                            if (strategyPrivileges.IsEnable)
                            {
                                // DoGenerate has to run before Content is read, because Content is
                                // filled by the tab's generator.
                                headeredContent.DoGenerate();
                                MainWindowViewModel.Singleton.TabFrame.AddExtendModel(headeredContent.Content as BaseViewModel);
                            }
                            else
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheFunctionIsNotAuthorizedPleaseContactTheBusinessPersonnelTo"), ResourcesHelper.GetResource("Res_Remind"), true);
                            }
                        }
                    }); 
                }
                return _StrategyClickCommand;
            }
        }

        /// <summary>
        /// Assigned once in the constructor, and the list order is the tab order the view shows.
        /// </summary>
        public IEnumerable<object> Tabs { get; private set; }

        public StrategyPageViewModel()
        {
            // Five tabs are built here. Each Generator closure delays
            // StrategyCategoryViewModel.CreateInstance until DoGenerate is called, so no category
            // is built up front.
            Tabs = new List<object>()
            {
                new  TabHeaderedContentViewModel()  
                {
                    Header = StrategyInstanceViewModel.GetStrategyName( StrategyType.Alog),
                    IconSource = "/WCATSWPF;component/Image/strategy_frame.png",
                    AccentIconSource = "/WCATSWPF;component/Image/strategy_frame.png",
                    Generator = new ContentGenerator(()=>
                    { return    StrategyCategoryViewModel.CreateInstance(StrategyType.Alog);    })
                },

                new  TabHeaderedContentViewModel()  
                {
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.MultiStrategyTrade_Compose) ,
                    IconSource = "/WCATSWPF;component/Image/mulitistrategy.png",
                    AccentIconSource = "/WCATSWPF;component/Image/mulitistrategy.png" ,
                    Generator = new ContentGenerator(()=>
                    { return    StrategyCategoryViewModel.CreateInstance(StrategyType.MultiStrategyTrade_Compose);    })
                },

                new  TabHeaderedContentViewModel()  
                {
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.Buy_ScanOrder),
                    IconSource = "/WCATSWPF;component/Image/spjy.png",
                    AccentIconSource = "/WCATSWPF;component/Image/spjy.png",
                    Generator = new ContentGenerator(()=> { return    StrategyCategoryViewModel.CreateInstance(StrategyType.Buy_ScanOrder);    })
                },

                 new  TabHeaderedContentViewModel()  
                {
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.Sell_ScanOrder),
                    IconSource = "/WCATSWPF;component/Image/spjy.png",
                    AccentIconSource = "/WCATSWPF;component/Image/spjy.png",
                    Generator = new ContentGenerator(()=>
                    { return    StrategyCategoryViewModel.CreateInstance(StrategyType.Sell_ScanOrder);    })
                },

                 new  TabHeaderedContentViewModel()  
                {
                    Header = StrategyInstanceViewModel.GetStrategyName(StrategyType.GPDX),
                    IconSource = "/WCATSWPF;component/Image/spjy.png",
                    AccentIconSource = "/WCATSWPF;component/Image/spjy.png",
                    Generator = new ContentGenerator(()=> { return    StrategyCategoryViewModel.CreateInstance(StrategyType.GPDX);    })
                }
            }; 
        }

        /// <summary>
        /// Finds the tab whose header maps to the instance's StrategyType and returns its generated
        /// category. The first match wins, and the method returns null for a null instance or when
        /// no tab matches.
        /// </summary>
        public StrategyCategoryViewModel GetCategoryByInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null) return null;

            foreach(var item in Tabs)
            {
                var t = item as HeaderedContentViewModel; 
                if(item != null 
                    && StrategyInstanceViewModel.GetStrategyType(t.Header as string) == instance.StrategyType)
                {
                    // Generating here means asking for a category builds its content even if the
                    // user never clicked that tab.
                    t.DoGenerate();
                    return t.Content as StrategyCategoryViewModel;
                }
            }
            return null; 
        }
         

        /// <summary>
        /// The filter is set up before the base load runs.
        /// </summary>
        protected override void OnLoad(object param)
        {
            ConfigureView();
            base.OnLoad(param);
        }

        private void ConfigureView()
        {
            // WPF returns the same default view for the same collection instance. The null check
            // installs the filter only once, so repeated loads do not replace a filter already in
            // place.
            var view = CollectionViewSource.GetDefaultView(Tabs);
            if(view.Filter==null)
            {
                view.Filter = o =>
                {
                    var headeredContent = o as HeaderedContentViewModel;
                    if (headeredContent != null)
                    {
                        StrategyPrivileges strategyPrivileges = new StrategyPrivileges(StrategyInstanceViewModel.GetStrategyType(headeredContent.Header as string));
                        return strategyPrivileges.IsVisible;
                    }
                    // Items that are not HeaderedContentViewModel are always hidden.
                    return false;
                };
            }
        } 
    }


    /// <summary>
    /// Maps a status text to a caption: None gives the stop-all text, and Ready or Stopped give the
    /// enable-all text. Any other status, or text that is not a status, gives an empty string.
    /// </summary>
    public class StrategyStatusTextToCommandTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast sits before the try, so the catch below only covers ArgumentException
            // raised inside it.
            string status = (string)value;
            try
            {
                if (StrategyInstanceViewModel.IsStrategyStatusText(status))
                {
                    var s = StrategyInstanceViewModel.GetStrategyStatus(status); 
                    if(s==StrategyStatus.None)
                    {
                        return ResourcesHelper.GetResource("Res_StopItAll");
                    }
                    else if (s == StrategyStatus.Ready ) 
                    {
                        return ResourcesHelper.GetResource("Res_EnableAll");
                    }
                    else if(s == StrategyStatus.Stopped)
                    {
                        return ResourcesHelper.GetResource("Res_EnableAll");
                    }

                }
            }
            catch(ArgumentException)
            {
                // An ArgumentException from the status lookup falls through to the empty-string
                // result.
                ; 
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the value unchanged, with no reverse mapping from caption back to status.
            return value;
        }
    }
}
