/*
 * Wraps one FSPoint as display values for a cursor readout, formatting prices with the symbol's
 * price precision and volumes with the commodity's lot size. Each property builds a new UITime,
 * UIPrice or UICjl from the stored point on every read, so reads reflect the point's current field
 * values.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel
{
    public class FSCursor
    {
        private FSPoint _point;
        private double _zrsp;
        /// <summary>
        /// The constructor replaces the precision; the lot size of 100 stays when no commodity is
        /// found.
        /// </summary>
        private string _pricePrecision = "f2";
        private double _lotSize = 100;
        public string Symbol
        {
            get;
            set;
        }

        public UITime Time
        {
            get
            {
                return new UITime(_point.time);
            }
        }

        public UIPrice Cjjg
        {
            get
            {
                return new UIPrice(_point.cjjg, _zrsp, _pricePrecision);
            }
        }

        public UIPrice Cjjj
        {
            get
            {
                return new UIPrice(_point.cjjj, _zrsp, _pricePrecision);
            }
        }

        public UIPrice ZD
        {
            get
            {
                // Change from _zrsp; cjjg 10.5 with _zrsp 10 gives 0.5.
                return new UIPrice(_point.cjjg - _zrsp, 0);
            }
        }

        public UIPrice ZDF
        {
            get
            {
                // Same change as a ratio, 0.05 in that example, formatted with p2.
                return new UIPrice((_point.cjjg - _zrsp) / _zrsp, 0, "p2");
            }
        }

        public UICjl Cjsl
        {
            get
            {
                return new UICjl(_point.cjsl, _lotSize);
            }
        }

        public UICjl Cjje
        {
            get
            {
                return new UICjl(_point.cjje, _lotSize);
            }
        }

        public FSCursor(FSPoint point, double zrsp, string symbol)
        {
            _point = point;
            _zrsp = zrsp;
            this.Symbol = symbol;
            var com = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            if(com != null)
            {
                _lotSize = com.m_dblLotSize;
            }
            // A precision of 3 yields the format string f3.
            _pricePrecision = "f" + WHelper.GetPricePrecision(symbol).ToString();
        }
    }
}
