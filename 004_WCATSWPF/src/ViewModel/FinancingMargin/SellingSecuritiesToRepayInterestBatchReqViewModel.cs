/*
 * Drives a modal dialog that submits a list of interest-repayment requests in merged batches. The
 * constructor sums each item's TotalNeedPayBalance into OccurBalance. OccurBalance enables
 * RepayCommand and caps the total amount sent. RepayCommand first validates the items and asks for
 * confirmation. It then cuts the items into groups of at most _ReqPerCount, merges each group into
 * one CashRepaymentReq and posts it to a TaskSpeedLimitProcessor. After waiting for all of them,
 * it reports success and failure counts, and closes only when nothing failed. ShowView hosts the
 * view model in a window that closes on RequestClose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Common.Commands;
using WCATSWPF.Helper;
using WCATSWPF.Utils;
using WCATSWPF.ViewModel.FinancingMargin;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class SellingSecuritiesToRepayInterestBatchReqViewModel : CloseableViewModel
    {
        private bool _IsSubmitting;
        /// <summary>
        /// A single busy indicator is reused for every submission; Reset is called before sending
        /// and Close after.
        /// </summary>
        public BusyViewModel BusyViewModel
        {
            get
            {
                return _BusyViewModel;
            }
            set
            {
                if (_BusyViewModel != value)
                {
                    _BusyViewModel = value;
                    OnPropertyChanged("BusyViewModel");
                }
            }
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public bool IsPopup { get; private set; } = false;


        public bool IsSubmitting
        {
            get
            {
                return _IsSubmitting;
            }
            set
            {
                if (_IsSubmitting != value)
                {
                    _IsSubmitting = value;
                    OnPropertyChanged("IsSubmitting");
                    // Requerying is queued on the UI dispatcher so that bound commands re-check
                    // CanExecute. Because BeginInvoke is used, the setter does not block when
                    // called from another thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }), new object[0]);
                }
            }
        }

        private double _OccurBalance;
        public double OccurBalance
        {
            get { return _OccurBalance; }
            set
            {
                if (_OccurBalance != value)
                {
                    _OccurBalance = value;
                    OnPropertyChanged("OccurBalance");
                }
            }
        }

        private ICommand _RepayCommand;
        public ICommand RepayCommand
        {
            get
            {
                if (_RepayCommand == null)
                {
                    _RepayCommand = new AsyncCommand<Object>(async (param) =>
                    {
                        try
                        {
                            // One item with an amount of zero or less stops the whole submission
                            // before any prompt. The message lists the compact ids of all such
                            // items, separated by commas.
                            var moreThanOccur = _Items.Where(p => p.Req.OccurBalance <= 0d).ToList();
                            if (moreThanOccur.Count > 0)
                            {
                                throw new Exception(ResourcesHelper.GetResource("Res_TheRepaymentAmountMustBeGreaterThan") + 0 + Environment.NewLine + string.Join(",", moreThanOccur.Select(p => p.Req.CompactId)));
                            }

                            // The prompt depends only on the first item's SelectedTabItemIndex: 0
                            // gives the deducted text and 1 gives the other-liabilities text.
                            // Anything else, including 2, null or an empty list, gives the
                            // selling-securities text.
                            var tip = Items.Select(p => p.SelectedTabItemIndex).FirstOrDefault() == 0 ? ResourcesHelper.GetResource("Res_ConfirmToSubmitToBeDeducted") : (Items.Select(p => p.SelectedTabItemIndex).FirstOrDefault() == 1 ? ResourcesHelper.GetResource("Res_ConfirmToSubmitOtherLiabilities") : ResourcesHelper.GetResource("Res_ConfirmToSubmitSellingSecuritiesToRepayInterest"));

                            var ret = MessageBoxUtils.WPFMessageBox.Show(tip, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true);
                            if (ret != MessageBoxResult.Yes)
                            {
                                return;
                            }

                            _BusyViewModel.Reset();

                            //一次合并送多笔
                            int index = 0;//记录批次号

                            // Each posted batch is subtracted from this running cap.
                            double tempMaxOccurBalance = OccurBalance;//防止多笔合并后，金额大于最大金额
                            List<SellingSecuritiesToRepayInterestReqViewModel> finalRepayList = new List<SellingSecuritiesToRepayInterestReqViewModel>();
                            // The work list is a copy, so the RemoveRange calls below leave Items
                            // untouched.
                            finalRepayList = Items.ToArray().ToList();

                            // This is the number of batches, rounded up. For example, 45 items
                            // with 20 per batch give 45 / 20 = 2, plus 1 for the remainder, so 3.
                            // An empty list gives 0, which is raised to 1 so the progress division
                            // never divides by zero.
                            var reqCount = _Items.Count % _ReqPerCount == 0 ? _Items.Count / _ReqPerCount : _Items.Count / _ReqPerCount + 1;
                            if (reqCount == 0) reqCount++;
                            //批量发送数据多线程，等待线程全部执行完成
                            List<TaskReturnValue<CashRepaymentReq>> listResult = new List<TaskReturnValue<CashRepaymentReq>>();
                            // The tuple carries the same request twice plus the batch index. Item2
                            // is attached to the result as Obj, and Item3 drives the progress
                            // text.
                            TaskSpeedLimitProcessor<Tuple<CashRepaymentReq,CashRepaymentReq, int>> newTask = new TaskSpeedLimitProcessor<Tuple<CashRepaymentReq,CashRepaymentReq, int>>(async (task, obj) =>
                            {
                                CashRepaymentReq item = obj.Item1;
                                var viewModelItem = obj.Item2;
                                int i = obj.Item3;
                                var retValue =  await FinancingSecuritiesRequestManage.DirectRepaymentReturnTask( item);
                                retValue.Obj = viewModelItem;
                                // The text shows finished batches out of reqCount. For example,
                                // index 1 of 3 batches gives (1 + 1) / 3, shown as 66.7%.
                                _BusyViewModel.Text = $"{(i + 1d) / reqCount:P1}";
                                listResult.Add(retValue);
                            }, 1000,1);

                            do
                            {
                                // Merges the first _ReqPerCount remaining items, or all of them
                                // when fewer remain, with pay type "1".
                                var req = GetBatchSellingSecuritiesToRepayInterest(finalRepayList.Count > this._ReqPerCount ? finalRepayList.Take(this._ReqPerCount).ToList() : finalRepayList, "1");
                                // Once the cap is used up, further batches are not sent at all.
                                // Only batches actually posted are counted in the success total
                                // reported below.
                                if (tempMaxOccurBalance <= 0)
                                    break;
                                // Clamps the batch to what is left of the cap. For example, with
                                // 200 left and a 300 batch, 200 is sent and the cap drops to 0, so
                                // the next pass stops.
                                if (req.OccurBalance > tempMaxOccurBalance)
                                {
                                    req.OccurBalance = tempMaxOccurBalance;
                                }

                                tempMaxOccurBalance -= req.OccurBalance;

                                if (req != null)
                                {
                                    // index is only incremented here, so after the loop it equals
                                    // the number of batches posted.
                                    newTask.Post(Tuple.Create(req, req, index));//还息执行组合提交
                                    index++;
                                }

                                //每次提交可以组合多笔，但每笔都一一对应提交，该循环终止条件：在do-while循环里执行将已提交的删除每笔一对一的组合，完成删除后判断是否删除为空,删除后用finalRepayList做记录
                                if(finalRepayList.Count > this._ReqPerCount)
                                {
                                    // Drops the group just sent. When 20 or fewer items remain,
                                    // that group was the last one and the loop ends.
                                    finalRepayList.RemoveRange(0, this._ReqPerCount);
                                }
                                else
                                {
                                    break;
                                }

                            }while(finalRepayList.Count()>0);
                          
                            // Results are only read after every posted batch has finished.
                            await newTask.WaitComplete();

                            this._BusyViewModel.Close();
                            StringBuilder sb = new StringBuilder();
                            var fails = listResult.Where(p => !p.IsSuccess).ToList();//找到失败的数量
                            // Successes are derived as posted batches minus failures, not counted
                            // from the returned results.
                            sb.AppendLine($"成功提交{index - fails.Count} 批，失败：{fails.Count} 批");
                            sb.AppendLine();
                            foreach (var fail in fails)
                            {
                                sb.AppendLine($"{fail.Msg}");
                            }
                            MessageBoxUtils.WPFMessageBox.Show($"{sb}", ResourcesHelper.GetResource("Res_Remind"), true);

                            // On any failure the dialog stays open with its items unchanged.
                            if (fails.Count == 0)
                            {
                                CloseCommand.Execute(null);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Validation errors land here as well, so the busy indicator is closed
                            // and the dialog stays open.
                            _BusyViewModel.Close();
                            MessageBoxUtils.WPFMessageBox.Show(ex.Message, true);
                        }
                    }, (param) =>
                    {
                        // CanExecute is true only while OccurBalance is above zero. It is re-read
                        // whenever IsSubmitting triggers a requery.
                        return OccurBalance > 0d;
                    });
                }
                return _RepayCommand;
            }
        }

        /// <summary>
        /// 现金还款合并
        /// </summary>
        private CashRepaymentReq GetBatchSellingSecuritiesToRepayInterest(List<SellingSecuritiesToRepayInterestReqViewModel> compacts, string payType)
        {
            // Returns null for a null list or one longer than _ReqPerCount.
            if ((compacts == null) || (compacts.Count() > _ReqPerCount))
            {
                return null;
            }

            var req = new CashRepaymentReq();
            // Ids and amounts add up across the items. Acct, AcctType, PayType, MoneyType and
            // RePayTypeProp are overwritten on each pass, so the last item's values win. For
            // example, ids A and B give "A,B," before the trim.
            compacts.ForEach(x =>
            {
                req.CompactIdStr += x.Req.CompactId + ",";
                req.OccurBalance += x.Req.OccurBalance;
                req.Acct = x.Req.Acct;
                req.AcctType = x.Req.AcctType;
                req.PayType = payType;
                req.MoneyType = x.Req.MoneyType;
                // Tab index 1 or 2 gives repayment type "3"; index 0 or no index gives "4".
                if (x.SelectedTabItemIndex.GetValueOrDefault() == 1 || x.SelectedTabItemIndex.GetValueOrDefault() == 2)
                {
                    req.RePayTypeProp = "3";
                }
                else
                {
                    req.RePayTypeProp = "4";
                }

            });
            // Trims the trailing separator, so "A,B," becomes "A,B".
            req.CompactIdStr = req.CompactIdStr.TrimEnd(',');
            return req;
        }

        private ICommand _CancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    // Closing goes through CloseCommand, which ShowView links to the window's
                    // Close. Any exception thrown while closing is ignored.
                    _CancelCommand = new RelayCommand((param) =>
                    {
                        try
                        {
                            CloseCommand.Execute(null);
                        }
                        catch (Exception ex)
                        {

                        }
                    }, (param) =>
                    {
                        return true;
                    });

                }
                return _CancelCommand;
            }
        }


        protected List<SellingSecuritiesToRepayInterestReqViewModel> _Items;
        public List<SellingSecuritiesToRepayInterestReqViewModel> Items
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

        //开关一次性提交多笔，还息特征
        private int  _ReqPerCount= 20;

        /// <summary>
        /// items must not be null, because ForEach is called on it. For example, items owing 100
        /// and 50 start OccurBalance at 150.
        /// </summary>
        public SellingSecuritiesToRepayInterestBatchReqViewModel(List<SellingSecuritiesToRepayInterestReqViewModel> items, bool isPopup = false) : base()
        {
            IsPopup = isPopup;
            _Items = items;
            var totalNeedPayBalance = 0d;
            items.ForEach(x =>
            {
                totalNeedPayBalance += x.TotalNeedPayBalance;
            });
            OccurBalance = totalNeedPayBalance;
        }

        /// <summary>
        /// Opens a fixed-size, centred, non-resizable modal window owned by the main window.
        /// ShowDialog blocks until RequestClose or the user closes it.
        /// </summary>
        public static void ShowView(SellingSecuritiesToRepayInterestBatchReqViewModel vm, int width, string title)
        {
            DefaultWindow window = new DefaultWindow() { Title = title, Content = vm, Width = width, Height = 560, WindowStartupLocation = WindowStartupLocation.CenterOwner, ResizeMode = ResizeMode.NoResize, Owner = Application.Current.MainWindow };
            vm.RequestClose += (o, e) =>
            {
                window.Close();
            };
            window.ShowDialog();
        }
    }

    /// <summary>
    /// Adds nothing of its own: it passes the items to the base class, with IsPopup left false.
    /// </summary>
    public class SellingSecuritiesToRepayInterestBatchCsvReqViewModel : SellingSecuritiesToRepayInterestBatchReqViewModel
    {
        public SellingSecuritiesToRepayInterestBatchCsvReqViewModel(List<SellingSecuritiesToRepayInterestReqViewModel> items) : base(items)
        {
        }
    }
}
