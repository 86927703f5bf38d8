/*
 * Lets the user edit a list of security symbols, each checked against the market-data manager's
 * commodity lookup before it joins the observable Symbols collection. Symbols come from the
 * constructor, from typing into SymbolEdit, or from a one-column CSV import. Commands remove one
 * symbol, clear all, or confirm. Confirm hands the collection to ConfirmEvent subscribers and
 * closes the view, but only when it holds at most 300 symbols.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSCS.Utils.CSVFile;
using MessageBoxUtils;
using WCATSWPF.Common;
using WCATSCS;

namespace WCATSWPF.ViewModel.Trade
{
    public class SymbolListEditViewModel : CloseableViewModel
    {
        private string _SymbolEdit;
        public string SymbolEdit
        {
            get { return _SymbolEdit; }
            set
            {
                if (_SymbolEdit != value)
                {
                    _SymbolEdit = value;
                    OnPropertyChanged("SymbolEdit");

                    // Each keystroke that forms a known commodity code adds it at once. A partial
                    // or unknown code is kept as text only. AddSymbol repeats the lookup and skips
                    // duplicates, so retyping an existing symbol adds nothing.
                    if (CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(_SymbolEdit ?? string.Empty) != null)
                    {
                        AddSymbol(_SymbolEdit);
                    }
                }
            }
        }

        public ObservableCollection<string> Symbols { get; private set; } = new ObservableCollection<string>();

        /// <summary>
        /// Seeds Symbols with the given list as is, without the lookup or duplicate filter that
        /// AddSymbol applies. Null or empty input leaves the list empty.
        /// </summary>
        public SymbolListEditViewModel(IList<string> symbols)
        {
            if (symbols != null && symbols.Count > 0)
            {
                foreach (var sym in symbols)
                {
                    Symbols.Add(sym);
                }
            }
        }

        /// <summary>
        /// Both conditions must hold: the symbol must resolve to a commodity and must not already
        /// be present. This keeps Symbols free of duplicates for everything added through this
        /// path.
        /// </summary>
        private void AddSymbol(string symbol)
        {
            if (SymbolListEditViewModel.IsSymbolValide(symbol) && !Symbols.Contains(symbol))
            {
                Symbols.Add(symbol);
            }
        }

        private void RemoveSymbol(string symbol)
        {
            if (Symbols.Contains(symbol))
            {
                Symbols.Remove(symbol);
            }
        }

        /// <summary>
        /// Null or empty symbols are rejected before the lookup. Otherwise the symbol is valid
        /// exactly when GetCommodity returns a non-null commodity.
        /// </summary>
        private static bool IsSymbolValide(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                return false;
            }

            var comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            return comm == null ? false : true;
        }

        protected virtual void ImportCSV(string fileName)
        {
            const int SYMBOL_COL_INDEX = 0;

            try
            {
                using (CSVReader reader = new CSVReader(fileName))
                {
                    // Lines whose first cell is blank after trimming are dropped before any
                    // checks, so blank rows neither count as errors nor get reported.
                    var lines = reader.Lines().Where(x => !string.IsNullOrEmpty(x[SYMBOL_COL_INDEX].Trim())).ToList();
                    List<string> errMsgList = new List<string>();
                    for (int i = 0; i < lines.Count; i++)
                    {
                        // A line is accepted only if it has exactly one column. The first line
                        // that breaks this adds one message and ends the scan, so the error list
                        // never holds more than one entry.
                        if(lines[i].Length != 1)
                        {
                            // The interpolated {1} inserts the literal number 1, the required
                            // column count, between the two resource strings.
                            errMsgList.Add($"{ResourcesHelper.GetResource("Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe")}{1}{ResourcesHelper.GetResource("Res_ColumnData")}");
                            break;
                        }
                    }

                    if (errMsgList.Count > 0)
                    {
                        // Thrown before any symbol is added, so a file with a bad line imports
                        // nothing. The catch below shows the message.
                        throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows") + "\r\n{0}", string.Join("\r\n", errMsgList)));
                    }

                    StringBuilder tipMsg = new StringBuilder();
                    // Each valid symbol goes through AddSymbol, so duplicates in the file are
                    // skipped silently. Each invalid one adds a line to a single reminder shown
                    // once after the loop.
                    foreach (string[] line in lines)
                    {
                        if (SymbolListEditViewModel.IsSymbolValide(line[SYMBOL_COL_INDEX]))
                        {
                            AddSymbol(line[SYMBOL_COL_INDEX]);
                        }
                        else
                        {
                            tipMsg.Append($"{line[SYMBOL_COL_INDEX]} 标的无效");
                            tipMsg.Append("\r\n");
                        }
                    }

                    if (tipMsg.ToString().Length > 0)
                    {
                        WPFMessageBox.Show(tipMsg.ToString(), ResourcesHelper.GetResource("Res_Remind"), true);
                    }
                }
            }
            catch (Exception ex)
            {
                WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
            }
        }

        private ICommand _RemoveSymbolCommand;
        public ICommand RemoveSymbolCommand
        {
            get
            {
                if (_RemoveSymbolCommand == null)
                {
                    // A parameter that is not a string becomes null. Symbols.Contains(null) is
                    // then false for a list of real symbols, so nothing is removed.
                    _RemoveSymbolCommand = new RelayCommand(param => RemoveSymbol(param as string));
                }
                return _RemoveSymbolCommand;
            }
        }

        private ICommand _ClearCommand;
        public ICommand ClearCommand
        {
            get
            {
                if (_ClearCommand == null)
                {
                    _ClearCommand = new RelayCommand(param => Symbols.Clear());
                }
                return _ClearCommand;
            }
        }

        private ICommand _ImportCommand;
        public ICommand ImportCommand
        {
            get
            {
                if (_ImportCommand == null)
                {
                    _ImportCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            string filename;
                            // A cancelled file dialog returns false and the import is skipped
                            // without any message.
                            if (!DlgHelper.OpenCsvFileDialog(out filename))
                            {
                                return;
                            }

                            ImportCSV(filename);
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.Show(ex.Message, true);
                        }
                    });
                }
                return _ImportCommand;
            }
        }

        /// <summary>
        /// Subscribers receive the live Symbols collection itself, not a snapshot.
        /// </summary>
        public event Action<IList<string>> ConfirmEvent;
        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand(param => {

                        // The limit is inclusive. 300 symbols pass, while 301 show a reminder and
                        // keep the view open.
                        if (Symbols.Count > 300)
                        {
                            WPFMessageBox.Show("自选股数量不能超过300个", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }

                        ConfirmEvent?.Invoke(Symbols);
                        // Close runs only after every ConfirmEvent handler has returned.
                        CloseCommand.Execute(null);

                    });
                }
                return _ConfirmCommand;
            }
        }
    }
}
