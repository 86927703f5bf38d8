/*
 * Runs the margin-credit DBF export as one shared, lazily created instance. A concurrent
 * dictionary of per-type flags (_dic) records which export types are running, and every bound
 * property (button text, tooltip, CanModify) is derived from those flags. SetParamCommand opens
 * the parameter dialog, whose confirm calls Start(Base). Start reloads parameters, validates and
 * copies the template DBF files, then creates the two time writers, but only when no type is
 * already running. Stop clears a flag on a worker thread and disposes the writers once no flag
 * remains; Raise pushes the derived properties to the view after each change.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using MessageBoxUtils;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.AutoScan;
using WCATSWPF.ViewModel.Trade.ClientTrade.DBFClientTrade;
using LocalizationHelper = System.LocalizationHelper;
using ResourcesHelper = System.ResourcesHelper;
using System.Windows;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    using static WCATSWPF.Common.Helpers;

    public class CreditPositionDBFService : BindableBase
    {
        /// <summary>
        /// Double-checked locking: the second null test inside the lock keeps two threads that both
        /// saw null from each constructing an instance.
        /// </summary>
        public static CreditPositionDBFService Singleton
        {
            get
            {
                if (_singleton == null)
                {
                    lock (SyncObject)
                    {
                        if (_singleton == null)
                        {
                            _singleton = new CreditPositionDBFService();
                        }
                    }
                }

                return _singleton;
            }
        }
        /// <summary>
        /// BaseButtonContent returns one of these three keys, and SetParamCommand compares against
        /// them by string equality, so they must stay distinct.
        /// </summary>
        public static string Idel { get; } = "Res_ExportDBF";
        public static string StopDBF { get; } = "Res_StopOutputDBF";
        public static string ViewArgs{ get; } = "Res_ViewParameters";
        private static CreditPositionDBFService _singleton;
        /// <summary>
        /// Checks in priority order: Base running gives StopDBF; otherwise any running type gives
        /// ViewArgs; otherwise Idel. Example: Base false and CSV true gives ViewArgs.
        /// </summary>
        public string BaseButtonContent
        {
            get
            {
                if (DBFItems.Any(p => p.Key == CreditDBFType.Base && p.Value))
                    return StopDBF;
                if (DBFItems.Count(p => p.Value) > 0)
                    return ViewArgs;
                return Idel;
            }
        }

        /// <summary>
        /// Enumerates the live ConcurrentDictionary without a snapshot, so counts taken outside
        /// lock (_dic) can see concurrent changes.
        /// </summary>
        private IEnumerable<KeyValuePair<CreditDBFType, bool>> DBFItems => _dic;
        private void RaiseBaseButtonContentChanged()
        {
            OnPropertyChanged(nameof(BaseButtonContent));
        }
        private bool _IsSetParamCommand = true;

        private bool IsSetParamCommand
        {
            get
            {
                return _IsSetParamCommand;

            }
            // Posting InvalidateRequerySuggested through the application dispatcher lets WPF
            // re-evaluate CanExecute even when the setter runs off the UI thread, as it can after
            // Stop's await.
            set
            {
                this._IsSetParamCommand = value;
                (Application.Current).Dispatcher.BeginInvoke(new Action(CommandManager.InvalidateRequerySuggested));
            }
        }
        private ICommand _SetParamCommand;
        public ICommand SetParamCommand
        {
            get
            {
                if (this._SetParamCommand == null)
                {
                    this._SetParamCommand = new RelayCommand((param) =>
                    {
                        // Base is running, so the button acts as a stop. Stop is not awaited, and
                        // the command stays disabled through IsSetParamCommand until Stop's
                        // finally runs.
                        if (BaseButtonContent == StopDBF)
                        {
                            Stop(CreditDBFType.Base);
                            return;
                        }
                        var vm = new DBFScanParamSettingViewModel();
                        vm.ConfirmText = "Res_Running";
                        // Another type is already exporting with the shared Param, so the dialog
                        // opens read-only.
                        if (BaseButtonContent == ViewArgs)
                        {
                            vm.IsManipulationEnable = false;
                        }
                        // Hides dialog rows 0 to 7 and row 11, leaving the others visible.
                        for (int i = 0; i < 8; i++)
                        {
                            vm.ShowRows[i] = false;
                        }
                        vm.ShowRows[11] = false;
                        var window = new DefaultWindow
                        {
                            Title = vm.IsManipulationEnable
                                ? "Res_ParametersSetting"
                                : "Res_ViewParameters",
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = LocalizationHelper.Singleton.IsZh ? 800 : 975,
                            Height = 400,
                            Content = vm
                        };
                        vm.RequestClose += (a, b) => { window.Close(); };

                        window.Closing += (sender, args) =>
                        {

                        };
                        // Exceptions from validation or copying in Start, such as a non-.dbf
                        // target or a missing template, are reported in a message box instead of
                        // escaping the event.
                        vm.ConfirmEvent += (o, e) =>
                        {
                            try
                            {
                                Start(CreditDBFType.Base);
                            }
                            catch (Exception ex)
                            {
                                WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                            }
                        };
                        window.ShowDialog();

                    }, obj => this.IsCreditInfoEnable && this.IsSetParamCommand);
                }
                return this._SetParamCommand;
            }
        }
        /// <summary>
        /// Both writers are shared by all export types. Only the first Start creates them, and only
        /// the Stop that clears the last flag disposes them.
        /// </summary>
        private CreditCompactTimeDBFWriter CreditCompactWriter { get; set; }
        private CreditEnsloSecuQtyTimeDBFWriter CreditEnsloSecuQtyWriter { get; set; }

        #region 融资融券

        private static readonly object SyncObject = new object();
        private readonly ConcurrentDictionary<CreditDBFType, bool> _dic = new ConcurrentDictionary<CreditDBFType, bool>();
        public void Start(CreditDBFType creditDbfType)
        {
            // With an export already running, the caller only adds its flag and shares the
            // writers; files and parameters in use stay untouched.
            lock (_dic)
            {
                // This fast path skips reloading parameters and copying files, which would
                // otherwise overwrite the DBF files the writers are using.
                if (DBFItems.Count(p => p.Value) > 0)
                {
                    _dic[creditDbfType] = true;
                    Raise();
                    return;
                }
            }
            // Parameters are reloaded on every start with no export running, so edits made in the
            // dialog take effect; the CSV type then overrides paths and intervals.
            Param.LoadUIParam(false);
            if (creditDbfType == CreditDBFType.CSV)
            {
                UseCsvCreditUIParam();
            }
            // A failure here throws before any flag is set or writer created, and before the try,
            // so no notifications are raised.
            CopyDbf();
            try
            {
                // Parameter loading and copying run outside the lock, so another Start may have
                // started the writers meanwhile; this start then only adds its flag.
                lock (_dic)
                {
                    if (DBFItems.Count(p => p.Value) > 0)
                    {
                        _dic[creditDbfType] = true;
                        return;
                    }
                    _dic[creditDbfType] = true;
                    #region -------------融资融券开始时间戳写入线程-------------

                    CreditCompactWriter = new CreditCompactTimeDBFWriter();
                    CreditCompactWriter.StartTimeWrite(Param.CreditCompactFile, Param.CreditCompactInterval);
                    CreditEnsloSecuQtyWriter = new CreditEnsloSecuQtyTimeDBFWriter(true);
                    CreditEnsloSecuQtyWriter.StartTimeWrite(Param.CreditEnsloSecuQtyFile, Param.CreditEnsloSecuQtyInterval);
                    #endregion -------------融资融券开始时间戳写入线程-------------
                }
            }
            finally
            {
                // Runs on both the join path and the start path, so the button, tooltip and
                // CanModify always reflect the new flag.
                Raise();
            }
        }
        private void CopyDbf()
        {
            // Path.GetExtension includes the leading dot and the comparison ignores case, so
            // "a.DBF" passes and "a.csv" throws.
            if (string.Compare(Path.GetExtension(Param.CreditCompactFile), dbfExtension, StringComparison.OrdinalIgnoreCase) != 0)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_FileOfMarginTradeAndShortSellTradeMustBeDBFFile"));
            }
            if (string.Compare(Path.GetExtension(Param.CreditEnsloSecuQtyFile), dbfExtension, StringComparison.OrdinalIgnoreCase) != 0)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_TheFileOfAvailableQuantityCanBeUsedForStockBorrowingMustBeDBF"));
            }
            // The template sources under PathService must exist; their path is appended to the
            // message for the user.
            if (!File.Exists(PathService.CreditCompactDBFFileName))
            {
                throw new Exception(ResourcesHelper.GetResource("Res_PathDoesNotExist", System.WordsType.Space | System.WordsType.Colon)+ PathService.CreditCompactDBFFileName);
            }
            if (!File.Exists(PathService.CreditEnsloSecuQtyFileName))
            {
                throw new Exception(ResourcesHelper.GetResource("Res_PathDoesNotExist", System.WordsType.Space | System.WordsType.Colon) + PathService.CreditEnsloSecuQtyFileName);
            }
            WHelper.EnsureDirectoryThrowException(Param.CreditCompactFile);
            // Overwrite is true, so every fresh start resets the target file to the template
            // contents.
            File.Copy(PathService.CreditCompactDBFFileName, Param.CreditCompactFile, true);
            WHelper.EnsureDirectoryThrowException(Param.CreditEnsloSecuQtyFile);
            File.Copy(PathService.CreditEnsloSecuQtyFileName, Param.CreditEnsloSecuQtyFile, true);
        }
        /// <summary>
        /// Overrides Param's file paths and intervals for the CSV type. The config collection wins
        /// when it merely contains the UseLocal key, whatever its value; otherwise the registry is
        /// read.
        /// </summary>
        public void UseCsvCreditUIParam()
        {
            var cfg = WHelper.GetConfigCollection();
            if (cfg != null && cfg.ContainsKey(_UseLocalCSVSettingKey))
            {
                // Keys missing from the config fall back to the default paths and to intervals of
                // 30000 and 5000.
                Param.CreditCompactFile = cfg.ContainsKey(creditCompactCSVFileKey) ? cfg[creditCompactCSVFileKey] : _DefaultCreditCompactFile;
                Param.CreditEnsloSecuQtyFile = cfg.ContainsKey(creditEnsloSecuQtyCSVFileKey) ? cfg[creditEnsloSecuQtyCSVFileKey] : _DefaultCreditEnsloSecuQtyFile;
                Param.CreditCompactInterval = cfg.ContainsKey(creditCompactIntervalCSVKey) ? cfg[creditCompactIntervalCSVKey].ToLong(-1) : 30000;
                Param.CreditEnsloSecuQtyInterval = cfg.ContainsKey(creditEnsloSecuQtyIntervalCSVKey) ? cfg[creditEnsloSecuQtyIntervalCSVKey].ToLong(-1) : 5000;
            }
            else
            {
                using (var rKey = Registry.CurrentUser.OpenSubKey(csvRegKey))
                {
                    if (rKey != null)
                    {
                        try
                        {
                            // Absent registry values take the defaults passed to GetValue. If a
                            // FormatException is thrown, assignments made before it stay and later
                            // ones are skipped.
                            Param.CreditCompactFile = rKey.GetValue(creditCompactFileKey, _DefaultCsvCreditCompactFile).ToString();
                            Param.CreditEnsloSecuQtyFile = rKey.GetValue(creditEnsloSecuQtyFileKey, _DefaultCsvCreditEnsloSecuQtyFile).ToString();
                            Param.CreditCompactInterval = rKey.GetValue(creditCompactIntervalKey, "30000").ToString().ToLong(-1);
                            Param.CreditEnsloSecuQtyInterval = rKey.GetValue(creditEnsloSecuQtyIntervalKey, "5000").ToString().ToLong(-1);
                        }
                        catch (FormatException)
                        {
                        }
                    }

                    else
                    {
                        // With no registry key, only the paths are reset; the intervals keep the
                        // values LoadUIParam read.
                        Param.CreditCompactFile = _DefaultCsvCreditCompactFile;
                        Param.CreditEnsloSecuQtyFile = _DefaultCsvCreditEnsloSecuQtyFile;
                    }
                }
            }
        }
        /// <summary>
        /// Registry value names used when the local config lacks the UseLocal key.
        /// </summary>
        private static readonly string creditCompactIntervalKey = "spinCreditCompactInterval";
        private static readonly string creditEnsloSecuQtyIntervalKey = "spinCreditEnsloSecuQtyInterval";
        private static readonly string creditCompactFileKey = "tbCreditCompactFile";
        private static readonly string creditEnsloSecuQtyFileKey = "tbCreditEnsloSecuQtyFile";
        /// <summary>
        /// Config keys used when the local config contains the UseLocal key.
        /// </summary>
        private static readonly string creditCompactCSVFileKey = "tbCreditCompactCSVFile";
        private static readonly string creditEnsloSecuQtyCSVFileKey = "tbCreditEnsloSecuQtyCSVFile";
        private static readonly string creditCompactIntervalCSVKey = "spinCSVCreditCompactIntervalCSV";
        private static readonly string creditEnsloSecuQtyIntervalCSVKey = "spinCreditEnsloSecuQtyIntervalCSV";
        /// <summary>
        /// Compared with Path.GetExtension output, so it must keep the leading dot.
        /// </summary>
        private string dbfExtension = ".dbf";
        #endregion
        private ScanParam _Param = new ScanParam();
        /// <summary>
        /// Registry-path defaults; the config path uses the _Default* pair below, which currently
        /// holds the same values.
        /// </summary>
        private readonly string _DefaultCsvCreditCompactFile = @"CSVClientTrade\creditcompact.dbf";
        private readonly string _DefaultCsvCreditEnsloSecuQtyFile = @"CSVClientTrade\creditenslosecuqty.dbf";

        private readonly string _DefaultCreditCompactFile = @"CSVClientTrade\creditcompact.dbf";
        private readonly string _DefaultCreditEnsloSecuQtyFile = @"CSVClientTrade\creditenslosecuqty.dbf";

        /// <summary>
        /// Private so that instances come only from Singleton.
        /// </summary>
        private CreditPositionDBFService() { }
        /// <summary>
        /// Shared by all export types and read by Start; the setter raises a change only when a
        /// different instance is assigned.
        /// </summary>
        public ScanParam Param
        {
            get { return _Param; }
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged(nameof(Param));
                }
            }
        }
        /// <summary>
        /// Evaluated on every read, so the command's CanExecute picks up privilege changes on the
        /// next requery.
        /// </summary>
        public bool IsCreditInfoEnable => WCATSWPF.Const.FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_CREDITINFOOUTPUT);
        private const string csvRegKey = @"Software\WCATSWPF\CSVClientTrade";
        private const string _UseLocalCSVSettingKey = "UseLocalCSVClientTradePath";

        /// <summary>
        /// Clears the type's flag under the same lock Start uses. Example: with Base and CSV
        /// running, Stop(Base) leaves CSV true, the writers keep running and the button shows
        /// ViewArgs. Exceptions are swallowed, and the finally always re-enables the command.
        /// </summary>
        public async Task Stop(CreditDBFType obj)
        {
            try
            {
                this.IsSetParamCommand = false;
                await Task.Run(() =>
                {
                    lock (_dic)
                    {
                        _dic[obj] = false;
                        // Both tests count the same flags, so the writers stop exactly when no
                        // type remains active.
                        if (_dic.Values.Count(p => p) == 0 && IsDbfEmpty)
                        {
                            if (this.CreditCompactWriter != null)
                            {
                                this.CreditCompactWriter.Stop();
                                // Nulling the references lets a later Start build fresh writers.
                                this.CreditCompactWriter = null;
                            }
                            if (this.CreditEnsloSecuQtyWriter != null)
                            {
                                this.CreditEnsloSecuQtyWriter.Stop();
                                this.CreditEnsloSecuQtyWriter = null;
                            }
                        }
                        Raise();
                    }
                });
            }
            catch (Exception)
            {

            }
            finally
            {
                this.IsSetParamCommand = true;
            }
        }
        private bool IsDbfEmpty => DBFItems.Count(p => p.Value) == 0;
        private void Raise()
        {
            this.RaiseToolTipChanged();
            RaiseCanModifyChanged();
            this.RaiseBaseButtonContentChanged();
        }
        /// <summary>
        /// Lists each running type by the resource named in its enum description attribute, joined
        /// by commas and followed by the "unable to modify" text; null when nothing runs, so no
        /// tooltip shows.
        /// </summary>
        public string ToolTip
        {
            get
            {
                if (!IsDbfEmpty)
                {
                    return string.Join(",", _dic.Where(p => p.Value).Select(p => ResourcesHelper.GetResource(p.Key.GetCustomAttributeDescription()))) + " " + ResourcesHelper.GetResource("Res_WritingUnableToModify");
                }
                return null;
            }
        }
        private void RaiseToolTipChanged()
        {
            OnPropertyChanged(nameof(ToolTip));
        }
        /// <summary>
        /// True only when no flag is set, the same condition as IsDbfEmpty, so parameter editing is
        /// locked while any export writes.
        /// </summary>
        public bool CanModify => _dic.Values.Count(p => p) == 0;
        private void RaiseCanModifyChanged()
        {
            OnPropertyChanged(nameof(CanModify));
        }
    }
}
