/*
 * Holds the auto-scan file paths, intervals and output flags as bindable properties, and loads,
 * saves and validates them for WPF. LoadUIParam reads the application configuration collection
 * when it holds the local-DBF marker key. Otherwise it imports values from a per-user registry
 * key, or uses built-in defaults, and then calls SaveParamConfig at once. SaveParamConfig writes
 * every value, plus that marker set to "1", through WHelper.ModifyConfiguration, so once the
 * configuration reflects it, later loads take the configuration branch. LoadUIParam's
 * configuration branch calls Load on OutputFiles.Singleton's order-extension and cancel/reject
 * entries, and SaveParamConfig calls Save on them. Validation runs through IDataErrorInfo and
 * requires a .dbf extension on each of the seven file properties.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using WCATSWPF.Helper;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Configuration;

namespace WCATSWPF.ViewModel.Trade.AutoScan
{
    /// <summary>
    /// 自动扫单参数
    /// </summary>
    public class ScanParam : BaseViewModel, IDataErrorInfo
    {
        #region DBF Key in Setting
        /// <summary>
        /// LoadUIParam checks only whether this key is present in the configuration collection, not
        /// its value, to choose the configuration branch; SaveParamConfig always writes it as "1".
        /// </summary>
        private const string _UseLocalDBFSettingKey = "UseLocalDBFClientTradePath";
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER that LoadUIParam reads only when the configuration lacks
        /// the marker key; nothing in this class writes to it.
        /// </summary>
        private const string regKey = "Software\\WCATSCS\\ScanOrder";

        /// <summary>
        /// Each setting has two names. The plain one is a registry value name read only under
        /// regKey, and the DBF-suffixed one is the configuration key that is both read and written.
        /// For example, the instruction file is read from registry value tbInstFile but saved under
        /// tbInstDBFFile.
        /// </summary>
        private static readonly string tbInstFileKey = "tbInstFile";
        private static readonly string tbInstDBFFileKey = "tbInstDBFFile";
        private static readonly string tbAssetFileKey = "tbAssetFile";
        private static readonly string tbAssetDBFFileKey = "tbAssetDBFFile";
        private static readonly string tbOrderUpdateFileKey = "tbOrderUpdateFile";
        private static readonly string tbOrderUpdateDBFFileKey = "tbOrderUpdateDBFFile";
        private static readonly string spinScanIntervalKey = "spinScanInterval";
        private static readonly string spinScanIntervalDBFKey = "spinScanIntervalDBF";
        private static readonly string spinAssetIntervalKey = "spinAssetInterval";
        private static readonly string spinAssetIntervalDBFKey = "spinAssetIntervalDBF";
        private static readonly string checkOrderOutputKey = "checkOrderOutput";
        private static readonly string checkOrderOutputDBFKey = "checkOrderOutputDBF";
        private static readonly string checkOutputExistOrdersKey = "checkExistOrder";
        private static readonly string checkOutputExistOrdersDBFKey = "checkExistOrderDBF";
        private static readonly string tbTradeUpdateFileKey = "tbTradeUpdateFile";
        private static readonly string tbTradeUpdateDBFFileKey = "tbTradeUpdateFileDBF";
        private static readonly string checkOutputExistTradesKey = "checkExistTrade";
        private static readonly string checkOutputExistTradesDBFKey = "checkExistTradeDBF";
        private static readonly string creditCompactIntervalKey = "spinCreditCompactInterval";
        private static readonly string creditCompactIntervalDBFKey = "spinCreditCompactIntervalDBF";
        private static readonly string creditEnsloSecuQtyIntervalKey = "spinCreditEnsloSecuQtyInterval";
        private static readonly string creditEnsloSecuQtyIntervalDBFKey = "spinCreditEnsloSecuQtyIntervalDBF";
        private static readonly string secuImpawnAmtIntervalKey = "spinSecuImpawnAmtInterval";
        private static readonly string secuImpawnAmtIntervalDBFKey = "spinSecuImpawnAmtIntervalDBF";
        private static readonly string creditCompactFileKey = "tbCreditCompactFile";
        private static readonly string creditCompactDBFFileKey = "tbCreditCompactFileDBF";
        private static readonly string creditEnsloSecuQtyFileKey = "tbCreditEnsloSecuQtyFile";
        private static readonly string creditEnsloSecuQtyDBFFileKey = "tbCreditEnsloSecuQtyFileDBF";
        private static readonly string secuImpawnAmtFileKey = "tbSecuImpawnAmtFile";
        private static readonly string secuImpawnAmtDBFFileKey = "tbSecuImpawnAmtFileDBF";

        /// <summary>
        /// 旧版本的订单扩展信息输出文件
        /// </summary>
        private static readonly string oldRegOrderExtInfoOutputFileKey = "OrderExtInfoOutputFile";

        #endregion

        #region private global var

        /// <summary>
        /// Backing fields start empty or at fixed interval values. The file paths get their
        /// fallbacks from the _Default constants below, while the scan and asset interval
        /// initializers are the values kept when no stored interval is found.
        /// </summary>
        private string _InstructionInputFile = string.Empty;//指令输入文件
        private string _AssetOutputFile = string.Empty;//资金持仓输出文件
        private string _OrderOutputFile = string.Empty;//订单输出文件
        private long _InstructionScanInterval = 500;//指令扫描间隔
        private long _AssetOutputInterval = 1000;//资金持仓输出间隔
        private bool _AllOrdersNeedOutput;//所有订单全部更新
        private bool _OutputExistOrders;//输出存量订单
        private string _TradeOutputFile = string.Empty;//成交输出文件
        private bool _OutputExistTrades;//输出存量成交回报
        /// <summary>
        /// The literals 30000 and 5000 here are repeated as fallbacks inside LoadUIParam, so
        /// changing one of these defaults means changing it in both places.
        /// </summary>
        private long _CreditCompactInterval = 30000;//两融合约输出间隔
        private long _CreditEnsloSecuQtyInterval = 5000;
        private long _SecuImpawnAmtInterval = 5000;
        private string _CreditCompactFile = string.Empty;
        private string _CreditEnsloSecuQtyFile = string.Empty;
        private string _SecuImpawnAmtFile = string.Empty;

        /// <summary>
        /// 订单扩展信息输出文件
        /// </summary>
        private readonly string _DefaultOrderExtInfoOutputFile = @"scan_order\order_updates_ExtInfo.dbf";//默认订单扩展信息输出文件
        /// <summary>
        /// 默认资金文件
        /// </summary>
        private readonly string _DefaultAssetFile = @"scan_order\asset.dbf";
        /// <summary>
        /// 默认订单输出文件
        /// </summary>
        private readonly string _DefaultOrderFile = @"scan_order\order_updates.dbf";
        /// <summary>
        /// 默认指令输入文件
        /// </summary>
        private readonly string _DefaultInstructionFile = @"scan_order\instructions.dbf";
        /// <summary>
        /// 默认成交输出文件
        /// </summary>
        private readonly string _DefaultTradeFile = @"scan_order\trade.dbf";
        /// <summary>
        /// Every default is a relative path inside a scan_order folder ending in .dbf, so each
        /// passes GetValidationError as it stands.
        /// </summary>
        private readonly string _DefaultCreditCompactFile = @"scan_order\creditcompact.dbf";
        private readonly string _DefaultCreditEnsloSecuQtyFile = @"scan_order\creditenslosecuqty.dbf";
        private readonly string _DefaultSecuImpawnAmtFile = @"scan_order\secuimpawnamt.dbf";

        #endregion

        #region public UI properties

        /// <summary>
        /// 指令输入文件
        /// </summary>
        public string InstructionInputFile
        {
            get { return _InstructionInputFile; }
            set
            {
                // Comparing before assigning means that re-applying an unchanged value, as
                // LoadUIParam often does, raises no PropertyChanged and leaves bindings untouched;
                // every property below follows this same pattern.
                if (_InstructionInputFile != value)
                {
                    _InstructionInputFile = value;
                    this.OnPropertyChanged("InstructionInputFile");
                }
            }
        }

        /// <summary>
        /// 资金持仓输出文件
        /// </summary>
        public string AssetOutputFile
        {
            get { return _AssetOutputFile; }
            set
            {
                if (_AssetOutputFile != value)
                {
                    _AssetOutputFile = value;
                    this.OnPropertyChanged("AssetOutputFile");
                }
            }
        }

        /// <summary>
        /// 订单输出文件
        /// </summary>
        public string OrderOutputFile
        {
            get { return _OrderOutputFile; }
            set
            {
                if (_OrderOutputFile != value)
                {
                    _OrderOutputFile = value;
                    this.OnPropertyChanged("OrderOutputFile");
                }
            }
        }

        /// <summary>
        /// 指令扫描间隔
        /// </summary>
        public long InstructionScanInterval
        {
            get { return _InstructionScanInterval; }
            set
            {
                if (_InstructionScanInterval != value)
                {
                    _InstructionScanInterval = value;
                    this.OnPropertyChanged("InstructionScanInterval");
                }
            }
        }

        /// <summary>
        /// 资金持仓输出间隔
        /// </summary>
        public long AssetOutputInterval
        {
            get { return _AssetOutputInterval; }
            set
            {
                if (_AssetOutputInterval != value)
                {
                    _AssetOutputInterval = value;
                    this.OnPropertyChanged("AssetOutputInterval");
                }
            }
        }

        /// <summary>
        /// 所有订单全部更新
        /// </summary>
        public bool AllOrdersNeedOutput
        {
            get { return _AllOrdersNeedOutput; }
            set
            {
                if (_AllOrdersNeedOutput != value)
                {
                    _AllOrdersNeedOutput = value;
                    this.OnPropertyChanged("AllOrdersNeedOutput");
                }
            }
        }

        /// <summary>
        /// 输出存量订单
        /// </summary>
        public bool OutputExistOrders
        {
            get { return _OutputExistOrders; }
            set
            {
                if (_OutputExistOrders != value)
                {
                    _OutputExistOrders = value;
                    this.OnPropertyChanged("OutputExistOrders");
                }
            }
        }

        /// <summary>
        /// 成交输出文件
        /// </summary>
        public string TradeOutputFile
        {
            get { return _TradeOutputFile; }
            set
            {
                if (_TradeOutputFile != value)
                {
                    _TradeOutputFile = value;
                    this.OnPropertyChanged("TradeOutputFile");
                }
            }
        }

        /// <summary>
        /// 输出存量成交回报
        /// </summary>
        public bool OutputExistTrades
        {
            get { return _OutputExistTrades; }
            set
            {
                if (_OutputExistTrades != value)
                {
                    _OutputExistTrades = value;
                    this.OnPropertyChanged("OutputExistTrades");
                }
            }
        }

        /// <summary>
        /// 两融合约输出间隔
        /// </summary>
        public long CreditCompactInterval
        {
            get { return _CreditCompactInterval; }
            set
            {
                if (_CreditCompactInterval != value)
                {
                    _CreditCompactInterval = value;
                    this.OnPropertyChanged("CreditCompactInterval");
                }
            }
        }

        /// <summary>
        /// LoadUIParam sets this to 5000 when the configuration or registry lacks its key, but
        /// leaves the current value when neither source exists.
        /// </summary>
        public long CreditEnsloSecuQtyInterval
        {
            get { return _CreditEnsloSecuQtyInterval; }
            set
            {
                if (_CreditEnsloSecuQtyInterval != value)
                {
                    _CreditEnsloSecuQtyInterval = value;
                    this.OnPropertyChanged("CreditEnsloSecuQtyInterval");
                }
            }
        }

        /// <summary>
        /// Same fallback rules as CreditEnsloSecuQtyInterval: 5000 when a source lacks the key,
        /// unchanged when there is no saved source at all.
        /// </summary>
        public long SecuImpawnAmtInterval
        {
            get { return _SecuImpawnAmtInterval; }
            set
            {
                if (_SecuImpawnAmtInterval != value)
                {
                    _SecuImpawnAmtInterval = value;
                    this.OnPropertyChanged("SecuImpawnAmtInterval");
                }
            }
        }

        /// <summary>
        /// 两融合约输出文件
        /// </summary>
        public string CreditCompactFile
        {
            get { return _CreditCompactFile; }
            set
            {
                if (_CreditCompactFile != value)
                {
                    _CreditCompactFile = value;
                    this.OnPropertyChanged("CreditCompactFile");
                }
            }
        }

        /// <summary>
        /// One of the seven paths GetValidationError checks; its default comes from
        /// _DefaultCreditEnsloSecuQtyFile.
        /// </summary>
        public string CreditEnsloSecuQtyFile
        {
            get { return _CreditEnsloSecuQtyFile; }
            set
            {
                if (_CreditEnsloSecuQtyFile != value)
                {
                    _CreditEnsloSecuQtyFile = value;
                    this.OnPropertyChanged("CreditEnsloSecuQtyFile");
                }
            }
        }

        public string SecuImpawnAmtFile
        {
            get { return _SecuImpawnAmtFile; }
            set
            {
                if (_SecuImpawnAmtFile != value)
                {
                    _SecuImpawnAmtFile = value;
                    this.OnPropertyChanged("SecuImpawnAmtFile");
                }
            }
        }

        #endregion

        #region Save & Load UI Param
        /// <summary>
        /// 保存用户当前参数
        /// </summary>
        public void SaveUIParam()
        {
            // Delegates entirely to SaveParamConfig, so both names persist exactly the same data.
            SaveParamConfig();
        }

        /// <summary>
        /// 加载用户参数
        /// </summary>
        /// <param name="loadUpdatesExtInfo"></param>
        public void LoadUIParam(bool loadUpdatesExtInfo = true)
        {
            // A null collection and a missing marker key both send control to the registry branch
            // below.
            Dictionary<string, string> configCollection = WHelper.GetConfigCollection();
            if (configCollection != null && configCollection.ContainsKey(_UseLocalDBFSettingKey))
            {
                // These Load calls run before any property is set and regardless of
                // loadUpdatesExtInfo, which this branch never reads.
                OutputFiles.Singleton.OrderUpdatesExtInfo.Load();
                OutputFiles.Singleton.CancelRejectInfo.Load();
                // A path falls back to its _Default constant only when the key is absent. A key
                // that is present but empty keeps the empty string, which then fails .dbf
                // validation.
                AssetOutputFile = configCollection.ContainsKey(tbAssetDBFFileKey) ? configCollection[tbAssetDBFFileKey] : _DefaultAssetFile;
                InstructionInputFile = configCollection.ContainsKey(tbInstDBFFileKey) ? configCollection[tbInstDBFFileKey] : _DefaultInstructionFile;
                OrderOutputFile = configCollection.ContainsKey(tbOrderUpdateDBFFileKey) ? configCollection[tbOrderUpdateDBFFileKey] : _DefaultOrderFile;
                // When the key is missing, the current field value is kept (500 on a fresh
                // instance, 1000 for the asset interval below), unlike the credit intervals, which
                // reset to fixed literals.
                InstructionScanInterval = configCollection.ContainsKey(spinScanIntervalDBFKey) ? configCollection[spinScanIntervalDBFKey].ToLong(-1) : _InstructionScanInterval;
                AssetOutputInterval = configCollection.ContainsKey(spinAssetIntervalDBFKey) ? configCollection[spinAssetIntervalDBFKey].ToLong(-1) : _AssetOutputInterval;
                // Only the exact text "1" gives true, and a missing key counts as "0"; values such
                // as "true" or "01" therefore read as false.
                AllOrdersNeedOutput = (configCollection.ContainsKey(checkOrderOutputDBFKey) ? configCollection[checkOrderOutputDBFKey] : "0") == "1" ? true : false;
                OutputExistOrders = (configCollection.ContainsKey(checkOutputExistOrdersDBFKey) ? configCollection[checkOutputExistOrdersDBFKey] : "0") == "1" ? true : false;
                TradeOutputFile = configCollection.ContainsKey(tbTradeUpdateDBFFileKey) ? configCollection[tbTradeUpdateDBFFileKey] : _DefaultTradeFile;
                OutputExistTrades = (configCollection.ContainsKey(checkOutputExistTradesDBFKey) ? configCollection[checkOutputExistTradesDBFKey] : "0") == "1" ? true : false;
                CreditCompactFile = configCollection.ContainsKey(creditCompactDBFFileKey) ? configCollection[creditCompactDBFFileKey] : _DefaultCreditCompactFile;
                CreditEnsloSecuQtyFile = configCollection.ContainsKey(creditEnsloSecuQtyDBFFileKey) ? configCollection[creditEnsloSecuQtyDBFFileKey] : _DefaultCreditEnsloSecuQtyFile;
                SecuImpawnAmtFile = configCollection.ContainsKey(secuImpawnAmtDBFFileKey) ? configCollection[secuImpawnAmtDBFFileKey] : _DefaultSecuImpawnAmtFile;
                // These credit fallbacks are literals matching the field initializers, so a
                // missing key resets the interval even if the property was changed earlier in the
                // session.
                CreditCompactInterval = configCollection.ContainsKey(creditCompactIntervalDBFKey) ? configCollection[creditCompactIntervalDBFKey].ToLong(-1) : 30000;
                CreditEnsloSecuQtyInterval = configCollection.ContainsKey(creditEnsloSecuQtyIntervalDBFKey) ? configCollection[creditEnsloSecuQtyIntervalDBFKey].ToLong(-1) : 5000;
                SecuImpawnAmtInterval = configCollection.ContainsKey(secuImpawnAmtIntervalDBFKey) ? configCollection[secuImpawnAmtIntervalDBFKey].ToLong(-1) : 5000;
            }
            else
            {
                // OpenSubKey opens the key read-only and returns null when it does not exist. The
                // using block disposes the key after the closing SaveParamConfig call, which
                // copies whatever was loaded here into the configuration.
                using (RegistryKey rkey = Registry.CurrentUser.OpenSubKey(regKey))
                {
                    //如果存在上次保存的参数则加载上次的参数，否则使用默认参数
                    if (rkey != null)
                    {
                        // Only this branch honours the flag; when it is false, the extension-info
                        // file name that is already set is left as it is.
                        if (loadUpdatesExtInfo)
                        {
                            // Reads the older value name for the extension-info file, falling back
                            // to _DefaultOrderExtInfoOutputFile when that value is absent.
                            OutputFiles.Singleton.OrderUpdatesExtInfo.FileName =
                                rkey.GetValue(oldRegOrderExtInfoOutputFileKey, _DefaultOrderExtInfoOutputFile).ToString();
                        }
                        // These three reads pass no default value, unlike most reads in the try
                        // block below, and they sit outside that block.
                        AssetOutputFile = rkey.GetValue(tbAssetFileKey).ToString();
                        InstructionInputFile = rkey.GetValue(tbInstFileKey).ToString();
                        OrderOutputFile = rkey.GetValue(tbOrderUpdateFileKey).ToString();
                        // If a FormatException is raised here, the rest of the block is skipped.
                        // Properties already assigned keep their new values and the others keep
                        // what they had before the call.
                        try
                        {
                            // The scan and asset intervals pass no registry default either, unlike
                            // the credit intervals further down.
                            InstructionScanInterval = rkey.GetValue(spinScanIntervalKey).ToString().ToLong(-1);
                            AssetOutputInterval = rkey.GetValue(spinAssetIntervalKey).ToString().ToLong(-1);
                            // A missing value reads as "0". A DWORD 1 also stringifies to "1", so
                            // both string and numeric registry values give true.
                            AllOrdersNeedOutput = rkey.GetValue(checkOrderOutputKey, "0").ToString() == "1" ? true : false;
                            OutputExistOrders = rkey.GetValue(checkOutputExistOrdersKey, "0").ToString() == "1" ? true : false;
                            TradeOutputFile = rkey.GetValue(tbTradeUpdateFileKey, _DefaultTradeFile).ToString();
                            OutputExistTrades = rkey.GetValue(checkOutputExistTradesKey, "0").ToString() == "1" ? true : false;
                            CreditCompactFile = rkey.GetValue(creditCompactFileKey, _DefaultCreditCompactFile).ToString();
                            CreditEnsloSecuQtyFile = rkey.GetValue(creditEnsloSecuQtyFileKey, _DefaultCreditEnsloSecuQtyFile).ToString();
                            SecuImpawnAmtFile = rkey.GetValue(secuImpawnAmtFileKey, _DefaultSecuImpawnAmtFile).ToString();
                            CreditCompactInterval = rkey.GetValue(creditCompactIntervalKey, "30000").ToString().ToLong(-1);
                            CreditEnsloSecuQtyInterval = rkey.GetValue(creditEnsloSecuQtyIntervalKey, "5000").ToString().ToLong(-1);
                            SecuImpawnAmtInterval = rkey.GetValue(secuImpawnAmtIntervalKey, "5000").ToString().ToLong(-1);
                        }
                        catch (System.FormatException)
                        {
                        }
                    }
                    else
                    {
                        // With no saved registry state, only paths and flags are reset. All five
                        // intervals keep their current values, which are the field initializers on
                        // a fresh instance.
                        AssetOutputFile = _DefaultAssetFile;
                        OrderOutputFile = _DefaultOrderFile;
                        InstructionInputFile = _DefaultInstructionFile;
                        TradeOutputFile = _DefaultTradeFile;
                        AllOrdersNeedOutput = false;
                        OutputExistOrders = false;
                        OutputExistTrades = false;
                        CreditCompactFile = _DefaultCreditCompactFile;
                        CreditEnsloSecuQtyFile = _DefaultCreditEnsloSecuQtyFile;
                        SecuImpawnAmtFile = _DefaultSecuImpawnAmtFile;
                    }
                    // 更新配置信息
                    SaveParamConfig();
                }
            }
        }

        /// <summary>
        /// 配置信息保存
        /// </summary>
        public void SaveParamConfig()
        {
            // Booleans are stored as "1"/"0" and intervals through long.ToString, which are the
            // same forms LoadUIParam parses back. The marker key is always "1", so the next load
            // takes the configuration branch.
            Dictionary<string, string> info = new Dictionary<string, string>()
            {
                {_UseLocalDBFSettingKey, "1"},
                {tbAssetDBFFileKey, AssetOutputFile},
                {tbInstDBFFileKey, InstructionInputFile},
                {tbOrderUpdateDBFFileKey, OrderOutputFile},
                {spinScanIntervalDBFKey, InstructionScanInterval.ToString()},
                {spinAssetIntervalDBFKey, AssetOutputInterval.ToString()},
                {checkOrderOutputDBFKey, AllOrdersNeedOutput?"1":"0"},
                {checkOutputExistOrdersDBFKey, OutputExistOrders?"1":"0"},
                {tbTradeUpdateDBFFileKey, TradeOutputFile},
                {checkOutputExistTradesDBFKey, OutputExistTrades?"1":"0"},
                {creditCompactDBFFileKey, CreditCompactFile},
                {creditEnsloSecuQtyDBFFileKey, CreditEnsloSecuQtyFile},
                {secuImpawnAmtDBFFileKey, SecuImpawnAmtFile},
                {creditCompactIntervalDBFKey, CreditCompactInterval.ToString()},
                {creditEnsloSecuQtyIntervalDBFKey, CreditEnsloSecuQtyInterval.ToString()},
                {secuImpawnAmtIntervalDBFKey, SecuImpawnAmtInterval.ToString()}};
            // 顺便保存一下订单扩展信息的输出文件和撤单拒单文件
            OutputFiles.Singleton.OrderUpdatesExtInfo.Save();
            // Both OutputFiles entries are saved before the dictionary is handed to
            // WHelper.ModifyConfiguration.
            OutputFiles.Singleton.CancelRejectInfo.Save();
            WHelper.ModifyConfiguration(info, "");
        }

        #endregion

        #region About call validation

        /// <summary>
        /// Always null: this class reports no object-level error, only per-property messages
        /// through the indexer below.
        /// </summary>
        string IDataErrorInfo.Error { get { return null; } }

        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                // WPF reads this indexer when it validates a bound property. Raising
                // RequerySuggested here makes commands re-evaluate CanExecute, so buttons follow
                // the current validation state.
                CommandManager.InvalidateRequerySuggested(); // 让数据校验生效,校验控件的CanExcute
                return GetValidationError(columnName);
            }
        }

        /// <summary>
        /// Compares only the extension, ignoring case. For example, "a\b.DBF" passes, while
        /// "orders.txt", "orders" or an empty string fail because GetExtension returns ".txt" or
        /// "".
        /// </summary>
        private bool IsDbfFileName(string fileName)
        {
            string dbfExtName = ".dbf";
            return string.Compare(System.IO.Path.GetExtension(fileName), dbfExtName, true) == 0; // Case Insensitive
        }
        /// <summary>
        /// 数据校验
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        protected virtual string GetValidationError(string columnName)
        {
            // Each of the seven file properties gets the same resource message when its extension
            // is not .dbf; a valid value returns null, meaning no error.
            if (columnName == "InstructionInputFile")
            {
                if (!IsDbfFileName(InstructionInputFile))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile", null);
                }
                return null;
            }
            else if (columnName == "OrderOutputFile")
            {
                if (!IsDbfFileName(OrderOutputFile))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile", null);
                }
                return null;
            }
            else if (columnName == "AssetOutputFile")
            {
                if (!IsDbfFileName(AssetOutputFile))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile", null);
                }
                return null;
            }
            else if (columnName == "TradeOutputFile")
            {
                if (!IsDbfFileName(TradeOutputFile))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile", null);
                }
                return null;
            }
            else if (columnName == "CreditCompactFile")
            {
                if (!IsDbfFileName(CreditCompactFile))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile", null);
                }
                return null;
            }
            else if (columnName == "CreditEnsloSecuQtyFile")
            {
                if (!IsDbfFileName(CreditEnsloSecuQtyFile))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile", null);
                }
                return null;
            }
            else if (columnName == "SecuImpawnAmtFile")
            {
                if (!IsDbfFileName(SecuImpawnAmtFile))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile", null);
                }
                return null;
            }
            // Any other column name, including the intervals and the boolean flags, is never
            // validated.
            return null;
        }
        #endregion

    }
}
