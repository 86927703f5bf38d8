/*
 * Category view model for the StareMarket strategy type. It owns the buy and sell view models and
 * a view over mainland stock assets. The constructor first calls MDClientBizManager.Init with a
 * callback that, on failure, posts the message to the application dispatcher. An exception thrown
 * by Init itself is discarded. It then subscribes the assets, creates BuyViewModel and
 * SellViewModel with this category as owner, and wraps Assets in a SyncNeedListCollecitonView
 * guarded by the adapter's collection lock. A failure at any of those steps shows the error and
 * leaves every later member unset.
 */
using System;
using System.Windows.Threading;
using Newtonsoft.Json;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Contracts;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.PythonBackTest;


namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    public class StareMarketCategoryViewModel : DataGridStrategyCategoryViewModel
    {
        private ViewModel.Mine.AccountStockAssetCollection assets;
        protected SyncNeedListCollecitonView _View;
        /// <summary>
        /// Fixed at three layout regions for this category.
        /// </summary>
        public override int LayoutRegionCount
        {
            get
            {
                return 3;
            }
        }
        public SyncNeedListCollecitonView View
        {
            get
            {
                return _View;
            }
            set
            {
                if(_View!=value)
                {
                    _View = value;
                    OnPropertyChanged(nameof(View));
                }
            }
        }
        public StareMarketCategoryViewModel() : base(StrategyType.StareMarket)
        {
            try
            {
                MDClientBizManager.Init((ret, msg) =>
                {
                    if (!ret)
                    {
                        // The callback may run off the UI thread, so the message box is scheduled
                        // on the application dispatcher.
                        System.CommonHelpers.TryBeginInvoke(System.Windows.Application.Current, () =>
                        {
                            // A null msg becomes an empty string so Show still gets text.
                            MessageBoxUtils.WPFMessageBox.Show(msg ?? "", System.ResourcesHelper.GetResource("Res_Error"));
                        });

                    }
                });
            }
            catch (System.Exception e1)
            {
            }
            try
            {
                assets = CATSAssetAdapter.Singleton.SubMainlandStockAssets();
                _BuyViewModel = new BuyViewModel(this);
                _SellViewModel = new SellViewModel(this);
                // Reads Assets, which returns the field assigned above, so this must come after
                // the subscription. The adapter's shared lock is passed in so the view and the
                // adapter synchronize on the same object.
                View = SyncNeedListCollecitonView.SafeCreateView(Assets, CATSAssetAdapter.Singleton._AssetCollectionSynchronizationLock);
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.Show(ex.Message ?? "", System.ResourcesHelper.GetResource("Res_Error"));
            }
        }


        protected BuyViewModel _BuyViewModel;
        public BuyViewModel BuyViewModel
        {
            get
            {
                return _BuyViewModel;
            }
            set
            {
                if (_BuyViewModel != value)
                {
                    _BuyViewModel = value;
                    OnPropertyChanged(nameof(BuyViewModel));
                }
            }
        }

        protected SellViewModel _SellViewModel;
        public SellViewModel SellViewModel
        {
            get
            {
                return _SellViewModel;
            }
            set
            {
                if (_SellViewModel != value)
                {
                    _SellViewModel = value;
                    OnPropertyChanged(nameof(SellViewModel));
                }
            }
        }

        public SyncNeedListCollecitonView StockPositionsView { get; private set; }

        public ViewModel.Mine.AccountStockAssetCollection Assets
        {
            get
            {
                return assets;
            }
            set
            {
                if (assets != value)
                {
                    assets = value;
                    OnPropertyChanged(nameof(Assets));
                }
            }
        }

        /// <summary>
        /// Accepts every instance, so this category filters nothing out.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            return true;
        }
    }
}
