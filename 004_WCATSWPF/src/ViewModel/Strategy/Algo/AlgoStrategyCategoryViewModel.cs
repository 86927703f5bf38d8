/*
 * Manages the algorithmic-order strategy list on top of StrategyCategoryViewModelEx. It covers CSV
 * import of orders, CSV export of execution statistics, position adjustment, tagging, a bottom
 * panel with details for the selected instance, status and message filters, grouping and column
 * options. Commands are RelayCommands created on first read and cached; most of them open a modal
 * window or set a property. Selecting an instance, opening the panel and changing the tab index
 * all end in SetInstanceExtraViewTabIndex, so the chosen tab carries over from one instance to the
 * next. The filter commands rebuild WrapStatusFilter or MessageLevelFilter and later refresh the
 * view, where InstanceFilter applies them. Grouping and column choices are saved with
 * WHelper.ModifyConfiguration and read back in OnFirstLoad.
 */
using MessageBoxUtils;
using Microsoft.Win32;
using PaaSLib;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

namespace WCATSWPF.ViewModel.Strategy.Algo
{
    /// <summary>
    /// Passes StrategyType.Alog to the base constructor. InstanceView, SourceView and ViewLock,
    /// used throughout, come from the base class.
    /// </summary>
    public class AlgoStrategyCategoryViewModel : StrategyCategoryViewModelEx
    {
        /// <summary>
        /// Configuration key under which the import window's file name is saved each time that
        /// window closes.
        /// </summary>
        private static readonly string _FileFileConfigKey = "_AlgoCSVFileName_";
        #region --Methods--

        #region csv or ws  import

        //csv or ws文件操作
        private ICommand _ImportCSVCommand = null;
        /// <summary>
        /// 打开CSV导入界面的Command
        /// </summary>
        public ICommand ImportCSVCommand
        {
            get
            {
                // The command is built on first read and cached, so every binding gets the same
                // instance.
                if (_ImportCSVCommand == null)
                {
                    _ImportCSVCommand = new RelayCommand(o => //RelayCommand的参数为Action<object>
                    {
                        // The parameter is unboxed with as into a nullable enum. A null or
                        // non-enum parameter gives null, which falls back to the enum's default
                        // (zero) value.
                        var targetType = o as AlgoCSVImportTargetType?;
                        DoImportCSVFile(targetType ?? default(AlgoCSVImportTargetType));
                    });
                }
                return _ImportCSVCommand;
            }
        }

        /// <summary>
        /// 滑板状态等待界面的ViewModel
        /// </summary>
        private BusyViewModel _BusyViewModel = new BusyViewModel();
        public BusyViewModel BusyViewModel
        {
            get { return _BusyViewModel; }
            set
            {
                UpdateProperty(ref _BusyViewModel, value);
            }
        }

        /// <summary>
        /// 用于显示有多个失败的策略实例, 因不受分组情况下宽松分组的影响, 故单独拿出来统计
        /// </summary>
        private ListCollectionViewEx FailedInstanceView { get; set; }

        /// <summary>
        /// Backing field for the failed-instance count. The CollectionChanged handler in the
        /// constructor keeps it in step with FailedInstanceView.
        /// </summary>
        private int _FailedInstanceCount = 0;
        /// <summary>
        /// 所有失败的策略实例个数
        /// </summary>
        public int FailedInstanceCount
        {
            get { return _FailedInstanceCount; }
            set
            {
                UpdateProperty(ref _FailedInstanceCount, value);
            }
        }

        /// <summary>
        /// Parses text like "a=1; b = 2;" into the pairs a→1 and b→2. Empty and whitespace-only
        /// entries are dropped, and names and values are trimmed. The text after the first '=' is
        /// split again on '=', and only its first part becomes the value. A repeated name makes
        /// ToDictionary throw. An entry with no '=' fails when x[1] is read. Names are checked
        /// before any value is written, so an unrecognized name aborts with ArgumentException and
        /// leaves every parameter unchanged.
        /// </summary>
        private void SetInputParam(IList<BaseAlgoParam> paramList, string paramValueString)
        {
            //按照;分割出name=value类型的字符串列表
            var dic = paramValueString.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Where(x => x.Trim().Length > 0).Select(x => x.Split("=".ToCharArray())).ToDictionary((x) => x[0].Trim(), (x) => x[1].Trim());


            var attachList = paramList.Select(x => x.ParamName).ToList<string>();
            // Except uses the default string comparison, so "Price" and "price" count as different
            // names. The error message lists every unknown name together with the original input
            // text.
            List<string> unrecProperties = dic.Keys.ToList<string>().Except(attachList).ToList<string>();

            //出现不认识的参数字段的情况
            if (unrecProperties.Count > 0)
            {
                throw new ArgumentException(string.Format(ResourcesHelper.GetResource("Res_TheFollowingParametersAreNotRecognized") + "{0}\n({1})", string.Join(",", unrecProperties.ToArray()), paramValueString));
            }

            //赋值过程
            foreach (var kvp in dic)
            {
                // Cannot be null at this point, because the check above guarantees each key
                // matches some ParamName. If two parameters share a name, only the first receives
                // the value.
                var d = paramList.FirstOrDefault(x => x.ParamName == kvp.Key);

                d.StringValue = kvp.Value;
            }
        }

        /// <summary>
        /// Declared async void because it runs straight from the command. The file name starts
        /// empty, so the open-file dialog is always shown. Cancelling leaves the name empty, and
        /// then nothing else happens: no busy state and no window.
        /// </summary>
        private async void DoImportCSVFile(AlgoCSVImportTargetType targetType)
        {
            string fileName = string.Empty; 

            if (string.IsNullOrEmpty(fileName))
            {
                // WinForms dialog with a .csv filter selected first and an all-files fallback.
                // Multiselect is off, so exactly one file name comes back.
                var diag = new System.Windows.Forms.OpenFileDialog()
                {
                    Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*",
                    FilterIndex = 1,
                    Multiselect = false,
                };
                if (diag.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    fileName = diag.FileName;
                }
            }
            
            if (!string.IsNullOrEmpty(fileName))
            {
                BusyViewModel.Reset();
                // The window must be created on the dispatcher thread, so the background task only
                // posts the window-building work with BeginInvoke.
                await Task.Run(() =>
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var model = new AlgoCSVImportViewModel(targetType);
                        model.FileName = fileName;
                        // The window is sized wider when the UI language is not Chinese (780
                        // instead of 660 pixels). It is modal, owned by the main window and not
                        // resizable.
                        DefaultWindow win = new DefaultWindow()
                        {
                            Title = ResourcesHelper.GetResource("Res_ImportAlgorithmTransactionMasterOrderFile"),
                            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                            ShowInTaskbar = false,
                            Owner = System.Windows.Application.Current.MainWindow,
                            Width = LocalizationHelper.Singleton.IsZh ? 660 : 780,
                            Height = 600,
                            Content = model,
                            ResizeMode = ResizeMode.NoResize,
                        };
                        // When the view model asks to close, Lines is cleared and the window
                        // closes. Closing the window then raises Closed.
                        model.RequestClose += (o, e) =>
                        {
                            model.Lines = null;
                            win.Close();
                        };
                        // Closed fires both when the model requests closing and when the user
                        // closes the window directly, so the file name is saved in either case.
                        win.Closed += (o, e) =>
                        {
                            model.Lines = null;
                            // Saves model.FileName, which the import view may have changed since
                            // it was set above, not the name picked in the dialog.
                            WHelper.ModifyConfiguration(_FileFileConfigKey, model.FileName);
                        };
                        win.ShowDialog();
                    }));
                });
                // Runs once the awaited task has completed, and returns the busy indicator from
                // the Reset state.
                BusyViewModel.Close();
            }
        }

        #endregion

        ICommand _ExportStaticDatasCommand = null;
        public ICommand ExportStaticDatasCommand
        {
            get
            {
                if (_ExportStaticDatasCommand == null)
                {
                    // Any exception thrown during export, including a failure to write the file,
                    // is shown in a message box with its message appended. It does not propagate.
                    _ExportStaticDatasCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            ExportStaticDatasToCSV();
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ExportExecutionStatisticsException") + ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                        }

                    });
                }
                return _ExportStaticDatasCommand;
            }
        }


        /// <summary>
        /// 当field有,\r\n 或者 " 时,需要用""包围字符串
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        string ToCsvString(string field)
        {
            // Worked examples: a,b becomes "a,b", and say "hi" becomes "say ""hi""" with the inner
            // quotes doubled. Line breaks are deleted rather than kept inside the quotes, so a
            // multi-line message stays on one row. Text with none of these characters is returned
            // unchanged.
            if (field.Contains(",") || field.Contains("\n") || field.Contains("\"") || field.Contains("\r"))
            {
                field = field.Replace("\"", "\"\"").Replace("\n","").Replace("\r","");
                field = string.Format("\"{0}\"", field);
            }
            return field;
        }

        /// <summary>
        /// 导出当前策略状态到CSV
        /// </summary>
        private void ExportStaticDatasToCSV()
        {
            // The suggested file name joins two localized resource strings with today's short
            // date. The date's '/' separators become '_' so the name is valid on disk; the date
            // format follows the current culture.
            var sfd = new System.Windows.Forms.SaveFileDialog()
            {
                DefaultExt = "*.csv",
                AddExtension = true,
                Filter = "csv files|*.csv",
                OverwritePrompt = true,
                CheckPathExists = true,
                Title = ResourcesHelper.GetResource("Res_ExportAllExecutionStatistics"),
                FileName = String.Format("{0}_" + ResourcesHelper.GetResource("Res_PerformStatistics") + "_{1}", ResourcesHelper.GetResource("Res_AlgoOrder"), DateTime.Now.Date.ToShortDateString().Replace('/', '_')),
            };
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (sfd.FileName != null)
                {
                    using (var writer = new CSVWriter(sfd.FileName))
                    {
                        List<AlgoInstanceViewModel> algoInstanceViewModels = null;
                        // All rows come from SourceView. Cast requires every item to be an
                        // AlgoInstanceViewModel, or ToList throws InvalidCastException, which the
                        // command's catch reports.
                        algoInstanceViewModels = SourceView.Cast<AlgoInstanceViewModel>().ToList();

                        // The Tag column appears only when at least one instance has a non-blank
                        // tag. The header and every row test the same flag, so the columns line
                        // up. In the tagged layout, Tag sits between Basket and InstanceID.
                        var hasTag = algoInstanceViewModels.Exists(x => !x.Tag.IsNullOrEmptyOrWhiteSpace());

                        if (hasTag)
                        {
                            writer.WriteLine(new string[]
                            {
                                ResourcesHelper.GetResource("Res_Account"),ResourcesHelper.GetResource("Res_Code"),ResourcesHelper.GetResource("Res_Name"),ResourcesHelper.GetResource("Res_Trade"),ResourcesHelper.GetResource("Res_Algo"), ResourcesHelper.GetResource("Res_TargetVolumeAmount"),ResourcesHelper.GetResource("Res_Volume"),ResourcesHelper.GetResource("Res_CompletionRatio"),ResourcesHelper.GetResource("Res_ExecutionAmount"),
                                ResourcesHelper.GetResource("Res_AvgPrice"),ResourcesHelper.GetResource("Res_CancellationRate"),ResourcesHelper.GetResource("Res_OrderQuantity_WeiTuoLiang"),ResourcesHelper.GetResource("Res_NoOfOrderCancellation"),ResourcesHelper.GetResource("Res_NoOfOrderRejection"), ResourcesHelper.GetResource("Res_NoOfOrders"),ResourcesHelper.GetResource("Res_CancellationTimes"),ResourcesHelper.GetResource("Res_RejectionTimes"),ResourcesHelper.GetResource("Res_RecentNews"),ResourcesHelper.GetResource("Res_PerformanceInformation"),
                                ResourcesHelper.GetResource("Res_Basket"), ResourcesHelper.GetResource("Res_Tag"),ResourcesHelper.GetResource("Res_InstanceID_ShiLi"),ResourcesHelper.GetResource("Res_News")
                            }, false);
                        }
                        else
                        {
                            writer.WriteLine(new string[]
                            {
                                ResourcesHelper.GetResource("Res_Account"),ResourcesHelper.GetResource("Res_Code"),ResourcesHelper.GetResource("Res_Name"),ResourcesHelper.GetResource("Res_Trade"),ResourcesHelper.GetResource("Res_Algo"), ResourcesHelper.GetResource("Res_TargetVolumeAmount"),ResourcesHelper.GetResource("Res_Volume"),ResourcesHelper.GetResource("Res_CompletionRatio"),ResourcesHelper.GetResource("Res_ExecutionAmount"),
                                ResourcesHelper.GetResource("Res_AvgPrice"),ResourcesHelper.GetResource("Res_CancellationRate"),ResourcesHelper.GetResource("Res_OrderQuantity_WeiTuoLiang"),ResourcesHelper.GetResource("Res_NoOfOrderCancellation"),ResourcesHelper.GetResource("Res_NoOfOrderRejection"), ResourcesHelper.GetResource("Res_NoOfOrders"),ResourcesHelper.GetResource("Res_CancellationTimes"),ResourcesHelper.GetResource("Res_RejectionTimes"),ResourcesHelper.GetResource("Res_RecentNews"),ResourcesHelper.GetResource("Res_PerformanceInformation"),
                                ResourcesHelper.GetResource("Res_Basket"),ResourcesHelper.GetResource("Res_InstanceID_ShiLi"),ResourcesHelper.GetResource("Res_News")
                            }, false);
                        }

                        // The converters are called directly with null target type, parameter and
                        // culture, to turn the full symbol into a name and the status into text.
                        var converterSymbol = new SymbolFullToSymbolNameConverter();
                        var converterStatus = new StrategyStatusToTextConverter();
                        foreach (var item in algoInstanceViewModels)
                        {
                            // Instances without execution statistics are skipped, so the file can
                            // have fewer data rows than SourceView has items.
                            if (item.ExecStatisData != null)
                            {
                                if (hasTag)
                                {
                                    // The target column holds the amount with two decimals when
                                    // TargetAmt > 0, otherwise the quantity; for example TargetAmt
                                    // 0 and TargetQty 1000 write 1000. Output parameters are
                                    // joined as name:value|name:value. Only Message passes through
                                    // ToCsvString.
                                    writer.WriteLine(new string[]
                                {
                                   item.Account, item.SymbolFull, converterSymbol.Convert(item.SymbolFull, null, null, null) as string, ResourcesHelper.GetResource(WHelper.TradeSideToUIKey(item.ExecStatisData.Tradeside, item.AccountType)),item.AlgoParam.SelectedAlgoItem.NameEn, item.TargetAmt>0?item.TargetAmt.ToString("f2"):item.TargetQty.ToString(),item.ExecStatisData.FilledQty.ToString(), item.ArcProgressViewModel.Percent.ToString("p2"), item.ExecStatisData.FillAmount.ToString("f2"),
                                   item.ExecStatisData.AvgFilledPrice.ToString(), item.ExecStatisData.CancelPercent.ToString("p2"),item.ExecStatisData.OrderQty.ToString(),item.ExecStatisData.CancelQty.ToString(),item.ExecStatisData.RejectQty.ToString() , item.ExecStatisData.OrderCount.ToString(),item.ExecStatisData.CancelCount.ToString(),item.ExecStatisData.RejectCount.ToString(),converterStatus.Convert(item.Status,null,null,null) as string,
                                   item.AlgoOutputParam!=null? string.Join("|", item.AlgoOutputParam.Select(x=>x.ParamName + ":" + x.StringValue)):string.Empty,item.SourceFileName,item.Tag,item.InstanceID,ToCsvString(item.Message)
                                }, false);
                                }
                                else
                                {
                                    // Same row as the tagged branch but without item.Tag. Any
                                    // change to the columns must be made in both branches and in
                                    // both headers.
                                    writer.WriteLine(new string[]
                                {
                                   item.Account, item.SymbolFull, converterSymbol.Convert(item.SymbolFull, null, null, null) as string, ResourcesHelper.GetResource(WHelper.TradeSideToUIKey(item.ExecStatisData.Tradeside, item.AccountType)),item.AlgoParam.SelectedAlgoItem.NameEn, item.TargetAmt>0?item.TargetAmt.ToString("f2"):item.TargetQty.ToString(),item.ExecStatisData.FilledQty.ToString(), item.ArcProgressViewModel.Percent.ToString("p2"), item.ExecStatisData.FillAmount.ToString("f2"),
                                   item.ExecStatisData.AvgFilledPrice.ToString(), item.ExecStatisData.CancelPercent.ToString("p2"),item.ExecStatisData.OrderQty.ToString(),item.ExecStatisData.CancelQty.ToString(),item.ExecStatisData.RejectQty.ToString() , item.ExecStatisData.OrderCount.ToString(),item.ExecStatisData.CancelCount.ToString(),item.ExecStatisData.RejectCount.ToString(),converterStatus.Convert(item.Status,null,null,null) as string,
                                   item.AlgoOutputParam!=null? string.Join("|", item.AlgoOutputParam.Select(x=>x.ParamName + ":" + x.StringValue)):string.Empty,item.SourceFileName,item.InstanceID,ToCsvString(item.Message)
                                }, false);
                                }
                            }
                        }
                    }
                    // This runs after the using block has disposed the writer, so the file is
                    // closed before the user is asked whether to open it.
                    if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileExportedSuccessfullyDoYouWantToOpenIt"), ResourcesHelper.GetResource("Res_Inquiry_XunWen"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)//文件导出成功，是否打开？
                    {
                        var p = new Process();
                        p.StartInfo.FileName = sfd.FileName;
                        // UseShellExecute lets the shell open the CSV with its associated
                        // application. Any failure to start it is swallowed, so the export still
                        // counts as successful.
                        p.StartInfo.UseShellExecute = true;
                        try
                        {
                            p.Start();
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }
        }

        /// <summary>
        /// 头寸调整命令
        /// </summary>
        ICommand _PositionAdjustCommand = null;
        public ICommand PositionAdjustCommand
        {
            get
            {
                if (_PositionAdjustCommand == null)
                {
                    // Only an AlgoAccountPositionAdjustType parameter starts an adjustment; any
                    // other parameter does nothing. The call passes an empty string and limits the
                    // adjustment to StrategyType.Alog.
                    _PositionAdjustCommand = new RelayCommand(param =>
                    {
                        if (param is AlgoAccountPositionAdjustType)
                        {
                            AlgoAccountPositionAdjustUtils.DoPositionAdjust((AlgoAccountPositionAdjustType)param, string.Empty, onlyStrategyType: StrategyType.Alog);
                        }
                    });
                }
                return _PositionAdjustCommand;
            }
        }
        #endregion

        /// <summary>
        /// 当前选中的具有附加显示的单个算法实例
        /// </summary>
        private AlgoInstanceViewModel _CurrentSelectedInstance;
        /// <summary>
        /// Changing the selection moves the TabChangedEvent subscription from the old instance to
        /// the new one. If the panel is open, it also turns on the new instance's statistics, then
        /// applies the remembered tab index to it.
        /// </summary>
        public AlgoInstanceViewModel CurrentSelectedInstance
        {
            get
            {
                return _CurrentSelectedInstance;
            }
            set
            {
                if (_CurrentSelectedInstance != value)
                {
                    var last = _CurrentSelectedInstance;
                    if (last != null && last.InstanceExtraViewModel != null)
                    {
                        // Detached so that tab changes in an instance that is no longer selected
                        // stop changing InstanceExtraViewTabIndex.
                        last.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                    }
                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");
                    if (value != null && IsShowingInstanceExtraView) //此时需要马上打开附加页面, 说明老的统计框要马上断掉, 马上打开新的统计框
                    {
                        value.IsShowingStat = true;
                        if (value.InstanceExtraViewModel != null)
                        {
                            value.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                        }
                    }

                    // Runs even when the panel is closed. It only takes effect when the panel is
                    // open and the instance's extra view model exists.
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        /// <summary>
        /// Maps the selected tab name back to an index: FS→0, Stat→1, OrderList→2. Any other name
        /// leaves the index unchanged. Setting the index calls SetInstanceExtraViewTabIndex, which
        /// writes the same name back. Then the index already matches, so its setter does nothing
        /// and the exchange stops.
        /// </summary>
        private void InstanceExtraViewModel_TabChangedEvent(object sender, EventArgs e)
        {
            var model = sender as AlgoInstanceExtraViewModel;
            if (model != null)
            {
                if (model.SelectedTabName == AlgoInstanceExtraViewModel._TabName_FS)
                {
                    InstanceExtraViewTabIndex = 0;
                }
                else if (model.SelectedTabName == AlgoInstanceExtraViewModel._TabName_Stat)
                {
                    InstanceExtraViewTabIndex = 1;
                }
                else if (model.SelectedTabName == AlgoInstanceExtraViewModel._TabName_OrderList)
                {
                    InstanceExtraViewTabIndex = 2;
                }
            }
        }

        /// <summary>
        /// 是否正在附加显示单个算法实例的Stat和OrderList(针对于当前选中的CurrendSelectedInstance)
        /// </summary>
        private bool _IsShowingInstanceExtraView;
        public bool IsShowingInstanceExtraView
        {
            get
            {
                return _IsShowingInstanceExtraView;
            }
            // Opening the panel turns on statistics for the selected instance, applies the stored
            // tab and shows the bottom row. Closing only hides the row; the event subscription
            // stays in place.
            set
            {
                if (_IsShowingInstanceExtraView != value)
                {
                    _IsShowingInstanceExtraView = value;
                    OnPropertyChanged("IsShowingInstanceExtraView");
                    if (_IsShowingInstanceExtraView)
                    {
                        if (CurrentSelectedInstance != null)
                        {
                            // The null state is recorded before IsShowingStat is set, because
                            // setting it may create the extra view model. In that case the handler
                            // is attached here. When an instance is selected while the panel is
                            // already open, the CurrentSelectedInstance setter attaches it
                            // instead.
                            var isNull = CurrentSelectedInstance.InstanceExtraViewModel == null;
                            CurrentSelectedInstance.IsShowingStat = true; //这个会导致InstanceExtraViewModel为空时new一个新值
                            if (isNull && CurrentSelectedInstance.InstanceExtraViewModel != null)
                            {
                                CurrentSelectedInstance.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                            }
                        }

                        SetInstanceExtraViewTabIndex();
                        Layout_IsBottomSideVisible = true;
                    }
                    else
                    {
                        Layout_IsBottomSideVisible = false;
                    }
                }
            }
        }

        private bool _Layout_IsBottomSideVisible;
        public bool Layout_IsBottomSideVisible
        {
            get { return _Layout_IsBottomSideVisible; }
            // Showing the row restores the last remembered height; hiding it sets the height to 0.
            set
            {
                if (_Layout_IsBottomSideVisible != value)
                {
                    _Layout_IsBottomSideVisible = value;
                    OnPropertyChanged("Layout_IsBottomSideVisible");

                    // The visible flag changes before the height. Because of that, hiding does not
                    // record the 0 height as the remembered one, and showing records the restored
                    // height again.
                    if (value)
                    {
                        Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                    }
                    else
                    {
                        Layout_BottomRowHeight = new GridLength(0);
                    }
                }
            }
        }
        /// <summary>
        /// Remembered bottom-row height, 460 pixels until the user resizes the row. The row starts
        /// hidden at height 0, so the first opening gives 460 pixels.
        /// </summary>
        private GridLength _Layout_LastBottomRowHeight = new GridLength(460, GridUnitType.Pixel);
        private GridLength _Layout_BottomRowHeight = new GridLength(0, GridUnitType.Pixel);
        public GridLength Layout_BottomRowHeight
        {
            get { return _Layout_BottomRowHeight; }
            // While the panel is visible, every new height, such as one written by a splitter
            // binding, is remembered. An Auto length whose Value is not 1 is stored as a pixel
            // length of that value; any other length is stored as is.
            set
            {
                if (_Layout_BottomRowHeight != value)
                {
                    _Layout_BottomRowHeight = value;
                    OnPropertyChanged("Layout_BottomRowHeight");
                    if (Layout_IsBottomSideVisible)
                    {
                        if (value.IsAuto && value.Value != 1)
                        {
                            _Layout_LastBottomRowHeight = new GridLength(value.Value);
                        }
                        else
                        {
                            _Layout_LastBottomRowHeight = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tab index shared by all instances: 0 is FS, 1 is Stat and 2 is OrderList. It defaults to
        /// 0.
        /// </summary>
        private int _InstanceExtraViewTabIndex;
        private ICommand _ShowInstanceExtraViewCommand;
        private ICommand _CloseInstanceExtraViewCommand;


        /// <summary>
        /// Pushes the stored index onto the selected instance's extra view as a tab name. It does
        /// nothing unless the panel is open and the instance has statistics turned on with an extra
        /// view model. Indexes other than 0–2 leave the tab as it is.
        /// </summary>
        private void SetInstanceExtraViewTabIndex()
        {
            if (IsShowingInstanceExtraView && CurrentSelectedInstance != null && CurrentSelectedInstance.IsShowingStat && CurrentSelectedInstance.InstanceExtraViewModel != null)
            {
                if (_InstanceExtraViewTabIndex == 0)
                {
                    CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_FS;
                }
                else if (_InstanceExtraViewTabIndex == 1)
                {
                    CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_Stat;
                }
                else if (_InstanceExtraViewTabIndex == 2)
                {
                    CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_OrderList;
                }
            }
        }

        /// <summary>
        /// 单个算法实例下面统计页面或者委托列表页面的tab选中index(默认值0, 互锁在CurrentSelectedInstance和InstanceExtraViewModel中)
        /// </summary>
        public int InstanceExtraViewTabIndex
        {
            get
            {
                return _InstanceExtraViewTabIndex;
            }
            set
            {
                if (_InstanceExtraViewTabIndex != value)
                {
                    _InstanceExtraViewTabIndex = value;
                    OnPropertyChanged("InstanceExtraViewTabIndex");
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        /// <summary>
        /// 打开附加视图
        /// </summary>
        public ICommand ShowInstanceExtraViewCommand
        {
            get
            {
                if (_ShowInstanceExtraViewCommand == null)
                {
                    // The panel is opened first so the extra view model exists before the index is
                    // set. If the index is already 0, its setter does nothing, but opening the
                    // panel has already applied the stored tab.
                    _ShowInstanceExtraViewCommand = new RelayCommand(param =>
                    {
                        IsShowingInstanceExtraView = true;
                        InstanceExtraViewTabIndex = 0;
                    });
                }
                return _ShowInstanceExtraViewCommand;
            }
        }

        /// <summary>
        /// 关闭附加视图
        /// </summary>
        public ICommand CloseInstanceExtraViewCommand
        {
            get
            {
                if (_CloseInstanceExtraViewCommand == null)
                {
                    _CloseInstanceExtraViewCommand = new RelayCommand(param =>
                    {
                        IsShowingInstanceExtraView = false;
                    });
                }
                return _CloseInstanceExtraViewCommand;
            }
        }

        private ICommand _LeftDoubleClickCommand;
        public ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    // A double-click opens the panel on the Stat tab (index 1); the show command
                    // opens it on tab 0.
                    _LeftDoubleClickCommand = new RelayCommand(param =>
                    {
                        IsShowingInstanceExtraView = true;
                        InstanceExtraViewTabIndex = 1;
                    });
                }
                return _LeftDoubleClickCommand;
            }
        }

        //----------Bind to Filter Model----------
        private static string _WrapStatusReadyText { get { return "Res_BeReady"; } }
        /// <summary>
        /// These properties return resource keys. Each key is both the FilterProperty of a filter
        /// item and the value the update command compares against to map a checked item to a status
        /// code.
        /// </summary>
        private static string _WrapStatusExecutingText { get { return "Res_InOperation"; } }
        private static string _WrapStatusStopAndFinishText { get { return "Res_StopTargetVolumeComplete"; } }
        private static string _WrapStatusStopAndRemainText { get { return "Res_StopTargetRemaining"; } }
        private IList<AlgoFilterItem> _WrapStatusFilterItems;
        public IList<AlgoFilterItem> WrapStatusFilterItems
        {
            get
            {
                // Built once, with four unchecked items in the order ready, executing, stopped at
                // target and stopped with volume remaining.
                if (_WrapStatusFilterItems == null)
                {
                    _WrapStatusFilterItems = new List<AlgoFilterItem>()
                    { 
                        new AlgoFilterItem(false, _WrapStatusReadyText),
                        new AlgoFilterItem(false,  _WrapStatusExecutingText),
                        new AlgoFilterItem(false, _WrapStatusStopAndFinishText),
                        new AlgoFilterItem(false, _WrapStatusStopAndRemainText),
                    };
                }
                return _WrapStatusFilterItems;
            }
        }

        private bool _HasSetWrapStatusFilter;
        /// <summary>
        /// True exactly when WrapStatusFilter is non-null, that is, when at least one status box is
        /// checked.
        /// </summary>
        public bool HasSetWrapStatusFilter
        {
            get
            {
                return _HasSetWrapStatusFilter;
            }
            set
            {
                if (_HasSetWrapStatusFilter != value)
                {
                    _HasSetWrapStatusFilter = value;
                    this.OnPropertyChanged("HasSetWrapStatusFilter");
                }
            }
        }

        /// <summary>
        /// A null list means statuses are not filtered. Otherwise it holds the WrapStatus codes
        /// that InstanceFilter lets through.
        /// </summary>
        protected List<int> WrapStatusFilter { get; set; }
        private ICommand _WrapStatusFilterSourceUpdatedCommand = null;
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    // Rebuilds the allowed codes from the checked items: ready→0, executing→1,
                    // stopped at target→2, stopped with volume remaining→3. For example, checking
                    // executing and stopped-with-remaining gives [1, 3]. With no box checked the
                    // list becomes null, so every status passes rather than none.
                    _WrapStatusFilterSourceUpdatedCommand = new RelayCommand(o =>
                    {
                        var itemsWrapStatusFilter = new List<int>();
                        foreach (var filterItem in WrapStatusFilterItems)
                        {
                            if ((string)filterItem.FilterProperty == _WrapStatusReadyText)
                            {
                                if (filterItem.IsChecked)
                                {
                                    itemsWrapStatusFilter.Add(0);
                                }
                            }
                            else if ((string)filterItem.FilterProperty == _WrapStatusExecutingText)
                            {
                                if (filterItem.IsChecked)
                                {
                                    itemsWrapStatusFilter.Add(1);
                                }
                            }
                            else if ((string)filterItem.FilterProperty == _WrapStatusStopAndFinishText)
                            {
                                if (filterItem.IsChecked)
                                {
                                    itemsWrapStatusFilter.Add(2);
                                }
                            }
                            else if ((string)filterItem.FilterProperty == _WrapStatusStopAndRemainText)
                            {
                                if (filterItem.IsChecked)
                                {
                                    itemsWrapStatusFilter.Add(3);
                                }
                            }
                        }
                        if (itemsWrapStatusFilter.Count == 0)
                        {
                            WrapStatusFilter = null;
                        }
                        else
                        {
                            WrapStatusFilter = itemsWrapStatusFilter;
                        }
                        HasSetWrapStatusFilter = WrapStatusFilter != null;
                        // The refresh runs on the UI thread about 50 ms later, through a
                        // Task.Delay continuation and Dispatcher.BeginInvoke, not inside the
                        // command.
                        Task.Delay(50).ContinueWith(x =>
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                             {
                                 UpdateFilter();
                             }));
                        });
                    }
                    );
                }
                return _WrapStatusFilterSourceUpdatedCommand;
            }
        }

        private static string _MessageNormalText { get { return "Res_GeneralNews"; } }
        private static string _MessageWarnText { get { return "Res_WarningMessage"; } }
        private IList<AlgoFilterItem> _MessageFilterItems;
        public IList<AlgoFilterItem> MessageFilterItems
        {
            get
            {
                if (_MessageFilterItems == null)
                {
                    // Two unchecked items: normal messages and warnings.
                    _MessageFilterItems = new List<AlgoFilterItem>()
                    { 
                        new AlgoFilterItem(false, _MessageNormalText),
                        new AlgoFilterItem(false,  _MessageWarnText),
                    };
                }
                return _MessageFilterItems;
            }
        }

        private bool _HasSetMessageFilter;
        public bool HasSetMessageFilter
        {
            get
            {
                return _HasSetMessageFilter;
            }
            set
            {
                if (_HasSetMessageFilter != value)
                {
                    _HasSetMessageFilter = value;
                    this.OnPropertyChanged("HasSetMessageFilter");
                }
            }
        }

        /// <summary>
        /// A null list means message levels are not filtered. Otherwise it holds the MessageLevel
        /// values allowed through.
        /// </summary>
        protected List<WCATSWPF.Const.MessageLevel> MessageLevelFilter { get; set; }
        private ICommand _MessageLevelFilterSourceUpdatedCommand = null;
        public ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (_MessageLevelFilterSourceUpdatedCommand == null)
                {
                    // Checked normal and warning items map to MessageLevel.Normal and
                    // MessageLevel.Warn. No check gives null, which shows every level. The refresh
                    // uses the same delayed dispatcher call as the status filter.
                    _MessageLevelFilterSourceUpdatedCommand = new RelayCommand(o =>
                    {
                        var itemsWrapStatusFilter = new List<WCATSWPF.Const.MessageLevel>();
                        foreach (var filterItem in MessageFilterItems)
                        {
                            if ((string)filterItem.FilterProperty == _MessageNormalText)
                            {
                                if (filterItem.IsChecked)
                                {
                                    itemsWrapStatusFilter.Add(WCATSWPF.Const.MessageLevel.Normal);
                                }
                            }
                            else if ((string)filterItem.FilterProperty == _MessageWarnText)
                            {
                                if (filterItem.IsChecked)
                                {
                                    itemsWrapStatusFilter.Add(WCATSWPF.Const.MessageLevel.Warn);
                                }
                            }
                        }
                        if (itemsWrapStatusFilter.Count == 0)
                        {
                            MessageLevelFilter = null;
                        }
                        else
                        {
                            MessageLevelFilter = itemsWrapStatusFilter;
                        }
                        HasSetMessageFilter = MessageLevelFilter != null;
                        Task.Delay(50).ContinueWith(x =>
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                UpdateFilter();
                            }));
                        });
                    }
                    );
                }
                return _MessageLevelFilterSourceUpdatedCommand;
            }
        }

        /// <summary>
        /// Does nothing until InstanceView exists. Otherwise RefreshView is called so the current
        /// filter lists take effect.
        /// </summary>
        private void UpdateFilter()
        {
            if (InstanceView != null)
            {
                RefreshView();
            }
        }

        public override int LayoutRegionCount
        {
            get { return 2; }
        }

        public StrategyInstanceSelectionManager SelectionManager { get; set; }

        public bool IsMultiAccountEnable { get; set; }

        /// <summary>
        /// SelectionManager is built on InstanceView.View and ViewLock, so both must already exist
        /// once the base constructor has run.
        /// </summary>
        public AlgoStrategyCategoryViewModel()
            : base(StrategyType.Alog)
        {
            SelectionManager = new StrategyInstanceSelectionManager((CollectionView)InstanceView.View, ViewLock);
            FailedInstanceView = StrategyViewModelFactory.GetInstance().CreateFullInstancesView();
            if (FailedInstanceView != null)
            {
                // Live filtering on Status and Message lets instances enter and leave this view as
                // those properties change. The filter keeps Ready instances with a non-empty
                // message.
                FailedInstanceView.IsLiveFiltering = true;
                FailedInstanceView.LiveFilteringProperties.Add("Status");
                FailedInstanceView.LiveFilteringProperties.Add("Message");
                FailedInstanceView.Filter = (object item) =>
                {
                    var instance =  item as StrategyInstanceViewModel;
                    return instance != null && instance.Status == WCATSWPF.ViewModel.StrategyStatus.Ready && !string.IsNullOrEmpty(instance.Message);
                };
                ((INotifyCollectionChanged)FailedInstanceView).CollectionChanged += (object sender, NotifyCollectionChangedEventArgs arg) =>
                {
                    // Recounted from scratch on every collection change, so FailedInstanceCount
                    // always equals the number of items the view currently shows.
                    FailedInstanceCount = FailedInstanceView.Cast<StrategyInstanceViewModel>().Count();
                };
            }
            // Set to true when the multi-account privilege check returns false, and to false
            // otherwise.
            IsMultiAccountEnable = !FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_ALGOTRADE_MULTIACCOUNT);
        }

        /// <summary>
        /// Ignores null and non-algo instances. The instance becomes the current selection only if
        /// SourceView contains it, but the base class is called for every algo instance either way.
        /// </summary>
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
            {
                return;
            }

            AlgoInstanceViewModel sonInstance = instance as AlgoInstanceViewModel;
            if (sonInstance == null)
            {
                return;
            }

            if (SourceView.Cast<AlgoInstanceViewModel>().Contains(sonInstance))
            {
                CurrentSelectedInstance = sonInstance;
            }
            base.SwitchToInstance(instance);
        }

        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);
            // Account grouping turns on for any stored value other than "0"; portfolio grouping
            // needs exactly "1". If both are on, account grouping is set first and the portfolio
            // setter then clears it, so portfolio grouping wins.
            if (WHelper.GetConfigByKey(SettingConst.GUI_Algo_AccountGroup_Check) != "0")
            {
                IsAccountGroup = true;
            }
            if (WHelper.GetConfigByKey(SettingConst.GUI_Algo_SourceFileNameGroup_Check) == "1")
            {
                IsPortfolioGroup = true;
            }
            string showLimitPriceColumn = WHelper.GetConfigByKey(SettingConst.GUI_Algo_ShowLimitPriceColumn);
            // Column visibility is on only for a stored "1". The setters write it back in the same
            // "1"/"0" form.
            IsShowLimitPriceColumn = showLimitPriceColumn == "1";

            string showExchangeColumn = WHelper.GetConfigByKey(SettingConst.GUI_Algo_ShowExchangeColumn);
            IsShowExchangeColumn = showExchangeColumn == "1";
        }

        /// <summary>
        /// Left empty, so the base grouping step does nothing here. Grouping is built by
        /// RefreshGroup, which the two grouping setters trigger.
        /// </summary>
        protected override void DoGroup()
        {
        }

        private bool _IsAccountGroup;
        public bool IsAccountGroup
        {
            get { return _IsAccountGroup; }
            // Account and portfolio grouping exclude each other. Turning one on clears the other's
            // field directly, saves it and raises its notification without running that setter, so
            // only one refresh is scheduled. Turning it off leaves both off, and RefreshGroup then
            // removes all grouping.
            set
            {
                if (_IsAccountGroup != value)
                {
                    _IsAccountGroup = value;
                    OnPropertyChanged("IsAccountGroup");
                    if (_IsAccountGroup)
                    {
                        _IsPortfolioGroup = false;
                        WHelper.ModifyConfiguration(SettingConst.GUI_Algo_SourceFileNameGroup_Check, _IsPortfolioGroup ? "1" : "0");
                        OnPropertyChanged("IsPortfolioGroup");
                    }

                    // The regrouping runs on the UI thread about 50 ms later, after both settings
                    // have been saved.
                    Task.Delay(50).ContinueWith(x =>
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshGroup();
                        }));
                    });
                    WHelper.ModifyConfiguration(SettingConst.GUI_Algo_AccountGroup_Check, _IsAccountGroup ? "1" : "0");
                }
            }
        }

        private bool _IsPortfolioGroup;
        public bool IsPortfolioGroup
        {
            get { return _IsPortfolioGroup; }
            // Mirror of IsAccountGroup: turning this on clears account grouping and saves that
            // setting before scheduling the regroup.
            set
            {
                if (_IsPortfolioGroup != value)
                {
                    _IsPortfolioGroup = value;
                    OnPropertyChanged("IsPortfolioGroup");
                    if (_IsPortfolioGroup)
                    {
                        _IsAccountGroup = false;
                        WHelper.ModifyConfiguration(SettingConst.GUI_Algo_AccountGroup_Check, _IsAccountGroup ? "1" : "0");
                        OnPropertyChanged("IsAccountGroup");
                    }

                    Task.Delay(50).ContinueWith(x =>
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshGroup();
                        }));
                    });
                    WHelper.ModifyConfiguration(SettingConst.GUI_Algo_SourceFileNameGroup_Check, _IsPortfolioGroup ? "1" : "0");
                }
            }
        }

        private bool _IsShowLimitPriceColumn;
        public bool IsShowLimitPriceColumn
        {
            get { return _IsShowLimitPriceColumn; }
            set
            {
                if (_IsShowLimitPriceColumn != value)
                {
                    _IsShowLimitPriceColumn = value;
                    OnPropertyChanged("IsShowLimitPriceColumn");
                    // Saved as "1" or "0", the form OnFirstLoad compares against.
                    WHelper.ModifyConfiguration(SettingConst.GUI_Algo_ShowLimitPriceColumn, _IsShowLimitPriceColumn ? "1" : "0");
                }
            }
        }

        private bool _IsShowExchangeColumn;
        public bool IsShowExchangeColumn
        {
            get { return _IsShowExchangeColumn; }
            set
            {
                if (_IsShowExchangeColumn != value)
                {
                    _IsShowExchangeColumn = value;
                    OnPropertyChanged("IsShowExchangeColumn");
                    WHelper.ModifyConfiguration(SettingConst.GUI_Algo_ShowExchangeColumn, _IsShowExchangeColumn ? "1" : "0");
                }
            }
        }

        private ICommand _ShowColumnVisibilityDialogCommand;
        public ICommand ShowColumnVisibilityDialogCommand
        {
            get
            {
                if (_ShowColumnVisibilityDialogCommand == null)
                {
                    _ShowColumnVisibilityDialogCommand = new RelayCommand(param =>
                    {
                        ShowColumnVisibilityDialog();
                    });
                }
                return _ShowColumnVisibilityDialogCommand;
            }
        }

        /// <summary>
        /// The dialog uses this view model as its DataContext and is owned by the main window.
        /// ShowDialog blocks until it closes.
        /// </summary>
        private void ShowColumnVisibilityDialog()
        {
            var dialog = new View.ColumnVisibilityDialog();
            dialog.DataContext = this;
            dialog.Owner = System.Windows.Application.Current.MainWindow;
            dialog.ShowDialog();
        }

        protected virtual void RefreshGroup()
        {
            // Runs under ViewLock, the same lock SelectionManager receives. DeferRefresh makes
            // clearing and re-adding the descriptions produce a single refresh when the using
            // block ends.
            lock (ViewLock)
            {
                using (InstanceView.DeferRefresh())
                {
                    InstanceView.GroupDescriptions.Clear();
                    InstanceView.LiveGroupingProperties.Clear();
                    // Account grouping is checked first, so it takes precedence if both flags are
                    // ever true. When neither is set, the view is left ungrouped.
                    if (IsAccountGroup) //子账号分组
                    {
                        // The grouping property is also listed in LiveGroupingProperties, so the
                        // view can regroup items when the property changes.
                        InstanceView.LiveGroupingProperties.Add("AcctDesc");
                        PropertyGroupDescription accountNameGroup = new PropertyGroupDescription("AcctDesc");
                        InstanceView.GroupDescriptions.Add(accountNameGroup);
                    }
                    else if (IsPortfolioGroup)
                    {
                        InstanceView.LiveGroupingProperties.Add("SourceFileName");
                        PropertyGroupDescription accountNameGroup = new PropertyGroupDescription("SourceFileName");
                        InstanceView.GroupDescriptions.Add(accountNameGroup);
                    }
                }
            }
        }

        private ICommand _AddSingleTagCommand;
        public ICommand AddSingleTagCommand
        {
            get
            {
                if (_AddSingleTagCommand == null)
                {
                    _AddSingleTagCommand = new RelayCommand(param =>
                    {
                        // Only an AlgoInstanceViewModel with a non-blank InstanceID opens the
                        // dialog. The dialog's item list holds that single ID, and any existing
                        // tag is prefilled.
                        if (param != null && param is AlgoInstanceViewModel)
                        {
                            var model = param as AlgoInstanceViewModel;
                            if (model != null && !string.IsNullOrWhiteSpace(model.InstanceID))
                            {
                                var vm = new AddTagViewModel("ALGO");
                                vm.ItemList.Add(model.InstanceID);
                                if (!string.IsNullOrWhiteSpace(model.Tag))
                                {
                                    vm.Tag = model.Tag;
                                }

                                DefaultWindow win = new DefaultWindow()
                                {
                                    Title = ResourcesHelper.GetResource("Res_AddTag"),
                                    ShowInTaskbar = false,
                                    ResizeMode = ResizeMode.NoResize,
                                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                    Owner = System.Windows.Application.Current.MainWindow,
                                    Padding = new Thickness(0, 0, 0, 0),
                                    Width = 283,
                                    Height = 160,
                                    Content = vm,
                                };
                                // Once the window has loaded, the caret moves to the end of the
                                // _tagname text box so a prefilled tag can be extended. If no such
                                // box is found, nothing happens.
                                win.Loaded += (sender, arg) =>
                                {
                                    var txt = WPFHelper.FindElement<TextBox>(win, "_tagname");
                                    if (txt != null)
                                    {
                                        txt.SelectionStart = txt.Text.Length;
                                    }
                                };
                                vm.RequestClose += (o, e) =>
                                {
                                    win.Close();
                                };
                                win.ShowDialog();
                            }
                        }
                    });
                }
                return _AddSingleTagCommand;
            }
        }

        /// <summary>
        /// An instance whose account fails validation is always hidden. Otherwise it must pass each
        /// filter that is set; a null filter passes everything. For example, with WrapStatusFilter
        /// [1] and no message filter, only executing instances on valid accounts are shown.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            if (CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType))
            {
                if (WrapStatusFilter != null)
                {
                    // The cast assumes every instance in this category is an
                    // AlgoInstanceViewModel; any other type throws InvalidCastException.
                    var curWrapStatus = ((AlgoInstanceViewModel)(object)instance).WrapStatus;
                    //0 未运算      (新增，不会被传到comslave)
                    //1 正在运行    (正常运行，已经开始下单)
                    //2 目标完成    (达到目标量，echo有futuretjvlm,停止comslave)
                    //3 未到期停止  (未达目标量，echo没有futuretjvlm,停止comslave)
                    if (!WrapStatusFilter.Contains(curWrapStatus))
                    {
                        return false;
                    }
                }
                if (MessageLevelFilter != null)
                {
                    if (!MessageLevelFilter.Contains(((AlgoInstanceViewModel)(object)instance).MsgLevel))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Static, so one command object is shared by every instance of this class.
        /// </summary>
        private static ICommand _AlgoParamGenerateCommand = null;
        public static ICommand AlgoParamGenerateCommand
        {
            get
            {
                if (_AlgoParamGenerateCommand == null)
                {
                    // Opens a resizable 950×700 parameter generator window for algo orders. It is
                    // modal and closes when its view model raises RequestClose.
                    _AlgoParamGenerateCommand = new RelayCommand(o =>
                    {
                        const int width = 950;
                        const int height = 700;

                        var model = new UniversalParamGeneratorViewModel(StrategyType.Alog, FunctionType.AlgoOrder);

                        var win = new DefaultWindowEx()
                        {
                            Title = ResourcesHelper.GetResource(StrategyInstanceViewModel.GetStrategyName(StrategyType.Alog)) + ResourcesHelper.GetResource("Res_ParameterReplication"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.CanResizeWithGrip,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = System.Windows.Application.Current.MainWindow,
                            Width = width,
                            Height = height,
                            Content = model
                        };

                        model.RequestClose += (sender, e) =>
                        {
                            win.Close();
                        };
                        win.ShowDialog();
                    });
                }
                return _AlgoParamGenerateCommand;
            }
        }

    }
}
