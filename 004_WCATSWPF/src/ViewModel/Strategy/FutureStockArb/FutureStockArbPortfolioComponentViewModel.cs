/*
 * Models one stock row of a future-stock arbitrage basket, holding symbol, weight, quantity and
 * remark with change notifications. It also converts weight and quantity to and from a
 * "weight,qty" text and detects repeated rows by symbol.
 */
using System;
using System.Linq;

using CATSBizManager_CSharp;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbPortfolioComponentViewModel : BindableBase,IPortfolioComponet
    {
        private string _PortfolioId = string.Empty;
        public string PortfolioId
        {
            get
            {
                return _PortfolioId;
            }
            set
            {
                if (_PortfolioId != value)
                {
                    _PortfolioId = value;
                    this.OnPropertyChanged("PortfolioId");
                }
            }
        }

        private string _Symbol = string.Empty;
        public string Symbol
        {
            get
            {
                return _Symbol;
            }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    this.OnPropertyChanged("Symbol");
                }
            }
        }

        private long _Qty = 0;
        public long Qty
        {
            get
            {
                return _Qty;
            }
            set
            {
                if (_Qty != value)
                {
                    _Qty = value;
                    this.OnPropertyChanged("Qty");
                }
            }
        }

        private double _Weight = 0;
        public double Weight
        {
            get
            {
                return _Weight;
            }
            set
            {
                if (_Weight != value)
                {
                    _Weight = value;
                    this.OnPropertyChanged("Weight");
                }
            }
        }

        private string _Remark = string.Empty;
        public string Remark
        {
            get
            {
                return _Remark;
            }
            set
            {
                if (_Remark != value)
                {
                    _Remark = value;
                    this.OnPropertyChanged("Remark");
                }
            }
        }

        /// <summary>
        /// Only weight and quantity are written; for example, Weight 0.25 and Qty 300 give
        /// "0.25,300". Symbol and remark are not included.
        /// </summary>
        public virtual string BuildExtraParams()
        {
            return $"{this.Weight},{this.Qty}";
        }

        /// <summary>
        /// Reverses BuildExtraParams. Null or empty text leaves Weight and Qty unchanged. Otherwise
        /// the text is split on commas and trimmed, and only exactly two parts are read: " 0.25 ,
        /// 300" gives 0.25 and 300, while "0.25" or "0.25,300,x" sets both to 0. Each part that
        /// fails to parse becomes 0 on its own, so "abc,300" gives 0 and 300.
        /// </summary>
        public virtual void ParseExtraParams(string extraParams)
        {
            if (string.IsNullOrEmpty(extraParams))
                return;

            var extras = extraParams.Split(",".ToCharArray()).Select(x => x.Trim()).ToList();

            this.Weight = extras.Count == 2 && extras[0] != null && extras[0].IsDouble() ? extras[0].ToDouble() : 0;
            this.Qty = extras.Count == 2 && extras[1] != null && extras[1].IsLong() ? extras[1].ToLong() : 0;

        }

        /// <summary>
        /// Two rows repeat only when the other is this type or derived from it and both symbols are
        /// equal under case-sensitive ordinal string comparison. Weight, quantity and remark are
        /// ignored, and other component types never count as repeats.
        /// </summary>
        public virtual bool IsRepetitionComponent(IPortfolioComponet component)
        {
            var otherComm = component as FutureStockArbPortfolioComponentViewModel;

            if (otherComm == null)
                return false;
           
            if (this.Symbol == otherComm.Symbol)
                return true;

            return false;
        }
    }
}
