/*
 * Models the overseas-futures section of the asset view. A collection type groups asset rows under
 * a localized heading. Each asset row owns a fund record and can build a filtered, live-updating
 * view over the adapter's shared position list for its currency. The view shows only positions
 * whose Account and AccountType match the asset row and, for future position rows, whose
 * CurrentQty is not zero, re-checking as that quantity changes. The fund record only stores
 * balance, margin and previous-day figures, raising PropertyChanged when one changes.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using WCATSWPF;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// Being observable, a bound list updates as asset rows are added or removed; DisplayName only
    /// supplies the heading.
    /// </summary>
    public class AccountOverseaFutureAssetCollection : ObservableCollection<AccountOverseaFutureAssetViewModel>
    {
        public string DisplayName { get; set; }
        public AccountOverseaFutureAssetCollection()
        {
            // The resource is looked up once here and nothing in this type reads it again, so the
            // heading keeps the text current at construction.
            DisplayName = ResourcesHelper.GetResource("Res_OverseasFutures"); //海外期货
        }
    }

    public class AccountOverseaFutureAssetViewModel : AssetInfo
    {
        /// <summary>
        /// Created in the constructor so it is non-null by default. The public setter lets a caller
        /// swap in another instance, but this auto-property raises no change notification when that
        /// happens.
        /// </summary>
        public AccountOverseaFutureFundViewModel Fund { get; set; }
        public AccountOverseaFutureAssetViewModel()
        {
            DisplayName = ResourcesHelper.GetResource("Res_OverseasFutures"); //海外期货
            Fund = new AccountOverseaFutureFundViewModel();
        }
        /// <summary>
        /// Each call builds a new view over the same shared list, so several views with their own
        /// filters can coexist.
        /// </summary>
        public override SyncNeedListCollecitonView CreatePositionView()
        {
            // Positions come from the adapter selected by this row's Currency; the lock from the
            // adapter is the one the factory pairs with that list.
            var lst = CATSAssetAdapter.Singleton.GetPositionCollectionByMoney(Currency);
            object lstLock = CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock();
             SyncNeedListCollecitonView pView = AccountOverseaFuturePositionView.CreatePositionView(lst, lstLock);
            // Holding the view's SyncObject while configuring keeps other code that locks the same
            // object from running until the filter is in place.
            lock (pView.SyncObject)
            {
                // DeferRefresh postpones re-evaluation until the using block ends. Enabling live
                // filtering, registering the watched property and setting the filter therefore
                // cause one refresh instead of several.
                using (pView.DeferRefresh())
                {
                    // With live filtering on and CurrentQty registered, a position whose
                    // CurrentQty changes is re-filtered at once, so a row that drops to zero
                    // disappears without a manual refresh. Changes to Account or AccountType on an
                    // item are not watched.
                    pView.IsLiveFiltering = true;
                    pView.LiveFilteringProperties.Add("CurrentQty");
                    // The lambda captures this, so it reads the asset row's current Account and
                    // AccountType each time it runs, not the values at creation.
                    pView.Filter = item =>
                    {
                        var o = item as BasePositionViewModel;
                        var m = item as AccountFuturePositionViewModel;
                        // Only items that are AccountFuturePositionViewModel, including the
                        // overseas future rows, can count as zero positions; items of other types
                        // pass on the account match alone. Example: a matching account with
                        // CurrentQty 0 gives false and the row is hidden, while CurrentQty 3 gives
                        // true.
                        bool isZeroPosition = (m != null && m.CurrentQty == 0);
                        return o.Account == this.Account && o.AccountType == this.AccountType
                            && !isZeroPosition;
                    };
                }
                // Returned after the using block has been disposed, so the deferred refresh has
                // already applied the filter.
                return pView;
            }
        }
    }

    /// <summary>
    /// Extends the future fund model with more balance figures. Every property stores its value as
    /// given and none is computed from another.
    /// </summary>
    public class AccountOverseaFutureFundViewModel : AccountFutureFundViewModel
    {
        /// <summary>
        /// Each property keeps the compare-store-notify pattern: PropertyChanged fires with the
        /// literal name only when the value differs.
        /// </summary>
        public double FetchBalance
        {
            get { return _FetchBalance; }
            set
            {
                if (_FetchBalance != value)
                {
                    _FetchBalance = value;
                    OnPropertyChanged("FetchBalance");
                }
            }
        }
        private double _FetchBalance = 0;

        public double EnablBailBalance
        {
            get { return _EnablBailBalance; }
            set
            {
                if (_EnablBailBalance != value)
                {
                    _EnablBailBalance = value;
                    OnPropertyChanged("EnablBailBalance");
                }
            }
        }
        private double _EnablBailBalance = 0;

        public double Commission
        {
            get { return _Commission; }
            set
            {
                if (_Commission != value)
                {
                    _Commission = value;
                    OnPropertyChanged("Commission");
                }
            }
        }
        private double _Commission = 0;

        public double UsedBailBalance
        {
            get { return _UsedBailBalance; }
            set
            {
                if (_UsedBailBalance != value)
                {
                    _UsedBailBalance = value;
                    OnPropertyChanged("UsedBailBalance");
                }
            }
        }
        private double _UsedBailBalance = 0;

        public double UsedPurBalance
        {
            get { return _UsedPurBalance; }
            set
            {
                if (_UsedPurBalance != value)
                {
                    _UsedPurBalance = value;
                    OnPropertyChanged("UsedPurBalance");
                }
            }
        }
        private double _UsedPurBalance = 0;

        public double FrozenCash
        {
            get { return _FrozenCash; }
            set
            {
                if (_FrozenCash != value)
                {
                    _FrozenCash = value;
                    OnPropertyChanged("FrozenCash");
                }
            }
        }
        private double _FrozenCash = 0;

        public double FrozenCommission
        {
            get { return _FrozenCommission; }
            set
            {
                if (_FrozenCommission != value)
                {
                    _FrozenCommission = value;
                    OnPropertyChanged("FrozenCommission");
                }
            }
        }
        private double _FrozenCommission = 0;

        /// <summary>
        /// FrozenBalance is stored as given; nothing here adds FrozenCash and FrozenCommission into
        /// it.
        /// </summary>
        public double FrozenBalance
        {
            get { return _FrozenBalance; }
            set
            {
                if (_FrozenBalance != value)
                {
                    _FrozenBalance = value;
                    OnPropertyChanged("FrozenBalance");
                }
            }
        }
        private double _FrozenBalance = 0;

        /// <summary>
        /// EnablePurBalance, NetBuyAmount, UnFrozenBalance and PreCredit are UIPrice and start
        /// null, while the other figures are doubles starting at 0. Bindings to the former see null
        /// until they are set.
        /// </summary>
        public UIPrice EnablePurBalance
        {
            get { return _EnablePurBalance; }
            set
            {
                if (_EnablePurBalance != value)
                {
                    _EnablePurBalance = value;
                    OnPropertyChanged("EnablePurBalance");
                }
            }
        }
        private UIPrice _EnablePurBalance;

        public double BeginBalance
        {
            get { return _BeginBalance; }
            set
            {
                if (_BeginBalance != value)
                {
                    _BeginBalance = value;
                    OnPropertyChanged("BeginBalance");
                }
            }
        }
        private double _BeginBalance = 0;

        public UIPrice NetBuyAmount
        {
            get { return _NetBuyAmount; }
            set
            {
                if (_NetBuyAmount != value)
                {
                    _NetBuyAmount = value;
                    OnPropertyChanged("NetBuyAmount");
                }
            }
        }
        private UIPrice _NetBuyAmount;

        public UIPrice UnFrozenBalance
        {
            get { return _UnFrozenBalance; }
            set
            {
                if (_UnFrozenBalance != value)
                {
                    _UnFrozenBalance = value;
                    OnPropertyChanged("UnFrozenBalance");
                }
            }
        }
        private UIPrice _UnFrozenBalance;

        public double Credit
        {
            get { return _Credit; }
            set
            {
                if (_Credit != value)
                {
                    _Credit = value;
                    OnPropertyChanged("Credit");
                }
            }
        }
        private double _Credit = 0;

        public double Withdraw
        {
            get { return _Withdraw; }
            set
            {
                if (_Withdraw != value)
                {
                    _Withdraw = value;
                    OnPropertyChanged("Withdraw");
                }
            }
        }
        private double _Withdraw = 0;

        public double Deposit
        {
            get { return _Deposit; }
            set
            {
                if (_Deposit != value)
                {
                    _Deposit = value;
                    OnPropertyChanged("Deposit");
                }
            }
        }
        private double _Deposit = 0;

        public double PreBalance
        {
            get { return _PreBalance; }
            set
            {
                if (_PreBalance != value)
                {
                    _PreBalance = value;
                    OnPropertyChanged("PreBalance");
                }
            }
        }
        private double _PreBalance = 0;

        public double PreMargin
        {
            get { return _PreMargin; }
            set
            {
                if (_PreMargin != value)
                {
                    _PreMargin = value;
                    OnPropertyChanged("PreMargin");
                }
            }
        }
        private double _PreMargin = 0;

        public double PreDeposit
        {
            get { return _PreDeposit; }
            set
            {
                if (_PreDeposit != value)
                {
                    _PreDeposit = value;
                    OnPropertyChanged("PreDeposit");
                }
            }
        }
        private double _PreDeposit = 0;

        /// <summary>
        /// PreCredit is a UIPrice while Credit is a double, so the two bind to different types.
        /// </summary>
        public UIPrice PreCredit
        {
            get { return _PreCredit; }
            set
            {
                if (_PreCredit != value)
                {
                    _PreCredit = value;
                    OnPropertyChanged("PreCredit");
                }
            }
        }
        private UIPrice _PreCredit;

        public double PreMortgage
        {
            get { return _PreMortgage; }
            set
            {
                if (_PreMortgage != value)
                {
                    _PreMortgage = value;
                    OnPropertyChanged("PreMortgage");
                }
            }
        }
        private double _PreMortgage = 0;

        public double Mortgage
        {
            get { return _Mortgage; }
            set
            {
                if (_Mortgage != value)
                {
                    _Mortgage = value;
                    OnPropertyChanged("Mortgage");
                }
            }
        }
        private double _Mortgage = 0;
    }
}
