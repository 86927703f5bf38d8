/*
 * View model for the settings of DBF-file based trading. It covers the path of the instruction
 * input file, the paths of several output files, polling intervals, and flags for which existing
 * orders and trades are written. LoadUIParam fills every property from the dictionary returned by
 * WHelper.GetConfigCollection, falling back to defaults for missing keys. SaveParamConfig writes
 * the same fifteen keys back through WHelper.ModifyConfiguration. Both methods also load or save
 * two OutputFiles singleton entries alongside the properties, and WPF validation through
 * IDataErrorInfo rejects any path property without a .dbf extension.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.DBFUniqueIdClientTrade
{
    public class DBFUniqueIdScanParam : BaseViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Starts empty, so validation reports an error until LoadUIParam supplies a configured or
        /// default path.
        /// </summary>
        private string _InstructionInputFile = string.Empty;
        /// <summary>
        /// The setter raises PropertyChanged only when the text actually changes, and every
        /// property below follows the same pattern. This path is persisted under tbInstDBFFileKey.
        /// </summary>
        public string InstructionInputFile
        {
            get
            {
                return _InstructionInputFile;
            }

            set
            {
                if (_InstructionInputFile != value)
                {
                    _InstructionInputFile = value;
                    OnPropertyChanged("InstructionInputFile");
                }
            }
        }

        private string _AssetOutputFile = string.Empty;
        /// <summary>
        /// Asset output path, loaded from tbAssetDBFFileKey with _DefaultAssetFile as the fallback.
        /// </summary>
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
        /// <summary>
        /// Order update output path, persisted under tbOrderUpdateDBFFileKey with _DefaultOrderFile
        /// as the fallback.
        /// </summary>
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
        /// If spinScanIntervalDBFKey is missing on the first load, this 500 is kept, because
        /// LoadUIParam falls back to the field's current value rather than to a literal.
        /// </summary>
        private long _InstructionScanInterval = 500; // 单位：毫秒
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

        /// <summary>
        /// Follows the same fallback rule as the scan interval. A missing spinAssetIntervalDBFKey
        /// keeps the current value, which is 1000 on the first load.
        /// </summary>
        private long _AssetOutputInterval = 1000;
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
        /// Stored as "1" or "0" under checkOrderOutputDBFKey. An absent key or any other stored
        /// text loads as false.
        /// </summary>
        private bool _AllOrdersNeedOutput = false;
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

        private bool _OutputExistOrders = false;
        /// <summary>
        /// Saved as "1" or "0" under checkOutputExistOrdersDBFKey, and false when absent.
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

        //Trade

        private string _TradeOutputFile = string.Empty;
        /// <summary>
        /// Trade output path, loaded from tbTradeUpdateDBFFileKey with _DefaultTradeFile as the
        /// fallback.
        /// </summary>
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
        /// Saved as "1" or "0" under checkOutputExistTradesDBFKey. Only the exact text "1" loads as
        /// true.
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

        //creditcompact

        private long _CreditCompactInterval = 30000; // 单位：毫秒
        /// <summary>
        /// Unlike the first two intervals, a missing key here loads the literal 30000. Any value
        /// set before loading is therefore overwritten.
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
        //creditEnsloSecuQty

        private long _CreditEnsloSecuQtyInterval = 5000; // 单位：毫秒
        /// <summary>
        /// A missing key loads the literal 5000, which matches the field's initial value.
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
        //SecuImpawnAmt

        private long _SecuImpawnAmtInterval = 5000; // 单位：毫秒
        /// <summary>
        /// Same literal 5000 fallback as the interval above, read from secuImpawnAmtIntervalDBFKey.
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



        private string _CreditCompactFile = string.Empty;
        /// <summary>
        /// Path persisted under creditCompactDBFFileKey, with _DefaultCreditCompactFile as the
        /// fallback.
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
        /// Path persisted under creditEnsloSecuQtyDBFFileKey, with _DefaultCreditEnsloSecuQtyFile
        /// as the fallback.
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
        /// Path persisted under secuImpawnAmtDBFFileKey, with _DefaultSecuImpawnAmtFile as the
        /// fallback.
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


        /// <summary>
        /// Delegates straight to SaveParamConfig, so both entry points write the same keys and
        /// OutputFiles entries.
        /// </summary>
        public void SaveUIParam()
        {
            SaveParamConfig();
        }

        /// <summary>
        /// Default paths are relative paths in one folder. Each ends in .dbf, so validation passes
        /// on a fresh configuration.
        /// </summary>
        private readonly string _DefaultOrderExtInfoOutputFile = "newscan_order\\order_updates_ExtInfo.dbf";
        private readonly string _DefaultAssetFile = "newscan_order\\asset.dbf";
        private readonly string _DefaultOrderFile = "newscan_order\\order_updates.dbf";
        private readonly string _DefaultInstructionFile = "newscan_order\\instructions.dbf";
        private readonly string _DefaultTradeFile = "newscan_order\\trade.dbf";
//creditcompact
private readonly string _DefaultCreditCompactFile = "newscan_order\\creditcompact.dbf";
        private readonly string _DefaultCreditEnsloSecuQtyFile = "newscan_order\\creditenslosecuqty.dbf";
        private readonly string _DefaultSecuImpawnAmtFile = "newscan_order\\secuimpawnamt.dbf";

        /// <summary>
        /// Configuration keys shared by LoadUIParam and SaveParamConfig. Renaming one makes values
        /// saved under the old name load as defaults.
        /// </summary>
        private static readonly string tbInstDBFFileKey = "dbfPlusInstFile";
        private static readonly string tbAssetDBFFileKey = "dbfPlusAssetFile";
        private static readonly string tbOrderUpdateDBFFileKey = "dbfPlusOrderUpdateFile";
        private static readonly string spinScanIntervalDBFKey = "dbfPlusSpinScanInterval";
        private static readonly string spinAssetIntervalDBFKey = "dbfPlusSpinAssetInterval";
        private static readonly string checkOrderOutputDBFKey = "dbfPlusCheckOrderOutput";
        private static readonly string checkOutputExistOrdersDBFKey = "dbfPlusCheckExistOrder";

        private static readonly string tbTradeUpdateDBFFileKey = "dbfPlusTradeUpdateFile";
        private static readonly string checkOutputExistTradesDBFKey = "dbfPlusCheckExistTrade";
        //creditcompact
        private static readonly string creditCompactIntervalDBFKey = "dbfPlusSpinCreditCompactInterval";
        private static readonly string creditEnsloSecuQtyIntervalDBFKey ="dbfPlusSpinCreditEnsloSecuQtyInterval";
        private static readonly string secuImpawnAmtIntervalDBFKey = "dbfPlusSpinSecuImpawnAmtInterval";

               private static readonly string creditCompactDBFFileKey = "dbfPlusCreditCompactFileDBF";
        private static readonly string creditEnsloSecuQtyDBFFileKey = "dbfPlusCreditEnsloSecuQtyFileDBF";
        private static readonly string secuImpawnAmtDBFFileKey = "dbfPlusSecuImpawnAmtFileDBF";
        /// <summary>
        /// load cfg from file
        /// </summary>
        public void LoadUIParam(bool loadUpdatesExtInfo = true)
        {
            // Read once. Every property below takes its configured string or its fallback from
            // this dictionary.
            Dictionary<string, string> config = WHelper.GetConfigCollection();

            // 初始化传送扫描信息文件
            OutputFiles.Singleton.DBFPlusOrderUpdatesExtInfo.Load();
            // The two OutputFiles entries are loaded before any property is set, and
            // SaveParamConfig saves them again.
            OutputFiles.Singleton.DBFPlusCancelRejectInfo.Load();

            // A key that is present always wins, even if it holds an empty string, which then
            // fails .dbf validation.
            AssetOutputFile = config.ContainsKey(tbAssetDBFFileKey) ? config[tbAssetDBFFileKey] : _DefaultAssetFile;
            InstructionInputFile = config.ContainsKey(tbInstDBFFileKey) ? config[tbInstDBFFileKey] : _DefaultInstructionFile;
            OrderOutputFile = config.ContainsKey(tbOrderUpdateDBFFileKey) ? config[tbOrderUpdateDBFFileKey] : _DefaultOrderFile;

            // long.Parse throws on non-numeric or out-of-range text. A malformed saved interval
            // therefore aborts the rest of the load and leaves the later properties at their
            // previous values.
            InstructionScanInterval = long.Parse(config.ContainsKey(spinScanIntervalDBFKey) ? config[spinScanIntervalDBFKey] : _InstructionScanInterval.ToString());
            AssetOutputInterval = long.Parse(config.ContainsKey(spinAssetIntervalDBFKey) ? config[spinAssetIntervalDBFKey] : _AssetOutputInterval.ToString());
            // Flags compare the raw text with "1". For example, "true" or " 1" loads as false.
            AllOrdersNeedOutput = (config.ContainsKey(checkOrderOutputDBFKey) ? config[checkOrderOutputDBFKey] : "0") == "1";
            OutputExistOrders = (config.ContainsKey(checkOutputExistOrdersDBFKey) ? config[checkOutputExistOrdersDBFKey] : "0") == "1";


            TradeOutputFile = config.ContainsKey(tbTradeUpdateDBFFileKey) ? config[tbTradeUpdateDBFFileKey] : _DefaultTradeFile;
            OutputExistTrades = (config.ContainsKey(checkOutputExistTradesDBFKey) ? config[checkOutputExistTradesDBFKey] : "0") == "1";

            CreditCompactFile = config.ContainsKey(creditCompactDBFFileKey) ? config[creditCompactDBFFileKey] : _DefaultCreditCompactFile;
            CreditEnsloSecuQtyFile = config.ContainsKey(creditEnsloSecuQtyDBFFileKey) ? config[creditEnsloSecuQtyDBFFileKey] : _DefaultCreditEnsloSecuQtyFile;
            SecuImpawnAmtFile = config.ContainsKey(secuImpawnAmtDBFFileKey) ? config[secuImpawnAmtDBFFileKey] : _DefaultSecuImpawnAmtFile;

            // These three intervals fall back to fixed literals rather than to current field
            // values.
            CreditCompactInterval = long.Parse(config.ContainsKey(creditCompactIntervalDBFKey) ? config[creditCompactIntervalDBFKey] : "30000");
            CreditEnsloSecuQtyInterval = long.Parse(config.ContainsKey(creditEnsloSecuQtyIntervalDBFKey) ? config[creditEnsloSecuQtyIntervalDBFKey] : "5000");
            SecuImpawnAmtInterval = long.Parse(config.ContainsKey(secuImpawnAmtIntervalDBFKey) ? config[secuImpawnAmtIntervalDBFKey] : "5000");
        }

        public void SaveParamConfig()
        {
            // Starts from the three main paths, then adds the other twelve keys through the
            // indexer. The result is exactly the fifteen keys that LoadUIParam reads.
            Dictionary<string, string> toBeModifiedConfig = new Dictionary<string, string>{{ tbAssetDBFFileKey, AssetOutputFile },
                { tbInstDBFFileKey, InstructionInputFile },
                { tbOrderUpdateDBFFileKey, OrderOutputFile }};

            toBeModifiedConfig[spinScanIntervalDBFKey] = InstructionScanInterval.ToString();
            toBeModifiedConfig[spinAssetIntervalDBFKey] = AssetOutputInterval.ToString();
            toBeModifiedConfig[checkOrderOutputDBFKey] = AllOrdersNeedOutput ? "1" : "0";
            toBeModifiedConfig[checkOutputExistOrdersDBFKey] = OutputExistOrders ? "1" : "0";

            toBeModifiedConfig[tbTradeUpdateDBFFileKey] = TradeOutputFile;
            toBeModifiedConfig[checkOutputExistTradesDBFKey] = OutputExistTrades ? "1" : "0";

            toBeModifiedConfig[creditCompactDBFFileKey] = CreditCompactFile;
            toBeModifiedConfig[creditEnsloSecuQtyDBFFileKey] = CreditEnsloSecuQtyFile;
            toBeModifiedConfig[secuImpawnAmtDBFFileKey] = SecuImpawnAmtFile;

            toBeModifiedConfig[creditCompactIntervalDBFKey] = CreditCompactInterval.ToString();
            toBeModifiedConfig[creditEnsloSecuQtyIntervalDBFKey] = CreditEnsloSecuQtyInterval.ToString();
            toBeModifiedConfig[secuImpawnAmtIntervalDBFKey] = SecuImpawnAmtInterval.ToString();
            // The OutputFiles entries are saved before the configuration is modified. If one of
            // those saves throws, none of the key values are written.
            OutputFiles.Singleton.DBFPlusOrderUpdatesExtInfo.Save();
            OutputFiles.Singleton.DBFPlusCancelRejectInfo.Save();
            WHelper.ModifyConfiguration(toBeModifiedConfig);
        }
        /// <summary>
        /// No object-level error is reported; validation is per property only.
        /// </summary>
        string IDataErrorInfo.Error { get { return null; } }
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                // Asks WPF to re-evaluate command CanExecute every time a property is validated,
                // so command state can follow the validation results.
                CommandManager.InvalidateRequerySuggested();
                return GetValidationError(columnName);
            }
        }

        /// <summary>
        /// The extension check ignores case. "a.DBF" passes, while "a.dbf.bak" and an empty path
        /// fail, because Path.GetExtension returns ".bak" and an empty string for them.
        /// </summary>
        private bool IsDbfFileName(string fileName)
        {
            string extension = ".dbf";
            return string.Compare(Path.GetExtension(fileName), extension, true) == 0;
        }

        /// <summary>
        /// Returns a localized message for the seven path properties when their extension is not
        /// .dbf. It returns null, meaning valid, for any other property name, including the
        /// intervals and flags.
        /// </summary>
        protected virtual string GetValidationError(string columnName)
        {
            if (columnName == "InstructionInputFile")
            {
                if (!IsDbfFileName(InstructionInputFile))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile");
                }
                return null;
            }

            if (columnName == "OrderOutputFile")
            {
                if (!IsDbfFileName(OrderOutputFile))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile");
                }
                return null;
            }

            if (columnName == "AssetOutputFile")
            {
                if (!IsDbfFileName(AssetOutputFile))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile");
                }
                return null;
            }

            if (columnName == "TradeOutputFile")
            {
                if (!IsDbfFileName(TradeOutputFile))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile");
                }
                return null;
            }

            // The three credit-related paths follow the same rule as the order and trade output
            // paths.
            if (columnName == "CreditCompactFile")
            {
                if (!IsDbfFileName(CreditCompactFile))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile");
                }
                return null;
            }

            if (columnName == "CreditEnsloSecuQtyFile")
            {
                if (!IsDbfFileName(CreditEnsloSecuQtyFile))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile");
                }
                return null;
            }
            if (columnName == "SecuImpawnAmtFile")
            {
                if (!IsDbfFileName(SecuImpawnAmtFile))
                {
                    return ResourcesHelper.GetResource("Res_PleaseSpecifyTheDBFFile");
                }
                return null;
            }



            // Reached for any property name not matched above, so those properties never show a
            // validation error.
            return null; // valid
        }
    }
}
