/*
 * Browser view model holding a Source address and a display title, which on construction makes
 * sure the current program has a per-user browser emulation entry in the registry. The static
 * helpers read the installed Internet Explorer major version from the local-machine key, read or
 * write the emulation value named after this program's file name under the current-user
 * FEATURE_BROWSER_EMULATION key, and map the major version to an emulation code. Registry
 * permission errors are swallowed and show up as 0, Default or false.
 */
using CefSharp;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Timers;
using WCATSWPF.Helper;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// 浏览器视图模型，主要可适当修改默认浏览器环境设置
    /// </summary>
    class WebBrowserViewModel : BaseViewModel
    {
        /// <summary>
        /// 浏览根结点
        /// </summary>
        private const string InternetExplorerRootKey = @"SOFTWARE\Microsoft\Internet Explorer";
        /// <summary>
        /// 浏览器模拟结点，位于浏览根结点下
        /// </summary>
        private const string BrowserEmulationKey = @"SOFTWARE\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";

        /// <summary>
        /// 浏览器浏览的源路径
        /// </summary>
        public string Source
        {
            get => _Source;
            set => this.UpdateProperty(ref _Source, value);
        }

        #region 枚举
        /// <summary>
        /// 浏览器模拟版本，根据该版本设置浏览器的浏览style
        /// </summary>
        public enum BrowserEmulationVersion
        {
            /// <summary>
            /// Default doubles as "no entry": reads return it when the value is missing, and
            /// setting it deletes the value.
            /// </summary>
            Default                 = 0,
            Version7                = 7000,
            Version8                = 8000,
            Version8Standards       = 8888,
            Version9                = 9000,
            Version9Standards       = 9999,
            Version10               = 10000,
            Version10Standards      = 10001,
            Version11               = 11000,
            Version11Edge           = 11001
        }
        #endregion

        /// <summary>
        /// Source starts empty; the constructor assigns it through UpdateProperty after the
        /// emulation check.
        /// </summary>
        private string _Source = string.Empty;

        public WebBrowserViewModel(string source = "", string title = "")
        {
            DisplayName = title;
            // Only when no non-zero entry exists; an existing entry is kept even if it names an
            // older version than the one that would be chosen now.
            if (!IsBrowserEmulationSet())
                //首次设置浏览器环境
                SetBrowserEmulationVersion();
            Source = source;
        }

        /// <summary>
        /// 获取浏览器版本
        /// </summary>
        /// <returns></returns>
        public static int GetInternetExplorerMajorVersion()
        {
            int result = 0;

            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(InternetExplorerRootKey);
                if (key != null)
                {
                    // svcVersion is preferred, and Version is used when it is missing.
                    object value = key.GetValue("svcVersion", null) ?? key.GetValue("Version", null);
                    if (value != null)
                    {
                        string version = value.ToString();
                        // Only the text before the first dot is parsed: "11.0.9600" gives 11,
                        // "9.0" gives 9; a value without a dot or with a non-numeric prefix leaves
                        // 0.
                        int separator = version.IndexOf('.');
                        if (separator != -1)
                        {
                            int.TryParse(version.Substring(0, separator), out result);
                        }
                    }
                }
            }
            catch (System.Security.SecurityException)
            {
                // The user does not have the permissions required to read from the registry key.
            }
            catch (UnauthorizedAccessException)
            {
                // The user does not have the necessary registry rights.
            }

            return result;
        }

        /// <summary>
        /// 获取指定浏览器的模拟版本
        /// </summary>
        /// <returns></returns>
        public static BrowserEmulationVersion GetBrowserEmulationVersion()
        {
            BrowserEmulationVersion result = BrowserEmulationVersion.Default;

            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(BrowserEmulationKey, true);
                // A missing key or value yields Default; any stored integer is cast, including
                // ones that name no member.
                if (key != null)
                {
                    // The value name is the file name of the first command-line argument, the same
                    // name SetBrowserEmulationVersion writes.
                    string programName = Path.GetFileName(Environment.GetCommandLineArgs()[0]);
                    object value = key.GetValue(programName, null);
                    if (value != null)
                    {
                        result = (BrowserEmulationVersion)Convert.ToInt32(value);
                    }
                }
            }
            catch (System.Security.SecurityException)
            {
                // The user does not have the permissions required to read from the registry key.
            }
            catch (UnauthorizedAccessException)
            {
                // The user does not have the necessary registry rights.
            }

            return result;
        }

        /// <summary>
        /// 判断当前程序（从程序集获得名称）是否已经设置浏览器模拟结点
        /// </summary>
        /// <returns></returns>
        public static bool IsBrowserEmulationSet()
        {
            // A stored 0 also counts as not set.
            return GetBrowserEmulationVersion() != BrowserEmulationVersion.Default;
        }

        /// <summary>
        /// 修改浏览器模拟结点的值
        /// </summary>
        /// <param name="browserEmulationVersion">浏览器版本</param>
        /// <returns></returns>
        public static bool SetBrowserEmulationVersion(BrowserEmulationVersion browserEmulationVersion)
        {
            bool result = false;

            try
            {
                // OpenSubKey does not create the key, so when it is absent nothing is written and
                // false is returned.
                RegistryKey key = Registry.CurrentUser.OpenSubKey(BrowserEmulationKey, true);
                if (key != null)
                {
                    string programName = Path.GetFileName(Environment.GetCommandLineArgs()[0]);
                    // A non-default version is stored as a DWORD under the program name; Default
                    // removes that value, and the false argument makes a missing value no error.
                    if (browserEmulationVersion != BrowserEmulationVersion.Default)
                    {
                        //浏览器模拟结点中以当前程序名作为值创建
                        key.SetValue(programName, (int)browserEmulationVersion, RegistryValueKind.DWord);
                    }
                    else
                    {
                        // 删除浏览器模拟设置
                        key.DeleteValue(programName, false);
                    }

                    // true only means the key was opened and the write or delete completed.
                    result = true;
                }
            }
            catch (System.Security.SecurityException)
            {
                // The user does not have the permissions required to read from the registry key.
            }
            catch (UnauthorizedAccessException)
            {
                // The user does not have the necessary registry rights.
            }

            return result;
        }

        /// <summary>
        /// 设置浏览器模拟版本
        /// </summary>
        /// <returns></returns>
        public static bool SetBrowserEmulationVersion()
        {
            int ieVersion = GetInternetExplorerMajorVersion();

            BrowserEmulationVersion emulationCode;
            // Any version 11 or later maps to Version11; 10, 9 and 8 map to their own codes;
            // anything else, including 0 when the version could not be read, falls to Version7.
            if (ieVersion >= 11)
            {
                emulationCode = BrowserEmulationVersion.Version11;
            }
            else
            {
                switch (ieVersion)
                {
                    case 10:
                        emulationCode = BrowserEmulationVersion.Version10;
                        break;
                    case 9:
                        emulationCode = BrowserEmulationVersion.Version9;
                        break;
                    case 8:
                        emulationCode = BrowserEmulationVersion.Version8;
                        break;
                    default:
                        emulationCode = BrowserEmulationVersion.Version7;
                        break;
                }
            }

            return SetBrowserEmulationVersion(emulationCode);
        }
    }
}
