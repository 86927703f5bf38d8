namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 交易异步回调
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public delegate void T_CatsBizNotify<T>(CRetVal<T> retVal);
    /// <summary>
    /// 行情回调
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="retVal"></param>
    public delegate void T_CatsPubNotify<T>(T retVal);
}
