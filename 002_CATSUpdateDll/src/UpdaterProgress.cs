using System;

namespace CATSUpdateDll
{
    /// <summary>
    /// 单个文件下载的进度类型
    /// </summary>
    public enum UpdaterProgressType
    {
        UpdateStart,        // 开始下载
        UpdateComplete,     // 下载完成
        UpdateFailed,       // 下载失败
    }

    /// <summary>
    /// 下载进度回调
    /// </summary>
    public delegate void UpdaterProgressEventHandler(object sender, UpdaterProgressEventArgs e);
}
