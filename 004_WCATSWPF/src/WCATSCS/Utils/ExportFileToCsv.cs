/*
 * Writes account positions, funds, daily transaction statistics, stock orders and instructions
 * into per-day CSV files in a given directory. Every export follows the same cycle. First it
 * builds the target name Prefix_yyyy-MM-dd.csv. BackupFile then renames any existing copy after
 * its last write time and deletes other files of that day sharing the prefix. Fresh content is
 * written to a sibling .tmp file, and TryMoveFile puts the .tmp in place of the target.
 * Asset-based exports run only while CATSAssetAdapter reports updated asset data, and the order
 * export only while CATSOrderUpdateExAdapter reports updated orders. Fund and position snapshots
 * are copied under the adapter's collection lock and then formatted by ExportData, while the order
 * CSV rows are composed here.
 */
using CATSBizManager_CSharp;
using System.Runtime.CompilerServices;
using System.Text;
using System.IO;
using WCATSWPF;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.Const;
using WCATSWPF.Common.Converter;
using WCATSWPF.DataModel;
using WCATSWPF.Common;

namespace WCATSCS.Utils
{
    /// <summary>
    /// Only static members and no fields, so every call reads the adapters' current data and the
    /// file system afresh.
    /// </summary>
    public class ExportFileToCsv
    {
        /// <summary>
        /// Replaces dstFile with fileTmp by deleting and then moving. An exception on either step
        /// is logged, followed by a pause and another attempt, for at most 10 attempts. After the
        /// tenth failure the method returns without reporting and the .tmp file stays where it is.
        /// A later export of the same kind on the same day deletes it in BackupFile, because its
        /// name starts with the same prefix.
        /// </summary>
        private static void TryMoveFile(string fileTmp, string dstFile)
	    {
		    // 比較危險的方法但不知道有沒有別的，只能盡可能嘗試覆寫0.5秒
		    for(int i=0; i<10; ++i)
		    {
                try
                {
                    // The delete comes first because File.Move throws when the destination already
                    // exists. If the delete succeeds but the move fails, the next attempt finds no
                    // destination and only repeats the move.
                    if (File.Exists(dstFile))
                        File.Delete(dstFile);

                    File.Move(fileTmp, dstFile);
                }
                catch (Exception ex)
                {
                    // Logged at Debug level and swallowed, so a locked target never aborts the
                    // exports that follow.
                    WHelper.AppendEventLog(LogLevel.Debug, "export temp file fail:{0}", ex);
                    Thread.Sleep(50);
                    continue; 
                }

			    // Reached only when both steps succeeded in this attempt; the catch's continue
			    // skips it so a failure loops again.
			    break;
		    }
	    }

        /// <summary>
        /// Runs the exports in a fixed sequence: position files, fund files, the daily statistics
        /// file, then the stock order file. A failed move of one file does not stop the next. An
        /// exception thrown by a writer or its data source is not caught here, though, and skips
        /// all later exports.
        /// </summary>
        public static void ExportPosFundOrdersToCsv(string dir)
        {
            // A null or empty directory turns exporting off: nothing is written and no update flag
            // is read.
            if (string.IsNullOrEmpty(dir))
                return;

            // All 17 exports in this block share this one gate, including the daily transaction
            // statistics computed from order data. When the flag is false none of these files is
            // touched, even if they are missing.
            if (CATSAssetAdapter.Singleton.HasAssetDataUpdated)
            {
                #region Export StockPosition To CSV
                // The target is dir, a backslash, and StockPosition_ plus today's local date in
                // yyyy-MM-dd, so each kind has one current file per day.
                string GetStockPositionFileFullPath = string.Format("{0}\\StockPosition_{1}.csv", dir, DateTime.Now.ToString("yyyy-MM-dd"));
                // The same name without extension is the prefix BackupFile uses both to name the
                // backup and to choose which files to delete. No prefix in this class starts
                // another one (OverseaFuture_Position_ versus FuturePosition_, for example), so
                // the cleanup for one kind never removes another kind's files.
                string GetStockPositionFileLikeStr = string.Format("StockPosition_{0}", DateTime.Now.ToString("yyyy-MM-dd"));
                // Backup must run before the write. It moves the existing file aside, so the
                // target normally no longer exists and TryMoveFile's first attempt succeeds.
                BackupFile(dir, GetStockPositionFileFullPath, GetStockPositionFileLikeStr);
                // Content goes to a .tmp sibling first, so a reader opening the .csv sees either
                // the previous file or the complete new one.
                var GetStockPositionTmpFileFullPath = GetStockPositionFileFullPath + ".tmp";
                WriteStockPositionToCsv(GetStockPositionTmpFileFullPath);
                TryMoveFile(GetStockPositionTmpFileFullPath, GetStockPositionFileFullPath);
                #endregion

                #region Exporst CreditPosition To CSV
                // Credit positions get their own file; WriteStockPositionToCsv leaves them out, so
                // each position lands in one file only.
                string GetCreditPositionFileFullPath = string.Format("{0}\\CreditPosition_{1}.csv", dir, DateTime.Now.ToString("yyyy-MM-dd"));
                string GetCreditPositionFileLikeStr = string.Format("CreditPosition_{0}", DateTime.Now.ToString("yyyy-MM-dd"));
                BackupFile(dir, GetCreditPositionFileFullPath, GetCreditPositionFileLikeStr);
                var GetCreditPositionTmpFileFullPath = GetCreditPositionFileFullPath + ".tmp";
                WriteCreditPositionToCsv(GetCreditPositionTmpFileFullPath);
                TryMoveFile(GetCreditPositionTmpFileFullPath, GetCreditPositionFileFullPath);
                #endregion

                #region Export FuturePosition To CSV
                string GetFuturePositionFileFullPath = string.Format("{0}\\FuturePosition_{1}.csv", dir, DateTime.Now.ToString("yyyy-MM-dd"));
                string GetFuturePositionFileLikeStr = string.Format("FuturePosition_{0}", DateTime.Now.ToString("yyyy-MM-dd"));
                BackupFile(dir, GetFuturePositionFileFullPath, GetFuturePositionFileLikeStr);
                var GetFuturePositionTmpFileFullPath = GetFuturePositionFileFullPath + ".tmp";
                WriteFuturePositionToCsv(GetFuturePositionTmpFileFullPath);
                TryMoveFile(GetFuturePositionTmpFileFullPath, GetFuturePositionFileFullPath);
                #endregion

                #region Export OverseaFuture_Position To CSV
                // Positions of oversea futures are written apart from domestic FuturePosition,
                // each through its own ExportData formatter.
                string GetOverseaFuture_PositionFileFullPath = string.Format("{0}\\OverseaFuture_Position_{1}.csv", dir, DateTime.Now.ToString("yyyy-MM-dd"));
                string GetOverseaFuture_PositionFileLikeStr = string.Format("OverseaFuture_Position_{0}", DateTime.Now.ToString("yyyy-MM-dd"));
                BackupFile(dir, GetOverseaFuture_PositionFileFullPath, GetOverseaFuture_PositionFileLikeStr);
                var GetOverseaFuture_PositionTmpFileFullPath = GetOverseaFuture_PositionFileFullPath + ".tmp";
                WriteOverseaFuturePositionToCsv(GetOverseaFuture_PositionTmpFileFullPath);
                TryMoveFile(GetOverseaFuture_PositionTmpFileFullPath, GetOverseaFuture_PositionFileFullPath);
                #endregion

                #region Export OptionPosition To CSV
                string GetOptionPositionFileFullPath = string.Format("{0}\\OptionPosition_{1}.csv", dir, DateTime.Now.ToString("yyyy-MM-dd"));
                string GetOptionPositionFileLikeStr = string.Format("OptionPosition_{0}", DateTime.Now.ToString("yyyy-MM-dd"));
                BackupFile(dir, GetOptionPositionFileFullPath, GetOptionPositionFileLikeStr);
                var GetOptionPositionTmpFileFullPath = GetOptionPositionFileFullPath + ".tmp";
                WriteOptionPositionToCsv(GetOptionPositionTmpFileFullPath);
                TryMoveFile(GetOptionPositionTmpFileFullPath, GetOptionPositionFileFullPath);
                #endregion

                #region Export EQDPosition To CSV
                // EQD and SWAP positions come from the same view model type; their writers tell
                // them apart by account type.
                string GetEQDPositionFileFullPath = string.Format("{0}\\EQDPosition_{1}.csv", dir, DateTime.Now.ToString("yyyy-MM-dd"));
                string GetEQDPositionFileLikeStr = string.Format("EQDPosition_{0}", DateTime.Now.ToString("yyyy-MM-dd"));
                BackupFile(dir, GetEQDPositionFileFullPath, GetEQDPositionFileLikeStr);
                var GetEQDPositionTmpFileFullPath = GetEQDPositionFileFullPath + ".tmp";
                WriteEQDPositionToCsv(GetEQDPositionTmpFileFullPath);
                TryMoveFile(GetEQDPositionTmpFileFullPath, GetEQDPositionFileFullPath);
                #endregion

                #region Export SWAPPosition To CSV
                string GetSWAPPositionFileFullPath = string.Format("{0}\\SWAPPosition_{1}.csv", dir, DateTime.Now.ToString("yyyy-MM-dd"));
                string GetSWAPPositionFileLikeStr = string.Format("SWAPPosition_{0}", DateTime.Now.ToString("yyyy-MM-dd"));
                BackupFile(dir, GetSWAPPositionFileFullPath, GetSWAPPositionFileLikeStr);
                var GetSWAPPositionTmpFileFullPath = GetSWAPPositionFileFullPath + ".tmp";
                WriteSWAPPositionToCsv(GetSWAPPositionTmpFileFullPath);
                TryMoveFile(GetSWAPPositionTmpFileFullPath, GetSWAPPositionFileFullPath);
                #endregion

                #region Exports StockFund To CSV
                // Fund files follow the position files; each fund writer reads the fund collection
                // under its lock instead of the position collection.
                string GetStockFundFileFullPath = string.Format("{0}\\StockFund_{1}.csv", dir, DateTime.Now.ToString("yyyy-MM-dd"));
                string GetStockFundFileLikeStr = string.Format("StockFund_{0}", DateTime.Now.ToString("yyyy-MM-dd"));
                BackupFile(dir, GetStockFundFileFullPath, GetStockFundFileLikeStr);
                var GetStockFundTmpFileFullPath = GetStockFundFileFullPath + ".tmp";
                WriteStockFundToCsv(GetStockFundTmpFileFullPath);
                TryMoveFile(GetStockFundTmpFileFullPath, GetStockFundFileFullPath);
                #endregion

                #region Exports CreditFund To CSV
                string GetCreditFundFileFullPath = string.Format("{0}\\CreditFund_{1}.csv", dir, DateTime.Now.ToString("yyyy-MM-dd"));
                string GetCreditFundFileLikeStr = string.Format("CreditFund_{0}", DateTime.Now.ToString("yyyy-MM-dd"));
                BackupFile(dir, GetCreditFundFileFullPath, GetCreditFundFileLikeStr);
                var GetCreditFundTmpFileFullPath = GetCreditFundFileFullPath + ".tmp";
                WriteCreditFundToCsv(GetCreditFundTmpFileFullPath);
                TryMoveFile(GetCreditFundTmpFileFullPath, GetCreditFundFileFullPath);
                #endregion

                #region Exports FutureFund To CSV
                string GetFutureFundFileFullPath = string.Format("{0}\\FutureFund_{1}.csv", dir, DateTime.Now.ToString("yyyy-MM-dd"));
                string GetFutureFundFileLikeStr = string.Format("FutureFund_{0}", DateTime.Now.ToString("yyyy-MM-dd"));
                BackupFile(dir, GetFutureFundFileFullPath, GetFutureFundFileLikeStr);
                var GetFutureFundTmpFileFullPath = GetFutureFundFileFullPath + ".tmp";
                WriteFutureFundToCsv(GetFutureFundTmpFileFullPath);
                TryMoveFile(GetFutureFundTmpFileFullPath, GetFutureFundFileFullPath);
                #endregion

                #region Export OverseaFuture_Fund To CSV
                string GetOverseaFuture_FundFileFullPath = string.Format("{0}\\OverseaFuture_Fund_{1}.csv", dir, DateTime.Now.ToString("yyyy-MM-dd"));
                string GetOverseaFuture_FundFileLikeStr = string.Format("OverseaFuture_Fund_{0}", DateTime.Now.ToString("yyyy-MM-dd"));
                BackupFile(dir, GetOverseaFuture_FundFileFullPath, GetOverseaFuture_FundFileLikeStr);
                var GetOverseaFuture_FundTmpFileFullPath = GetOverseaFuture_FundFileFullPath + ".tmp";
                WriteOverseaFutureFundToCsv(GetOverseaFuture_FundTmpFileFullPath);
                TryMoveFile(GetOverseaFuture_FundTmpFileFullPath, GetOverseaFuture_FundFileFullPath);
                #endregion

                #region Export YLGESSFund To CSV
                string GetYLGESSFundFileFullPath = string.Format("{0}\\YLGESSFund_{1}.csv", dir, DateTime.Now.ToString("yyyy-MM-dd"));
                string GetYLGESSFundFileLikeStr = string.Format("YLGESSFund_{0}", DateTime.Now.ToString("yyyy-MM-dd"));
                BackupFile(dir, GetYLGESSFundFileFullPath, GetYLGESSFundFileLikeStr);
                var GetYLGESSFundTmpFileFullPath = GetYLGESSFundFileFullPath + ".tmp";
                WriteYLGESSFundToCsv(GetYLGESSFundTmpFileFullPath);
                TryMoveFile(GetYLGESSFundTmpFileFullPath, GetYLGESSFundFileFullPath);
                #endregion

                #region Export YLGESSPosition To CSV
                // Only positions whose IsDefer is true go into this file.
                string GetYLGESSPositionFileFullPath = string.Format("{0}\\YLGESSPosition_{1}.csv", dir, DateTime.Now.ToString("yyyy-MM-dd"));
                string GetYLGESSPositionFileLikeStr = string.Format("YLGESSPosition_{0}", DateTime.Now.ToString("yyyy-MM-dd"));
                BackupFile(dir, GetYLGESSPositionFileFullPath, GetYLGESSPositionFileLikeStr);
                var GetYLGESSPositionTmpFileFullPath = GetYLGESSPositionFileFullPath + ".tmp";
                WriteYLGESSPositionToCsv(GetYLGESSPositionTmpFileFullPath);
                TryMoveFile(GetYLGESSPositionTmpFileFullPath, GetYLGESSPositionFileFullPath);
                #endregion

                #region Exports OptionFund To CSV
                string GetOptionFundFileFullPath = string.Format("{0}\\OptionFund_{1}.csv", dir, DateTime.Now.ToString("yyyy-MM-dd"));
                string GetOptionFundFileLikeStr = string.Format("OptionFund_{0}", DateTime.Now.ToString("yyyy-MM-dd"));
                BackupFile(dir, GetOptionFundFileFullPath, GetOptionFundFileLikeStr);
                var GetOptionFundTmpFileFullPath = GetOptionFundFileFullPath + ".tmp";
                WriteOptionFundToCsv(GetOptionFundTmpFileFullPath);
                TryMoveFile(GetOptionFundTmpFileFullPath, GetOptionFundFileFullPath);
                #endregion

                #region Exports EQDFund To CSV
                string GetEQDFundFileFullPath = string.Format("{0}\\EQDFund_{1}.csv", dir, DateTime.Now.ToString("yyyy-MM-dd"));
                string GetEQDFundFileLikeStr = string.Format("EQDFund_{0}", DateTime.Now.ToString("yyyy-MM-dd"));
                BackupFile(dir, GetEQDFundFileFullPath, GetEQDFundFileLikeStr);
                var GetEQDFundTmpFileFullPath = GetEQDFundFileFullPath + ".tmp";
                WriteEQDFundToCsv(GetEQDFundTmpFileFullPath);
                TryMoveFile(GetEQDFundTmpFileFullPath, GetEQDFundFileFullPath);
                #endregion

                #region Exports SWAPFund To CSV
                string GetSWAPFundFileFullPath = string.Format("{0}\\SWAPFund_{1}.csv", dir, DateTime.Now.ToString("yyyy-MM-dd"));
                string GetSWAPFundFileLikeStr = string.Format("SWAPFund_{0}", DateTime.Now.ToString("yyyy-MM-dd"));
                BackupFile(dir, GetSWAPFundFileFullPath, GetSWAPFundFileLikeStr);
                var GetSWAPFundTmpFileFullPath = GetSWAPFundFileFullPath + ".tmp";
                WriteSWAPFundToCsv(GetSWAPFundTmpFileFullPath);
                TryMoveFile(GetSWAPFundTmpFileFullPath, GetSWAPFundFileFullPath);
                #endregion

                #region Export Transactions Statistics Daily To CSV
                // The statistics are derived from the order adapter's sub-orders, yet exported
                // under the asset-data gate, so this file refreshes only when asset data is
                // flagged as updated.
                string GetTransactionsStatisticsDailyFileFullPath = string.Format("{0}\\TransactionsStatisticsDaily_{1}.csv", dir, DateTime.Now.ToString("yyyy-MM-dd"));
                string GetTransactionsStatisticsDailyFileLikeStr = string.Format("TransactionsStatisticsDaily_{0}", DateTime.Now.ToString("yyyy-MM-dd"));
                BackupFile(dir, GetTransactionsStatisticsDailyFileFullPath, GetTransactionsStatisticsDailyFileLikeStr);
                var GetTransactionsStatisticsDailyTmpFileFullPath = GetTransactionsStatisticsDailyFileFullPath + ".tmp";
                WriteTransactionsStatisticsDailyToCsv(GetTransactionsStatisticsDailyTmpFileFullPath);
                TryMoveFile(GetTransactionsStatisticsDailyTmpFileFullPath, GetTransactionsStatisticsDailyFileFullPath);
                #endregion
            }

            // A separate gate: the order file is refreshed whenever order updates are flagged,
            // independently of the asset block above.
            if (CATSOrderUpdateExAdapter.Singleton.HasTradeOrderUpdated)
            {
                #region Export Stock Orders To CSV
                // Stock orders use the prefix StockOrder_ and the row-by-row writer
                // WriteStockOrdersToCsvEx rather than an ExportData formatter.
                string GetStockOrdersFileFullPath = string.Format("{0}\\StockOrder_{1}.csv", dir, DateTime.Now.ToString("yyyy-MM-dd"));
                string GetStockOrdersFileLikeStr = string.Format("StockOrder_{0}", DateTime.Now.ToString("yyyy-MM-dd"));
                BackupFile(dir, GetStockOrdersFileFullPath, GetStockOrdersFileLikeStr);
                var GetStockOrdersTmpFileFullPath = GetStockOrdersFileFullPath + ".tmp";
                WriteStockOrdersToCsvEx(GetStockOrdersTmpFileFullPath);
                TryMoveFile(GetStockOrdersTmpFileFullPath, GetStockOrdersFileFullPath);
                #endregion
            }
        }

        /// <summary>
        /// Same backup, temp write and move cycle as above, applied to the single instructions
        /// file.
        /// </summary>
        public static void ExportInstructionsToCsv(string dir)
        {
            if (string.IsNullOrEmpty(dir))
                return;
            // Instructions come from CATSReviewInstructionAdapter, but this export is gated by the
            // asset adapter's flag.
            if (CATSAssetAdapter.Singleton.HasAssetDataUpdated)
            {
                #region Export Instructions To CSV
                string GetInstructionsFileFullPath = string.Format("{0}\\Instructions_{1}.csv", dir, DateTime.Now.ToString("yyyy-MM-dd"));
                string GetInstructionsFileLikeStr = string.Format("Instructions_{0}", DateTime.Now.ToString("yyyy-MM-dd"));
                BackupFile(dir, GetInstructionsFileFullPath, GetInstructionsFileLikeStr);
                var GetInstructionsTmpFileFullPath = GetInstructionsFileFullPath + ".tmp";
                WriteInstructionToCsv(GetInstructionsTmpFileFullPath);
                TryMoveFile(GetInstructionsTmpFileFullPath, GetInstructionsFileFullPath);
                #endregion
            }

        }


        /// <summary>
        /// Keeps one backup per kind and day. The current file is renamed to LikeStr-HH-mm-ss.csv
        /// after its last write time, and then every other file in Dir whose name starts with
        /// LikeStr is deleted. Example: a StockFund file last written at 14:05:09 becomes
        /// StockFund_&lt;day&gt;-14-05-09.csv, and any earlier backup or leftover .tmp of that day
        /// is removed. When the original does not exist nothing happens.
        /// </summary>
        private static void BackupFile(string Dir, string OriFileFullName, string LikeStr)
        {
            if (File.Exists(OriFileFullName))
            {
                try
                {
                    FileInfo fi = new FileInfo(OriFileFullName);
                    string NewFileFullName = string.Format("{0}\\{1}-{2}.csv", Dir, LikeStr, fi.LastWriteTime.ToString("HH-mm-ss"));
                    // NewFileName must equal the name part of NewFileFullName, since the cleanup
                    // loop compares against it to spare the backup just made.
                    string NewFileName = string.Format("{0}-{1}.csv", LikeStr, fi.LastWriteTime.ToString("HH-mm-ss"));
                    // The move throws if a file with the backup name already exists or the
                    // original is locked. The catch then skips the cleanup too, and the export
                    // goes on, with TryMoveFile deleting the original.
                    File.Move(OriFileFullName, NewFileFullName);
                    DirectoryInfo di = new DirectoryInfo(Dir);
                    // Matching is by name prefix, and the prefix holds today's date. The current
                    // file (already moved), older backups and .tmp files of today all match, while
                    // files of other days are kept.
                    foreach (var bakFileInfo in di.GetFiles().Where(a => a.Name.StartsWith(LikeStr)))
                    {
                        if (string.Equals(bakFileInfo.Name, NewFileName)) continue;
                        File.Delete(bakFileInfo.FullName);
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged and swallowed, so a lost backup never stops the export.
                    WHelper.AppendEventLog(LogLevel.Debug, "Backup file fail:{0}", ex);
                }
            }
        }


        /// <summary>
        /// Writes the daily statistics computed from all sub-orders of the order adapter.
        /// ExportData supplies the CSV text already formatted, so this method only streams it out.
        /// </summary>
        private static void WriteTransactionsStatisticsDailyToCsv(string fileName)
        {
            // Every writer starts with this check and writes nothing when the folder cannot be
            // created; TryMoveFile then finds no .tmp file and spends its attempts failing.
            if (false == EnsureDirectory(fileName))
                return;

            // Append is false, so a leftover .tmp from an earlier run is overwritten.
            // Encoding.UTF8 writes a byte-order mark at the start of the file.
            using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                var transDailyDataList = ExportData.GetTransactionsStatisticsDailyCSVData(WCATSWPF.ViewModel.Mine.TransactionsStatisticsDaily.CalExecStatisDatas(CATSOrderUpdateExAdapter.Singleton.SubOrders(), false));
                foreach (var i in transDailyDataList)
                {
                    // Write rather than WriteLine, so any line breaks must already be part of the
                    // strings ExportData returns.
                    sw.Write(i);
                }
            }
        }

        /// <summary>
        /// Returns an empty string for null, empty or whitespace-only symbols, so the Code column
        /// stays blank and WHelper.RipExchange never sees such input.
        /// </summary>
        private static string SymbolFullToSymbol(string symbolFull)
        {
            if (symbolFull.IsNullOrEmptyOrWhiteSpace())
                return string.Empty;
            return WHelper.RipExchange(symbolFull);
        }

        /// <summary>
        /// Same guard as SymbolFullToSymbol, for the Name column, which otherwise comes from
        /// WHelper.GetCommodityName.
        /// </summary>
        private static string SymbolFullToName(string symbolFull)
        {
            if (symbolFull.IsNullOrEmptyOrWhiteSpace())
                return string.Empty;
            return WHelper.GetCommodityName(symbolFull);
        }

        /// <summary>
        /// Makes sure the folder for fileName exists and reports whether it does. A path with an
        /// extension is treated as a file and its directory is checked, while a path without one is
        /// treated as the directory itself. For out\X.csv.tmp the extension is .tmp, so out is
        /// checked.
        /// </summary>
        public static bool EnsureDirectory(string fileName)
        {
            string path = fileName;
            if (!string.IsNullOrEmpty(Path.GetExtension(fileName)))
                path = Path.GetDirectoryName(fileName);
            // Creation errors are swallowed and the final Directory.Exists decides the result. A
            // bare file name yields an empty directory, which CreateDirectory rejects, so the
            // result is false.
            try
            {
                // An existing folder returns true at once, without the second check.
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                else
                    return true;
            }
            catch (Exception) { }
            return Directory.Exists(path);
        }

        /// <summary>
        /// Stock account funds: filters the adapter's fund collection to AccountStockFundViewModel
        /// items and passes them to ExportData.GetStockFundCSVData.
        /// </summary>
        private static void WriteStockFundToCsv(string fundFile)
        {
            if (false == EnsureDirectory(fundFile))
                return;

            using (StreamWriter sw = new StreamWriter(fundFile, false, Encoding.UTF8))
            {
                IEnumerable<AccountStockFundViewModel> fundlist = null;
                // ToList inside the lock takes the snapshot while the collection is guarded.
                // Without it the Where would run lazily during formatting, after the lock is
                // released.
                lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                {
                    // The is test keeps items of that type and its subclasses, and Cast then types
                    // them. An empty collection gives an empty list, and ExportData decides what
                    // is written for it.
                    fundlist = CATSAssetAdapter.Singleton.GetFundCollection().Where(x => x is AccountStockFundViewModel).Cast<AccountStockFundViewModel>().ToList();
                }
                foreach (var i in ExportData.GetStockFundCSVData(fundlist))
                {
                    sw.Write(i);
                }
            }
        }

        /// <summary>
        /// Credit account funds, selected by type and formatted by ExportData.GetCreditFundCSVData.
        /// </summary>
        private static void WriteCreditFundToCsv(string fundFile)
        {
            if (false == EnsureDirectory(fundFile))
                return;

            using (StreamWriter sw = new StreamWriter(fundFile, false, Encoding.UTF8))
            {
                IEnumerable<AccountCreditFundViewModel> fundlist = null;
                lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                {
                    fundlist = CATSAssetAdapter.Singleton.GetFundCollection().Where(x => x is AccountCreditFundViewModel).Cast<AccountCreditFundViewModel>().ToList();
                }
                foreach (var i in ExportData.GetCreditFundCSVData(fundlist))
                {
                    sw.Write(i);
                }
            }
        }

        /// <summary>
        /// The fund writers differ only in the view model type they select and the ExportData
        /// formatter they call; all take the same fund lock.
        /// </summary>
        private static void WriteFutureFundToCsv(string fundFile)
        {
            if (false == EnsureDirectory(fundFile))
                return;

            using (StreamWriter sw = new StreamWriter(fundFile, false, Encoding.UTF8))
            {
                IEnumerable<AccountFutureFundViewModel> fundlist = null;
                lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                {
                    fundlist = CATSAssetAdapter.Singleton.GetFundCollection().Where(x => x is AccountFutureFundViewModel).Cast<AccountFutureFundViewModel>().ToList();
                }
                foreach (var i in ExportData.GetFutureFundCSVData(fundlist))
                {
                    sw.Write(i);
                }
            }
        }

        private static void WriteOverseaFutureFundToCsv(string fundFile)
        {
            if (false == EnsureDirectory(fundFile))
                return;
            using (StreamWriter sw = new StreamWriter(fundFile, false, Encoding.UTF8))
            {
                IEnumerable<AccountOverseaFutureFundViewModel> fundlist = null;
                lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                {
                    fundlist = CATSAssetAdapter.Singleton.GetFundCollection().Where(x => x is AccountOverseaFutureFundViewModel).Cast<AccountOverseaFutureFundViewModel>().ToList();
                }
                foreach (var i in ExportData.GetOverseaFutureFundCSVData(fundlist))
                {
                    sw.Write(i);
                }
            }
        }

        /// <summary>
        /// Funds of type AccountYLGESSFundViewModel; no further filter is applied, unlike the
        /// matching position export.
        /// </summary>
        private static void WriteYLGESSFundToCsv(string fundFile)
        {
            if (false == EnsureDirectory(fundFile))
                return;

            using (StreamWriter sw = new StreamWriter(fundFile, false, Encoding.UTF8))
            {
                IEnumerable<AccountYLGESSFundViewModel> fundlist = null;
                lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                {
                    fundlist = CATSAssetAdapter.Singleton.GetFundCollection().Where(x => x is AccountYLGESSFundViewModel).Cast<AccountYLGESSFundViewModel>().ToList();
                }
                foreach (var i in ExportData.GetYLGESSFundCSVData(fundlist))
                {
                    sw.Write(i);
                }
            }
        }

        /// <summary>
        /// Reads the position collection under its own lock and keeps only YLGESS positions whose
        /// IsDefer is true.
        /// </summary>
        private static void WriteYLGESSPositionToCsv(string positionFile)
        {
            if (false == EnsureDirectory(positionFile))
                return;

            using (StreamWriter sw = new StreamWriter(positionFile, false, Encoding.UTF8))
            {
                IEnumerable<AccountYLGESSPositionViewModel> positionList = null;
                lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
                {
                    positionList = CATSAssetAdapter.Singleton.GetPositionCollection().Where(x => x is AccountYLGESSPositionViewModel).Cast<AccountYLGESSPositionViewModel>().Where(p => p.IsDefer).ToList();
                }
                foreach (var i in ExportData.GetYLGESSPositionCSVData(positionList))
                {
                    sw.Write(i);
                }
            }
        }

        /// <summary>
        /// Option account funds, selected by type and formatted by ExportData.GetOptionFundCSVData.
        /// </summary>
        private static void WriteOptionFundToCsv(string fundFile)
        {
            if (false == EnsureDirectory(fundFile))
                return;

            using (StreamWriter sw = new StreamWriter(fundFile, false, Encoding.UTF8))
            {
                IEnumerable<AccountOptionFundViewModel> fundlist = null;
                lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                {
                    fundlist = CATSAssetAdapter.Singleton.GetFundCollection().Where(x => x is AccountOptionFundViewModel).Cast<AccountOptionFundViewModel>().ToList();
                }
                foreach (var i in ExportData.GetOptionFundCSVData(fundlist))
                {
                    sw.Write(i);
                }
            }
        }

        private static void WriteEQDFundToCsv(string fundFile)
        {
            if (false == EnsureDirectory(fundFile))
                return;

            using (StreamWriter sw = new StreamWriter(fundFile, false, Encoding.UTF8))
            {
                IEnumerable<AccountEQDFundViewModel> fundlist = null;
                lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                {
                    fundlist = CATSAssetAdapter.Singleton.GetFundCollection().Where(x => x is AccountEQDFundViewModel).Cast<AccountEQDFundViewModel>().ToList();
                }
                foreach (var i in ExportData.GetEQDFundCSVData(fundlist))
                {
                    sw.Write(i);
                }
            }
        }

        /// <summary>
        /// SWAP funds are selected by their own view model type, unlike SWAP positions, which share
        /// the EQD type.
        /// </summary>
        private static void WriteSWAPFundToCsv(string fundFile)
        {
            if (false == EnsureDirectory(fundFile))
                return;

            using (StreamWriter sw = new StreamWriter(fundFile, false, Encoding.UTF8))
            {
                IEnumerable<AccountSWAPFundViewModel> fundlist = null;
                lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                {
                    fundlist = CATSAssetAdapter.Singleton.GetFundCollection().Where(x => x is AccountSWAPFundViewModel).Cast<AccountSWAPFundViewModel>().ToList();
                }
                foreach (var i in ExportData.GetSWAPFundCSVData(fundlist))
                {
                    sw.Write(i);
                }
            }
        }

        //Position Export
        private static void WriteStockPositionToCsv(string fileName)
        {
            // Any credit position that also passes the stock type test is dropped here, so it is
            // written only to the CreditPosition file.
            if (false == EnsureDirectory(fileName))
                return;

            using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                IEnumerable<AccountStockPositionViewModel> positionList = null;
                lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
                {
                    positionList = CATSAssetAdapter.Singleton.GetPositionCollection().Where(x => x is AccountStockPositionViewModel).Cast<AccountStockPositionViewModel>().Where(x => !(x is AccountCreditPositionViewModel)).ToList();
                }
                foreach (var i in ExportData.GetStockPosCSVData(positionList))
                {
                    sw.Write(i);
                }
            }
        }

        private static void WriteCreditPositionToCsv(string fileName)
        {
            // Credit positions, all items of AccountCreditPositionViewModel, formatted by
            // ExportData.GetCreditPosCSVData.
            if (false == EnsureDirectory(fileName))
                return;

            using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                IEnumerable<AccountCreditPositionViewModel> positionList = null;
                lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
                {
                    positionList = CATSAssetAdapter.Singleton.GetPositionCollection().Where(x => x is AccountCreditPositionViewModel).Cast<AccountCreditPositionViewModel>().ToList();
                }
                foreach (var i in ExportData.GetCreditPosCSVData(positionList))
                {
                    sw.Write(i);
                }
            }
        }

        private static void WriteFuturePositionToCsv(string fileName)
        {
            // Futures positions of type AccountFuturePositionViewModel, read under the position
            // lock like every position writer.
            if (false == EnsureDirectory(fileName))
                return;

            using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                IEnumerable<AccountFuturePositionViewModel> positionList = null;
                lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
                {
                    positionList = CATSAssetAdapter.Singleton.GetPositionCollection().Where(x => x is AccountFuturePositionViewModel).Cast<AccountFuturePositionViewModel>().ToList();
                }
                foreach (var i in ExportData.GetFuturePosCSVData(positionList))
                {
                    sw.Write(i);
                }
            }
        }

        private static void WriteOverseaFuturePositionToCsv(string fileName)
        {
            if (false == EnsureDirectory(fileName))
                return;

            using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                IEnumerable<AccountOverseaFuturePositionViewModel> positionList = null;
                lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
                {
                    positionList = CATSAssetAdapter.Singleton.GetPositionCollection().Where(x => x is AccountOverseaFuturePositionViewModel).Cast<AccountOverseaFuturePositionViewModel>().ToList();
                }
                foreach (var i in ExportData.GetOverseaFuturePosCSVData(positionList))
                {
                    sw.Write(i);
                }
            }
        }

        private static void WriteOptionPositionToCsv(string fileName)
        {
            // Option positions, selected by type only, with no account-type filter.
            if (false == EnsureDirectory(fileName))
                return;

            using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                IEnumerable<AccountOptionPositionViewModel> positionList = null;
                lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
                {
                    positionList = CATSAssetAdapter.Singleton.GetPositionCollection().Where(x => x is AccountOptionPositionViewModel).Cast<AccountOptionPositionViewModel>().ToList();
                }
                foreach (var i in ExportData.GetOptionPosCSVData(positionList))
                {
                    sw.Write(i);
                }
            }
        }

        private static void WriteEQDPositionToCsv(string fileName)
        {
            // EQD and SWAP exports both read AccountEQDPositionViewModel items; this one keeps
            // those whose AccountType CATSBizBase.IsEQDAcct accepts.
            if (false == EnsureDirectory(fileName))
                return;

            using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                IEnumerable<AccountEQDPositionViewModel> positionList = null;
                lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
                {
                    positionList = CATSAssetAdapter.Singleton.GetPositionCollection().Where(x => x is AccountEQDPositionViewModel).Cast<AccountEQDPositionViewModel>().Where(x => CATSBizBase.IsEQDAcct(x.AccountType)).ToList();
                }
                foreach (var i in ExportData.GetEQDPosCSVData(positionList))
                {
                    sw.Write(i);
                }
            }
        }

        private static void WriteSWAPPositionToCsv(string fileName)
        {
            // Same type as the EQD export, filtered by CATSBizBase.IsSWAPAcct. A position whose
            // account type passes both checks appears in both files, and one passing neither
            // appears in none.
            if (false == EnsureDirectory(fileName))
                return;

            using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                IEnumerable<AccountEQDPositionViewModel> positionList = null;
                lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
                {
                    positionList = CATSAssetAdapter.Singleton.GetPositionCollection().Where(x => x is AccountEQDPositionViewModel).Cast<AccountEQDPositionViewModel>().Where(x => CATSBizBase.IsSWAPAcct(x.AccountType)).ToList();
                }
                foreach (var i in ExportData.GetSWAPPosCSVData(positionList))
                {
                    sw.Write(i);
                }
            }
        }

        /// <summary>
        /// Streams the lines ExportData.GetInstructionCSVData builds from
        /// CATSReviewInstructionAdapter.GetInstructions.
        /// </summary>
        private static void WriteInstructionToCsv(string fileName)
        {
            if (false == EnsureDirectory(fileName))
                return;


            using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                var instructionDataList = ExportData.GetInstructionCSVData(CATSReviewInstructionAdapter.Singleton.GetInstructions());
                foreach (var i in instructionDataList)
                {
                    sw.Write(i);
                }
            }
        }


        /// <summary>
        /// Builds the stock order CSV itself: a localized header line, then one line per order
        /// update of every valid account. Each line has 21 fields in a fixed order, so the header
        /// and the row code must be changed together or values shift under the wrong headings.
        /// </summary>
        private static void WriteStockOrdersToCsvEx(string fileName)
        {
            if (false == EnsureDirectory(fileName))
                return;

            using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                // Each field is appended with a trailing comma, and the last comma is removed
                // before the line is written.
                StringBuilder sb = new StringBuilder();
                sb.Append(ResourcesHelper.GetResource("Res_Time")).Append(",");
                sb.Append(ResourcesHelper.GetResource("Res_Account")).Append(",");
                sb.Append(ResourcesHelper.GetResource("Res_Code")).Append(",");
                sb.Append(ResourcesHelper.GetResource("Res_Name")).Append(",");
                sb.Append(ResourcesHelper.GetResource("Res_Status")).Append(",");
                sb.Append(ResourcesHelper.GetResource("Res_CompletionStatus_WanChengZhuangTai")).Append(",");
                sb.Append(ResourcesHelper.GetResource("Res_Trade")).Append(",");
                sb.Append(ResourcesHelper.GetResource("Res_OrderPrice")).Append(",");
                sb.Append(ResourcesHelper.GetResource("Res_OrderQuantity_WeiTuoLiang")).Append(",");
                sb.Append(ResourcesHelper.GetResource("Res_Volume")).Append(",");
                sb.Append(ResourcesHelper.GetResource("Res_AvgPrice")).Append(",");
                sb.Append(ResourcesHelper.GetResource("Res_ExecutionAmount")).Append(",");
                sb.Append(ResourcesHelper.GetResource("Res_NoOfOrderCancellation")).Append(",");
                sb.Append(ResourcesHelper.GetResource("Res_Type")).Append(",");
                sb.Append(ResourcesHelper.GetResource("Res_OrderNumber_DingDanHao")).Append(",");
                sb.Append(ResourcesHelper.GetResource("Res_AlgorithmID")).Append(",");
                sb.Append(ResourcesHelper.GetResource("Res_Source")).Append(",");
                sb.Append(ResourcesHelper.GetResource("Res_SourceID")).Append(",");
                sb.Append(ResourcesHelper.GetResource("Res_CATSAccount")).Append(",");
                // This header cell is a fixed string rather than a resource, so it reads the same
                // in every UI language.
                sb.Append("SymbolFull").Append(",");
                sb.Append(ResourcesHelper.GetResource("Res_Exchange")).Append(",");
                sb.Remove(sb.Length - 1, 1);
                sw.WriteLine(sb.ToString());

                // Accounts failing IsAccountValide contribute no rows; rows follow the order of
                // the account list, then the order of each account's update list.
                CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide).ToList().ForEach(acct =>
                {
                    // One converter per account, reused for all of its orders to fill the
                    // AlgorithmID column.
                    var conv = new CorrIDToSourceIDConverter();
                    List<CATSBizOrderUpdate> list = null;
                    // A return here leaves only the lambda for this account and acts like
                    // continue: an account whose order updates cannot be fetched is skipped, and
                    // the others still export.
                    if (!CATSBizManager.GetInstance().GetCatsAcctManager().GetTradeAcctOrderUpdate(acct.AcctType, acct.Account, out list))
                        return;
                    list.ForEach(order =>
                    {
                        // A fresh builder per row; reusing the header builder would carry the
                        // header text into the first row.
                        sb = new StringBuilder();
                        // A 9-character time is read as HHmmssfff: 093015123 parses to 09:30:15
                        // plus 123 ms, which the output format drops. Any other length goes
                        // through PadTime(6) and is parsed without milliseconds. Both branches
                        // output yyyy-MM-dd HH:mm:ss.
                        if (order.m_strOrderTime.Length == 9)
                            sb.Append((order.m_strOrderDate + order.m_strOrderTime).ToDateTime("yyyyMMddHHmmssfff").ToString("yyyy-MM-dd HH:mm:ss")).Append(",");
                        else
                            sb.Append((order.m_strOrderDate + order.m_strOrderTime.PadTime(6)).ToDateTime("yyyyMMddHHmmss").ToString("yyyy-MM-dd HH:mm:ss")).Append(",");
                        sb.Append(order.strAcct).Append(",");
                        sb.Append(SymbolFullToSymbol(order.m_strSymbol)).Append(",");
                        sb.Append(SymbolFullToName(order.m_strSymbol)).Append(",");
                        // The status column holds the localized name of the numeric status, with
                        // the order text in parentheses when there is any.
                        var strStatus = ResourcesHelper.GetResource(((OrderStatus)order.m_nStatus).OrderStatusToUIKey());
                        if (!string.IsNullOrEmpty(order.m_strText))
                            strStatus += string.Format("({0})", order.m_strText);
                        // Only this field goes through Helpers.EscapeCsvStr, because it can carry
                        // free text from m_strText.
                        sb.Append(Helpers.EscapeCsvStr(strStatus)).Append(",");//狀態
                        // Derived from the same numeric status as the previous column: closed when
                        // OrderIsCompleted holds, outstanding otherwise.
                        sb.Append((((OrderStatus)order.m_nStatus).OrderIsCompleted() ? ResourcesHelper.GetResource("Res_ClosedOrder") : ResourcesHelper.GetResource("Res_OutstandingOrders"))).Append(","); //委托是否结束
                        sb.Append(ResourcesHelper.GetResource(order.m_strTradeSide.TradesideToUIKey())).Append(",");
                        sb.Append(order.m_dblOrderPrice).Append(",");
                        sb.Append(order.m_nOrderQty).Append(",");
                        sb.Append(order.m_nFilledQty).Append(",");
                        sb.Append(order.m_dblAvgPrice).Append(",");
                        // The execution amount is filled quantity times average price, computed
                        // here: 300 filled at 10.5 gives 3150.
                        sb.Append(order.m_nFilledQty * order.m_dblAvgPrice).Append(",");
                        sb.Append(order.m_nCancelQty).Append(",");
                        sb.Append(ResourcesHelper.GetResource(order.m_strOrderType.OrderTypeToUIKey())).Append(",");
                        sb.Append(order.m_strOrderNo).Append(",");
                        // The converter's result for the correlation ID; 'as string' yields null
                        // for a non-string result, and appending null leaves the field empty.
                        sb.Append(conv.Convert(order.m_strCorrId, null, null, null) as string).Append(",");
                        // Source and SourceID columns: the localized correlation type, then the
                        // raw correlation ID.
                        sb.Append(ResourcesHelper.GetResource(order.m_strCorrType.CorrTypeToUIKey())).Append(",");
                        sb.Append(order.m_strCorrId).Append(",");
                        sb.Append(order.m_strCatsAcct).Append(",");
                        // The full symbol as received, next to the Code and Name columns derived
                        // from it earlier in the row.
                        sb.Append(order.m_strSymbol).Append(",");
                        // The Exchange column is taken from the full symbol by the ExtractExchange
                        // extension.
                        sb.Append(order.m_strSymbol.ExtractExchange()).Append(",");
                        // Drops the comma after the last field, so each row has 21 fields like the
                        // header.
                        sb.Remove(sb.Length - 1, 1);
                        sw.WriteLine(sb.ToString());
                    });
                });
            }
        }

        private static string ReplaceSpecialChars(string input)
        {
            if (input == null)
            {
                return "";
            }

            input = input.Replace(" ", "_x0020_");
            input = input.Replace("%", "_x0025_");
            input = input.Replace("#", "_x0023_");
            input = input.Replace("&", "_x0026_");
            input = input.Replace("/", "_x002F_");

            return input;
        }
    }
}
