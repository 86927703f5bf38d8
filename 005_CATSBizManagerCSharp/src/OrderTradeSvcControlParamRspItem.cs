/*
 * One trading-control rule returned for an account and symbol. It holds the sides it covers, an
 * active date and time window, buy and sell limit prices, per-order and cumulative quantity and
 * amount caps, and two boolean trading restrictions.
 */
using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public class OrderTradeSvcControlParamRspItem
    {
        public string catsacct{get;set;}//CATS账户
        public string accttype{get;set;}//账户类型
        public string acct{get;set;}//交易账户
        public string acctname{get;set;}//账户名称
        public string symbol{get;set;}//证券代码
		/// <summary>
		/// Held as a list, so one rule can cover several trade sides; it has no initialiser and
		/// stays null until it is assigned.
		/// </summary>
		public List<string> tradeside{get;set;}//交易方向
        public string beginday{get;set;}//生效日期
        public string endday{get;set;}//结束日期
        public string begintime{get;set;}//开始时间
        public string endtime{get;set;}//结束时间
        public double buylimitprice{get;set;}//限买价
        public double selllimitprice{get;set;}//限卖价
        public bool isdownorupstopstocknottrade { get; set; }//限制下/上市首日交易
        public int orderQtyLimit { get; set; }//单笔委托量限制
        public int totalOrderQtyLimit { get; set; }//总累计委托量限制
        public double totalOrderAmtLimit { get; set; }//总累计委托金额限制
		public string reserved{get;set;}//保留
        public bool isdownstopnotsellorupstopnotbuy { get; set; }//限制是否跌停不卖出涨停不买入
    }
}
