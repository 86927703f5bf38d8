namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Fund balance snapshot for one fund account; amounts are doubles, so sums and comparisons
    /// carry floating-point error.
    /// </summary>
    public class CATSBizTradeAcctFund
    {
        /// <summary>
        /// 当前总资产
        /// 当前余额=昨结存+存取款业务-佣金+交易平仓盈亏+权利金收支+质押冻结-质押解冻 + 入金－出金
        /// </summary>
        public double m_dblCurrentBalance;
        public string m_strExtAcct; //外围账户
        public string m_strFundLastTime; //资金最后更新时间
        public string m_strPositionLastTime; //持仓最后更新时间

        /// <summary>
        /// 可用资金
        /// 可用资金=当前总资产- 交易保证金 - 交易冻结资金 - 委托冻结资金  对于期权账户： （期权）可用金额=当前总资产 - 交易保证金 - 交易冻结资金 - 委托冻结资金
        /// </summary>
        public double m_dblEnabledBalance;

        /// <summary>
        /// 币种类型  √ 
        /// </summary>
        public string m_strMoneyType;           // 货币类型

        /// <summary>
        /// 资金账号  √
        /// </summary>
        public string m_strFundAcct;

        /// <summary>
        /// 期初余额  √
        /// </summary>
        public double m_dblBeginBalance;

        /// <summary>
        /// 可取资金  √
        /// </summary>
        public double m_dblFetchBalance;

        /// <summary>
        /// 冻结资金  √
        /// </summary>
        public double m_dblFrozenBalance;

        /// <summary>
        /// 解冻资金  √
        /// </summary>
        public double m_dblUnfrozenBalace;

        /// <summary>
        /// 入金金额  √
        /// </summary>
        public double m_dblDeposit;

        /// <summary>
        /// 出金金额  √
        /// </summary>
        public double m_dblWithdraw;

        /// <summary>
        /// 冻结保证金  √
        /// </summary>
        public double m_dblFrozenMargin;
        
        /// <summary>
        /// 冻结手续费  √
        /// </summary>
        public double m_dblFrozenCash;

        /// <summary>
        /// 保证金  √
        /// </summary>
        public double m_dblCurrMargin;

        /// <summary>
        /// 平仓盈亏  √ 
        /// </summary>
        public double m_dblCloseProfit;

        /// <summary>
        /// 持仓盈亏  √
        /// </summary>
        public double m_dblPositionProfit;

        /// <summary>
        /// 上次结算准备金
        /// </summary>
        public double m_dblPreBalance;
        /// <summary>
        /// Previous-settlement counterpart of m_dblCurrMargin.
        /// </summary>
        public double m_dblPreMargin;

        /// <summary>
        /// 昨日入金金额  √
        /// </summary>
        public double m_dblPreDeposit;
        /// <summary>
        /// Previous-settlement counterparts of m_dblCredit and m_dblMortgage.
        /// </summary>
        public double m_dblPreCredit;
        public double m_dblPreMortgage;

        /// <summary>
        /// 抵押金额  √
        /// </summary>
        public double m_dblMortgage;
        /// <summary>
        /// Current credit amount, kept alongside m_dblPreCredit.
        /// </summary>
        public double m_dblCredit;

        /// <summary>
        /// 冻结手续费  √
        /// </summary>
        public double m_dblFrozenCommission;

        /// <summary>
        /// 手续费  √
        /// </summary>
        public double m_dblCommission;

        /// <summary>
        /// 动态权益
        /// 动态权益=上次结算准备金+权利金收支+平仓盈亏+持仓盈亏-手续费
        /// </summary>
        public double m_dblDynamicEquity;

        /// <summary>
        /// 期权平仓盈亏
        /// </summary>
        public double m_dblOptionCloseProfile;

        /// <summary>
        /// 可用质押
        /// </summary>
        public double m_dblEnableBailBalance;

        /// <summary>
        /// 质押金额
        /// </summary>
        public double m_dblUsedBailBalance;

        /// <summary>
        /// 已用额度
        /// </summary>
        public double m_dblUsedPurBalance;

        /// <summary>
        /// 可用额度
        /// </summary>
        public double m_dblEnablePurBalace;

        /// <summary>
        /// 净买入额
        /// </summary>
        public double m_dblNetBuyAmount;

        /// <summary>
        /// 今日撤单率
        /// </summary>
        public double m_dblWithdrawnRate;

        /// <summary>
        /// 今日成交率
        /// </summary>
        public double m_dblFilledRate;

        /// <summary>
        /// 今日废单率
        /// </summary>
        public double m_dblRejectedRate;

        /// <summary>
        /// 出金清零金额  √
        /// </summary>
        public double m_dblClearAmt;

        /// <summary>
        /// 出入金  √
        /// </summary>
        public double m_dblAdjustAmt;

        /// <summary>
        /// 是否实时行情已刷新（查询资金时还没有最新的行情，市值和盈亏是不完整的。应等待一会再刷新一次） √
        /// </summary>
        public bool m_bHasUpdateByMarket = false;

        /// <summary>
        /// 已经刷新标识 √
        /// </summary>
        public bool m_bHasUpdate = false;

        /// <summary>
        /// Logs only the first 24 fields; the rates, bail and quota amounts and the refresh flags
        /// are left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("m_dblCurrentBalance:{0} m_dblEnabledBalance:{1} m_strMoneyType:{2} m_strFundAcct:{3} m_dblBeginBalance:{4} m_dblFetchBalance:{5} m_dblFrozenBalance:{6} m_dblUnfrozenBalace:{7} m_dblDeposit:{8} m_dblWithdraw:{9} m_dblFrozenMargin:{10} m_dblFrozenCash:{11} m_dblCurrMargin:{12} m_dblCloseProfit:{13} m_dblPositionProfit:{14} m_dblPreBalance:{15} m_dblPreMargin:{16} m_dblPreDeposit:{17} m_dblPreCredit:{18} m_dblPreMortgage:{19} m_dblMortgage:{20} m_dblCredit:{21} m_dblFrozenCommission:{22} m_dblCommission:{23} "
                , m_dblCurrentBalance, m_dblEnabledBalance, m_strMoneyType, m_strFundAcct, m_dblBeginBalance, m_dblFetchBalance, m_dblFrozenBalance, m_dblUnfrozenBalace, m_dblDeposit, m_dblWithdraw, m_dblFrozenMargin, m_dblFrozenCash, m_dblCurrMargin, m_dblCloseProfit, m_dblPositionProfit, m_dblPreBalance, m_dblPreMargin, m_dblPreDeposit, m_dblPreCredit, m_dblPreMortgage, m_dblMortgage, m_dblCredit, m_dblFrozenCommission, m_dblCommission);
        }

        /// <summary>
        /// MemberwiseClone copies every field. All fields are doubles, bools or strings, and
        /// strings cannot be changed, so editing the copy never affects the original. A reference
        /// field added later would be shared between both.
        /// </summary>
        public CATSBizTradeAcctFund DeepClone()
        {
            return (CATSBizTradeAcctFund)this.MemberwiseClone();
        }
    }
}
