using CATSBizManager_CSharp;

namespace WCATSWPF.Helper;


/// <summary>
/// Each search mode supplies SQL fragments and ranking weights. Callers add the AND and ORDER BY
/// keywords themselves, so the returned strings must not include them.
/// </summary>
public interface ISearchStrategy
{
    /// <summary>
    /// 获取特定搜索策略关心的额外Sql搜索条件(待添加"AND")	/// </summary>
    /// <param name="keyword"></param>
    /// <returns></returns>
    string GetExtraSqlCriteria(string keyword);
    /// <summary>
    /// 获取排序条件(待添加"Order By")
    /// </summary>
    /// <returns></returns>
    string GetSqlOrderBy(string keyword);
    /// <summary>
    /// 获取相应策略的Filter
    /// </summary>
    /// <returns></returns>
    string GetFilterSql();
    /// <summary>
    /// 获取策略关心的匹配业务权重值
    /// </summary>
    /// <param name="commodity"></param>
    /// <param name="keyword"></param>
    /// <returns></returns>
    int GetMatchRank(Commodity commodity, string keyword);
    /// <summary>
    /// 获取策略关心的品类业务权重值
    /// </summary>
    /// <param name="commodity"></param>
    /// <returns></returns>
    int GetBusinessRank(Commodity commodity);
}
