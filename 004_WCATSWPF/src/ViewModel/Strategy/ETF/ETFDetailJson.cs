/*
 * Holds the JSON-shaped detail of an ETF basket. The record carries last month's trade date and
 * closing price as strings, plus a list of per-component items. Each item is a bindable view model
 * whose setters go through UpdateProperty from BindableBase, so bound views can follow edits to
 * symbol, exchange, quantities, weight and prices. The file defines only data holders and has no
 * logic between the two types.
 */
using System;
using System.Collections.Generic;

using System.Text.Json;
using System.Text.Json.Serialization;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    [Serializable]
    public class ETFDetailJson
    {
        /// <summary>
        /// 上月底交易日
        /// </summary>
        public string LastMonthTradeDate { get; set; } = String.Empty;
        /// <summary>
        /// 上月底ETF收盘价
        /// </summary>
        public string LastMonthClose { get; set; } = String.Empty;
        /// <summary>
        /// Starts as an empty list, so code that reads Models on a fresh instance gets an empty
        /// list rather than null.
        /// </summary>
        public List<ETFDetailItemViewModel> Models { get; set; } = new List<ETFDetailItemViewModel>();
    }


    /// <summary>
    /// One basket component row; every property is a plain pass-through to its backing field via
    /// UpdateProperty.
    /// </summary>
    public class ETFDetailItemViewModel : BindableBase
    {
        public string ETFSymbol
        {
            get => _ETFSymbol;
            set
            {
                UpdateProperty(ref _ETFSymbol, value);
            }
        }

        public string Symbol
        {
            get => _Symbol;
            set
            {
                UpdateProperty(ref _Symbol, value);
            }
        }

        public String Exchange
        {
            get => _Exchange;
            set
            {
                UpdateProperty(ref _Exchange, value);
            }
        }


        public int RealQty
        {
            get => _RealQty;
            set
            {
                UpdateProperty(ref _RealQty, value);
            }
        }

        public double Weight
        {
            get => _Weight;
            set
            {
                UpdateProperty(ref _Weight, value);
            }
        }


        public double LastMonthPrice
        {
            get => _LastMonthPrice;
            set
            {
                UpdateProperty(ref _LastMonthPrice, value);
            }
        }


        public double LastClosePrice
        {
            get => _LastClosePrice;
            set
            {
                UpdateProperty(ref _LastClosePrice, value);
            }
        }




        public int Quantity
        {
            get => _Quantity;
            set
            {
                UpdateProperty(ref _Quantity, value);
            }
        }

        public int StockQtySpread
        {
            get => _StockQtySpread;
            set
            {
                UpdateProperty(ref _StockQtySpread, value);
            }
        }

        #region ====[私有变量]============
        /// <summary>
        /// String fields start empty rather than null, so bindings and string operations on a new
        /// item get an empty string.
        /// </summary>
        private String _ETFSymbol = String.Empty; 
        private String _Symbol = String.Empty;
        private String _Exchange = String.Empty; 
        private int _RealQty;
        /// <summary>
        /// Weight and LastMonthPrice start as NaN, so an item that never received them reads as
        /// not-a-number rather than zero, while LastClosePrice starts at 0; sums or formatting over
        /// these fields must treat NaN separately.
        /// </summary>
        private Double _Weight = Double.NaN;
        private Double _LastMonthPrice = Double.NaN;
        private Double _LastClosePrice = 0;
        private int _Quantity;
        private int _StockQtySpread;
        #endregion ====[私有变量]

    }

}
