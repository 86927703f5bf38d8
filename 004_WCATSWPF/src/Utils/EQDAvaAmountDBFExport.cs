/*
 * Writes EQDVavNationalNetItem entries to a DBF file on a ten-minute DispatcherTimer.
 * EQDAvaAmountExportMng is reached through its locked Singleton, and RunAutoExportThread reads the
 * settings and starts or stops the timer. Each tick launches DoExport on the thread pool unless an
 * export is still running. DoExport first refreshes the data through
 * CATSEQDAvaAmountUpdateAdapter, then passes the directory to DoExportEQDAvaAmount. That method
 * keeps one EQDAvaAmountDBFExport open plus a map from key to record index, so each
 * account-and-type pair owns one row that is appended once and overwritten later. Stopping the
 * timer closes the file and clears the map.
 */
using System;
using System.Linq;
using System.Windows.Controls;

using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.Utils
{
    class EQDAvaAmountDBFExport : DBFFileRW<ViewModel.OTC.EQDVavNationalNetItem>
    {
        public EQDAvaAmountDBFExport(string dbfFilePath)
            : base(dbfFilePath, 8)
        {
        }

        /// <summary>
        /// Writes account type, account and currency as given. RT_AVA_AMOUNT is written with two
        /// decimals when IsDoubleNotNaN accepts it, so 100 becomes "100.00"; otherwise it is
        /// written as "--".
        /// </summary>
        protected override void ToRecord(ViewModel.OTC.EQDVavNationalNetItem item)
        {
            SetField((uint)DBFEQDAvaAmountIdx.AccountType, item.AccountType);
            SetField((uint)DBFEQDAvaAmountIdx.AccountNo, item.Account);
            SetField((uint)DBFEQDAvaAmountIdx.Currency, item.Currency);
            if (item.RT_AVA_AMOUNT.IsDoubleNotNaN())
            {
                SetField((uint)DBFEQDAvaAmountIdx.RT_AVA_AMOUNT, item.RT_AVA_AMOUNT.ToDouble().ToString("0.00"));
            }
            else
            {
                SetField((uint)DBFEQDAvaAmountIdx.RT_AVA_AMOUNT, "--");
            }
        }
        
        private static string RemoveDot(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            return text.Replace(",", "");
        }
    }

    public class EQDAvaAmountExportMng
    {
        /// <summary>
        /// Every access takes _Mutext, so threads calling at the same time still get one shared
        /// instance.
        /// </summary>
        public static EQDAvaAmountExportMng Singleton
        {
            get
            {
                lock (_Mutext)
                {
                    if (_Singleton == null)
                    {
                        _Singleton = new EQDAvaAmountExportMng();
                    }

                    return _Singleton;
                }
            }
        }

        //是否开启定时器，定时执行export到DBF文件中
        public void StartTimer(bool start)
        {
            // The first enable creates the timer with the 600000 ms Interval and attaches the Tick
            // handler once. Later enables only switch the existing timer back on. DispatcherTimer
            // raises Tick on the dispatcher of the thread that created it.
            if (start)
            {
                if (_RefreshTimer == null)
                {
                    _RefreshTimer = new System.Windows.Threading.DispatcherTimer();
                    this._RefreshTimer.Tick += new EventHandler(_Timer_Tick);
                    this._RefreshTimer.Interval = TimeSpan.FromMilliseconds(EQDAvaAmountExportMng.Interval);
                    this._RefreshTimer.IsEnabled = true;
                    this._RefreshTimer.Start();
                }
                else
                {
                    _RefreshTimer.IsEnabled = true;
                }
            }
            else
            {
                // Disabling also closes the open DBF file and forgets the row indexes, so the next
                // export starts again from the empty template.
                if (_RefreshTimer != null)
                {
                    _RefreshTimer.IsEnabled = false;
                }
                CloseAll();
            }
        }

        /// <summary>
        /// IsExportFinish prevents overlap: a tick that arrives while DoExport is still running is
        /// skipped, not queued. The export runs on a pool thread, off the timer's dispatcher.
        /// </summary>
        void _Timer_Tick(object sender, EventArgs e)
        {
            if (IsExportFinish)
            {
                Task.Run(async () =>
                {
                    await DoExport();
                });
            }
        }

        private EQDAvaAmountDBFExport AmountDBFExport { get; set; }

        object _AutoExportRunMutext = new object();

        public void RunAutoExportThread()
        {
            // Settings are read fresh on each call. The export runs only when both the EQD amount
            // output option and the DBF auto-export option are on.
            SettingViewModel setting = new SettingViewModel();

            bool enable = setting.BasicSetting.IsOutPutEQDAvaAmount && setting.BasicSetting.IsDBFAutoExportEnabled;
            StartTimer(enable);
            if (enable)
            {
                // Runs one export immediately, instead of waiting for the first full ten-minute
                // interval.
                _Timer_Tick(null, null);
            }
        }

        /// <summary>
        /// The file must be closed before the reference is dropped. The index map is cleared with
        /// it because its indexes belong to the file just closed.
        /// </summary>
        private void CloseAll()
        {
            if (AmountDBFExport != null)
            {
                this.AmountDBFExport.Close();
                AmountDBFExport = null;
            }
            _AvaAmountKeyToIndex.Clear();
        }

        /// <summary>
        /// Set to false at the start of DoExport and back to true on every exit path, failures
        /// included. Any new early return must restore it, or later ticks will skip exporting.
        /// </summary>
        private bool IsExportFinish = true;
        /// <summary>
        /// Maps "account_accountType" to a zero-based record index in the current file; account A1
        /// with type X is keyed "A1_X".
        /// </summary>
        private Dictionary<string, int> _AvaAmountKeyToIndex = new Dictionary<string, int>();
        private readonly string EmptyFileDir = "DBFExport\\empty_files";
        private readonly string AvaAmountFileName = "EQDAvaAmount.dbf ";
        public EQDAvaAmountExportMng() { }
        private static object _Mutext = new object();
        private static EQDAvaAmountExportMng _Singleton = null;
        /// <summary>
        /// Timer period in milliseconds; 600000 ms is ten minutes.
        /// </summary>
        private const int Interval = 600000; 
        private System.Windows.Threading.DispatcherTimer _RefreshTimer;
        /// <summary>
        /// The refresh receives only accounts that are logged in and valid. If the refresh throws,
        /// the error is logged and nothing is written this round. A blank export directory, or one
        /// that EnsureDirectory cannot provide, also ends the round without writing.
        /// </summary>
        private async Task DoExport()
        {
            IsExportFinish = false;

            try
            {
                await CATSEQDAvaAmountUpdateAdapter.Singleton.GetVavNationalNet(CATSAccountInfoAdapter.GetAccountList()?
                    .ToList().Where(x => x.IsLogined && x.IsAccountValide).ToList());
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(Const.LogLevel.Error, "stock fund ava amount refresh exception: " + ex.Message);
                IsExportFinish = true;
                return;
            }

            SettingViewModel setting = new SettingViewModel();
            string dir = setting.BasicSetting.DBFAutoExportDirectory;
            if (string.IsNullOrEmpty(dir))
            {
                IsExportFinish = true;
                return;
            }

            if (!WHelper.EnsureDirectory(dir))
            {
                IsExportFinish = true;
                return;
            }
            try
            {
                DoExportEQDAvaAmount(dir);
            }
            catch (Exception ex)
            {
                // Write failures are logged together with the directory, and the flag is still
                // reset on the next line.
                WHelper.AppendEventLog(Const.LogLevel.Error, "stock fund dbf export to " + dir + " exception: " + ex.Message);
            }
            IsExportFinish = true;
        }

        /// <summary>
        /// A new file is started when none is open or when the directory setting has changed. The
        /// old exporter is closed, the index map is cleared, and the empty template is copied over
        /// the target, overwriting it.
        /// </summary>
        private void DoExportEQDAvaAmount(string dir)
        {
            string filePath = Path.Combine(dir, AvaAmountFileName);
            if (AmountDBFExport == null || AmountDBFExport.DbfFilePath != filePath)
            {
                if (AmountDBFExport != null)
                {
                    AmountDBFExport.Close();
                    AmountDBFExport = null;
                }
                _AvaAmountKeyToIndex.Clear();

                // EmptyFileDir is a relative path, so the template is resolved against the
                // process's current directory.
                File.Copy(Path.Combine(EmptyFileDir, AvaAmountFileName), filePath, true);
                AmountDBFExport = new EQDAvaAmountDBFExport(filePath);
            }

            foreach (ViewModel.OTC.EQDVavNationalNetItem item in CATSAdapter.CATSEQDAvaAmountUpdateAdapter.Singleton.EQDAvaAmountInfos)
            {
                // Rows are matched by account and account type. Pairs that no longer appear in
                // EQDAvaAmountInfos keep their last written row.
                string key = item.Account + "_" + item.AccountType;
                int index = _AvaAmountKeyToIndex.SafeGet(key, -1);
                if (index == -1)
                {
                    AmountDBFExport.AppendRecord(item);
                    // The stored index is GetRecordNumber() - 1, the position of the record just
                    // appended; a count of 4 stores index 3.
                    _AvaAmountKeyToIndex[key] = AmountDBFExport.GetRecordNumber() - 1;
                }
                else
                {
                    AmountDBFExport.WriteRecord(item, index);
                }
            }
        }
    }
}
