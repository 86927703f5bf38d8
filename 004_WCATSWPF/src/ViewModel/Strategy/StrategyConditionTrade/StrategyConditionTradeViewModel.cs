/*
 * Backs the condition trade strategy view. It owns a ConditionTradeEngine, builds the buy and sell
 * StockPriceConditionTrigger objects from stored default parameters, and keeps BuyMD and SellMD
 * subscribed to each trigger's symbol for display. Commands open a CSV import window, whose
 * instructions are appended to the engine, and dialogs that edit the buy or sell defaults and
 * rebuild that side's trigger on confirm. Engine events come back here: trade events execute
 * instructions of the matching side, and stop events stop executing instances of that side in this
 * view's source channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace WCATSWPF.ViewModel.Strategy.StrategyConditionTrade
{
    public class StrategyConditionTradeViewModel : UniversalStrategyAPI.UniversalStrategyViewModel
    {
        //引擎
        public ConditionTradeEngine TradeEngine { get; private set; } = new ConditionTradeEngine();

        #region 导入操作
        private ICommand _ImportTradeItemsCommand;
        public ICommand ImportTradeItemsCommand
        {
            get
            {
                // Created on first read and cached, so every binding gets the same command
                // instance.
                if (_ImportTradeItemsCommand == null)
                {
                    _ImportTradeItemsCommand = new Common.RelayCommand(o =>
                    {
                        DoImportTradeItemsFile();
                    });
                }
                return _ImportTradeItemsCommand;
            }
        }

        #region CSVFile
        private void DoImportTradeItemsFile()
        {
            // The path starts empty, so the file dialog always opens; cancelling it leaves the
            // path empty and nothing more happens.
            var fileFullName = string.Empty;

            if (string.IsNullOrEmpty(fileFullName))
            {
                System.Windows.Forms.OpenFileDialog openDlg = new System.Windows.Forms.OpenFileDialog();
                openDlg.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                openDlg.FilterIndex = 1;
                openDlg.Multiselect = false;
                if (openDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    fileFullName = openDlg.FileName;
                }
            }

            //打开CSV导入列表的窗口
            if (!string.IsNullOrEmpty(fileFullName))
            {
                // The import window gets this view's source channel; the instructions it reports
                // are appended through CSVImport_AddEvent.
                var vm = new ConditionTradeCSVImportViewModel(SourceChannel, new UniversalStrategyAPI.UniversalInstructionReader());
                vm.FileName = fileFullName;

                var win = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_ImportFile"),
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ShowInTaskbar = false,
                    Owner = Application.Current.MainWindow,
                    Width = 660,
                    Height = 600,
                    Content = vm,
                    ResizeMode = ResizeMode.NoResize,
                };
                vm.RequestClose += (o, e) =>
                {
                    win.Close();
                };
                vm.AddEvent += CSVImport_AddEvent;
                // Modal: this call returns only after the import window closes.
                win.ShowDialog();
            }
        }

        #endregion
        #endregion

        #region 买入卖出条件的默认配置
        ICommand _SetBuyParamCommand;
        public ICommand SetBuyParamCommand
        {
            get
            {
                if (_SetBuyParamCommand == null)
                {
                    _SetBuyParamCommand = new Common.RelayCommand(param =>
                    {
                        ShowDefaultParamWindow(true);
                    });
                }
                return _SetBuyParamCommand;
            }
        }

        ICommand _SetSellParamCommand;
        public ICommand SetSellParamCommand
        {
            get
            {
                if (_SetSellParamCommand == null)
                {
                    _SetSellParamCommand = new Common.RelayCommand(param =>
                    {
                        ShowDefaultParamWindow(false);
                    });
                }
                return _SetSellParamCommand;
            }
        }

        /// <summary>
        /// One settings dialog serves both sides; the flag picks the PriceConditionSettingViewModel
        /// mode and which confirm handler runs.
        /// </summary>
        private void ShowDefaultParamWindow(bool isForBuy)
        {
            var vm = new PriceConditionSettingViewModel(isForBuy);
            var win = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_SetTriggerConditions"),
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false,
                Owner = Application.Current.MainWindow,
                Width = 500,
                Height = 400,
                Content = vm,
                ResizeMode = ResizeMode.NoResize,
            };
            vm.RequestClosing += (o, e) =>
            {
                win.Close();
            };
            if (isForBuy)
            {
                // On confirm, the trigger for that side is rebuilt from the stored defaults by
                // ConfigTriggerCondition.
                vm.ConfirmEvent += BuyConditionSetting_ConfirmEvent;
            }
            else
            {
                vm.ConfirmEvent += SellConditionSetting_ConfirmEvent;
            }
            win.ShowDialog();
        }

        private void BuyConditionSetting_ConfirmEvent(object sender, EventArgs e)
        {
            ConfigTriggerCondition(true);
        }

        private void SellConditionSetting_ConfirmEvent(object sender, EventArgs e)
        {
            ConfigTriggerCondition(false);
        }



        private void CSVImport_AddEvent(IList<UniversalStrategyAPI.UniversalInstruction> insts)
        {
            // A null or empty list changes nothing; otherwise each instruction is appended to the
            // engine in list order.
            if (insts == null || insts.Count == 0)
                return;
            foreach (var item in insts)
            {
                TradeEngine.AppendConditionTrade(item);
            }
        }
        #endregion

        #region MD
        CommonMDViewModel _BuyMD;
        /// <summary>
        /// 用于在前端购买条件区域显示市场信息
        /// </summary>
        public CommonMDViewModel BuyMD
        {
            get
            {
                return _BuyMD;
            }
            set
            {
                // PropertyChanged is raised only when the reference changes, so assigning the same
                // view model again notifies nothing.
                if (_BuyMD != value)
                {
                    _BuyMD = value;
                    this.OnPropertyChanged("BuyMD");
                }
            }
        }


        CommonMDViewModel _SellMD;
        /// <summary>
        /// 用于在前端出售条件显示市场信息
        /// </summary>
        public CommonMDViewModel SellMD
        {
            get
            {
                return _SellMD;
            }
            set
            {
                // Same change check as BuyMD.
                if (_SellMD != value)
                {
                    _SellMD = value;
                    this.OnPropertyChanged("SellMD");
                }
            }
        }
        #endregion

        public StrategyConditionTradeViewModel(string sourceChannel)
            : base(sourceChannel, false, false)
        {
            this.Layout_IsBottomSideVisible = true;

            // The two trade events execute instructions and the two stop events stop running
            // instances; the handlers are further below.
            this.TradeEngine.BuyTradeTriggerEvent += TradeEngine_BuyTradeTriggerEvent;
            this.TradeEngine.BuyStopTriggerEvent += TradeEngine_BuyStopTriggerEvent;
            this.TradeEngine.SellTradeTriggerEvent += TradeEngine_SellTradeTriggerEvent;
            this.TradeEngine.SellStopTriggerEvent += TradeEngine_SellStopTriggerEvent;

            // Builds both triggers from stored defaults and subscribes BuyMD and SellMD, so the
            // view shows data before any settings dialog is used.
            ConfigTriggerCondition(true);
            ConfigTriggerCondition(false);
        }

        #region OnFirstLoad
        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);

            // With neither account nor portfolio grouping, RefreshGroup groups the list by trade
            // side.
            if (!this.IsAccountGroup && !this.IsPortfolioGroup)
            {
                RefreshGroup();
            }
        }
        #endregion

        #region Group

        /// <summary>
        /// Picks one grouping key: account first, then source group, else trade side shown through
        /// TradeSideUIKeyConverter.
        /// </summary>
        protected override void RefreshGroup()
        {
            if (IsAccountGroup)
            {
                this.SetGroupDescrition("Account");
            }
            else if (IsPortfolioGroup)
            {
                this.SetGroupDescrition("SourceGroup");
            }
            else
            {
                this.SetGroupDescrition("TradeSide", new Common.Converter.TradeSideUIKeyConverter());
            }
        }

        private void DoGroup()
        {
            if (this.InstanceView != null)
            {
                // Holds the collection's sync lock, and DeferRefresh batches the changes so the
                // view regroups once when the using block ends.
                lock (this.InstanceView.SyncObject)
                {
                    using (this.InstanceView.DeferRefresh())
                    {
                        // Live grouping on TradeSide moves an item to its new group when its
                        // TradeSide changes, without a manual refresh.
                        this.InstanceView.IsLiveGrouping = true;
                        this.InstanceView.GroupDescriptions.Clear();
                        this.InstanceView.LiveGroupingProperties.Clear();
                        this.InstanceView.LiveGroupingProperties.Add("TradeSide");

                        var proDesc = new PropertyGroupDescription("TradeSide", new Common.Converter.TradeSideUIKeyConverter());
                        this.InstanceView.GroupDescriptions.Add(proDesc);
                    }
                }
            }
        }
        #endregion

        #region 买入卖出引擎
        private void ConfigTriggerCondition(bool isForBuy)
        {
            // Load fills the param from stored defaults for the given side; each call builds a new
            // trigger rather than editing the old one.
            var param = new PriceConditionDefaultParam(isForBuy);
            param.Load();
            var newTrigger = new StockPriceConditionTrigger(param.SymbolFull);
            newTrigger.UpLimitPrice = param.UpLimitPrice;
            newTrigger.UpLimitPricePercent = param.UpLimitPricePercent;
            newTrigger.DownLimitPrice = param.DownLimitPrice;
            newTrigger.DownLimitPricePercent = param.DownLimitPricePercent;

            if (isForBuy)
            {
                this.TradeEngine.SetBuyTradeCondition(newTrigger);
            }
            else
            {
                this.TradeEngine.SetSellTradeCondition(newTrigger);
            }

            //订阅新行情
            if (isForBuy)
            {
                if (!string.IsNullOrEmpty(newTrigger.SymbolFull))
                {
                    // Subscribes only when the symbol changes: the old subscription is released
                    // before the new one is taken, and the same symbol keeps the current one.
                    // Example: a buy symbol changing from A to B unsubscribes A and subscribes B;
                    // A to A does nothing.
                    if (this.BuyMD == null || this.BuyMD.SymbolFull != newTrigger.SymbolFull)
                    {
                        if (this.BuyMD != null)
                            CATSAdapter.CATSCommonMDAdapter.UnSubCommonMD(this.BuyMD);

                        this.BuyMD = CATSAdapter.CATSCommonMDAdapter.SubCommonMD(newTrigger.SymbolFull);
                    }
                }
                else
                {
                    // An empty symbol releases any buy-side data and clears BuyMD.
                    if (this.BuyMD != null)
                        CATSAdapter.CATSCommonMDAdapter.UnSubCommonMD(this.BuyMD);
                    this.BuyMD = null;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(newTrigger.SymbolFull))
                {
                    // Same rule as the buy side, applied to SellMD.
                    if (this.SellMD == null || this.SellMD.SymbolFull != newTrigger.SymbolFull)
                    {
                        if (this.SellMD != null)
                            CATSAdapter.CATSCommonMDAdapter.UnSubCommonMD(this.SellMD);

                        this.SellMD = CATSAdapter.CATSCommonMDAdapter.SubCommonMD(newTrigger.SymbolFull);
                    }
                }
                else
                {
                    if (this.SellMD != null)
                        CATSAdapter.CATSCommonMDAdapter.UnSubCommonMD(this.SellMD);
                    this.SellMD = null;
                }
            }
        }

        private void TradeEngine_BuyTradeTriggerEvent(IList<UniversalStrategyAPI.UniversalInstruction> instructions, string msg)
        {
            if (instructions == null) return;
            // Each instruction goes through Clone and only buy-side ones are kept; sell-side ones
            // in the list are dropped here.
            var newInstructions = instructions.Select(x => x.Clone()).Where(x => Helper.WHelper.IsBuyTradeSide(x.TradeSide)).ToList();
            // Logging and the local alert happen only when something will run.
            if (newInstructions.Count > 0)
            {
                Helper.WHelper.AppendEventLog(Const.LogLevel.Info, "TradeEngine_BuyTradeTriggerEvent");
                Helper.WHelper.AppendEventLog(Const.LogLevel.Info, msg);

                WCATSWPF.ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert(msg);
            }
            // Called even when the filtered list is empty.
            UniversalStrategyAPI.UniversalAPI.SequenceExecuteInstructions(newInstructions);
        }

        private void TradeEngine_BuyStopTriggerEvent(string msg)
        {

            // The lock keeps the instance list from changing while it is scanned; ToList takes a
            // snapshot of this channel's instances before any is stopped.
            lock (this.InstanceView.SyncObject)
            {
                var hasExecuting = false;
                var executingInstances = this.InstanceView.SourceCollection.Cast<StrategyInstanceViewModel>().Where(x => x.SourceChannel == this.SourceChannel).ToList();
                executingInstances.ForEach(x =>
                {
                    // Only instances in Executing status on the buy side are stopped; other
                    // instances, including those of other source channels, are left alone.
                    if (x.Status == StrategyStatus.Executing && Helper.WHelper.IsBuyTradeSide(x.TradeSide))
                    {
                        hasExecuting = true;
                        x.DoOperation(StrategyOperationType.Stop, null);
                    }
                });

                // Logs and alerts only if at least one instance was stopped.
                if (hasExecuting)
                {
                    Helper.WHelper.AppendEventLog(Const.LogLevel.Info, "TradeEngine_BuyStopTriggerEvent");
                    Helper.WHelper.AppendEventLog(Const.LogLevel.Info, msg);

                    WCATSWPF.ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert(msg);
                }

            }
        }

        private void TradeEngine_SellTradeTriggerEvent(IList<UniversalStrategyAPI.UniversalInstruction> instructions, string msg)
        {
            if (instructions == null) return;
            // The sell side is everything IsBuyTradeSide rejects, so any non-buy side counts as
            // sell here.
            var newInstructions = instructions.Select(x => x.Clone()).Where(x => !Helper.WHelper.IsBuyTradeSide(x.TradeSide)).ToList();
            if (newInstructions.Count > 0)
            {
                Helper.WHelper.AppendEventLog(Const.LogLevel.Info, "TradeEngine_SellTradeTriggerEvent");
                Helper.WHelper.AppendEventLog(Const.LogLevel.Info, msg);

                WCATSWPF.ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert(msg);

            }

            UniversalStrategyAPI.UniversalAPI.SequenceExecuteInstructions(newInstructions);
        }

        private void TradeEngine_SellStopTriggerEvent(string msg)
        {
            lock (this.InstanceView.SyncObject)
            {
                var hasExecuting = false;
                var executingInstances = this.InstanceView.SourceCollection.Cast<StrategyInstanceViewModel>().Where(x => x.SourceChannel == this.SourceChannel).ToList();
                executingInstances.ForEach(x =>
                {
                    // Mirror of the buy stop handler with the side test inverted.
                    if (x.Status == StrategyStatus.Executing && !Helper.WHelper.IsBuyTradeSide(x.TradeSide))
                    {
                        hasExecuting = true;
                        x.DoOperation(StrategyOperationType.Stop, null);
                    }
                });

                if (hasExecuting)
                {
                    Helper.WHelper.AppendEventLog(Const.LogLevel.Info, "TradeEngine_SellStopTriggerEvent");
                    Helper.WHelper.AppendEventLog(Const.LogLevel.Info, msg);

                    WCATSWPF.ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert(msg);

                }
            }
        }

        public override void RemovedFromeFrame()
        {
            base.RemovedFromeFrame();
            //监测未停止时，关闭时弹出提示
            if (this.TradeEngine != null && this.TradeEngine.IsMonitoring)
            {
                // The command runs only while IsMonitoring is true, where it stops monitoring; the
                // message box then tells the user.
                TradeEngine.StartStopMonitorCommand.Execute(null);
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_StoppedMonitoring"), ResourcesHelper.GetResource("Res_Remind"), true);
            }
        }
        #endregion
    }
}
