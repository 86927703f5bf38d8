/*
 * Defines the request and reply shapes for a credit compact flow query. The request names account,
 * symbol, compact type, business flag, a position string and a record count. The reply returns a
 * list of flow records with its own position string.
 */
using System.Collections.Generic;

namespace CATSBizManager_CSharp;
public class QueryCreditCompactFlowReq
{
    public string acct { get; set; }
    public string acctType { get; set; }
    public string extAcct { get; set; }
    public string symbol { get; set; }
    public string compactType { get; set; }
    public string businessFlag { get; set; }
    public string positionStr { get; set; }
    public int requestNum { get; set; }

}

public class QueryCreditCompactFlowRsp
{
    /// <summary>
    /// Starts as an empty list, so a newly built reply never holds a null list.
    /// </summary>
    public List<CreditCompactFlow> m_CompactFlows = new List<CreditCompactFlow>();
    public string positionStr { get; set; }
}

public class CreditCompactFlow
{
    public string initDate;
    public string compactId;
    public string compactType;
    public string fundAccount;
    public string moneyType;
    public string exchangeType;
    public string stockCode;
    public string stockName;
    public string businessFlag;
    public string occurBalance;
    public string postBalance;
    public string occurAmount;
    public string postAmount;
    public string occurFare;
    public string postFare;
    public string occurInterest;
    public string postInterest;
    public string remark;
    public string currTime;


    public CreditCompactFlow DeepClone()
    {
        // A shallow copy is enough, since every field is a string.
        return (CreditCompactFlow)this.MemberwiseClone();
    }
}
