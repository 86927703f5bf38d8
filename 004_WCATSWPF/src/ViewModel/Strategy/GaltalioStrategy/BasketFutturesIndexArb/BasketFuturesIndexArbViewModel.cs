/*
 * Manages the screen for basket futures index arbitrage instances, on top of
 * StrategyCategoryViewModel. It keeps only BasketFuturesIndexArbInstanceViewModel instances,
 * applies no grouping and reports two layout regions. A bottom drawer is driven in a chain: the
 * show and close commands set IsShowingInstanceExtraView, which sets Layout_IsBottomSideVisible,
 * which sets Layout_BottomRowHeight to zero or to the last remembered height. The constructor
 * attaches a selection manager to the base InstanceView and runs IFArbitrageHelper.Init, logging
 * rather than throwing on failure.
 */
using System;
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.BasketFutturesIndexArb
{
    public class BasketFuturesIndexArbViewModel : StrategyCategoryViewModel
    {
        /// <summary>
        /// Remembered drawer height, restored on each show. It starts at 490 pixels and is replaced
        /// by any height set while the drawer is open.
        /// </summary>
        GridLength _Layout_LastBottomRowHeight = new GridLength(490, GridUnitType.Pixel);//当弹窗中内容最大化时，底部区域需要的固定高度，由于最大化按钮和抽屉按钮要互斥，所以目前只有抽屉按钮有对应的值
        /// <summary>
        /// Starts at zero to match the drawer flag's default of false, so the drawer is closed at
        /// first.
        /// </summary>
        GridLength _Layout_BottomRowHeight = new GridLength(0, GridUnitType.Pixel);
        /// <summary>
        /// 展开/收起抽屉按钮，会通过改变布局来控制是否显示
        /// </summary>
        public bool Layout_IsBottomSideVisible
        {
            get => _Layout_IsBottomSideVisible;
            set
            {
                if (_Layout_IsBottomSideVisible != value)
                {
                    // The flag is stored before the height changes. When hiding, the height setter
                    // sees false and keeps the remembered height instead of overwriting it with 0.
                    // When showing, it sees true and stores the restored value again, which
                    // changes nothing.
                    _Layout_IsBottomSideVisible = value;

                    OnPropertyChanged("Layout_IsBottomSideVisible");

                    if (value)//变了之后要联动改底部区域
                    {
                        Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                    }
                    else
                    {
                        Layout_BottomRowHeight = new GridLength(0);//隐藏的时候就是0
                    }
                }
            }
        }
        bool _Layout_IsBottomSideVisible;

        /// <summary>
        /// 底部区域的高度
        /// </summary>
        public GridLength Layout_BottomRowHeight
        {
            get => _Layout_BottomRowHeight;
            set
            {
                if (_Layout_BottomRowHeight != value)
                {
                    _Layout_BottomRowHeight = value;

                    OnPropertyChanged("Layout_BottomRowHeight");

                    // Only heights set while the drawer is open are remembered; for example,
                    // resizing it to 300 pixels makes the next show restore 300.
                    if (Layout_IsBottomSideVisible)//只有有区域的时候才需要算这个公式
                    {
                        // An auto length whose Value is not 1.0 is remembered as a pixel length of
                        // that Value; any other length is kept as given.
                        if (value.IsAuto && value.Value != 1.0)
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

        bool _IsShowingInstanceExtraView;
        /// <summary>
        /// 控制实例附属信息（如算法监控窗口）是否正在显示；
        /// 因为这部分区域需要右浮动弹出，所以需要记录该弹窗是否开启
        /// </summary>
        public bool IsShowingInstanceExtraView
        {
            get => _IsShowingInstanceExtraView;
            set
            {
                if (_IsShowingInstanceExtraView != value)
                {
                    _IsShowingInstanceExtraView = value;
                    OnPropertyChanged("IsShowingInstanceExtraView");

                    // Opening the extra view opens the drawer and closing it closes it, regardless
                    // of how the drawer was toggled before.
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

        BasketFuturesIndexArbInstanceViewModel _CurrentSelectedInstance;
        /// <summary>
        /// 当前选中的实例
        /// </summary>
        public BasketFuturesIndexArbInstanceViewModel CurrentSelectedInstance
        {
            get => _CurrentSelectedInstance;
            set
            {
                if (this._CurrentSelectedInstance != value)
                {
                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");
                }
            }
        }

        ICommand _ShowInstanceExtraViewCommand;
        /// <summary>
        /// 展示实例附属页面
        /// </summary>
        public ICommand ShowInstanceExtraViewCommand
        {
            get
            {
                // Commands are created on first read and cached, so bindings share one instance.
                if (_ShowInstanceExtraViewCommand == null)
                {
                    _ShowInstanceExtraViewCommand = new RelayCommand((param) =>
                    {
                        IsShowingInstanceExtraView = true;
                    });
                }
                return _ShowInstanceExtraViewCommand;
            }
        }

        ICommand _CloseInstanceExtraViewCommand;
        public ICommand CloseInstanceExtraViewCommand
        {
            get
            {
                if (_CloseInstanceExtraViewCommand == null)
                {
                    _CloseInstanceExtraViewCommand = new RelayCommand((param) =>
                    {
                        IsShowingInstanceExtraView = false;
                    });
                }
                return _CloseInstanceExtraViewCommand;
            }
        }

        public override int LayoutRegionCount { get => 2; }

        public StrategyInstanceSelectionManager SelectionManager { get; set; }

        public BasketFuturesIndexArbViewModel() : base(WCATSWPF.ViewModel.StrategyType.GaltalioArbitrage)
        {
            //初始化实例选择管理器
            SelectionManager = new StrategyInstanceSelectionManager(this.InstanceView, this.InstanceView.SyncObject);
            //初始化base的一些信息            
            try
            {
                // A failure in IFArbitrageHelper.Init is logged with only its message, and
                // construction continues, so the view model is still created when Init throws.
                IFArbitrageHelper.Init();
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEventMsgBox, "", "", ex.Message);
            }
        }

        /// <summary>
        /// Limits the base instance view to this strategy's instance type; any other
        /// StrategyInstanceViewModel is filtered out.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
            => instance is BasketFuturesIndexArbInstanceViewModel;

        /// <summary>
        /// Empty override, so no grouping is applied to the instance view.
        /// </summary>
        protected override void DoGroup() {}
    }
}
