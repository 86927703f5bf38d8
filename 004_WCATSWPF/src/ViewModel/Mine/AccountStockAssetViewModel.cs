/*
 * Exposes a stock account's funds to the UI as UI_* properties and builds the position view and
 * position snapshot for that account. Each UI_* getter checks, in order, a value pinned through
 * its own setter, a missing Fund, and the IsA5GGT switch. Only then does it read the matching
 * AccountStockFundViewModel property, using the A5GGT* counterpart or a fixed 0/NaN when IsA5GGT
 * is true. Fund_PropertyChanged turns the fund's change notifications into UI_* names, and a
 * change of Fund, AccountType or IsA5GGT re-raises every UI_* name. CreatePositionView and
 * GetPositionsCopy pick the same shared position collection from CATSAssetAdapter.Singleton and
 * apply the same account filter, one as a live view and the other as a list.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountStockAssetViewModel : AssetInfo
    {
        /// <summary>
        /// Current fund source; every UI_* getter without a pinned value reads it, and the Fund
        /// setter keeps this object subscribed to its PropertyChanged.
        /// </summary>
        private AccountStockFundViewModel _fund;
        /// <summary>
        /// Pinned values, one per UI_* property: while one is non-null, its getter returns it and
        /// ignores Fund and IsA5GGT. Each setter takes a plain double, so once assigned the pin
        /// stays in place; Fund changes still raise the UI_* notification, but the getter keeps
        /// returning the pinned number.
        /// </summary>
        private double? _UI_BeginBalance_Override;
        private double? _UI_CurrentBalance_Override;
        private double? _UI_EnabledBalance_Override;
        private double? _UI_FetchBalance_Override;
        private double? _UI_FrozenBalance_Override;
        private double? _UI_AccountAsset_Override;
        private double? _UI_StockMaketValue_Override;
        private double? _UI_FundMaketValue_Override;
        private double? _UI_RepurchaseMaketValue_Override;
        private double? _UI_MarketValue_Override;
        /// <summary>
        /// This pin is a reference type, so unlike the double? fields it is cleared again by a null
        /// assigned through UI_IncomeBalance.
        /// </summary>
        private Common.UIPrice _UI_IncomeBalance_Override;
        private double? _UI_MarketValueToFundAccountAssetRatio_Override;
        /// <summary>
        /// Read only when choosing the position collection for A5, RISKFILL0, ZYA8 and SELREVEX
        /// accounts, where "2" selects the "2" collection; any other value, null included, leaves
        /// the choice to the GGT test and Currency.
        /// </summary>
        public string AssetCurrency
        {
            get;
            set;
        }
        /// <summary>
        /// Switches every UI_* getter between the regular figures and the A5GGT* ones. It is an
        /// auto-property, so setting it raises nothing; the UI_* refresh in OnPropertyChanged runs
        /// only when "IsA5GGT" is raised explicitly.
        /// </summary>
        public bool IsA5GGT
        {
            get;
            set;
        }
        /// <summary>
        /// Assigning through the Fund setter rather than the field attaches the PropertyChanged
        /// handler, so later changes in the fresh, zeroed fund reach the UI_* properties.
        /// </summary>
        public AccountStockAssetViewModel()
        {
            DisplayName = ResourcesHelper.GetResource("Res_Stocks");
            Fund = new AccountStockFundViewModel();
        }

        public AccountStockFundViewModel Fund
        {
            get
            {
                return _fund;
            }
            set
            {
                // Reassigning the same instance does nothing, which keeps the handler from being
                // attached twice and skips the notification burst below.
                if (_fund != value)
                {
                    // Detach from the old fund first; otherwise its later changes would keep
                    // raising UI_* notifications here, and its event would keep holding a
                    // reference to this view model.
                    if (_fund != null)
                    {
                        _fund.PropertyChanged -= Fund_PropertyChanged;
                    }

                    _fund = value;

                    if (_fund != null)
                    {
                        _fund.PropertyChanged += Fund_PropertyChanged;
                    }

                    // Every UI_* getter reads Fund or checks it for null, so all of them are
                    // re-raised, not just "Fund".
                    OnPropertyChanged("Fund");
                    OnPropertyChanged("UI_BeginBalance");
                    OnPropertyChanged("UI_CurrentBalance");
                    OnPropertyChanged("UI_EnabledBalance");
                    OnPropertyChanged("UI_FetchBalance");
                    OnPropertyChanged("UI_FrozenBalance");
                    OnPropertyChanged("UI_AccountAsset");
                    OnPropertyChanged("UI_StockMaketValue");
                    OnPropertyChanged("UI_FundMaketValue");
                    OnPropertyChanged("UI_RepurchaseMaketValue");
                    OnPropertyChanged("UI_MarketValue");
                    OnPropertyChanged("UI_IncomeBalance");
                    OnPropertyChanged("UI_MarketValueToFundAccountAssetRatio");
                }
            }
        }

        /// <summary>
        /// Translates a fund property name into the UI_* name whose getter reads it. Names with no
        /// branch here, such as EnableBailBalance, raise nothing on this object.
        /// </summary>
        private void Fund_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BeginBalance")
            {
                OnPropertyChanged("UI_BeginBalance");
            }
            else if (e.PropertyName == "CurrentBalance")
            {
                OnPropertyChanged("UI_CurrentBalance");
            }
            else if (e.PropertyName == "EnabledBalance" || e.PropertyName == "CurrMargin")
            {
                // CurrMargin is forwarded too because UI_EnabledBalance reads it when IsA5GGT is
                // true.
                OnPropertyChanged("UI_EnabledBalance");
            }
            else if (e.PropertyName == "FetchBalance")
            {
                OnPropertyChanged("UI_FetchBalance");
            }
            else if (e.PropertyName == "FrozenBalance")
            {
                OnPropertyChanged("UI_FrozenBalance");
            }
            else if (e.PropertyName == "StockMaketValue" || e.PropertyName == "A5GGTStockMaketValue")
            {
                // The regular name and the A5GGT* name both raise the same UI_* name whichever
                // mode is active; a change to the unused one only makes bindings re-read an
                // unchanged value.
                OnPropertyChanged("UI_StockMaketValue");
            }
            else if (e.PropertyName == "AccountAsset")
            {
                OnPropertyChanged("UI_AccountAsset");
            }
            else if (e.PropertyName == "FundMaketValue" || e.PropertyName == "A5GGTFundMaketValue")
            {
                OnPropertyChanged("UI_FundMaketValue");
            }
            else if (e.PropertyName == "RepurchaseMaketValue" || e.PropertyName == "A5GGTRepurchaseMaketValue")
            {
                OnPropertyChanged("UI_RepurchaseMaketValue");
            }
            else if (e.PropertyName == "MarketValue" || e.PropertyName == "A5GGTMarketValue")
            {
                OnPropertyChanged("UI_MarketValue");
            }
            else if (e.PropertyName == "IncomeBalance" || e.PropertyName == "A5GGTIncomeBalance")
            {
                OnPropertyChanged("UI_IncomeBalance");
            }
            else if (e.PropertyName == "MarketValueToFundAccountAssetRatio" || e.PropertyName == "A5GGTMarketValueToFundAccountAssetRatio")
            {
                OnPropertyChanged("UI_MarketValueToFundAccountAssetRatio");
            }
        }

        /// <summary>
        /// Raises the name through the base class, then fans a mode change out to all UI_* names.
        /// The nested calls pass UI_* names, which match neither test below, so the recursion stops
        /// after one level.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == "AccountType" || propertyName == "IsA5GGT")
            {
                OnPropertyChanged("UI_BeginBalance");
                OnPropertyChanged("UI_CurrentBalance");
                OnPropertyChanged("UI_EnabledBalance");
                OnPropertyChanged("UI_FetchBalance");
                OnPropertyChanged("UI_FrozenBalance");
                OnPropertyChanged("UI_AccountAsset");
                OnPropertyChanged("UI_StockMaketValue");
                OnPropertyChanged("UI_FundMaketValue");
                OnPropertyChanged("UI_RepurchaseMaketValue");
                OnPropertyChanged("UI_MarketValue");
                OnPropertyChanged("UI_IncomeBalance");
                OnPropertyChanged("UI_MarketValueToFundAccountAssetRatio");
            }
        }

        /// <summary>
        /// Getter order: pin, null Fund, IsA5GGT, Fund. Example: with no pin, a Fund whose
        /// BeginBalance is 1000 and IsA5GGT true, the result is NaN rather than 1000.
        /// </summary>
        public double UI_BeginBalance
        {
            get
            {
                if (_UI_BeginBalance_Override != null)
                {
                    return _UI_BeginBalance_Override.Value;
                }
                if (Fund == null)
                {
                    return 0.0;
                }
                if (IsA5GGT)
                {
                    // A5融资账户为GT账户时，期初余额为空，显示为'--'
                    return Double.NaN;
                }
                return Fund.BeginBalance;
            }
            set
            {
                // The double? against double comparison is lifted: a null pin differs from any
                // number, so the first assignment always stores and notifies. Because NaN never
                // equals itself, assigning NaN notifies every time.
                if (_UI_BeginBalance_Override != value)
                {
                    _UI_BeginBalance_Override = value;
                    OnPropertyChanged("UI_BeginBalance");
                }
            }
        }
        public double UI_CurrentBalance
        {
            get
            {
                if (_UI_CurrentBalance_Override != null)
                {
                    return _UI_CurrentBalance_Override.Value;
                }
                if (Fund == null)
                {
                    return 0.0;
                }
                if (IsA5GGT)
                {
                    // A5融资账户为GT账户时，GT账户不提供当前余额，显示为0
                    return 0;
                }
                return Fund.CurrentBalance;
            }
            set
            {
                if (_UI_CurrentBalance_Override != value)
                {
                    _UI_CurrentBalance_Override = value;
                    OnPropertyChanged("UI_CurrentBalance");
                }
            }
        }
        public double UI_EnabledBalance
        {
            get
            {
                if (_UI_EnabledBalance_Override != null)
                {
                    return _UI_EnabledBalance_Override.Value;
                }
                if (Fund == null)
                {
                    return 0.0;
                }
                if (IsA5GGT)
                {
                    // A5融资账户为GT账户时，可用余额指向保证金字段
                    return Fund.CurrMargin;
                }

                return Fund.EnabledBalance;
            }
            set
            {
                if (_UI_EnabledBalance_Override != value)
                {
                    _UI_EnabledBalance_Override = value;
                    OnPropertyChanged("UI_EnabledBalance");
                }
            }
        }
        public double UI_FetchBalance
        {
            get
            {
                if (_UI_FetchBalance_Override != null)
                {
                    return _UI_FetchBalance_Override.Value;
                }
                if (Fund == null)
                {
                    return 0.0;
                }
                if (IsA5GGT)
                {
                    // A5融资账户为GT账户时，GT账户不提供可取余额，显示为0
                    return 0;
                }
                return Fund.FetchBalance;
            }
            set
            {
                if (_UI_FetchBalance_Override != value)
                {
                    _UI_FetchBalance_Override = value;
                    OnPropertyChanged("UI_FetchBalance");
                }
            }
        }
        public double UI_FrozenBalance
        {
            get
            {
                if (_UI_FrozenBalance_Override != null)
                {
                    return _UI_FrozenBalance_Override.Value;
                }
                if (Fund == null)
                {
                    return 0.0;
                }
                if (IsA5GGT)
                {
                    // A5融资账户为GT账户时，GT账户不提供冻结余额，显示为0
                    return 0;
                }
                return Fund.FrozenBalance;
            }
            set
            {
                if (_UI_FrozenBalance_Override != value)
                {
                    _UI_FrozenBalance_Override = value;
                    OnPropertyChanged("UI_FrozenBalance");
                }
            }
        }
        /// <summary>
        /// Without a Fund this returns NaN, like the market value getters below, while the balance
        /// getters above return 0.0.
        /// </summary>
        public double UI_AccountAsset
        {
            get
            {
                if (_UI_AccountAsset_Override != null)
                {
                    return _UI_AccountAsset_Override.Value;
                }
                if (Fund == null)
                {
                    return Double.NaN;
                }
                if (IsA5GGT)
                {
                    // A5融资账户为GT账户时，GT账户不提供账户资产，显示为'--'
                    return Double.NaN;
                }
                return Fund.AccountAsset;
            }
            set
            {
                if (_UI_AccountAsset_Override != value)
                {
                    _UI_AccountAsset_Override = value;
                    OnPropertyChanged("UI_AccountAsset");
                }
            }
        }
        /// <summary>
        /// In IsA5GGT mode the figure comes from the fund's A5GGT* counterpart instead of a fixed 0
        /// or NaN; the market value, income and ratio getters below follow the same pattern.
        /// </summary>
        public double UI_StockMaketValue
        {
            get
            {
                if (_UI_StockMaketValue_Override != null)
                {
                    return _UI_StockMaketValue_Override.Value;
                }
                if (Fund == null)
                {
                    return Double.NaN;
                }
                if (IsA5GGT)
                {
                    return Fund.A5GGTStockMaketValue;
                }
                return Fund.StockMaketValue;
            }
            set
            {
                if (_UI_StockMaketValue_Override != value)
                {
                    _UI_StockMaketValue_Override = value;
                    OnPropertyChanged("UI_StockMaketValue");
                }
            }
        }
        public double UI_FundMaketValue
        {
            get
            {
                if (_UI_FundMaketValue_Override != null)
                {
                    return _UI_FundMaketValue_Override.Value;
                }
                if (Fund == null)
                {
                    return Double.NaN;
                }
                if (IsA5GGT)
                {
                    return Fund.A5GGTFundMaketValue;
                }
                return Fund.FundMaketValue;
            }
            set
            {
                if (_UI_FundMaketValue_Override != value)
                {
                    _UI_FundMaketValue_Override = value;
                    OnPropertyChanged("UI_FundMaketValue");
                }
            }
        }
        public double UI_RepurchaseMaketValue
        {
            get
            {
                if (_UI_RepurchaseMaketValue_Override != null)
                {
                    return _UI_RepurchaseMaketValue_Override.Value;
                }
                if (Fund == null)
                {
                    return Double.NaN;
                }
                if (IsA5GGT)
                {
                    return Fund.A5GGTRepurchaseMaketValue;
                }
                return Fund.RepurchaseMaketValue;
            }
            set
            {
                if (_UI_RepurchaseMaketValue_Override != value)
                {
                    _UI_RepurchaseMaketValue_Override = value;
                    OnPropertyChanged("UI_RepurchaseMaketValue");
                }
            }
        }
        public double UI_MarketValue
        {
            get
            {
                if (_UI_MarketValue_Override != null)
                {
                    return _UI_MarketValue_Override.Value;
                }
                if (Fund == null)
                {
                    return Double.NaN;
                }
                if (IsA5GGT)
                {
                    return Fund.A5GGTMarketValue;
                }
                return Fund.MarketValue;
            }
            set
            {
                if (_UI_MarketValue_Override != value)
                {
                    _UI_MarketValue_Override = value;
                    OnPropertyChanged("UI_MarketValue");
                }
            }
        }
        /// <summary>
        /// Returns the pinned object or the fund's own UIPrice instance, so a binding sees the same
        /// object the fund holds; only the null-Fund case builds a new UIPrice(0.0), on every read.
        /// </summary>
        public Common.UIPrice UI_IncomeBalance
        {
            get
            {
                if (_UI_IncomeBalance_Override != null)
                {
                    return _UI_IncomeBalance_Override;
                }
                if (Fund == null)
                {
                    return new WCATSWPF.Common.UIPrice(0.0);
                }
                if (IsA5GGT)
                {
                    return Fund.A5GGTIncomeBalance;
                }
                return Fund.IncomeBalance;
            }
            set
            {
                // A null value stored here removes the pin, and the getter falls back to Fund
                // again.
                if (_UI_IncomeBalance_Override != value)
                {
                    _UI_IncomeBalance_Override = value;
                    OnPropertyChanged("UI_IncomeBalance");
                }
            }
        }
        /// <summary>
        /// A null Fund yields 0.0 here rather than NaN.
        /// </summary>
        public double UI_MarketValueToFundAccountAssetRatio
        {
            get
            {
                if (_UI_MarketValueToFundAccountAssetRatio_Override != null)
                {
                    return _UI_MarketValueToFundAccountAssetRatio_Override.Value;
                }
                if (Fund == null)
                {
                    return 0.0;
                }
                if (IsA5GGT)
                {
                    return Fund.A5GGTMarketValueToFundAccountAssetRatio;
                }
                return Fund.MarketValueToFundAccountAssetRatio;
            }
            set
            {
                if (_UI_MarketValueToFundAccountAssetRatio_Override != value)
                {
                    _UI_MarketValueToFundAccountAssetRatio_Override = value;
                    OnPropertyChanged("UI_MarketValueToFundAccountAssetRatio");
                }
            }
        }

        /// <summary>
        /// The choice of collection depends on the account type and currency. A5, RISKFILL0, ZYA8
        /// and SELREVEX stock accounts use the "2" collection when AssetCurrency is "2" or the account
        /// is GGT. Every other account uses the "2" collection for GGT and its own Currency
        /// otherwise.
        /// </summary>
        public override SyncNeedListCollecitonView CreatePositionView()
        {
            SyncNeedListCollecitonView positionView;
            // Example: an A5 stock account with AssetCurrency "1" that is not GGT reads the
            // collection for its own Currency, while the same account with AssetCurrency "2" reads
            // the "2" collection.
            if (WHelper.IsA5StockAcct(this.AccountType) || WHelper.IsRISKFILL0Acct(this.AccountType) || WHelper.IsZYA8StockAcct(this.AccountType) || WHelper.IsSELREVEXStockAcct(this.AccountType))
            {
                if (this.AssetCurrency == "2")
                {
                    positionView = AccountStockPositionView.CreatePositionView(CATSAssetAdapter.Singleton.GetPositionCollectionByMoney("2"), CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());
                }
                else
                {
                    if (WHelper.IsGGTAcct(this.AccountType))
                        positionView = AccountStockPositionView.CreatePositionView(CATSAssetAdapter.Singleton.GetPositionCollectionByMoney("2"), CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());
                    else
                        positionView = AccountStockPositionView.CreatePositionView(CATSAssetAdapter.Singleton.GetPositionCollectionByMoney(this.Currency), CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());
                }
            }
            else
            {
                if (WHelper.IsGGTAcct(this.AccountType))
                    positionView = AccountStockPositionView.CreatePositionView(CATSAssetAdapter.Singleton.GetPositionCollectionByMoney("2"), CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());
                else
                    positionView = AccountStockPositionView.CreatePositionView(CATSAssetAdapter.Singleton.GetPositionCollectionByMoney(this.Currency), CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());
            }
            // The view's SyncObject is held while the filter and grouping are set, and
            // DeferRefresh batches those changes into one refresh when the using block ends.
            lock (positionView.SyncObject)
            {
                using (positionView.DeferRefresh())
                {
                    positionView.IsLiveFiltering = true;
                    // The summary row matches every stock-account position, grouped by Account so
                    // each account forms its own group; any other row shows only positions whose
                    // Account and AccountType both equal its own.
                    if (Account == WCATSWPF.CATSAdapter.CATSAssetAdapter._AccountSummaryString)
                    {
                        positionView.Filter = (object item) =>
                        {
                            BasePositionViewModel positionVM = item as BasePositionViewModel;
                            return CATSBizManager_CSharp.CATSBizBase.IsStockAcct(positionVM.AccountType);
                        };
                        positionView.GroupDescriptions.Add(new PropertyGroupDescription("Account"));
                    }
                    else
                    {
                        // The lambda reads Account and AccountType each time it runs, so it
                        // follows later changes to this object's values.
                        positionView.Filter = (object item) =>
                        {
                            BasePositionViewModel positionVM = item as BasePositionViewModel;
                            return positionVM.Account == Account && positionVM.AccountType == AccountType;
                        };
                        
                    }
                }
                // Returning inside the lock releases SyncObject on the way out.
                return positionView;
            }
        }
        /// <summary>
        /// Builds a point-in-time list of this account's positions that the caller can enumerate
        /// without holding any lock. The list holds the same position objects as the shared
        /// collection, not clones, so later edits to a position show through.
        /// </summary>
        public IEnumerable<BasePositionViewModel> GetPositionsCopy()
        {
            ObservableCollection<object> originalCollection;
            // The source is picked by the same account type, AssetCurrency and GGT rules as
            // CreatePositionView, so the two use the same collection.
            if (WHelper.IsGGTAcct(this.AccountType) || (this.AssetCurrency == "2" && (WHelper.IsA5StockAcct(this.AccountType) || WHelper.IsRISKFILL0Acct(this.AccountType) || WHelper.IsZYA8StockAcct(this.AccountType) || WHelper.IsSELREVEXStockAcct(this.AccountType))))
                originalCollection = CATSAssetAdapter.Singleton.GetPositionCollectionByMoney("2");
            else
                originalCollection = CATSAssetAdapter.Singleton.GetPositionCollectionByMoney(this.Currency);
            List<BasePositionViewModel> copiedList = new List<BasePositionViewModel>();
            // The walk runs under the adapter's collection lock, since enumerating an
            // ObservableCollection that changes during the loop throws InvalidOperationException.
            lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
            {
               // Same two filters as CreatePositionView: all stock-account positions for the
               // summary row, otherwise matching Account and AccountType.
               if (Account == WCATSWPF.CATSAdapter.CATSAssetAdapter._AccountSummaryString)
                {
                    foreach (var item in originalCollection)
                    {
                        BasePositionViewModel positionVM = item as BasePositionViewModel;
                        // Items that are not BasePositionViewModel become null through as and are
                        // skipped.
                        if (positionVM != null && CATSBizManager_CSharp.CATSBizBase.IsStockAcct(positionVM.AccountType))
                        {
                            copiedList.Add(positionVM);
                        }
                    }
                }
               else{
                    foreach (var item in originalCollection)
                    {
                        BasePositionViewModel positionVM = item as BasePositionViewModel;
                        if (positionVM != null && positionVM.Account == Account && positionVM.AccountType == AccountType)
                        {
                            copiedList.Add(positionVM);
                        }
                    }
               }
            }
            return copiedList;
        }
    }
}
