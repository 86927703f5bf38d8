/*
 * Holds app-wide language settings; its Config attribute gives the file name AppConfig.json.
 */
using WCATSWPF.Common;

namespace WCATSWPF.Common;

/// <summary>
/// App公共配置
/// </summary>
[Config("AppConfig", null)]
public class AppConfig
{
    public string Language { get; set; } = "zh-Hans";
    public bool UseDefaultLanguage { get; set; } = true;
}
