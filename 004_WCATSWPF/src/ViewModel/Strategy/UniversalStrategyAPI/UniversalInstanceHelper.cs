/*
 * Keeps the merged fill figures, progress percent, wrap status and message of a universal strategy
 * instance in step with the StrategyInstanceViewModel it wraps. The constructor hooks the
 * instance's events, and each handler queues its work onto the WPF dispatcher so that the
 * IUniversalInstance properties are only written on the UI thread. Fill figures come from one of
 * three sources. MergeExecStatisData is used when present, then ExecStatisData, and otherwise the
 * rows of ExecStatisDataView are summed. Every change to a figure or a target ends in
 * UpdateCompleteInfo, which recomputes the progress percent and then derives the wrap status and
 * the remain-trade flag from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using System.Windows;
using WCATSWPF.Const;
using System.ComponentModel;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    /// <summary>
    /// Must be created once per instance, because every construction adds another set of event
    /// handlers that are never removed.
    /// </summary>
    public class UniversalInstanceHelper
    {
        /// <summary>
        /// The same object as Instance, seen through IUniversalInstance; it is null when the
        /// instance does not implement that interface.
        /// </summary>
        IUniversalInstance Universal { get; set; }
        StrategyInstanceViewModel Instance { get; set; }

        public UniversalInstanceHelper(StrategyInstanceViewModel instance)
        {
            // The "as" cast leaves Universal null for a plain strategy instance, and in that case
            // only ExecStatisDataUpdateEvent gets subscribed.
            Universal = instance as IUniversalInstance;
            Instance = instance;
            Instance.ExecStatisDataUpdateEvent += Instance_ExecStatisDataUpdateEvent;
            if (Universal != null)
            {
                // Dispatches on the property name. The ExecStatisData and MergeExecStatisData
                // branches both copy FilledQty, FillAmount and AvgFilledPrice into the Merge*
                // properties before recomputing progress, and whichever changed last wins.
                Instance.PropertyChanged += (sender, arg) =>
                {
                    if (arg.PropertyName == "ExecStatisData")
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (Instance.ExecStatisData != null)
                            {
                                Universal.MergeFilledQty = Instance.ExecStatisData.FilledQty;
                                Universal.MergeFillAmount = Instance.ExecStatisData.FillAmount;
                                Universal.MergeAvgFilledPrice = Instance.ExecStatisData.AvgFilledPrice;
                            }
                            UpdateCompleteInfo();
                        }));
                    }
                    else if (arg.PropertyName == "MergeExecStatisData")
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (Instance.MergeExecStatisData != null)
                            {
                                Universal.MergeFilledQty = Instance.MergeExecStatisData.FilledQty;
                                Universal.MergeFillAmount = Instance.MergeExecStatisData.FillAmount;
                                Universal.MergeAvgFilledPrice = Instance.MergeExecStatisData.AvgFilledPrice;
                            }
                            UpdateCompleteInfo();
                        }));
                    }
                    else if (arg.PropertyName == "TargetQty")
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UpdateCompleteInfo();
                        }));
                    }
                    else if (arg.PropertyName == "TargetAmt")
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UpdateCompleteInfo();
                        }));
                    }
                    else if (arg.PropertyName == "Message")
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // While a child instance is running, the merged message follows the
                            // child, so the parent's own Message is ignored here.
                            if (Instance.RunningChildInstance == null)
                            {
                                Universal.MergeMessage = Instance.Message;
                            }
                            Universal.MergeWrapStatus = CheckMergeWrapStatus();
                        }));
                    }
                    else if (arg.PropertyName == "RunningChildInstance")
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (Instance.RunningChildInstance != null)
                            {
                                // A new handler is added for every non-null child that gets
                                // assigned, and from then on it forwards that child's later
                                // Message changes into MergeMessage.
                                Instance.RunningChildInstance.PropertyChanged += (sender1, e1) =>
                                {
                                    if (e1.PropertyName == "Message")
                                    {
                                        Universal.MergeMessage = (sender1 as StrategyInstanceViewModel).Message;
                                    }
                                };
                                // Copies the child's current message at once, since the handler
                                // above only reacts to later changes.
                                Universal.MergeMessage = Instance.RunningChildInstance.Message;
                            }
                            else
                            {
                                Universal.MergeMessage = Instance.Message;
                            }
                            Universal.MergeWrapStatus = CheckMergeWrapStatus();
                        }));
                    }
                    else if (arg.PropertyName == "Status")
                    {
                        // A status change can flip both the wrap status and the remain-trade flag
                        // without any change to the fill figures.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Universal.MergeWrapStatus = CheckMergeWrapStatus();
                            Universal.IsMergeRemainTradeEnable = CheckMergeTradeRemainEnable();
                        }));
                    }
                };
                // Per-field change notifications for the statistics objects are routed through
                // OnExecStatisChanged.
                Instance.ExecStatisPropertyChanged += Instance_ExecStatisPropertyChanged;
                Instance.MergeExecStatisPropertyChanged += Instance_MergeExecStatisPropertyChanged;
            }
        }

        void Instance_ExecStatisDataUpdateEvent(object sender, EventArgs e)
        {
            // When either statistics object exists, the PropertyChanged path already supplies the
            // figures, so the view-based aggregation is skipped.
            if (Instance.MergeExecStatisData != null || Instance.ExecStatisData != null)
                return;
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (Instance.ExecStatisDataView != null)
                {
                    List<WCATSWPF.ViewModel.Strategy.StrategyExecStatisDataViewModel> lists = null;
                    // The source collection is copied under its SyncObject, so the sums run on a
                    // snapshot that other threads cannot change during enumeration.
                    lock (Instance.ExecStatisDataView.SyncObject)
                        lists = Instance.ExecStatisDataView.SourceCollection.Cast<WCATSWPF.ViewModel.Strategy.StrategyExecStatisDataViewModel>().ToList();
                    Universal.MergeFilledQty = lists.Sum(x => x.FilledQty);
                    Universal.MergeFillAmount = lists.Sum(x => x.FillAmount);
                    int dec = Helper.WHelper.GetSymbolPricePrecision(Instance.SymbolFull);
                    // Gives two more decimals than the symbol's price precision; a precision of 2
                    // yields "f4".
                    string format = "f" + (dec + 2).ToString();

                    // Volume-weighted average price. Rows of 100 @ 10.0 and 300 @ 10.4 give a
                    // product of 4120, and 4120 / 400 = 10.3. Rows with a null or NaN price add 0
                    // to the product but still count in MergeFilledQty.
                    double totalProduct = lists.Sum(statis =>
                         statis.AvgFilledPrice != null && !statis.AvgFilledPrice.IsNaN ? statis.AvgFilledPrice.Value * statis.FilledQty : 0);
                    // A zero product or a zero total quantity gives NaN, which is shown as a
                    // UIPrice holding NaN and not as 0.
                    double weightPrice = totalProduct != 0 && Universal.MergeFilledQty != 0 ? totalProduct / Universal.MergeFilledQty : double.NaN;
                    Universal.MergeAvgFilledPrice = double.IsNaN(weightPrice) ? new Common.UIPrice(double.NaN) : new Common.UIPrice(weightPrice, weightPrice, format);
                }
                UpdateCompleteInfo();
            }));
        }

        void Instance_MergeExecStatisPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnExecStatisChanged(sender as WCATSWPF.ViewModel.Strategy.StrategyExecStatisDataViewModel, e);
        }

        void Instance_ExecStatisPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When merged statistics exist, the instance's own statistics must not overwrite the
            // merged values.
            if (Instance.MergeExecStatisData != null)
            {
                return;
            }

            OnExecStatisChanged(sender as WCATSWPF.ViewModel.Strategy.StrategyExecStatisDataViewModel, e);
        }

        /// <summary>
        /// Copies only the one field named in the event from execStatis into the matching Merge*
        /// property.
        /// </summary>
        void OnExecStatisChanged(WCATSWPF.ViewModel.Strategy.StrategyExecStatisDataViewModel execStatis, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FilledQty")
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Universal.MergeFilledQty = execStatis.FilledQty;
                    UpdateCompleteInfo();
                }));
            }
            else if (e.PropertyName == "FillAmount")
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Universal.MergeFillAmount = execStatis.FillAmount;
                    UpdateCompleteInfo();
                }));
            }
            else if (e.PropertyName == "AvgFilledPrice")
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Only the price changes here, and progress depends on quantity or amount
                    // alone, so UpdateCompleteInfo is not called.
                    Universal.MergeAvgFilledPrice = execStatis.AvgFilledPrice;
                }));
            }
        }

        /// <summary>
        /// Progress is a fraction, where 1 means the target has been reached. It returns early
        /// until MergeArcProgressViewModel exists.
        /// </summary>
        public void UpdateCompleteInfo()
        {
            if (Universal.MergeArcProgressViewModel == null)
                return;
            double value = 0d;
            IUniversalInstanceEx universalEx = Universal as IUniversalInstanceEx;
            // A positive amount target takes precedence. With TargetAmt 50000 and MergeFillAmount
            // 12500 the value is 0.25.
            if (universalEx != null && universalEx.TargetAmt > 0)
            {
                value = Universal.MergeFillAmount / universalEx.TargetAmt;
            }
            else if (Universal.TargetQty != 0)
            {
                // Falls back to quantity, so a TargetQty of 1000 with 250 filled gives 0.25. When
                // both targets are unset the percent stays 0.
                value = Universal.MergeFilledQty / (double)Universal.TargetQty;
            }
            Universal.MergeArcProgressViewModel.Percent = value;
            // The wrap status reads the remain-trade check, which uses the Percent just set, so
            // these steps must come after the assignment above.
            Universal.MergeWrapStatus = CheckMergeWrapStatus();
            Universal.IsMergeRemainTradeEnable = CheckMergeTradeRemainEnable();
        }

        /// <summary>
        /// Ready returns 4 when a Message is present and 0 otherwise. Initializing returns 1.
        /// Stopped returns 1 while a child is running, 2 when remaining trade is not enabled, and 3
        /// otherwise. Every other status returns 0.
        /// </summary>
        int CheckMergeWrapStatus()
        {
            if (Instance.Status == StrategyStatus.Ready)
            {
                if (!string.IsNullOrEmpty(Instance.Message))
                {
                    return 4;
                }
                return 0;
            }
            if (Instance.Status == StrategyStatus.Initializing)
            {
                return 1;
            }
            else if (Instance.Status == StrategyStatus.Stopped)
            {
                // The running-child check comes first, so a stopped parent with an active child
                // reports the same code as Initializing.
                if (Instance.RunningChildInstance != null)
                {
                    return 1;
                }
                if (!CheckMergeTradeRemainEnable())
                {
                    return 2;
                }
                return 3;
            }
            return 0;
        }

        bool CheckMergeTradeRemainEnable()
        {
            // Remaining trade is offered only after a stop that left the target unfilled (Percent
            // below 1).
            return Instance.Status == StrategyStatus.Stopped && Universal.MergeArcProgressViewModel.Percent < 1d;
        }
    }
}
