/*
 * Edits the spot (ETF) leg of a futures-versus-spot arbitrage strategy, on top of
 * FutureStockArbETFParam. It keeps its Account and AcctType in step with an embedded account
 * panel: a panel selection is copied into this model, and an account set on this model is pushed
 * back into the panel. The trade-side and price-type choice lists are rebuilt whenever UseforType
 * changes, and trade sides also after an account is taken from the panel. HundredCompleteRatio and
 * HundredConfidence are whole-number percentage mirrors of the base CompleteRatio and Confidence,
 * kept in step in both directions through PropertyChanged.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Data;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using static System.Net.WebRequestMethods;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
	public class FutureStockArbETFParamViewModel : FutureStockArbETFParam
    {
        /// <summary>
        /// Account selector created folded in the constructor; its AccountChanged event feeds
        /// UpdateOrderAccountInfo, and this model's own AccountChanged pushes the account back into
        /// it.
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }

        private List<ETFIndexInfo> _ETFIndexInfoList = null;
        public List<ETFIndexInfo> ETFIndexInfoList
        {
            get
            {
                return _ETFIndexInfoList;
            }
            set
            {
                if (_ETFIndexInfoList != value)
                {
                    _ETFIndexInfoList = value;
                    OnPropertyChanged(nameof(ETFIndexInfoList));
                }
            }
        }

        private ETFIndexInfo _SelectedETFIndexInfo = null;
        /// <summary>
        /// The chosen ETF/index entry; choosing one copies its Symbol into the base Symbol, so
        /// Symbol follows the selection rather than being set on its own.
        /// </summary>
        public ETFIndexInfo SelectedETFIndexInfo
        {
            get
            {
                return _SelectedETFIndexInfo;
            }
            set
            {
                if (_SelectedETFIndexInfo != value)
                {
                    _SelectedETFIndexInfo = value;
                    OnPropertyChanged(nameof(SelectedETFIndexInfo));
                    if(value != null)
                    {
                        Symbol = value.Symbol;
                    }
                    else
                    {
                        // A cleared selection leaves Symbol as an empty string, not null.
                        Symbol = string.Empty;
                    }
                }
            }
        }

        private CollectionView _PriceTypeListView;
        /// <summary>
        /// Price-type choices; PriceTypeListBDView gets its own view over the same list, so each
        /// keeps its own current item.
        /// </summary>
        public CollectionView PriceTypeListView
        {
            get
            {
                return _PriceTypeListView;
            }
            private set
            {
                if (_PriceTypeListView != value)
                {
                    _PriceTypeListView = value;
                    OnPropertyChanged(nameof(PriceTypeListView));
                }
            }
        }
        private CollectionView _PriceTypeListBDView;
        public CollectionView PriceTypeListBDView
        {
            get
            {
                return _PriceTypeListBDView;
            }
            private set
            {
                if (_PriceTypeListBDView != value)
                {
                    _PriceTypeListBDView = value;
                    OnPropertyChanged(nameof(PriceTypeListBDView));
                }
            }
        }

        public IEnumerable<string> _TradeSideList;
        public IEnumerable<string> TradeSideList
        {
            get
            {
                return _TradeSideList;
            }
            private set
            {
                if (_TradeSideList != value)
                {
                    _TradeSideList = value;
                    OnPropertyChanged(nameof(TradeSideList));
                }
            }
        }

        /// <summary>
        /// Plain auto-property with a default of 10; changing it raises no PropertyChanged.
        /// </summary>
        public int MaxReplaceNum { get; set; } = 10;

        private int _HundredCompleteRatio;
        /// <summary>
        /// Percentage form of CompleteRatio for whole-number input, e.g. 85 here means 0.85 in
        /// CompleteRatio.
        /// </summary>
        public int HundredCompleteRatio
        {
            get
            {
                return _HundredCompleteRatio;
            }
            set
            {
                if (_HundredCompleteRatio != value)
                {
                    _HundredCompleteRatio = value;
                    OnPropertyChanged(nameof(HundredCompleteRatio));
                    // Setting CompleteRatio raises PropertyChanged, whose handler writes the same
                    // percentage back; the equality check above ends that round trip.
                    this.CompleteRatio = (double)_HundredCompleteRatio / 100;
                }
            }
        }

        private int _HundredConfidence;
        /// <summary>
        /// Percentage form of Confidence, kept in step the same way as HundredCompleteRatio.
        /// </summary>
        public int HundredConfidence
        {
            get
            {
                return _HundredConfidence;
            }
            set
            {
                if (_HundredConfidence != value)
                {
                    _HundredConfidence = value;
                    OnPropertyChanged(nameof(HundredConfidence));
                    this.Confidence = (double)_HundredConfidence / 100;
                }
            }
        }

        /// <summary>
        /// Handlers are attached before any list is built so later UseforType and account changes
        /// are caught, and the account panel exists before UpdateOrderAccountInfo reads it.
        /// </summary>
        public FutureStockArbETFParamViewModel() : base()
        {
            PropertyChanged += FutureStockArbETFParamViewModel_PropertyChanged;

            AccountChanged += FutureStockArbETFParamViewModel_AccountChanged;

            AccountComprehensiveInfo = new FutureStockAccountComprehensiveInfoViewModel() { IsAccountFold = true };

            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;

            UpdateOrderAccountInfo();

            UpdateTradeSideList();

            UpdatePriceList();
        }

        private void FutureStockArbETFParamViewModel_AccountChanged(object sender, EventArgs e)
        {
            // Hands this model's account to the panel; if the panel then holds no account or a
            // different Account/AcctType, this model is cleared to empty strings so the two never
            // disagree.
            AccountComprehensiveInfo.SetAccount(this.Account, this.AcctType);
            if(AccountComprehensiveInfo.CurrentAccount == null || (AccountComprehensiveInfo.CurrentAccount.Account != this.Account) || (AccountComprehensiveInfo.CurrentAccount.AcctType != this.AcctType))
            {
                SetAccount(string.Empty, string.Empty);
            }
        }

        private void UpdateTradeSideList()
        {
            // UseforType 0 (open) is the only case with trade sides; every other value gets an
            // empty list.
            if (UseforType == 0/*开仓*/)
            {
                if (CATSBizBase.IsCreditAcct(AcctType))
                {
                    IEnumerable<string> FCTradeSideList = new List<string> { "1", "A", };
                    TradeSideList = FCTradeSideList;
                    // For credit accounts a TradeSide already chosen is kept; only an empty one
                    // defaults to "1". The kept value is not checked against the list.
                    if (string.IsNullOrEmpty(TradeSide))
                        TradeSide = FCTradeSideList.First();
                }
                else
                {
                    IEnumerable<string> FCTradeSideList = new List<string> { "1", };
                    TradeSideList = FCTradeSideList;
                    // Non-credit accounts have one choice, so TradeSide is always overwritten with
                    // it.
                    TradeSide = FCTradeSideList.First();
                }
            }
            else
            {
                TradeSideList = new List<string> { };
                TradeSide = string.Empty;
            }
        }
        private void UpdatePriceList()
        {
            if (UseforType == 0/*开仓*/)
            {
                // Open-use price types; the ordering here is the order shown in the list.
                List<string> PriceTypeList = new List<string> { "9", "10", "11", "12", "13", "14", "8", "22" };
                PriceTypeListView = new ListCollectionViewEx(PriceTypeList);
                // Position -1 leaves the view with no current item, so nothing is preselected.
                PriceTypeListView.MoveCurrentToPosition(-1);
                PriceTypeListBDView = new ListCollectionViewEx(PriceTypeList);
                PriceTypeListBDView.MoveCurrentToPosition(-1);
            }
            else if (UseforType == 1 || UseforType == 2)
            {
                //开仓现货摆单 平仓现货摆单;
                List<string> PriceTypeList = new List<string> { "14", "15", "16", "17", "18", "9", "8", "22" };
                PriceTypeListView = new ListCollectionViewEx(PriceTypeList);
                PriceTypeListView.MoveCurrentToPosition(-1);
                PriceTypeListBDView = new ListCollectionViewEx(PriceTypeList);
                PriceTypeListBDView.MoveCurrentToPosition(-1);
            }
        }

        public void SetSelectedETFIndexInfoBySymbol(string symbolFull)
        {
            // A null or empty symbol clears the selection, which also clears Symbol.
            if(string.IsNullOrEmpty(symbolFull))
            {
                SelectedETFIndexInfo = null;
                return;
            }
            // The first entry whose Symbol matches wins; with no match or no list the current
            // selection is left unchanged.
            if(ETFIndexInfoList!=null)
            {
                foreach(var item in ETFIndexInfoList)
                {
                    if(item.Symbol == symbolFull)
                    {
                        SelectedETFIndexInfo = item;
                        break;
                    }
                }
            }
        }

        private void FutureStockArbETFParamViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any change of EnableConfidence, on or off, resets the price type to "22" with zero
            // offset ticks.
            if (e.PropertyName == nameof(EnableConfidence))
            {
                PriceType = "22";
                PriceOffsetTicks = 0;
            }
            else if (e.PropertyName == nameof(this.UseforType))
            {
                UpdateTradeSideList();

                UpdatePriceList();
            }
            else if (e.PropertyName== nameof(CompleteRatio))
            {
                // The decimal cast rounds to 15 significant digits before truncation, so a
                // CompleteRatio of 0.29 (29 × 0.01 gives 28.999999999999996 as a double) yields
                // 29, not 28.
                this.HundredCompleteRatio = (int)(decimal)(this.CompleteRatio * 100);
            }
            else if(e.PropertyName == nameof(Confidence))
            {
                this.HundredConfidence = (int)(decimal)(this.Confidence * 100);
            }
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            UpdateOrderAccountInfo();
        }

        private void UpdateOrderAccountInfo()
        {
            // With an account in the panel its Account/AcctType are copied here and trade sides
            // rebuilt, since the credit-account case depends on AcctType; with none, this model is
            // cleared.
            if (this.AccountComprehensiveInfo.CurrentAccount != null)
            {
                SetAccount(this.AccountComprehensiveInfo.CurrentAccount.Account, AccountComprehensiveInfo.CurrentAccount.AcctType);
                UpdateTradeSideList();
            }
            else
            {
                SetAccount(string.Empty, string.Empty);
            }
        }
    }
}
