namespace CATSBizManager_CSharp;


/// <summary>
/// 同步模式，全量同步、增量同步。
/// </summary>
public enum CommoditySyncMode
{
    /// <summary>
    /// 全量同步
    /// </summary>
    Full,
    /// <summary>
    /// 增量同步
    /// </summary>
    Partial,
    /// <summary>
    /// 全量同步
    /// </summary>
    MODE_ALL = Full,
    /// <summary>
    /// 增量同步
    /// </summary>
    MODE_FAST_SYNC = Partial,
}
