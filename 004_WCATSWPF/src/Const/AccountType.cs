namespace WCATSWPF.Const
{
    /// <summary>
    /// 账户类别
    /// </summary>
    public enum AccountType
    {
        /// <summary>
        /// 股票
        /// </summary>
        Stock = 1,
        /// <summary>
        /// 融资融券
        /// </summary>
        Credit = 2,
        /// <summary>
        /// 期货
        /// </summary>
        Futures = 3,
        /// <summary>
        /// 期权
        /// </summary>
        Options = 4,
        /// <summary>
        /// 大宗关联
        /// </summary>
        ESFutures = 5,
        /// <summary>
        /// 银联快付银证转账
        /// </summary>
        Ylgess = 6,
        /// <summary>
        /// 信用证券账户
        /// </summary>
        CSICR = 7
    }

    /// <summary>
    /// Values are explicit and may be stored or exchanged, so they must not be renumbered.
    /// </summary>
    public enum AssetTransferType
    {
        /// <summary>
        /// 快速转入，B->S，B->F，S->F
        /// </summary>
        QuickTransfer = 0,
        /// <summary>
        /// 银证转账, 银行=>证券
        /// </summary>
        BankToSecurity = 1,
        /// <summary>
        /// 银期转账, 银行=>期货
        /// </summary>
        BankToFuture = 2,
        /// <summary>
        /// 证券=>期货
        /// </summary>
        SecurityToFuture = 3
    }
    
}
