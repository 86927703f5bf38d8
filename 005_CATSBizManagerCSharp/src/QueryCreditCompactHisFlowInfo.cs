/*
 * Defines the request and reply shapes for a credit compact history flow query. The request adds
 * an integer begin and end date to account, symbol, compact type, position string and record
 * count. The reply lists history records with its own position string.
 */
using System.Collections.Generic;

namespace CATSBizManager_CSharp;
public class QueryCreditCompactHisFlowReq
{
    public string acct { get; set; }
    public string acctType { get; set; }
    public string extAcct { get; set; }
    public string symbol { get; set; }
    public string compactType { get; set; }
    public int beginDate { get; set; }
    public int endDate { get; set; }
    public string positionStr { get; set; }
    public int requestNum { get; set; }

}

public class QueryCreditCompactHisFlowRsp
{
    /// <summary>
    /// Empty from construction, so callers can add records without a null check.
    /// </summary>
    public List<CreditCompactHisFlow> m_CompactHisFlows = new List<CreditCompactHisFlow>();
    public string positionStr { get; set; }
}

public class CreditCompactHisFlow
{
    public string initDate;
    public string compactId;
    public string compactType;
    public string businessFlag;
    public string fundAccount;
    public string exchangeType;
    public string stockCode;
    public string stockName;
    public string occurBalance;
    public string postBalance;
    public string occurAmount;
    public string postAmount;
    public string occurFare;
    public string postFare;
    public string occurInterest;
    public string postInterest;

    public CreditCompactHisFlow DeepClone()
    {
        // A shallow copy suffices, since every field is a string.
        return (CreditCompactHisFlow)this.MemberwiseClone();
    }
}
