/*
 * Holds one entry of an update list. Every field is a string, including Size and UpdateLevel, and
 * the constructor sets each one to empty so that parsers and writers never meet null.
 */
using System;

namespace CATSUpdateDll
{
    public class UpdateFileInfo
    {
        public string LocalFileName { get; set; }
        public string RemoteUri { get; set; }               // 对应网络的下载地址
        public string Version { get; set; }                // 文件的版本标识
        public string MD5 { get; set; }                    // 文件的MD5值
        public string Description { get; set; }             // 描述
        public string Size { get; set; }                       // 文件大小
        public string UpdateLevel { get; set; }                // 升级等级

        public UpdateFileInfo()
        {
            LocalFileName = string.Empty;
            RemoteUri = string.Empty;
            Version = string.Empty;
            MD5 = string.Empty;
            Description = string.Empty;
            Size = string.Empty;
            UpdateLevel=string.Empty;
        }

        /// <summary>
        /// 拷贝数据
        /// </summary>
        /// <param name="info"></param>
        public void CopyFrom(UpdateFileInfo info)
        {
            // Overwrites this entry in place with the name, remote uri, version, MD5, description
            // and size of info. Updater uses it to refresh cached entries that other list holders
            // still reference.
            LocalFileName = info.LocalFileName;
            RemoteUri = info.RemoteUri;
            Version = info.Version;
            MD5 = info.MD5;
            Description = info.Description;
            Size = info.Size;
        }
    }
}
