/*
 * Backs the future-stock arbitrage strategy page, which has a live-grouped instance list and a
 * bottom panel for the selected instance's extra view. The panel can be opened, closed and
 * resized. Showing or hiding the extra view sets the bottom-side flag, and the flag sets the
 * bottom row height. The height setter remembers the last height used while the panel was visible,
 * so reopening restores that height.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbStrategyCategoryViewModel : StrategyCategoryViewModel
    {
        private bool _Layout_IsBottomSideVisible;
        /// <summary>
        /// This is the height restored when the panel reopens; it starts at 490 star units.
        /// </summary>
        private GridLength _Layout_LastBottomRowHeight = new GridLength(490, GridUnitType.Star);
        /// <summary>
        /// The bottom row starts collapsed at zero height.
        /// </summary>
        private GridLength _Layout_BottomRowHeight = new GridLength(0, GridUnitType.Star);
        private bool _IsShowingInstanceExtraView;
        private FutureStockArbInstanceViewModel _CurrentSelectedInstance;
        private ICommand _ShowInstanceExtraViewCommand;
        private ICommand _CloseInstanceExtraViewCommand;
        private ICommand _InstanceIDCopyCommand;

        public bool Layout_IsBottomSideVisible
        {
            get => _Layout_IsBottomSideVisible;
            set
            {
                if (_Layout_IsBottomSideVisible != value)
                {
                    _Layout_IsBottomSideVisible = value;
                    OnPropertyChanged("Layout_IsBottomSideVisible");
                    // The flag is stored before the height changes, so on hide the height setter
                    // already sees the panel as hidden and keeps the remembered height. For
                    // example, dragging to 300 px stores 300; hiding sets 0 and keeps 300; showing
                    // restores 300.
                    if (value)
                        Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                    else
                        Layout_BottomRowHeight = new GridLength(0);
                }
            }
        }

        public GridLength Layout_BottomRowHeight
        {
            get => _Layout_BottomRowHeight;
            set
            {
                if (_Layout_BottomRowHeight != value)
                {
                    _Layout_BottomRowHeight = value;
                    OnPropertyChanged("Layout_BottomRowHeight");
                    // Only heights set while the panel is visible are remembered, so collapsing to
                    // 0 never overwrites the saved height.
                    if (Layout_IsBottomSideVisible)
                    {
                        // An Auto length whose Value isn't 1 is stored as a pixel length of that
                        // value; any other length is stored as given.
                        if (value.IsAuto && value.Value != 1)
                            _Layout_LastBottomRowHeight = new GridLength(value.Value);
                        else
                            _Layout_LastBottomRowHeight = value;
                    }
                }
            }
        }

        public bool IsShowingInstanceExtraView
        {
            get { return _IsShowingInstanceExtraView; }
            set
            {
                if (_IsShowingInstanceExtraView != value)
                {
                    _IsShowingInstanceExtraView = value;
                    OnPropertyChanged("IsShowingInstanceExtraView");
                    // Opening the extra view shows the bottom panel, and closing it collapses the
                    // panel through the flag above.
                    if (_IsShowingInstanceExtraView)
                    {
                        Layout_IsBottomSideVisible = true;
                    }
                    else
                    {
                        Layout_IsBottomSideVisible = false;
                    }
                }
            }
        }

        public FutureStockArbInstanceViewModel CurrentSelectedInstance
        {
            get { return _CurrentSelectedInstance; }
            set
            {
                if (_CurrentSelectedInstance != value)
                {
                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");
                }
            }
        }

        public ICommand ShowInstanceExtraViewCommand
        {
            get
            {
                if (_ShowInstanceExtraViewCommand == null)
                    _ShowInstanceExtraViewCommand = new RelayCommand(param => { IsShowingInstanceExtraView = true; });
                return _ShowInstanceExtraViewCommand;
            }
        }

        public ICommand CloseInstanceExtraViewCommand
        {
            get
            {
                if (_CloseInstanceExtraViewCommand == null)
                    _CloseInstanceExtraViewCommand = new RelayCommand(param => { IsShowingInstanceExtraView = false; });
                return _CloseInstanceExtraViewCommand;
            }
        }

        public override int LayoutRegionCount => 2;

        public FutureStockArbStrategyCategoryViewModel() : base(StrategyType.FutureStockArbitrage)
        {
            LayoutInvisible();
        }

        protected override void DoGroup()
        {
            // Runs only when no grouping exists yet, so repeated calls don't stack extra group
            // descriptions.
            if (InstanceView != null && InstanceView.GroupDescriptions.Count == 0)
            {
                lock (InstanceView.SyncObject)
                {
                    // DeferRefresh batches the live-grouping and group-description changes into a
                    // single refresh when disposed.
                    using (InstanceView.DeferRefresh())
                    {
                        // With live grouping, an instance moves to another group when its
                        // InstanceType changes, with no manual refresh. The group key is
                        // InstanceType passed through FutureStockArbInstanceTypeUIKeyConverter.
                        InstanceView.IsLiveGrouping = true;
                        InstanceView.LiveGroupingProperties.Add("InstanceType");

                        PropertyGroupDescription groupDescription = new PropertyGroupDescription("InstanceType",
                            new FutureStockArbInstanceTypeUIKeyConverter());
                        InstanceView.GroupDescriptions.Add(groupDescription);
                    }
                }
            }
        }
        public ICommand InstanceIDCopyCommand
        {
            get
            {
                if (_InstanceIDCopyCommand == null)
                    _InstanceIDCopyCommand = new RelayCommand(param => { if (CurrentSelectedInstance == null) return;
                        System.Windows.Forms.Clipboard.SetDataObject(CurrentSelectedInstance?.InstanceID);
                        MessageBoxUtils.WPFMessageBox.ShowTimeout(null, CurrentSelectedInstance?.InstanceID, ResourcesHelper.GetResource("Res_CopySucceeded"), 1000);
                    });
                return _InstanceIDCopyCommand;
            }
        }
    }
}
