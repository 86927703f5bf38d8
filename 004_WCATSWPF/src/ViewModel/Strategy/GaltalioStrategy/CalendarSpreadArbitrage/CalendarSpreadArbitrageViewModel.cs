/*
 * Category view model for calendar-spread instances. It registers under
 * StrategyType.GaltalioArbitrage, admits only CalendarSpreadArbitrageInstanceViewModel through
 * InstanceFilter and reports a two-region layout. Showing or closing the extra instance view sets
 * IsShowingInstanceExtraView, which drives Layout_IsBottomSideVisible. That flag in turn sets
 * Layout_BottomRowHeight either to a remembered height or to zero. The height setter records new
 * heights only while the bottom side is visible, so a height the user resizes to survives a hide
 * and show.
 */
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;
using System.Windows;
using System.Windows.Input;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.CalendarSpreadArbitrage
{
    public class CalendarSpreadArbitrageViewModel : StrategyCategoryViewModel
    {
        public CalendarSpreadArbitrageViewModel() : base(StrategyType.GaltalioArbitrage)
        {
            // Runs after the base constructor. It wraps the base class's InstanceView and its
            // SyncObject in a selection manager for the two regions reported by LayoutRegionCount.
            this.SelectionManager = new StrategyInstanceSelectionManager(this.InstanceView, this.InstanceView.SyncObject);
        }

        #region Layout Related

        private bool _IsShowingInstanceExtraView;
        public bool IsShowingInstanceExtraView
        {
            get { return _IsShowingInstanceExtraView; }
            set
            {
                if (_IsShowingInstanceExtraView != value)
                {
                    _IsShowingInstanceExtraView = value;
                    OnPropertyChanged("IsShowingInstanceExtraView");

                    // The bottom side is visible exactly when the extra view is shown; this keeps
                    // the two flags in step.
                    if (_IsShowingInstanceExtraView)
                        this.Layout_IsBottomSideVisible = true;
                    else this.Layout_IsBottomSideVisible = false;
                }
            }
        }

        /// <summary>
        /// The height restored when the bottom side reappears. It starts at 490 pixels and is
        /// overwritten whenever Layout_BottomRowHeight changes while the side is visible.
        /// </summary>
        private GridLength _Layout_LastBottomRowHeight = new GridLength(490, GridUnitType.Pixel);
        /// <summary>
        /// The current bottom row height. It starts at 0, so the row is collapsed until the extra
        /// view is first shown.
        /// </summary>
        private GridLength _Layout_BottomRowHeight = new GridLength(0, GridUnitType.Pixel);

        /// <summary>
        /// 主内容布局 上下部分是否显示
        /// </summary>
        private bool _Layout_IsBottomSideVisible;
        public bool Layout_IsBottomSideVisible
        {
            get { return _Layout_IsBottomSideVisible; }
            set
            {
                if (_Layout_IsBottomSideVisible != value)
                {
                    // The flag is stored before the height changes, and this order matters. On
                    // hide, the height setter already sees the side as invisible and does not
                    // record 0 as the last height. The next show therefore restores the earlier
                    // value, for example 490, rather than 0.
                    _Layout_IsBottomSideVisible = value;
                    OnPropertyChanged("Layout_IsBottomSideVisible");

                    if (value)
                    {
                        Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                    }
                    else
                    {
                        Layout_BottomRowHeight = new GridLength(0);
                    }
                }
            }
        }

        /// <summary>
        /// 主内容布局 底部Row的高度
        /// </summary>
        public GridLength Layout_BottomRowHeight
        {
            get { return _Layout_BottomRowHeight; }
            set
            {
                if (_Layout_BottomRowHeight != value)
                {
                    _Layout_BottomRowHeight = value;
                    OnPropertyChanged("Layout_BottomRowHeight");

                    if (this.Layout_IsBottomSideVisible)
                    {
                        // An Auto length whose Value is not 1 is remembered as a pixel length of
                        // that Value. Any other length is remembered unchanged.
                        if (value.IsAuto && value.Value != 1)
                        {
                            _Layout_LastBottomRowHeight = new GridLength(value.Value);
                        }
                        else _Layout_LastBottomRowHeight = value;
                    }
                }
            }
        }

        #endregion

        #region 当前选中的实例
        /// <summary>
        /// Holds the grid's selection. It may be null when nothing is selected, so readers must
        /// check it before use.
        /// </summary>
        private CalendarSpreadArbitrageInstanceViewModel _CurrentSelectedInstance;
        /// <summary>
        /// 当前Grid选中的实例
        /// 可以为null
        /// </summary>
        public CalendarSpreadArbitrageInstanceViewModel CurrentSelectedInstance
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
        #endregion

        #region 相关命令
        private ICommand _ShowInstanceExtraViewCommand;
        public ICommand ShowInstanceExtraViewCommand
        {
            get
            {
                if (_ShowInstanceExtraViewCommand == null)
                {
                    // Created on first access and then cached. Executing it shows the bottom side
                    // through IsShowingInstanceExtraView; the close command below does the
                    // reverse.
                    _ShowInstanceExtraViewCommand = new RelayCommand(
                        param =>
                        {
                            IsShowingInstanceExtraView = true;
                        });
                }
                return _ShowInstanceExtraViewCommand;
            }
        }

        private ICommand _CloseInstanceExtraViewCommand;
        public ICommand CloseInstanceExtraViewCommand
        {
            get
            {
                if (_CloseInstanceExtraViewCommand == null)
                {
                    _CloseInstanceExtraViewCommand = new RelayCommand(
                        param =>
                        {
                            IsShowingInstanceExtraView = false;
                        });
                }
                return _CloseInstanceExtraViewCommand;
            }
        }
        #endregion

        #region 分区需求的例子
        /// <summary>
        /// Two regions, matching the selection manager created in the constructor.
        /// </summary>
        public override int LayoutRegionCount{
            get { return 2;}
        }

        /// <summary>
        /// 策略分区管理器 支持两个分区的情况
        /// </summary>
        public StrategyInstanceSelectionManager SelectionManager { get; set; }
        #endregion

        /// <summary>
        /// Only calendar-spread instances appear in this category; instances of other strategies
        /// are filtered out.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            return instance is CalendarSpreadArbitrageInstanceViewModel;
        }

        /// <summary>
        /// No grouping is applied for this category.
        /// </summary>
        protected override void DoGroup()
        {
        }
    }
}
