/*
 * Keeps per-account fee rates and computes the fee of a fill from them. UpdateFeeRateInfo stores
 * or removes rates under a key built from account type and account. CalcFee looks those rates up
 * and falls back to DefaultFeeRate when none are stored. It applies them to the filled amount
 * according to whether the symbol is an ETF, the trade side and the exchange. T0TSFee carries the
 * three resulting parts and their sum.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    public class T0TSFeeRateInfo
    {
        public double GHFRate_SZ { get; set; }
        public double GHFRate_SH { get; set; }
        public double BUYYHSRate { get; set; }
        public double SELLYHSRate { get; set; }
        public double YJRate { get; set; }

        public double ETFYJRate { get; set; }

        /// <summary>
        /// Copies the two GHF rates and the two YHS rates onto info; a null target is ignored.
        /// </summary>
        public void CopyTo(T0TSFeeRateInfo info)
        {
            if (info == null)
                return;
            info.GHFRate_SH = this.GHFRate_SH;
            info.GHFRate_SZ = this.GHFRate_SZ;
            info.BUYYHSRate = this.BUYYHSRate;
            info.SELLYHSRate = this.SELLYHSRate;
        }
    }
    public class T0TSFee
    {
        public double Fee_YJ { get; set; }
        public double Fee_YHS { get; set; }
        public double Fee_GHF { get; set; }
        public double TotalFee
        {
            get
            {
                // Recomputed on each read from the three parts.
                return this.Fee_GHF + this.Fee_YHS + this.Fee_YJ;
            }

        }
    }
    public class T0TSFeeInfoMng : WCATSWPF.Common.BindableBase
    {
        private bool disposed;

        Dictionary<string, T0TSFeeRateInfo> FeeRateInfoDic { get; set; } = new Dictionary<string, T0TSFeeRateInfo>();


        /// <summary>
        /// Used by CalcFee for any account without stored rates.
        /// </summary>
        T0TSFeeRateInfo DefaultFeeRate { get; set; } = new T0TSFeeRateInfo()
        {
            SELLYHSRate = 0.001,
            BUYYHSRate = 0,
            YJRate = 0.0001,
            GHFRate_SH = 0.0001,
            GHFRate_SZ = 0.0001
        };


        public T0TSFeeInfoMng()
        {
        }
        protected override void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls do nothing after the first.
            if (this.disposed)
            {
                return;
            }
            this.disposed = true;

            base.Dispose(disposing);
        }

        string Key(string acctType, string acct)
        {
            // Nulls become empty strings, so (null, "A") and ("", "A") share the key "_A".
            return (acctType ?? string.Empty) + "_" + (acct ?? string.Empty);
        }

        public void ClearFeeRateInfo()
        {
            this.FeeRateInfoDic.Clear();
        }
        public void UpdateFeeRateInfo(string acctType, string acct, T0TSFeeRateInfo rateInfo)
        {
            string key = Key(acctType, acct);
            // Removing first means a null rateInfo deletes the entry, sending that account back to
            // DefaultFeeRate.
            FeeRateInfoDic.Remove(key);
            if (rateInfo != null)
                FeeRateInfoDic[key] = rateInfo;
        }



        public T0TSFee CalcFee(string acctType, string acct,
            string symbol, string tradeSide, int filledQty, double filledAmount)
        {
            T0TSFee fee = new T0TSFee();
            // A zero or negative amount returns an all-zero fee without a rate lookup.
            if (filledAmount <= 0)
            {
                return fee;
            }
            T0TSFeeRateInfo rateInfo = null;
            this.FeeRateInfoDic.TryGetValue(Key(acctType, acct), out rateInfo);
            if (rateInfo == null)
            {
                rateInfo = this.DefaultFeeRate;
            }

            bool isETF = false;
            // An unknown symbol leaves comm null, so the fill is treated as non-ETF and gets no
            // Fee_GHF.
            Commodity comm = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            if (comm != null)
            {
                isETF = (comm.m_strCommodityType == CATSBizBase.COM_TYPE_FUND &&
                    (comm.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_ETF || comm.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZETF));
            }
            // ETFs get only Fee_YJ, at ETFYJRate. Example: a non-ETF "SH" sell of 100000 at
            // default rates gives Fee_YJ 10, Fee_YHS 100 and Fee_GHF 10, for a TotalFee of 120.
            if (isETF)
            {
                fee.Fee_YJ = rateInfo.ETFYJRate * filledAmount;
            }
            else
            {
                fee.Fee_YJ = rateInfo.YJRate * filledAmount;
                fee.Fee_YHS = WCATSWPF.Helper.WHelper.IsBuyTradeSide(tradeSide) ? rateInfo.BUYYHSRate * filledAmount : rateInfo.SELLYHSRate * filledAmount;
                if (comm != null)
                {
                    // Any exchange other than "SH" uses GHFRate_SZ.
                    fee.Fee_GHF = comm.m_strExchange == "SH" ? rateInfo.GHFRate_SH * filledAmount : rateInfo.GHFRate_SZ * filledAmount;
                }
            }

            return fee;
        }

    }
}
