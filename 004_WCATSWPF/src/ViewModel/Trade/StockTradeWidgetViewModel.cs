using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.OTC;
using WCATSWPF.ViewModel.Trade.ClientTrade;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// The virtual hooks here default to the most restrictive behaviour. GetPriceTypeList returns
    /// null, CanSwitchMoneyAndCount returns false and PreCheckImportCSV returns true, so a subclass
    /// must override them to offer price types or the money/count switch, or to block CSV import.
    /// Order is overridden to return a single lazily created SmartOrderViewModel, and every handler
    /// in the constructor attaches to that instance.
    /// </summary>
    public class StockTradeWidgetViewModel : TradeWidgetBaseViewModel
    {
        /// <summary>
        /// Last waiting count reported by the stock batch process through WaitingEvent. It is
        /// written only from a dispatcher callback, so bindings see it change on the UI thread.
        /// </summary>
        private int _WaitingInstructionCount;
        /// <summary>
        /// Holds the running stock batch process. It is non-null only from an ExecuteOrders request
        /// until finishAction or StopInstructionCommand stops it and sets it back to null, and the
        /// batch callbacks treat a null value here as the signal that the run is over.
        /// </summary>
        private ClientInstructionComprehensiveProcessEx _InstructionProcess;
        /// <summary>
        /// OTC counterparts of the two fields above, with the same life cycle driven by the OTC
        /// dialog and StopOTCInstructionCommand.
        /// </summary>
        private int _OTCWaitingInstructionCount;
        private OTCClientInstructionComprehensiveProcessEx _OTCInstructionProcess;
        private ICommand _ImportCSVInstructionCommand;
        private ICommand _ImportOTCCSVInstructionCommand;
        private ICommand _StopInstructionCommand;
        private ICommand _StopOTCInstructionCommand;

        /// <summary>
        /// 等待处理的委托的数量
        /// </summary>
        public int WaitingInstructionCount
        {
            get { return _WaitingInstructionCount; }
            set
            {
                if (_WaitingInstructionCount != value)
                {
                    _WaitingInstructionCount = value;
                    OnPropertyChanged("WaitingInstructionCount");
                }
            }
        }

        /// <summary>
        /// 客户委托批量执行
        /// </summary>
        public ClientInstructionComprehensiveProcessEx InstructionProcess
        {
            get { return _InstructionProcess; }
            set
            {
                // Reference comparison: assigning a new process object always raises the change,
                // and setting null after a stop tells bindings that no batch is active.
                if (_InstructionProcess != value)
                {
                    _InstructionProcess = value;
                    OnPropertyChanged("InstructionProcess");
                }
            }
        }

        /// <summary>
        /// 等待处理的OTC委托的数量
        /// </summary>
        public int OTCWaitingInstructionCount
        {
            get { return _OTCWaitingInstructionCount; }
            set
            {
                if (_OTCWaitingInstructionCount != value)
                {
                    _OTCWaitingInstructionCount = value;
                    OnPropertyChanged("OTCWaitingInstructionCount");
                }
            }
        }

        /// <summary>
        /// OTC客户委托批量执行
        /// </summary>
        public OTCClientInstructionComprehensiveProcessEx OTCInstructionProcess
        {
            get { return _OTCInstructionProcess; }
            set
            {
                if (_OTCInstructionProcess != value)
                {
                    _OTCInstructionProcess = value;
                    OnPropertyChanged("OTCInstructionProcess");
                }
            }
        }

        /// <summary>
        /// 批量执行客户委托-导入文件
        /// </summary>
        public ICommand ImportCSVInstructionCommand
        {
            get
            {
                // The command is created on the first get and cached, so every binding shares one
                // RelayCommand instance; the other commands in this class follow the same pattern.
                if (_ImportCSVInstructionCommand == null)
                {
                    _ImportCSVInstructionCommand = new RelayCommand((param) =>
                    {
                        // The hook can veto the import before any dialog opens; the base version
                        // always returns true.
                        if (!PreCheckImportCSV())
                        {
                            return;
                        }

                        string fileName = string.Empty;
                        // A cancelled file dialog returns false and ends the command silently. An
                        // exception from the dialog is shown in a message box and also ends it.
                        try
                        {
                            if (!DlgHelper.OpenCsvFileDialog(out fileName))
                            {
                                return;
                            }
                        }
                        catch (Exception e)
                        {
                            WPFMessageBox.Show(e.Message, "Res_Remind", true);
                            return;
                        }

                        // ImportCSVInstructions returns null both for an empty file name and for a
                        // read failure it has logged, so null and an empty list lead to the same
                        // generic warning below. Only a non-empty list opens the execution dialog.
                        var instructions = ImportCSVInstructions(fileName);
                        if (instructions != null && instructions.Count > 0)
                        {
                            ShowExecuteInstructionsDlg(instructions);
                        }
                        else
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheInstructionIsNotReadOrThereIsAnErrorInstructionPleaseCheckThe"), "Res_Remind", true);
                        }
                    });
                }
                return _ImportCSVInstructionCommand;
            }
        }

        /// <summary>
        /// 批量执行OTC客户委托-导入文件
        /// </summary>
        public ICommand ImportOTCCSVInstructionCommand
        {
            get
            {
                if (_ImportOTCCSVInstructionCommand == null)
                {
                    // Same flow as the stock import, but without PreCheckImportCSV. When nothing
                    // is read it simply returns without warning the user.
                    _ImportOTCCSVInstructionCommand = new RelayCommand((param) =>
                    {
                        string fileName = string.Empty;
                        try
                        {
                            if (!DlgHelper.OpenCsvFileDialog(out fileName))
                            {
                                return;
                            }
                        }
                        catch (Exception e)
                        {
                            WPFMessageBox.Show(e.Message, "Res_Remind", true);
                            return;
                        }

                        var instructions = ImportOTCCSVInstructions(fileName);
                        if (instructions != null && instructions.Count > 0)
                        {
                            ShowExecuteOTCInstructionsDlg(instructions);
                        }
                    });
                }
                return _ImportOTCCSVInstructionCommand;
            }
        }

        /// <summary>
        /// 导入CSV前的检查
        /// </summary>
        /// <returns></returns>
        protected virtual bool PreCheckImportCSV()
        {
            return true;
        }

        /// <summary>
        /// 导入CSV文件
        /// </summary>
        /// <returns></returns>
        protected virtual IList<ClientInstruction> ImportCSVInstructions(String fileName)
        {
            // A null or empty name returns null before any read is attempted.
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }
            try
            {
                // Any exception from the reader is caught below and logged with the file name, and
                // the method then returns null. ToList materialises the result so the caller can
                // test Count; a null result from the reader stays null.
                var instructions = ClientTrade.CSVClientTrade.CSVInstructionReader.ReadCSVInstructionFile(fileName);
                return instructions?.ToList();
            }
            catch (System.Exception e)
            {
                WHelper.AppendEventLog(LogLevel.Error, "Exception in reading file " + fileName + " :" + e.Message);
            }

            return null;
        }

        /// <summary>
        /// 导入OTC CSV文件
        /// </summary>
        /// <returns></returns>
        protected virtual IList<OTCClientInstruction> ImportOTCCSVInstructions(String fileName)
        {
            // Mirrors the stock path with the OTC reader, returning null for an empty name or
            // after a logged read exception.
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }
            try
            {
                var instructions = OTCCSVInstructionReader.ReadCSVInstructionFile(fileName);
                return instructions?.ToList();
            }
            catch (System.Exception e)
            {
                WHelper.AppendEventLog(LogLevel.Error, "Exception in reading file " + fileName + " :" + e.Message);
            }

            return null;
        }

        private void ShowExecuteInstructionsDlg(IList<ClientInstruction> instructions)
        {
            if (instructions != null && instructions.Count > 0)
            {
                // Each instruction becomes a wrapper. The order test runs first, so an instruction
                // that passes both tests gets the order wrapper; anything that is neither kind
                // maps to null and is dropped by the Where. Example: three rows of which one is
                // neither kind reach the dialog as two wrappers.
                var viewModel = new ClientInstructionSelectToExecuteViewModel(instructions?.Select((x) =>
                {
                    if (ClientInstructionUtils.IsOrderInstruction(x))
                    {
                        return new ClientOrderInstructionWrapper(x) as IClientInstructionWrapper;
                    }
                    else if (ClientInstructionUtils.IsCancelInstruction(x))
                    {
                        return new ClientCancelInstructionWrapper(x);
                    }
                    return null;
                })?.Where((x) => x != null)?.ToList(), "");

                // The window is modal to the main window, centred on it, fixed at 720 by 640 and
                // not resizable, with the view model itself as content.
                var window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_InstructionProcessing"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 720,
                    Height = 640,
                    Content = viewModel,
                };
                // This handler only closes the window; it touches no batch state.
                viewModel.RequestClose += (o, e) =>
                {
                    window.Close();
                };
                // Raised by the dialog with its wrapper list. A batch starts only for a non-empty
                // list, and completion is later judged against list.Count, the number of wrappers
                // the dialog passed.
                viewModel.ExecuteOrders += (list) =>
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "ExecuteOrders instruction count : {0}", list?.Count() ?? 0);
                    if (list != null && list.Count > 0)
                    {
                        // Distinct orders reported back during this run. It lives in this closure,
                        // so each run gets its own list, and it is read or written only inside
                        // dispatcher callbacks, which keeps it on the UI thread.
                        var processedInstructions = new List<IClientOrder>();
                        // A new process object is created for each run from the two fixed strings
                        // and a null third argument. Assigning it through the property raises the
                        // InstructionProcess change for bindings.
                        InstructionProcess = new ClientInstructionComprehensiveProcessEx("CORRTYPE_MANUALBATCH_ORDER", "MANUAL", null);

                        // finishAction can be invoked more than once, because several callbacks
                        // and StopedEvent all call it. The null check means only the first call
                        // stops and clears the process. Clearing the list after a report means a
                        // later call reports only failures added since then, so the same failures
                        // are not shown twice.
                        Action finishAction = new Action(() =>
                        {
                            if (InstructionProcess != null)
                            {
                                InstructionProcess.StopProcess();
                                InstructionProcess = null;
                            }

                            // Only entries with a non-empty ErrorMsg count as failures. Example:
                            // two failures produce a message formatted with 2 and the two orders'
                            // ToString texts joined by CRLF.
                            var errorDetails = processedInstructions?.Where(x => !string.IsNullOrEmpty(x.ErrorMsg))?.ToList();
                            if (errorDetails != null && errorDetails.Count > 0)
                            {
                                processedInstructions.Clear();
                                var s = String.Join("\r\n", errorDetails.Select((x) =>
                                {
                                    return x.ToString();
                                }).ToList());
                                WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_ThereWereErrorsExecutingInstructions_Format"), errorDetails.Count, s), "Res_Remind", true);
                            }
                        });

                        // Every process event handler below posts its work through
                        // Application.Current.Dispatcher.BeginInvoke. The shared list, the
                        // completion checks and the bound properties are therefore handled on the
                        // UI thread, in the order the posts were queued.
                        InstructionProcess.WaitingEvent += (count) =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                WaitingInstructionCount = count;
                            }));
                        };

                        // This batch event adds only orders that carry an ErrorMsg; successful
                        // ones are counted through OrderCBEvent and CancelCBEvent. A null batch
                        // returns before the completion check.
                        InstructionProcess.ProcessedOrdersEvent += (orders) =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (orders == null)
                                {
                                    return;
                                }

                                foreach (var item in orders)
                                {
                                    if (!string.IsNullOrEmpty(item.ErrorMsg) && !processedInstructions.Contains(item))
                                    {
                                        processedInstructions.Add(item);
                                    }
                                }

                                // The run is finished when the distinct count reaches list.Count,
                                // or when the process has already been cleared by a stop or an
                                // earlier finish. Example: with five wrappers, three callbacks
                                // plus two distinct failed orders give 5 and trigger finishAction.
                                if (processedInstructions.Count == list.Count || InstructionProcess == null)
                                {
                                    WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Info, $"finishAction : processedInstructions {processedInstructions.Count}");
                                    finishAction.Invoke();
                                }
                            }));
                        };
                        // Each order callback is counted whatever ret holds. The Contains check
                        // stops an order that was already added from a failed batch from being
                        // counted twice.
                        InstructionProcess.OrderCBEvent += (ret, order) =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (!processedInstructions.Contains(order))
                                {
                                    processedInstructions.Add(order);
                                }
                                if (processedInstructions.Count == list.Count || InstructionProcess == null)
                                {
                                    WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Info, $"finishAction : OrderCBEvent processedInstructions {processedInstructions.Count}");
                                    finishAction.Invoke();
                                }
                            }));
                        };
                        // Cancel callbacks go into the same list as orders, so list.Count is
                        // reached by both kinds together.
                        InstructionProcess.CancelCBEvent += (ret, cancel) =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (!processedInstructions.Contains(cancel))
                                {
                                    processedInstructions.Add(cancel);
                                }
                                if (processedInstructions.Count == list.Count || InstructionProcess == null)
                                {
                                    WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Info, $"finishAction : CancelCBEvent processedInstructions {processedInstructions.Count}");
                                    finishAction.Invoke();
                                }
                            }));
                        };

                        // StopedEvent finishes the run without checking the count.
                        InstructionProcess.StopedEvent += (o, e) =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Info, "finishAction : stopedEvent");
                                finishAction.Invoke();
                            }));
                        };
                        // Only wrappers marked IsSelected are enqueued, as their Instruction. All
                        // handlers are attached before RunProcess, so no event raised by the run
                        // can arrive before its handler exists.
                        InstructionProcess.EnqueueInstruction(list.Where((x) => x.IsSelected).Select((x) => x.Instruction));

                        InstructionProcess.RunProcess();
                    }
                };
                // Selecting everything first means all imported rows start checked. ShowDialog
                // then blocks here until the window closes.
                viewModel.SelectAllCommand.Execute(null);
                viewModel.DisableFileClear();
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Follows the same run protocol as the stock dialog, with these differences: the view
        /// model receives the raw instructions, the window keeps its default resize mode, no
        /// select-all is issued, and the whole list from ExecuteOrders is enqueued without an
        /// IsSelected filter.
        /// </summary>
        private void ShowExecuteOTCInstructionsDlg(IList<OTCClientInstruction> instructions)
        {
            if (instructions != null && instructions.Count > 0)
            {
                var orders = instructions?.Select((x) =>
                {
                    if (OTCClientInstructionUtils.IsOrderInstruction(x))
                    {
                        return new OTCClientOrderInstructionWrapper(x) as IOTCClientInstructionWrapper;
                    }
                    else if (OTCClientInstructionUtils.IsCancelInstruction(x))
                    {
                        return new OTCClientOrderInstructionWrapper(x);
                    }
                    return null;
                })?.Where((x) => x != null)?.ToList();

                var viewModel = new OTCInstructionSelectToExecuteViewModel(instructions);
                var window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_InstructionProcessing"),
                    ShowInTaskbar = false,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 720,
                    Height = 640,
                    Content = viewModel,
                };
                viewModel.RequestClose += (o, e) =>
                {
                    window.Close();
                };
                viewModel.ExecuteOrders += (list) =>
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "OTC ExecuteOrders instruction count : {0}", list?.Count() ?? 0);
                    if (list != null && list.Count > 0)
                    {
                        var processedInstructions = new List<IClientOrder>();
                        // Same life cycle as the stock process: stored through
                        // OTCInstructionProcess, then stopped and cleared by finishAction or by
                        // StopOTCInstructionCommand.
                        OTCInstructionProcess = new OTCClientInstructionComprehensiveProcessEx("CORRTYPE_MANUALBATCH_ORDER", "MANUAL", null);

                        // As in the stock run, the null check stops the process on the first call
                        // only, and the Clear after a report keeps the same failures from being
                        // shown again.
                        Action finishAction = new Action(() =>
                        {
                            if (OTCInstructionProcess != null)
                            {
                                OTCInstructionProcess.StopProcess();
                                OTCInstructionProcess = null;
                            }

                            var errorDetails = processedInstructions?.Where(x => !string.IsNullOrEmpty(x.ErrorMsg))?.ToList();
                            if (errorDetails != null && errorDetails.Count > 0)
                            {
                                processedInstructions.Clear();
                                var s = String.Join("\r\n", errorDetails.Select((x) =>
                                {
                                    return x.ToString();
                                }).ToList());
                                WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_ThereWereErrorsExecutingInstructions_Format"), errorDetails.Count, s), "Res_Remind", true);
                            }
                        });

                        OTCInstructionProcess.WaitingEvent += (count) =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                OTCWaitingInstructionCount = count;
                            }));
                        };
                        // Adds failed orders only, as in the stock run. The completion check
                        // compares against the number of OTC instructions passed to ExecuteOrders.
                        OTCInstructionProcess.ProcessedOrdersEvent += (orders) =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (orders == null)
                                {
                                    return;
                                }

                                foreach (var item in orders)
                                {
                                    if (!string.IsNullOrEmpty(item.ErrorMsg) && !processedInstructions.Contains(item))
                                    {
                                        processedInstructions.Add(item);
                                    }
                                }

                                if (processedInstructions.Count == list.Count || OTCInstructionProcess == null)
                                {
                                    WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Info, $"finishAction : processedInstructions {processedInstructions.Count}");
                                    finishAction.Invoke();
                                }
                            }));
                        };
                        OTCInstructionProcess.OrderCBEvent += (ret, order) =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (!processedInstructions.Contains(order))
                                {
                                    processedInstructions.Add(order);
                                }
                                if (processedInstructions.Count == list.Count || OTCInstructionProcess == null)
                                {
                                    WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Info, $"finishAction : OrderCBEvent processedInstructions {processedInstructions.Count}");
                                    finishAction.Invoke();
                                }
                            }));
                        };
                        OTCInstructionProcess.CancelCBEvent += (ret, cancel) =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (!processedInstructions.Contains(cancel))
                                {
                                    processedInstructions.Add(cancel);
                                }
                                if (processedInstructions.Count == list.Count || OTCInstructionProcess == null)
                                {
                                    WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Info, $"finishAction : CancelCBEvent processedInstructions {processedInstructions.Count}");
                                    finishAction.Invoke();
                                }
                            }));
                        };

                        OTCInstructionProcess.StopedEvent += (o, e) =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Info, "finishAction : stopedEvent");
                                finishAction.Invoke();
                            }));
                        };
                        // The full list is enqueued after every handler is attached, then the run
                        // starts.
                        OTCInstructionProcess.EnqueueInstruction(list);

                        OTCInstructionProcess.RunProcess();
                    }
                };
                viewModel.DisableFileClear();
                window.ShowDialog();
            }
        }

        /// <summary>
        /// 批量执行客户委托-停止
        /// </summary>
        public ICommand StopInstructionCommand
        {
            get
            {
                if (_StopInstructionCommand == null)
                {
                    // Stopping clears the property, so the next processed-order or callback event
                    // sees a null process, passes the completion test and runs finishAction, which
                    // then only reports errors. If no further event arrives, finishAction runs
                    // only if the process raises StopedEvent.
                    _StopInstructionCommand = new RelayCommand((param) =>
                    {
                        if (InstructionProcess != null)
                        {
                            InstructionProcess.StopProcess();
                            InstructionProcess = null;
                        }
                    });
                }
                return _StopInstructionCommand;
            }
        }

        /// <summary>
        /// 批量执行OTC客户委托-停止
        /// </summary>
        public ICommand StopOTCInstructionCommand
        {
            get
            {
                if (_StopOTCInstructionCommand == null)
                {
                    // OTC counterpart, with the same effect on the OTC callbacks.
                    _StopOTCInstructionCommand = new RelayCommand((param) =>
                    {
                        if (OTCInstructionProcess != null)
                        {
                            OTCInstructionProcess.StopProcess();
                            OTCInstructionProcess = null;
                        }
                    });
                }
                return _StopOTCInstructionCommand;
            }
        }




#region 代码框输入 

        /// <summary>
        /// Defaults to true; the code here only stores it and raises the change notification.
        /// </summary>
        private bool _IsAllowCodeInput = true;
        public bool IsAllowCodeInput
        {
            get
            {
                return _IsAllowCodeInput;
            }
            set
            {
                if (_IsAllowCodeInput != value)
                {
                    _IsAllowCodeInput = value;
                    OnPropertyChanged("IsAllowCodeInput");
                }
            }
        }

#endregion


#region 价格类型

        private IEnumerable<string> _PriceTypeList;
        public IEnumerable<string> PriceTypeList
        {
            get { return _PriceTypeList; }
            // Written only through UpdatePriceTypeList. The setter compares references, so a new
            // list object always notifies, even when its items match the old ones.
            private set
            {
                if (_PriceTypeList != value)
                {
                    _PriceTypeList = value;
                    OnPropertyChanged("PriceTypeList");
                }
            }
        }

        private string _Market;
        public string Market
        {
            get
            {
                return _Market;
            }

            // The steps run in a fixed order: notify Market, rebuild PriceTypeList for the new
            // market, pick the selected price type from it, then flag the market as unsupported.
            // SelectedPriceType writes through to Order.PriceType, so a market change also changes
            // the order.
            set
            {
                if (_Market != value)
                {
                    _Market = value;

                    OnPropertyChanged("Market");

                    UpdatePriceTypeList();
                    if (PriceTypeList != null && PriceTypeList.Count() > 0)
                    {
                        // Takes the current item of the list's default collection view rather than
                        // a fixed index, so the choice follows whatever item that shared view has
                        // current.
                        SelectedPriceType = CollectionViewSource.GetDefaultView(PriceTypeList).CurrentItem as string;
                    }
                    else
                    {
                        // With no price types the selection becomes an empty string, and that
                        // value is also written to Order.PriceType.
                        SelectedPriceType = string.Empty;
                    }

                    // True only for a non-empty market with a null or empty list; an empty Market
                    // always yields false.
                    IsNotSupportMarket = !string.IsNullOrEmpty(_Market) && (PriceTypeList == null || PriceTypeList.Count() == 0);
                }
            }
        }

        private bool _IsNotSupportMarket;
        public bool IsNotSupportMarket
        {
            get
            {
                return _IsNotSupportMarket;
            }
            set
            {
                if (_IsNotSupportMarket != value)
                {
                    _IsNotSupportMarket = value;
                    OnPropertyChanged("IsNotSupportMarket");
                }
            }
        }

        private CommonMDViewModel _MarketData;
        public CommonMDViewModel MarketData
        {
            // Replaced in Order_PropertyChanged on every symbol change, which first unsubscribes
            // the previous instance.
            get { return _MarketData; }

            private set
            {
                if (_MarketData != value)
                {
                    _MarketData = value;
                    OnPropertyChanged("MarketData");
                }
            }
        }

        protected void UpdatePriceTypeList()
        {
            // Delegates to the virtual GetPriceTypeList. The base version returns null, so without
            // an override every non-empty market is flagged unsupported.
            var list = GetPriceTypeList(Market);
            PriceTypeList = list;
        }

        private string _SelectedPriceType;
        public string SelectedPriceType
        {
            get
            {
                return _SelectedPriceType;
            }
            set
            {
                if (_SelectedPriceType != value)
                {
                    _SelectedPriceType = value;
                    OnPropertyChanged("SelectedPriceType");

                    // The write-through happens only on a real change, so setting the same text
                    // again leaves Order.PriceType untouched.
                    Order.PriceType = _SelectedPriceType;
                }
            }
        }

        protected virtual IEnumerable<string> GetPriceTypeList(string market)
        {
            return null;
        }

#endregion



#region 价格限制

        /// <summary>
        /// The symbol flags in this region are recomputed in Order_SymbolChanged. IsKCBSymbol and
        /// IsRegistrationPriceCageSymbol decide which branch UpdateKCBLowHighOrderPrice takes.
        /// </summary>
        private bool _IsRegistrationMarketLimitPriceSymbol;
        public bool IsRegistrationMarketLimitPriceSymbol
        {
            get
            {
                return _IsRegistrationMarketLimitPriceSymbol;
            }
            set
            {
                if (_IsRegistrationMarketLimitPriceSymbol != value)
                {
                    _IsRegistrationMarketLimitPriceSymbol = value;
                    OnPropertyChanged("IsRegistrationMarketLimitPriceSymbol");
                }
            }
        }

        private bool _IsRegistrationPriceCageSymbol;
        public bool IsRegistrationPriceCageSymbol
        {
            get
            {
                return _IsRegistrationPriceCageSymbol;
            }
            set
            {
                if (_IsRegistrationPriceCageSymbol != value)
                {
                    _IsRegistrationPriceCageSymbol = value;
                    OnPropertyChanged("IsRegistrationPriceCageSymbol");
                }
            }
        }

        private bool _IsPriceCageSymbol;
        public bool IsPriceCageSymbol
        {
            get
            {
                return _IsPriceCageSymbol;
            }
            set
            {
                if (_IsPriceCageSymbol != value)
                {
                    _IsPriceCageSymbol = value;
                    OnPropertyChanged("IsPriceCageSymbol");
                }
            }
        }

        private bool _IsKCBSymbol;
        /// <summary>
        /// 科创板证券代码
        /// </summary>
        public bool IsKCBSymbol
        {
            get
            {
                return _IsKCBSymbol;
            }
            set
            {
                if (_IsKCBSymbol != value)
                {
                    _IsKCBSymbol = value;
                    OnPropertyChanged("IsKCBSymbol");
                }
            }
        }

        /// <summary>
        /// Lower bound of the price band built by UpdateKCBLowHighOrderPrice. It is null when the
        /// symbol falls into neither priced branch.
        /// </summary>
        private UIPrice _LowOrderPrice;
        /// <summary>
        /// 价格下限
        /// </summary>
        public UIPrice LowOrderPrice
        {
            get
            {
                return _LowOrderPrice;
            }
            set
            {
                if (_LowOrderPrice != value)
                {
                    _LowOrderPrice = value;
                    OnPropertyChanged("LowOrderPrice");
                }
            }
        }

        private UIPrice _HighOrderPrice;
        /// <summary>
        /// 价格上限
        /// </summary>
        public UIPrice HighOrderPrice
        {
            get
            {
                return _HighOrderPrice;
            }
            set
            {
                if (_HighOrderPrice != value)
                {
                    _HighOrderPrice = value;
                    OnPropertyChanged("HighOrderPrice");
                }
            }
        }

        private ICommand _SetLowPriceCommand;
        public ICommand SetLowPriceCommand
        {
            get
            {
                if (_SetLowPriceCommand == null)
                {
                    // Copies the lower bound into the order price only when a bound exists and is
                    // not NaN; otherwise the command does nothing.
                    _SetLowPriceCommand = new RelayCommand((param) =>
                    {
                        if (LowOrderPrice != null && !LowOrderPrice.IsNaN)
                        {
                            Order.PriceValue = LowOrderPrice.Value;
                        }
                    });
                }
                return _SetLowPriceCommand;
            }
        }

        private ICommand _SetHighPriceCommand;
        public ICommand SetHighPriceCommand
        {
            get
            {
                if (_SetHighPriceCommand == null)
                {
                    // Same rule as the low-price command, using the upper bound.
                    _SetHighPriceCommand = new RelayCommand((param) =>
                    {
                        if (HighOrderPrice != null && !HighOrderPrice.IsNaN)
                        {
                            Order.PriceValue = HighOrderPrice.Value;
                        }
                    });
                }
                return _SetHighPriceCommand;
            }
        }

        /// <summary>
        /// 设置买卖价格的最低最高值
        /// </summary>
        public void UpdateKCBLowHighOrderPrice()
        {
            // The KCB test comes first, so a symbol that is also a registration price-cage symbol
            // uses this branch only. The high bound is the first non-zero value among ask1, bid1,
            // last and previous close, times 1.02. The low bound checks bid1 before ask1 and
            // multiplies by 0.98. Example: ask1 10.00 and bid1 9.98 give 10.20 and 9.7804. With no
            // market data, or with every reference at zero, both stay NaN.
            if (IsKCBSymbol)
            {
                double limitValue = 0.02;
                double priceRatio = 1 + limitValue;
                double priceRatio_Low = 1 - limitValue;
                double sellPrice = double.NaN;
                double buyPrice = double.NaN;
                double zsj = double.NaN;
                // Format string built from the symbol's price precision; a precision of 2 gives
                // "f2". zsj takes the previous close and is passed with each bound.
                string _format = "f" + WHelper.GetPricePrecision(Order.Symbol).ToString();
                CATSBizMarketData mdObj = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(Order.Symbol);
                if (mdObj != null)
                {
                    zsj = mdObj.m_dblPrevClosePrice;
                    if (mdObj.m_dblAskPrice[0] != 0)
                    {
                        sellPrice = mdObj.m_dblAskPrice[0] * priceRatio;
                    }
                    else if (mdObj.m_dblBidPrice[0] != 0)
                    {
                        sellPrice = mdObj.m_dblBidPrice[0] * priceRatio;
                    }
                    else if (mdObj.m_dblLastPrice != 0)
                    {
                        sellPrice = mdObj.m_dblLastPrice * priceRatio;
                    }
                    else if (mdObj.m_dblPrevClosePrice != 0)
                    {
                        sellPrice = mdObj.m_dblPrevClosePrice * priceRatio;
                    }

                    if (mdObj.m_dblBidPrice[0] != 0)
                    {
                        buyPrice = mdObj.m_dblBidPrice[0] * priceRatio_Low;
                    }
                    else if (mdObj.m_dblAskPrice[0] != 0)
                    {
                        buyPrice = mdObj.m_dblAskPrice[0] * priceRatio_Low;
                    }
                    else if (mdObj.m_dblLastPrice != 0)
                    {
                        buyPrice = mdObj.m_dblLastPrice * priceRatio_Low;
                    }
                    else if (mdObj.m_dblPrevClosePrice != 0)
                    {
                        buyPrice = mdObj.m_dblPrevClosePrice * priceRatio_Low;
                    }
                }

                LowOrderPrice = new UIPrice(buyPrice, zsj, _format);
                HighOrderPrice = new UIPrice(sellPrice, zsj, _format);
            }
            else if (IsRegistrationPriceCageSymbol)
            {
                double limitValue = 0.02;
                double priceRatio = 1 + limitValue;
                double priceRatio_Low = 1 - limitValue;
                double sellPrice = double.NaN;
                double buyPrice = double.NaN;
                double zsj = double.NaN;
                string _format = "f" + WHelper.GetPricePrecision(Order.Symbol).ToString();
                var mdManager = CATSBizManager.GetInstance().GetCatsMDManager();
                CATSBizMarketData mdObj = mdManager.GetMarketData(Order.Symbol);
                double tickSize = WHelper.GetCommodityTickSize(Order.Symbol);
                //涨跌价差为2%或10跳, 取其大
                double priceValueLimit = tickSize * 10;
                // The high bound is the larger of 2% above and ten ticks above the first non-zero
                // reference. Example with tick 0.01, which gives a 0.10 limit: ask1 3.00 gives
                // max(3.06, 3.10) = 3.10, while ask1 20.00 gives max(20.40, 20.10) = 20.40.
                if (mdObj != null)
                {
                    zsj = mdObj.m_dblPrevClosePrice;
                    if (mdObj.m_dblAskPrice[0] != 0)
                    {
                        sellPrice = Math.Max(mdObj.m_dblAskPrice[0] * priceRatio, mdObj.m_dblAskPrice[0] + priceValueLimit);
                    }
                    else if (mdObj.m_dblBidPrice[0] != 0)
                    {
                        sellPrice = Math.Max(mdObj.m_dblBidPrice[0] * priceRatio, mdObj.m_dblBidPrice[0] + priceValueLimit);
                    }
                    else if (mdObj.m_dblLastPrice != 0)
                    {
                        sellPrice = Math.Max(mdObj.m_dblLastPrice * priceRatio, mdObj.m_dblLastPrice + priceValueLimit);
                    }
                    else if (mdObj.m_dblPrevClosePrice != 0)
                    {
                        sellPrice = Math.Max(mdObj.m_dblPrevClosePrice * priceRatio, mdObj.m_dblPrevClosePrice + priceValueLimit);
                    }

                    if (mdObj.m_dblBidPrice[0] != 0)
                    {
                        // The low bound is the smaller of 2% below and ten ticks below, with the
                        // ten-tick value floored at one tick. Example with tick 0.01: bid1 3.00
                        // gives min(2.94, 2.90) = 2.90, and bid1 0.05 gives min(0.049, 0.01) =
                        // 0.01.
                        buyPrice = Math.Min(mdObj.m_dblBidPrice[0] * priceRatio_Low, Math.Max(mdObj.m_dblBidPrice[0] - priceValueLimit, tickSize));
                    }
                    else if (mdObj.m_dblAskPrice[0] != 0)
                    {
                        buyPrice = Math.Min(mdObj.m_dblAskPrice[0] * priceRatio_Low, Math.Max(mdObj.m_dblAskPrice[0] - priceValueLimit, tickSize));
                    }
                    else if (mdObj.m_dblLastPrice != 0)
                    {
                        buyPrice = Math.Min(mdObj.m_dblLastPrice * priceRatio_Low, Math.Max(mdObj.m_dblLastPrice - priceValueLimit, tickSize));
                    }
                    else if (mdObj.m_dblPrevClosePrice != 0)
                    {
                        buyPrice = Math.Min(mdObj.m_dblPrevClosePrice * priceRatio_Low, Math.Max(mdObj.m_dblPrevClosePrice - priceValueLimit, tickSize));
                    }
                }

                LowOrderPrice = new UIPrice(buyPrice, zsj, _format);
                HighOrderPrice = new UIPrice(sellPrice, zsj, _format);
            }
            else
            {
                // Neither category has a band, so both set-price commands become no-ops.
                LowOrderPrice = null;
                HighOrderPrice = null;
            }
        }

        private bool _IsBJSymbol;
        public bool IsBJSymbol
        {
            get
            {
                return _IsBJSymbol;
            }
            set
            {
                if (_IsBJSymbol != value)
                {
                    _IsBJSymbol = value;
                    OnPropertyChanged("IsBJSymbol");
                }
            }
        }
#endregion



#region 百分比下单

        private double _BalancePercent;
        public double BalancePercent
        {
            get
            {
                return _BalancePercent;
            }
            set
            {
                if (_BalancePercent != value)
                {
                    _BalancePercent = value;
                    OnPropertyChanged("BalancePercent");

                    // 下单金额计算：按照资金可用余额 * 百分比  资金账号信息AccountComprehensiveInfo
                    if (Order.IsMoneyAmount && AccountComprehensiveInfo != null)
                    {
                        double balanceValue = 0;
                        // The commodity's currency code chooses the balance: "0" reads
                        // CurrentAccountFund, "2" CurrentAccountHKFund and "1"
                        // CurrentAccountUSDFund, each giving 0 when that fund is missing. An empty
                        // symbol, an unknown commodity or an index falls back to
                        // CurrentAccountFund. Any other code leaves the balance at 0, so
                        // AmountValue becomes 0.
                        var fundType = !string.IsNullOrEmpty(Order.Symbol) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol) : null;
                        if (fundType != null && fundType.m_strCommodityType != CATSBizBase.COM_TYPE_INDEX)
                        {
                            if (fundType.m_sCurrency == "0")
                            {
                                balanceValue = AccountComprehensiveInfo.CurrentAccountFund != null ? AccountComprehensiveInfo.CurrentAccountFund.EnabledBalance : 0;
                            }
                            else if (fundType.m_sCurrency == "2")
                            {
                                balanceValue = AccountComprehensiveInfo.CurrentAccountHKFund != null ? AccountComprehensiveInfo.CurrentAccountHKFund.EnabledBalance : 0;
                            }
                            else if (fundType.m_sCurrency == "1")
                            {
                                balanceValue = AccountComprehensiveInfo.CurrentAccountUSDFund != null ? AccountComprehensiveInfo.CurrentAccountUSDFund.EnabledBalance : 0;
                            }
                        }
                        else
                        {
                            balanceValue = AccountComprehensiveInfo.CurrentAccountFund != null ? AccountComprehensiveInfo.CurrentAccountFund.EnabledBalance : 0;
                        }
                        // Balance times the 0 to 1 fraction, as SetBalancePercentCommand
                        // computes it. Example: a balance of 50000 at 0.5 gives 25000. The cast
                        // to int truncates toward zero.
                        AmountValue = (int)(balanceValue * _BalancePercent);
                    }
                }
            }
        }

        private ICommand _SetBalancePercentCommand;
        public ICommand SetBalancePercentCommand
        {
            get
            {
                if (_SetBalancePercentCommand == null)
                {
                    _SetBalancePercentCommand = new RelayCommand((param) =>
                    {
                        // Only a string parameter that parses as a double between 0 and 1
                        // inclusive is used. Example: "0.25" sets 0.25, while "1.5", "abc" or a
                        // boxed double are ignored.
                        string paramString = param as string;
                        double percent;
                        if (!string.IsNullOrEmpty(paramString)
                        && double.TryParse(paramString, out percent)
                        && percent >= 0 && percent <= 1)
                        {
                            BalancePercent = percent;

                            // 下单金额计算：按照资金可用余额 * 百分比  资金账号信息AccountComprehensiveInfo
                            if (Order.IsMoneyAmount && AccountComprehensiveInfo != null)
                            {
                                double balanceValue = 0;
                                var fundType = !string.IsNullOrEmpty(Order.Symbol) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol) : null;
                                if (fundType != null && fundType.m_strCommodityType != CATSBizBase.COM_TYPE_INDEX)
                                {
                                    if (fundType.m_sCurrency == "0")
                                    {
                                        balanceValue = AccountComprehensiveInfo.CurrentAccountFund != null ? AccountComprehensiveInfo.CurrentAccountFund.EnabledBalance : 0;
                                    }
                                    else if (fundType.m_sCurrency == "2")
                                    {
                                        balanceValue = AccountComprehensiveInfo.CurrentAccountHKFund != null ? AccountComprehensiveInfo.CurrentAccountHKFund.EnabledBalance : 0;
                                    }
                                    else if (fundType.m_sCurrency == "1")
                                    {
                                        balanceValue = AccountComprehensiveInfo.CurrentAccountUSDFund != null ? AccountComprehensiveInfo.CurrentAccountUSDFund.EnabledBalance : 0;
                                    }
                                }
                                else
                                {
                                    balanceValue = AccountComprehensiveInfo.CurrentAccountFund != null ? AccountComprehensiveInfo.CurrentAccountFund.EnabledBalance : 0;
                                }
                                // The same amount the BalancePercent setter writes, balance times
                                // percent truncated to int. Example: 50000 at 0.5 gives 25000. When
                                // the percent is unchanged the setter does nothing and only this
                                // line runs.
                                AmountValue = (int)(balanceValue * _BalancePercent);
                            }
                        }
                    });
                }
                return _SetBalancePercentCommand;
            }
        }

        /// <summary>
        /// Texts of the four fraction choices; SwitchPercentText matches CheckedPercentText against
        /// them.
        /// </summary>
        public const string _AHalfText = "1/2";
        public const string _OneThirdText = "1/3";
        public const string _QuarternText = "1/4";
        public const string _OneFifthText = "1/5";
        private string _CheckedPercentText;
        public string CheckedPercentText
        {
            get
            {
                return _CheckedPercentText;
            }
            set
            {
                // Null or empty text is ignored and the previous choice is kept. There is no
                // equality guard, so setting the same text again notifies and schedules another
                // switch.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                _CheckedPercentText = value;
                OnPropertyChanged("CheckedPercentText");

                // The dispatcher is captured on the setting thread, and after a 100 ms delay the
                // switch is posted back to it. The switch reads CheckedPercentText when it runs
                // rather than the value from this call, so several quick sets all apply the latest
                // text.
                Dispatcher currentDispatcher = Dispatcher.CurrentDispatcher;
                Task.Delay(100).ContinueWith((x) =>
                {
                    currentDispatcher.BeginInvoke(new Action(() =>
                    {
                        SwitchPercentText(CheckedPercentText);
                    }));
                });
            }
        }

        /// <summary>
        /// 单选文本切换
        /// </summary>
        /// <param name="text"></param>
        private void SwitchPercentText(string text)
        {
            switch (text)
            {
                case _AHalfText:
                    // Example: "1/3" gives 0.333...; any text that matches no case leaves
                    // PositionPercent unchanged.
                    PositionPercent = 1.0 / 2;
                    break;
                case _OneThirdText:
                    PositionPercent = 1.0 / 3;
                    break;
                case _QuarternText:
                    PositionPercent = 1.0 / 4;
                    break;
                case _OneFifthText:
                    PositionPercent = 1.0 / 5;
                    break;
                default:
                    break;
            }
        }

        private double _PositionPercent;
        public double PositionPercent
        {
            get
            {
                return _PositionPercent;
            }
            set
            {
                if (_PositionPercent != value)
                {
                    _PositionPercent = value;
                    OnPropertyChanged("PositionPercent");

                    // 下单金额计算：按照持仓数量 * 百分比  资金账号信息AccountComprehensiveInfo
                    if (!Order.IsMoneyAmount && AccountComprehensiveInfo != null)
                    {
                        // Applies in quantity mode only. The position share is truncated to int,
                        // then rounded down to whole lots by integer division and multiplication.
                        // Example: 1250 available at 0.5 gives 625, and with a lot of 100, 625 /
                        // 100 * 100 = 600. CurrentSymbolLotSize must be at least 1 after the int
                        // cast, or the division throws.
                        AmountValue = (int)(AccountComprehensiveInfo.EnablePositionQty * _PositionPercent) / (int)Order.CurrentSymbolLotSize * (int)Order.CurrentSymbolLotSize;
                    }
                }
            }
        }

        private ICommand _SetPositionPercentCommand;
        public ICommand SetPositionPercentCommand
        {
            get
            {
                if (_SetPositionPercentCommand == null)
                {
                    _SetPositionPercentCommand = new RelayCommand((param) =>
                    {
                        string paramString = param as string;
                        double percent;
                        if (!string.IsNullOrEmpty(paramString)
                        && double.TryParse(paramString, out percent)
                        && percent >= 0 && percent <= 1)
                        {
                            // Same parsing rule as SetBalancePercentCommand. When the percent is
                            // unchanged the setter does nothing, so the quantity line below
                            // recomputes the amount from the current position.
                            PositionPercent = percent;

                            // 下单金额计算：按照持仓数量 * 百分比  资金账号信息AccountComprehensiveInfo
                            if (!Order.IsMoneyAmount && AccountComprehensiveInfo != null)
                            {
                                AmountValue = (int)(AccountComprehensiveInfo.EnablePositionQty * _PositionPercent) / (int)Order.CurrentSymbolLotSize * (int)Order.CurrentSymbolLotSize;
                            }
                        }
                    });
                }
                return _SetPositionPercentCommand;
            }
        }
#endregion



#region 切换金额与数量

        private ICommand _SwitchMoneyAndCountCommand;
        public ICommand SwitchMoneyAndCountCommand
        {
            get
            {
                if (_SwitchMoneyAndCountCommand == null)
                {
                    _SwitchMoneyAndCountCommand = new RelayCommand((param) =>
                    {
                        // Flips money mode on the order and resets the amount to 0. The command's
                        // CanExecute calls CanSwitchMoneyAndCount, which is false in the base
                        // class, so the command stays disabled unless a subclass overrides it.
                        Order.IsMoneyAmount = !Order.IsMoneyAmount;
                        AmountValue = 0;
                    }, (param) =>
                    {
                        return CanSwitchMoneyAndCount();
                    });
                }
                return _SwitchMoneyAndCountCommand;
            }
        }

        /// <summary>
        /// Starts as NaN. Because NaN != NaN is always true, assigning NaN again still passes the
        /// guard, so each such assignment raises the notifications and writes to the order.
        /// </summary>
        private double _AmountValue = double.NaN;
        public double AmountValue
        {
            get
            {
                return _AmountValue;
            }
            set
            {
                if (_AmountValue != value)
                {
                    _AmountValue = value;

                    OnPropertyChanged("AmountValue");

                    // Listeners of AmountValueChanged run before the order receives the value.
                    // Every branch below then writes the same value to Order.AmountValue, NaN
                    // included.
                    AmountValueChanged?.Invoke(this, new EventArgs());

                    if (Order.IsMoneyAmount)
                    {
                        if (!double.IsNaN(_AmountValue))
                        {
                            Order.AmountValue = _AmountValue;
                        }
                        else
                        {
                            Order.AmountValue = _AmountValue;
                        }
                    }
                    else
                    {
                        Order.AmountValue = _AmountValue;
                    }
                }
            }
        }

        /// <summary>
        /// The initial title is read from resources as a Word-type resource when the view model is
        /// constructed.
        /// </summary>
        private string _BondValuationPriceTitle = ResourcesHelper.GetResource("Res_BondValuationFullPrice", WordsType.Word);
        public string BondValuationPriceTitle
        {
            get
            {
                return _BondValuationPriceTitle;
            }
            set
            {
                if (_BondValuationPriceTitle != value)
                {
                    _BondValuationPriceTitle = value;
                    OnPropertyChanged("BondValuationPriceTitle");
                }
            }
        }

        private string _BondValuationPrice = string.Empty;
        public string BondValuationPrice
        {
            get
            {
                return _BondValuationPrice;
            }
            set
            {
                if (_BondValuationPrice != value)
                {
                    _BondValuationPrice = value;
                    OnPropertyChanged("BondValuationPrice");
                }
            }
        }

        /// <summary>
        /// A public delegate field rather than an event, raised only by the AmountValue setter.
        /// </summary>
        public EventHandler AmountValueChanged;

        private bool _IsShowBondValuation;
        public bool IsShowBondValuation
        {
            get
            {
                return _IsShowBondValuation;
            }
            set
            {
                if (_IsShowBondValuation != value)
                {
                    _IsShowBondValuation = value;
                    OnPropertyChanged("IsShowBondValuation");
                }
            }
        }

        protected virtual bool CanSwitchMoneyAndCount()
        {
            return false;
        }

#endregion



#region 常用数量输入

        /// <summary>
        /// Each of these three collections is rebuilt in place from its settings view model and
        /// ends with a sentinel item whose Item1 is the matching setting text. Picking that
        /// sentinel opens the settings window wired up in the constructor.
        /// </summary>
        private ObservableCollection<FrequentlyUsedCountItem> _FrequentlyUsedCountList = new ObservableCollection<FrequentlyUsedCountItem>();
        public ObservableCollection<FrequentlyUsedCountItem> FrequentlyUsedCountList
        {
            get
            {
                return _FrequentlyUsedCountList;
            }
        }

        private ObservableCollection<FrequentlyUsedCountItem> _FrequentlyUsedAmountList = new ObservableCollection<FrequentlyUsedCountItem>();
        public ObservableCollection<FrequentlyUsedCountItem> FrequentlyUsedAmountList
        {
            get
            {
                return _FrequentlyUsedAmountList;
            }
        }

        private ObservableCollection<FrequentlyUsedCountItem> _FrequentlyUsedIntervalCountList = new ObservableCollection<FrequentlyUsedCountItem>();
        public ObservableCollection<FrequentlyUsedCountItem> FrequentlyUsedIntervalCountList
        {
            get
            {
                return _FrequentlyUsedIntervalCountList;
            }
        }
#endregion



#region 账号信息

        /// <summary>
        /// Reset to true on every symbol change and cleared once a fill price has been applied, so
        /// market data fills the price at most once per symbol selection.
        /// </summary>
        private bool NeedToFillPriceWithMarket
        {
            get;
            set;
        } = true;
        /// <summary>
        /// 委托数据模型UI数据类
        /// </summary>
        private SmartOrderViewModel _Order;

        /// <summary>
        /// 委托数据模型
        /// </summary>
        public override OrderViewModel Order
        {
            get
            {
                // Created on first access. The constructor reads Order first, so all handlers
                // attach to this one instance, and nothing else assigns the field.
                if (_Order == null)
                {
                    _Order = new SmartOrderViewModel();
                }
                return _Order;
            }
        }

        /// <summary>
        /// 资金账户综合信息数据模型类
        /// </summary>
        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;

        /// <summary>
        /// 资金账户综合信息数据模型
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get
            {
                return _AccountComprehensiveInfo;
            }
            set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    // The handlers come off the old object before the field changes.
                    // AccountComprehensiveInfo still returns the old object at this point, so all
                    // three detach from it.
                    if (_AccountComprehensiveInfo != null)
                    {
                        _AccountComprehensiveInfo.AccountChanged -= _AccountComprehensiveInfo_AccountChanged;
                        _AccountComprehensiveInfo.PropertyChanged -= _AccountComprehensiveInfo_PropertyChanged;
                        AccountComprehensiveInfo.StockAccountChanged -= AccountComprehensiveInfo_StockAccountChanged;
                    }
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged("AccountComprehensiveInfo");
                    if (_AccountComprehensiveInfo != null)
                    {
                        _AccountComprehensiveInfo.AccountChanged += _AccountComprehensiveInfo_AccountChanged;
                        _AccountComprehensiveInfo.PropertyChanged += _AccountComprehensiveInfo_PropertyChanged;

                        // StockAcct is filled before StockAccountChanged is attached, so the first
                        // value comes from this line rather than from an event.
                        Order.StockAcct = IsSupportStockAcct ? (AccountComprehensiveInfo?.CurrentStockAccount?.StockAcct ?? String.Empty) : String.Empty;

                        AccountComprehensiveInfo.StockAccountChanged += AccountComprehensiveInfo_StockAccountChanged;
                    }
                    // This runs even when the new value is null; the order's account is then cleared.
                    UpdateOrderAccountInfo();
                }
            }
        }

        protected virtual void OnCurrentAccountEnabledBalanceChanged()
        {

        }

        private void _AccountComprehensiveInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only these three balance properties call the hook, and the base hook is empty.
            if (e.PropertyName == "CurrentAccountEnabledBalance"
                || e.PropertyName == "CurrentAccountHKEnabledBalance"
                || e.PropertyName == "CurrentAccountUSDEnabledBalance")
            {
                OnCurrentAccountEnabledBalanceChanged();
            }
        }

        private void UpdateOrderAccountInfo()
        {
            // A missing info object or a missing current account clears both fields on the order.
            if (AccountComprehensiveInfo?.CurrentAccount != null)
            {
                Order.Account = AccountComprehensiveInfo.CurrentAccount.Account;
                Order.AcctType = AccountComprehensiveInfo.CurrentAccount.AcctType;
            }
            else
            {
                Order.Account = string.Empty;
                Order.AcctType = string.Empty;
            }
        }
        private void AccountComprehensiveInfo_StockAccountChanged(object sender,  EventArgs e)
        {
            // With stock accounts turned off, the order's StockAcct is always cleared, whatever
            // account is current.
            if (IsSupportStockAcct)
            {
                Order.StockAcct = AccountComprehensiveInfo?.CurrentStockAccount?.StockAcct ?? String.Empty;
            }
            else
            {
                Order.StockAcct = String.Empty;
            }
        }

        public event EventHandler AccountChangedEvent;

        private void _AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            // The order's account is updated before AccountChangedEvent fires, so listeners
            // already see the new account on Order.
            UpdateOrderAccountInfo();

            AccountChangedEvent?.Invoke(this, new EventArgs());
        }

#endregion

#region 下单扩展功能层

        public string TradeButtonShowFilterText
        {
            get { return _TradeButtonShowFilterText; }
            set
            {
                if (_TradeButtonShowFilterText != value)
                {
                    _TradeButtonShowFilterText = value;
                    OnPropertyChanged("TradeButtonShowFilterText");
                }
            }
        }

        private string _TradeButtonShowFilterText = "0";
        public ICommand SwitchTradeButtonShowCommand
        {
            get
            {
                if (_SwitchTradeButtonShowCommand == null)
                {
                    _SwitchTradeButtonShowCommand = new RelayCommand((param) =>
                    {
                        // Cycles "0" to "1" to "2" and back to "0"; any other text, such as "5",
                        // resets to "0".
                        if (TradeButtonShowFilterText == "0")
                        {
                            TradeButtonShowFilterText = "1";
                        }
                        else if (TradeButtonShowFilterText == "1")
                        {
                            TradeButtonShowFilterText = "2";
                        }
                        else if (TradeButtonShowFilterText == "2")
                        {
                            TradeButtonShowFilterText = "0";
                        }
                        else
                        {
                            TradeButtonShowFilterText = "0";
                        }

                    });
                }
                return _SwitchTradeButtonShowCommand;
            }
        }

        /// <summary>
        /// Only stored and notified here; no command in this class changes it.
        /// </summary>
        public string RZRQTradeButtonShowFilterText
        {
            get { return _RZRQTradeButtonShowFilterText; }
            set
            {
                if (_RZRQTradeButtonShowFilterText != value)
                {
                    _RZRQTradeButtonShowFilterText = value;
                    OnPropertyChanged("RZRQTradeButtonShowFilterText");
                }
            }
        }
        private string _RZRQTradeButtonShowFilterText = "0";

        ICommand _SwitchTradeButtonShowCommand;

        public event EventHandler UseSpCashChangedEvent;
        /// <summary>
        /// Read once from the "UseSpCash" configuration key; only "1" means true.
        /// </summary>
        private bool _UseSpCash = WHelper.GetConfigByKey("UseSpCash", "") == "1" ? true : false;
        /// <summary>
        /// 使用专户资金
        /// </summary>
        public bool UseSpCash
        {
            get
            {
                return _UseSpCash;
            }
            set
            {
                if (_UseSpCash != value)
                {
                    // The field is set before UseSpCashChangedEvent fires, so listeners read the
                    // new value. The configuration is then written as "1" or "0" before the
                    // property change notification.
                    _UseSpCash = value;
                    UseSpCashChangedEvent?.Invoke(this, new EventArgs());
                    if (UseSpCash)
                    {
                        WHelper.ModifyConfiguration("UseSpCash", "1", "");
                    }
                    else
                    {
                        WHelper.ModifyConfiguration("UseSpCash", "0", "");
                    }
                    OnPropertyChanged(nameof(UseSpCash));
                }
            }
        }
        protected virtual string GetOrderParam(OrderViewModel order)
        {
            if (order == null)
            {
                return string.Empty;
            }
            // Only credit accounts get a parameter, one of two constants chosen by UseSpCash. Any
            // other account type, or a null order, gets an empty string.
            if (CATSBizBase.IsCreditAcct(order.AcctType))
            {
                if (!UseSpCash)
                {
                    return WConst.NoneUseSpcachText;
                }
                else
                {
                    return WConst.UseSpcachText;
                }
            }
            return string.Empty;
        }

        private void Order_PrevSubmitOrderEvent(object sender, EventArgs e)
        {
            // Runs just before submission, so OrderParam reflects UseSpCash at that moment.
            // Example: for a credit account with UseSpCash off and the sender type below, the
            // NoneUseSpcachText constant is removed from the parameter.
            Order.OrderParam = GetOrderParam(Order);
            //集中交易组合下单特殊处理
            if (sender is MultiAccountEqualOrderViewModel && Order.OrderParam != null)
            {
                Order.OrderParam = Order.OrderParam.Replace(WConst.NoneUseSpcachText, "");
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="category"></param>
        /// <param name="paramDic"></param>
        private async void SaveSystemParam(string category, Dictionary<string, string> paramDic, bool bCleanAllBeforeSave = false)
        {
            // Because the method is async void, the caller gets control back at the first await
            // and cannot observe completion or exceptions.
            await CATSAwaitAdapter.SaveSystemParam(category, paramDic);
        }
        #endregion

        #region 下单面板交互处理
        private void Order_SymbolChanged(object sender, EventArgs e)
        {
            // Pushes the new symbol into the account info, then clears the amount to NaN so a
            // quantity entered for the previous symbol is not kept.
            if (AccountComprehensiveInfo != null)
            {
                AccountComprehensiveInfo.CurrentSymbol = Order.Symbol;
            }

            AmountValue = double.NaN;

            IsKCBSymbol = BaseOrderViewModel.IsKCBSymbol(Order.Symbol);
            IsBJSymbol = WHelper.IsBJSymbol(Order.Symbol);
            IsRegistrationMarketLimitPriceSymbol = WHelper.IsRegistrationMarketLimitPriceSymbol(Order.Symbol);
            IsRegistrationPriceCageSymbol = WHelper.IsRegistrationPriceCageSymbol(Order.Symbol);
            // IsPriceCageSymbol is derived from the two flags just computed, so they must be set
            // first. UpdateKCBLowHighOrderPrice reads those flags too.
            IsPriceCageSymbol = IsKCBSymbol || IsRegistrationPriceCageSymbol;
            UpdateKCBLowHighOrderPrice();

            string exchange = WHelper.ExtractExchange(Order.Symbol);
            if (AccountComprehensiveInfo != null)
            {
                // The exchange is handed to the account info before CurrentStockAccount is read
                // and copied to the order.
                AccountComprehensiveInfo.CurrentStockAccountExchange = exchange;
                Order.StockAcct = IsSupportStockAcct ? (AccountComprehensiveInfo?.CurrentStockAccount?.StockAcct ?? String.Empty) : String.Empty;

                if (AccountComprehensiveInfo.CurrentStockAccount != null)
                {
                    // Removing before adding keeps exactly one subscription however often symbols
                    // change; removing a handler that is not attached does nothing.
                    AccountComprehensiveInfo.StockAccountChanged -= AccountComprehensiveInfo_StockAccountChanged;
                    AccountComprehensiveInfo.StockAccountChanged += AccountComprehensiveInfo_StockAccountChanged;
                }
            }
        }

        private void FrequentCountUpdateHandler(object sender, EventArgs arg)
        {
            // The sender's type picks the list to rebuild; any other sender is ignored.
            if (sender is FrequentCountViewModel)
            {
                UpdateFrequentlyUsedCountList();
            }
            else if (sender is FrequentAmountViewModel)
            {
                UpdateFrequentlyUsedAmountList();
            }
            else if (sender is FrequentIntervalSettingViewModel)
            {
                UpdateFrequentlyUsedIntervalCountList();
            }
        }

        /// <summary>
        /// Factory used both to rebuild the count list and to open the count settings window, so an
        /// override changes both.
        /// </summary>
        protected virtual FrequentCountViewModel CreateFrequentCountVM()
        {
            return new FrequentCountViewModel();
        }
        /// <summary>
        /// 更新常用数量列表，从本地存储中获取
        /// </summary>
        private void UpdateFrequentlyUsedCountList()
        {
            // Clearing and refilling keeps the same collection instance, so bindings and the
            // default view with its CurrentChanged handler stay attached.
            _FrequentlyUsedCountList.Clear();
            FrequentCountViewModel viewModel = CreateFrequentCountVM();
            foreach (var item in viewModel.Items)
            {
                _FrequentlyUsedCountList.Add(item);
            }
            _FrequentlyUsedCountList.Add(new FrequentlyUsedCountItem(_SettingCountText, ""));
        }

        /// <summary>
        /// 更新常用金额列表，从本地存储中获取
        /// </summary>
        private void UpdateFrequentlyUsedAmountList()
        {
            _FrequentlyUsedAmountList.Clear();
            FrequentAmountViewModel viewModel = new FrequentAmountViewModel();
            foreach (var item in viewModel.Items)
            {
                _FrequentlyUsedAmountList.Add(item);
            }
            _FrequentlyUsedAmountList.Add(new FrequentlyUsedCountItem(_SettingAmountText, ""));
        }
        /// <summary>
        /// 更新常用间隔时间列表列表，从本地存储中获取
        /// </summary>
        private void UpdateFrequentlyUsedIntervalCountList()
        {
            _FrequentlyUsedIntervalCountList.Clear();
            FrequentIntervalSettingViewModel viewModel = new FrequentIntervalSettingViewModel();
            foreach (var item in viewModel.Items)
            {
                _FrequentlyUsedIntervalCountList.Add(item);
            }
            _FrequentlyUsedIntervalCountList.Add(new FrequentlyUsedCountItem(_SettingIntervalCountText, ""));
        }

        /// <summary>
        /// 委托数据属性值变更通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        private void Order_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs arg)
        {
            if (arg.PropertyName == "Symbol")
            {
                // The old subscription is dropped first. The weak refresh handler is removed using
                // the same delegate instance it was registered with, and the common market data is
                // unsubscribed.
                if (MarketData != null)
                {
                    MarketData.UnRegisterWeakRefreshEvent(_MarketDataUpdatedHandler);
                    CATSCommonMDAdapter.UnSubCommonMD(MarketData);
                }

                NeedToFillPriceWithMarket = true;
                // An empty symbol or an unknown commodity skips the branch below and clears both
                // Market, which also resets the price type selection, and MarketData.
                Commodity comm = !string.IsNullOrEmpty(Order.Symbol) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol) : null;
                if (comm != null)
                {
                    // Setting Market here rebuilds the price type list for the commodity's
                    // exchange. If a fill price is available now, it is applied at once and the
                    // flag is cleared; otherwise the price is set to NaN and the weak refresh
                    // handler waits for data through MarketData_Updated.
                    MarketData = CATSCommonMDAdapter.SubCommonMD(Order.Symbol);
                    Market = comm.m_strExchange;
                    double fillPrice = GetFillPriceFromMD(MarketData);
                    if (!double.IsNaN(fillPrice))
                    {
                        NeedToFillPriceWithMarket = false;
                        Order.LatestPriceValue = MarketData.Zjcj != null ? MarketData.Zjcj.Value : double.NaN;

                        Order.PriceValue = fillPrice;
                        // The two type checks are independent, so an order that matches both types
                        // gets its start and end prices set by each block.
                        if (Order is CJOrderViewModel)
                        {
                            ((CJOrderViewModel)Order).StartPriceValue = fillPrice;
                            ((CJOrderViewModel)Order).EndPriceValue = fillPrice;
                        }

                        var vm = Order as GradientCJOrderViewModel;
                        if (vm != null)
                        {
                            vm.StartPriceValue = fillPrice;
                            vm.EndPriceValue = fillPrice;
                        }
                    }
                    else
                    {
                        Order.PriceValue = double.NaN;

                        MarketData.RegisterWeakRefreshEvent(_MarketDataUpdatedHandler);
                    }
                }
                else
                {
                    Market = string.Empty;
                    MarketData = null;
                }
            }
        }

        public void SetCjl(double cjl)
        {
            // In money mode a quantity is ignored; otherwise it replaces AmountValue.
            if (Order.IsMoneyAmount)
            {
                return;
            }

            AmountValue = cjl;
        }

        public void SetPrice(double price)
        {
            // NaN is ignored, so a missing price never overwrites the order's price. A valid price
            // also sets the start and end prices of the two range order types.
            if (double.IsNaN(price))
            {
                return;
            }

            Order.PriceValue = price;

            if (Order is CJOrderViewModel)
            {
                ((CJOrderViewModel)Order).StartPriceValue = price;
                ((CJOrderViewModel)Order).EndPriceValue = price;
            }

            var vm = Order as GradientCJOrderViewModel;
            if (vm != null)
            {
                vm.StartPriceValue = price;
                vm.EndPriceValue = price;
            }
        }
        
        /// <summary>
        /// 从快照中获取对应委托价类型的价格
        /// </summary>
        /// <param name="md"></param>
        /// <returns></returns>
        private double GetFillPriceFromMD(CommonMDViewModel md)
        {
            if (md == null)
            {
                return double.NaN;
            }

            // Zjcj, the value also stored as Order.LatestPriceValue, is the default. The default
            // fill-price setting can switch to ZTJ or DTJ instead, and any missing value gives
            // NaN.
            double fillPrice = md.Zjcj != null ? md.Zjcj.Value : double.NaN;

            string defFillType = BasicSettingViewModel.TradeDefaultFillPrice();
            if (defFillType == BasicSettingViewModel._DefaultFillPrice_Ztjg)
            {
                fillPrice = md.ZTJ != null ? md.ZTJ.Value : double.NaN;
            }
            else if (defFillType == BasicSettingViewModel._DefaultFillPrice_Dtjg)
            {
                fillPrice = md.DTJ != null ? md.DTJ.Value : double.NaN;
            }
            return fillPrice;
        }

        public event EventHandler MDUpdate;
        private void MarketData_Updated(object sender, EventArgs e)
        {
            var md = sender as CommonMDViewModel;
            // Updates for a symbol other than the order's current one are ignored. The fill
            // happens once per symbol because the flag is cleared first; it is cleared even when
            // the fill price turns out to be NaN, and that NaN is then written to the order.
            if (Order.Symbol == md.SymbolFull && NeedToFillPriceWithMarket)
            {
                NeedToFillPriceWithMarket = false;
                Order.LatestPriceValue = md.Zjcj != null ? md.Zjcj.Value : double.NaN;
                
                double fillPrice = GetFillPriceFromMD(md);

                Order.PriceValue = fillPrice;

                if (Order is CJOrderViewModel)
                {
                    ((CJOrderViewModel)Order).StartPriceValue = fillPrice;
                    ((CJOrderViewModel)Order).EndPriceValue = fillPrice;
                }

                var vm = Order as GradientCJOrderViewModel;
                if (vm != null)
                {
                    vm.StartPriceValue = fillPrice;
                    vm.EndPriceValue = fillPrice;
                }
            }
            // MDUpdate is raised for every update this handler receives, whether or not a fill
            // happened, and the constructor routes it to the price-band recalculation.
            MDUpdate?.Invoke(this, new EventArgs());
        }


        /// <summary>
        /// Unlike the two properties below, which return resource keys, this is a literal used
        /// directly as both the sentinel text and the window title.
        /// </summary>
        private static string _SettingIntervalCountText = "设置常用数量区间";

        private static string _SettingCountText
        {
            get
            {
                return "Res_SetCommonQuantity";
            }
        }

        private static string _SettingAmountText
        {
            get
            {
                return "Res_SetCommonAmount";
            }
        }

        #endregion

        #region 组合委托专户资金不可用
        /// <summary>
        /// 是否支持个股账号
        /// </summary>
        public bool IsSupportStockAcct
        {
            get
            {
                return _IsSupportStockAcct;
            }
            set
            {
                this.UpdateProperty(ref _IsSupportStockAcct, value);
            }
        }

        public bool IsShowChooseASubAccount
        {
            get { return _IsShowASubAccount; }
            set
            {
                if (_IsShowASubAccount != value)
                {
                    _IsShowASubAccount = value;
                    OnPropertyChanged(nameof(IsShowChooseASubAccount));
                }
            }
        }

        EventHandler _SettingChangedHandler;

        bool _IsSupportStockAcct;
        bool _IsShowASubAccount;

        private void SettingChangedHandler(object sender, EventArgs args)
        {
            ConcurrentDictionary<string, string> globalSystemParam = GlobalHelper.GetInstance().GlobalSystemParam;
            // Only a value of "1" under this key enables stock accounts; a missing key or any
            // other value disables them.
            IsSupportStockAcct = globalSystemParam.ContainsKey(SettingConst.Trade_IsSupportStockAcct) ? (globalSystemParam[SettingConst.Trade_IsSupportStockAcct] == "1" ? true : false) : false;

            if (Order != null)
            {
                // StockAcct is refreshed right away, so the order follows the new setting.
                Order.StockAcct = IsSupportStockAcct ? (AccountComprehensiveInfo?.CurrentStockAccount?.StockAcct ?? String.Empty) : String.Empty;
            }
            // Shown only when the order-placement setting is checked and the account info reports
            // a debug version.
            IsShowChooseASubAccount = BasicSettingViewModel.GetChooseASubAccountWhenPlacingAnOrderCheck() && CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion();
        }

        #endregion

        /// <summary>
        /// The handler delegates are kept in fields so that the same instances reach both the
        /// registration and the unregistration calls.
        /// </summary>
        EventHandler _FrequentCountUpdateHandler;
        EventHandler _MarketDataUpdatedHandler;

        public StockTradeWidgetViewModel()
        {
            // Reading Order here creates the single SmartOrderViewModel that every later
            // subscription uses.
            Order.PropertyChanged += Order_PropertyChanged;

            UpdateFrequentlyUsedCountList();
            UpdateFrequentlyUsedAmountList();
            UpdateFrequentlyUsedIntervalCountList();
            // Moving the current position to -1 leaves no item current, so the first pick,
            // including the settings sentinel, raises CurrentChanged.
            CollectionViewSource.GetDefaultView(FrequentlyUsedCountList).MoveCurrentToPosition(-1);
            CollectionViewSource.GetDefaultView(FrequentlyUsedAmountList).MoveCurrentToPosition(-1);

            // Picking the sentinel opens the settings dialog modally. The window is 220 wide when
            // LocalizationHelper.Singleton.IsZh is true and 280 otherwise.
            CollectionViewSource.GetDefaultView(FrequentlyUsedCountList).CurrentChanged += (o, e) =>
            {
                FrequentlyUsedCountItem item = (o as ICollectionView).CurrentItem as FrequentlyUsedCountItem;
                if (item != null && item.Item1 == _SettingCountText)
                {
                    var viewModel = CreateFrequentCountVM();
                    var window = new DefaultWindow
                    {
                        Title = _SettingCountText,
                        ShowInTaskbar = false,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = Application.Current.MainWindow,
                        Content = viewModel,
                        Width = System.LocalizationHelper.Singleton.IsZh ? 220 : 280,
                        Height = 250
                    };
                    viewModel.RequestClose += (o1, e1) =>
                    {
                        window.Close();
                    };
                    window.ShowDialog();
                }
            };

            // Same as the count list, but for amounts, and it uses FrequentAmountViewModel
            // directly rather than the factory.
            CollectionViewSource.GetDefaultView(FrequentlyUsedAmountList).CurrentChanged += (o, e) =>
            {
                FrequentlyUsedCountItem item = (o as ICollectionView).CurrentItem as FrequentlyUsedCountItem;
                if (item != null && item.Item1 == _SettingAmountText)
                {
                    var viewModel = new FrequentAmountViewModel();
                    var window = new DefaultWindow
                    {
                        Title = _SettingAmountText,
                        ShowInTaskbar = false,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = Application.Current.MainWindow,
                        Content = viewModel,
                        Width = System.LocalizationHelper.Singleton.IsZh ? 220 : 280,
                        Height = 250
                    };
                    viewModel.RequestClose += (o1, e1) =>
                    {
                        window.Close();
                    };
                    window.ShowDialog();
                }
            };

            // The interval list uses the literal sentinel text and a wider window, 355 or 435 by
            // 260.
            CollectionViewSource.GetDefaultView(FrequentlyUsedIntervalCountList).CurrentChanged += (o, e) =>
            {
                FrequentlyUsedCountItem item = (o as ICollectionView).CurrentItem as FrequentlyUsedCountItem;
                if (item != null && item.Item1 == _SettingIntervalCountText)
                {
                    var viewModel = new FrequentIntervalSettingViewModel();
                    var window = new DefaultWindow
                    {
                        Title = _SettingIntervalCountText,
                        ShowInTaskbar = false,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = Application.Current.MainWindow,
                        Content = viewModel,
                        Width = System.LocalizationHelper.Singleton.IsZh ? 355 : 435,
                        Height = 260
                    };
                    viewModel.RequestClose += (o1, e1) =>
                    {
                        window.Close();
                    };
                    window.ShowDialog();
                }
            };
            _FrequentCountUpdateHandler = new EventHandler(FrequentCountUpdateHandler);
            // Registered with FrequentCountSettingViewModel. Its callbacks arrive in
            // FrequentCountUpdateHandler, which rebuilds the list matching the sender.
            FrequentCountSettingViewModel.RegisterUpdate(_FrequentCountUpdateHandler);
            // Created once so that Order_PropertyChanged registers and unregisters the same
            // instance.
            _MarketDataUpdatedHandler = new EventHandler(MarketData_Updated);

            Order.SymbolChanged += Order_SymbolChanged;
            Order.PrevSubmitOrderEvent += Order_PrevSubmitOrderEvent;
            // MDUpdate is routed to the band recalculation, so the price bounds follow market data
            // updates.
            MDUpdate += TradeWidgetViewModel_MDUpdate;
            IsShowChooseASubAccount = BasicSettingViewModel.GetChooseASubAccountWhenPlacingAnOrderCheck() && CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion();

            ConcurrentDictionary<string, string> globalSystemParam = GlobalHelper.GetInstance().GlobalSystemParam;
            // The initial value is read the same way SettingChangedHandler rereads it when the
            // global settings change.
            IsSupportStockAcct = globalSystemParam.ContainsKey(SettingConst.Trade_IsSupportStockAcct) ? (globalSystemParam[SettingConst.Trade_IsSupportStockAcct] == "1" ? true : false) : false;
            _SettingChangedHandler = new EventHandler(SettingChangedHandler);
            GlobalEventCenter.RegisterSettingEvent(_SettingChangedHandler);
        }

        private void TradeWidgetViewModel_MDUpdate(object sender, EventArgs e)
        {
            // Recomputes the band from the latest snapshot on each update.
            UpdateKCBLowHighOrderPrice();
        }
    }
}
