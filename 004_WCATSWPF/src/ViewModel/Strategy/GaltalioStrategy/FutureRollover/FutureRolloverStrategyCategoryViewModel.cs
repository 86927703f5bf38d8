/*
 * Drives the Future Rollover strategy category panel: it keeps only
 * FutureRolloverInstanceViewModel instances from the base category, holds the selected instance
 * and a selection manager, and controls a collapsible bottom region. The show and close commands
 * set IsShowingInstanceExtraView, which sets Layout_IsBottomSideVisible, which sets
 * Layout_BottomRowHeight to the remembered height or to zero. While the region is visible, heights
 * pushed back from the view are remembered, so a resized region reopens at its last size.
 */
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.GaltalioStrategy;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.FutureRollover
{
    public class FutureRolloverStrategyCategoryViewModel : StrategyCategoryViewModel
    {
        /// <summary>
        /// Height restored when the region is shown; starts at 490 pixels and changes only while
        /// the region is visible.
        /// </summary>
        private GridLength _Layout_LastBottomRowHeight = new GridLength(490);
        private GridLength _Layout_BottomRowHeight = new GridLength(0);
        private bool _Layout_IsBottomSideVisible;
        private bool _IsShowingInstanceExtraView;
        private FutureRolloverInstanceViewModel _CurrentSelectedInstance;


        private ICommand _ShowInstanceExtraViewCommand;
        private ICommand _CloseInstanceExtraViewCommand;

        public bool Layout_IsBottomSideVisible
        {
            get => _Layout_IsBottomSideVisible;
            set
            {
                if (_Layout_IsBottomSideVisible != value)
                {
                    // The flag is stored before the height changes. On hide, the zero height is
                    // therefore set while the flag is already false, so it is not remembered.
                    _Layout_IsBottomSideVisible = value;
                    OnPropertyChanged("Layout_IsBottomSideVisible");
                    if (value)
                    { Layout_BottomRowHeight = _Layout_LastBottomRowHeight; }
                    else
                    { Layout_BottomRowHeight = new GridLength(0); }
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
                    if (Layout_IsBottomSideVisible)
                    {
                        // An Auto length whose Value is not 1 is remembered as a pixel length of
                        // that Value; other lengths are kept as given. Example: dragging the row
                        // to 300 pixels while visible makes the next show restore 300.
                        if (value.IsAuto && value.Value != 1)
                        { _Layout_LastBottomRowHeight = new GridLength(value.Value); }
                        else
                        { _Layout_LastBottomRowHeight = value; }
                    }
                }
            }
        }

        public bool IsShowingInstanceExtraView
        {
            get => _IsShowingInstanceExtraView;
            set
            {
                if (_IsShowingInstanceExtraView != value)
                {
                    _IsShowingInstanceExtraView = value;
                    OnPropertyChanged("IsShowingInstanceExtraView");
                    // Keeps the bottom region in step with the extra view: showing opens it,
                    // closing collapses it.
                    if (_IsShowingInstanceExtraView)
                    { Layout_IsBottomSideVisible = true; }
                    else
                    { Layout_IsBottomSideVisible = false; }
                }

            }
        }
        public FutureRolloverInstanceViewModel CurrentSelectedInstance
        {
            get => _CurrentSelectedInstance;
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
                {
                    // Created on first read and then cached, as is the close command below.
                    _ShowInstanceExtraViewCommand = new RelayCommand(param =>
                    {
                        IsShowingInstanceExtraView = true;
                    });
                }
                return _ShowInstanceExtraViewCommand;
            }
        }
        public ICommand CloseInstanceExtraViewCommand
        {
            get
            {
                if (_CloseInstanceExtraViewCommand == null)
                {
                    _CloseInstanceExtraViewCommand = new RelayCommand(param =>
                    {
                        IsShowingInstanceExtraView = false;
                    });
                }
                return _CloseInstanceExtraViewCommand;
            }
        }
        public override int LayoutRegionCount
        {
            get => 2;
        }
        public StrategyInstanceSelectionManager SelectionManager { get; set; }

        public FutureRolloverStrategyCategoryViewModel() : base(StrategyType.GaltalioArbitrage)
        {
            // Built over the base class's InstanceView and its SyncObject, so both must exist once
            // the base constructor has run.
            SelectionManager = new StrategyInstanceSelectionManager(this.InstanceView, this.InstanceView.SyncObject);
            LayoutInvisible();
        }

        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            // Any other StrategyInstanceViewModel subtype is rejected, and so is null.
            return instance is FutureRolloverInstanceViewModel;
        }

        protected override void DoGroup()
        {

        }
    }
}
