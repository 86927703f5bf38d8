/*
 * Periodically mirrors the fund and position collections held by CATSAssetAdapter into DBF files
 * in a configured directory, one file per asset kind. RunAutoExportThread starts a background loop
 * that, on each pass, re-reads the export settings under _AutoExportRunMutext, calls DoExport and
 * then sleeps for the configured interval. When the setting turns off, the loop ends and CloseAll
 * releases every exporter. Each DoExport* method creates its exporter on first use by copying an
 * empty template into place, snapshots the matching view models under the adapter's lock, and
 * keeps a key-to-row map so a record seen before is overwritten in place instead of appended
 * again. The exporters and maps persist across passes, and only the worker task uses them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;

namespace WCATSWPF.Utils
{
    public class AssetExportMng
    {
        /// <summary>
        /// Guards _IsAutoExportRunning and the settings read in each loop pass, so a caller of
        /// RunAutoExportThread and the worker task see one consistent running flag.
        /// </summary>
        private object _AutoExportRunMutext = new object();

        /// <summary>
        /// True from the moment a worker task is started until a pass reads export as disabled.
        /// RunAutoExportThread returns early while it is true, so a second call while the loop runs
        /// does not start another loop.
        /// </summary>
        private bool _IsAutoExportRunning;

        /// <summary>
        /// Created on first access through Singleton. The constructor stays public, so other
        /// instances with their own exporters and maps can still be made.
        /// </summary>
        private static AssetExportMng _Singleton;

        public AssetExportMng()
        {
        }

        /// <summary>
        /// Creation happens inside the lock on _Mutext, so two threads asking at once get the same
        /// instance instead of each creating one.
        /// </summary>
        public static AssetExportMng Singleton
        {
            get
            {
                lock (_Mutext)
                {
                    if (_Singleton == null)
                    {
                        _Singleton = new AssetExportMng();
                    }
                    return _Singleton;
                }
            }
        }

        /// <summary>
        /// Static lock used only by the Singleton getter. As a static field initializer it is set
        /// before the getter can first run.
        /// </summary>
        private static object _Mutext = new object();

        /// <summary>
        /// Starts the export loop if DBF auto export is enabled and no loop is running; otherwise
        /// it only records the stopped state. It returns as soon as the task is started and does
        /// not wait for any export to finish.
        /// </summary>
        public void RunAutoExportThread()
        {
            lock (_AutoExportRunMutext)
            {
                if (_IsAutoExportRunning)
                {
                    return;
                }
                // The enabled flag used for starting comes from a fresh SettingViewModel, while
                // the loop itself reads the static BasicSettingViewModel getters on every pass.
                var settingVM = new SettingViewModel();
                if (settingVM.BasicSetting.IsDBFAutoExportEnabled)
                {
                    // Set before the task starts and still inside the lock, so a concurrent call
                    // that takes the lock next already sees the loop as running.
                    _IsAutoExportRunning = true;
                    // The task is started with default options and is not kept, so the loop can
                    // only be stopped through the enabled setting turning false.
                    Task.Factory.StartNew(() =>
                    {
                        // Runs until a pass reads the enabled flag as false. Settings changed in
                        // the meantime are picked up on the next pass, so a new directory,
                        // interval or field flag takes effect without restarting the task.
                        for (;;) //forever
                        {
                            // Defaults only; each value is overwritten by the settings read under
                            // the lock below before it is used.
                            int interval = 1000;
                            bool isRun = true;
                            string dir = string.Empty;
                            bool isOutputAllCreditFundField = false;
                            bool isOutputAllEqdFundField = false;
                            // The settings are read and the running flag is updated in one locked
                            // step, so the flag turns false in the same step that decides to stop.
                            // After that, RunAutoExportThread can start a fresh loop.
                            lock (_AutoExportRunMutext)
                            {
                                isRun = BasicSettingViewModel.GetIsDBFAutoExportEnabled();
                                interval = BasicSettingViewModel.GetDBFAutoExportInterval();
                                dir = BasicSettingViewModel.GetDBFAutoExportDirectory();
                                isOutputAllCreditFundField = BasicSettingViewModel.GetDBFSelectedOutputAllCreditFundFieldStatus();
                                isOutputAllEqdFundField = BasicSettingViewModel.GetDBFSelectedOutputAllEqdFundFieldStatus();
                                _IsAutoExportRunning = isRun;
                            }
                            if (!isRun)
                            {
                                break;
                            }
                            // Clamps the pause to at least MinInterval milliseconds, so the loop
                            // never spins without pausing. For example, a configured 0 or a
                            // negative value becomes 5.
                            interval = Math.Max(MinInterval, interval);
                            // The export runs before the sleep, so the first pass happens as soon
                            // as the task starts.
                            DoExport(dir, isOutputAllCreditFundField, isOutputAllEqdFundField);
                            // Sleeps outside the lock, so RunAutoExportThread callers are not
                            // blocked during the pause. A disabled setting is noticed only after
                            // the current sleep ends.
                            System.Threading.Thread.Sleep(interval);
                        }
                        // Reached only after the loop breaks. It closes every open exporter and
                        // clears the row maps, so a later loop starts again from fresh template
                        // files.
                        CloseAll();
                    });
                }
                else
                {
                    // Export is disabled, so the flag is reset and no task is started.
                    _IsAutoExportRunning = false;
                }
            }
        }

        /// <summary>
        /// Lower bound, in milliseconds as Thread.Sleep takes them, for the pause between passes.
        /// </summary>
        private const int MinInterval = 5;

        /// <summary>
        /// Relative folder holding one empty template DBF per output file. File.Copy resolves it
        /// against the process's current directory. A missing template makes the copy throw, and
        /// DoExport catches and logs that.
        /// </summary>
        private readonly string EmptyFileDir = "DBFExport\\empty_files";

        /// <summary>
        /// Output and template names for stock funds. The Ex file is a separate output, written by
        /// its own exporter from the same fund records.
        /// </summary>
        private readonly string StockFundFileName = "StockFund.dbf";
        private readonly string StockFundExFileName = "StockFundEx.dbf";
        /// <summary>
        /// Each key-to-index map pairs with one exporter and maps a record key to the row written
        /// for it in that exporter's file. It is cleared whenever its exporter is replaced, because
        /// the stored rows then belong to a new, empty file.
        /// </summary>
        private Dictionary<string, int> _StockFundKeyToIndex = new Dictionary<string, int>();
        private Dictionary<string, int> _StockFundExKeyToIndex = new Dictionary<string, int>();
        /// <summary>
        /// Each exporter property is null until the first export pass for its file. It is reset to
        /// null by CloseAll, or while its file is being rebuilt.
        /// </summary>
        private StockFundDBFExport StockFundExport { get; set; }
        private StockFundExDBFExport StockFundExExport { get; set; }

        private readonly string StockPositionFileName = "StockPosition.dbf";
        private Dictionary<string, int> _StockPosKeyToIndex = new Dictionary<string, int>();
        private StockPosDBFExport StockPosExport { get; set; }

        /// <summary>
        /// CreditFundEx.dbf is used only as a template: when all credit fund fields are requested
        /// it is copied to CreditFund.dbf, so the output name stays the same in both modes.
        /// </summary>
        private readonly string CreditFundFileName = "CreditFund.dbf";
        private readonly string CreditFundExFileName = "CreditFundEx.dbf";
        private Dictionary<string, int> _CreditFundKeyToIndex = new Dictionary<string, int>();
        private CreditFundDBFExport CreditFundExport { get; set; }

        private readonly string CreditPositionFileName = "CreditPosition.dbf";
        private Dictionary<string, int> _CreditPosKeyToIndex = new Dictionary<string, int>();
        private CreditPosDBFExport CreditPosExport { get; set; }

        private readonly string FutureFundFileName = "FutureFund.dbf";
        private Dictionary<string, int> _FutureFundKeyToIndex = new Dictionary<string, int>();
        private FutureFundDBFExport FutureFundExport { get; set; }

        private readonly string FuturePositionFileName = "FuturePosition.dbf";
        private Dictionary<string, int> _FuturePosKeyToIndex = new Dictionary<string, int>();
        private FuturePosDBFExport FuturePosExport { get; set; }

        private readonly string OverseaFutureFundFileName = "OverseaFutureFund.dbf";
        private Dictionary<string, int> _OverseaFutureFundKeyToIndex = new Dictionary<string, int>();
        private OverseaFutureFundDBFExport OverseaFutureFundExport { get; set; }

        private readonly string OverseaFuturePositionFileName = "OverseaFuturePosition.dbf";
        private Dictionary<string, int> _OverseaFuturePosKeyToIndex = new Dictionary<string, int>();
        private OverseaFuturePosDBFExport OverseaFuturePosExport { get; set; }

        private readonly string YLGESSFundFileName = "YLGESSFund.dbf";
        private Dictionary<string, int> _YLGESSFundKeyToIndex = new Dictionary<string, int>();
        private YLGESSFundDBFExport YLGESSFundExport { get; set; }

        private readonly string YLGESSPositionFileName = "YLGESSPosition.dbf";
        private Dictionary<string, int> _YLGESSPositionKeyToIndex = new Dictionary<string, int>();
        private YLGESSPositionDBFExport YLGESSPositionExport { get; set; }

        private readonly string OptionFundFileName = "OptionFund.dbf";
        private Dictionary<string, int> _OptionFundKeyToIndex = new Dictionary<string, int>();
        private OptionFundDBFExport OptionFundExport { get; set; }

        private readonly string OptionPositionFileName = "OptionPosition.dbf";
        private Dictionary<string, int> _OptionPosKeyToIndex = new Dictionary<string, int>();
        private OptionPosDBFExport OptionPosExport { get; set; }

        /// <summary>
        /// As with credit funds, EQDFundEx.dbf serves only as the template for the all-fields
        /// layout; both modes write EQDFund.dbf.
        /// </summary>
        private readonly string EQDFundFileName = "EQDFund.dbf";
        private readonly string EQDFundExFileName = "EQDFundEx.dbf";
        private Dictionary<string, int> _EQDFundKeyToIndex = new Dictionary<string, int>();
        /// <summary>
        /// At most one of the two EQD fund exporters is open after a pass, since switching mode
        /// closes both. They share _EQDFundKeyToIndex.
        /// </summary>
        private EQDFundDBFExport EQDFundExport { get; set; }
        private EQDFundDBFExportEx EQDFundExportEx { get; set; }

        private readonly string EQDPositionFileName = "EQDPosition.dbf";
        private Dictionary<string, int> _EQDPosKeyToIndex = new Dictionary<string, int>();
        private EQDPosDBFExport EQDPosExport { get; set; }

        private readonly string SWAPFundFileName = "SWAPFund.dbf";
        private Dictionary<string, int> _SWAPFundKeyToIndex = new Dictionary<string, int>();
        private SWAPFundDBFExport SWAPFundExport { get; set; }

        private readonly string SWAPPositionFileName = "SWAPPosition.dbf";
        private Dictionary<string, int> _SWAPPosKeyToIndex = new Dictionary<string, int>();
        private SWAPPosDBFExport SWAPPosExport { get; set; }

        /// <summary>
        /// Writes every stock fund from the adapter to StockFund.dbf, one row per account, account
        /// type and currency. Rows are only appended or overwritten, so a fund missing from a later
        /// snapshot keeps its last written row until the file is rebuilt. The other DoExport*
        /// methods repeat these steps with their own file, exporter, map, source type and key.
        /// </summary>
        private void DoExportStockFund(string dir)
        {
            string exportPath = System.IO.Path.Combine(dir, StockFundFileName);
            // The exporter is rebuilt on first use and whenever the export directory changes,
            // since the combined path then differs from the one the exporter was opened on.
            if (StockFundExport == null || StockFundExport.DbfFilePath != exportPath)
            {
                // The old exporter is closed before the template is copied, so its file is
                // released and no further writes go to the old path.
                if (StockFundExport != null)
                {
                    StockFundExport.Close();
                    StockFundExport = null;
                }
                // Cleared together with the exporter because the stored rows refer to the file
                // being replaced. Stale entries would send WriteRecord to rows that do not exist
                // in the fresh template.
                _StockFundKeyToIndex.Clear();
                // Overwrites any existing output with the empty template, so the new exporter
                // starts with no rows. If this throws, the exporter stays null and the map empty,
                // and the next pass tries the rebuild again.
                System.IO.File.Copy(System.IO.Path.Combine(EmptyFileDir, StockFundFileName), exportPath, true);
                StockFundExport = new StockFundDBFExport(exportPath);
            }
            IEnumerable<AccountStockFundViewModel> exportStockFundSource = null;
            // The collection is filtered and copied with ToList while the adapter's fund lock is
            // held. The slower DBF writes below then run on a private snapshot without holding the
            // lock.
            lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
            {
                exportStockFundSource = CATSAssetAdapter.Singleton.GetFundCollection()
                    .Where(x => x is AccountStockFundViewModel).Cast<AccountStockFundViewModel>().ToList();
            }
            foreach (var fund in exportStockFundSource)
            {
                // Identifies one row. Two funds with the same account and type but different
                // currencies get separate rows, for example A_1_CNY and A_1_USD.
                string key = $"{fund.Account}_{fund.AccountType}_{fund.Currency}";
                // SafeGet returns -1 for a key not seen since the file was created, which selects
                // the append branch.
                int idx = _StockFundKeyToIndex.SafeGet(key, -1);
                if (idx == -1)
                {
                    StockFundExport.AppendRecord(fund);
                    // Stores GetRecordNumber minus one, read right after the append, as the key's
                    // row. For example, if it returns 3 after appending, the key maps to 2 and
                    // later passes rewrite row 2 in place.
                    _StockFundKeyToIndex[key] = StockFundExport.GetRecordNumber() - 1;
                }
                else
                {
                    // For a known key, the same row is rewritten with the current values, so
                    // repeated passes do not grow the file.
                    StockFundExport.WriteRecord(fund, idx);
                }
            }
        }

        /// <summary>
        /// Same flow as DoExportStockFund over the same stock fund records, but written through
        /// StockFundExDBFExport to StockFundEx.dbf with its own row map.
        /// </summary>
        private void DoExportStockFundEx(string dir)
        {
            string exportPath = System.IO.Path.Combine(dir, StockFundExFileName);
            if (StockFundExExport == null || StockFundExExport.DbfFilePath != exportPath)
            {
                if (StockFundExExport != null)
                {
                    StockFundExExport.Close();
                    StockFundExExport = null;
                }
                _StockFundExKeyToIndex.Clear();
                System.IO.File.Copy(System.IO.Path.Combine(EmptyFileDir, StockFundExFileName), exportPath, true);
                StockFundExExport = new StockFundExDBFExport(exportPath);
            }
            IEnumerable<AccountStockFundViewModel> exportStockFundSource = null;
            lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
            {
                exportStockFundSource = CATSAssetAdapter.Singleton.GetFundCollection()
                    .Where(x => x is AccountStockFundViewModel).Cast<AccountStockFundViewModel>().ToList();
            }
            foreach (var fund in exportStockFundSource)
            {
                string key = $"{fund.Account}_{fund.AccountType}_{fund.Currency}";
                int idx = _StockFundExKeyToIndex.SafeGet(key, -1);
                if (idx == -1)
                {
                    StockFundExExport.AppendRecord(fund);
                    _StockFundExKeyToIndex[key] = StockFundExExport.GetRecordNumber() - 1;
                }
                else
                {
                    StockFundExExport.WriteRecord(fund, idx);
                }
            }
        }

        /// <summary>
        /// Exports stock positions to StockPosition.dbf, keyed by account, account type and full
        /// symbol.
        /// </summary>
        private void DoExportStockPos(string dir)
        {
            string exportPath = System.IO.Path.Combine(dir, StockPositionFileName);
            if (StockPosExport == null || StockPosExport.DbfFilePath != exportPath)
            {
                if (StockPosExport != null)
                {
                    StockPosExport.Close();
                    StockPosExport = null;
                }
                _StockPosKeyToIndex.Clear();
                System.IO.File.Copy(System.IO.Path.Combine(EmptyFileDir, StockPositionFileName), exportPath, true);
                StockPosExport = new StockPosDBFExport(exportPath);
            }
            IEnumerable<AccountStockPositionViewModel> exportStockPosSource = null;
            lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
            {
                // The second test keeps credit positions out of this file; DoExportCreditPos
                // writes them to their own file.
                exportStockPosSource = CATSAssetAdapter.Singleton.GetPositionCollection()
                    .Where(x => x is AccountStockPositionViewModel && !(x is AccountCreditPositionViewModel)).Cast<AccountStockPositionViewModel>().ToList();
            }
            foreach (var pos in exportStockPosSource)
            {
                string key = $"{pos.Account}_{pos.AccountType}_{pos.SymbolFull}";
                int idx = _StockPosKeyToIndex.SafeGet(key, -1);
                if (idx == -1)
                {
                    StockPosExport.AppendRecord(pos);
                    _StockPosKeyToIndex[key] = StockPosExport.GetRecordNumber() - 1;
                }
                else
                {
                    StockPosExport.WriteRecord(pos, idx);
                }
            }
        }

        /// <summary>
        /// Exports credit funds to CreditFund.dbf. The isOutputAllCreditFundField flag chooses
        /// which template layout the file is created from and is passed on to the exporter.
        /// </summary>
        private void DoExportCreditFund(string dir, bool isOutputAllCreditFundField = false)
        {
            string exportPath = System.IO.Path.Combine(dir, CreditFundFileName);
            // A rebuild is also forced when the all-fields flag differs from the open exporter's
            // status, not only when the path changes. For example, turning the flag on closes the
            // exporter and recreates the file from CreditFundEx.dbf.
            if (CreditFundExport == null || CreditFundExport.DbfFilePath != exportPath || isOutputAllCreditFundField != CreditFundExport.GetOutputAllCreditFundFieldStatus())
            {
                if (CreditFundExport != null)
                {
                    CreditFundExport.Close();
                    CreditFundExport = null;
                }
                _CreditFundKeyToIndex.Clear();
                // The template follows the flag, while the target name stays CreditFund.dbf.
                System.IO.File.Copy(System.IO.Path.Combine(EmptyFileDir, isOutputAllCreditFundField ? CreditFundExFileName : CreditFundFileName), exportPath, true);
                CreditFundExport = new CreditFundDBFExport(exportPath, isOutputAllCreditFundField);
            }
            IEnumerable<AccountCreditFundViewModel> exportCreditFundSource = null;
            lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
            {
                exportCreditFundSource = CATSAssetAdapter.Singleton.GetFundCollection()
                    .Where(x => x is AccountCreditFundViewModel).Cast<AccountCreditFundViewModel>().ToList();
            }
            foreach (var fund in exportCreditFundSource)
            {
                string key = $"{fund.Account}_{fund.AccountType}_{fund.Currency}";
                int idx = _CreditFundKeyToIndex.SafeGet(key, -1);
                if (idx == -1)
                {
                    CreditFundExport.AppendRecord(fund);
                    _CreditFundKeyToIndex[key] = CreditFundExport.GetRecordNumber() - 1;
                }
                else
                {
                    CreditFundExport.WriteRecord(fund, idx);
                }
            }
        }

        /// <summary>
        /// Exports credit positions to CreditPosition.dbf with the same key layout as stock
        /// positions.
        /// </summary>
        private void DoExportCreditPos(string dir)
        {
            string exportPath = System.IO.Path.Combine(dir, CreditPositionFileName);
            if (CreditPosExport == null || CreditPosExport.DbfFilePath != exportPath)
            {
                if (CreditPosExport != null)
                {
                    CreditPosExport.Close();
                    CreditPosExport = null;
                }
                _CreditPosKeyToIndex.Clear();
                System.IO.File.Copy(System.IO.Path.Combine(EmptyFileDir, CreditPositionFileName), exportPath, true);
                CreditPosExport = new CreditPosDBFExport(exportPath);
            }
            IEnumerable<AccountStockPositionViewModel> exportCreditPosSource = null;
            lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
            {
                // Items are selected as credit positions but handled below through the stock
                // position type.
                exportCreditPosSource = CATSAssetAdapter.Singleton.GetPositionCollection()
                    .Where(x => x is AccountCreditPositionViewModel).Cast<AccountStockPositionViewModel>().ToList();
            }
            foreach (var pos in exportCreditPosSource)
            {
                string key = $"{pos.Account}_{pos.AccountType}_{pos.SymbolFull}";
                int idx = _CreditPosKeyToIndex.SafeGet(key, -1);
                if (idx == -1)
                {
                    CreditPosExport.AppendRecord(pos);
                    _CreditPosKeyToIndex[key] = CreditPosExport.GetRecordNumber() - 1;
                }
                else
                {
                    CreditPosExport.WriteRecord(pos, idx);
                }
            }
        }

        /// <summary>
        /// Exports domestic future funds to FutureFund.dbf, keyed by account, account type and
        /// currency.
        /// </summary>
        private void DoExportFutureFund(string dir)
        {
            string exportPath = System.IO.Path.Combine(dir, FutureFundFileName);
            if (FutureFundExport == null || FutureFundExport.DbfFilePath != exportPath)
            {
                if (FutureFundExport != null)
                {
                    FutureFundExport.Close();
                    FutureFundExport = null;
                }
                _FutureFundKeyToIndex.Clear();
                System.IO.File.Copy(System.IO.Path.Combine(EmptyFileDir, FutureFundFileName), exportPath, true);
                FutureFundExport = new FutureFundDBFExport(exportPath);
            }
            IEnumerable<AccountFutureFundViewModel> exporFutureFundSource = null;
            lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
            {
                exporFutureFundSource = CATSAssetAdapter.Singleton.GetFundCollection()
                    .Where(x => x is AccountFutureFundViewModel).Cast<AccountFutureFundViewModel>().ToList();
            }
            foreach (var fund in exporFutureFundSource)
            {
                // Oversea future funds also pass the filter above. They are skipped here because
                // DoExportOverseaFutureFund writes them to their own file.
                if (fund is AccountOverseaFutureFundViewModel) continue;

                string key = $"{fund.Account}_{fund.AccountType}_{fund.Currency}";
                int idx = _FutureFundKeyToIndex.SafeGet(key, -1);
                if (idx == -1)
                {
                    FutureFundExport.AppendRecord(fund);
                    _FutureFundKeyToIndex[key] = FutureFundExport.GetRecordNumber() - 1;
                }
                else
                {
                    FutureFundExport.WriteRecord(fund, idx);
                }
            }
        }

        /// <summary>
        /// Exports domestic future positions to FuturePosition.dbf.
        /// </summary>
        private void DoExportFuturePos(string dir)
        {
            string exportPath = System.IO.Path.Combine(dir, FuturePositionFileName);
            if (FuturePosExport == null || FuturePosExport.DbfFilePath != exportPath)
            {
                if (FuturePosExport != null)
                {
                    FuturePosExport.Close();
                    FuturePosExport = null;
                }
                _FuturePosKeyToIndex.Clear();
                System.IO.File.Copy(System.IO.Path.Combine(EmptyFileDir, FuturePositionFileName), exportPath, true);
                FuturePosExport = new FuturePosDBFExport(exportPath);
            }
            IEnumerable<AccountFuturePositionViewModel> exportFuturePosSource = null;
            lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
            {
                exportFuturePosSource = CATSAssetAdapter.Singleton.GetPositionCollection()
                    .Where(x => x is AccountFuturePositionViewModel).Cast<AccountFuturePositionViewModel>().ToList();
            }
            foreach (var pos in exportFuturePosSource)
            {
                // Oversea positions pass the future position filter too and are left to
                // DoExportOverseaFuturePos.
                if (pos is AccountOverseaFuturePositionViewModel) continue;

                // Direction and hedge flag are part of the key. A long and a short on the same
                // contract in one account each get their own row, and so do holdings that differ
                // only by hedge flag.
                string key = $"{pos.Account}_{pos.AccountType}_{pos.SymbolFull}_{pos.Direction}_{pos.HedgeFlag}";
                int idx = _FuturePosKeyToIndex.SafeGet(key, -1);
                if (idx == -1)
                {
                    FuturePosExport.AppendRecord(pos);
                    _FuturePosKeyToIndex[key] = FuturePosExport.GetRecordNumber() - 1;
                }
                else
                {
                    FuturePosExport.WriteRecord(pos, idx);
                }
            }
        }

        /// <summary>
        /// Exports oversea future funds to OverseaFutureFund.dbf, keyed by account, account type
        /// and currency.
        /// </summary>
        private void DoExportOverseaFutureFund(string dir)
        {
            string exportPath = System.IO.Path.Combine(dir, OverseaFutureFundFileName);
            if (OverseaFutureFundExport == null || OverseaFutureFundExport.DbfFilePath != exportPath)
            {
                if (OverseaFutureFundExport != null)
                {
                    OverseaFutureFundExport.Close();
                    OverseaFutureFundExport = null;
                }
                _OverseaFutureFundKeyToIndex.Clear();
                System.IO.File.Copy(System.IO.Path.Combine(EmptyFileDir, OverseaFutureFundFileName), exportPath, true);
                OverseaFutureFundExport = new OverseaFutureFundDBFExport(exportPath);
            }
            IEnumerable<AccountOverseaFutureFundViewModel> exportOverseaFutureFundSource = null;
            lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
            {
                exportOverseaFutureFundSource = CATSAssetAdapter.Singleton.GetFundCollection()
                    .Where(x => x is AccountOverseaFutureFundViewModel).Cast<AccountOverseaFutureFundViewModel>().ToList();
            }
            foreach (var fund in exportOverseaFutureFundSource)
            {
                string key = $"{fund.Account}_{fund.AccountType}_{fund.Currency}";
                int idx = _OverseaFutureFundKeyToIndex.SafeGet(key, -1);
                if (idx == -1)
                {
                    OverseaFutureFundExport.AppendRecord(fund);
                    _OverseaFutureFundKeyToIndex[key] = OverseaFutureFundExport.GetRecordNumber() - 1;
                }
                else
                {
                    OverseaFutureFundExport.WriteRecord(fund, idx);
                }
            }
        }

        /// <summary>
        /// Exports oversea future positions to OverseaFuturePosition.dbf with the same five-part
        /// key as domestic future positions.
        /// </summary>
        private void DoExportOverseaFuturePos(string dir)
        {
            string exportPath = System.IO.Path.Combine(dir, OverseaFuturePositionFileName);
            if (OverseaFuturePosExport == null || OverseaFuturePosExport.DbfFilePath != exportPath)
            {
                if (OverseaFuturePosExport != null)
                {
                    OverseaFuturePosExport.Close();
                    OverseaFuturePosExport = null;
                }
                _OverseaFuturePosKeyToIndex.Clear();
                System.IO.File.Copy(System.IO.Path.Combine(EmptyFileDir, OverseaFuturePositionFileName), exportPath, true);
                OverseaFuturePosExport = new OverseaFuturePosDBFExport(exportPath);
            }
            IEnumerable<AccountOverseaFuturePositionViewModel> exportOverseaFuturePosSource = null;
            lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
            {
                exportOverseaFuturePosSource = CATSAssetAdapter.Singleton.GetPositionCollection()
                    .Where(x => x is AccountOverseaFuturePositionViewModel).Cast<AccountOverseaFuturePositionViewModel>().ToList();
            }
            foreach (var pos in exportOverseaFuturePosSource)
            {
                string key = $"{pos.Account}_{pos.AccountType}_{pos.SymbolFull}_{pos.Direction}_{pos.HedgeFlag}";
                int idx = _OverseaFuturePosKeyToIndex.SafeGet(key, -1);
                if (idx == -1)
                {
                    OverseaFuturePosExport.AppendRecord(pos);
                    _OverseaFuturePosKeyToIndex[key] = OverseaFuturePosExport.GetRecordNumber() - 1;
                }
                else
                {
                    OverseaFuturePosExport.WriteRecord(pos, idx);
                }
            }
        }

        /// <summary>
        /// Exports YLGESS funds to YLGESSFund.dbf, keyed by account, account type and currency.
        /// </summary>
        private void DoExportYLGESSFund(string dir)
        {
            string exportPath = System.IO.Path.Combine(dir, YLGESSFundFileName);
            if (YLGESSFundExport == null || YLGESSFundExport.DbfFilePath != exportPath)
            {
                if (YLGESSFundExport != null)
                {
                    YLGESSFundExport.Close();
                    YLGESSFundExport = null;
                }
                _YLGESSFundKeyToIndex.Clear();
                System.IO.File.Copy(System.IO.Path.Combine(EmptyFileDir, YLGESSFundFileName), exportPath, true);
                YLGESSFundExport = new YLGESSFundDBFExport(exportPath);
            }
            IEnumerable<AccountYLGESSFundViewModel> exporYLFundSource = null;
            lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
            {
                exporYLFundSource = CATSAssetAdapter.Singleton.GetFundCollection()
                    .Where(x => x is AccountYLGESSFundViewModel).Cast<AccountYLGESSFundViewModel>().ToList();
            }
            foreach (var fund in exporYLFundSource)
            {
                string key = $"{fund.Account}_{fund.AccountType}_{fund.Currency}";
                int idx = _YLGESSFundKeyToIndex.SafeGet(key, -1);
                if (idx == -1)
                {
                    YLGESSFundExport.AppendRecord(fund);
                    _YLGESSFundKeyToIndex[key] = YLGESSFundExport.GetRecordNumber() - 1;
                }
                else
                {
                    YLGESSFundExport.WriteRecord(fund, idx);
                }
            }
        }

        /// <summary>
        /// Exports YLGESS positions to YLGESSPosition.dbf.
        /// </summary>
        private void DoExportYLGESSPosition(string dir)
        {
            string exportPath = System.IO.Path.Combine(dir, YLGESSPositionFileName);
            if (YLGESSPositionExport == null || YLGESSPositionExport.DbfFilePath != exportPath)
            {
                if (YLGESSPositionExport != null)
                {
                    YLGESSPositionExport.Close();
                    YLGESSPositionExport = null;
                }
                _YLGESSPositionKeyToIndex.Clear();
                System.IO.File.Copy(System.IO.Path.Combine(EmptyFileDir, YLGESSPositionFileName), exportPath, true);
                YLGESSPositionExport = new YLGESSPositionDBFExport(exportPath);
            }
            IEnumerable<AccountYLGESSPositionViewModel> exportYLPosSource = null;
            lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
            {
                // Only positions whose IsDefer is true are exported. A row already written for a
                // key that later stops qualifying is not removed and keeps its last values.
                exportYLPosSource = CATSAssetAdapter.Singleton.GetPositionCollection()
                    .Where(x => x is AccountYLGESSPositionViewModel).Cast<AccountYLGESSPositionViewModel>()
                    .Where(p => p.IsDefer).ToList();
            }
            foreach (var pos in exportYLPosSource)
            {
                // The key includes direction but, unlike futures, no hedge flag.
                string key = $"{pos.Account}_{pos.AccountType}_{pos.SymbolFull}_{pos.Direction}";
                int idx = _YLGESSPositionKeyToIndex.SafeGet(key, -1);
                if (idx == -1)
                {
                    YLGESSPositionExport.AppendRecord(pos);
                    _YLGESSPositionKeyToIndex[key] = YLGESSPositionExport.GetRecordNumber() - 1;
                }
                else
                {
                    YLGESSPositionExport.WriteRecord(pos, idx);
                }
            }
        }

        /// <summary>
        /// Exports option funds to OptionFund.dbf, keyed by account, account type and currency.
        /// </summary>
        private void DoExportOptionFund(string dir)
        {
            string exportPath = System.IO.Path.Combine(dir, OptionFundFileName);
            if (OptionFundExport == null || OptionFundExport.DbfFilePath != exportPath)
            {
                if (OptionFundExport != null)
                {
                    OptionFundExport.Close();
                    OptionFundExport = null;
                }
                _OptionFundKeyToIndex.Clear();
                System.IO.File.Copy(System.IO.Path.Combine(EmptyFileDir, OptionFundFileName), exportPath, true);
                OptionFundExport = new OptionFundDBFExport(exportPath);
            }
            IEnumerable<AccountOptionFundViewModel> exporFundSource = null;
            lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
            {
                exporFundSource = CATSAssetAdapter.Singleton.GetFundCollection()
                    .Where(x => x is AccountOptionFundViewModel).Cast<AccountOptionFundViewModel>().ToList();
            }
            foreach (var fund in exporFundSource)
            {
                string key = $"{fund.Account}_{fund.AccountType}_{fund.Currency}";
                int idx = _OptionFundKeyToIndex.SafeGet(key, -1);
                if (idx == -1)
                {
                    OptionFundExport.AppendRecord(fund);
                    _OptionFundKeyToIndex[key] = OptionFundExport.GetRecordNumber() - 1;
                }
                else
                {
                    OptionFundExport.WriteRecord(fund, idx);
                }
            }
        }

        /// <summary>
        /// Exports option positions to OptionPosition.dbf.
        /// </summary>
        private void DoExportOptionPos(string dir)
        {
            string exportPath = System.IO.Path.Combine(dir, OptionPositionFileName);
            if (OptionPosExport == null || OptionPosExport.DbfFilePath != exportPath)
            {
                if (OptionPosExport != null)
                {
                    OptionPosExport.Close();
                    OptionPosExport = null;
                }
                _OptionPosKeyToIndex.Clear();
                System.IO.File.Copy(System.IO.Path.Combine(EmptyFileDir, OptionPositionFileName), exportPath, true);
                OptionPosExport = new OptionPosDBFExport(exportPath);
            }
            IEnumerable<AccountOptionPositionViewModel> exportPosSource = null;
            lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
            {
                exportPosSource = CATSAssetAdapter.Singleton.GetPositionCollection()
                    .Where(x => x is AccountOptionPositionViewModel).Cast<AccountOptionPositionViewModel>().ToList();
            }
            foreach (var pos in exportPosSource)
            {
                // Direction is part of the key, so opposite positions on the same symbol in one
                // account get separate rows.
                string key = $"{pos.Account}_{pos.AccountType}_{pos.SymbolFull}_{pos.Direction}";
                int idx = _OptionPosKeyToIndex.SafeGet(key, -1);
                if (idx == -1)
                {
                    OptionPosExport.AppendRecord(pos);
                    _OptionPosKeyToIndex[key] = OptionPosExport.GetRecordNumber() - 1;
                }
                else
                {
                    OptionPosExport.WriteRecord(pos, idx);
                }
            }
        }

        /// <summary>
        /// Exports EQD funds to EQDFund.dbf through one of two exporter types chosen by
        /// isOutputAllEqdFundField: EQDFundDBFExportEx when it is set, EQDFundDBFExport otherwise.
        /// Both branches follow the usual rebuild, snapshot and key-to-row steps and share
        /// _EQDFundKeyToIndex.
        /// </summary>
        private void DoExportEQDFund(string dir, bool isOutputAllEqdFundField = false)
        {
            if (isOutputAllEqdFundField)
            {
                string exportPath = System.IO.Path.Combine(dir, EQDFundFileName);
                // Rebuilds on first use, on a new path, or when the open exporter reports a
                // different all-fields status.
                if (EQDFundExportEx == null || EQDFundExportEx.DbfFilePath != exportPath || isOutputAllEqdFundField != EQDFundExportEx.GetOutputAllEqdFundFieldStatus())
                {
                    if (EQDFundExportEx != null)
                    {
                        EQDFundExportEx.Close();
                        EQDFundExportEx = null;
                    }
                    // The other mode's exporter is closed too, because it wrote the same
                    // EQDFund.dbf path and its rows are about to be discarded. Switching modes
                    // therefore always starts from an empty file.
                    if (EQDFundExport != null)
                    {
                        EQDFundExport.Close();
                        EQDFundExport = null;
                    }
                    _EQDFundKeyToIndex.Clear();
                    // The flag is true in this branch, so the EQDFundEx.dbf template is copied.
                    System.IO.File.Copy(System.IO.Path.Combine(EmptyFileDir, isOutputAllEqdFundField ? EQDFundExFileName : EQDFundFileName), exportPath, true);
                    EQDFundExportEx = new EQDFundDBFExportEx(exportPath, isOutputAllEqdFundField);
                }
                IEnumerable<AccountEQDFundViewModel> exportEQDFundSource = null;
                lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                {
                    exportEQDFundSource = CATSAssetAdapter.Singleton.GetFundCollection()
                        .Where(x => x is AccountEQDFundViewModel).Cast<AccountEQDFundViewModel>().ToList();
                }
                foreach (var x in exportEQDFundSource)
                {
                    // Only funds whose account type IsEQDAcct accepts are written; other
                    // AccountEQDFundViewModel items are skipped without taking a row.
                    if (CATSBizBase.IsEQDAcct(x.AccountType))
                    {
                        string key = $"{x.Account}_{x.AccountType}_{x.Currency}";
                        int idx = _EQDFundKeyToIndex.SafeGet(key, -1);
                        if (idx == -1)
                        {
                            EQDFundExportEx.AppendRecord(x);
                            _EQDFundKeyToIndex[key] = EQDFundExportEx.GetRecordNumber() - 1;
                        }
                        else
                        {
                            EQDFundExportEx.WriteRecord(x, idx);
                        }
                    }
                }
            }
            else
            {
                // Default layout branch, where the flag is false.
                string exportPath = System.IO.Path.Combine(dir, EQDFundFileName);
                if (EQDFundExport == null || EQDFundExport.DbfFilePath != exportPath || isOutputAllEqdFundField != EQDFundExport.GetOutputAllEqdFundFieldStatus())
                {
                    if (EQDFundExport != null)
                    {
                        EQDFundExport.Close();
                        EQDFundExport = null;
                    }
                    if (EQDFundExportEx != null)
                    {
                        EQDFundExportEx.Close();
                        EQDFundExportEx = null;
                    }
                    _EQDFundKeyToIndex.Clear();
                    // With the flag false here, the EQDFund.dbf template is copied.
                    System.IO.File.Copy(System.IO.Path.Combine(EmptyFileDir, isOutputAllEqdFundField ? EQDFundExFileName : EQDFundFileName), exportPath, true);
                    EQDFundExport = new EQDFundDBFExport(exportPath, isOutputAllEqdFundField);
                }
                IEnumerable<AccountEQDFundViewModel> exportEQDFundSource = null;
                lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                {
                    exportEQDFundSource = CATSAssetAdapter.Singleton.GetFundCollection()
                        .Where(x => x is AccountEQDFundViewModel).Cast<AccountEQDFundViewModel>().ToList();
                }
                foreach (var x in exportEQDFundSource)
                {
                    if (CATSBizBase.IsEQDAcct(x.AccountType))
                    {
                        string key = $"{x.Account}_{x.AccountType}_{x.Currency}";
                        int idx = _EQDFundKeyToIndex.SafeGet(key, -1);
                        if (idx == -1)
                        {
                            EQDFundExport.AppendRecord(x);
                            _EQDFundKeyToIndex[key] = EQDFundExport.GetRecordNumber() - 1;
                        }
                        else
                        {
                            EQDFundExport.WriteRecord(x, idx);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exports EQD positions to EQDPosition.dbf, keyed by account, account type, full symbol
        /// and direction, for accounts that IsEQDAcct accepts.
        /// </summary>
        private void DoExportEQDPos(string dir)
        {
            string exportPath = System.IO.Path.Combine(dir, EQDPositionFileName);
            if (EQDPosExport == null || EQDPosExport.DbfFilePath != exportPath)
            {
                if (EQDPosExport != null)
                {
                    EQDPosExport.Close();
                    EQDPosExport = null;
                }
                _EQDPosKeyToIndex.Clear();
                System.IO.File.Copy(System.IO.Path.Combine(EmptyFileDir, EQDPositionFileName), exportPath, true);
                EQDPosExport = new EQDPosDBFExport(exportPath);
            }
            IEnumerable<AccountEQDPositionViewModel> exportPosSource = null;
            lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
            {
                exportPosSource = CATSAssetAdapter.Singleton.GetPositionCollection()
                    .Where(x => x is AccountEQDPositionViewModel).Cast<AccountEQDPositionViewModel>().ToList();
            }
            foreach (var x in exportPosSource)
            {
                // The same position source also feeds DoExportSWAPPos, which instead keeps the
                // items that IsSWAPAcct accepts.
                if (CATSBizBase.IsEQDAcct(x.AccountType))
                {
                    string key = $"{x.Account}_{x.AccountType}_{x.SymbolFull}_{x.Direction}";
                    int idx = _EQDPosKeyToIndex.SafeGet(key, -1);
                    if (idx == -1)
                    {
                        EQDPosExport.AppendRecord(x);
                        _EQDPosKeyToIndex[key] = EQDPosExport.GetRecordNumber() - 1;
                    }
                    else
                    {
                        EQDPosExport.WriteRecord(x, idx);
                    }
                }
            }
        }

        /// <summary>
        /// Exports SWAP funds to SWAPFund.dbf, keeping only funds whose account type IsSWAPAcct
        /// accepts.
        /// </summary>
        private void DoExportSWAPFund(string dir)
        {
            string exportPath = System.IO.Path.Combine(dir, SWAPFundFileName);
            if (SWAPFundExport == null || SWAPFundExport.DbfFilePath != exportPath)
            {
                if (SWAPFundExport != null)
                {
                    SWAPFundExport.Close();
                    SWAPFundExport = null;
                }
                _SWAPFundKeyToIndex.Clear();
                System.IO.File.Copy(System.IO.Path.Combine(EmptyFileDir, SWAPFundFileName), exportPath, true);
                SWAPFundExport = new SWAPFundDBFExport(exportPath);
            }
            IEnumerable<AccountSWAPFundViewModel> exporFundSource = null;
            lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
            {
                exporFundSource = CATSAssetAdapter.Singleton.GetFundCollection()
                    .Where(x => x is AccountSWAPFundViewModel).Cast<AccountSWAPFundViewModel>().ToList();
            }
            foreach (var fund in exporFundSource)
            {
                if (CATSBizBase.IsSWAPAcct(fund.AccountType))
                {
                    string key = $"{fund.Account}_{fund.AccountType}_{fund.Currency}";
                    int idx = _SWAPFundKeyToIndex.SafeGet(key, -1);
                    if (idx == -1)
                    {
                        SWAPFundExport.AppendRecord(fund);
                        _SWAPFundKeyToIndex[key] = SWAPFundExport.GetRecordNumber() - 1;
                    }
                    else
                    {
                        SWAPFundExport.WriteRecord(fund, idx);
                    }
                }
            }
        }

        /// <summary>
        /// Exports SWAP positions to SWAPPosition.dbf, keyed by account, account type, full symbol
        /// and direction.
        /// </summary>
        private void DoExportSWAPPos(string dir)
        {
            string exportPath = System.IO.Path.Combine(dir, SWAPPositionFileName);
            if (SWAPPosExport == null || SWAPPosExport.DbfFilePath != exportPath)
            {
                if (SWAPPosExport != null)
                {
                    SWAPPosExport.Close();
                    SWAPPosExport = null;
                }
                _SWAPPosKeyToIndex.Clear();
                System.IO.File.Copy(System.IO.Path.Combine(EmptyFileDir, SWAPPositionFileName), exportPath, true);
                SWAPPosExport = new SWAPPosDBFExport(exportPath);
            }
            IEnumerable<AccountEQDPositionViewModel> exportPosSource = null;
            lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
            {
                // SWAP positions are taken from the EQD position view models; the account type
                // test below separates them.
                exportPosSource = CATSAssetAdapter.Singleton.GetPositionCollection()
                    .Where(x => x is AccountEQDPositionViewModel).Cast<AccountEQDPositionViewModel>().ToList();
            }
            foreach (var pos in exportPosSource)
            {
                if (CATSBizBase.IsSWAPAcct(pos.AccountType))
                {
                    string key = $"{pos.Account}_{pos.AccountType}_{pos.SymbolFull}_{pos.Direction}";
                    int idx = _SWAPPosKeyToIndex.SafeGet(key, -1);
                    if (idx == -1)
                    {
                        SWAPPosExport.AppendRecord(pos);
                        _SWAPPosKeyToIndex[key] = SWAPPosExport.GetRecordNumber() - 1;
                    }
                    else
                    {
                        SWAPPosExport.WriteRecord(pos, idx);
                    }
                }
            }
        }

        /// <summary>
        /// Closes each exporter that is open, sets it to null and clears every row map, returning
        /// the manager to its state before any export. The next DoExport then rebuilds each file
        /// from its template. The worker task calls it after its loop ends.
        /// </summary>
        private void CloseAll()
        {
            if (StockFundExport != null)
            {
                StockFundExport.Close();
                StockFundExport = null;
            }
            _StockFundKeyToIndex.Clear();
            if (StockFundExExport != null)
            {
                StockFundExExport.Close();
                StockFundExExport = null;
            }
            _StockFundExKeyToIndex.Clear();
            if (StockPosExport != null)
            {
                StockPosExport.Close();
                StockPosExport = null;
            }
            _StockPosKeyToIndex.Clear();

            if (CreditFundExport != null)
            {
                CreditFundExport.Close();
                CreditFundExport = null;
            }
            _CreditFundKeyToIndex.Clear();
            if (CreditPosExport != null)
            {
                CreditPosExport.Close();
                CreditPosExport = null;
            }
            _CreditPosKeyToIndex.Clear();

            if (FutureFundExport != null)
            {
                FutureFundExport.Close();
                FutureFundExport = null;
            }
            _FutureFundKeyToIndex.Clear();
            if (FuturePosExport != null)
            {
                FuturePosExport.Close();
                FuturePosExport = null;
            }
            _FuturePosKeyToIndex.Clear();

            if (OverseaFutureFundExport != null)
            {
                OverseaFutureFundExport.Close();
                OverseaFutureFundExport = null;
            }
            _OverseaFutureFundKeyToIndex.Clear();
            if (OverseaFuturePosExport != null)
            {
                OverseaFuturePosExport.Close();
                OverseaFuturePosExport = null;
            }
            _OverseaFuturePosKeyToIndex.Clear();

            if (YLGESSFundExport != null)
            {
                YLGESSFundExport.Close();
                YLGESSFundExport = null;
            }
            _YLGESSFundKeyToIndex.Clear();
            if (YLGESSPositionExport != null)
            {
                YLGESSPositionExport.Close();
                YLGESSPositionExport = null;
            }
            _YLGESSPositionKeyToIndex.Clear();

            if (OptionFundExport != null)
            {
                OptionFundExport.Close();
                OptionFundExport = null;
            }
            _OptionFundKeyToIndex.Clear();
            if (OptionPosExport != null)
            {
                OptionPosExport.Close();
                OptionPosExport = null;
            }
            _OptionPosKeyToIndex.Clear();

            // Both EQD fund exporters are checked, since either may be the open one, and they
            // share one map.
            if (EQDFundExport != null)
            {
                EQDFundExport.Close();
                EQDFundExport = null;
            }
            if (EQDFundExportEx != null)
            {
                EQDFundExportEx.Close();
                EQDFundExportEx = null;
            }
            _EQDFundKeyToIndex.Clear();
            if (EQDPosExport != null)
            {
                EQDPosExport.Close();
                EQDPosExport = null;
            }
            _EQDPosKeyToIndex.Clear();

            if (SWAPFundExport != null)
            {
                SWAPFundExport.Close();
                SWAPFundExport = null;
            }
            _SWAPFundKeyToIndex.Clear();
            if (SWAPPosExport != null)
            {
                SWAPPosExport.Close();
                SWAPPosExport = null;
            }
            _SWAPPosKeyToIndex.Clear();
        }

        /// <summary>
        /// Runs one export pass into dir. It returns without writing when dir is null or empty,
        /// when the adapter reports no asset data update, or when the directory cannot be ensured.
        /// Each DoExport* call has its own try/catch, so a failure for one file is logged with the
        /// directory and message and the remaining files are still written in the same pass.
        /// </summary>
        private void DoExport(string dir, bool isOutputAllCreditFundField = false, bool isOutputAllEqdFundField = false)
        {
            if (string.IsNullOrEmpty(dir))
            {
                return;
            }
            // HasAssetDataUpdated is only read here, not reset, so a pass proceeds whenever the
            // adapter reports it as true.
            if (!CATSAssetAdapter.Singleton.HasAssetDataUpdated)
            {
                return;
            }
            // Ensuring the directory first gives the template copies below a folder that exists.
            // If that fails, the whole pass is skipped with no log entry from this method.
            if (!WHelper.EnsureDirectory(dir))
            {
                return;
            }
            //export
            try
            {
                // Each call reuses the exporter and row map kept from earlier passes, so files are
                // recreated only on the first pass or after a change of directory or field flag.
                this.DoExportStockFund(dir);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "stock fund dbf export to " + dir + " exception: " + ex.Message);
            }
            try
            {
                this.DoExportStockFundEx(dir);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "stock fundEx dbf export to " + dir + " exception: " + ex.Message);
            }
            try
            {
                this.DoExportStockPos(dir);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "stock position dbf export to " + dir + " exception: " + ex.Message);
            }
            try
            {
                // The credit fund and EQD fund calls are the only ones that take the all-fields
                // flags read from settings in the loop.
                this.DoExportCreditFund(dir, isOutputAllCreditFundField);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "credit fund dbf export to " + dir + " exception: " + ex.Message);
            }
            try
            {
                this.DoExportCreditPos(dir);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "credit position dbf export to " + dir + " exception: " + ex.Message);
            }
            try
            {
                // Futures and oversea futures write positions before funds. Each file has its own
                // exporter and map, so the order only affects the sequence of work and log
                // entries.
                this.DoExportFuturePos(dir);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "future position dbf export to " + dir + " exception: " + ex.Message);
            }
            try
            {
                this.DoExportFutureFund(dir);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "future fund dbf export to " + dir + " exception: " + ex.Message);
            }
            try
            {
                this.DoExportOverseaFuturePos(dir);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "oversea future position dbf export to " + dir + " exception: " + ex.Message);
            }
            try
            {
                this.DoExportOverseaFutureFund(dir);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "oversea future fund dbf export to " + dir + " exception: " + ex.Message);
            }
            try
            {
                this.DoExportYLGESSFund(dir);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "ylgess fund dbf export to " + dir + " exception: " + ex.Message);
            }
            try
            {
                this.DoExportYLGESSPosition(dir);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "ylgess position dbf export to " + dir + " exception: " + ex.Message);
            }
            try
            {
                this.DoExportOptionFund(dir);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "option fund dbf export to " + dir + " exception: " + ex.Message);
            }
            try
            {
                this.DoExportOptionPos(dir);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "option pos dbf export to " + dir + " exception: " + ex.Message);
            }
            try
            {
                this.DoExportEQDFund(dir, isOutputAllEqdFundField);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "eqd fund dbf export to " + dir + " exception: " + ex.Message);
            }
            try
            {
                this.DoExportEQDPos(dir);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "eqd pos dbf export to " + dir + " exception: " + ex.Message);
            }
            try
            {
                // SWAP fund and position failures are logged with their own message text, separate
                // from the eqd entries above.
                this.DoExportSWAPFund(dir);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "tordavex fund dbf export to " + dir + " exception: " + ex.Message);
            }
            try
            {
                this.DoExportSWAPPos(dir);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "tordavex pos dbf export to " + dir + " exception: " + ex.Message);
            }
        }
    }
}
