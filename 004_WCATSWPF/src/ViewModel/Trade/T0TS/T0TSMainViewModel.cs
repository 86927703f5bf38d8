/*
 * Backs a T0TS main view with two tabs, current positions and transaction statistics. Their view
 * models are built by generators and share one T0TSAccountInfo object. Either tab can be generated
 * and floated into its own window, found by its header key. When Symbol is set to a non-empty
 * symbol that the market data manager knows, an action handed to T0TSUtils.BeginInvoke opens a
 * trade window for it and then clears Symbol.
 */
using CATSBizManager_CSharp;
using CATSUpdateDll;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    public class T0TSMainViewModel : CloseableViewModel
    {
        private string _Symbol;
        public string Symbol
        {
            get
            {
                return _Symbol;
            }
            set
            {
                if(_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged(nameof(Symbol));
                }
            }
        }
        /// <summary>
        /// Floated tabs open in a T0TSBaseWindow.
        /// </summary>
        public FrameViewModelEx Frame { get; private set; } = new FrameViewModelEx()
        {
            FloatWindowType = typeof(T0TSBaseWindow)
        };

        /// <summary>
        /// Passed to both tab generators, so the position and statistics views work on the same
        /// object.
        /// </summary>
        public T0TSAccountInfo AccountInfo { get; private set; } = new T0TSAccountInfo();
        public T0TSMainViewModel()
        {
            PropertyChanged += T0TSMainViewModel_PropertyChanged;
            Frame.AppendTab(new TabHeaderedContentViewModel()
            {
                Header = "Res_CurrentPosition",
                IconSource = "/WCATSWPF;component/Image/asseticon.png",
                AccentIconSource = "/WCATSWPF;component/Image/asseticonaccent.png",
                Generator = () =>
                {
                    return new T0TSPositionShowViewModel(AccountInfo);
                },
            });

            Frame.AppendTab(new TabHeaderedContentViewModel()
            {
                Header = "Res_TransactionStatistics",
                IconSource = "/WCATSWPF;component/Image/statis.png",
                AccentIconSource = "/WCATSWPF;component/Image/statisaccent.png",
                Generator = () =>
                {
                    return new T0TSAccountStatisInfoShowViewModel(AccountInfo);
                },
            });

            // Selects the positions tab, the first one appended.
            Frame.SelectedTab = Frame.Tabs.FirstOrDefault();
        }

        public Window FloatPositionToWindow(bool initSize, double left, double top, double width, double height)
        {
            // Tabs are found by their header resource key, so these strings must match the ones
            // set in the constructor.
            var tab = Frame.Tabs.FirstOrDefault(x => (string)((TabHeaderedContentViewModel)x).Header == "Res_CurrentPosition");
            if (tab != null)
            {
                ((TabHeaderedContentViewModel)tab).DoGenerate();
                // Runs the tab's generate step before floating. Returns null when no tab has this
                // header.
                return Frame.FloatToWindow(tab, initSize, left, top, width, height);
            }
            return null;
        }

        public Window FloatAccountStatisInfoToWindow(bool initSize, double left, double top, double width, double height)
        {
            var tab = Frame.Tabs.FirstOrDefault(x => (string)((TabHeaderedContentViewModel)x).Header == "Res_TransactionStatistics");
            if (tab != null)
            {
                ((TabHeaderedContentViewModel)tab).DoGenerate();
                return Frame.FloatToWindow(tab, initSize, left, top, width, height);
            }
            return null;
        }

        private void T0TSMainViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Symbol))
            {
                // Empty or unknown symbols are ignored. Clearing Symbol inside the action raises
                // this handler again, but the empty value stops there.
                if (!string.IsNullOrEmpty(this.Symbol) && CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(_Symbol) != null)
                {
                    T0TSUtils.BeginInvoke(() =>
                    {
                        T0TSUtils.ShowTradeWindowCommand.Execute(Symbol);
                        Symbol = string.Empty;
                    });
                }
            }
        }
    }
}
