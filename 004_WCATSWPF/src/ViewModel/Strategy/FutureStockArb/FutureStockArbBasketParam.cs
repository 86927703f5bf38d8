/*
 * Holds the basket-specific settings of a future/stock arbitrage pair on top of the shared
 * FutureStockArbParam. These are the fill ratio, the basket list name, the component replacement
 * type, the quantity scaling type, the basket-per-future count and the replacement stock. Each
 * setter stores a value only when it differs and then raises a change notification. The basket
 * view model's property handler and bound views therefore react once per real change.
 */
namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbBasketParam : FutureStockArbParam
    {

        #region 篮子字段属性集合

        /// <summary>
        /// 精确搓合比率
        /// </summary>
        private double _CompleteRatio = 0;
        /// <summary>
        /// Fraction form of the fill ratio; the basket view model keeps its whole-percent twin
        /// HundredCompleteRatio in step with it.
        /// </summary>
        public double CompleteRatio
        {
            get { return _CompleteRatio; }
            set
            {
                if (_CompleteRatio != value)
                {
                    _CompleteRatio = value;
                    OnPropertyChanged("CompleteRatio");
                }
            }
        }

        /// <summary>
        /// 清单名
        /// </summary>
        private string _BasketName;
        /// <summary>
        /// When the view sets this, the basket view model looks the name up among its portfolios
        /// and clears it again if no PortfolioId matches.
        /// </summary>
        public string BasketName
        {
            get { return _BasketName; }
            set
            {
                if (_BasketName != value)
                {
                    _BasketName = value;
                    OnPropertyChanged("BasketName");
                }
            }
        }


        /// <summary>
        /// 成分股替代类型（篮子）
        /// </summary>
        private string _ComponentStockReplaceType;
        /// <summary>
        /// The basket view model treats the value "0" as switching component replacement on, and
        /// every other value, including null, as off.
        /// </summary>
        public string ComponentStockReplaceType
        {
            get { return _ComponentStockReplaceType; }
            set
            {
                if (_ComponentStockReplaceType != value)
                {
                    _ComponentStockReplaceType = value;
                    OnPropertyChanged("ComponentStockReplaceType");
                }
            }
        }

        /// <summary>
        /// 篮子数量设定放大类型
        /// </summary>
        private string _ComponentStockQtyType;
        public string ComponentStockQtyType
        {
            get { return _ComponentStockQtyType; }
            set
            {
                if (_ComponentStockQtyType != value)
                {
                    _ComponentStockQtyType = value;
                    OnPropertyChanged("ComponentStockQtyType");
                }
            }
        }

        /// <summary>
        /// 篮子/期货数量
        /// </summary>
        private int _PerBasket2FutureQty = 1;
        /// <summary>
        /// Starts at 1; storing and notifying are delegated to UpdateProperty from the base class,
        /// which receives the field by ref.
        /// </summary>
        public int PerBasket2FutureQty
        {
            get { return _PerBasket2FutureQty; }
            set
            {
                UpdateProperty(ref _PerBasket2FutureQty, value);
            }
        }

        /// <summary>
        /// 替代股票
        /// </summary>
        private string _StockReplaceSymbolFull;
        public string StockReplaceSymbolFull
        {
            get { return _StockReplaceSymbolFull; }
            set
            {
                if (_StockReplaceSymbolFull != value)
                {
                    _StockReplaceSymbolFull = value;
                    OnPropertyChanged("StockReplaceSymbolFull");
                }
            }
        }
        #endregion


    }
}
