/*
 * Writes today's stock positions to a CSV file in a relative StrategyOpenClose folder, and reads
 * that file back as a dictionary of values keyed by row fields. DoDump exports at most once per
 * day. If the dated file already exists it reports false. Otherwise it exports at once when
 * CATSAssetAdapter reports updated asset data, or it waits for the first asset update event.
 * LoadDump and DoDump build the same path from the current local date, so they find the same file
 * only when called on the same day.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using WCATSWPF.CATSAdapter;
using CATSBizManager_CSharp;
using WCATSCS.Utils.CSVFile;

using WCATSWPF.ViewModel.Mine;
using WCATSWPF.Helper;


namespace WCATSWPF.ViewModel.Strategy.StrategyOpenClose
{
    /// <summary>
    /// positions_yyyyMMdd.csv
    /// </summary>
    public class PositionDump
    {
        /// <summary>
        /// Holds the asset update handler so the lambda can unregister itself by reference on its
        /// first call.
        /// </summary>
        private EventHandler _AssetUpdateHandler;

        public PositionDump()
        {
        }

        /// <summary>
        /// 導出當前持倉為csv文件，文件名 positions_yyyyMMdd.csv<br/>
        /// callback bool  是否需要退出程序<br/>
        /// </summary>
        public void DoDump(Action<bool> callback)
        {
            // If today's file already exists, the method returns false and leaves the file
            // untouched, so a second call on the same day never rewrites it.
            if (File.Exists(Path.Combine(GetDir(), GetExportFileName())))
            {
                callback?.Invoke(false);
                return;
            }

            // When data is already available, the export runs on the caller's thread. Otherwise
            // the callback runs later, inside whichever call raises the asset update.
            if (CATSAssetAdapter.Singleton.HasAssetDataUpdated)
            {
                callback?.Invoke(ExportToCSV(Path.Combine(GetDir(), GetExportFileName())));
            }
            else
            {
                CATSAssetAdapter.Singleton.RegisterAssetUpdate(_AssetUpdateHandler = (o, e) =>
                {
                    // Unregistering first makes this a one-shot handler, so later asset updates do
                    // not export again.
                    CATSAssetAdapter.Singleton.UnRegisterAssetUpdate(_AssetUpdateHandler);
                    callback?.Invoke(ExportToCSV(Path.Combine(GetDir(), GetExportFileName())));
                });
            }
        }

        /// <summary>
        /// 導入 positions_yyyyMMdd.csv文件
        /// 讀取保存的部位（本金）
        /// </summary>
        /// <returns></returns>
        public IDictionary<string, double> LoadDump()
        {
            Dictionary<string, double> dic = new Dictionary<string, double>();

            // A missing file gives an empty dictionary, not null.
            string fileName = Path.Combine(GetDir(), GetExportFileName());
            if (File.Exists(fileName))
            {
                using (var csv = new CSVReader(fileName, ',', '"', false))
                {
                    List<string[]> lines = csv.Lines().Where(x => x.Length > 0).ToList();
                    if (lines != null && lines.Count > 0)
                    {
                        lines.ForEach(x =>
                        {
                            // Only five-field rows count. The key joins the first three fields and
                            // the fourth read as an int (0 when it is not one) with underscores,
                            // and the value is the fifth field. For example, a,b,c,7,1.5 gives key
                            // a_b_c_7 with value 1.5, and a,b,c,x,1.5 gives a_b_c_0.
                            if (x.Length == 5)
                            {
                                try
                                {
                                    int feeType = x[3].IsInt() ? x[3].ToInt() : 0;
                                    string key = $"{x[0]}_{x[1]}_{x[2]}_{feeType}";
                                    // double.Parse uses the current culture. A FormatException
                                    // drops only this row, and a repeated key keeps the last row's
                                    // value.
                                    double val = double.Parse(x[4]);
                                    dic[key] = val;
                                }
                                catch (FormatException)
                                {
                                }
                            }
                        });
                    }
                }
            }

            return dic;
        }

        private string GetExportFileName()
        {
            // Uses the local date, so a file written before midnight is not found by calls made
            // after it.
            return "positions_" + DateTime.Now.ToString("yyyyMMdd") + ".csv";
        }

        private string GetDir()
        {
            // A relative path, resolved against the process's current directory.
            return "StrategyOpenClose";
        }



        /// <summary>
        /// Strips every comma so the value cannot split into extra CSV fields. Null or empty input
        /// gives an empty string.
        /// </summary>
        private static string RemoveDot(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            return text.Replace(",", "");
        }

        #region private method




        /// <summary>
        /// 導出當前股票持倉至csv文件
        /// </summary>
        private bool ExportToCSV(string fileName)
        {
            // This call is outside the try, so any exception here reaches the caller instead of
            // turning into false.
            WHelper.EnsureDirectory(fileName);

            try
            {
                // 使用StreamWriter來寫入CSV文件
                using (StreamWriter writer = new StreamWriter(fileName, false, Encoding.UTF8))
                {
                    var posCollection = CATSAssetAdapter.Singleton.GetPositionCollection();

                    //獲得用於多線程添加部位、計算的Lock對象
                    lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
                        foreach (BasePositionViewModel item in posCollection)
                        {
                            // Only stock accounts are written. Each row is AccountType, Account,
                            // SymbolFull, quantity, cost price.
                            if (CATSBizBase.IsStockAcct(item.AccountType))
                            {
                                var stock = item as AccountStockPositionViewModel;

                                StringBuilder sb = new StringBuilder();
                                sb.Append(stock.AccountType).Append(",");
                                sb.Append(stock.Account).Append(",");
                                sb.Append(stock.SymbolFull).Append(",");
                                // Writes the opening quantity unless it is zero, then the enabled
                                // quantity instead. For example, BeginQty 0 with EnabledQty 500
                                // writes 500.
                                sb.Append(stock.BeginQty != 0 ? stock.BeginQty : stock.EnabledQty).Append(",");
                                sb.Append(RemoveDot(stock.CostPrice.ToString())).Append(",");

                                // Drops the comma appended after the last field.
                                sb.Remove(sb.Length - 1, 1);
                                writer.WriteLine(sb.ToString());
                            }
                        }
                }
                // Reached only after the writer has been disposed, so true means the file was
                // fully written and closed.
                return true;
            }
            catch (Exception)
            {
                // A partial file would block any later export for the day; the callback gets false.
                try { File.Delete(fileName); } catch (Exception) { }
                return false;
            }
        }


        #endregion //end private method
    }
}
