namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 投资者权限评估信息
    /// </summary>
    public class CustomerRiskInfo
    {
        /// <summary>
        /// 专业投资机构标志
        /// 0：否   1：是
        /// </summary>
        public int proOrganFlag;

        /// <summary>
        /// 投资期限
        /// 1:短期(1年以内)      2:中期(1-5年)        3:长期(5年以上)
        /// </summary>
        public int investTerm;

        /// <summary>
        /// 投资品种
        /// 0：金融衍生品       1：存款        2：国债        3：银行理财产品，分级基金及信托产品，券商集合产品        4：交易所固定收益品种        5：证券投资基金        6：股票
        /// </summary>
        public int investKind;

        /// <summary>
        /// 风险评估日期
        /// </summary>
        public int evalDate;
        /// <summary>
        /// 有效日期
        /// </summary>
        public int validDate;

        /// <summary>
        /// 预期投资收益
        /// 1：10%以下    2：10%-20%    3：20%-30%    4：30%-50%
        /// </summary>
        public int expectProfit;

        /// <summary>
        /// 风险等级
        /// 1：非常保守       2：保守        3：稳健        4：专业
        /// </summary>
        public int riskGrade;
        /// <summary>
        /// 产品风险申报日期
        /// </summary>
        public int proEvalDate;

        /// <summary>
        /// 产品风险申报有效期
        /// </summary>
        public int proValidDate;
        /// <summary>
        /// 标志1
        /// </summary>
        public int flag1;
        /// <summary>
        /// 标志2
        /// </summary>
        public int flag2;

        /// <summary>
        /// 风险测评类型0：系统测评 1：人工测评
        /// </summary>
        public int minRankFlag;
    }
}
