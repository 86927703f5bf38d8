/*
 * Holds the settings of the portfolio CSV scan page: an input directory for instruction CSV files,
 * two DBF output files and two scan intervals. Each setter raises OnPropertyChanged only when the
 * value really changes. SaveUIParam writes all five values as strings under a per-user registry
 * key. LoadUIParam reads them back and falls back to relative default paths when the key does not
 * exist. WPF validation runs through IDataErrorInfo, which checks only the directory and the two
 * DBF file names.
 */
using System;
using System.ComponentModel;
using Microsoft.Win32;
using System.Windows.Input;
using System.IO;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.PortfolioCSVClientTrade
{
    /// <summary>
    /// PortfolioCSVClientTrade 页面上的参数
    /// </summary>
    public class PortfolioCSVScanParam : BaseViewModel, IDataErrorInfo
    {
        // 页面上的UI参数保存在注册表中，信息不是很敏感，所以明文保存
        private const string regKey = @"Software\WCATSWPF\PortfolioCSVClientTrade";

        // 委托指令csv文件扫描目录
        private string _InstructionInputDir = string.Empty;
        /// <summary>
        /// Comparing before assigning avoids raising PropertyChanged, and so re-running bindings
        /// and validation, when the same value is set again.
        /// </summary>
        public string InstructionInputDir
        {
            get { return _InstructionInputDir; }
            set
            {
                if (_InstructionInputDir != value)
                {
                    _InstructionInputDir = value;
                    OnPropertyChanged("InstructionInputDir");
                }
            }
        }

        // 概况文件输出路径
        private string _AssetOutputFile = string.Empty;
        public string AssetOutputFile
        {
            get { return _AssetOutputFile; }
            set
            {
                if (_AssetOutputFile != value)
                {
                    _AssetOutputFile = value;
                    OnPropertyChanged("AssetOutputFile");
                }
            }
        }

        // 柜台委托更新扫描目录
        private string _OrderOutputFile = string.Empty;
        public string OrderOutputFile
        {
            get { return _OrderOutputFile; }
            set
            {
                if (_OrderOutputFile != value)
                {
                    _OrderOutputFile = value;
                    OnPropertyChanged("OrderOutputFile");
                }
            }
        }

        //委托单扫描间隔
        private long _InstructionScanInterval = 500;
        /// <summary>
        /// Starts at 500 and keeps that value when the registry key is missing or no interval value
        /// is ever parsed.
        /// </summary>
        public long InstructionScanInterval
        {
            get { return _InstructionScanInterval; }
            set
            {
                if (_InstructionScanInterval != value)
                {
                    _InstructionScanInterval = value;
                    OnPropertyChanged("InstructionScanInterval");
                }
            }
        }

        //账户概况信息输出间隔
        private long _AssetOutputInterval = 1000;
        public long AssetOutputInterval
        {
            get { return _AssetOutputInterval; }
            set
            {
                if (_AssetOutputInterval != value)
                {
                    _AssetOutputInterval = value;
                    OnPropertyChanged("AssetOutputInterval");
                }
            }
        }

        /// <summary>
        /// 保存UI参数到注册表
        /// </summary>
        public void SaveUIParam()
        {
            RegistryKey key = null;
            try
            {
                // The key is opened writable and created on first save; the finally block closes
                // it even if a SetValue call throws.
                key = Registry.CurrentUser.OpenSubKey(regKey, true);
                if (key == null)
                {
                    key = Registry.CurrentUser.CreateSubKey(regKey);
                }
                key.SetValue(tbAssetFileKey, this.AssetOutputFile);
                key.SetValue(tbInstFileKey, this.InstructionInputDir);
                key.SetValue(tbOrderUpdateFileKey, this.OrderOutputFile);
                // Intervals are stored as strings, which is why LoadUIParam parses them back with
                // long.Parse.
                key.SetValue(spinScanIntervalKey, this.InstructionScanInterval.ToString());
                key.SetValue(spinAssetIntervalKey, this.AssetOutputInterval.ToString());
            }
            finally
            {
                if (key != null) key.Close();
            }
        }

        /// <summary>
        /// 从注册表读取UI参数
        /// </summary>
        public void LoadUIParam()
        {
            RegistryKey key = null;
            try
            {
                key = Registry.CurrentUser.OpenSubKey(regKey);
                if (key != null)
                {
                    this.AssetOutputFile = key.GetValue(tbAssetFileKey).ToString();
                    this.InstructionInputDir = key.GetValue(tbInstFileKey).ToString();
                    this.OrderOutputFile = key.GetValue(tbOrderUpdateFileKey).ToString();
                    try
                    {
                        // Both parses share one try, so a bad scan interval text leaves both
                        // intervals unchanged; a bad asset interval text alone leaves the new scan
                        // interval in place.
                        this.InstructionScanInterval = long.Parse(key.GetValue(spinScanIntervalKey).ToString());
                        this.AssetOutputInterval = long.Parse(key.GetValue(spinAssetIntervalKey).ToString());
                    }
                    catch (FormatException)
                    {
                        // 数值转换失败，采用默认值
                    }
                }
                else
                {
                    // With no saved key the paths fall back to relative defaults and the intervals
                    // keep their field initializers, 500 and 1000.
                    this.AssetOutputFile = @"PortfolioCSVClientTrade\asset.dbf";
                    this.OrderOutputFile = @"PortfolioCSVClientTrade\stats.dbf";
                    this.InstructionInputDir = @"PortfolioCSVClientTrade\InPut";
                }
            }
            finally
            {
                if (key != null) key.Close();
            }
        }

        #region PortfolioCSVClientTradePage上的验证功能IDataErrorInfo接口
        string IDataErrorInfo.Error
        {
            // Null means no object-level error; errors are reported per property only.
            get { return null; }
        }

        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                // Each validation query asks WPF to re-evaluate command CanExecute states, so
                // buttons bound to commands follow the current validity of the fields.
                CommandManager.InvalidateRequerySuggested();
                return GetValidationError(columnName);
            }
        }

        /// <summary>
        /// Registry value names shared by SaveUIParam and LoadUIParam; renaming one loses the
        /// previously saved value.
        /// </summary>
        private static readonly string tbInstFileKey = "tbInstFile";
        private static readonly string tbAssetFileKey = "tbAssetFile";
        private static readonly string tbOrderUpdateFileKey = "tbOrderUpdateFile";
        private static readonly string spinScanIntervalKey = "spinScanInterval";
        private static readonly string spinAssetIntervalKey = "spinAssetInterval";

        // 指定的文件是否是dbf文件名
        private bool IsDbfFileName(string fileName)
        {
            string dbfExtension = @".dbf";
            // The extension comparison ignores case: "stats.DBF" passes, while "stats.csv" or a
            // name with no extension fails.
            return string.Compare(Path.GetExtension(fileName), dbfExtension, true) == 0 ? true : false;
        }

        /// <summary>
        /// Returns a localized message for an invalid property or null when valid; the interval
        /// properties and any other name always pass.
        /// </summary>
        protected virtual string GetValidationError(string columnName)
        {
            if (columnName == "InstructionInputDir")
            {
                // The directory is only checked for being non-empty, not for existing on disk.
                if (string.IsNullOrEmpty(this.InstructionInputDir))
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDirectoryWhereTheCSVFileIsLocated", null);
                else
                    return null;
            }
            else if (columnName == "OrderOutputFile")
            {
                if (!IsDbfFileName(this.OrderOutputFile))
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile", null);
                else
                    return null;
            }
            else if (columnName == "AssetOutputFile")
            {
                if (!IsDbfFileName(this.AssetOutputFile))
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile", null);
                else
                    return null;
            }
            return null;
        }
        #endregion
    }
}
