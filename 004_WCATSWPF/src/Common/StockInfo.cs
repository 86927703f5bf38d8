/*
 * Identifies a security by code and market, with an optional display name. Equality and hashing
 * use code and market only, and only StockName raises change notifications. isIndex looks up the
 * combined code.market key in the market data manager and checks the commodity type.
 */
using CATSBizManager_CSharp;
using System;
using DordeRo.Controls;

namespace WCATSWPF.Common
{
    public class StockInfo : BindableBase
    {
        public string StockCode { get; set; }
        public string StockName 
        {
            get => _StockName; 

            set
            {
                if (_StockName != value)
                {
                    _StockName = value;
                    OnPropertyChanged(nameof(StockName));
                }
            }
        }
        public string StockMarket { get; protected set; }

        public string CodeWidthMarket
        {
            get
            {
                // For code 600000 and market SH this gives 600000.SH; a missing market yields the
                // bare code.
                if (!string.IsNullOrEmpty(this.StockCode) && !string.IsNullOrEmpty(this.StockMarket))
                {
                    return this.StockCode + "." + this.StockMarket;
                }
                else
                {
                    return this.StockCode;
                }
            }
        }

        string _StockName = string.Empty;

        StockInfo() 
        {
            StockCode = string.Empty;
            StockMarket = string.Empty;
            StockName = string.Empty;
        }

        public StockInfo(string symbolFull) :this()
        {
            // Splits at the first dot, so A.B.C gives code A and market B.C. A string with no dot,
            // or one that starts with a dot, leaves both empty.
            var index = symbolFull.IndexOf('.');
            if (index > 0)
            {
                this.StockCode = symbolFull.Substring(0, index);
                this.StockMarket = symbolFull.Substring(index + 1);
            }
        }

        public StockInfo(string code, string market) : this()
        {
            this.StockCode = code;
            this.StockMarket = market;
        }
        public StockInfo(string code, string market, string name) : this(code, market)
        {
            this.StockName = name;
        }

        public bool isIndex()
        {
            Commodity tempCommodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.CodeWidthMarket);
            if (tempCommodity != null && tempCommodity.m_strCommodityType == CATSBizBase.COM_TYPE_INDEX)
            {
                return true;
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || (!(obj is StockInfo)))
            {
                return false;
            }
            var other = (obj as StockInfo);
            // Reached only after the type check, so other is non-null here.
            if (obj == this)
            {
                return true;
            }
            if (other.StockCode == this.StockCode && other.StockMarket == this.StockMarket)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches Equals, so two instances with the same code and market hash alike whatever their
        /// names.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(StockCode, StockMarket);
        }
    }
}
