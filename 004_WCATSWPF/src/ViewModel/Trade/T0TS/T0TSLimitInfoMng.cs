/*
 * Keeps per-account, per-symbol position limits and per-account amount limits loaded from CSV
 * files the user picks, plus fee rates handed to a T0TSFeeInfoMng, behind one shared instance. The
 * static commands call GetInstance and then an Init method, which shows an open-file dialog and
 * parses and validates the whole file before writing into the dictionaries. On success it raises
 * PositionInitedEvent or AccountInitedEvent. Validation errors are gathered into one exception,
 * whose message is shown in a message box. Lookups use the same key builders as storage, so
 * callers get null or 0 when nothing was loaded for a key.
 */
using CATSBizManager_CSharp;
using CATSUpdateDll;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    class T0TSLimitInfoMng : BindableBase
    {
        #region 单件模式

        /// <summary>
        /// Lock object guarding both creation and disposal of the shared instance.
        /// </summary>
        static object _mutext = new object();
        private static T0TSLimitInfoMng _instance = null;
        /// <summary>
        /// Creates the instance on the first call; after DisposeInstance the next call builds a
        /// fresh one with empty dictionaries and cleared flags.
        /// </summary>
        public static T0TSLimitInfoMng GetInstance()
        {
            lock(_mutext)
            {
                if (_instance == null)
                {
                    _instance = new T0TSLimitInfoMng();
                }
                return _instance;
            }

        }
        private T0TSLimitInfoMng()
        {

        }
        /// <summary>
        /// Disposes the current instance, which also disposes its FeeInfoMng, and clears the field
        /// so that later GetInstance calls start over.
        /// </summary>
        public static void DisposeInstance()
        {
            lock(_mutext)
            {
                if(_instance != null)
                {
                    _instance.Dispose();
                    _instance = null;
                }
            }

        }

        private bool disposed = false;
        /// <summary>
        /// The disposed flag makes repeated calls do nothing; FeeInfoMng is disposed only on the
        /// managed path, when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                FeeInfoMng.Dispose();
            }

            disposed = true;
            // Call base class implementation.
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Set to the position file's name without extension after each successful position load;
        /// empty until then.
        /// </summary>
        public string TraderID { get; private set; } = string.Empty;

        /// <summary>
        /// Keyed by PositionKey. Loads add or overwrite entries and never remove any, so rows from
        /// earlier files stay unless a later file has the same key.
        /// </summary>
        private Dictionary<string, T0TSLimitInfo> PositionLimitInfoDic { get; set; } = new Dictionary<string, T0TSLimitInfo>();

        /// <summary>
        /// Keyed by AccountKey and filled from the account file's third column; like the position
        /// map, it is only added to or overwritten.
        /// </summary>
        private Dictionary<string, double> LimitAmountDic { get; set; } = new Dictionary<string, double>();

        public T0TSFeeInfoMng FeeInfoMng { get; private set; } = new T0TSFeeInfoMng();

        #region init

        private static ICommand _LoadLimitInfoFromFileCommand = null;
        public static ICommand LoadLimitInfoFromFileCommand
        {
            get
            {
                if (_LoadLimitInfoFromFileCommand == null)
                {
                    // Created once and shared. The lambda resolves GetInstance each time it runs,
                    // so after DisposeInstance it acts on the new instance.
                    _LoadLimitInfoFromFileCommand = new RelayCommand(param =>
                    {
                        GetInstance().InitPositionLimitInfo();
                    });
                }
                return _LoadLimitInfoFromFileCommand;
            }
        }

        private static ICommand _LoadAccountInfoFromFileCommand = null;
        public static ICommand LoadAccountInfoFromFileCommand
        {
            get
            {
                if (_LoadAccountInfoFromFileCommand == null)
                {
                    // Same lazy pattern as the position command, but it loads the account file.
                    _LoadAccountInfoFromFileCommand = new RelayCommand(param =>
                    {
                        GetInstance().InitAccountInfo();
                    });
                }
                return _LoadAccountInfoFromFileCommand;
            }
        }

        /// <summary>
        /// Each flag reflects only the latest attempt: a cancelled dialog or a failed file sets it
        /// back to false, even though data from an earlier load stays.
        /// </summary>
        public bool HasPositionInited { get; private set; } = false;
        public bool HasAccountInited { get; private set; } = false;
        public event EventHandler PositionInitedEvent = null;

        public event EventHandler AccountInitedEvent = null;

        private void InitPositionLimitInfo()
        {
            HasPositionInited = InitPositionFromLocal();
            if (HasPositionInited)
            {
                // Raised only after the dictionary has been updated, so handlers can already read
                // the new limits.
                PositionInitedEvent?.Invoke(this, new EventArgs());
            }
        }

        private void InitAccountInfo()
        {
            HasAccountInited = InitAccountFromLocl();
            if(HasAccountInited)
            {
                AccountInitedEvent?.Invoke(this, new EventArgs());
            }
        }
        #endregion

        #region 获取信息

        public List<T0TSLimitInfo> GetLimitInfos()
        {
            // Returns a new list, so later loads don't change it, but the T0TSLimitInfo objects in
            // it are the stored ones.
            return PositionLimitInfoDic.Values.ToList();
        }

        private string PositionKey(string acctType, string acct, string symbol)
        {
            // Null parts become empty strings, so a lookup with null matches a row stored with a
            // blank field. For example, ("S", "A1", "X") gives "S_A1_X".
            return $"{(acctType ?? string.Empty)}_{(acct ?? string.Empty)}_{(symbol ?? string.Empty)}";
        }

        private string AccountKey(string acctType, string acct)
        {
            // Same joining rule as PositionKey, without the symbol: ("S", "A1") gives "S_A1".
            return $"{(acctType ?? string.Empty)}_{(acct ?? string.Empty)}";
        }

        #endregion

        #region 从文件导入

        private bool InitPositionFromLocal()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
            ofd.FilterIndex = 1;
            ofd.Multiselect = false;
            // Cancelling returns false without touching any stored data.
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // Parsing throws before anything is stored, so a rejected file leaves the
                    // dictionary as it was.
                    List<T0TSLimitInfo> infos = LoadPositionInfoFile(ofd.FileName);

                    foreach (T0TSLimitInfo info in infos)
                    {
                        PositionLimitInfoDic[PositionKey(info.AcctType, info.Acct, info.Symbol)] = info;
                    }
                    TraderID = Path.GetFileNameWithoutExtension(ofd.FileName);
                    return true;
                }
                catch (Exception ex)
                {
                    // Shows the collected validation message or any read error, then falls through
                    // to return false.
                    WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                }
            }
            return false;
        }

        private bool InitAccountFromLocl()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
            ofd.FilterIndex = 1;
            ofd.Multiselect = false;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    List<AccountInfo> infos = LoadAccountInfoFile(ofd.FileName);

                    // Runs only after parsing succeeds, so a rejected file keeps the previous fee
                    // rates. A good file replaces all fee rates but only adds to or overwrites
                    // LimitAmountDic.
                    FeeInfoMng.ClearFeeRateInfo();
                    foreach (AccountInfo info in infos)
                    {
                        LimitAmountDic[AccountKey(info.AcctType, info.Acct)] = info.LimitAmount;

                        // Passes the whole row; its inherited T0TSFeeRateInfo part holds the five
                        // parsed rates.
                        FeeInfoMng.UpdateFeeRateInfo(info.AcctType, info.Acct, info);
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                }
            }
            return false;
        }

        #region 仓位文件
        private List<T0TSLimitInfo> LoadPositionInfoFile(string fileName)
        {
            // Reads comma-separated fields with double-quote quoting; the reader is disposed on
            // every exit, including the validation throws.
            using(var reader = new CSVReader(fileName, ',', '"', false))
            {
                List<T0TSLimitInfo> infos = new List<T0TSLimitInfo>();

                // Drops rows with no fields and rows made of one blank field. A row like ",," is
                // kept and then fails the column check. Row numbers in later messages count only
                // the rows kept here.
                List<string[]> values = reader.Lines().Where(x => (x.Length > 0 && (x.Length != 1 || !string.IsNullOrEmpty(x[0].Trim())))).ToList();

                List<string> errorRows = new List<string>();

                #region 检查数据量
                // Stops at the first row without exactly four columns, so a single message is
                // reported and no field values are checked.
                for (int i = 0; i < values.Count; ++i)
                {
                    if (values[i].Length != 4)
                    {
                        errorRows.Add($"{ResourcesHelper.GetResource("Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe", WordsType.Singular)}{4}{ResourcesHelper.GetResource("Res_ColumnData", WordsType.Plural | WordsType.LowerCase)}");
                        break;
                    }
                }

                if (errorRows.Count > 0)
                {
                    // The doubled braces survive interpolation as {0}, which string.Format then
                    // fills with the error rows joined by line breaks.
                    throw new Exception(string.Format($"{ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.Singular | WordsType.Capitalize)}\r\n{{0}}", string.Join("\r\n", errorRows)));
                }
                #endregion

                #region 检查数据有效性
                errorRows = new List<string>();

                // Holds the trimmed type_account_symbol keys already accepted, to catch repeats
                // within this file.
                HashSet<string> dataCheckSet = new HashSet<string>();
                foreach (string[] data in values)
                {
                    string acctType = data[0].Trim();
                    string acct = data[1].Trim();
                    string symbol = data[2].Trim();
                    string posLimit = data[3].Trim();

                    // A non-integer limit is reported and the row skipped. Checking continues, so
                    // every bad row ends up in one message.
                    if (!posLimit.IsInt())
                    {
                        errorRows.Add($"{ResourcesHelper.GetResource("Res_TheFirst", WordsType.Singular)}{values.IndexOf(data) + 1}{ResourcesHelper.GetResource("Res_LineQuantityLimit", WordsType.Singular)}({posLimit}){ResourcesHelper.GetResource("Res_MustBeAnInteger", WordsType.Singular | WordsType.LowerCase)}");
                        continue;
                    }
                    var prevKey = $"{acctType}_{acct}_{symbol}";
                    // The first row with a key passes. Every later row with the same key is
                    // reported, which makes the whole file fail.
                    if (dataCheckSet.Contains(prevKey))
                    {
                        errorRows.Add($"{ResourcesHelper.GetResource("Res_TheFirst", WordsType.Singular)}{values.IndexOf(data) + 1}{ResourcesHelper.GetResource("Res_TheLineHasTheSameAccountNumberAsThePreviousLine", WordsType.Singular)}{acct}{ResourcesHelper.GetResource("Res_AndTheSubject", WordsType.Singular)}{symbol}");
                        continue;
                    }
                    else
                    {
                        dataCheckSet.Add(prevKey);
                        // The file name without extension is the first constructor argument, the
                        // same value InitPositionFromLocal stores as TraderID.
                        infos.Add(new T0TSLimitInfo(Path.GetFileNameWithoutExtension(fileName), acctType, acct, symbol, posLimit.ToInt()));
                    }

                }

                if (errorRows.Count > 0)
                {
                    throw new Exception(string.Format($"{ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.Singular | WordsType.Capitalize)}\r\n{{0}}", string.Join("\r\n", errorRows)));
                }
                #endregion
                return infos;
            }

        }

        #endregion

        #region 账户文件
        private List<AccountInfo> LoadAccountInfoFile(string fileName)
        {
            using (var reader = new CSVReader(fileName, ',', '"', false))
            {
                List<AccountInfo> infos = new List<AccountInfo>();

                List<string[]> values = reader.Lines().Where(x => (x.Length > 0 && (x.Length != 1 || !string.IsNullOrEmpty(x[0].Trim())))).ToList();

                List<string> errorRows = new List<string>();

                #region 检查数据量
                for (int i = 0; i < values.Count; ++i)
                {
                    // Same rule as the position file, but with eight columns: type, account,
                    // amount limit and five rates.
                    if (values[i].Length != 8)
                    {
                        errorRows.Add($"{ResourcesHelper.GetResource("Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe", WordsType.Singular)}{8}{ResourcesHelper.GetResource("Res_ColumnData", WordsType.Plural | WordsType.LowerCase)}");
                        break;
                    }
                }

                if (errorRows.Count > 0)
                {
                    throw new Exception(string.Format($"{ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.Singular | WordsType.Capitalize)}\r\n{{0}}", string.Join("\r\n", errorRows)));
                }
                #endregion

                #region 检查数据有效性
                errorRows = new List<string>();

                HashSet<string> acctTypeAcctSymbolSet = new HashSet<string>();

                #region 检查数据可转换性
                foreach (string[] data in values)
                {
                    string acctType = data[0].Trim();
                    string acct = data[1].Trim();
                    string limitAmount = data[2].Trim();
                    string GHFRate_SH = data[3].Trim();
                    string GHFRate_SZ = data[4].Trim();
                    string BUYYHSRate = data[5].Trim();
                    string SELLYHSRate = data[6].Trim();
                    string YJRate = data[7].Trim();

                    // The else-if chain reports only the first non-numeric field of a row. The
                    // duplicate check is reached only when all six numbers parse.
                    if (!limitAmount.IsDouble())
                    {
                        errorRows.Add($"{ResourcesHelper.GetResource("Res_TheFirst", WordsType.Singular)}{values.IndexOf(data) + 1}{ResourcesHelper.GetResource("Res_LineAmountLimit", WordsType.Singular)}({limitAmount}){ResourcesHelper.GetResource("Res_MustBeAFloatingPointNumber", WordsType.Singular | WordsType.LowerCase)}");
                    }
                    else if (!GHFRate_SH.IsDouble())
                    {
                        errorRows.Add($"{ResourcesHelper.GetResource("Res_TheFirst", WordsType.Singular)}{values.IndexOf(data) + 1}{ResourcesHelper.GetResource("Res_BankShanghaiTransferRate", WordsType.Singular)}({GHFRate_SH}){ResourcesHelper.GetResource("Res_MustBeAFloatingPointNumber", WordsType.Singular | WordsType.LowerCase)}");
                    }
                    else if (!GHFRate_SZ.IsDouble())
                    {
                        errorRows.Add($"{ResourcesHelper.GetResource("Res_TheFirst", WordsType.Singular)}{values.IndexOf(data) + 1}{ResourcesHelper.GetResource("Res_BankShenzhenTransferRate", WordsType.Singular)}({GHFRate_SZ}){ResourcesHelper.GetResource("Res_MustBeAFloatingPointNumber", WordsType.Singular | WordsType.LowerCase)}");
                    }
                    else if (!BUYYHSRate.IsDouble())
                    {
                        errorRows.Add($"{ResourcesHelper.GetResource("Res_TheFirst", WordsType.Singular)}{values.IndexOf(data) + 1}{ResourcesHelper.GetResource("Res_LinePurchaseStampDutyRate", WordsType.Singular)}({BUYYHSRate}){ResourcesHelper.GetResource("Res_MustBeAFloatingPointNumber", WordsType.Singular | WordsType.LowerCase)}");
                    }
                    else if (!SELLYHSRate.IsDouble())
                    {
                        errorRows.Add($"{ResourcesHelper.GetResource("Res_TheFirst", WordsType.Singular)}{values.IndexOf(data) + 1}{ResourcesHelper.GetResource("Res_LineStampDutySold", WordsType.Singular)}({SELLYHSRate}){ResourcesHelper.GetResource("Res_MustBeAFloatingPointNumber", WordsType.Singular | WordsType.LowerCase)}");
                    }
                    else if (!YJRate.IsDouble())
                    {
                        errorRows.Add($"{ResourcesHelper.GetResource("Res_TheFirst", WordsType.Singular)}{values.IndexOf(data) + 1}{ResourcesHelper.GetResource("Res_LineCommissionRate", WordsType.Singular)}({YJRate}){ResourcesHelper.GetResource("Res_MustBeAFloatingPointNumber", WordsType.Singular | WordsType.LowerCase)}");
                    }
                    else
                    {
                        // Duplicates are judged on type and account alone, unlike the position
                        // file, which also uses the symbol.
                        var prevKey = acctType + "_" + acct;
                        if (acctTypeAcctSymbolSet.Contains(prevKey))
                        {
                            errorRows.Add($"{ResourcesHelper.GetResource("Res_TheFirst", WordsType.Singular)}{values.IndexOf(data) + 1}{ResourcesHelper.GetResource("Res_TheLineHasTheSameAccountNumberAsThePreviousLine", WordsType.Singular)}{acct}");
                            continue;
                        }
                        else
                        {
                            acctTypeAcctSymbolSet.Add(prevKey);
                            infos.Add(new AccountInfo()
                            {
                                AcctType = acctType,
                                Acct = acct,
                                LimitAmount = limitAmount.ToDouble(),
                                GHFRate_SH = GHFRate_SH.ToDouble(),
                                GHFRate_SZ = GHFRate_SZ.ToDouble(),
                                BUYYHSRate = BUYYHSRate.ToDouble(),
                                SELLYHSRate = SELLYHSRate.ToDouble(),
                                YJRate = YJRate.ToDouble(),
                            });
                        }
                    }
                }
                #endregion

                if (errorRows.Count > 0)
                {
                    throw new Exception(string.Format($"{ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.Singular | WordsType.Capitalize)}\r\n{{0}}", string.Join("\r\n", errorRows)));
                }
                #endregion
                return infos;
            }

        }
        #endregion

        /// <summary>
        /// Row holder for the account file. The inherited rate fields go to the fee manager, and
        /// the added fields feed LimitAmountDic.
        /// </summary>
        private class AccountInfo : T0TSFeeRateInfo
        {
            public string AcctType { get; set; } = string.Empty;

            public string Acct { get; set; } = string.Empty;

            public double LimitAmount { get; set; } = 0;

        }


        #endregion

        public T0TSLimitInfo GetLimitInfo(string acctType, string acct, string symbol)
        {
            T0TSLimitInfo limitInfo = null;
            // Leaves limitInfo null when no loaded row has this key.
            PositionLimitInfoDic.TryGetValue(PositionKey(acctType, acct, symbol), out limitInfo);
            return limitInfo;
        }
        public double GetLimitAmount(string acctType, string acct)
        {
            double limitAmount = 0;
            // Leaves 0 when the account wasn't in a loaded file, which looks the same as an
            // explicit 0 limit.
            LimitAmountDic.TryGetValue(AccountKey(acctType, acct), out limitAmount);
            return limitAmount;
        }
    }
}
