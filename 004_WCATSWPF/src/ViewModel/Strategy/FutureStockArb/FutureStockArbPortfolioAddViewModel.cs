/*
 * Backs a dialog that builds an "IFArbitrage" basket portfolio and uploads it. Components come
 * from three sources: single entries typed into the edit fields, a CSV file, and the components of
 * an index picked from a list loaded at construction. Each source creates a local Portfolio on
 * first use when none exists, and otherwise adds to the current one. The single-entry path refuses
 * a symbol already in the portfolio, and the CSV path refuses symbols repeated within the file.
 * Upload is enabled only for a portfolio with a non-empty id while no upload is running, and a
 * successful upload raises PortfolioUploadedEvent before closing through CloseCommand.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;

using System.Windows.Forms;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbPortfolioAddViewModel : CloseableViewModel
    {
        private PortfolioViewModel _Portfolio;
        public PortfolioViewModel Portfolio
        {
            get
            {
                return _Portfolio;
            }
            set
            {
                if (_Portfolio != value)
                {
                    _Portfolio = value;
                    this.OnPropertyChanged("Portfolio");
                    // Re-evaluates command availability at once, so UploadPortfolioCommand, whose
                    // can-execute reads Portfolio, updates as soon as a portfolio appears or is
                    // replaced.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }
           
        private ICommand _ImportFileCommand;
        public ICommand ImportFileCommand
        {
            get
            {
                if (_ImportFileCommand == null)
                {
                    // Created on first access and reused afterwards; it has no can-execute, so it
                    // is always enabled.
                    _ImportFileCommand = new RelayCommand(param =>
                    {
                        this.ImportFromCsvFile();
                    });
                }

                return _ImportFileCommand;
            }
        }

        private bool _ShowSingleEdit;
        public bool ShowSingleEdit
        {
            get
            {
                return _ShowSingleEdit;
            }
            set
            {
                if (_ShowSingleEdit != value)
                {
                    _ShowSingleEdit = value;
                    this.OnPropertyChanged("ShowSingleEdit");
                }
            }
        }

        private string _SymbolEdit;
        public string SymbolEdit
        {
            get
            {
                return _SymbolEdit;
            }
            set
            {
                if (_SymbolEdit != value)
                {
                    _SymbolEdit = value;

                    // Looks up the typed symbol's lot size in the market data manager. A blank
                    // symbol or an unknown commodity falls back to 100; for example, an
                    // unrecognised code gives CurrentSymbolEditLotSize 100. The lot size is
                    // updated before the SymbolEdit notification fires, so listeners on SymbolEdit
                    // already see the matching lot size.
                    var cComm = !string.IsNullOrEmpty(_SymbolEdit) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(_SymbolEdit) : null;
                    if (cComm != null)
                    {
                        CurrentSymbolEditLotSize = cComm.m_dblLotSize;
                    }
                    else
                    {
                        CurrentSymbolEditLotSize = 100;
                    }

                    this.OnPropertyChanged("SymbolEdit");
                }
            }
        }

        private double _WeightEdit;
        public double WeightEdit
        {
            get
            {
                return _WeightEdit;
            }
            set
            {
                if (_WeightEdit != value)
                {
                    _WeightEdit = value;
                    this.OnPropertyChanged("WeightEdit");
                }
            }
        }

        private long _QtyEdit;
        public long QtyEdit
        {
            get
            {
                return _QtyEdit;
            }
            set
            {
                if (_QtyEdit != value)
                {
                    _QtyEdit = value;
                    this.OnPropertyChanged("QtyEdit");
                }
            }
        }

        /// <summary>
        /// Starts at 100, the same fallback the SymbolEdit setter uses when no commodity is found.
        /// </summary>
        private double _CurrentSymbolEditLotSize = 100;
        public double CurrentSymbolEditLotSize
        {
            get
            {
                return _CurrentSymbolEditLotSize;
            }
            set
            {
                if (_CurrentSymbolEditLotSize != value)
                {
                    _CurrentSymbolEditLotSize = value;
                    this.OnPropertyChanged("CurrentSymbolEditLotSize");
                }
            }
        }

        private ICommand _AddEditComponentCommand;
        public ICommand AddEditComponentCommand
        {
            get
            {
                if (_AddEditComponentCommand == null)
                {
                    _AddEditComponentCommand = new RelayCommand(param =>
                    {
                        // Builds a candidate from the three edit fields and validates it before
                        // touching Portfolio, so invalid input never creates a portfolio.
                        FutureStockArbPortfolioComponentViewModel pComponent = new FutureStockArbPortfolioComponentViewModel();
                        pComponent.Symbol = SymbolEdit;
                        pComponent.Weight = WeightEdit;
                        pComponent.Qty = QtyEdit;

                        if (FutureStockArbPortfolioElementValidator.IsValide(pComponent))
                        {
                            if (Portfolio == null)
                            {
                                // The first valid entry creates a local portfolio with an empty id
                                // and name; with an empty id the upload command stays disabled
                                // until PortfolioId receives a value.
                                Portfolio = new PortfolioViewModel
                                {
                                    PortfolioType = "IFArbitrage",
                                    PortfolioId = string.Empty,
                                    PortfolioName = string.Empty,
                                    ExtraParam = string.Empty,
                                    Remark = string.Empty,
                                    IsLocalPortfolio = true
                                };
                            }

                            // A repeat is detected through IsRepetitionComponent, which matches on
                            // Symbol, so a second entry for the same symbol is refused even if its
                            // weight or quantity differs.
                            if (Portfolio.Componets.Any(x => x.IsRepetitionComponent(pComponent)))
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThisUnderlyingIsAddedInCombinationDonTDuplicate"), ResourcesHelper.GetResource("Res_Remind"), AutoTheme: true);
                                return;
                            }

                            Portfolio.AddComponet(pComponent);
                        }
                        else
                        {
                            // Reports only the first failing field, checked in the order Symbol,
                            // TargetQty, Weight; err holds a resource key that is translated
                            // before display. If IsValide failed but none of these three fields
                            // does, err stays empty and no message appears.
                            string err = string.Empty;
                            if (!FutureStockArbPortfolioElementValidator.IsFieldValide(
                                FutureStockArbPortfolioElementFields.Symbol, pComponent))
                            {
                                err = FutureStockArbPortfolioElementValidator.GetErrorDescription(FutureStockArbPortfolioElementFields.Symbol, pComponent);
                            }
                            else if (!FutureStockArbPortfolioElementValidator.IsFieldValide(
                                FutureStockArbPortfolioElementFields.TargetQty, pComponent))
                            {
                                err = FutureStockArbPortfolioElementValidator.GetErrorDescription(FutureStockArbPortfolioElementFields.TargetQty, pComponent);
                            }
                            else if (!FutureStockArbPortfolioElementValidator.IsFieldValide(
                                FutureStockArbPortfolioElementFields.Weight, pComponent))
                            {
                                err = FutureStockArbPortfolioElementValidator.GetErrorDescription(FutureStockArbPortfolioElementFields.Weight, pComponent);
                            }

                            if (!string.IsNullOrEmpty(err))
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(err), ResourcesHelper.GetResource("Res_Remind"), AutoTheme: true);
                            }
                        }
                    });
                }

                return _AddEditComponentCommand;
            }
        }

        /// <summary>
        /// Reads a CSV whose rows hold symbol, weight, quantity and an optional remark. Returns
        /// true only when every row was accepted and added to portfolioVm. It returns false after
        /// showing the error list or the invalid-row dialog, or after an exception.
        /// </summary>
        private bool ParseFileContentToPortfolio(string fileName, PortfolioViewModel portfolioVm)
        {
            try
            {
                using (CSVReader reader = new CSVReader(fileName))
                {
                    // The whole file is read into memory first, so the row count can be checked up
                    // front and 1-based row numbers can be given in messages.
                    var lineWords = reader.Lines().ToList();

                    // A file with more than 10000 rows is refused before any row is parsed.
                    if (lineWords.Count > 10000)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheImportedListDataDoesNotMeetTheRequirementsMoreThan2500Entries"),
                            ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, AutoTheme: true);

                        return false;
                    }

                    List<FutureStockArbPortfolioComponentViewModel> newPortfoliComponents = new List<FutureStockArbPortfolioComponentViewModel>();
                    List<FutureStockArbPortfolioComponentViewModel> invalideLines = new List<FutureStockArbPortfolioComponentViewModel>();
                    List<string> errList = new List<string>();
                    HashSet<string> lineKeys = new HashSet<string>();

                    foreach (var line in lineWords)
                    {
                        // A row with any column count other than 3 or 4 records one error and
                        // stops the loop, so later rows are not examined; that error then blocks
                        // the import.
                        if (line.Length != 3 && line.Length != 4)
                        {
                            errList.Add($"{ResourcesHelper.GetResource("Res_TheNumberOfColumnsDoesNotMeetTheRequirementsAndTheContentsOf")}");
                            break;
                        }

                        FutureStockArbPortfolioComponentViewModel newComponent = new FutureStockArbPortfolioComponentViewModel();

                        try
                        {
                            // The symbol is trimmed, padded and given an exchange suffix. An
                            // ArgumentException from these helpers reports the row by its 1-based
                            // position (IndexOf + 1) and skips it, leaving the rest of the file to
                            // be checked.
                            newComponent.Symbol = WCATSWPF.Helper.WHelper.AppendExchange(WCATSWPF.Helper.WHelper.PadSymbol(line[0].Trim()));
                        }
                        catch (ArgumentException)
                        {
                            errList.Add($"{ResourcesHelper.GetResource("Res_TheFirst", WordsType.Fragment)}{lineWords.IndexOf(line) + 1}{ResourcesHelper.GetResource("Res_LineSubjectCode", WordsType.Fragment)}{line[0]}{ResourcesHelper.GetResource("Res_UnclearPleaseSpecifyTheMarket", WordsType.Fragment | WordsType.SentenceEnd)}");
                            continue;
                        }

                        // A blank weight or quantity cell becomes 0 instead of raising an error,
                        // leaving it to the validator below; for example, a row with symbol, empty
                        // weight and 500 gives Weight 0 and Qty 500.
                        newComponent.Weight = !string.IsNullOrEmpty(line[1].Trim()) ? line[1].Trim().ToDouble() : 0;
                        newComponent.Qty = !string.IsNullOrEmpty(line[2].Trim()) ? line[2].Trim().ToLong() : 0;
                        newComponent.Remark = line.Length > 3 ? line[3].Trim() : string.Empty;

                        // The key is the normalised symbol, so two rows whose codes normalise to
                        // the same symbol count as repeats: the first is kept and each later one
                        // is reported.
                        var lineKey = string.Format("{0}", newComponent.Symbol);
                        if (lineKeys.Contains(lineKey))
                        {
                            errList.Add($"{ResourcesHelper.GetResource("Res_TheFirst", WordsType.Fragment)}{lineWords.IndexOf(line) + 1}{ResourcesHelper.GetResource("Res_MarkedWithLineRepeatedWithLine", WordsType.Fragment)}({line[0]})。");
                        }
                        else
                        {
                            lineKeys.Add(lineKey);
                            // Also refuses symbols already in portfolioVm. ImportFromCsvFile
                            // passes a freshly created, empty portfolio, so this check only finds
                            // matches when a caller passes a filled one.
                            if (portfolioVm.Componets.Any(x => x.IsRepetitionComponent(newComponent)))
                            {
                                errList.Add($"{ResourcesHelper.GetResource("Res_TheFirst", WordsType.Fragment)}{lineWords.IndexOf(line) + 1}{ResourcesHelper.GetResource("Res_LineSameSubject", WordsType.Fragment)}({line[0]}){ResourcesHelper.GetResource("Res_TheRowOfAlreadyExistsInTheComposition", WordsType.Fragment | WordsType.SentenceEnd)}");
                            }
                            else
                            {
                                newPortfoliComponents.Add(newComponent);

                                // Rows that fail validation are still added to
                                // newPortfoliComponents so the invalid-row dialog can list every
                                // row; invalideLines keeps only the failures, which supply the
                                // count and the scroll target.
                                if (!FutureStockArbPortfolioElementValidator.IsValide(newComponent))
                                    invalideLines.Add(newComponent);
                            }
                        }
                    }
                    
                    // All-or-nothing: components reach portfolioVm only when both problem lists
                    // are empty. Otherwise portfolioVm is left unchanged and the method ends at
                    // the final return false.
                    if(errList.Count == 0 && invalideLines.Count == 0)
                    {
                        foreach (FutureStockArbPortfolioComponentViewModel comp in newPortfoliComponents)
                        {
                            portfolioVm.AddComponet(comp);
                        }

                        return true;
                    }
                    else if (errList.Count > 0)
                    {
                        // Parse and duplicate errors take precedence over validation failures: all
                        // collected messages are shown one per line, and the invalid-row dialog is
                        // not opened.
                        MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_ErrorInImportingDataDetailsAreAsFollows", WordsType.Fragment | WordsType.Colon)}\r\n{string.Join("\r\n", errList)}",
                            ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, AutoTheme: true);
                    }
                    else if (invalideLines.Count > 0)
                    {
                        // The dialog receives the full parsed list together with the failure
                        // count. It is modal, and once it closes this method still returns false,
                        // so nothing from this file is added here.
                        var vm = new FutureStockArbCSVInvalideViewModel(newPortfoliComponents);
                        vm.InvalideCount = invalideLines.Count;
                        DefaultWindow window = new DefaultWindow
                        {
                            Title = $"{ResourcesHelper.GetResource("Res_TheCombinationContentOfTheFileIsWrong")}{Path.GetFileName(fileName)}）",
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = System.Windows.Application.Current.MainWindow,
                            Width = 660,
                            Height = 658,
                            Content = vm,
                            ContentTemplate = (DataTemplate)System.Windows.Application.Current.Resources["_FutureStockArbCSVInvalideLinesShow"]
                        };
                        // Lets the dialog's view model close its own window.
                        vm.RequestClose += (a, b) =>
                        {
                            window.Close();
                        };
                        // Once the window has loaded, the grid named "_datagrid" is scrolled to
                        // the first invalid row; this branch runs only when invalideLines is
                        // non-empty, so index 0 exists.
                        window.Loaded += (o, e) =>
                        {
                            var dg = WPFHelper.FindElement<FrameworkElement>(window, "_datagrid") as System.Windows.Controls.DataGrid;
                            if (dg != null)
                            {
                                dg.ScrollIntoView(invalideLines[0]);
                            }
                        };

                        window.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown while reading or parsing ends the import with a message
                // that includes the exception text; the method then returns false.
                MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_FailedToImportFilePleaseTryAgainLater", WordsType.Fragment | WordsType.Colon)}\n{ex.Message}", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, AutoTheme: true);
            }

            return false;
        }

        /// <summary>
        /// Lets the user pick a single file, with the CSV filter selected by default. A new
        /// portfolio is named after the file without its extension, so "basket01.csv" gives id and
        /// name "basket01", and the file is parsed into it.
        /// </summary>
        private void ImportFromCsvFile()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
            openFileDialog.FilterIndex = 1;
            openFileDialog.Multiselect = false;

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var name = Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                PortfolioViewModel newPortfolio = new PortfolioViewModel
                {
                    PortfolioType = "IFArbitrage",
                    PortfolioId = name,
                    PortfolioName = name,
                    ExtraParam = string.Empty,
                    Remark = string.Empty,
                    IsLocalPortfolio = true
                };

                if (ParseFileContentToPortfolio(openFileDialog.FileName, newPortfolio))
                {
                    if (newPortfolio != null)
                    {
                        // With no current portfolio, the parsed one, carrying its file-based id,
                        // becomes Portfolio. Otherwise its components are appended to the existing
                        // portfolio, which keeps its own id and name.
                        if (Portfolio == null)
                        {
                            Portfolio = newPortfolio;
                        }
                        else
                        {
                            if (newPortfolio.Componets.Count > 0)
                            {
                                foreach (var comp in newPortfolio.Componets)
                                {
                                    this.Portfolio.AddComponet(comp);
                                }
                            }
                        }
                    }
                }
            }
        }

        private bool _IsUploading;
        public bool IsUploading
        {
            get
            {
                return _IsUploading;
            }
            set
            {
                if (_IsUploading != value)
                {
                    _IsUploading = value;
                    this.OnPropertyChanged("IsUploading");
                    // Re-evaluates UploadPortfolioCommand's can-execute, disabling it while an
                    // upload runs and enabling it again afterwards.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        public event EventHandler PortfolioUploadedEvent;
        private ICommand _UploadPortfolioCommand;
        public ICommand UploadPortfolioCommand
        {
            get
            {
                if (_UploadPortfolioCommand == null)
                {
                    _UploadPortfolioCommand = new RelayCommand(param =>
                    {
                        // Repeats the can-execute condition because Execute can also be called
                        // without checking CanExecute first.
                        if (Portfolio != null && !string.IsNullOrEmpty(Portfolio.PortfolioId))
                        {
                            IsUploading = true;
                            // SavePortfolio reports through a callback. On success,
                            // PortfolioUploadedEvent is raised first, so listeners can refresh,
                            // and then the dialog closes. On failure, the returned message is
                            // shown and the dialog stays open. IsUploading is cleared in both
                            // cases, so the upload can be retried.
                            Portfolio.SavePortfolio((ret, msg) =>
                            {
                                if (ret)
                                {
                                    if (PortfolioUploadedEvent != null)
                                    {
                                        PortfolioUploadedEvent(this, new EventArgs());
                                    }

                                    this.CloseCommand.Execute(null);
                                }
                                else
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true);
                                }

                                IsUploading = false;
                            });
                        }
                    }, param => Portfolio != null && !string.IsNullOrEmpty(Portfolio.PortfolioId) && !IsUploading);
                }

                return _UploadPortfolioCommand;
            }
        }

        private ICommand _ClearComponentsCommand;
        public ICommand ClearComponentsCommand
        {
            get
            {
                if (_ClearComponentsCommand == null)
                {
                    _ClearComponentsCommand = new RelayCommand(param =>
                    {
                        if (Portfolio != null && Portfolio.Componets != null)
                        {
                            // Removes the first component on each pass through RemoveComponent
                            // instead of clearing the collection; the loop ends only because each
                            // call shrinks Componets by one.
                            while (Portfolio.Componets.Count > 0)
                            {
                                Portfolio.RemoveComponent(Portfolio.Componets[0]);
                            }
                        }
                    });
                }

                return _ClearComponentsCommand;
            }
        }

        private IEnumerable<string> _ETFCodeList;
        public IEnumerable<string> ETFCodeList
        {
            get
            {
                return _ETFCodeList;
            }
            set
            {
                if (_ETFCodeList != value)
                {
                    _ETFCodeList = value;
                    this.OnPropertyChanged("ETFCodeList");
                }
            }
        }

        /// <summary>
        /// Maps each index code to its IndexInfo and is filled by the LoadETFList callback. Until
        /// that answer arrives it is empty, and AddETFComponentsCommand then does nothing.
        /// </summary>
        private Dictionary<string, IndexInfo> _dicEftList = new Dictionary<string, IndexInfo>();

        private ICommand _AddETFComponentsCommand;
        public ICommand AddETFComponentsCommand
        {
            get
            {
                if (_AddETFComponentsCommand == null)
                {
                    _AddETFComponentsCommand = new RelayCommand(param =>
                    {
                        // The command parameter is the index code; a null, empty or unknown code
                        // is ignored.
                        string etfCode = param as string;
                        if (!string.IsNullOrEmpty(etfCode) && _dicEftList.ContainsKey(etfCode))
                        {
                            // Each index component is added with the index weight and quantity 0,
                            // without an IsRepetitionComponent check. If no portfolio exists, the
                            // first component creates one whose id and name both equal the index
                            // code.
                            _dicEftList[etfCode].v_Components.ForEach(item =>
                            {

                                FutureStockArbPortfolioComponentViewModel comp = new FutureStockArbPortfolioComponentViewModel();
                                comp.Symbol = item.sSymbol;
                                comp.Qty = 0;
                                comp.Weight = item.dblWeight;
                                if (Portfolio == null)
                                {
                                    Portfolio = new PortfolioViewModel
                                    {
                                        PortfolioType = "IFArbitrage",
                                        PortfolioId = etfCode,
                                        PortfolioName = etfCode,
                                        ExtraParam = string.Empty,
                                        Remark = string.Empty,
                                        IsLocalPortfolio = true
                                    };
                                }

                                Portfolio.AddComponet(comp);
                            });

                        }
                    });
                }
                return _AddETFComponentsCommand;
            }
        }

        private bool _IsForEditPortfolio;

        public bool IsForEditPortfolio
        {
            get
            {
                return _IsForEditPortfolio;
            }
            set
            {
                if (_IsForEditPortfolio != value)
                {
                    _IsForEditPortfolio = value;
                    this.OnPropertyChanged("IsForEditPortfolio");
                }
            }
        }

        /// <summary>
        /// Used for a new basket: there is no portfolio until one of the sources creates it, and
        /// IsForEditPortfolio stays false.
        /// </summary>
        public FutureStockArbPortfolioAddViewModel()
        {
            this.LoadETFList();
        }

        /// <summary>
        /// The header fields are copied into a new PortfolioViewModel, so editing the header does
        /// not change the caller's object. The component objects are shared, however, and are added
        /// straight to Componets without going through AddComponet. IsForEditPortfolio is true only
        /// when a non-null portfolio was passed.
        /// </summary>
        public FutureStockArbPortfolioAddViewModel(PortfolioViewModel portfolio)
        {
            if (portfolio != null)
            {
                Portfolio = new PortfolioViewModel
                {
                    PortfolioType = portfolio.PortfolioType,
                    PortfolioId = portfolio.PortfolioId,
                    PortfolioName = portfolio.PortfolioName,
                    ExtraParam = portfolio.ExtraParam,
                    Remark = portfolio.Remark,
                    IsLocalPortfolio = portfolio.IsLocalPortfolio
                };

                foreach (IPortfolioComponet com in portfolio.Componets)
                {
                    Portfolio.Componets.Add(com);
                }
            }

            IsForEditPortfolio = Portfolio != null;

            LoadETFList();
        }

        /// <summary>
        /// Queries index information through the trading manager. On return code 0, it stores each
        /// entry by its code, with a repeated code keeping the last entry, and publishes the codes
        /// as ETFCodeList. Any other return code leaves the list as it was. Because the answer
        /// arrives through a callback, ETFCodeList may still be empty right after construction.
        /// </summary>
        private void LoadETFList()
        {
            CATSBizManager.GetInstance().GetCatsTrdManager().IndexInfoQuery(string.Empty, pAnsCB =>
            {
                if (pAnsCB.nRetCode == 0)
                {
                    pAnsCB.retVal.ForEach(cbitem =>
                    {
                        _dicEftList[cbitem.sIndexCode] = cbitem;
                    });
                    this.ETFCodeList = _dicEftList.Values.Select(x => x.sIndexCode).ToList();
                }
            });
        }
    }
}
