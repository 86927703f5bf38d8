/*
 * Runs batch remove, start, stop, restart and same-parameter restart operations on groups of
 * strategy instance view models from static WPF commands. Each command receives a two-element
 * object array and passes it to ParseCommandParam. That method copies the instances under a lock
 * and filters them by the status the operation needs. Remove, start and stop then ask for
 * confirmation before calling the matching static method. Both restart commands instead open a
 * batch restart window. Starting several instances runs on a background task that starts them in
 * order, waiting a bounded time for each start callback.
 */
using CATSUpdateDll;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using System.Windows.Input;
using System.Collections;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Linq.Expressions;
using System.Timers;
using Newtonsoft.Json;
using System.Threading;
using System.Threading.Tasks;

namespace WCATSWPF.ViewModel.Strategy
{
    public class StrategyInstanceOperateUtils
    {
        /// <summary>
        /// Created on the first get and cached, so every binding to RemoveCommand shares one
        /// command object.
        /// </summary>
        private static ICommand _RemoveCommand;
        public static ICommand RemoveCommand
        {
            get
            {
                if (_RemoveCommand == null)
                {
                    _RemoveCommand = new RelayCommand((o) =>
                    {
                        // Operate type 1 keeps only Ready instances, so a group removal never
                        // touches started instances.
                        IEnumerable<StrategyInstanceViewModel> removeList = ParseCommandParam(o, 1);
                        if (removeList != null&&removeList.Count()>0)
                        {
                            // The prompt is the leading resource text, then the count, then the
                            // trailing text; with 3 matching instances it reads as the start text,
                            // "3", then the end text.
                            if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToDeleteThisGroup", WordsType.SentenceStart, null) + removeList.Count() + ResourcesHelper.GetResource("Res_PolicyInstances", WordsType.SentenceEnd, null), ResourcesHelper.GetResource("Res_Remind", null), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                            {
                                RemoveInstances(removeList);
                            }
                        }
                        else
                        {
                            // Reached when the parameter could not be read or no instance in the
                            // group is Ready.
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_OnlyTheInstancesThatHaveNotBeenStartedCanBeDeletedThereAreNo", null), ResourcesHelper.GetResource("Res_Remind", null), true);
                        }

                    });
                }
                return _RemoveCommand;
            }
        }

        private static ICommand _StartCommand;
        public static ICommand StartCommand
        {
            get
            {
                if (_StartCommand == null)
                {
                    _StartCommand = new RelayCommand((o) =>
                    {
                        // Operate type 2 also keeps only Ready instances.
                        IEnumerable<StrategyInstanceViewModel> startList = ParseCommandParam(o, 2);
                        if (startList != null && startList.Count() > 0)
                        {
                            if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToStartTheGroup", WordsType.SentenceStart, null) + startList.Count() + ResourcesHelper.GetResource("Res_PolicyInstances", WordsType.SentenceEnd, null), ResourcesHelper.GetResource("Res_Remind", null), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                            {
                                StartInstances(startList);
                            }
                        }
                        else
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_OnlyThoseInstancesThatHaveNotBeenStartedNeedToBeStartedThereAre", null), ResourcesHelper.GetResource("Res_Remind", null), true);
                        }
                    });
                }
                return _StartCommand;
            }
        }

        private static ICommand _StopCommand;
        public static ICommand StopCommand
        {
            get
            {
                if (_StopCommand == null)
                {
                    _StopCommand = new RelayCommand((o) =>
                    {
                        // Operate type 3 keeps running instances, plus stopped ones that still
                        // have a running child instance; StopInstances stops the child in that
                        // case.
                        IEnumerable<StrategyInstanceViewModel> stopList = ParseCommandParam(o, 3);
                        if (stopList != null && stopList.Count() > 0)
                        {
                            if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToStopTheGroup", WordsType.SentenceStart, null) + stopList.Count() + ResourcesHelper.GetResource("Res_PolicyInstances", WordsType.SentenceEnd, null), ResourcesHelper.GetResource("Res_Remind", null), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                            {
                                StopInstances(stopList);
                            }
                        }
                        else
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_OnlyRunningInstancesCanBeStoppedThereAreNoRunningInstancesInThis", null), ResourcesHelper.GetResource("Res_Remind", null), true);
                        }

                    });
                }
                return _StopCommand;
            }
        }


        private static ICommand _RestartCommand;
        public static ICommand RestartCommand
        {
            get
            {
                if (_RestartCommand == null)
                {
                    _RestartCommand = new RelayCommand((o) =>
                    {
                        // Operate type 4 keeps stopped instances without a running child; no
                        // confirmation is asked here because the batch restart window handles the
                        // rest.
                        IEnumerable<StrategyInstanceViewModel> restartList = ParseCommandParam(o, 4);
                        if (restartList != null && restartList.Count() > 0)
                        {
                            RestartInstances(restartList, true);
                        }
                        else
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_StoppedInstancesCanOnlyBeStartedAgainThereAreNoStoppedInstances", null), ResourcesHelper.GetResource("Res_Remind", null), true);
                        }

                    });
                }
                return _RestartCommand;
            }
        }

        private static ICommand _UnifyRestartCommand;

        public static ICommand UnifyRestartCommand
        {
            get
            {
                if (_UnifyRestartCommand == null)
                {
                    _UnifyRestartCommand = new RelayCommand((o) =>
                    {
                        IEnumerable<StrategyInstanceViewModel> restartList = ParseCommandParam(o, 5);
                        if (restartList != null && restartList.Count() > 0)
                        {

                            // Uses operate type 5, which applies the same filter as type 4, and
                            // passes null as the strategy type with child relation recording left
                            // at its default of true.
                            UnifyRestartInstance(restartList, null);
                        }
                        else
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_StoppedInstancesCanOnlyBeStartedAgainThereAreNoStoppedInstances", null), ResourcesHelper.GetResource("Res_Remind", null), true);
                        }

                    });
                }
                return _UnifyRestartCommand;
            }
        }

        /// <summary>
        /// Returns null when the parameter is not a two-element array, when its first element is
        /// null or of an unhandled type, or when the copy fails. Any other operateType value
        /// returns the copied list unfiltered.
        /// </summary>
        private static IEnumerable<StrategyInstanceViewModel> ParseCommandParam(object param, int operateType)
        {
            IEnumerable<StrategyInstanceViewModel> instanceList = null;
            object[] objArray = param as object[];
            if (objArray != null&& objArray.Length==2 && objArray[0] != null)
            {
                if (objArray[0] is IEnumerable<object>)
                {
                    try
                    {
                        if (objArray[1] != null)
                        {
                            // The second array element serves as the lock object, so the snapshot
                            // is taken while other code that locks the same object cannot change
                            // the collection.
                            lock (objArray[1])
                            {
                                // Cast throws if any element is not a StrategyInstanceViewModel;
                                // the empty catch then leaves the result null, so the whole group
                                // is rejected.
                                instanceList = ((IEnumerable<object>)objArray[0]).Cast<StrategyInstanceViewModel>().ToList();
                            }
                        }
                        else
                        {
                            instanceList = ((IEnumerable<object>)objArray[0]).Cast<StrategyInstanceViewModel>().ToList();
                        }
                    }
                    catch (Exception)
                    {
                    }

                }
                else if (objArray[0] is SyncNeedListCollecitonView)
                {

                    // This branch has no try, so a failed cast here propagates to the command
                    // caller.
                    lock (((SyncNeedListCollecitonView)objArray[0]).SyncObject)
                    {
                        instanceList = ((ICollectionView)objArray[0]).Cast<StrategyInstanceViewModel>().ToList();
                    }
                }
                
                // Where is deferred over the snapshot, so status is checked again each time the
                // result is enumerated. The Count() in the command and the later enumeration can
                // therefore see different sets if statuses change in between.
                if(instanceList!=null)
                    switch (operateType)
                    {
                    case 1:
                            instanceList=instanceList.Where(x => x.Status == StrategyStatus.Ready);
                            break ;
                    case 2:
                            instanceList=instanceList.Where(x => x.Status == StrategyStatus.Ready);
                            break;
                    case 3:
                            instanceList=instanceList.Where(x => x.Status == StrategyStatus.Running|| (x.Status == StrategyStatus.Stopped && x.RunningChildInstance != null));
                            break;
                    case 4:
                    case 5:
                            instanceList=instanceList.Where(x => (x.Status == StrategyStatus.Stopped && x.RunningChildInstance == null));
                            break;
                        }
            }

            return instanceList;
        }

        public static void RemoveInstances(IEnumerable<StrategyInstanceViewModel> instanceList)
        {
            // Count() enumerates the deferred filter once just to detect an empty batch.
            if (instanceList == null || instanceList.Count() == 0)
            {
                return;
            }
            foreach (StrategyInstanceViewModel instance in instanceList)
            {
                // Removal is delegated to each instance's own RemoveCommand.
                instance.RemoveCommand.Execute(null);
            }
        }
        public static void StartInstances(IEnumerable<StrategyInstanceViewModel> instanceList)
        {
            if (instanceList == null || instanceList.Count() == 0)
            {
                return;
            }
                
            // With more than one instance the sequential start runs on a background task, so the
            // per-instance waits do not block the caller. A single instance starts synchronously
            // on the calling thread.
            if (instanceList.Count() > 1)
            {
                Task.Factory.StartNew(() =>
                {
                    // ToList fixes the filtered set when the task runs; each instance is given up
                    // to 20 ms to signal its start callback.
                    StartInstanceOneByOneWithTimeout(instanceList.ToList(),20);
                });
            }
            else
            {
                StartInstanceOneByOneWithTimeout(instanceList.ToList(),20);
            }
            
        }
        public static void StopInstances(IEnumerable<StrategyInstanceViewModel> instanceList)
        {
            if (instanceList == null || instanceList.Count() == 0)
            {
                return;
            }
            foreach (StrategyInstanceViewModel instance in instanceList)
            {
                // A stopped parent with a running child gets the stop sent to the child; every
                // other instance is stopped directly.
                if (instance.Status == StrategyStatus.Stopped && instance.RunningChildInstance != null)
                {
                    instance.RunningChildInstance.DoOperation(StrategyOperationType.Stop, null);
                }
                else
                {
                    instance.DoOperation(StrategyOperationType.Stop, null);
                }
                
            }
        }
        public static void RestartInstances(IEnumerable<StrategyInstanceViewModel> instanceList, bool recordChildRelationInfo = true)
        {
            if (instanceList == null || instanceList.Count() == 0)
            {
                return;
            }
            // The batch restart window receives the list and the child relation flag unchanged.
            StrategyBatchRestartViewModel.ShowBatchRestartWindow(instanceList,recordChildRelationInfo);
        }
        public static void ResumeInstances(IEnumerable<StrategyInstanceViewModel> instanceList)
        {
            if (instanceList == null || instanceList.Count() == 0)
            {
                return;
            }
            foreach (StrategyInstanceViewModel instance in instanceList)
            {
                // Instances that do not implement IPausableStrategyViewModel are skipped.
                if (instance is IPausableStrategyViewModel)
                {
                    IPausableStrategyViewModel pausablePolicyViewModel = instance as IPausableStrategyViewModel;
                    // The same PauseResumeCommand is used here to resume and in PauseInstances to
                    // pause, so it is executed only when IsPaused shows the state being left;
                    // already-running instances are untouched.
                    if (pausablePolicyViewModel.IsPaused)
                    {
                        pausablePolicyViewModel.PauseResumeCommand.Execute(null);
                    }
                }
            }
        }
        public static void PauseInstances(IEnumerable<StrategyInstanceViewModel> instanceList)
        {
            if (instanceList == null || instanceList.Count() == 0)
            {
                return;
            }
            foreach (StrategyInstanceViewModel instance in instanceList)
            {
                if (instance is IPausableStrategyViewModel)
                {
                    IPausableStrategyViewModel pausablePolicyViewModel = instance as IPausableStrategyViewModel;
                    // Executed only for instances that are not yet paused, so repeated calls do
                    // not flip a paused instance back.
                    if (!pausablePolicyViewModel.IsPaused)
                    {
                        pausablePolicyViewModel.PauseResumeCommand.Execute(null);
                    }
                }
            }
        }
        public static void UnifyRestartInstance(IEnumerable<StrategyInstanceViewModel> instanceList, StrategyType? onlyStrategyType=null,bool recordChildRelationInfo=true)
        {
            if (instanceList == null || instanceList.Count() == 0)
            {
                return;
            }
            StrategyBatchRestartWithSameParamViewModel.ShowBatchRestartWindow(instanceList, onlyStrategyType, recordChildRelationInfo);
        }
        /// <summary>
        /// Starts instances as a recursive chain: the next index is started only after the current
        /// instance's start callback fires. Non-Ready instances are skipped, and the chain ends
        /// when index passes the last element.
        /// </summary>
        protected static void StartInstanceOneByOne(IList<StrategyInstanceViewModel> instanceList, int index)
        {
            if (instanceList == null || instanceList.Count == 0
                || index < 0 || index >= instanceList.Count)
            {
                return;
            }
            if (instanceList[index].Status == StrategyStatus.Ready)
            {
                if (instanceList[index].StrategyType == StrategyType.LocalStrategy)
                {
                    // Local strategies are registered with both factories; other types only with
                    // StrategyViewModelFactory.
                    StrategyViewModelFactoryEx.GetInstance().AddStrategy(instanceList[index]);
                }
                
                StrategyViewModelFactory.GetInstance().AddStrategy(instanceList[index]);
                instanceList[index].DoStart(new Action<bool,string>((ret,msg)=> {
                    // The continuation is posted back to the application dispatcher, so each next
                    // start is issued from the UI thread. The success flag and message are
                    // ignored, so a failed start does not stop the chain.
                    Application.Current.Dispatcher.BeginInvoke(new Action(()=> {
                        StartInstanceOneByOne(instanceList, index + 1);
                    }));
                }));
            }
            else
            {
                StartInstanceOneByOne(instanceList, index + 1);
            }
        }

        /// <summary>
        /// Starts Ready instances in list order. After each start it waits for that instance's
        /// callback or the timeout, whichever comes first, then continues either way.
        /// </summary>
        protected static void StartInstanceOneByOneWithTimeout(IList<StrategyInstanceViewModel> instanceList, int millisecondsTimeout)
        {
            if (instanceList == null || instanceList.Count()== 0
            )
            {
                return;
            }
            // The start time is used only for the debug log entry at the end.
            DateTime startTime=DateTime.Now;
            for (int i = 0; i < instanceList.Count; i++)
            {
                if (instanceList[i].Status == StrategyStatus.Ready)
                {
                    if (instanceList[i].StrategyType == StrategyType.LocalStrategy)
                    {
                        StrategyViewModelFactoryEx.GetInstance().AddStrategy(instanceList[i]);
                    }
                    
                    StrategyViewModelFactory.GetInstance().AddStrategy(instanceList[i]);
                    // A new event per instance is set by that instance's start callback, so a late
                    // callback cannot release the wait for a later instance.
                    AutoResetEvent autoEvent=new AutoResetEvent(false);
                    instanceList[i].DoStart((ret, msg) =>
                    {
                        autoEvent.Set();
                    });
                    // No wait follows the last instance, so the method can return before the last
                    // callback arrives. With 3 Ready instances and 20 ms, it waits after the first
                    // and second only, at most about 40 ms in all.
                    if (i < instanceList.Count - 1)
                    {
                        autoEvent.WaitOne(millisecondsTimeout);
                    }
                }
            }
            // Logs the list count, which includes non-Ready instances that were skipped, and the
            // elapsed milliseconds.
            WHelper.AppendEventLog(LogLevel.DEBUG,$"{instanceList.Count} strategyinstance start total {(DateTime.Now-startTime).TotalMilliseconds} ms");
        }
    }
}
