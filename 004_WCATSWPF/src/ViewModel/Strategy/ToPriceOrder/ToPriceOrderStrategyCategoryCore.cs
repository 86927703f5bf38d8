/*
 * Provides shared view-model logic for to-price-order strategy categories. The core class fixes
 * the strategy type and records the sub type. The generic base adds a position view that is built
 * on first read, and controls a per-instance extra view with three tabs. Commands set a showing
 * flag and a tab index, and SetInstanceExtraViewTabIndex pushes them into the selected instance's
 * extra view model. Tab changes made inside that model flow back through
 * InstanceExtraViewModel_TabChangedEvent into the same index, and subclasses supply the
 * CurrentSelectedInstance that every step reads.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    public abstract class ToPriceOrderStrategyCategoryCore : StrategyCategoryViewModel
    {
        public DJXDStrategeSubType StrategeSubType { get; private set; }

        /// <summary>
        /// Always passes StrategyType.ToPriceOrder to the base, so only the sub type varies between
        /// derived categories.
        /// </summary>
        protected ToPriceOrderStrategyCategoryCore(DJXDStrategeSubType strategeSubType)
            : base(StrategyType.ToPriceOrder)
        {
            StrategeSubType = strategeSubType;
            
        }
    }
    public abstract class ToPriceOrderStrategyCategoryBase<T> : ToPriceOrderStrategyCategoryCore
        where T : IShowPosition
    {
        /// <summary>
        /// Protected backing fields let subclasses assign directly, which skips the change
        /// notifications the property setters raise.
        /// </summary>
        protected Mine.AccountAssetViewModel _AccountAssetViewModel;
        protected SyncNeedListCollecitonView _AccountAssetView;
        private bool _IsShowingInstanceExtraView = false;

        private ICommand _ShowInstanceExtraViewCommand;
        private ICommand _CloseInstanceExtraViewCommand;
        private ICommand _LeftDoubleClickCommand;
        /// <summary>
        /// Holds 0 for the FS tab, 1 for Stat and 2 for OrderList; other values are stored but
        /// select no tab.
        /// </summary>
        private int _InstanceExtraViewTabIndex;
        public T Parent { get; private set; }
        protected ToPriceOrderStrategyCategoryBase(DJXDStrategeSubType strategeSubType, T parent )
            : base(strategeSubType)
        {
            Parent = parent;
        }


        #region ''''''  仓位 

        /// <summary>
        /// 持仓模型
        /// </summary>
        public Mine.AccountAssetViewModel AccountAssetViewModel
        {
            get { return _AccountAssetViewModel; }
            set
            {
                if (!ReferenceEquals(_AccountAssetViewModel, value))
                {
                    _AccountAssetViewModel = value;
                    OnPropertyChanged("AccountAssetViewModel");
                }
            }
        }

        /// <summary>
        /// 持仓视图
        /// </summary>
        public SyncNeedListCollecitonView AccountAssetView
        {
            get
            {
                // Built on first read, and only when Parent.IsShowPosition is true; otherwise null
                // is returned and creation is retried on every later read.
                if (null == _AccountAssetView)
                {
                    if (Parent.IsShowPosition)
                    {
                        // Going through the property raises a change for AccountAssetViewModel,
                        // but the view field below is assigned directly, so no AccountAssetView
                        // change is raised here.
                        AccountAssetViewModel = new Mine.AccountAssetViewModel()
                        {
                            Account = CATSAssetAdapter._AccountSummaryString,
                            Currency = "0"
                        };
                        _AccountAssetView = AccountAssetViewModel.CreatePositionView();
                    }
                }
                return _AccountAssetView;
            }
            set
            {
                if (!ReferenceEquals(this._AccountAssetView, value))
                {
                    _AccountAssetView = value;
                    RaiseAccountAssetViewChanged();
                }
            }
        }
        internal void RaiseAccountAssetViewChanged()
        {
            this.OnPropertyChanged("AccountAssetView");
        }

        internal bool IsSameView(Mine.AccountStockPositionView view)
        {
            // Checks the field first so that the comparison never triggers the lazy creation in
            // the getter; an unbuilt view always compares as false.
            if (_AccountAssetView != null)
            {
                return ReferenceEquals(AccountAssetView, view);
            }
            return false;
        }
        #endregion


        #region //////////  扩展信息，图表------------------------------//
        /// <summary>
        /// 是否显示算法图表信息
        /// </summary>
        public bool IsShowingInstanceExtraView
        {
            get { return _IsShowingInstanceExtraView; }

            set
            {
                if (_IsShowingInstanceExtraView != value)
                {
                    _IsShowingInstanceExtraView = value;
                    OnPropertyChanged("IsShowingInstanceExtraView");
                    if (_IsShowingInstanceExtraView)
                    {
                        if (CurrentSelectedInstance != null)
                        {
                            // Records whether the extra view model was absent before IsShowingStat
                            // is set, so the handler is attached only when the model first appears
                            // here, and an existing model is not subscribed again on later
                            // reopens.
                            bool first = (CurrentSelectedInstance.InstanceExtraViewModel == null) ? true : false;
                            CurrentSelectedInstance.IsShowingStat = true;
                            if (first)
                            {
                                if (CurrentSelectedInstance.InstanceExtraViewModel != null)
                                {
                                    CurrentSelectedInstance.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                                }
                            }
                        }
                        // Applies the stored tab index to the now visible model, for example
                        // reopening after the order list was last shown selects that tab again.
                        SetInstanceExtraViewTabIndex();
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Maps the model's tab name back to an index; unknown names leave the index unchanged. For
        /// example, switching to Stat sets index 1, whose setter writes the same Stat name back,
        /// and the loop ends because the index no longer changes.
        /// </summary>
        public void InstanceExtraViewModel_TabChangedEvent(object sender, EventArgs e)
        {
            AlgoInstanceExtraViewModel model = sender as AlgoInstanceExtraViewModel;
            if (model != null)
            {
                if (model.SelectedTabName == AlgoInstanceExtraViewModel._TabName_FS)
                {
                    this.InstanceExtraViewTabIndex = 0;
                }
                else if (model.SelectedTabName == AlgoInstanceExtraViewModel._TabName_Stat)
                {
                    this.InstanceExtraViewTabIndex = 1;
                }
                else if (model.SelectedTabName == AlgoInstanceExtraViewModel._TabName_OrderList)
                {
                    this.InstanceExtraViewTabIndex = 2;
                }
            }
        }

        public abstract ToPriceOrderInstanceViewModel CurrentSelectedInstance { get; set; }


        public ICommand ShowInstanceExtraViewCommand
        {
            get
            {
                if (_ShowInstanceExtraViewCommand == null)
                {
                    _ShowInstanceExtraViewCommand = new RelayCommand(
                        (param) =>
                        {
                            // The old index is applied first when the flag turns on, then the tab
                            // is forced to 0; if it was already 0 the index setter does nothing,
                            // but the flag step has already selected FS.
                            this.IsShowingInstanceExtraView = true;
                            this.InstanceExtraViewTabIndex = 0;
                        }

                        );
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
                    _CloseInstanceExtraViewCommand = new RelayCommand(
                        (param) =>
                        {
                            // Only clears the flag; the index and the instance's IsShowingStat are
                            // kept, so the next open uses them.
                            this.IsShowingInstanceExtraView = false;
                        }

                        );
                }
                return _CloseInstanceExtraViewCommand;
            }
        }
        public ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    _LeftDoubleClickCommand = new RelayCommand(
                        (param) =>
                        {
                            this.IsShowingInstanceExtraView = true;
                            // Opens the extra view directly on the order list tab.
                            this.InstanceExtraViewTabIndex = 2;// order list
                        } );
                }
                return _LeftDoubleClickCommand;
            }
        }

        public int InstanceExtraViewTabIndex
        {
            get
            {
                return _InstanceExtraViewTabIndex;
            }
            set
            {
                // Ignores unchanged values, which stops the round trip with the tab-changed
                // handler.
                if (_InstanceExtraViewTabIndex != value)
                {
                    _InstanceExtraViewTabIndex = value;
                    OnPropertyChanged("InstanceExtraViewTabIndex");
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        /// <summary>
        /// Does nothing unless the view is showing and a selected instance has IsShowingStat set
        /// and an extra view model; index values other than 0, 1 and 2 leave the tab as it is.
        /// </summary>
        public void SetInstanceExtraViewTabIndex()
        {
            if (IsShowingInstanceExtraView)
            {
                if (CurrentSelectedInstance != null
                    && CurrentSelectedInstance.IsShowingStat)
                {
                    if (CurrentSelectedInstance.InstanceExtraViewModel != null)
                    {
                        if (_InstanceExtraViewTabIndex == 0)
                        {
                            CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_FS;
                        }
                        else if (_InstanceExtraViewTabIndex == 1)
                        {
                            CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_Stat;
                        }
                        else if (_InstanceExtraViewTabIndex == 2)
                        {
                            CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_OrderList;
                        }
                    }
                }
            }
        }
    }

}
