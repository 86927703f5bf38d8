/*
 * Manages the category page for this strategy: it lists only
 * ETFIndexFuturesArbitrageInstanceViewModel instances and offers a collapsible bottom pane for
 * extra instance views. The show and close commands set IsShowingInstanceExtraView. That setter
 * sets Layout_IsBottomSideVisible, which in turn sets Layout_BottomRowHeight to 0 or to the last
 * remembered height. While the pane is visible, each new height is remembered so it can be
 * restored when the pane reopens. The constructor builds a selection manager over InstanceView and
 * initialises IFArbitrageHelper, whose ETFIndexInfos the add dialog filters; an initialisation
 * failure is logged rather than thrown.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.ETFIndexFuturesArbitrage
{
    /// <summary>
    /// GaltalioETF指数域期货套利策略类型视图模型类
    /// </summary>
    public class ETFIndexFuturesArbCategoryViewModel : StrategyCategoryViewModel
    {
        private bool _Layout_IsBottomSideVisible = false;
        /// <summary>
        /// 是否底部视图可见
        /// </summary>
        public bool Layout_IsBottomSideVisible
        {
            get
            {
                return _Layout_IsBottomSideVisible;
            }
            set
            {
                if (_Layout_IsBottomSideVisible != value)
                {
                    _Layout_IsBottomSideVisible = value;
                    OnPropertyChanged("Layout_IsBottomSideVisible");

                    // Showing the pane restores the remembered height (490 px at first), and
                    // hiding it collapses the row to 0. The flag is already false when the 0 is
                    // assigned, so the collapse does not overwrite the remembered height.
                    if (value)
                    {
                        this.Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                    }
                    else
                    {
                        this.Layout_BottomRowHeight = new GridLength(0);
                    }
                }
            }
        }

        /// <summary>
        /// Starts at 490 px and is updated only while the pane is visible.
        /// </summary>
        private GridLength _Layout_LastBottomRowHeight = new GridLength(490, GridUnitType.Pixel);

        public GridLength Layout_BottomRowHeight
        {
            get
            {
                return _Layout_BottomRowHeight;
            }
            set
            {
                if (_Layout_BottomRowHeight != value)
                {
                    _Layout_BottomRowHeight = value;
                    OnPropertyChanged("Layout_BottomRowHeight");

                    // Records the height only while the pane is visible, so a hidden pane's 0 is
                    // never stored.
                    if (this.Layout_IsBottomSideVisible)
                    {
                        // An Auto length whose Value is not 1 is remembered as a pixel length of
                        // the same number; every other length is stored as given.
                        if (value.IsAuto && value.Value != 1)
                        {
                            _Layout_LastBottomRowHeight = new GridLength(value.Value);
                        }
                        else
                        {
                            _Layout_LastBottomRowHeight = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The row starts collapsed, matching the pane being hidden at first.
        /// </summary>
        private GridLength _Layout_BottomRowHeight = new GridLength(0, GridUnitType.Pixel);


        private bool _IsShowingInstanceExtraView = false;
        public bool IsShowingInstanceExtraView
        {
            get
            {
                return _IsShowingInstanceExtraView;
            }
            set
            {
                if (_IsShowingInstanceExtraView != value)
                {
                    _IsShowingInstanceExtraView = value;
                    OnPropertyChanged("IsShowingInstanceExtraView");

                    // Opening or closing the extra view is the only way this class changes pane
                    // visibility.
                    if (_IsShowingInstanceExtraView)
                    {
                        this.Layout_IsBottomSideVisible = true;
                    }
                    else
                    {
                        this.Layout_IsBottomSideVisible = false;
                    }
                }
            }
        }

        private ETFIndexFuturesArbitrageInstanceViewModel _CurrentSelectedInstance = null;
        public ETFIndexFuturesArbitrageInstanceViewModel CurrentSelectedInstance
        {
            get
            {
                return _CurrentSelectedInstance;
            }
            set
            {
                if (_CurrentSelectedInstance != value)
                {
                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");
                }
            }
        }

        private ICommand _ShowInstanceExtraViewCommand = null;
        public ICommand ShowInstanceExtraViewCommand
        {
            get
            {
                if (_ShowInstanceExtraViewCommand == null)
                {
                    _ShowInstanceExtraViewCommand = new RelayCommand(
                        param =>
                        {
                            IsShowingInstanceExtraView = true;
                        }
                        );
                }
                return _ShowInstanceExtraViewCommand;
            }
        }


        private ICommand _CloseInstanceExtraViewCommand = null;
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
                        }
                        );
                }
                return _CloseInstanceExtraViewCommand;
            }
        }

        /// <summary>
        /// 布局的窗格数量，这样多加几个子界面，将窗格数量改变
        /// </summary>
        public override int LayoutRegionCount
        {
            // This layout always has two regions.
            get { return 2; }
        }
        /// <summary>
        /// 方法：DoGroup
        /// 描述：布局：分组
        /// </summary>
        protected override void DoGroup()
        {

        }
        /// <summary>
        /// 属性：策略实例选择管理器
        /// </summary>
        public StrategyInstanceSelectionManager SelectionManager
        {
            get;
            set;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ETFIndexFuturesArbCategoryViewModel()
            : base(StrategyType.GaltalioArbitrage)
        {
            // Binds instance selection to InstanceView, sharing its SyncObject.
            SelectionManager = new StrategyInstanceSelectionManager(this.InstanceView, this.InstanceView.SyncObject);
            try
            {
                // Loads the ETF and index data that the add dialog filters by futures prefix. On
                // failure, the page still opens and the error is logged.
                IFArbitrageHelper.Init();
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEventMsgBox, "", "", ex.Message);
            }

        }

        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            // Only instances of this strategy's own instance type appear on this page.
            if (instance is ETFIndexFuturesArbitrageInstanceViewModel)
            {
                return true;
            }
            return false;
        }
    }
}
