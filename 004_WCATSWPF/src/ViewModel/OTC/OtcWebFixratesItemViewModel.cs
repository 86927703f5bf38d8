/*
 * Holds one fixed exchange-rate row: source currency, settlement currency, rate and trade date,
 * each written through UpdateProperty of WCATSWPF.Common.BindableBase with its own property name.
 * The currency codes and the date stay plain strings, and nothing here validates them.
 */
using System;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.OTC
{
    public class OtcWebFixratesItemViewModel : BindableBase
    {
        /// <summary>
        /// 源币种
        /// </summary>
        private String _FromCCY = string.Empty;
        public String FromCCY
        {
            get
            {
                return _FromCCY;
            }
            set
            {
                this.UpdateProperty(ref _FromCCY, value, "FromCCY");
            }
        }

        /// <summary>
        /// 结算币种
        /// </summary>
        private String _ToCCY = string.Empty;
        public String ToCCY
        {
            get
            {
                return _ToCCY;
            }
            set
            {
                this.UpdateProperty(ref _ToCCY, value, "ToCCY");
            }
        }

        /// <summary>
        /// 汇率
        /// </summary>
        private double _FX;
        /// <summary>
        /// FX is a double that starts at 0, so a rate that was never assigned reads as 0, and
        /// converting an amount with it gives 0 rather than an error.
        /// </summary>
        public double FX
        {
            get
            {
                return _FX;
            }
            set
            {
                this.UpdateProperty(ref _FX, value, "FX");
            }

        }

        /// <summary>
        /// 交易日期
        /// </summary>
        private String _TradeDate = string.Empty;
        public String TradeDate
        {
            get
            {
                return _TradeDate;
            }
            set
            {
                this.UpdateProperty(ref _TradeDate, value, "TradeDate");
            }
        }
    }
}
