/*
 * Runs a modal dialog that submits a list of direct stock repayment requests one after another.
 * RepayCommand first checks every quantity and asks for confirmation. It then awaits each
 * DirectStockReturnTask in list order, updating BusyViewModel with the progress. Afterwards it
 * shows a success and failure summary. When every request succeeds the dialog closes; otherwise
 * Items is replaced by the failed requests so they can be submitted again. ShowView hosts the view
 * model in a window that RequestClose closes.
 */
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using MessageBoxUtils;

namespace WCATSWPF.ViewModel.FinancingMargin;

#nullable enable
public class DirectStockBatchRepayReqViewModel : CloseableViewModel
{
    public BusyViewModel BusyViewModel
    {
        set
        {
            if (_BusyViewModel != value)
            {
                _BusyViewModel = value;
                OnPropertyChanged("BusyViewModel");
            }
        }

        get
        {
            return _BusyViewModel;
        }
    }


    private ICommand? _RepayCommand;

    public ICommand RepayCommand
    {
        get
        {
            if (_RepayCommand is null)
            {
                _RepayCommand = new Common.Commands.AsyncCommand<object>(
             async param => {
                 try
                 {
                     // Any quantity of zero or less aborts the batch before the confirmation
                     // prompt. The exception lists the affected symbols, and the catch below shows
                     // it.
                     var invalidData = _Items.Where(p => p.Req.Qty <= 0).ToList();
                     if (invalidData.Count > 0)
                     {
                         throw new Exception(ResourcesHelper.GetResource("Res_TheNumberOfReturnedBondsMustBeGreaterThan", WordsType.Space) + "0" + Environment.NewLine +
             string.Join(",", invalidData.Select(p => p.Req.Symbol)));
                     }
                     if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureToSubmitCashBondsForRepayment"),
                         ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
                         return;

                     // The busy indicator is reset before the first request so that progress
                     // starts from scratch.
                     _BusyViewModel.Reset();
                     List<TaskReturnValue<DirectStockRepayReqViewModel>> retList = new List<TaskReturnValue<DirectStockRepayReqViewModel>>();
                     // Requests are awaited one at a time in list order. If one throws, the catch
                     // shows only that error: requests already sent are not undone, and the
                     // summary is skipped.
                     for (int i = 0; i < _Items.Count; i++)
                     {
                         DirectStockRepayReqViewModel item = _Items[i];
                         var t = await FinancingSecuritiesRequestManage.DirectStockReturnTask(item.Req);
                         // Attaching the item to its result lets each failure be traced back to
                         // its symbol and put back into Items.
                         t.Obj = item;
                         // Progress is a share of the list; for example, item 3 of 8 gives 0.375,
                         // which P1 formats as 37.5% (the format depends on culture).
                         _BusyViewModel.Text = $"{(double)(i + 1) / _Items.Count:P1}";
                         retList.Add(t);
                     }
                     _BusyViewModel.Close();

                     StringBuilder sb = new StringBuilder();
                     var faileds = retList.Where(p => !p.IsSuccess).ToList();
                     // The success count is the total minus the failures; for example, 10 items
                     // with 2 failures reports 8 and 2.
                     sb.AppendLine($"{ResourcesHelper.GetResource("Res_SubmittedSuccessfully", WordsType.Space | WordsType.Colon)}{_Items.Count - faileds.Count} {ResourcesHelper.GetResource("Res_Failed_TiaoShiBai", WordsType.Space | WordsType.Colon)}{faileds.Count} {ResourcesHelper.GetResource("Res_Item_Tiao")}");
                     sb.AppendLine();

                     foreach (var failed in faileds)
                     {
                         sb.AppendLine($"{failed.Obj!.Req.Symbol}：{failed.Msg}");
                     }

                     WPFMessageBox.Show($"{sb}", ResourcesHelper.GetResource("Res_Remind"), true);
                     if (faileds.Count == 0)
                     {
                         CloseCommand.Execute(null);
                     }
                     else
                     {
                         // Assigning a new list raises the Items change, so the view shows only
                         // the failed requests for the next attempt.
                         Items = faileds.Select(p => p.Obj!).ToList();
                     }
                 }
                 catch (Exception ex)
                 {
                     _BusyViewModel.Close();
                     WPFMessageBox.Show(ex.Message, true);
                 }
             },
                     param =>
                     {
                         // The command can always run; the checks live inside the handler.
                         return true;
                     });
            }
            return _RepayCommand;
        }
    }
    private ICommand? _CancelCommand;

    public ICommand CancelCommand
    {
        get
        {
            if (_CancelCommand == null)
            {
                _CancelCommand = new RelayCommand
                    (
                       param =>
                       {
                           // Errors raised while closing are swallowed, so Cancel never shows an
                           // error.
                           try
                           {
                               CloseCommand.Execute(null);
                           }
                           catch (Exception e)
                           {
                               return;
                           }
                       },
                       param =>
                       {
                           return true;
                       }
                    );
            }
            return _CancelCommand;
        }
    }

    /// <summary>
    /// The list is protected so that derived batch view models share it; the constructor keeps the
    /// caller's list reference.
    /// </summary>
    protected List<DirectStockRepayReqViewModel> _Items;

    public List<DirectStockRepayReqViewModel> Items
    {
        get { return _Items; }
        set
        {
            if (_Items != value)
            {
                _Items = value;
                OnPropertyChanged("Items");
            }
        }
    }

    protected BusyViewModel _BusyViewModel = new BusyViewModel();

    readonly object CountLock = new();

    public DirectStockBatchRepayReqViewModel(List<DirectStockRepayReqViewModel> items)
    {
        _Items = items;
    }

    /// <summary>
    /// The height is fixed at 560 and the caller sets the width. RequestClose is hooked before
    /// ShowDialog because ShowDialog blocks until the window closes.
    /// </summary>
    public static void ShowView(DirectStockBatchRepayReqViewModel vm, int width, string title)
    {
        DefaultWindow window = new DefaultWindow();
        window.Title = title;
        window.Content = vm;
        window.Width = width;
        window.Height = 560;
        window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        window.ResizeMode = ResizeMode.NoResize;
        window.Owner = App.Current.MainWindow;
        vm.RequestClose += delegate
        {
            window.Close();
        };
        window.ShowDialog();
    }
}
