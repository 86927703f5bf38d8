/*
 * Shows an ETF's component list, with the actual quantity per stock, the locally configured
 * holding, the spread between the two, last-month price and market value. LoadData runs three
 * remote queries: ETF summary figures, the index-weight trade date, and the component rows.
 * CopyData turns those rows into ServiceOrderSource. LoadServiceOrLocalData then fills OrderSource
 * either from those service rows or from a per-ETF JSON cache file, by comparing the cache's trade
 * date with the service's. LoadFile imports a CSV of actual quantities, enriches it with prices
 * and local holdings, shows it and writes it as the cache. ResetCommand deletes the cache and
 * reloads.
 */
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Forms;
using CATSBizManager_CSharp;
using Newtonsoft.Json;
using MessageBoxUtils;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSCS.Utils.CSVFile;
using ExtensionMethods = WCATSWPF.ExtensionMethods;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    /// <summary>
    /// Raw text of one component row from the third query in LoadData, filled by column position
    /// and converted to typed values by CopyData.
    /// </summary>
    public class ETFDetailItem
    {
        public string? etfcode { get; set; }
        public string? symbol { get; set; }
        public string? realqty { get; set; }
        public string? weight { get; set; }
        public string? lastmonthprice { get; set; }
        public string? latcloseprice { get; set; }
    }
    /// <summary>
    /// State flows strService* fields and ServiceOrderSource (filled by LoadData) into OrderSource
    /// and the summary properties (set by LoadServiceOrLocalData or LoadFile).
    /// </summary>
    public class ETFDetailedListViewModel : BaseViewModel
    {
        /// <summary>
        /// Relative path format for the per-ETF cache file, with {0} replaced by _EtfSymbol. It
        /// resolves against the process working directory, the same folder LoadFile creates before
        /// writing.
        /// </summary>
        public const string FilePath = "ETFCashDiffCache\\{0}_CashDiff.json";
        
        /// <summary>
        /// 委托成交数据源
        /// </summary>
        private ObservableCollectionPlus<ETFDetailItemViewModel> _OrderSource = new ObservableCollectionPlus<ETFDetailItemViewModel>();
        /// <summary>
        /// Bound list of rows on screen. It is cleared and refilled by LoadServiceOrLocalData, or
        /// replaced by an import in LoadFile.
        /// </summary>
        public ObservableCollectionPlus<ETFDetailItemViewModel> OrderSource { get => _OrderSource; set => UpdateProperty(ref _OrderSource, value); }
        /// <summary>
        /// Component rows built from the latest service query. They are rebuilt on every LoadData,
        /// shown when the cache is not used, and give imported rows their last-month price.
        /// </summary>
        private List<ETFDetailItemViewModel> ServiceOrderSource = new List<ETFDetailItemViewModel>();

        /// <summary>
        /// Service summary values, already formatted as text. Failed or empty queries set them to
        /// empty strings, which the summary setters show as "--".
        /// </summary>
        private string strServiceLastMonthTradeDate { get; set; } = string.Empty;
        private string strServiceLastMonthClose { get; set; } = string.Empty;
        private string strServiceEtfMv { get; set; } = string.Empty;
        /// <summary>
        /// ETF code used both in the cache file name and, quote-escaped, inside the SQL text.
        /// </summary>
        private string _EtfSymbol { get; set; } = string.Empty;

        string _LastMonthClose = string.Empty;
        string _EtfMv = string.Empty;
        string _LastMonthTradeDate = string.Empty;
        /// <summary>
        /// Flag passed in by the creator and exposed for binding; nothing in this class reads it
        /// beyond raising change notification.
        /// </summary>
        private bool _IsCashDifferenceSetting;
        public bool IsCashDifferenceSetting
        {
            get => _IsCashDifferenceSetting;
            set
            {
                if (_IsCashDifferenceSetting != value)
                {
                    _IsCashDifferenceSetting = value;
                    OnPropertyChanged(nameof(IsCashDifferenceSetting));
                }
            }
        }

        /// <summary>
        /// Local holding configuration; its components are matched to rows by SymbolFull to get the
        /// held Quantity.
        /// </summary>
        private ETFHisOrderItem OrderItem { get; set; }

        /// <summary>
        /// LoadData is async void, so the constructor returns before any data has arrived and the
        /// lists start empty.
        /// </summary>
        public ETFDetailedListViewModel(ETFHisOrderItem item,string etfSymbol,bool isCashDifferenceSetting = false)
        {
            OrderItem = item;
            _EtfSymbol = etfSymbol;
            IsCashDifferenceSetting= isCashDifferenceSetting;
            LoadData();
        }

        #region RefreshCommand
        private ICommand _RefreshCommand;
        /// <summary>
        /// 刷新
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                // The command is created lazily once. CanExecute is false while IsQuerying is
                // true; LoadData asks WPF to re-check it when the queries finish.
                if (null == _RefreshCommand) _RefreshCommand = new RelayCommand((param) =>
                {
                    LoadData();
                }, (param) => !IsQuerying); ;
                return _RefreshCommand;
            }
        }
        #endregion

        #region ImportCSV
        private ICommand _ImportCSVCommand;
        public ICommand ImportCSVCommand
        {
            get
            {
                if (_ImportCSVCommand is null)
                    _ImportCSVCommand = new RelayCommand(o =>
                    {
                        // Opens the CSV import flow; the command has no CanExecute, so an import
                        // can run while a query is in progress.
                        LoadFile();
                    });
                return _ImportCSVCommand;
            }
        }
        #endregion

        #region ResetCommand
        private ICommand _ResetCommand;
        public ICommand ResetCommand
        {
            get
            {
                if (_ResetCommand is null)
                    _ResetCommand = new RelayCommand(o =>
                    {
                        // Acts only when a cache file exists for this ETF, and only after the user
                        // confirms. Reloading afterwards finds no file, so the service rows are
                        // shown.
                        var filePath = string.Format(FilePath, _EtfSymbol);
                        if (File.Exists(filePath))
                        {
                            var res = WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ETFDeleteCashDiffCacheTips"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes, true, false);
                            if (res != MessageBoxResult.Yes)
                                return;
                            File.Delete(filePath);
                            WHelper.AppendEventLog(LogLevel.Info, $"Deleted ETF Cash diff file:{filePath}");
                            LoadData();
                        }
                    });
                return _ResetCommand;
            }
        }
        #endregion

        /// <summary>
        /// Imports a CSV whose first two rows are headers and whose data rows hold stock code,
        /// exchange suffix and actual quantity. Nothing is shown or saved unless every row passes
        /// the width, content and duplicate checks.
        /// </summary>
        private void LoadFile()
        {
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.DefaultExt = "*.csv";
                dlg.AddExtension = true;
                dlg.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                dlg.CheckPathExists = true;
                dlg.Title = ResourcesHelper.GetResource("Res_Import");
                
                // Cancelling the dialog skips everything, leaving the current rows and the cache
                // untouched.
                if (dlg.ShowDialog()==DialogResult.OK && dlg.FileName!=null)
                {
                    using (var reader = new CSVReader(dlg.FileName, ',', '"'))
                    {

                        // All rows are read up front so the width check and the parsing loop can
                        // both index them.
                        List<string[]> allLines = reader.Lines().ToList();
                        List<string> message = new List<string>();
                        for (int i = 0; i < allLines.Count; i++)
                        {
                            // Only rows after the first two are column-checked. Rows 0 and 1 are
                            // header rows, may have any width, and are skipped by the parsing
                            // loop below.
                            if (allLines[i].Length != 3 && i > 1)
                            {
                                // The loop stops at the first row of the wrong width, so the
                                // message names that problem once rather than per row.
                                message.Add($"{"Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe".GetResource(WordsType.SpaceAfter)}{3}{"Res_ColumnData".GetResource(WordsType.SpaceBefore | WordsType.LowerCase)}");
                                break;
                            }
                        }
                        if (message.Count > 0)
                        {
                            // Thrown on purpose, so the catch at the end of the method shows the
                            // text to the user.
                            throw new Exception("Res_WrongDataFormatTheDetailsAreAsFollows".GetResource(WordsType.SpaceAfter | WordsType.Colon) + $"\r\n{string.Join($"\r\n", message)}");
                        }

                        StringBuilder sb = new StringBuilder();

                        var index = 2;

                        var tempOrderItems = new List<ETFDetailItemViewModel>();
                        // Every data row becomes an item, even one that fails validation. Errors are
                        // collected and the method returns before anything is committed. This way
                        // one message lists every bad row instead of stopping at the first.
                        for (int i = 2; i < allLines.Count; i++)
                        {
                            ETFDetailItemViewModel orderItem = new ETFDetailItemViewModel();

                            // index reports physical CSV rows. It counts from 3, because the
                            // first two rows are headers and are not parsed as data here.
                            index++;

                            // Both cells must be non-blank to build the symbol, with the suffix
                            // upper-cased: "600000" and "sh" give Symbol "600000.SH" and Exchange
                            // "SH".
                            if (!string.IsNullOrWhiteSpace(allLines[i][0].Trim()) && !string.IsNullOrWhiteSpace(allLines[i][1].Trim()))
                            {
                                orderItem.Symbol = allLines[i][0].Trim() + "." + allLines[i][1].Trim().ToUpper();
                                orderItem.Exchange = allLines[i][1].Trim().ToUpper();
                            }
                            else
                            {
                                if (string.IsNullOrWhiteSpace(allLines[i][0].Trim()))
                                {
                                    sb.Append(string.Format("Res_RowIndexDataOTC".GetResource(), index));
                                    sb.Append("Res_StockCodeCannotBeEmpty".GetResource());
                                    sb.Append("\r\n");
                                }
                                if (string.IsNullOrWhiteSpace(allLines[i][1].Trim()))
                                {
                                    sb.Append(string.Format("Res_RowIndexDataOTC".GetResource(), index));
                                    sb.Append("Res_StockCodesuffixemptyTips".GetResource());
                                    sb.Append("\r\n");

                                }
                            }

                            // The quantity cell must be non-blank and pass IsUint; otherwise a
                            // row-numbered error line is added and RealQty keeps its default.
                            if (!string.IsNullOrWhiteSpace(allLines[i][2]))
                            {
                                if (allLines[i][2].IsUint())
                                {
                                    orderItem.RealQty = allLines[i][2].ToInt();
                                }
                                else
                                {
                                    sb.Append(string.Format("Res_RowIndexDataOTC".GetResource(), index));
                                    sb.Append("Res_TheactualnumberTypeTips".GetResource());
                                    sb.Append("\r\n");

                                }
                            }
                            else
                            {
                                sb.Append(string.Format("Res_RowIndexDataOTC".GetResource(), index));
                                sb.Append("Res_TheactualnumberemptyTips".GetResource());
                                sb.Append("\r\n");
                            }

                            tempOrderItems.Add(orderItem);

                        }

                        // Any collected error aborts the import, with OrderSource,
                        // IsLoadServiceData and the cache file all unchanged.
                        if (sb.ToString().Length > 0)
                        {
                            WPFMessageBox.Show(sb.ToString(), "Res_Remind".GetResource(), true);
                            return;
                        }
                        else
                        {
                            //检查Symbol是否有重复
                            var duplicates = tempOrderItems.GroupBy(x => x.Symbol).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
                            // Duplicates are found on the combined symbol, so rows "600000,sh" and
                            // "600000,SH" collide because the suffix is upper-cased.
                            if (duplicates.Count > 0)
                            {
                                WPFMessageBox.Show("Res_WrongDataFormatTheDetailsAreAsFollows".GetResource(WordsType.SpaceAfter | WordsType.Colon) + "\r\n" + string.Join("\r\n", duplicates.Select(s => "Symbol重复: " + s)), "Res_Remind".GetResource(), true);
                                return;
                            }
                            else
                            {
                                // Marks that the rows on screen now come from the import rather
                                // than from the service.
                                IsLoadServiceData = false;
                                List<string> SymbolSource = new List<string>();
                                foreach (var orderItem in tempOrderItems)
                                {
                                    orderItem.ETFSymbol = _EtfSymbol;
                                    // The previous close comes from the market-data manager; when
                                    // it has no commodity for the symbol, LastClosePrice keeps its
                                    // default.
                                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(orderItem.Symbol);

                                    if (commodity != null)
                                    {
                                        orderItem.LastClosePrice = commodity.m_dblPrevClose;
                                    }
                                    // The last-month price comes from the service row of the same
                                    // symbol, and the holding quantity from the local components,
                                    // as CopyData sets them for service rows.
                                    var serviceItem = ServiceOrderSource.Find(a => a.Symbol == orderItem.Symbol);
                                    if (serviceItem != null)
                                        orderItem.LastMonthPrice = serviceItem.LastMonthPrice;
                                    var component = OrderItem?.components?.Find(a => a.SymbolFull == orderItem.Symbol);
                                    if (component != null)
                                        orderItem.Quantity = component.Quantity;

                                    SymbolSource.Add(orderItem.Symbol);
                                }

                                // The import replaces every row on screen rather than merging with
                                // rows already shown.
                                OrderSource.Clear();
                                OrderSource.AddRange(tempOrderItems);

                                double etfmv = 0;
                                // A symbol that the service rows or the local components lack
                                // keeps the ETFDetailItemViewModel default there (NaN price, 0
                                // quantity). Market value is the sum of RealQty × LastMonthPrice.
                                // For example, 1000 × 12.5 + 200 × 30 = 18,500.00.
                                OrderSource.ToList().ForEach(x =>
                                {
                                    etfmv += x.RealQty * x.LastMonthPrice;
                                    x.StockQtySpread = x.RealQty - x.Quantity;
                                });

                                // Formatted with two decimals and group separators, so 18500
                                // becomes "18,500.00" in a culture that uses commas.
                                EtfMv = etfmv.ToString("N2");

                                // The cache records the service trade date and close current at
                                // import time. LoadServiceOrLocalData later compares that date
                                // with a fresh service date to decide whether the cache is still
                                // valid. Market value is not stored; it is recomputed from the
                                // models on load.
                                ETFDetailJson etfd = new ETFDetailJson() { LastMonthTradeDate = strServiceLastMonthTradeDate, LastMonthClose = strServiceLastMonthClose };
                                etfd.Models.AddRange(OrderSource);

                                var Settings = new JsonSerializerSettings();
                                // Null properties are left out of the JSON rather than written as
                                // null.
                                Settings.NullValueHandling = NullValueHandling.Ignore;
                                string json = JsonConvert.SerializeObject(etfd, Formatting.None, Settings);

                                // Creates the same relative folder that FilePath points into, so
                                // WriteAllText does not fail on a missing directory.
                                var jsonPath = $".\\ETFCashDiffCache";
                                if (!System.IO.Directory.Exists(jsonPath))
                                {
                                    System.IO.Directory.CreateDirectory(jsonPath);
                                }

                                // Overwrites any earlier cache for this ETF.
                                File.WriteAllText(string.Format(FilePath, _EtfSymbol), json);
                                WPFMessageBox.Show("Res_CashDiffImportsuccessTips".GetResource() + ":" + string.Join(",", SymbolSource), "Res_Remind".GetResource(), true);

                            }

                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Covers the dialog, CSV read, format exception, JSON write and file errors alike;
                // each is shown as a message and the method returns.
                WPFMessageBox.Show(ex.Message, "Res_Remind".GetResource(), true);
                return;
            }
        }

        /// <summary>
        /// 是否查询中
        /// </summary>
        bool _IsQuerying;
        /// <summary>
        /// Set when the service queries start and cleared on the UI thread after the component
        /// query; it gates RefreshCommand.
        /// </summary>
        public bool IsQuerying { get => _IsQuerying; set => UpdateProperty(ref _IsQuerying, value); }

        public string LastMonthClose
        {
            get => _LastMonthClose;
            set
            {
                // Blank text and "NaN" both display as "--".
                var lastMonthClose = (value.IsNullOrEmptyOrWhiteSpace() || value == "NaN") ? "--" : value;
                UpdateProperty(ref _LastMonthClose, lastMonthClose);
            }
        }

        public string EtfMv
        {
            get => _EtfMv;
            set
            {
                // Same placeholder rule as LastMonthClose. A sum that is NaN formats to the
                // culture's NaN text, which shows as "--" only where that text is exactly "NaN".
                var etfMv = (value.IsNullOrEmptyOrWhiteSpace() || value == "NaN") ? "--" : value;
                UpdateProperty(ref _EtfMv, etfMv);
            }
        }

        public string LastMonthTradeDate
        {
            get => _LastMonthTradeDate;
            set
            {
                // Stored as given; callers pass either "yyyy-MM-dd" text or the raw service text
                // when it is not a yyyyMMdd date.
                UpdateProperty(ref _LastMonthTradeDate, value);
            }
        }

        /// <summary>
        /// Converts one raw service row into a view-model row. Every numeric field is set only when
        /// its text passes IsDoubleNotNaN, so unparsable values leave the view model's defaults in
        /// place.
        /// </summary>
        private void CopyData(ETFDetailItemViewModel vm, ETFDetailItem item)
        {
            vm.ETFSymbol = item.etfcode;
            vm.Symbol = item.symbol;
            // Prices are rounded to the symbol's own precision: with precision 2 the format is
            // "N2" and 12.3456 becomes "12.35" before being parsed back.
            var priceFormat = "N" + WHelper.GetPricePrecision(item.symbol).ToString();
            vm.Exchange= vm.Exchange =
            WHelper.ExtractExchange(item.symbol) ?? string.Empty;

            if (item.realqty.IsDoubleNotNaN())
            {
                // The quantity is rounded to a whole number through the "0" format before
                // conversion: 1234.6 gives "1235" and then 1235.
                vm.RealQty = item.realqty.ToDouble().ToString("0").ToInt(-1);
            }

            //如果有本地持仓配置
            if (OrderItem != null && OrderItem.components != null)
            {
                // With a local config, a symbol missing from it counts as 0 held, so the spread
                // equals RealQty. Without any config, Quantity and StockQtySpread keep their
                // defaults.
                var temp = OrderItem.components.Find(a => a.SymbolFull == item.symbol);
                vm.Quantity = temp == null ? 0 : temp.Quantity;
                vm.StockQtySpread = vm.RealQty - vm.Quantity;
            }

            if (item.weight.IsDoubleNotNaN())
            {
                vm.Weight = item.weight.ToDouble();
            }

            if (item.lastmonthprice.IsDoubleNotNaN())
            {
                vm.LastMonthPrice = item.lastmonthprice.ToDouble().ToString(priceFormat).ToDouble();
            }

            if (item.latcloseprice.IsDoubleNotNaN())
            {
                vm.LastClosePrice = item.latcloseprice.ToDouble().ToString(priceFormat).ToDouble();
            }

        }

        /// <summary>
        /// Runs the three queries on a worker task, then re-evaluates commands and applies the
        /// data. Because the method is async void, callers cannot await it, and exceptions thrown
        /// here are not returned to them.
        /// </summary>
        private async void LoadData()
        {
            
            await Task.Run(async () =>
            {
                // Single quotes are doubled for the SQL string literal, so "A'B" becomes "A''B".
                var etfCode = (_EtfSymbol ?? string.Empty).Replace("'", "''");
                // The debug build queries the sds tables directly; other builds use the same
                // tables with the @CATS_BJ_SDS suffix. The query returns last-month close, ETF
                // market value and last-month trade date.
                var sqlBase = CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion() ? $"select last_month_close_price,etf_mv,last_month_trade_date from sds.etf_mv where etf_code='"+ etfCode + "'"
            : $"select last_month_close_price,etf_mv,last_month_trade_date from sds.etf_mv@CATS_BJ_SDS where etf_code='" + etfCode + "'";
                List<String> paramNames = new List<string>();
                List<String> paramValues = new List<string>();
                
                // When no manager is returned, no query runs. The strService fields and
                // ServiceOrderSource keep their previous values, IsQuerying stays as it was, and
                // LoadServiceOrLocalData still runs.
                var biz = await ExteneralDataHelper.getFDBizManager();
                if (biz != null)
                {
                    // Set before the first query and cleared only inside the dispatcher callback
                    // after the third, so Refresh stays disabled across all three queries.
                    IsQuerying = true;
                    var ret = await CATSAwaitAdapter.QueryFDData(sqlBase, paramNames, paramValues, biz);
                    // The property pattern matches only a non-null result whose nRetCode is 0;
                    // anything else falls to the else branch and is logged.
                    if (ret is { nRetCode: 0 })
                    {
                        if (ret?.retVal.TableData != null && ret?.retVal.TableData.Count > 0)
                        {
                            for (int i = 0; i < ret.retVal.TableData.Count; i++)
                            {
                                List<string> temp = ret.retVal.TableData[i];
                                // Each row overwrites both values, so the last row with at least
                                // three columns wins. A shorter row clears them. Values that fail
                                // IsDoubleNotNaN leave the previous text unchanged.
                                if (temp.Count >= 3)
                                {
                                    if (temp[0].Trim().IsDoubleNotNaN())
                                        strServiceLastMonthClose = temp[0].Trim().ToDouble().ToString("N3");
                                    if (temp[1].Trim().IsDoubleNotNaN())
                                        strServiceEtfMv = temp[1].Trim().ToDouble().ToString("N2");
                                }
                                else
                                {
                                    strServiceLastMonthClose = "";
                                    strServiceEtfMv = "";
                                }
                            }
                        }
                        else
                        {
                            strServiceLastMonthClose = "";
                            strServiceEtfMv = "";
                        }
                    }
                    else
                    {
                        strServiceLastMonthClose = "";
                        strServiceEtfMv = "";
                        WHelper.AppendEventLog(LogLevel.Debug, $"Biz QueryFDData failed:{ret.nRetCode}_{ret.sErrorMsg}");
                    }

                    // Lists the distinct trade dates of the index weights for the index linked to
                    // this ETF.
                    var sqlBase1 = CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion() ? $"select unique trade_date from sds.index_weight where index_code in (select index_code from sds.etf_index where etf_code='" + etfCode + "') order by trade_date desc"
                        : $"select unique trade_date from sds.index_weight@CATS_BJ_SDS where index_code in (select index_code from sds.etf_index@CATS_BJ_SDS where etf_code='" + etfCode + "') order by trade_date desc";
                    List<String> paramNames1 = new List<string>();
                    List<String> paramValues1 = new List<string>();
                    var ret1 = await CATSAwaitAdapter.QueryFDData(sqlBase1, paramNames1, paramValues1, biz);
                    if (ret1 is { nRetCode: 0 })
                    {
                        if (ret1?.retVal.TableData != null && ret1 != null && ret1.retVal.TableData.Count > 0)
                        {
                            for (int i = 0; i < ret1.retVal.TableData.Count; i++)
                            {
                                List<string> temp = ret1.retVal.TableData[i];
                                // Each single-column row overwrites the date, so the value from
                                // the last row remains; rows of any other width clear it.
                                if (temp.Count == 1)
                                {
                                    if (temp[0].IsDateTime("yyyyMMdd"))
                                    {
                                        strServiceLastMonthTradeDate = temp[0];
                                    }
                                    else
                                    {
                                        strServiceLastMonthTradeDate = temp[0];
                                    }
                                }
                                else
                                {
                                    strServiceLastMonthTradeDate = "";
                                }
                            }
                        }
                        else
                        {
                            strServiceLastMonthTradeDate = "";
                        }
                    }
                    else
                    {
                        strServiceLastMonthTradeDate = "";
                        WHelper.AppendEventLog(LogLevel.Debug, $"Biz QueryFDData failed:{ret1?.nRetCode}_{ret1?.sErrorMsg}");
                    }

                    // Per component, real_qty is weight × etf_mv / 100 divided by the adjusted
                    // close, scaled by the adjustment factors. With both factors 1, weight 2.5,
                    // etf_mv 1,000,000 and close 12.5, real_qty is 2,000 and last_month_price is
                    // 12.5. Columns come back in the order that CopyData's source row expects by
                    // position.
                    var sqlBase2 =  CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion() ? $"select bb.index_code,aa.component_code,bb.weight*bb.etf_mv/100/aa.last_month_close_price/aa.last_month_adjfactor*aa.last_adjfactor as real_qty, bb.weight, " +
                        $"aa.last_month_close_price/aa.last_month_adjfactor*aa.last_adjfactor as last_month_price, aa.last_close_price from sds.etf_component_adj aa " +
                        $"inner join (select a.*, c.etf_mv from(select index_code, con_code, trade_date, weight from sds.index_weight) a inner join(select index_code, etf_code from sds.etf_index where etf_code = '{etfCode}') b on a.index_code = b.index_code " +
                        $"inner join(select etf_code, etf_mv from sds.etf_mv where etf_code = '{etfCode}') c on b.etf_code = c.etf_code) bb on aa.component_code = bb.con_code"
                        :
                        $"select bb.index_code,aa.component_code,bb.weight*bb.etf_mv/100/aa.last_month_close_price/aa.last_month_adjfactor*aa.last_adjfactor as real_qty, bb.weight, " +
                        $"aa.last_month_close_price/aa.last_month_adjfactor*aa.last_adjfactor as last_month_price, aa.last_close_price from sds.etf_component_adj@CATS_BJ_SDS aa " +
                        $"inner join (select a.*, c.etf_mv from(select index_code, con_code, trade_date, weight from sds.index_weight@CATS_BJ_SDS) a inner join(select index_code, etf_code from sds.etf_index@CATS_BJ_SDS where etf_code = '{etfCode}') b on a.index_code = b.index_code " +
                        $"inner join(select etf_code, etf_mv from sds.etf_mv@CATS_BJ_SDS where etf_code = '{etfCode}') c on b.etf_code = c.etf_code) bb on aa.component_code = bb.con_code";
                    List<String> paramNames2 = new List<string>();
                    List<String> paramValues2 = new List<string>();
                    // Starts as an empty result, so the continuation below can read it even before
                    // the query assigns one.
                    var retvaluse=new CRetVal<CATSFDData>();

                    await Task.Run(async () =>
                    {

                        retvaluse = await CATSAwaitAdapter.QueryFDData(sqlBase2, paramNames2, paramValues2,biz);

                    }).ContinueWith(x =>
                    {
                        // The continuation has no options, so it runs whether the query finished
                        // or faulted. Marshalling to the dispatcher keeps the list rebuild and the
                        // IsQuerying reset on the UI thread.
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            ServiceOrderSource.Clear();
                            var temp = new List<ETFDetailItemViewModel>();
                            if (retvaluse?.retVal.TableData != null)
                            {
                                if (retvaluse?.retVal.TableData.Count > 0)
                                {
                                    for (int i = 0; i < retvaluse.retVal.TableData.Count; i++)
                                    {
                                        ETFDetailItemViewModel vm = new ETFDetailItemViewModel();
                                        ETFDetailItem item = new ETFDetailItem();
                                        List<string> tempList = retvaluse.retVal.TableData[i];

                                        // A row with fewer than six columns still becomes a view
                                        // model, built from an item whose fields are all null.
                                        if (tempList.Count >= 6)
                                        {
                                            item.etfcode = tempList[0];
                                            item.symbol = tempList[1];
                                            item.realqty = tempList[2];
                                            item.weight = tempList[3];
                                            item.lastmonthprice = tempList[4];
                                            item.latcloseprice = tempList[5];

                                        }
                                        CopyData(vm, item);
                                        temp.Add(vm);
                                    }
                                    ServiceOrderSource.AddRange(temp);
                                }
                                
                            }
                                IsQuerying = false;
                        });
                    });

                    

                }
            });
            // Makes WPF re-query CanExecute, so RefreshCommand becomes enabled once IsQuerying is
            // false.
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(() => { CommandManager.InvalidateRequerySuggested(); });
            // Runs only after the worker task, including the component rebuild, has finished, so
            // ServiceOrderSource is current here.
            LoadServiceOrLocalData();


        }
        /// <summary>
        /// 是否接口加载ETF权重数据
        /// </summary>
        bool _IsLoadServiceData = true;
        /// <summary>
        /// True when the rows on screen come from the service query; false when they come from the
        /// cache file or from a CSV import.
        /// </summary>
        public bool IsLoadServiceData { get => _IsLoadServiceData; set => UpdateProperty(ref _IsLoadServiceData, value); }

        /// <summary>
        /// Chooses the data source. The cache is used when it has a valid yyyyMMdd date that is not
        /// older than the service date, or when the service date is invalid. In every other case,
        /// including no file, blank text or null deserialization, the service rows and summary are
        /// used.
        /// </summary>
        private void LoadServiceOrLocalData()
        {
            try
            {
                // Cleared first, so an exception later in the method leaves the list empty rather
                // than half-filled.
                OrderSource.Clear();
                if (File.Exists(string.Format(FilePath, _EtfSymbol)))
                {
                    string json = File.ReadAllText(string.Format(FilePath, _EtfSymbol));
                    if (!json.IsNullOrEmptyOrWhiteSpace())
                    {
                        ETFDetailJson etfd = JsonConvert.DeserializeObject<ETFDetailJson>(json);

                        if (etfd != null)
                        {
                            if (etfd.LastMonthTradeDate.IsDateTime("yyyyMMdd"))
                            {
                                if (strServiceLastMonthTradeDate.IsDateTime("yyyyMMdd"))
                                {
                                    // Both dates are parsed exactly as yyyyMMdd. An equal or later
                                    // cache date keeps the cached rows; only a strictly later
                                    // service date switches to the service data.
                                    var jsonDate = DateTime.ParseExact(etfd.LastMonthTradeDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                    var serviceDate= DateTime.ParseExact(strServiceLastMonthTradeDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                        //服务器的交易日期早于上次的交易日，加载上次的数据
                                        if (jsonDate.CompareTo(serviceDate) >= 0)
                                        {

                                            // Shown as "yyyy-MM-dd"; the cached close is used as
                                            // stored, subject to the "--" placeholder rule.
                                            LastMonthTradeDate = DateTime.ParseExact(etfd.LastMonthTradeDate, "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture).ToString("yyyy-MM-dd");
                                            LastMonthClose = etfd.LastMonthClose;
                                            OrderSource.InsertRange(etfd.Models);
                                            double etfmv = 0;
                                            etfd.Models.ForEach(x =>
                                            {
                                                // Market value is recomputed from the cached
                                                // quantities and prices rather than taken from the
                                                // service.
                                                etfmv += x.RealQty * x.LastMonthPrice;
                                            });

                                            EtfMv = etfmv.ToString("N2");
                                            IsLoadServiceData = false;
                                        }
                                        else
                                        {
                                            //服务器的交易日期晚于上次的交易日，重新获取数据
                                            LastMonthTradeDate = DateTime.ParseExact(strServiceLastMonthTradeDate, "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture).ToString("yyyy-MM-dd");
                                            // The service is newer, so its rows and summary are
                                            // shown. The stale cache file stays on disk but is no
                                            // longer displayed.
                                            LastMonthClose = strServiceLastMonthClose;
                                            EtfMv = strServiceEtfMv;
                                            OrderSource.InsertRange(ServiceOrderSource);
                                            IsLoadServiceData = true;
                                        }

                                }
                                else
                                {
                                    //没有获取到服务器的数据
                                    LastMonthTradeDate = DateTime.ParseExact(etfd.LastMonthTradeDate, "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture).ToString("yyyy-MM-dd");
                                    // Without a valid service date there is nothing to compare, so
                                    // the cached rows are trusted and the market value is
                                    // recomputed from them.
                                    LastMonthClose = etfd.LastMonthClose;
                                    OrderSource.InsertRange(etfd.Models);
                                    double etfmv = 0;
                                    etfd.Models.ForEach(x =>
                                    {
                                        etfmv += x.RealQty * x.LastMonthPrice;
                                    });

                                    EtfMv = etfmv.ToString("N2");
                                    IsLoadServiceData = false;
                                }
                            }
                            else
                            {
                                // The cache date is invalid, so service data is shown. A service
                                // date that is not yyyyMMdd, such as an empty string, is displayed
                                // as raw text.
                                LastMonthTradeDate = strServiceLastMonthTradeDate.IsDateTime("yyyyMMdd")? DateTime.ParseExact(strServiceLastMonthTradeDate, "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture).ToString("yyyy-MM-dd") : strServiceLastMonthTradeDate;
                                LastMonthClose = strServiceLastMonthClose;
                                EtfMv = strServiceEtfMv;
                                OrderSource.InsertRange(ServiceOrderSource);
                                IsLoadServiceData = true;
                            }
                        }
                        else
                        {
                            // Deserialization produced null, so the service data is shown exactly
                            // as when no cache exists.
                            LastMonthTradeDate = strServiceLastMonthTradeDate.IsDateTime("yyyyMMdd") ? DateTime.ParseExact(strServiceLastMonthTradeDate, "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture).ToString("yyyy-MM-dd") : strServiceLastMonthTradeDate;
                            LastMonthClose = strServiceLastMonthClose;
                            EtfMv = strServiceEtfMv;
                            OrderSource.InsertRange(ServiceOrderSource);
                            IsLoadServiceData = true;
                        }
                    }
                    else
                    {
                        // The file exists but holds only whitespace, so it is ignored and the
                        // service data is shown.
                        LastMonthTradeDate = strServiceLastMonthTradeDate.IsDateTime("yyyyMMdd") ? DateTime.ParseExact(strServiceLastMonthTradeDate, "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture).ToString("yyyy-MM-dd") : strServiceLastMonthTradeDate;
                        LastMonthClose = strServiceLastMonthClose;
                        EtfMv = strServiceEtfMv;
                        OrderSource.InsertRange(ServiceOrderSource);
                        IsLoadServiceData = true;
                    }
                }
                else
                {
                    // No cache for this ETF, which is also the state right after ResetCommand
                    // deletes it.
                    LastMonthTradeDate = strServiceLastMonthTradeDate.IsDateTime("yyyyMMdd") ? DateTime.ParseExact(strServiceLastMonthTradeDate, "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture).ToString("yyyy-MM-dd") : strServiceLastMonthTradeDate;
                    LastMonthClose = strServiceLastMonthClose;
                    EtfMv = strServiceEtfMv;
                    OrderSource.InsertRange(ServiceOrderSource);
                    IsLoadServiceData = true;
                }
            }
            catch (Exception ex)
            {
                // Errors such as malformed JSON are shown to the user. OrderSource stays empty
                // from the Clear above, and the summary properties keep their earlier values.
                WPFMessageBox.Show(ex.Message, "Res_Remind".GetResource(), true);
                return;
            }
        }
    }


}
