/*
 * Wraps a Commodity so an edit input can bind to its code, name, exchange and spelling as
 * read-only strings. Every getter checks the wrapped Commodity first and returns an empty string
 * when there is none. As a result, the parameterless constructor gives an object that binds as
 * blank. The values are read from the Commodity on each access, and no change notices are raised
 * for them.
 */
using System;
using WCATSWPF.Helper;
using WCATSWPF.DataModel;
using CATSBizManager_CSharp;
using WCATSWPF.Common;

namespace WCATSWPF.DataModel
{
    /// <summary>
    /// 绑定CATS Edit 输入的Commodity
    /// </summary>
    [Serializable]
    public class ModelCATSEditCommodity : BindableBase
    {
        public Commodity mCommodity { get; private set; }
        public ModelCATSEditCommodity(Commodity commodity)
        {
            mCommodity = commodity;
        }

        public ModelCATSEditCommodity() { }
        public string Symbol
        {
            get
            {
                if (mCommodity != null)
                {
                    // Symbol is the full code with the exchange part removed by RipExchange, while
                    // SymbolFull returns the code unchanged.
                    return WHelper.RipExchange(mCommodity.m_strCommodityCode);
                }
                return string.Empty;
            }
        }

        public string SymbolFull
        {
            get
            {
                if (mCommodity != null)
                {
                    return mCommodity.m_strCommodityCode;
                }
                return string.Empty;
            }
        }

        public string SymbolName
        {
            get
            {
                if (mCommodity != null)
                {
                    return mCommodity.m_strCommodityName;
                }
                return string.Empty;
            }
        }

        public string Exchange
        {
            get
            {
                if (mCommodity != null)
                {
                    return mCommodity.m_strExchange;
                }
                return string.Empty;
            }
        }

        public string ExchangeName
        {
            get 
            {
                if (mCommodity != null)
                {
                    // The exchange code is first mapped to a resource key and then looked up, so
                    // the text shown follows the current resource strings.
                    return WHelper.ConvertExchageToShortNameUIKey(mCommodity.m_strExchange).GetResource();
                }
                return string.Empty;
            }
        }

        public string Spell
        {
            get
            {
                if (mCommodity != null)
                {
                    return mCommodity.m_strCommoditySpell;
                }
                return string.Empty;
            }
        }

        public string SymbolWithName
        {
            get
            {
                // Four spaces separate the code and the name. With no Commodity, this returns the
                // four spaces alone rather than an empty string.
                return Symbol + "    " + SymbolName;
            }
        }

    }
}
