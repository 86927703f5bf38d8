/*
 * Backs the ETF spot leg of the ETF/index-futures arbitrage form, keeping its account picker, ETF
 * selection, trade-side and price-type lists and percent-scaled ratios in step with the inherited
 * parameter state. The constructor subscribes to its own PropertyChanged and AccountChanged
 * events, then takes the account from the picker and builds the side and price lists. Accounts
 * flow both ways: the picker's AccountChanged pushes its current account into SetAccount, and the
 * inherited AccountChanged pushes Account and AcctType back into the picker, clearing both if the
 * picker cannot match them. A change to UseforType rebuilds the lists, and CompleteRatio and
 * Confidence are mirrored as integer percentages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using WCATSWPF.Common;
using System.Collections;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.ETFIndexFuturesArbitrage
{
    public class ETFIndexFuturesArbSpotParamViewModel : FutureStockArbETFParam
    {
        #region 账户ComboBox绑定
        
        /// <summary>
        /// Set once in the constructor to a folded stock account picker. Its CurrentAccount is what
        /// UpdateOrderAccountInfo copies into SetAccount.
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }

        #endregion
        #region selectETF betweenETF and Index

        List<ETFIndexInfo> _ETFIndexInfoList;
        /// <summary>
        /// Candidate ETF entries. While this is null, SetSelectedETFIndexInfoBySymbol fills it from
        /// IFArbitrageHelper.ETFIndexInfos. Once loaded it is reused as is.
        /// </summary>
        public List<ETFIndexInfo> ETFIndexInfoList
        {
            get { return _ETFIndexInfoList; }
            set
            {
                if (_ETFIndexInfoList != value)
                {
                    _ETFIndexInfoList = value;
                    OnPropertyChanged("ETFIndexInfoList");
                }
            }
        }

        ETFIndexInfo _SelectedETFIndexInfo;
        /// <summary>
        /// Setting this also writes Symbol: the entry's Symbol, or an empty string when null.
        /// Clearing the selection therefore clears the symbol too.
        /// </summary>
        public ETFIndexInfo SelectedETFIndexInfo
        {
            get { return _SelectedETFIndexInfo; }
            set
            {
                if (_SelectedETFIndexInfo != value)
                {
                    _SelectedETFIndexInfo = value;
                    OnPropertyChanged("SelectedETFIndexInfo");
                    if (value != null)
                    {
                        Symbol = value.Symbol;
                    }
                    else
                    {
                        Symbol = string.Empty;
                    }
                }
            }
        }
        #endregion

        #region 价格绑定
        /// <summary>
        /// This view and PriceTypeListBDView are built from the same code list in UpdatePriceList,
        /// but as separate views, so each keeps its own current item.
        /// </summary>
        CollectionView _PriceTypeListView;
        public CollectionView PriceTypeListView
        {
            get { return _PriceTypeListView; }
            private set
            {
                if (_PriceTypeListView != value)
                {
                    _PriceTypeListView = value;
                    OnPropertyChanged("PriceTypeListView");
                }
            }
        }

        CollectionView _PriceTypeListBDView;
        public CollectionView PriceTypeListBDView
        {
            get { return _PriceTypeListBDView; }
            private set
            {
                if (_PriceTypeListBDView != value)
                {
                    _PriceTypeListBDView = value;
                    OnPropertyChanged("PriceTypeListBDView");
                }
            }
        }

        #endregion

        #region 买卖方向绑定

        public IEnumerable<String> _TradeSideList;
        /// <summary>
        /// UpdateTradeSideList replaces this whole list. The reference check means only a new list
        /// instance raises the notification.
        /// </summary>
        public IEnumerable<String> TradeSideList
        {
            get { return _TradeSideList; }
            private set
            {
                if (_TradeSideList != value)
                {
                    _TradeSideList = value;
                    OnPropertyChanged("TradeSideList");
                }
            }
        }

        #endregion

        #region CompleteRatio & Confidence

        private int _HundredCompleteRatio;
        /// <summary>
        /// Integer percent form of CompleteRatio. Setting 85 writes CompleteRatio = 0.85, and the
        /// PropertyChanged handler turns 0.85 back into 85. The equality check here ends that round
        /// trip instead of looping.
        /// </summary>
        public int HundredCompleteRatio
        {
            get { return _HundredCompleteRatio; }
            set
            {
                if (_HundredCompleteRatio != value)
                {
                    _HundredCompleteRatio = value;
                    OnPropertyChanged("HundredCompleteRatio");
                    CompleteRatio = (double)_HundredCompleteRatio / 100;
                }
            }
        }

        private int _HundredConfidence;
        /// <summary>
        /// Same percent mirroring as HundredCompleteRatio, applied to Confidence.
        /// </summary>
        public int HundredConfidence
        {
            get { return _HundredConfidence; }
            set
            {
                if (_HundredConfidence != value)
                {
                    _HundredConfidence = value;
                    OnPropertyChanged("HundredConfidence");
                    Confidence = (double)_HundredConfidence / 100;
                }
            }
        }

        #endregion

        #region 构造函数

        public ETFIndexFuturesArbSpotParamViewModel()
            : base()
        {
            // The handlers are attached before anything below runs, so the account and list
            // updates in the constructor already pass through them.
            this.PropertyChanged += FutureStockArbETFParamViewModel_PropertyChanged;
            this.AccountChanged += FutureStockArbETFParamViewModel_AccountChanged;

            // The picker must exist before UpdateOrderAccountInfo runs, because that method reads
            // its CurrentAccount.
            AccountComprehensiveInfo = new StockAccountComprehensiveInfoViewModel()
            {
                IsAccountFold = true,
            };
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
 
            // The account is set before the trade sides are built, because UpdateTradeSideList
            // chooses its list from AcctType.
            UpdateOrderAccountInfo();
            UpdateTradeSideList();
            UpdatePriceList();
        }

        #endregion

        private void FutureStockArbETFParamViewModel_AccountChanged(object sender, EventArgs e)
        {
            // Pushes this view model's Account and AcctType into the picker. If the picker's
            // CurrentAccount then differs in either field, the account is reset to empty strings
            // rather than left on one the picker cannot show.
            this.AccountComprehensiveInfo.SetAccount(Account, AcctType);

            // Could not find the designate account in the comprehensive info.

            if (!(this.AccountComprehensiveInfo.CurrentAccount != null && 
                this.AccountComprehensiveInfo.CurrentAccount.Account == Account && 
                this.AccountComprehensiveInfo.CurrentAccount.AcctType == AcctType))
            {
                this.SetAccount(string.Empty, string.Empty);
            }
        }

        private void UpdateTradeSideList()
        {
            // For credit accounts, as judged by CATSBizBase.IsCreditAcct, there are three side
            // codes, and an existing TradeSide is kept; the first code is used only when TradeSide
            // is empty. Other accounts get two codes, and TradeSide is always reset to the first,
            // so the extra credit code cannot stay selected.
            if (CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(this.AcctType))
            {
                List<String> tmpList = new List<string>() 
                {
                    "1","2","A"
                };
                TradeSideList = tmpList;
                if (string.IsNullOrEmpty(TradeSide))
                {
                    TradeSide = tmpList[0];
                }
            }
            else
            {
                List<String> tmpList = new List<string>()
                {
                    "1","2"
                };
                TradeSideList = tmpList;
                TradeSide = tmpList[0];
            }
        }

        private void UpdatePriceList()
        {
            // UseforType 0 gets one set of price-type codes, and 1 or 2 gets another. Any other
            // value leaves both views as they were. Both views are positioned at -1, so no item
            // starts preselected.
            if (UseforType == 0)
            {
                List<String> tmpList = new List<string>()
                {
                    "9","10","11","12","13","14","8","22"
                };
                PriceTypeListView = new ListCollectionViewEx(tmpList);
                PriceTypeListView.MoveCurrentToPosition(-1);
                PriceTypeListBDView = new ListCollectionViewEx(tmpList);
                PriceTypeListBDView.MoveCurrentToPosition(-1);
            }
            else if (UseforType == 1 || UseforType == 2)
            {
                List<String> tmpList = new List<string>()
                {
                    "14","15","16","17","18","9","8","22"
                };
                PriceTypeListView = new ListCollectionViewEx(tmpList);
                PriceTypeListView.MoveCurrentToPosition(-1);
                PriceTypeListBDView = new ListCollectionViewEx(tmpList);
                PriceTypeListBDView.MoveCurrentToPosition(-1);
            }
        }

        public void SetSelectedETFIndexInfoBySymbol(string symbolFull)
        {
            // A null or empty symbol clears the selection, and with it Symbol.
            if(string.IsNullOrEmpty(symbolFull))
            {
                SelectedETFIndexInfo = null;
                return;
            }

            // Selects the first entry whose Symbol equals symbolFull exactly. If none matches, the
            // current selection is left unchanged.
            if (ETFIndexInfoList != null)
            {
                foreach (var currencyPair in ETFIndexInfoList)
                {
                    if (currencyPair.Symbol == symbolFull)
                    {
                        SelectedETFIndexInfo = currencyPair;
                        break;
                    }
                }
            }
            else
            {
                // Keeps only ETF entries whose AbovePrefix equals the first two characters of
                // symbolFull; for "AB1234" the prefix is "AB". The length check runs first, so
                // symbols of two characters or fewer yield an empty list instead of a Substring
                // exception.
                ETFIndexInfoList = IFArbitrageHelper.ETFIndexInfos.Where(x => 
                    symbolFull.Length > 2 && x.IsETF &&
                    x.AbovePrefix == symbolFull.Substring(0,2)).ToList();

                foreach (var currencyPair in ETFIndexInfoList)
                {
                    if (currencyPair.Symbol == symbolFull)
                    {
                        SelectedETFIndexInfo = currencyPair;
                        break;
                    }
                }
            }
        }

        void FutureStockArbETFParamViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Whenever EnableConfidence changes, in either direction, the price type is forced to
            // code "22" and the offset to 0.
            if (e.PropertyName == "EnableConfidence")
            {
                PriceType = "22";
                PriceOffsetTicks = 0;
            }
            else if (e.PropertyName == "UseforType")
            {
                // A new UseforType can change both lists, so both are rebuilt.
                UpdateTradeSideList();
                UpdatePriceList();
            }
            else if (e.PropertyName == "CompleteRatio")
            {
                // Rounding to 6 decimals before the truncating cast keeps 0.29 * 100 =
                // 28.999999999999996 from becoming 28; it rounds to 29.0 and then casts to 29.
                HundredCompleteRatio = (int)Math.Round(CompleteRatio * 100, 6);
            }
            else if (e.PropertyName == "Confidence")
            {
                HundredConfidence = (int)Math.Round(Confidence * 100, 6);
            }
        }

        void AccountComprehensiveInfo_AccountChanged(object sender, System.EventArgs e)
        {
            UpdateOrderAccountInfo();
        }

        /// <summary>
        /// With a current account, copies it in and rebuilds the sides, because the account may
        /// have switched between credit and non-credit. Without one, the account is cleared and the
        /// side list is left as it was.
        /// </summary>
        private void UpdateOrderAccountInfo()
        {
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                SetAccount(AccountComprehensiveInfo.CurrentAccount.Account, AccountComprehensiveInfo.CurrentAccount.AcctType);
                UpdateTradeSideList();
            }
            else
            {
                this.SetAccount(string.Empty, string.Empty);
            }
        }
    }
}
