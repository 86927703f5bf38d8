namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 打标响应项 (用于 SubBizBatchOprStat 返回)
    /// </summary>
    public class TagRspItem
    {
        /// <summary>
        /// CATS账户
        /// </summary>
        public string m_sCatsAcct;
        /// <summary>
        /// 打标目标分类
        /// </summary>
        public string m_sCategory;
        /// <summary>
        /// 打标目标关键字
        /// </summary>
        public string m_sKey;
        /// <summary>
        /// 打标参数
        /// </summary>
        public string m_sTag;
        /// <summary>
        /// 打标目标主键 转为大写
        /// </summary>
        public string m_sPrimaryKey;
        /// <summary>
        /// 是否已成功将标签关联到目标
        /// </summary>
        public bool m_bIsAddedTagToTarget;

        public TagRspItem Copy()
        {
            return (TagRspItem)this.MemberwiseClone();
        }
    }
}
