/*
 * Request and response shapes for option combination strategies. They cover confirming a
 * combination and its available quantity, packing or unpacking it, paging through combination
 * positions and orders, exercising a two-leg combination after a confirm step, paging through
 * exercise orders, and describing combination types. The paged queries share one pattern: the
 * request carries acct, acctType, a positionStr and a requestNum, and the response returns its own
 * positionStr with a list of rows.
 */
using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Identifies a combination by code, ID and side, plus both legs with their hold types; the
    /// matching response repeats these fields and adds enableAmount.
    /// </summary>
    public class ConfirmOptionCombinationInfoReq
    {
        public string acctType;
        public string acct;
        public string optionCombinationCode;
        public string optionCombinationID;
        public string optionCombinationBS;
        public string firstOptionCode;
        public string firstOptionHoldType;
        public string secondOptionCode;
        public string secondOptionHoldType;
    }
    public class ConfirmOptionCombinationInfoRsp
    {
        public string optionCombinationCode;
        public string optionCombinationID;
        public string optionCombinationBS;
        public string firstOptionCode;
        public string firstOptionHoldType;
        public string secondOptionCode;
        public string secondOptionHoldType;
        public int enableAmount;
    }

    /// <summary>
    /// A single type serves both packing and unpacking, with the same leg fields as the confirm
    /// request plus an order quantity.
    /// </summary>
    public class PackOrUnPackOptionCombinationReq
    {
        public string acctType;
        public string acct;
        public string optionCombinationCode;
        public string optionCombinationID;
        public string firstOptionCode;
        public string firstOptionHoldType;
        public string secondOptionCode;
        public string secondOptionHoldType;
        public int orderQty;
        public string optionCombinationBS;
    }


    public class OptionCombinationPositionsReq
    {
        public string acct;
        public string acctType;
        /// <summary>
        /// Paging inputs, paired with the positionStr returned in OptionCombinationPositionsRsp.
        /// </summary>
        public string positionStr;
        public int requestNum;
    }
    public class OptionCombinationPositionsRsp
    {
        public string positionStr { get; set; }
        /// <summary>
        /// Created empty for each response, so a page with no rows leaves an empty list, not null.
        /// </summary>
        public List<OptionCombinationPosition> m_Postions = new List<OptionCombinationPosition>();
    }
    public class OptionCombinationPosition
    {
        public string optionCombinationCode;
        public string optionCombinationName;
        public string optionCombinationID;
        public int currentAmount;
        public int enableAmount;
        public int realMergAmount;
        public int realSplitAmount;
        public int entrustSplitAmount;
        public string firstOptionCode;
        public string firstOptionType;
        public string firstOptionName;
        public string firstOptionHoldType;
        public int firstOptionAmount;
        public string secondOptionCode;
        public string secondOptionType;
        public string secondOptionName;
        public string secondOptionHoldType;
        public int secondOptionAmount;
        /// <summary>
        /// combBailBalance is the only fractional value in the row; all the amounts are int counts.
        /// </summary>
        public double combBailBalance;
    }



    /// <summary>
    /// Uses the same paging fields as the positions request, applied to combination orders.
    /// </summary>
    public class OptionCombinationOrderUpdatesReq
    {
        public string acct;
        public string acctType;
        public string positionStr;
        public int requestNum;
    }
    public class OptionCombinationOrderUpdatesRsp
    {
        public string positionStr { get; set; }
        public List<OptionCombinationOrderUpdate> m_OrderUpdates = new List<OptionCombinationOrderUpdate>();
    }
    /// <summary>
    /// One combination order: its legs with names and quantities, side, ordered and filled
    /// quantities, time, date and an integer status.
    /// </summary>
    public class OptionCombinationOrderUpdate
    {
        public string orderNo;
        public string optionCombinationCode;
        public string optionCombinationName;
        public string optionCombinationID;
        public string firstOptionCode;
        public string firstOptionName;
        public string firstOptionHoldType;
        public int firstOptionAmount;
        public string secondOptionCode;
        public string secondOptionName;
        public string secondOptionHoldType;
        public int secondOptionAmount;
        public string optionCombinationBS;
        public int orderQty;
        public int status;//0-未成交 1-部分成交 2-全部成交 3-已撤销 4-已拒绝 5-已报
        public string orderTime;
        public string orderDate;
        public int filledQty;
    }


    /// <summary>
    /// Exercise request naming the two leg codes and a quantity;
    /// ExerciseOptionCombinationConfirmReq carries the same fields without the quantity.
    /// </summary>
    public class ExerciseOptionCombinationReq
    {
        public string acctType;
        public string acct;
        public string firstOptionCode;
        public string secondOptionCode;
        public int orderQty;
    }

    public class ExerciseOptionCombinationConfirmReq
    {
        public string acctType;
        public string acct;
        public string firstOptionCode;
        public string secondOptionCode;
    }
    /// <summary>
    /// Confirm response giving each leg's type and exercise price, the exercisable quantity, and
    /// the exerciseIncom and fare values.
    /// </summary>
    public class ExerciseOptionCombinationConfirmRsp
    {
        public string stockCode;
        public string firstOptionCode;
        public string firstOptionType;
        public double firstExercisePrice;
        public string secondOptionCode;
        public string secondOptionType;
        public double secondExercisePrice;
        public int enableAmount;
        public double exerciseIncom;
        public double fare;
    }



    /// <summary>
    /// Paging request for exercise orders, with the same fields as the other order-update requests.
    /// </summary>
    public class ExerciseOptionCombinationOrderUpdatesReq
    {
        public string acct;
        public string acctType;
        public string positionStr;
        public int requestNum;
    }
    public class ExerciseOptionCombinationOrderUpdatesRsp
    {
        public string positionStr { get; set; }
        public List<ExerciseOptionCombinationOrderUpdate> m_OrderUpdates = new List<ExerciseOptionCombinationOrderUpdate>();
    }
    /// <summary>
    /// Like OptionCombinationOrderUpdate, but without the combination code, ID, side or hold types,
    /// and with each leg's option type; status uses the same codes.
    /// </summary>
    public class ExerciseOptionCombinationOrderUpdate
    {
        public string orderNo;
        public string firstOptionCode;
        public string firstOptionName;
        public string firstOptionType;
        public int firstOptionAmount;
        public string secondOptionCode;
        public string secondOptionName;
        public string secondOptionType;
        public int secondOptionAmount;
        public int orderQty;
        public int status;//0-未成交 1-部分成交 2-全部成交 3-已撤销 4-已拒绝 5-已报
        public string orderTime;
        public string orderDate;
        public int filledQty;
    }


    /// <summary>
    /// Description of one combination type per exchange: flags for same expiry, same underlying and
    /// same unit, the component count, and for each leg its option type, hold type,
    /// firstExepriceNum or secondExepriceNum, and per-combination amount.
    /// </summary>
    public class OptionCombinationType
    {
        public string exchange;
        public string optionCombinationCode;
        public string optionCombinationName;
        public string endDateSameFlag;
        public string underlySameFlag;
        public string unitSameFlag;
        public int componentCount;
        public string firstOptionType;
        public string firstOptionHoldType;
        public int firstExepriceNum;
        public int firstPerOptionAmount;
        public string secondOptionType;
        public string secondOptionHoldType;
        public int secondExepriceNum;
        public int secondPerOptionAmount;
        public int nearSplitDays;
        public string remark;
    }

}
