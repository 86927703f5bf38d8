/*
 * Holds the element and container types for option model data, strategy and hedging parameters,
 * account publish messages and portfolio pricing. Several of them are the list element types used
 * by the smile-curve classes in CATSBizManagerAPI.cs. All of them are public-field data holders,
 * and AccountPublishData alone offers a DeepClone that copies its dictionary.
 */
using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Three separate lists of underlyings, models and OMMInstrument records. Nothing here links an
    /// entry of one list to an entry of another.
    /// </summary>
    public class OMMModelData
    {
        public List<string> m_vUnderlings = new List<string>(); 
        public List<string> m_vModels = new List<string>();
        public List<OMMInstrument> m_vOMMInstruments = new List<OMMInstrument>();
    }

    /// <summary>
    /// An x,y point. The smile-curve replies use it for the bid and ask datasets.
    /// </summary>
    public class PriceVols
    {
        public double m_dblX;
        public double m_dblY;
    }

    public class OptionStrikeVol
    {
        public double m_dblStrike;
        public double m_dblVol;
    }

    /// <summary>
    /// Vega at one strike, as listed in the Greeks dataset.
    /// </summary>
    public class OptionGreek
    {
        public double m_dblStrike;
        public double m_dblVega;
    }

    /// <summary>
    /// The thirteen model parameters as one record. QueryWingCurveWithParamReqField and
    /// QueryWingCurveWithParamRespField hold the same values as flat fields.
    /// </summary>
    public class OptionParam
    {
        public double m_dblDC;//DeltaCenter
        public double m_dblDSM;//DeltaSize
        public double m_dblUC; //UpsideCenter
        public double m_dblUSM; //UpsideSize
        public double m_dblVR; //VolRef
        public double m_dblSR; //SpotRef
        public double m_dblPC; //PutCallRatio
        public double m_dblCC; //ConvexityCoefficient
        public double m_dblVCR; //VolChangeReaction
        public double m_dblSCR; //SpotChangeReaction
        public double m_dblSSR; //SlopeSensitivity
        public double m_dblREF; //Rate Reference
        public double m_dblATM; //ATM TE
    }

    public class OptionCurve
    {
        public double m_dblX;
        public double m_dblY;
    }

    /// <summary>
    /// One stored strategy parameter: account, strategy, type, key, value and remark.
    /// </summary>
    public class OptionStrategyParam
    {
        public string m_sCatsAcct;          //v_sCatsAcct
        public string m_sStrategy;          //v_sStrategy
        public string m_sType;              //v_sType
        public string m_sParamKey;          //v_sParamKey
        public string m_sParamValue;        //v_sParamValue
        public string m_sRemark;            //v_sRemark
        public override string ToString()
        {
            return string.Format("m_sCatsAcct:{0} m_sStrategy:{1} m_sType:{2} m_sParamKey:{3} m_sParamValue:{4} m_sRemark:{5} ",
                                  m_sCatsAcct, m_sStrategy, m_sType, m_sParamKey, m_sParamValue, m_sRemark);
        }
    }
    /// <summary>
    /// A single name and value pair. AccountPublishData keeps its values in a string dictionary
    /// rather than in these records.
    /// </summary>
    public class PublishDataKeyValue
    {
        public string m_sName;
        public string m_sValue;
    }

    public class AccountPublishData
    {
        public string m_sType;
        public string m_sMsg;
        public string m_sCatsAcct;
        public Dictionary<string, string> m_vKeyValues = new Dictionary<string, string>();

        /// <summary>
        /// Copies the object, then gives the copy its own dictionary holding the same pairs, so
        /// adding or changing a pair in one object leaves the other unchanged.
        /// </summary>
        public AccountPublishData DeepClone()
        {
            AccountPublishData other = (AccountPublishData)this.MemberwiseClone();
            other.m_vKeyValues = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> kv in m_vKeyValues)
            {
                other.m_vKeyValues[kv.Key] = kv.Value;
            }
            return other;
        }
    }

    /// <summary>
    /// res for CATSOptionSmileAdmin
    /// </summary>
    public class OptionStrategyInfo
    {
        public string m_sCatsAcct;          //v_sCatsAcct
        public string m_sStrategy;          //v_sStrategy
        public string m_sPortfolio;              //v_sType
    }

    /// <summary>
    ///req and res for CATSOptionHedgingAdmin
    /// </summary>
    public class OptionHedgingParams
    {
        public string m_sCatsAcct;          //v_sCatsAcct
        public string m_sHedgingStrategy;          //v_sStrategy
        public string m_sParamKey;          //v_sParamKey
        public string m_sParamValue;        //v_sParamValue
        public string m_sRemark;            //v_sRemark
    }

    public class OptionPortfolio
    {
        public string m_sCatsAcct;          //v_sCatsAcct
        public string m_sPortfolio;         //v_sStrategy
    }

    /// <summary>
    /// Price and volume totals of a portfolio. Volumes are longs and amounts doubles, in total,
    /// previous and current sets; the date is an int and the time a long.
    /// </summary>
    public class PortfolioPriceInfo
    {
        public string m_sPortfolioId;
        public long m_dTotalVolume;
        public double m_dblTotalAmount;

        public long m_dPreVolume;
        public double m_dblPreAmount;

        public long m_dVolume;
        public double m_dblAmount;

        public double m_dblPrice;

        public int m_nDate;
        public long m_nTime;
    }

    public class PortfolioPriceComponent
    {
        public bool m_bIsPortfolio;
        public string m_sSymbol;
        public double m_dblWeight;
        public int m_nPriceType;
        public int m_nQuantity;
        public double m_dblConfidence;
    }

    /// <summary>
    /// A portfolio price definition: a base value, a multiplier, a maximum publish frequency, and
    /// its components, each with a symbol, weight, price type, quantity and confidence.
    /// </summary>
    public class PortfolioInfo
    {
        public string m_sPortfolioId;
        public double m_dblBasic;
        public double m_dblMultiplier;
        public double m_dblMaxPublishFrequency;
        public List<PortfolioPriceComponent> m_vComponents = new List<PortfolioPriceComponent>();
    }
}
