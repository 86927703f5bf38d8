/*
 * Builds a basket of stocks for a margin agreement and submits it. Stocks enter the shared Symbols
 * list in two ways: by typing a code that the market-data manager recognises, or by importing a
 * two-column CSV file. An import is rejected whole if any row fails to parse, or if any code
 * repeats within the file or matches a listed one. Commands remove, clear or export the list, and
 * confirming with a non-empty list serializes each row's code and quantity to JSON. The JSON is
 * sent with the term, name, index and remark fields through the awaited create-basket call, and on
 * success the view closes and the returned basket number is shown.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;

using WCATSWPF.Common;

using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class AgreeMarginCreateBasketViewModel : CloseableViewModel
    {
        /// <summary>
        /// Backing field for the typed code; the setter pushes any value the market-data manager
        /// recognises into Symbols.
        /// </summary>
        private string _SymbolEdit;
        /// <summary>
        /// The import, export, remove, clear and confirm paths all read or change this list. The
        /// setter is private and the shown code never reassigns it, so bindings keep the same
        /// instance.
        /// </summary>
        public ObservableCollection<StockModel> Symbols { get; private set; } = new ObservableCollection<StockModel>();
        /// <summary>
        /// Term sent with the create request; starts at 2 until the binding changes it.
        /// </summary>
        private int _Term = 2;
        private string _BasketName;
        private string _IndexCode;
        private string _IndexName;
        private string _Remark;
        private ICommand _RemoveSymbolCommand;
        private ICommand _ClearCommand;
        private ICommand _ConfirmCommand;
        private ICommand _ExportToSCVFileCommand;
        private ICommand _ImportCSVFileCommand;
        /// <summary>
        /// Only the reference is kept; CurrentAccount is read when AddBasket runs, so the account
        /// current at confirm time is the one used.
        /// </summary>
        public AgreeMarginCreateBasketViewModel(AccountComprehensiveInfoViewModel account)
        {
            this.AccountComprehensiveInfo = account;
        }

        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; set; }

        public string SymbolEdit
        {
            get => _SymbolEdit;
            set
            {
                if (_SymbolEdit != value)
                {
                    _SymbolEdit = value;
                    this.OnPropertyChanged("SymbolEdit");

                    // Null becomes an empty string before the lookup. A code that yields no
                    // commodity stays in the box and nothing is added.
                    Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(_SymbolEdit ?? string.Empty);
                    if (commodity != null)
                    {
                        // AddSymbol repeats the lookup and skips a code already listed, so
                        // entering the same valid code twice adds it once.
                        AddSymbol(_SymbolEdit);
                    }
                }
            }
        }
        public int Term
        {
            get { return _Term; }
            set
            {
                if (_Term != value)
                {
                    _Term = value;
                    this.OnPropertyChanged("Term");
                }
            }
        }
        public string BasketName
        {
            get { return _BasketName; }
            set
            {
                if (_BasketName != value)
                {
                    _BasketName = value;
                    this.OnPropertyChanged("BasketName");
                }
            }
        }
        public string IndexCode
        {
            get { return _IndexCode; }
            set
            {
                if (_IndexCode != value)
                {
                    _IndexCode = value;
                    this.OnPropertyChanged("IndexCode");
                }
            }
        }
        public string IndexName
        {
            get { return _IndexName; }
            set
            {
                if (_IndexName != value)
                {
                    _IndexName = value;
                    this.OnPropertyChanged("IndexName");
                }
            }
        }

        public string Remark
        {
            get { return _Remark; }
            set
            {
                if (_Remark != value)
                {
                    _Remark = value;
                    this.OnPropertyChanged("Remark");
                }
            }
        }
        public ICommand RemoveSymbolCommand
        {
            get
            {
                // Each command is created on first read and cached, so every binding gets the same
                // instance.
                if (_RemoveSymbolCommand == null)
                    _RemoveSymbolCommand = new RelayCommand(param => this.RemoveSymbol(param as string));
                return _RemoveSymbolCommand;
            }
        }
        public ICommand ClearCommand
        {
            get
            {
                if (_ClearCommand == null)
                    _ClearCommand = new RelayCommand(param => this.Symbols.Clear());
                return _ClearCommand;
            }
        }
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                    _ConfirmCommand = new RelayCommand(param =>
                    {
                        // An empty list stops here with a reminder to add constituent stocks, so
                        // the back end is never called with an empty array.
                        if (this.Symbols.Count == 0)
                        {
                            WPFMessageBox.Show("请添加篮子的成分股", ResourcesHelper.GetResource("Res_Remind", null), true);
                            return;
                        }
                        AddBasket();
                    });
                return _ConfirmCommand;
            }
        }
        public ICommand ExportToSCVFileCommand
        {
            get
            {
                if (_ExportToSCVFileCommand == null)
                    _ExportToSCVFileCommand = new RelayCommand((p) =>
                    {
                        try
                        {
                            // Export writes whatever Symbols holds at this moment; an empty list
                            // still reaches WriteToCSVFile.
                            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                            saveFileDialog1.DefaultExt = "*.csv";
                            saveFileDialog1.AddExtension = true;
                            saveFileDialog1.Filter = "csv files|*.csv";
                            saveFileDialog1.OverwritePrompt = true;
                            saveFileDialog1.CheckPathExists = true;
                            saveFileDialog1.Title = "Res_Export";
                            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                            {
                                if (saveFileDialog1.FileName != null)
                                {
                                    // Any exception from the dialog or the write is caught below
                                    // and its message shown; the list itself is not touched.
                                    WriteToCSVFile(saveFileDialog1.FileName, Symbols);
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SavedToFolder", null), ResourcesHelper.GetResource("Res_Remind", null), true);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind", null), true);
                        }
                    });
                return _ExportToSCVFileCommand;
            }
        }
        public ICommand ImportCSVFileCommand
        {
            get
            {
                if (_ImportCSVFileCommand == null)
                    _ImportCSVFileCommand = new RelayCommand((p) =>
                    {

                        try
                        {
                            OpenFileDialog dlg = new OpenFileDialog();
                            dlg.DefaultExt = "*.csv";
                            dlg.AddExtension = true;
                            dlg.Filter = "csv files|*.csv";
                            dlg.CheckPathExists = true;
                            dlg.Title = "Res_Import";

                            if (dlg.ShowDialog() == DialogResult.OK)
                            {
                                if (dlg.FileName != null) {
                                    // ReadCSVFile returns null when any row failed to parse, so
                                    // one bad row means nothing from the file is added.
                                    IEnumerable<StockModel> stocksenum = ReadCSVFile(dlg.FileName);

                                    if (stocksenum != null && stocksenum.Count() > 0)
                                    {
                                        //先校验文件内的数据的重复
                                        int num = 0;
                                        // Keys count parsed rows from 1 in read order, and values
                                        // hold the normalised code, so row numbers in the messages
                                        // follow that order.
                                        Dictionary<int, string> dir = new Dictionary<int, string>();
                                        foreach (StockModel item in stocksenum)
                                        {
                                            num++;
                                            dir.Add(num,item.StockCode);

                                        }
                                        // A group with more than one key is a code that repeats
                                        // inside the file. Example: records 2 and 5 both normalise
                                        // to 600000, which yields 第2行,第5行,证券代码600000重复 on one
                                        // line. The file is then rejected.
                                        var fileListAdd = dir.GroupBy(x => x.Value).Where(x => x.Count() > 1);
                                
                                        StringBuilder sb = new StringBuilder();
                                        if (fileListAdd!=null && fileListAdd.Count()>0)
                                        {
                                           
                                            string value = "";
                                            foreach (var item in fileListAdd)
                                            {
                                                
                                                foreach (var kvpItem in item)
                                                {
                                                    sb.Append($"第{kvpItem.Key}行,");
                                                    // Every entry of a group holds the same code, so
                                                    // keeping the last one is enough for the message.
                                                    value = kvpItem.Value;
                                                }
                                                sb.Append("证券代码" + value+"重复"+"\r\n");
                                            }
                                            WPFMessageBox.Show(sb.ToString(), ResourcesHelper.GetResource("Res_Remind", null), true);
                                        }
                                        else if (Symbols != null && Symbols.Count>0)
                                        {
                                            //校验文件里的数据和已经添加到数据的重复
                                            foreach (var dicitem in dir)
                                            {
                                                // Matching is exact string equality, so an imported
                                                // row and a listed row clash only when the codes are
                                                // identical, including any exchange part.
                                                var exItems = Symbols.Where(a => a.StockCode == dicitem.Value);
                                                if (exItems!= null && exItems.ToList().Count > 0)
                                                {
                                                    sb.Append($"第{dicitem.Key}行和列表的证券代码{dicitem.Value}重复" + "\r\n");
                                                }
                                            }

                                            // Any clash rejects the whole file; rows are added
                                            // only when none of them is already listed.
                                            if (sb.ToString().Length > 0)
                                            {
                                                WPFMessageBox.Show(sb.ToString(), ResourcesHelper.GetResource("Res_Remind", null), true);
                                            }
                                            else
                                            {
                                                Symbols.AddRange(stocksenum);
                                            }
                                        }
                                        else
                                        {
                                            // The list is empty and the file has no repeats, so
                                            // every parsed row is added in read order.
                                            Symbols.AddRange(stocksenum);
                                        }                                   
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind", null), true);
                        }

                    });
                return _ImportCSVFileCommand;
            }
        }
        /// <summary>
        /// Overwrites the file (append is false) using GB2312 text, and writes nothing when
        /// WHelper.EnsureDirectory returns false.
        /// </summary>
        public static void WriteToCSVFile(string filePath, IEnumerable<StockModel> finishs)
        {
            if (WHelper.EnsureDirectory(filePath))
            {
                using StreamWriter sw = new StreamWriter(filePath, false, Encoding.GetEncoding("gb2312"));
                // GetCsvData is lazy, so rows are built while this loop pulls them and the writer
                // stays open throughout.
                foreach (string item in GetCsvData(finishs))
                {
                    sw.Write(item);
                }
            }
        }

        /// <summary>
        /// Builds the text in one StringBuilder: a header row, then one code,qty row per stock
        /// ending in \n. It yields each chunk ExportData.TryFlushBuff hands out. The calls pass
        /// false inside the loop and true once after it, so text left in the buffer at the end is
        /// offered one last time.
        /// </summary>
        private static IEnumerable<string> GetCsvData(IEnumerable<StockModel> finishs)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("证券代码,");
            sb.Append("数量\n");

            // Null or empty input skips the rows but still reaches the closing flush with the
            // header in the buffer.
            if (finishs != null && finishs.Count() > 0)
            {
                foreach (StockModel item in finishs)
                {
                    sb.Append(item.StockCode).Append(",");
                    sb.Append(item.Qty).Append("\n");
                    if (ExportData.TryFlushBuff(sb, out string str, false))
                    {
                        yield return str;
                    }
                }
            }

            if (ExportData.TryFlushBuff(sb, out string str0, true))
            {
                yield return str0;
            }
        }

        /// <summary>
        /// Reads every row through CSVReader, with comma separators and double-quote quoting. Each
        /// row is mapped with ReadCSVLine, and the method returns either the whole list or null.
        /// </summary>
        public IEnumerable<StockModel>? ReadCSVFile(string filePath)
        {
            using CSVReader reader = new CSVReader(filePath, ',', '\"', true);
            List<string[]>? lines = reader.Lines().ToList();
            if (lines != null)
            {
                List<StockModel>? stocks = lines.Select((tokens) => ReadCSVLine(tokens)).ToList();
                foreach (var stock in stocks!)
                {
                    // A single unparsed row logs the file name and turns the whole result into
                    // null; the import command then adds nothing.
                    if (stock == null)
                    {
                        WHelper.AppendEventLog(LogLevel.Error, string.Format(@"Import File {0} Wrong content: wrong number of columns or wrong type of field", Path.GetFileName(filePath)));
                        return null;
                    }
                }
                return stocks;
            }
            return null;
        }

        /// <summary>
        /// Turns one row into a StockModel. Column 0 is the code, column 1 the quantity, and any
        /// further columns are ignored.
        /// </summary>
        private StockModel? ReadCSVLine(string[]? tokens)
        {
            if (tokens == null)
            {
                return null;
            }
            StockModel stock = new StockModel();
            try
            {
                // Pads the code and adds its exchange form. If a helper or the name lookup throws,
                // the catch keeps the trimmed raw text instead.
                string symbol = WHelper.PadSymbol(tokens[0].Trim());
                stock.StockCode = WHelper.AppendExchange(symbol, true, true);
                stock.StockName = WHelper.GetCommodityName(stock.StockCode);
            }
            catch (Exception)
            {
                stock.StockCode = tokens[0].Trim();
                stock.StockName = WHelper.GetCommodityName(stock.StockCode);
            }
            // Column 1 is read outside the try. A one-column row throws here, and the import
            // command's catch shows the message. A value that fails IsDoubleNotNaN leaves Qty at
            // 0.
            if (tokens[1].Trim().IsDoubleNotNaN())
            {
                stock.Qty = int.Parse(tokens[1].Trim());
            }
            return stock;
        }
        private bool _IsBasketBuilding;
        /// <summary>
        /// True only while AddBasket awaits the create call, so the view can bind to it.
        /// </summary>
        public bool IsBasketBuilding
        {
            get { return _IsBasketBuilding; }
            set
            {
                if (_IsBasketBuilding != value)
                {
                    _IsBasketBuilding = value;
                    this.OnPropertyChanged("IsBasketBuilding");
                }
            }
        }

        /// <summary>
        /// async void, called from ConfirmCommand without being awaited; the command returns once
        /// the first await begins.
        /// </summary>
        private async void AddBasket()
        {
            string acctType = this.AccountComprehensiveInfo.CurrentAccount.AcctType;
            string fundAccount = this.AccountComprehensiveInfo.CurrentAccount.Account;
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                StringEscapeHandling = StringEscapeHandling.Default
            };

            List<StockModel> list = new List<StockModel>();

            // Each row is copied with RipExchange applied to the code. StockName is JsonIgnore,
            // Qty is an int and NullValueHandling.Ignore drops a null code, so each JSON element
            // has at most StockCode and Qty.
            foreach (StockModel item in this.Symbols)
            {
                StockModel stockModel = new StockModel();
                stockModel.StockCode = WHelper.RipExchange(item.StockCode);
                stockModel.Qty = item.Qty;
                list.Add(stockModel);
            }
            string stockArray = Newtonsoft.Json.JsonConvert.SerializeObject(list, Formatting.None, settings);

            this.IsBasketBuilding = true;
            // The other arguments come from the bound properties as they stand; an unset
            // BasketName, IndexCode, IndexName or Remark goes as null.
            CRetVal<string>? ret = await CATSAwaitAdapter.CreateAgreeMarginBasket(acctType, fundAccount, this.Term, this.BasketName, this.IndexCode, this.IndexName, stockArray, this.Remark);
            this.IsBasketBuilding = false;
            // Success needs a reply with nRetCode 0. A null reply falls to the else branch, where
            // the ?. operators leave the code and message empty.
            if ((ret != null) && (ret.nRetCode == 0))
            {
                // Closing is requested before the message box, so the basket number appears after
                // the close has been asked for.
                this.CloseCommand.Execute(null);
                //编号
                string? code= ret?.retVal; 

                WPFMessageBox.Show("创建篮子成功,篮子编号为:[" + code + "]", ResourcesHelper.GetResource("Res_Remind", null), true);
            }
            else
            {
                // The failure is logged with the return code and error text, and the same pair is
                // shown to the user.
                WHelper.AppendEventLog(LogLevel.Error, $"NewZZSvc_NC00104 message query error :{ret?.nRetCode} {ret?.sErrorMsg}");
                string errorHead = $"创建篮子失败:[{ret?.nRetCode}]{ret?.sErrorMsg}";
                WPFMessageBox.Show(errorHead, ResourcesHelper.GetResource("Res_Remind", null), true);
            }
        }

        /// <summary>
        /// Adds a row with Qty 0 and the looked-up name, only when the code is valid and no listed
        /// row has exactly the same code.
        /// </summary>
        private void AddSymbol(string symbol)
        {
            if (IsSymbolValide(symbol) && this.Symbols.Where(a => a.StockCode == symbol).Count() == 0)
            {
                var stockModel = new StockModel() { StockCode = symbol, StockName = WHelper.GetCommodityName(symbol) };
                this.Symbols.Add(stockModel);
            }
        }
        /// <summary>
        /// Removes the first row whose code equals symbol; with no match, nothing changes.
        /// </summary>
        private void RemoveSymbol(string symbol)
        {
            if (this.Symbols.Where(a => a.StockCode == symbol).Count() != 0)
            {
                this.Symbols.Remove(this.Symbols.First(a => a.StockCode == symbol));
            }
        }
        /// <summary>
        /// Null or empty is rejected before any lookup; otherwise a code is valid when the
        /// market-data manager returns a commodity for it.
        /// </summary>
        private static bool IsSymbolValide(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
                return false;
            if (CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol) != null)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Row type for Symbols. Only StockCode and Qty raise change notifications; StockName is a
    /// plain property, set when the row is created.
    /// </summary>
    public class StockModel : BindableBase
    {
        private string _StockCode;
        public string StockCode
        {
            get { return _StockCode; }
            set
            {
                if (_StockCode != value)
                {
                    _StockCode = value;
                    this.OnPropertyChanged("StockCode");
                }
            }
        }
        /// <summary>
        /// Left out of JSON, so the array sent by AddBasket never carries names.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string StockName { get; set; }
        private int _Qty;
        public int Qty
        {
            get { return _Qty; }
            set
            {
                if (_Qty != value)
                {
                    _Qty = value;
                    this.OnPropertyChanged("Qty");
                }
            }
        }
    }
}
