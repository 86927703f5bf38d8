/*
 * Keeps one list of pending condition-trade instructions, shown as a buy view and a sell view
 * split by trade side, and passes one side's instructions to subscribers when that side's
 * condition trigger fires. Callers add and remove instructions through the public methods, or
 * through commands that first ask the user to confirm. Every list change runs under one shared
 * lock and recomputes HasItems. One trigger per side is attached with SetBuyTradeCondition or
 * SetSellTradeCondition, and StartStopMonitorCommand starts or stops both. Trigger callbacks are
 * posted to the WPF dispatcher, publish a snapshot of one side's items, and then remove that
 * side's items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

namespace WCATSWPF.ViewModel.Strategy.StrategyConditionTrade
{
    public class ConditionTradeEngine : BindableBase
    {
        /// <summary>
        /// Both views wrap the same ConditionTradeItems collection, so adding or removing an item
        /// updates whichever view its trade side selects.
        /// </summary>
        public ICollectionView BuyConditionTradeView { get; private set; }
        public ICollectionView SellConditionTradeView { get; private set; }
        private bool _IsMonitoring;
        private bool _HasItems;

        /// <summary>
        /// The current trigger for each side; replace it only through SetBuyTradeCondition or
        /// SetSellTradeCondition, which also move the event subscription.
        /// </summary>
        private IConditionTrigger BuyConditionTrigger { get; set; }//买入条件触发源
        private IConditionTrigger SellConditionTrigger { get; set; }//卖出条件触发源

        //买入条件触发交易事件
        public event Action<IList<UniversalInstruction>, string> BuyTradeTriggerEvent;
        //买入条件触发停止事件
        public event Action<string> BuyStopTriggerEvent;
        //卖出条件触发交易事件
        public event Action<IList<UniversalInstruction>, string> SellTradeTriggerEvent;
        //卖出条件触发停止事件
        public event Action<string> SellStopTriggerEvent;

        /// <summary>
        /// Reflects the last start/stop toggle; SetBuyTradeCondition and SetSellTradeCondition read
        /// it to decide whether a newly attached trigger starts at once.
        /// </summary>
        public bool IsMonitoring
        {
            get => _IsMonitoring;
            set
            {
                if (_IsMonitoring != value)
                {
                    _IsMonitoring = value;
                    OnPropertyChanged(nameof(IsMonitoring));
                }
            }
        }

        public bool HasItems
        {
            get => _HasItems;
            set
            {
                if (_HasItems != value)
                {
                    _HasItems = value;
                    OnPropertyChanged(nameof(HasItems));
                    // Makes WPF re-query CanExecute on bound commands, so controls that depend on
                    // whether items exist refresh immediately.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        ICommand _StartStopMonitorCommand;
        public ICommand StartStopMonitorCommand
        {
            get
            {
                if (_StartStopMonitorCommand == null)
                {
                    // The toggle acts on the current flag and then flips it; a side with no
                    // trigger is skipped by ?., but the flag still flips, so a trigger set later
                    // starts if monitoring is then on.
                    _StartStopMonitorCommand = new RelayCommand((param) =>
                    {
                        if (IsMonitoring)
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $"stop condition trigger monitor");
                            BuyConditionTrigger?.Stop();
                            SellConditionTrigger?.Stop();
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $"start condition trigger monitor");
                            BuyConditionTrigger?.Start();
                            SellConditionTrigger?.Start();
                        }
                        IsMonitoring = !IsMonitoring;
                    }, (param) => true);
                }
                return _StartStopMonitorCommand;
            }
        }

        ICommand _RemoveConditionTradeCommand;
        public ICommand RemoveConditionTradeCommand
        {
            get
            {
                if (_RemoveConditionTradeCommand == null)
                {
                    _RemoveConditionTradeCommand = new RelayCommand(param =>
                    {
                        // Only an UniversalInstruction parameter is handled; any other parameter,
                        // including null, does nothing, and the item is removed only after the
                        // user picks OK.
                        if (param is UniversalInstruction item)
                        {
                            var symbolName = WHelper.GetCommodityName(item.SymbolFull);
                            var result = MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_AreYouSureYouWantToDelete")}   {symbolName}（{item.SymbolFull}）？", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OKCancel, true);
                            if (result == MessageBoxResult.OK)
                            {
                                RemoveConditionTrade(item);
                            }
                        }
                    });
                }
                return _RemoveConditionTradeCommand;
            }
        }

        ICommand _RemoveAllConditionTradeCommand;
        public ICommand RemoveAllConditionTradeCommand
        {
            get
            {
                if (_RemoveAllConditionTradeCommand == null)
                {
                    _RemoveAllConditionTradeCommand = new RelayCommand((param) =>
                    {
                        // Clears both sides, but only when the user confirms with OK; Cancel
                        // leaves the list unchanged.
                        var result = MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearAllTheTargets"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OKCancel, true);
                        if (result == MessageBoxResult.OK)
                        {
                            RemoveAllConditionTrade();
                        }
                    });
                }
                return _RemoveAllConditionTradeCommand;
            }
        }

        ICommand _RemoveAllBuyConditionTradeCommand;
        public ICommand RemoveAllBuyConditionTradeCommand
        {
            get
            {
                if (_RemoveAllBuyConditionTradeCommand == null)
                {
                    _RemoveAllBuyConditionTradeCommand = new RelayCommand((param) =>
                    {
                        var result = MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearAllBidTargets"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OKCancel, true);
                        if (result == MessageBoxResult.OK)
                        {
                            RemoveAllBuyConditionTrade();
                        }
                    });
                }
                return _RemoveAllBuyConditionTradeCommand;
            }
        }

        ICommand _RemoveAllSellConditionTradeCommand;
        public ICommand RemoveAllSellConditionTradeCommand
        {
            get
            {
                if (_RemoveAllSellConditionTradeCommand == null)
                {
                    _RemoveAllSellConditionTradeCommand = new RelayCommand((param) =>
                    {
                        var result = MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToClearAllSoldTargets"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OKCancel, true);
                        if (result == MessageBoxResult.OK)
                        {
                            RemoveAllSellConditionTrade();
                        }
                    });
                }
                return _RemoveAllSellConditionTradeCommand;
            }
        }

        /// <summary>
        /// The one lock object shared by every add and remove method and by both trigger handlers.
        /// </summary>
        private object _Mutext = new object();
        /// <summary>
        /// Declared as IEnumerable but created here as an ObservableCollection, which the methods
        /// below cast back to in order to change it.
        /// </summary>
        public IEnumerable<UniversalInstruction> ConditionTradeItems { get; private set; } = new ObservableCollection<UniversalInstruction>();

        public ConditionTradeEngine()
        {
            BuyConditionTradeView = new ListCollectionViewEx(ConditionTradeItems as ObservableCollection<UniversalInstruction>);
            // The buy view keeps items that WHelper.IsBuyTradeSide accepts and the sell view keeps
            // every other item, so each item appears in exactly one view.
            BuyConditionTradeView.Filter = (item) => { return item is UniversalInstruction comm && WHelper.IsBuyTradeSide(comm.TradeSide); };

            SellConditionTradeView = new ListCollectionViewEx(ConditionTradeItems as ObservableCollection<UniversalInstruction>);
            SellConditionTradeView.Filter = (item) => { return item is UniversalInstruction comm && !WHelper.IsBuyTradeSide(comm.TradeSide); };
        }

        public void SetBuyTradeCondition(IConditionTrigger conditionTrigger)
        {
            // Detach and stop the old trigger first, so after replacement it can no longer call
            // this engine's buy handler.
            if (BuyConditionTrigger != null)
            {
                BuyConditionTrigger.TriggerEvent -= BuyConditionTrigger_TriggerEvent;
                BuyConditionTrigger.Stop();
            }

            BuyConditionTrigger = conditionTrigger;

            if (BuyConditionTrigger != null)
            {
                BuyConditionTrigger.TriggerEvent += BuyConditionTrigger_TriggerEvent;
                // A new trigger starts immediately only while monitoring is on; otherwise it waits
                // for StartStopMonitorCommand.
                if (IsMonitoring)
                {
                    BuyConditionTrigger?.Start();
                }
                WHelper.AppendEventLog(LogLevel.Info, "set buy condition,{0}", new object[] { BuyConditionTrigger.ToString() });
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Info, $"set buy condition to null");
            }
        }

        public void SetSellTradeCondition(IConditionTrigger conditionTrigger)
        {
            // Mirrors the buy side: detach and stop the old sell trigger before the new one is
            // stored.
            if (SellConditionTrigger != null)
            {
                SellConditionTrigger.TriggerEvent -= SellConditionTrigger_TriggerEvent;
                SellConditionTrigger.Stop();
            }

            SellConditionTrigger = conditionTrigger;

            if (SellConditionTrigger != null)
            {
                SellConditionTrigger.TriggerEvent += SellConditionTrigger_TriggerEvent;
                if (IsMonitoring)
                {
                    SellConditionTrigger?.Start();
                }
                WHelper.AppendEventLog(LogLevel.Info, "set sell condition,{0}", new object[] { SellConditionTrigger.ToString() });
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Info, $"set sell condition to null");
            }
        }

        private void BuyConditionTrigger_TriggerEvent(int type, string msg)
        {
            // BeginInvoke moves the work onto the application dispatcher, so the collection behind
            // the views and the subscriber events are touched on the UI thread, and the trigger's
            // thread does not wait for it.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                lock (_Mutext)
                {
                    // For the buy trigger, type 0 means trade and type 1 means stop; any other
                    // value is ignored.
                    if (type == 0)
                    {
                        // ToList takes a snapshot before RemoveAllBuyConditionTrade removes the
                        // buy items, so subscribers keep the list they were given; the nested lock
                        // on _Mutext succeeds because a C# lock can be taken again by the thread
                        // that holds it.
                        BuyTradeTriggerEvent?.Invoke(ConditionTradeItems.Where(x => WHelper.IsBuyTradeSide(x.TradeSide)).ToList(), msg);
                        RemoveAllBuyConditionTrade();
                    }
                    else if (type == 1)
                    {
                        BuyStopTriggerEvent?.Invoke(msg);
                    }
                }
            });
        }

        private void SellConditionTrigger_TriggerEvent(int type, string msg)
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                lock (_Mutext)
                {
                    // For the sell trigger, type 0 raises the stop event, and type 1 publishes the
                    // sell items and then removes them; any other value is ignored.
                    if (type == 0)
                    {
                        SellStopTriggerEvent?.Invoke(msg);
                    }
                    else if (type == 1)
                    {
                        SellTradeTriggerEvent?.Invoke(ConditionTradeItems.Where(x => !WHelper.IsBuyTradeSide(x.TradeSide)).ToList(), msg);
                        RemoveAllSellConditionTrade();
                    }
                }
            });
        }

        public void AppendConditionTrade(UniversalInstruction item)
        {
            // A null instruction is ignored and HasItems is left unchanged.
            if (item == null)
            {
                return;
            }

            lock (_Mutext)
            {
                // Contains uses the instruction's equality, so adding an equal item a second time
                // changes nothing, but HasItems is still recomputed.
                if (!ConditionTradeItems.Contains(item))
                {
                    (ConditionTradeItems as ObservableCollection<UniversalInstruction>).Add(item);
                }
                HasItems = (ConditionTradeItems as ObservableCollection<UniversalInstruction>).Count > 0;
            }
        }

        public void RemoveConditionTrade(UniversalInstruction item)
        {
            if (item == null)
            {
                return;
            }

            lock (_Mutext)
            {
                // Removing an item that is not in the list changes nothing.
                if (ConditionTradeItems.Contains(item))
                {
                    (ConditionTradeItems as ObservableCollection<UniversalInstruction>).Remove(item);
                }

                HasItems = (ConditionTradeItems as ObservableCollection<UniversalInstruction>).Count > 0;
            }
        }

        public void RemoveAllConditionTrade()
        {
            lock (_Mutext)
            {
                (ConditionTradeItems as ObservableCollection<UniversalInstruction>).Clear();
                HasItems = false;
            }
        }

        public void RemoveAllBuyConditionTrade()
        {
            lock (_Mutext)
            {
                (ConditionTradeItems as ObservableCollection<UniversalInstruction>).RemoveAll(x => WHelper.IsBuyTradeSide(x.TradeSide));
                // Recomputed from the items that remain, e.g. two buys and one sell: removing the
                // buys leaves a count of 1, so HasItems stays true.
                HasItems = (ConditionTradeItems as ObservableCollection<UniversalInstruction>).Count > 0;
            }
        }

        public void RemoveAllSellConditionTrade()
        {
            lock (_Mutext)
            {
                (ConditionTradeItems as ObservableCollection<UniversalInstruction>).RemoveAll(x => !WHelper.IsBuyTradeSide(x.TradeSide));
                HasItems = (ConditionTradeItems as ObservableCollection<UniversalInstruction>).Count > 0;
            }
        }
    }
}
