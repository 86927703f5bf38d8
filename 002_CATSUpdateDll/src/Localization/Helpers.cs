/*
 * The host calls this at startup; it hands the language name to the localization singleton, which
 * picks the culture and applies it.
 */
using System;
using System.IO;

namespace CATSUpdateDll.Localization
{
    public static class Helpers
    {
        /// <summary>
        /// 程序启动时调用：fileInfo 为程序文件，language 为宿主程序传入的语言（如 zh-Hans、en-US）
        /// </summary>
        public static void Initialize(FileInfo fileInfo, string language)
        {
            LocalizationHelper.Singleton.Initialize(language);
        }
    }
}
