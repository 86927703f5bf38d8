using System;

namespace WCATSWPF.NDbfReader;

/// <summary>
/// 列接口定义
/// </summary>
public interface IColumn
{
    /// <summary>
    /// 列名
    /// </summary>
    string Name { get; }
    /// <summary>
    /// 列宽度
    /// </summary>
    int Size { get; }
    /// <summary>
    /// 列类型
    /// </summary>
    Type Type { get; }
}
