/*
 * Maps the host's language name to one of the two cultures the updater has strings for. It then
 * makes that culture the one used for resource lookups, for the calling thread and for later
 * threads. Initialize must run first; until then Lang is null and SetCultureInfo does nothing.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace CATSUpdateDll.Localization
{
    /// <summary>
    /// 更新程序的语言：与宿主程序相同的两种语言（英文、简体中文）
    /// </summary>
    public class LocalizationHelper
    {
        public const string zhHans = "zh-Hans";
        public const string enUs = "en-Us";
        public static readonly CultureInfo Chs = CultureInfo.GetCultureInfo(zhHans); //zh简体中文
        public static readonly CultureInfo En = CultureInfo.GetCultureInfo(enUs);//en英语

        private static readonly LocalizationHelper _singleton = new LocalizationHelper();
        public static LocalizationHelper Singleton => _singleton;

        private readonly CultureInfo[] _Langs = [En, Chs];

        private LocalizationHelper()
        {
        }

        /// <summary>
        /// 当前语言；未初始化时为 null，此时不改变线程语言
        /// </summary>
        public CultureInfo Lang { get; private set; }

        public void Initialize(string language)
        {
            // Any failure, such as an empty or unknown culture name, falls back to English.
            Lang = GetCompatibleCultureInfo(language) ?? En;
            // Ui reads its strings in this culture directly, whatever culture the reading thread
            // has.
            Ui.Culture = Lang;
            SetCultureInfo();
        }

        /// <summary>
        /// 把当前语言设置到调用线程（线程池线程、更新线程在读取 Ui 字符串前调用）
        /// </summary>
        public void SetCultureInfo()
        {
            if (Lang == null)
            {
                return;
            }
            Thread.CurrentThread.CurrentCulture = Lang;
            Thread.CurrentThread.CurrentUICulture = Lang;
            // The defaults reach threads that have not set a culture of their own, such as threads
            // started afterwards.
            CultureInfo.DefaultThreadCurrentCulture = Lang;
            CultureInfo.DefaultThreadCurrentUICulture = Lang;
        }

        private CultureInfo GetCompatibleCultureInfo(string language)
        {
            try
            {
                var ci = CultureInfo.GetCultureInfo(language);
                // zh-Hans-CN walks up to zh-Hans and matches Chs; zh-Hant reaches zh and maps to Chs.
                var lang = _Langs.FirstOrDefault(p => EqualsParent(p, ci));
                if (lang is null)
                {
                    // A culture under neither, such as de-DE, gets English unless it sits under
                    // the parent of zh-Hans.
                    lang = EqualsParent(Chs.Parent, ci) ? Chs : En;
                }
                return lang;
            }
            catch (Exception)
            {
            }
            return null;
        }

        private static bool EqualsParent(CultureInfo parent, CultureInfo ci)
        {
            // Walks ci up its parent chain, which ends at the invariant culture. So en-US matches
            // En at the first step, while de-DE checks de-DE and then de and returns false.
            for (var curr = ci; curr.Name != CultureInfo.InvariantCulture.Name; curr = curr.Parent)
            {
                if (curr.Name == parent.Name)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
