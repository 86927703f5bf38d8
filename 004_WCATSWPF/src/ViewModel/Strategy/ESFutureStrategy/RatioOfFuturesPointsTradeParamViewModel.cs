/*
 * Builds the option lists for one leg's order-entry view, on top of the
 * RatioOfFuturesPointsTradeParam settings: hedge flags, two price-type views and trade sides,
 * chosen by whether the leg buys or sells. All lists are built once in the constructor, after
 * IsBuy is stored. The trade side is preselected, while the price types and hedge flag start with
 * no selection.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using System.Windows.Data;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    /// <summary>
    /// 期货对锁开仓或平仓交易参数启动界面视图模型
    /// </summary>
    public class RatioOfFuturesPointsTradeParamViewModel : RatioOfFuturesPointsTradeParam
    {
        /// <summary>
        /// 是否是买单
        /// </summary>
        public bool IsBuy { get; set; } = true;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        /// <param name="isBuy"></param>
        public RatioOfFuturesPointsTradeParamViewModel(bool isBuy)
        {
            // IsBuy must be stored before the list builders run, because both of them read it.
            // Changing IsBuy afterwards rebuilds neither the lists nor the preselected trade side.
            this.IsBuy = isBuy;
            // 套保投机标示
            this.HedgeFlags = new List<string>()
            {
                "1", "3"
            };
            // 价格类型
            this.UpdatePriceList();
            this.UpdateTradeSideList();
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 套保投机标示列表
        /// </summary>
        public IEnumerable<string> HedgeFlags
        {
            // Only the option list is set; HedgeFlag itself stays null, so CheckValide returns 4
            // until a flag is chosen.
            get { return _HedgeFlags; }
            set { if (_HedgeFlags != value) { _HedgeFlags = value; OnPropertyChanged("HedgeFlags"); } }
        }

        public IEnumerable<string> _HedgeFlags;

        //价格类型
        private CollectionView _PriceTypeListView;

        /// <summary>
        /// 价格类型
        /// </summary>
        public CollectionView PriceTypeListView
        {
            get { return _PriceTypeListView; }
            private set { if (_PriceTypeListView != value) { _PriceTypeListView = value; OnPropertyChanged("PriceTypeListView"); } }
        }

        private CollectionView _PriceTypeListBDView;

        /// <summary>
        /// 委托价格类型(对冲腿)
        /// </summary>
        public CollectionView PriceTypeListBDView
        {
            get { return _PriceTypeListBDView; }
            private set { if (_PriceTypeListBDView != value) { _PriceTypeListBDView = value; OnPropertyChanged("PriceTypeListBDView"); } }
        }

        //交易方向
        public IEnumerable<string> _TradeSideList;

        /// <summary>
        /// 交易方向
        /// </summary>
        public IEnumerable<string> TradeSideList
        {
            get { return _TradeSideList; }
            private set { if (_TradeSideList != value) { _TradeSideList = value; OnPropertyChanged("TradeSideList"); } }
        }

        /// <summary>
        /// 更新委托价格类型列表
        /// </summary>
        private void UpdatePriceList()
        {
            List<string> priceTypeList = null;
            // The list of price-type codes offered depends only on IsBuy. The codes are passed
            // through as strings and are not interpreted here.
            if (this.IsBuy == false)
            {
                priceTypeList = new List<string>
                {
                    "8",
                    "14",
                    "15",
                    "16",
                    "17",
                    "18",
                    "9"
                };
            }
            else
            {
                priceTypeList = new List<string>
                {
                    "8",
                    "9",
                    "10",
                    "11",
                    "12",
                    "13",
                    "14"
                };
            }

            // Position -1 leaves the view with no current item, and PriceType is not assigned
            // here, so CheckValide returns 2 until a price type is chosen, and 3 until a hedge-leg
            // price type is chosen.
            PriceTypeListView = new ListCollectionViewEx(priceTypeList);
            PriceTypeListView.MoveCurrentToPosition(-1); //设置初次显示为空白

            // A separate view is built over the same list because each CollectionView keeps its
            // own current position. Choosing a hedge-leg price type therefore does not move the
            // first view's selection.
            this.PriceTypeListBDView = new ListCollectionViewEx(priceTypeList); //注意不能使用this.PriceTypeListView = new ListCollectionViewEx(priceTypeList);
            PriceTypeListBDView.MoveCurrentToPosition(-1); //设置初次显示为空白
        }

        /// <summary>
        /// 更新交易方向列表
        /// </summary>
        private void UpdateTradeSideList()
        {
            List<string> tradeSideList = null;
            if (this.IsBuy == false)
            {
                tradeSideList = new List<string>
                {
                    "1",
                    "2"
                };
            }
            else
            {
                tradeSideList = new List<string>
                {
                    "1",
                    "2"
                };
            }
            // Both branches build the same two-entry list, so only the preselected side depends on
            // IsBuy.
            this.TradeSideList = tradeSideList;
            // This leg's side is preselected: "1" for a buy leg, "2" for a sell leg. TradeSide is
            // therefore never empty after construction, and CheckValide code 1 occurs only if
            // TradeSide is cleared later.
            this.TradeSide = this.IsBuy ? tradeSideList[0] : tradeSideList[1];
        }
    }
}
