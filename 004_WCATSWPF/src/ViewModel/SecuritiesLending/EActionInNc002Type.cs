namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 融资融券查询类型
    /// </summary>
    public class EActionInNc002Type
    {
        /// <summary>
        /// 0：查询可融资总数
        /// </summary>
        public const string QueryTotal = "0";
        /// <summary>
        /// 1：查询融可资明细
        /// </summary>
        public const string QueryDetail = "1";
        /// <summary>
        /// 借出满足条件记录总数
        /// </summary>
        public const string QueryTotalByCondition = "2";
        /// <summary>
        /// 3：查询可推荐的总数
        /// </summary>
        public const string QueryRecommendTotal = "3";
        /// <summary>
        /// 4：查询可推荐明细
        /// </summary>
        public const string QueryRecommendDetail = "4";
    }
}
