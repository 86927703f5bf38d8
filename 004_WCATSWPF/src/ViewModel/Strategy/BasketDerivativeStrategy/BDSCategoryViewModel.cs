/*
 * Category-level view model for basket derivative strategy instances in the strategy grid. It
 * tracks whether trading supports stock accounts and refreshes that flag on every global setting
 * change. It also stores the show-time toggle in configuration, filters instances with the UI and
 * search filters, and opens the modal basket management window. Construction also initializes
 * IFArbitrageHelper, logging any exception rather than propagating it.
 */
using System;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.ViewModel.Strategy.BasketDerivativeStrategy
{
    public class BDSCategoryViewModel : DataGridStrategyCategoryViewModel
    {

        /// <summary>
        /// Batch subscription is enabled for this category, and UnSupportTradeReason supplies the
        /// related message resource.
        /// </summary>
        public override bool IsSupportBathInstanceSubscribe { get { return true; } }

        public override string UnSupportTradeReason { get { return ResourcesHelper.GetResource("Res_CurrentStrategyNotSupportSubBatch"); } }

        public BDSCategoryViewModel()
            : base(StrategyType.BasketDerivativeStrategy)
        {
            IsSupportStockAcct = BasicSettingViewModel.IsTradeSupportStockAcct();
            // The handler is stored in a field before it is registered, so this object keeps a
            // reference to it.
            _SettingChangedHandler = SettingChangedHandler;
            GlobalEventCenter.RegisterSettingEvent(_SettingChangedHandler);

            try
            {
                // A failure is logged and shown as a message, but construction still completes.
                IFArbitrageHelper.Init();
            }catch(System.Exception e)
            {
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEventMsgBox, "", "", e.Message);
            }
        }

        private bool _IsSupportStockAcct;
        public bool IsSupportStockAcct
        {
            get { return _IsSupportStockAcct; }
            set { this.UpdateProperty(ref _IsSupportStockAcct, value); }
        }

        private bool _IsShowTime;
        public bool IsShowTime
        {
            get { return _IsShowTime; }
            set
            {
                if (_IsShowTime != value)
                {
                    _IsShowTime = value;
                    this.OnPropertyChanged("IsShowTime");
                    // Writes "1" or "0" on every real change, including the change made when
                    // OnFirstLoad applies a stored value that differs from the default false.
                    WHelper.ModifyConfiguration(SettingConst.GUI_BasketDerivativeStrategy_ShowTime_Check, _IsShowTime ? "1" : "0");
                }
            }
        }

        private System.EventHandler _SettingChangedHandler = null;
        private void SettingChangedHandler(object sender, EventArgs args)
        {
            IsSupportStockAcct = BasicSettingViewModel.IsTradeSupportStockAcct();
        }

        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            return UIInstanceFilter(instance) && SearchStringFilter(instance);
        }

        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);
            // Any stored value other than "0" turns the time display on.
            IsShowTime = WHelper.GetConfigByKey(SettingConst.GUI_BasketDerivativeStrategy_ShowTime_Check) != "0";
        }

        private ICommand _PortfolioManagerCommand;
        public ICommand PortfolioManagerCommand
        {
            get
            {
                if (_PortfolioManagerCommand == null)
                {
                    // Each run opens a new modal 800x670 basket management window owned by the
                    // main window, and the content's RequestClose closes it.
                    _PortfolioManagerCommand = new RelayCommand((param) =>
                    {
                        var itemdatasource = new FutureStockArbPortfolioCollectionViewModel();

                        var window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource(ResourcesHelper.GetResource("Res_BasketManagement")),
                            ShowInTaskbar = false,
                            ResizeMode = System.Windows.ResizeMode.CanResizeWithGrip,
                            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                            Owner = System.Windows.Application.Current.MainWindow,
                            Padding = new System.Windows.Thickness(0, 0, 0, 0),
                            Width = 800,
                            Height = 670,
                            Content = itemdatasource
                        };

                        itemdatasource.RequestClose += (o, e) =>
                        {
                            window.Close();
                        };

                        window.ShowDialog();
                    });
                }
                return _PortfolioManagerCommand;
            }
        }
    }
}
