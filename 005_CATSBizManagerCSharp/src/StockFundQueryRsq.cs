/*
 * Fund balance row returned by the ordinary-account query for the currency in moneyType. It covers
 * balances, frozen and withdrawal amounts, interest and fine items, market values, real-time trade
 * amounts, and total and net assets.
 */
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    #region 查询响应回包属性-普通账户	GC00376002
    public class StockFundQueryRsq
    {
        public string moneyType;        /* 币种 */
        public double currentBalance;   /* 当前余额 */
        public double beginBalance;     /* 期初余额 */
        public double enableBalance;    /* 可用金额 */
        public double foregiftBalance;  /* 最大取款余额 */
        public double mortgageBalance;  /* 质押冻结资金 */
        public double frozenBalance;    /* 冻结资金 */
        public double unforzenBalance;  /* 解冻资金 */
        public double fetchBalance;     /* 取现冻结资金 */
        /// <summary>
        /// The previous-day counterpart of fetchBalance, kept as a separate field.
        /// </summary>
        public double fetchBalanceOld;  /* 上日取现冻结资金 */
        public double fetchCash;        /* 取款金额 */
        public double marketValue;      /* 证券市值 */
        public double assetBalance;     /* 总资产 */
        public double interest;         /* 待付利息 */
        public double integralBalance;  /* 违约金 */
        public double fineIntegral;     /* 罚息积数 */
        public double preInterest;      /* 出库手续费 */
        public double preFine;          /* 出库罚没金 */
        public double preInterestTax;   /* 出库手续费 */
        public double correctBalance;   /* 待修正金额 */
        public double fundBalance;      /* 基金总市值 */
        public double opFundMarketValue;/* 场外基金总市值 */
        public double rateKind;         /* 参与利率品种余额 */
        public double entrustBuyBalance;/* 买入委托金额 */
        public double realBuyBalance;   /* 实时买入金额 */
        public double realSellBalance;  /* 实时卖出金额 */
        /// <summary>
        /// netAsset is carried as supplied; the class computes nothing from assetBalance or from
        /// any other field.
        /// </summary>
        public double netAsset;         /* 净资产 */
    }
    #endregion

}
