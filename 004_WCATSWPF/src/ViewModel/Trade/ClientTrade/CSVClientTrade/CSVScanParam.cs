/*
 * Holds the settings for a CSV client trade channel: a directory scanned for instruction input,
 * the output paths for asset, order, trade and three credit-account files, and the write intervals
 * and on/off flags for them. LoadUIParam fills the properties from the application's config
 * collection when that collection carries a flag key. Otherwise it reads a current-user registry
 * key, or uses defaults if that key is absent, and then writes the result back through
 * SaveParamConfig. Bound views get per-property error text through IDataErrorInfo: the input
 * directory must be non-empty and each output path must end in .dbf.
 */
using System;
using System.IO;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Input;
using WCATSWPF.Helper;
using Microsoft.Win32;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.CSVClientTrade;

/// <summary>
/// Change notification comes from OnPropertyChanged in BaseViewModel. IDataErrorInfo lets WPF
/// bindings with validation turned on ask this object for an error message per property.
/// </summary>
public class CSVScanParam : BaseViewModel, IDataErrorInfo
{
    #region Property

    /// <summary>
    /// Directory for instruction input. It is the only property checked for emptiness rather than
    /// for a file extension, and it stays empty until LoadUIParam runs.
    /// </summary>
    private string _InstructionInputDir = string.Empty;
    public string InstructionInputDir
    {
        get
        {
            return _InstructionInputDir;
        }
        set
        {
            // Setters compare before assigning, so a load that writes an unchanged value raises no
            // PropertyChanged. The same pattern repeats in every property below.
            if (_InstructionInputDir != value)
            {
                _InstructionInputDir = value;
                OnPropertyChanged("InstructionInputDir");
            }
        }
    }

    private string _AssetOutputFile = string.Empty;
    public string AssetOutputFile
    {
        get
        {
            return _AssetOutputFile;
        }
        set
        {
            if (_AssetOutputFile != value)
            {
                _AssetOutputFile = value;
                OnPropertyChanged("AssetOutputFile");
            }
        }
    }

    private string _OrderOutputFile = string.Empty;
    public string OrderOutputFile
    {
        get
        {
            return _OrderOutputFile;
        }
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
    /// The config branch of LoadUIParam uses the current value of this field, and of the next one,
    /// as fallback text when the key is missing. A missing key therefore keeps whatever value the
    /// field already holds.
    /// </summary>
    private long _InstructionScanInterval = 500L;
    public long InstructionScanInterval
    {
        get
        {
            return _InstructionScanInterval;
        }
        set
        {
            if (_InstructionScanInterval != value)
            {
                _InstructionScanInterval = value;
                OnPropertyChanged("InstructionScanInterval");
            }
        }
    }

    private long _AssetOutputInterval = 1000L;
    public long AssetOutputInterval
    {
        get
        {
            return _AssetOutputInterval;
        }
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
    /// Persisted as "1" or "0". On load, any other text, including a missing key, reads as false.
    /// </summary>
    private bool _AllOrdersNeedOutput = false;
    /// <summary>
    /// 是否全部委托回报都要输出文件
    /// </summary>
    public bool AllOrdersNeedOutput
    {
        get
        {
            return _AllOrdersNeedOutput;
        }
        set
        {
            if (_AllOrdersNeedOutput != value)
            {
                _AllOrdersNeedOutput = value;
                OnPropertyChanged("AllOrdersNeedOutput");
            }
        }
    }

    /// <summary>
    /// Stored under the checkExistOrder key names rather than a name derived from the property.
    /// </summary>
    private bool _OutputExistOrders = false;
    /// <summary>
    /// 程序启动前的委托，是否写文件
    /// </summary>
    public bool OutputExistOrders
    {
        get
        {
            return _OutputExistOrders;
        }
        set
        {
            if (_OutputExistOrders != value)
            {
                _OutputExistOrders = value;
                OnPropertyChanged("OutputExistOrders");
            }
        }
    }

    /// <summary>
    /// When the registry value is missing, the registry branch falls back to the default trade
    /// path; the asset, instruction and order reads pass no fallback.
    /// </summary>
    private string _TradeOutputFile = string.Empty;
    public string TradeOutputFile
    {
        get
        {
            return _TradeOutputFile;
        }
        set
        {
            if (_TradeOutputFile != value)
            {
                _TradeOutputFile = value;
                OnPropertyChanged("TradeOutputFile");
            }
        }
    }

    private bool _OutputExistTrades = false;
    /// <summary>
    /// 程序启动前的成交，是否写文件
    /// </summary>
    public bool OutputExistTrades
    {
        get
        {
            return _OutputExistTrades;
        }
        set
        {
            if (_OutputExistTrades != value)
            {
                _OutputExistTrades = value;
                OnPropertyChanged("OutputExistTrades");
            }
        }
    }

    /// <summary>
    /// The 30-second default in the summary means 30000 counts milliseconds. LoadUIParam falls back
    /// to the literal "30000", not to this field.
    /// </summary>
    private long _CreditCompactInterval = 30000L;
    /// <summary>
    /// 信用账户头寸信息写文件间隔, 默认30秒
    /// </summary>
    public long CreditCompactInterval
    {
        get
        {
            return _CreditCompactInterval;
        }
        set
        {
            if (_CreditCompactInterval != value)
            {
                _CreditCompactInterval = value;
                OnPropertyChanged("CreditCompactInterval");
            }
        }
    }

    /// <summary>
    /// The 5000 default is repeated as a literal in both load branches, so changing it here alone
    /// does not change what a missing key loads.
    /// </summary>
    private long _CreditEnsloSecuQtyInterval = 5000L;
    /// <summary>
    /// 信用账户转让期间可冻结、解冻数量写文件间隔, 默认5秒
    /// </summary>
    public long CreditEnsloSecuQtyInterval
    {
        get
        {
            return _CreditEnsloSecuQtyInterval;
        }
        set
        {
            if (_CreditEnsloSecuQtyInterval != value)
            {
                _CreditEnsloSecuQtyInterval = value;
                OnPropertyChanged("CreditEnsloSecuQtyInterval");
            }
        }
    }

    private long _SecuImpawnAmtInterval = 5000L;
    /// <summary>
    /// 信用账户担保证券当日折合金额写文件间隔, 默认5秒
    /// </summary>
    public long SecuImpawnAmtInterval
    {
        get
        {
            return _SecuImpawnAmtInterval;
        }
        set
        {
            if (_SecuImpawnAmtInterval != value)
            {
                _SecuImpawnAmtInterval = value;
                OnPropertyChanged("SecuImpawnAmtInterval");
            }
        }
    }

    /// <summary>
    /// Validated as a .dbf path, like the other two credit files below.
    /// </summary>
    private string _CreditCompactFile = string.Empty;
    /// <summary>
    /// 信用账户头寸信息写文件
    /// </summary>
    public string CreditCompactFile
    {
        get
        {
            return _CreditCompactFile;
        }
        set
        {
            if (_CreditCompactFile != value)
            {
                _CreditCompactFile = value;
                OnPropertyChanged("CreditCompactFile");
            }
        }
    }

    private string _CreditEnsloSecuQtyFile = string.Empty;
    /// <summary>
    /// 信用账户转让期间可冻结、解冻数量写文件
    /// </summary>
    public string CreditEnsloSecuQtyFile
    {
        get
        {
            return _CreditEnsloSecuQtyFile;
        }
        set
        {
            if (_CreditEnsloSecuQtyFile != value)
            {
                _CreditEnsloSecuQtyFile = value;
                OnPropertyChanged("CreditEnsloSecuQtyFile");
            }
        }
    }

    private string _SecuImpawnAmtFile = string.Empty;
    /// <summary>
    /// 信用账户担保证券当日折合金额写文件
    /// </summary>
    public string SecuImpawnAmtFile
    {
        get
        {
            return _SecuImpawnAmtFile;
        }
        set
        {
            if (_SecuImpawnAmtFile != value)
            {
                _SecuImpawnAmtFile = value;
                OnPropertyChanged("SecuImpawnAmtFile");
            }
        }
    }

    #endregion

    /// <summary>
    /// Each setting has two key names. The plain one is only read, in the registry branch of
    /// LoadUIParam; the CSV-suffixed one is read and written in the config collection. Renaming
    /// either stops previously stored values from loading.
    /// </summary>
    private static readonly string tbInstFileKey = "tbInstFile";
    private static readonly string tbInstCSVFileKey = "tbInstCSVFile";
    private static readonly string tbAssetFileKey = "tbAssetFile";
    private static readonly string tbAssetCSVFileKey = "tbAssetCSVFile";
    private static readonly string tbOrderUpdateFileKey = "tbOrderUpdateFile";
    private static readonly string tbOrderUpdateCSVFileKey = "tbOrderUpdateCSVFile";
    private static readonly string spinScanIntervalKey = "spinScanInterval";
    private static readonly string spinScanIntervalCSVKey = "spinScanIntervalCSV";
    private static readonly string spinAssetIntervalKey = "spinAssetInterval";
    private static readonly string spinAssetIntervalCSVKey = "spinCSVAssetIntervalCSV";
    private static readonly string checkOrderOutputKey = "checkOrderOutput";
    private static readonly string checkOrderOutputCSVKey = "checkOrderOutputCSV";
    private static readonly string checkOutputExistOrdersKey = "checkExistOrder";
    private static readonly string checkOutputExistOrdersCSVKey = "checkExistOrderCSV";
    private static readonly string tbTradeUpdateFileKey = "tbTradeUpdateFile";
    private static readonly string tbTradeUpdateCSVFileKey = "tbTradeUpdateCSVFile";
    private static readonly string checkOutputExistTradesKey = "checkExistTrade";
    private static readonly string checkOutputExistTradesCSVKey = "checkExistTradeCSV";
    private static readonly string creditCompactIntervalKey = "spinCreditCompactInterval";
    private static readonly string creditCompactIntervalCSVKey = "spinCSVCreditCompactIntervalCSV";
    private static readonly string creditEnsloSecuQtyIntervalKey = "spinCreditEnsloSecuQtyInterval";
    private static readonly string creditEnsloSecuQtyIntervalCSVKey = "spinCreditEnsloSecuQtyIntervalCSV";
    private static readonly string secuImpawnAmtIntervalKey = "spinSecuImpawnAmtInterval";
    private static readonly string secuImpawnAmtIntervalCSVKey = "spinSecuImpawnAmtIntervalCSV";
    private static readonly string creditCompactFileKey = "tbCreditCompactFile";
    private static readonly string creditCompactCSVFileKey = "tbCreditCompactCSVFile";
    private static readonly string creditEnsloSecuQtyFileKey = "tbCreditEnsloSecuQtyFile";
    private static readonly string creditEnsloSecuQtyCSVFileKey = "tbCreditEnsloSecuQtyCSVFile";
    private static readonly string secuImpawnAmtFileKey = "tbSecuImpawnAmtFile";
    private static readonly string secuImpawnAmtCSVFileKey = "tbSecuImpawnAmtCSVFile";
    /// <summary>
    /// The presence of this key in the config collection decides which source LoadUIParam reads;
    /// its value is never checked. SaveParamConfig always writes it as "1".
    /// </summary>
    private const string _UseLocalCSVSettingKey = "UseLocalCSVClientTradePath";
    /// <summary>
    /// Registry-only key for the order extension-info file name. The config branch leaves that name
    /// to CSVOrderUpdatesExtInfo.Load instead.
    /// </summary>
    private static readonly string orderExtInfoOutputCSVFileKey = "CSVOrderExtInfoOutputFile";
    /// <summary>
    /// Default paths are relative and share the CSVClientTrade folder. Every output default ends in
    /// .dbf, so each passes GetValidationError; the instruction default is a directory.
    /// </summary>
    private readonly string _DefaultOrderExtInfoOutputCSVFile = "CSVClientTrade\\order_updates_ExtInfo.dbf";
    private readonly string _DefaultAssetFile = "CSVClientTrade\\asset.dbf";
    private readonly string _DefaultOrderFile = "CSVClientTrade\\order_updates.dbf";
    private readonly string _DefaultInstructionInput = "CSVClientTrade\\InPut";
    private readonly string _DefaultTradeFile = "CSVClientTrade\\trade.dbf";
    private readonly string _DefaultCreditCompactFile = "CSVClientTrade\\creditcompact.dbf";
    private readonly string _DefaultCreditEnsloSecuQtyFile = "CSVClientTrade\\creditenslosecuqty.dbf";
    private readonly string _DefaultSecuImpawnAmtFile = "CSVClientTrade\\secuimpawnamt.dbf";
    /// <summary>
    /// Subkey under HKEY_CURRENT_USER. LoadUIParam opens it read-only, and only when the config
    /// flag key is absent.
    /// </summary>
    private const string regKey = "Software\\WCATSWPF\\CSVClientTrade";

    #region IO操作

    /// <summary>
    /// Forwards to SaveParamConfig with no further work.
    /// </summary>
    public void SaveUIParam()
    {
        SaveParamConfig();
    }

    /// <summary>
    /// Picks one of two sources. With the flag key present, every property comes from the config
    /// collection, falling back to a default per missing key. Otherwise it reads the registry key,
    /// or sets defaults when that key is absent, and then saves everything with the flag set.
    /// </summary>
    public void LoadUIParam()
    {
        Dictionary<string, string> dic = WHelper.GetConfigCollection();
        if (dic != null && dic.ContainsKey(_UseLocalCSVSettingKey))
        {
            // The two extra OutputFiles entries load their own stored settings first; this branch
            // never sets their FileName directly.
            OutputFiles.Singleton.CSVOrderUpdatesExtInfo.Load();
            OutputFiles.Singleton.CSVCancelRejectInfo.Load();

            AssetOutputFile = dic.ContainsKey(tbAssetCSVFileKey) ? dic[tbAssetCSVFileKey] : _DefaultAssetFile;
            InstructionInputDir = dic.ContainsKey(tbInstCSVFileKey) ? dic[tbInstCSVFileKey] : _DefaultInstructionInput;
            OrderOutputFile = dic.ContainsKey(tbOrderUpdateCSVFileKey) ? dic[tbOrderUpdateCSVFileKey] : _DefaultOrderFile;
            // Stored intervals must be text that long.Parse accepts. This branch has no catch, so
            // a non-numeric value throws out of LoadUIParam, and the properties assigned after it
            // keep their previous values.
            InstructionScanInterval = long.Parse(dic.ContainsKey(spinScanIntervalCSVKey) ? dic[spinScanIntervalCSVKey] : _InstructionScanInterval.ToString());
            AssetOutputInterval = long.Parse(dic.ContainsKey(spinAssetIntervalCSVKey) ? dic[spinAssetIntervalCSVKey] : _AssetOutputInterval.ToString());
            // Example: stored "1" gives true; "true", "0" or a missing key gives false.
            AllOrdersNeedOutput = (dic.ContainsKey(checkOrderOutputCSVKey) ? dic[checkOrderOutputCSVKey] : "0") == "1";
            OutputExistOrders = (dic.ContainsKey(checkOutputExistOrdersCSVKey) ? dic[checkOutputExistOrdersCSVKey] : "0") == "1";
            TradeOutputFile = dic.ContainsKey(tbTradeUpdateCSVFileKey) ? dic[tbTradeUpdateCSVFileKey] : _DefaultTradeFile;
            OutputExistTrades = (dic.ContainsKey(checkOutputExistTradesCSVKey) ? dic[checkOutputExistTradesCSVKey] : "0") == "1";
            CreditCompactFile = dic.ContainsKey(creditCompactCSVFileKey) ? dic[creditCompactCSVFileKey] : _DefaultCreditCompactFile;
            CreditEnsloSecuQtyFile = dic.ContainsKey(creditEnsloSecuQtyCSVFileKey) ? dic[creditEnsloSecuQtyCSVFileKey] : _DefaultCreditEnsloSecuQtyFile;
            SecuImpawnAmtFile = dic.ContainsKey(secuImpawnAmtCSVFileKey) ? dic[secuImpawnAmtCSVFileKey] : _DefaultSecuImpawnAmtFile;
            CreditCompactInterval = long.Parse(dic.ContainsKey(creditCompactIntervalCSVKey) ? dic[creditCompactIntervalCSVKey] : "30000");
            CreditEnsloSecuQtyInterval = long.Parse(dic.ContainsKey(creditEnsloSecuQtyIntervalCSVKey) ? dic[creditEnsloSecuQtyIntervalCSVKey] : "5000");
            SecuImpawnAmtInterval = long.Parse(dic.ContainsKey(secuImpawnAmtIntervalCSVKey) ? dic[secuImpawnAmtIntervalCSVKey] : "5000");
        }
        else
        {
            // OpenSubKey returns null when the subkey does not exist, which selects the defaults
            // branch. The using block disposes the key handle in both cases.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(regKey))
            {
                if (key != null)
                {
                    // A missing value falls back to the default extension-info path. This is the
                    // only state the registry branch sets on OutputFiles.
                    OutputFiles.Singleton.CSVOrderUpdatesExtInfo.FileName = key.GetValue(orderExtInfoOutputCSVFileKey, _DefaultOrderExtInfoOutputCSVFile).ToString();
                    // These three reads pass no fallback value, so they expect the values to exist
                    // under the key.
                    AssetOutputFile = key.GetValue(tbAssetFileKey).ToString();
                    InstructionInputDir = key.GetValue(tbInstFileKey).ToString();
                    OrderOutputFile = key.GetValue(tbOrderUpdateFileKey).ToString();
                    // Parsing stops at the first non-numeric interval. The FormatException is
                    // swallowed, every assignment after the failing one is skipped, and those
                    // properties keep their earlier values, yet SaveParamConfig below still runs
                    // and persists them.
                    try
                    {
                        InstructionScanInterval = long.Parse(key.GetValue(spinScanIntervalKey).ToString());
                        AssetOutputInterval = long.Parse(key.GetValue(spinAssetIntervalKey).ToString());
                        AllOrdersNeedOutput = key.GetValue(checkOrderOutputKey, "0").ToString() == "1" ? true : false;
                        OutputExistOrders = key.GetValue(checkOutputExistOrdersKey, "0").ToString() == "1" ? true : false;
                        TradeOutputFile = key.GetValue(tbTradeUpdateFileKey, _DefaultTradeFile).ToString();
                        OutputExistTrades = key.GetValue(checkOutputExistTradesKey, "0").ToString() == "1" ? true : false;
                        CreditCompactFile = key.GetValue(creditCompactFileKey, _DefaultCreditCompactFile).ToString();
                        CreditEnsloSecuQtyFile = key.GetValue(creditEnsloSecuQtyFileKey, _DefaultCreditEnsloSecuQtyFile).ToString();
                        SecuImpawnAmtFile = key.GetValue(secuImpawnAmtFileKey, _DefaultSecuImpawnAmtFile).ToString();
                        CreditCompactInterval = long.Parse(key.GetValue(creditCompactIntervalKey, "30000").ToString());
                        CreditEnsloSecuQtyInterval = long.Parse(key.GetValue(creditEnsloSecuQtyIntervalKey, "5000").ToString());
                        SecuImpawnAmtInterval = long.Parse(key.GetValue(secuImpawnAmtIntervalKey, "5000").ToString());
                    }
                    catch (System.FormatException)
                    {
                    }
                }
                else
                {
                    // Only paths and flags are reset here. The five intervals keep their current
                    // field values, which on a fresh instance are 500, 1000, 30000, 5000 and 5000.
                    AssetOutputFile = _DefaultAssetFile;
                    OrderOutputFile = _DefaultOrderFile;
                    InstructionInputDir = _DefaultInstructionInput;
                    TradeOutputFile = _DefaultTradeFile;
                    AllOrdersNeedOutput = false;
                    OutputExistOrders = false;
                    OutputExistTrades = false;
                    CreditCompactFile = _DefaultCreditCompactFile;
                    CreditEnsloSecuQtyFile = _DefaultCreditEnsloSecuQtyFile;
                    SecuImpawnAmtFile = _DefaultSecuImpawnAmtFile;
                }
                // Runs whether or not the registry key existed, so the loaded or default values
                // are written to the config collection together with the flag key.
                SaveParamConfig();
            }
        }
    }

    /// <summary>
    /// Builds one dictionary holding the flag key and every property as text, then hands it to
    /// WHelper.ModifyConfiguration. Booleans become "1" or "0", and intervals become decimal text,
    /// the form LoadUIParam parses back.
    /// </summary>
    public void SaveParamConfig()
    {
        Dictionary<string, string> dic = new Dictionary<string,string>() {
            {_UseLocalCSVSettingKey, "1"},
            {tbAssetCSVFileKey, AssetOutputFile },
            {tbInstCSVFileKey, InstructionInputDir},
            {tbOrderUpdateCSVFileKey, OrderOutputFile}
        };
        dic[spinScanIntervalCSVKey] = InstructionScanInterval.ToString();
        dic[spinAssetIntervalCSVKey] = AssetOutputInterval.ToString();
        dic[checkOrderOutputCSVKey] = AllOrdersNeedOutput ? "1" : "0";
        dic[checkOutputExistOrdersCSVKey] = OutputExistOrders ? "1" : "0";
        dic[tbTradeUpdateCSVFileKey] = TradeOutputFile;
        dic[checkOutputExistTradesCSVKey] = OutputExistTrades ? "1" : "0";
        dic[creditCompactCSVFileKey] = CreditCompactFile;
        dic[creditEnsloSecuQtyCSVFileKey] = CreditEnsloSecuQtyFile;
        dic[secuImpawnAmtCSVFileKey] = SecuImpawnAmtFile;
        dic[creditCompactIntervalCSVKey] = CreditCompactInterval.ToString();
        dic[creditEnsloSecuQtyIntervalCSVKey] = CreditEnsloSecuQtyInterval.ToString();
        dic[secuImpawnAmtIntervalCSVKey] = SecuImpawnAmtInterval.ToString();
        // The two OutputFiles entries persist through their own Save methods before the dictionary
        // is written; the dictionary carries none of their settings.
        OutputFiles.Singleton.CSVOrderUpdatesExtInfo.Save();
        OutputFiles.Singleton.CSVCancelRejectInfo.Save();
        WHelper.ModifyConfiguration(dic, "");
    }

    #endregion

    #region Validation

    /// <summary>
    /// The object-level error is always null, so only per-property messages reach the view.
    /// </summary>
    string IDataErrorInfo.Error
    {
        get
        {
            return null;
        }
    }

    string IDataErrorInfo.this[string columnName]
    {
        get
        {
            // Asks WPF to re-evaluate CanExecute on commands on every validation query, so
            // command-bound controls can follow the current error state.
            CommandManager.InvalidateRequerySuggested();
            return GetValidationError(columnName);
        }
    }

    /// <summary>
    /// checks file name whether it's the file extension == dbf.
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    private bool IsDbfFileName(string fileName)
    {
        // Path.GetExtension includes the dot, and the comparison ignores case. For example,
        // "out\asset.DBF" passes, while "asset.dbf.bak" (extension ".bak") and "asset" (extension
        // "") fail.
        string r_xls = ".dbf";
        return string.Compare(Path.GetExtension(fileName), r_xls, true) == 0;
    }

    // Validates properties of this object by property/with column name.
    protected virtual string GetValidationError(string columnName)
    {
        // Returns a localized message for an invalid property and null otherwise. Interval and
        // boolean properties fall through to the final else and are never flagged. Derived classes
        // can override this method to add rules.
        if (columnName == "InstructionInputDir")
        {
            // Only emptiness is checked; the directory is not required to exist.
            if (string.IsNullOrEmpty(InstructionInputDir))
            {
                return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDirectoryWhereTheCSVFileIsLocated", null);
            }
            else
            {
                return null;
            }
        }
        else if (columnName == "OrderOutputFile")
        {
            // An empty path fails here too, because its extension is empty. All six output files
            // share the same message resource.
            if (!IsDbfFileName(OrderOutputFile))
            {
                return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile", null);
            }
            else
            {
                return null;
            }
        }
        else if (columnName == "AssetOutputFile")
        {
            if (!IsDbfFileName(AssetOutputFile))
            {
                return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile", null);
            }
            else
            {
                return null;
            }
        }
        else if (columnName == "TradeOutputFile")
        {
            if (!IsDbfFileName(TradeOutputFile))
            {
                return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile", null);
            }
            else
            {
                return null;
            }
        }
        else if (columnName == "CreditCompactFile")
        {
            if (!IsDbfFileName(CreditCompactFile))
            {
                return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile", null);
            }
            else
            {
                return null;
            }
        }
        else if (columnName == "CreditEnsloSecuQtyFile")
        {
            if (!IsDbfFileName(CreditEnsloSecuQtyFile))
            {
                return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile", null);
            }
            else
            {
                return null;
            }
        }
        else if (columnName == "SecuImpawnAmtFile")
        {
            if (!IsDbfFileName(SecuImpawnAmtFile))
            {
                return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile", null);
            }
            else
            {
                return null;
            }
        }
        else
        {
            // Any other name, including every interval and flag property, reports no error.
            return null;
        }
    }

    #endregion
}
