/*
 * Edits the futures leg of an arbitrage strategy on top of FutureStockArbFutureParam, adding
 * choice lists for hedge flags, price types and trade sides. Its Account and AcctType stay in step
 * with an embedded FuturesAndSpotArbitrageAccount panel, copied in from panel selections and
 * pushed back when this model's account changes. Price-type and trade-side lists are rebuilt
 * whenever UseforType changes, and rebuilding the trade sides always resets TradeSide to the first
 * choice. Subclasses can supply the lists for UseforType 3 through the virtual ZQ methods.
 */
using System.Collections.Generic;
using System.ComponentModel;
using WCATSWPF.Helper;
using WCATSWPF.Common;
using System;
using System.Windows.Data;
using Newtonsoft.Json;
using System.Linq;
using System.Text.Json;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbFutureParamViewModel : FutureStockArbFutureParam
    {
        public FuturesAndSpotArbitrageAccount AccountComprehensiveInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// Fixed to "1", "2", "3" by the constructor; the force-close dialog falls back to the
        /// first entry when no hedge flag was saved.
        /// </summary>
        public IEnumerable<string> _HedgeFlags;
        public IEnumerable<string> HedgeFlags
        {
            get
            {
                return _HedgeFlags;
            }
            set
            {
                if(_HedgeFlags!=value)
                {
                    _HedgeFlags = value;
                    OnPropertyChanged(nameof(HedgeFlags));
                }
            }
        }

        private CollectionView _PriceTypeListView;
        public CollectionView PriceTypeListView
        {
            get
            {
                return _PriceTypeListView;
            }
            private set
            {
                if(_PriceTypeListView != value)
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
        /// The panel is created before UpdateOrderAccountInfo reads it; HedgeFlags is filled before
        /// the price and trade-side lists are built.
        /// </summary>
        public FutureStockArbFutureParamViewModel() : base()
        {
            PropertyChanged += FutureStockArbFutureParamViewModel_PropertyChanged;

            AccountChanged += FutureStockArbFutureParamViewModel_AccountChanged;

            AccountComprehensiveInfo = new FuturesAndSpotArbitrageAccount() { IsAccountFold = true };

            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;

            UpdateOrderAccountInfo();

            HedgeFlags = new List<string> { "1", "2", "3" };

            UpdatePriceList();

            UpdateTradeSideList();
        }

        private void FutureStockArbFutureParamViewModel_AccountChanged(object sender, EventArgs e)
        {
            // If the panel ends up with no account or a different Account/AcctType, this model is
            // cleared to empty strings so both hold the same account.
            AccountComprehensiveInfo.SetAccount(this.Account, AcctType);

            if (AccountComprehensiveInfo.CurrentAccount == null || (AccountComprehensiveInfo.CurrentAccount.Account != this.Account) || (AccountComprehensiveInfo.CurrentAccount.AcctType != this.AcctType))
            {
                SetAccount(string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Price types for UseforType 3; the base returns two entries, and overrides replace them.
        /// </summary>
        protected virtual List<string> GetZQPriceList()
        {
            return new List<string> { "20", "19" };
        }

        protected virtual void UpdateZQPriceList()
        {
            
        }

        private void UpdatePriceList()
        {
            // Uses 0, 1 and 2 show the same three price types in a different order; UseforType 3
            // asks GetZQPriceList, and other values leave both views unchanged.
            if (UseforType == 0/*开仓*/)
            {
                List<string> PriceTypeList = new List<string> { "14", "9", "8", };
                PriceTypeListView = new ListCollectionViewEx(PriceTypeList);
                // Position -1 means no current item, so no price type is preselected.
                PriceTypeListView.MoveCurrentToPosition(-1);
                PriceTypeListBDView = new ListCollectionViewEx(PriceTypeList);
                PriceTypeListBDView.MoveCurrentToPosition(-1);
            }
            else if (UseforType == 1 || UseforType == 2)
            {
                List<string> PriceTypeList = new List<string> { "9", "14", "8", };
                PriceTypeListView = new ListCollectionViewEx(PriceTypeList);
                PriceTypeListView.MoveCurrentToPosition(-1);
                PriceTypeListBDView = new ListCollectionViewEx(PriceTypeList);
                PriceTypeListBDView.MoveCurrentToPosition(-1);
            }
            else if (UseforType == 3)
            {
                //质权策略价格列表
                List<string> PriceTypeList = GetZQPriceList();
                PriceTypeListView = new ListCollectionViewEx(PriceTypeList);
                PriceTypeListView.MoveCurrentToPosition(-1);
                PriceTypeListBDView = new ListCollectionViewEx(PriceTypeList);
                PriceTypeListBDView.MoveCurrentToPosition(-1);
            }
        }

        /// <summary>
        /// Trade sides for UseforType 3 and any other value outside 0 to 2; the base returns an
        /// empty list, which leaves TradeSide empty.
        /// </summary>
        protected virtual IList<string> GetZQTradeSideList()
        {                        
            return new List<string>();
        }

        private void UpdateTradeSideList()
        {
            if (UseforType == 0/*开仓*/)
            {
                //可买空开仓 可卖空持仓
                IEnumerable<string> FCTradeSideList = new List<string> { "FB", "FD", };
                TradeSideList = FCTradeSideList;
                // Unlike the ETF model, an existing TradeSide is not kept: it is overwritten with
                // the first entry whenever the list is rebuilt.
                TradeSide = FCTradeSideList.First();
            }
            else if (UseforType == 1 || UseforType == 2)
            {
                //开平仓一律采用该种类型 FC 买入 FA 卖出空仓
                IEnumerable<string> FCTradeSideList = new List<string> { "FC", "FA", };
                TradeSideList = FCTradeSideList;
                TradeSide = FCTradeSideList.First();
            }
            else
            {
                //质权策略买卖方向列表
                IList<string> ZQTradeSideList = GetZQTradeSideList();
                TradeSideList = ZQTradeSideList;
                // An override may return null or an empty list; in both cases TradeSide becomes an
                // empty string.
                if (ZQTradeSideList != null && ZQTradeSideList.Count > 0)
                {
                    TradeSide = ZQTradeSideList[0];
                }
                else
                    TradeSide = string.Empty;
            }
        }

        private void FutureStockArbFutureParamViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only UseforType is handled; price types go first, then trade sides.
            if (e.PropertyName == nameof(this.UseforType))
            {
                UpdatePriceList();

                UpdateTradeSideList();
            }
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            UpdateOrderAccountInfo();
        }
        
        private void UpdateOrderAccountInfo()
        {
            if (this.AccountComprehensiveInfo.CurrentAccount != null)
            {
                // Futures trade sides do not depend on account type, so no list refresh follows
                // this copy.
                SetAccount(this.AccountComprehensiveInfo.CurrentAccount.Account, AccountComprehensiveInfo.CurrentAccount.AcctType);                
            }
            else
            {
                SetAccount(string.Empty, string.Empty);
            }
        }
    }
}
