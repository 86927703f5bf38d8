/*
 * Marks a config class with a unique id, an optional file name prefix and an isolation level. It
 * turns the id and prefix into the JSON file name that ConifgService reads and writes.
 */
using System.Data;
using System;
using System.Linq;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.Common;

/// <summary>
/// 配置类特性
/// </summary>
[AttributeUsage(AttributeTargets.All)]
public class ConfigAttribute : Attribute
{
    /// <summary>
    /// 构造配置
    /// </summary>
    /// <param name="uid">唯一Id</param>
    /// <param name="prefix">配置文件名前缀</param>
    public ConfigAttribute(string uid, string prefix = null, ConfigIsolationLevel isolationLevel = ConfigIsolationLevel.None)
    {
        Prefix = prefix;
        Uid = uid;
        IsolationLevel = isolationLevel;
    }

    /// <summary>
    /// 隔离级别
    /// </summary>
    public ConfigIsolationLevel IsolationLevel { get; set; }

    /// <summary>
    /// 唯一Id
    /// </summary>
    public string Uid { get; set; }

    /// <summary>
    /// 配置文件名前缀
    /// </summary>
    public string Prefix { get; set; }

    public string GetFileName()
    {
        // A null or empty prefix gives just the id. For example, Uid "AppConfig" yields
        // "AppConfig.json", and with prefix "User" it yields "User_AppConfig.json".
        if (string.IsNullOrEmpty(Prefix))
        {
            return Uid + ".json";
        }

        return Prefix + "_" + Uid + ".json";
    }
}
