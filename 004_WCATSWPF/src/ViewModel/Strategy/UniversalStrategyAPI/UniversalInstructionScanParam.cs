/*
 * Holds the scanner settings that the UI binds to: the instruction input directory, four DBF
 * output paths, two intervals and two flags. Each setter raises a change notification only when
 * the value actually differs. SaveUIParam writes every setting to the application configuration
 * under prefixed keys, plus a marker key. LoadUIParam reads from that configuration when the
 * marker is "1"; otherwise it reads a current-user registry key, and failing that it applies
 * hard-coded relative paths. The IDataErrorInfo indexer validates one property at a time: the
 * input directory must be non-empty and the output paths must end in ".dbf".
 */
using System;
using System.Windows;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using MiscHelper = WCATSWPF.Helper.WHelper;
using System.IO;
using System.ComponentModel;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    /// <summary>
    /// 磁盘扫描相关参数的绑定类，需要绑定到界面级别
    /// </summary>
    public class UniversalInstructionScanParam : WCATSWPF.Common.BindableBase, IDataErrorInfo
    {
        /// <summary>
        /// Registry subkey under HKEY_CURRENT_USER. LoadUIParam reads it only when the
        /// configuration marker is not set, and this class never writes to it.
        /// </summary>
        private const string regKey = "Software\\WCATSWPF\\UniversalInstruction";
        /// <summary>
        /// Prepended with no separator to each configuration key, so "UniversalInstruction" +
        /// "tbInstFile" becomes "UniversalInstructiontbInstFile". Registry values use the bare
        /// names without the prefix.
        /// </summary>
        private const string UniveralPathPrefix = "UniversalInstruction";
        private static readonly string tbInstFileKey = "tbInstFile";
        private static readonly string tbAssetFileKey = "tbAssetFile";
        private static readonly string tbOrderUpdateFileKey = "tbOrderUpdateFile";
        private static readonly string spinScanIntervalKey = "spinScanInterval";
        private static readonly string spinAssetIntervalKey = "spinAssetInterval";
        private static readonly string checkScanSubDirKey = "checkScanSubDir";
        /// <summary>
        /// Holds a key name like the other fields despite lacking the "Key" suffix. SaveUIParam can
        /// leave this key out.
        /// </summary>
        private static readonly string checkOutPutInstanceId = "checkOutPutInstanceId";
        private static readonly string tbAllOrderUpdateFileKey = "tbAllOrderUpdateFile";
        private static readonly string tbAutomaticScanFailureUpdateFileKey = "tbAutomaticScanFailureUpdateFile";
        /// <summary>
        /// 指令文件输入目录
        /// </summary>
        public string InstructionInputDir
        {
            get { return _InstructionInputDir; }
            set
            {
                // Comparing first means reassigning an equal value raises no PropertyChanged, so
                // bindings are not refreshed needlessly.
                if (_InstructionInputDir != value)
                {
                    _InstructionInputDir = value;
                    OnPropertyChanged("InstructionInputDir");
                }
            }
        }

        /// <summary>
        /// 指令回报（资产）输出文件路径
        /// </summary>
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
        /// <summary>
        /// 指令回报（订单）输出文件路径
        /// </summary>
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

        /// <summary>
        /// 扫描指令文件间隔
        /// </summary>
        public Int64 InstructionScanInterval
        {
            // The backing field defaults to 500. Neither this setter nor GetValidationError checks
            // the range, so zero or negative values are accepted.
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

        /// <summary>
        /// 指令回报（资产）输出间隔
        /// </summary>
        public Int64 AssetOutputInterval
        {
            // The backing field defaults to 1000. Like the scan interval, it gets no range
            // validation.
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
        /// 扫描指令文件夹目录是否扫描子目录
        /// </summary>
        public bool ScanSubDir
        {
            get { return _ScanSubDir; }
            set
            {
                if (_ScanSubDir != value)
                {
                    _ScanSubDir = value;
                    OnPropertyChanged("ScanSubDir");
                }
            }
        }

        /// <summary>
        /// 输出订单时是否输出InstanceId，如果输出InstanceId可以将输出与本次交易程序启动关联起来、便于分子账户统计策略收益
        /// </summary>
        public bool OutPutInstanceId
        {
            // SaveUIParam persists this flag only when its saveCheckOutPutInstanceId argument is
            // true.
            get { return _OutPutInstanceId; }
            set
            {
                if (_OutPutInstanceId != value)
                {
                    _OutPutInstanceId = value;
                    OnPropertyChanged("OutPutInstanceId");
                }
            }
        }

        /// <summary>
        /// 指令回报(全量订单对应关系)输出文件路径
        /// </summary>
        public string AllOrderOutputFile
        {
            get { return _AllOrderOutputFile; }
            set
            {
                if (_AllOrderOutputFile != value)
                {
                    _AllOrderOutputFile = value;
                    OnPropertyChanged("AllOrderOutputFile");
                }
            }
        }
        /// <summary>
        /// 自动扫描指令失败文件输出保存路径
        /// </summary>
        public string AutomaticScanFailureOutputFile
        {
            get { return _AutomaticScanFailureOutputFile; }
            set
            {
                if (_AutomaticScanFailureOutputFile != value)
                {
                    _AutomaticScanFailureOutputFile = value;
                    OnPropertyChanged("AutomaticScanFailureOutputFile");
                }
            }
        }

        /// <summary>
        /// 保存到本地配置
        /// </summary>
        public void SaveUIParam(bool saveCheckOutPutInstanceId = true)
        {
            // Collects every setting in one dictionary so that ModifyConfiguration receives them
            // in a single call.
            System.Collections.Generic.Dictionary<string, string> dic =
            new System.Collections.Generic.Dictionary<string, string>();
            dic[UniveralPathPrefix + tbAssetFileKey] = this.AssetOutputFile;
            dic[UniveralPathPrefix + tbInstFileKey] = this.InstructionInputDir;
            dic[UniveralPathPrefix + tbOrderUpdateFileKey] = this.OrderOutputFile;
            dic[UniveralPathPrefix + spinScanIntervalKey] = this.InstructionScanInterval.ToString();
            dic[UniveralPathPrefix + spinAssetIntervalKey] = this.AssetOutputInterval.ToString();
            // Booleans are stored as "1" or "0". LoadUIParam treats only an exact "1" as true.
            dic[UniveralPathPrefix + checkScanSubDirKey] = this.ScanSubDir ? "1" : "0";
            dic[UniveralPathPrefix + tbAllOrderUpdateFileKey] = this.AllOrderOutputFile;
            dic[UniveralPathPrefix + tbAutomaticScanFailureUpdateFileKey] = this.AutomaticScanFailureOutputFile;
            // When the argument is false, the dictionary passed on simply has no entry for this
            // flag.
            if (saveCheckOutPutInstanceId)
            {
                dic[UniveralPathPrefix + checkOutPutInstanceId] = this.OutPutInstanceId ? "1" : "0";
            }
            // Sets the marker on every save. Once it is stored as "1", LoadUIParam reads from
            // configuration and skips the registry.
            dic[SettingConst.UniversalAutoScan_UniversalPathLoadFromLocalEx] = "1";
            MiscHelper.ModifyConfiguration(dic);
        }

        /// <summary>
        /// 从本地配置读取
        /// </summary>
        public void LoadUIParam()
        {
            // Configuration takes priority over the registry, but only when the marker key is
            // present and equals "1".
            System.Collections.Generic.Dictionary<string, string> localDic = MiscHelper.GetConfigCollection();
            if (localDic.ContainsKey(SettingConst.UniversalAutoScan_UniversalPathLoadFromLocalEx) && localDic[SettingConst.UniversalAutoScan_UniversalPathLoadFromLocalEx] == "1")
            {
                // Any key missing from the configuration falls back to a relative default under
                // the UniversalInstruction folder. Other settings are still read from
                // configuration.
                this.AssetOutputFile = localDic.ContainsKey(UniveralPathPrefix + tbAssetFileKey) ? localDic[UniveralPathPrefix + tbAssetFileKey] : @"UniversalInstruction\asset.dbf";
                this.OrderOutputFile = localDic.ContainsKey(UniveralPathPrefix + tbOrderUpdateFileKey) ? localDic[UniveralPathPrefix + tbOrderUpdateFileKey] : @"UniversalInstruction\stats.dbf";
                this.InstructionInputDir = localDic.ContainsKey(UniveralPathPrefix + tbInstFileKey) ? localDic[UniveralPathPrefix + tbInstFileKey] : @"UniversalInstruction\InPut";
                this.AllOrderOutputFile = localDic.ContainsKey(UniveralPathPrefix + tbAllOrderUpdateFileKey) ? localDic[UniveralPathPrefix + tbAllOrderUpdateFileKey] : @"UniversalInstruction\stats_all.dbf";
                this.AutomaticScanFailureOutputFile = localDic.ContainsKey(UniveralPathPrefix + tbAutomaticScanFailureUpdateFileKey) ? localDic[UniveralPathPrefix + tbAutomaticScanFailureUpdateFileKey] : @"UniversalInstruction\invalid_instruction.dbf";
                // ToLong is the string extension from WCATSWPF.Helper. A missing key gives 500
                // here and 1000 for the asset interval.
                this.InstructionScanInterval = localDic.ContainsKey(UniveralPathPrefix + spinScanIntervalKey) ? localDic[UniveralPathPrefix + spinScanIntervalKey].ToLong() : 500L;
                this.AssetOutputInterval = localDic.ContainsKey(UniveralPathPrefix + spinAssetIntervalKey) ? localDic[UniveralPathPrefix + spinAssetIntervalKey].ToLong() : 1000L;
                // A missing key, or any value other than "1", yields false.
                this.ScanSubDir = localDic.ContainsKey(UniveralPathPrefix + checkScanSubDirKey) && localDic[UniveralPathPrefix + checkScanSubDirKey].ToString() == "1";
                this.OutPutInstanceId = localDic.ContainsKey(UniveralPathPrefix + checkOutPutInstanceId) && localDic[UniveralPathPrefix + checkOutPutInstanceId].ToString() == "1";
                // Returning here stops the registry block and the hard-coded defaults below from
                // overwriting values just loaded.
                return;
            }
            #region 读取注册表
            // OpenSubKey returns null when the subkey does not exist. In that case the registry is
            // skipped and execution falls through to the hard-coded defaults.
            using (Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regKey))
            {
                if (reg != null)
                {
                    // These three paths are assigned before the try block, so they keep their
                    // registry values even if a later parse fails.
                    this.AssetOutputFile = reg.GetValue(tbAssetFileKey).ToString();
                    this.InstructionInputDir = reg.GetValue(tbInstFileKey).ToString();
                    this.OrderOutputFile = reg.GetValue(tbOrderUpdateFileKey).ToString();
                    // A FormatException from long.Parse returns at once. Example: if
                    // spinScanInterval holds "abc", the three paths above come from the registry,
                    // but the intervals, flags and the two later paths keep their previous values,
                    // and the defaults below are not applied.
                    try
                    {
                        this.InstructionScanInterval = long.Parse(reg.GetValue(spinScanIntervalKey).ToString());
                        this.AssetOutputInterval = long.Parse(reg.GetValue(spinAssetIntervalKey).ToString());
                        // Passing "" as the default means a missing value reads as false rather
                        // than a null.
                        this.ScanSubDir = reg.GetValue(checkScanSubDirKey, "").ToString() == "1";
                        this.OutPutInstanceId = reg.GetValue(checkOutPutInstanceId, "").ToString() == "1";
                        // These two paths may be absent from the registry. They then fall back to
                        // the same defaults used in the configuration branch.
                        this.AllOrderOutputFile = reg.GetValue(tbAllOrderUpdateFileKey) == null ? @"UniversalInstruction\stats_all.dbf" : reg.GetValue(tbAllOrderUpdateFileKey).ToString();
                        this.AutomaticScanFailureOutputFile = reg.GetValue(tbAutomaticScanFailureUpdateFileKey) == null ? @"UniversalInstruction\invalid_instruction.dbf" : reg.GetValue(tbAutomaticScanFailureUpdateFileKey).ToString();
                        return;
                    }
                    catch (FormatException) { return; }
                }
            }
            #endregion
            // Reached only when neither the configuration marker nor the registry key exists.
            // Intervals and flags are not set here, so they keep their current values, such as the
            // backing-field defaults of 500, 1000 and false.
            this.AssetOutputFile = @"UniversalInstruction\asset.dbf";
            this.OrderOutputFile = @"UniversalInstruction\stats.dbf";
            this.InstructionInputDir = @"UniversalInstruction\InPut";
            this.AllOrderOutputFile = @"UniversalInstruction\stats_all.dbf";
            this.AutomaticScanFailureOutputFile = @"UniversalInstruction\invalid_instruction.dbf";
        }

        #region IDataErrorInfo Members

        /// <summary>
        /// Returns no object-level error; validation is reported per property only.
        /// </summary>
        string IDataErrorInfo.Error
        {
            get { return null; }
        }

        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                // Runs on every per-property validation query so WPF re-evaluates command
                // CanExecute states that may depend on these values.
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                return GetValidationError(columnName);
            }
        }

        #endregion IDataErrorInfo Members

        #region Validation

        /// <summary>
        /// The path fields start empty. Until loaded or entered, the output paths fail the ".dbf"
        /// check and the input directory fails the non-empty check.
        /// </summary>
        string _InstructionInputDir = string.Empty;
        string _AssetOutputFile = string.Empty;
        string _OrderOutputFile = string.Empty;
        Int64 _InstructionScanInterval = 500L;
        Int64 _AssetOutputInterval = 1000L;
        bool _ScanSubDir = false;
        bool _OutPutInstanceId = false;
        string _AllOrderOutputFile = string.Empty;
        string _AutomaticScanFailureOutputFile = string.Empty;

        /// <summary>
        /// Compares the extension case-insensitively. "out.DBF" passes; "out.dbf.bak" and "" fail
        /// because their extensions are ".bak" and "".
        /// </summary>
        bool IsDbfFileName(string fileName)
        {
            string extension = ".dbf";
            return string.Compare(Path.GetExtension(fileName), extension, true) == 0;
        }

        /// <summary>
        /// Returns a localized message for an invalid value, or null when valid. Names without a
        /// branch, such as the intervals and flags, always pass. It is virtual so a subclass can
        /// add rules.
        /// </summary>
        protected virtual string GetValidationError(string columnName)
        {
            if (columnName == "InstructionInputDir")
            {
                // Only emptiness is checked. Whether the directory exists is not tested here.
                if (string.IsNullOrEmpty(InstructionInputDir))
                {
                    return System.ResourcesHelper.GetResource("Res_PleaseSpecifyTheDirectoryWhereTheCSVFileIsLocated");
                }
                return null;
            }
            if (columnName == "OrderOutputFile")
            {
                if (!IsDbfFileName(OrderOutputFile))
                {
                    return System.ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile"); ;
                }
                return null;
            }
            if (columnName == "AssetOutputFile")
            {
                if (!IsDbfFileName(AssetOutputFile))
                {
                    return System.ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile"); ;
                }
                return null;
            }
            if (columnName == "AllOrderOutputFile")
            {
                if (!IsDbfFileName(AllOrderOutputFile))
                {
                    return System.ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile");
                }
                return null;
            }

            if (columnName == "AutomaticScanFailureOutputFile")
            {
                if (!IsDbfFileName(AutomaticScanFailureOutputFile))
                {
                    return System.ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile");
                }
                return null;
            }
            return null;
        }
        #endregion
    }
}
