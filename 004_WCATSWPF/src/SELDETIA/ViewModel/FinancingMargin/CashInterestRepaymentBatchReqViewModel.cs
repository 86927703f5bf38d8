/*
 * Takes the selected repayment items, asks the user to confirm, then merges them into batches of
 * at most 20 and submits each batch as one repayment request, with progress and a success/failure
 * summary. The constructor sums the items' amounts into OccurBalance. RepayCommand spends that
 * amount across the batches in order, clips the batch that exceeds what is left, and stops once
 * nothing remains. GetBatchCashInterestRepayment merges one slice of items into a single request.
 * ShowView hosts the view model in a modal window that closes when RequestClose fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using WCATSWPF;
using WCATSWPF.Common;
using WCATSWPF.Common.Commands;
using WCATSWPF.Utils;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.FinancingMargin;

namespace SELDETIA.ViewModel.FinancingMargin;

public class CashInterestRepaymentBatchReqViewModel : CloseableViewModel {
    protected BusyViewModel _BusyViewModel = new();

    /// <summary>
    ///     Busy控件Model
    /// </summary>
    public BusyViewModel BusyViewModel {
        get => _BusyViewModel;
        set {
            if (_BusyViewModel != value) {
                _BusyViewModel = value;
                OnPropertyChanged(nameof(BusyViewModel));
            }
        }
    }

    public bool IsPopup { get; private set; }
    private bool _IsSubmitting;

    public bool IsSubmitting {
        get => _IsSubmitting;
        set {
            if (_IsSubmitting != value) {
                _IsSubmitting = value;
                OnPropertyChanged(nameof(IsSubmitting));
                // Queued on the UI dispatcher so WPF asks the commands' CanExecute again after the
                // flag changes.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }));
            }
        }
    }

    private double _OccurBalance;

    public double OccurBalance {
        get => _OccurBalance;
        set {
            if (_OccurBalance != value) {
                _OccurBalance = value;
                OnPropertyChanged(nameof(OccurBalance));
            }
        }
    }

    /// <summary>
    ///     提交命令
    /// </summary>
    private ICommand _RepayCommand;

    /// <summary>
    /// Built lazily once; the command can execute only while OccurBalance is above zero.
    /// </summary>
    public ICommand RepayCommand {
        get {
            if (_RepayCommand == null)
                _RepayCommand = new AsyncCommand<object>(async param => {
                    try {
                        // 检查金额 不大于0不可还 提示
                        var repayErr = _Items.Where(p => p.Req.OccurBalance <= 0).ToList();
                        if (repayErr.Count > 0)
                            throw new Exception($"{ResourcesHelper.GetResource("Res_TheRepaymentAmountMustBeGreaterThan")}{0}{Environment.NewLine}{string.Join(",", repayErr.Select(p => p.Req.CompactId))}");

                        // 选项卡判断
                        var payTypeTab = Items.Select(p => p.SelectedTabItemIndex).FirstOrDefault();
                        // Only the first item's tab picks the confirmation text: 0 means
                        // to-be-deducted, 1 means other liabilities, and anything else means cash
                        // interest repayment. An empty list yields 0.
                        var payType = payTypeTab == 0 ? ResourcesHelper.GetResource("Res_ConfirmToSubmitToBeDeducted") : payTypeTab == 1 ? ResourcesHelper.GetResource("Res_ConfirmToSubmitOtherLiabilities") : ResourcesHelper.GetResource("Res_ConfirmToSubmitCashInterestRepayment");

                        // 校验
                        if (MessageBoxUtils.WPFMessageBox.Show(payType, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question) !=
                            MessageBoxResult.Yes)
                            return;
                        _BusyViewModel.Reset();

                        // Local copy of the amount the user allows; each posted batch draws from
                        // it in order.
                        var shareRepayOccurBalance = OccurBalance;

                        // 支持取消, 克隆数据进行处理
                        var list = new List<CashInterestRepaymentReqViewModel>();
                        var cashInterestRepaymentReqViewModel = new CashInterestRepaymentReqViewModel[_Items.Count];
                        _Items.CopyTo(cashInterestRepaymentReqViewModel);
                        // Slices are later removed from this copy, which leaves Items untouched.
                        list = cashInterestRepaymentReqViewModel.ToList();

                        // 创建计数
                        var reqCount = _Items.Count % _ReqPerCount == 0 ? _Items.Count / _ReqPerCount : _Items.Count / _ReqPerCount + 1;
                        if (reqCount == 0) reqCount++;

                        var listResult = new List<TaskReturnValue<CashRepaymentReq>>();
                        // Handles each posted tuple. It sends the first request and stores the
                        // second on the result so it travels with the response. It then sets the
                        // progress text from that batch's index over reqCount, e.g. index 0 of 3
                        // shows about 33.3%.
                        var asyncConnector = new TaskSpeedLimitProcessor<Tuple<CashRepaymentReq, CashRepaymentReq, int>>(async (task, obj) => {
                            var cashRepaymentReq = obj.Item1;
                            var cashRepaymentReq2 = obj.Item2;
                            var index = obj.Item3;
                            var ret = await FinancingSecuritiesRequestManage.DirectRepaymentReturnTask(cashRepaymentReq);
                            ret.Obj = cashRepaymentReq2;
                            _BusyViewModel.Text =
                                $"{(double)(index + 1) / reqCount:P1}";
                            listResult.Add(ret);
                        });

                        var count = 0;
                        do {
                            // Takes the next slice of at most 20 items and merges it into one
                            // request.
                            var cashInterestRepaymentReqBatch = GetBatchCashInterestRepayment(list.Count > _ReqPerCount ? list.Take(_ReqPerCount).ToList() : list, "1");
                            if (shareRepayOccurBalance <= 0)
                                break;
                            // With OccurBalance 1000 and batches of 700 and 600, the first is sent
                            // whole, leaving 300. The second is clipped to 300, leaving 0, and any
                            // later batch breaks out at the check above without being posted.
                            if (cashInterestRepaymentReqBatch.OccurBalance > shareRepayOccurBalance) cashInterestRepaymentReqBatch.OccurBalance = shareRepayOccurBalance;
                            shareRepayOccurBalance -= cashInterestRepaymentReqBatch.OccurBalance;
                            if (cashInterestRepaymentReqBatch != null) {
                                asyncConnector.Post(Tuple.Create(cashInterestRepaymentReqBatch, cashInterestRepaymentReqBatch, count));
                                count++;
                            }

                            // When 20 or fewer items remain, that slice was the last one;
                            // otherwise it is dropped and the loop continues.
                            if (list.Count <= _ReqPerCount)
                                break;
                            
                            list.RemoveRange(0, _ReqPerCount);
                        } while (list.Count() > 0);

                        // Waits until every posted batch has finished before the busy overlay is
                        // closed and the results are read.
                        await asyncConnector.WaitComplete();

                        _BusyViewModel.Close();
                        

                        // 消息提示
                        var sb = new StringBuilder();

                        // Failed responses; each one's message is listed under the summary line.
                        var result = listResult.Where(p => !p.IsSuccess).ToList();
                        // The success count is the posted batches minus failures, so batches skipped
                        // because the balance ran out are not counted as submitted.
                        sb.AppendLine($"成功提交{count - result.Count} 批，失败：{result.Count} 批");
                        sb.AppendLine();
                        foreach (var ret in result)
                            sb.AppendLine($"{ret.Msg}");

                        MessageBoxUtils.WPFMessageBox.Show($"{sb}", ResourcesHelper.GetResource("Res_Remind"), true);
                        // The window closes only when no batch failed; otherwise it stays open.
                        if (result.Count == 0)
                            CloseCommand.Execute(null);
                    } catch (Exception ex) {
                        // Any exception, including the amount check above, closes the busy overlay
                        // and shows its message while the window stays open.
                        _BusyViewModel.Close();
                        MessageBoxUtils.WPFMessageBox.Show(ex.Message, true);
                    }
                }, param => OccurBalance > 0);
            return _RepayCommand;
        }
    }

    /// <summary>
    ///     合并为一批还款请求
    /// </summary>
    /// <param name="compacts"></param>
    /// <param name="payType"></param>
    /// <returns></returns>
    private CashRepaymentReq GetBatchCashInterestRepayment(List<CashInterestRepaymentReqViewModel> compacts, string payType) {
        // 超出单批数量 直接返回空
        if (compacts == null || compacts.Count() > _ReqPerCount) return null;

        var req = new CashRepaymentReq();
        // Amounts are summed, while the account, type and currency fields are overwritten by each
        // item, so the last item's values are sent. Tab 0 adds the id to PendfareIdStr with
        // RePayTypeProp "1". Tab 1 adds it to CompactIdStr with an empty RePayTypeProp, and tab 2
        // adds it to CompactIdStr with "0".
        compacts.ForEach(x => {
            req.OccurBalance += x.TotalNeedPayBalance;
            req.Acct = x.Req.Acct;
            req.AcctType = x.Req.AcctType;
            req.PayType = payType;
            req.MoneyType = x.Req.MoneyType;
            if (x.SelectedTabItemIndex == 0) {
                req.RePayTypeProp = "1";
                req.PendfareIdStr += $"{x.Req.CompactId},";
            } else if (x.SelectedTabItemIndex == 1) {
                req.RePayTypeProp = string.Empty;
                req.CompactIdStr += $"{x.Req.CompactId},";
            } else if (x.SelectedTabItemIndex == 2) {
                req.RePayTypeProp = "0";
                req.CompactIdStr += $"{x.Req.CompactId},";
            }
        });
        // Removes the trailing comma left by the appends, e.g. "A,B," becomes "A,B".
        req.CompactIdStr = req.CompactIdStr.TrimEnd(',');
        req.PendfareIdStr = req.PendfareIdStr.TrimEnd(',');
        return req;
    }

    /// <summary>
    ///     取消命令
    /// </summary>
    private ICommand _CancelCommand;

    public ICommand CancelCommand {
        get {
            if (_CancelCommand == null)
                _CancelCommand = new RelayCommand(param => {
                    try {
                        CloseCommand.Execute(null);
                    } catch (Exception) { }
                }, param => true);
            return _CancelCommand;
        }
    }

    /// <summary>
    ///     选项卡CollectionView数据源
    /// </summary>
    protected List<CashInterestRepaymentReqViewModel> _Items;

    public List<CashInterestRepaymentReqViewModel> Items {
        get => _Items;
        set {
            if (_Items != value) {
                _Items = value;
                OnPropertyChanged(nameof(Items));
            }
        }
    }

    /// <summary>
    /// Maximum number of items merged into one request; also the divisor for the batch count.
    /// </summary>
    private int _ReqPerCount = 20;

    private readonly object CountLock = new();

    /// <summary>
    /// isPopup is only stored in IsPopup here.
    /// </summary>
    public CashInterestRepaymentBatchReqViewModel(List<CashInterestRepaymentReqViewModel> items, bool isPopup = false) {
        IsPopup = isPopup;
        _Items = items;
        var totalNeedPayBalance = 0D;
        // The starting amount is the sum of every item's TotalNeedPayBalance, e.g. 300 and 200
        // give 500.
        items.ForEach(x => totalNeedPayBalance += x.TotalNeedPayBalance);
        // 计人民币提还金额
        OccurBalance = totalNeedPayBalance;
    }

    /// <summary>
    /// Opens a fixed-height, non-resizable dialog centred on screen and owned by the main window.
    /// ShowDialog blocks until RequestClose closes it.
    /// </summary>
    public static void ShowView(CashInterestRepaymentBatchReqViewModel vm, int width, string title) {
        var window = new DefaultWindow {
            Title = title,
            Content = vm,
            Width = width,
            Height = 560,
            WindowStartupLocation = WindowStartupLocation.CenterScreen,
            ResizeMode = ResizeMode.NoResize,
            Owner = Application.Current.MainWindow
        };
        vm.RequestClose += (o, e) => {
            window.Close();
        };
        window.ShowDialog();
    }
}
