/*
 * Keeps the agreement-margin scan settings, the DBF compact file path and the scan interval in
 * milliseconds, and persists them under a per-user registry key. SaveUIParam writes both values as
 * strings, creating the key if it is absent. LoadUIParam reads them back, falling back to a
 * default relative path and 30000 ms. Through IDataErrorInfo, WPF bindings check that the path has
 * a .dbf extension, and each such check also asks the command manager to re-query command
 * availability.
 */
using System;
using System.IO;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 维护扫描参数
    /// </summary>
    public class AgreeMarginScanParam : BaseViewModel, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER that holds both saved values.
        /// </summary>
        private const string regKey = @"Software\WCATSCS\AgreeMarginScanOrder";
        /// <summary>
        /// 30 * 1000 = 30000 ms, the same number LoadUIParam falls back to when no interval is
        /// stored.
        /// </summary>
        private long agreeMarginInterval = 30 * 1000;

        public long AgreeMarginInterval
        {
            get
            {
                return this.agreeMarginInterval;
            }

            set
            {
                if (this.agreeMarginInterval != value)
                {
                    this.agreeMarginInterval = value;
                    OnPropertyChanged("AgreeMarginInterval");
                }
            }
        }

        private string agreemargincompactfile = string.Empty;

        public string AgreeMarginCompactFile
        {
            get
            {
                return this.agreemargincompactfile;
            }

            set
            {
                if (this.agreemargincompactfile != value)
                {
                    this.agreemargincompactfile = value;
                    OnPropertyChanged("AgreeMarginCompactFile");
                }
            }
        }
        private readonly string _DefaultAgreeMarginCompactFile = @"scan_order\agreemargincompact.dbf";
        private static readonly string agreeMarginCompactIntervalKey = "agreeMarginCompactInterval";

        private static readonly string agreeMarginCompactFileKey = "tbAgreeCompactFile";

        /// <summary>
        /// 保存界面参数信息
        /// </summary>
        public void SaveUIParam()
        {
            // 修改文件路径到注册表
            RegistryKey UIParamKey = null;
            // Opened writable; when OpenSubKey returns null because the key does not exist yet,
            // CreateSubKey below supplies it.
            using (UIParamKey = Registry.CurrentUser.OpenSubKey(regKey, true))
            {
                if (UIParamKey == null)
                {
                    UIParamKey = Registry.CurrentUser.CreateSubKey(regKey);
                }

                UIParamKey.SetValue(agreeMarginCompactFileKey, this.AgreeMarginCompactFile);
                // Stored as a string, e.g. 30000 becomes "30000", which LoadUIParam turns back
                // into a number with long.Parse.
                UIParamKey.SetValue(agreeMarginCompactIntervalKey, this.AgreeMarginInterval.ToString());
            }
        }

        /// <summary>
        /// 加载界面参数
        /// </summary>
        /// <param name="loadUpdatesExtInfo"></param>
        public void LoadUIParam(bool loadUpdatesExtInfo = true)
        {
            using (RegistryKey UiParamKey = Registry.CurrentUser.OpenSubKey(regKey))
            {
                if (UiParamKey != null)
                {
                    try
                    {
                        // 加载保存的路径字符
                        AgreeMarginCompactFile = UiParamKey.GetValue(agreeMarginCompactFileKey) == null ? _DefaultAgreeMarginCompactFile : UiParamKey.GetValue(agreeMarginCompactFileKey).ToString();

                        // 加载扫描间隔时间
                        agreeMarginInterval = long.Parse(UiParamKey.GetValue(agreeMarginCompactIntervalKey) == null ? "30000" : UiParamKey.GetValue(agreeMarginCompactIntervalKey, "30000").ToString());
                    }
                    catch (FormatException)
                    {
                    }
                    // Returning here keeps the default-path assignment below for the case where
                    // the key is absent.
                    return;
                }
                // Only reached when the registry key does not exist: the path resets to default
                // and the interval is left as it was.
                AgreeMarginCompactFile = _DefaultAgreeMarginCompactFile;
            }
        }

        #region IDataErrorInfo 成员

        string System.ComponentModel.IDataErrorInfo.Error
        {
            get { return null; }
        }

        /// <summary>
        /// this方法中即时检查输入的合法性
        /// 在界面用于限制输入,比如数字型输入框限制只能输入数字
        /// 注意设置输入绑定属性ValidatesOnDataErrors=true
        /// 检测结果通过属性IsValid返回
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        string System.ComponentModel.IDataErrorInfo.this[string columnName]
        {
            get
            {
                // Makes WPF re-evaluate command CanExecute every time a bound property is
                // validated.
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                return this.GetValidationError(columnName);
            }
        }
        #endregion IDataErrorInfo 成员

        private bool IsDbfFileName(string fileName)
        {
            string dbf = ".dbf";
            // Case-insensitive, so "A.DBF" passes; a path with no extension yields an empty
            // extension and fails.
            return string.Compare(Path.GetExtension(fileName), dbf, true) == 0;
        }
        /// <summary>
        /// Only AgreeMarginCompactFile is checked; any other column returns null, which WPF treats
        /// as no error.
        /// </summary>
        protected virtual string GetValidationError(string columnName)
        {
            if (columnName == nameof(AgreeMarginCompactFile))
            {
                if (!IsDbfFileName(AgreeMarginCompactFile))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile");
                }
                else
                {
                    return null;
                }
            }
            return null;
        }
    }
}
