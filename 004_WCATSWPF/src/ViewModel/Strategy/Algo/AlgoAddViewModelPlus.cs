/*
 * Adds an algorithmic strategy from the entry form, shows the submission result as a prompt that
 * clears itself, and keeps the layout in step with global settings. AddStrategy validates the
 * input and builds the instance. It asks for confirmation when that setting is on, registers the
 * instance with the strategy factory and starts it. The start callback builds a success or failure
 * message and posts it to the UI dispatcher, where PropmtForSeconds shows it. PropmtForSeconds
 * shares one lazily created DispatcherTimer, which clears the prompt after 60 seconds.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.Contracts;
using System.Windows;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.WMarketData;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using System.Windows.Threading;
using System.Windows.Controls;
using WCATSWPF.Const;
using MessageBoxUtils;

namespace WCATSWPF.ViewModel.Strategy.Algo
{
    public class AlgoAddViewModelPlus : AlgoAddViewModelEx
    {
        

        /// <summary>
        /// Kept in a field so this object holds the same delegate instance that the constructor
        /// registers with GlobalEventCenter.
        /// </summary>
        private EventHandler _SettingChangedHandler;

        private string _PromptText = string.Empty;
        private string _PromptTradeSide;
        
        /// <summary>
        /// Created on the first non-empty prompt and reused afterwards. Its Tick clears the text
        /// and disables the timer, so each later prompt only needs to re-enable it.
        /// </summary>
        private DispatcherTimer _PromptTimer;
        public AlgoAddViewModelPlus() : base("")
        {
            
            // Two columns when the multi-column parameter display setting is on, otherwise one.
            // The same rule is applied again whenever settings change.
            this.ColumnCount = BasicSettingViewModel.GetDisplayAlgorithmParametersInMultipleColumns() ? 2 : 1;

            _SettingChangedHandler = new EventHandler(SettingChangedHandler);

            GlobalEventCenter.RegisterSettingEvent(_SettingChangedHandler);
        }

        private void SettingChangedHandler(object sender, EventArgs args)
        {
            this.ColumnCount = BasicSettingViewModel.GetDisplayAlgorithmParametersInMultipleColumns() ? 2 : 1;

            ConcurrentDictionary<string, string>  sysParam =  GlobalHelper.GetInstance().GlobalSystemParam;
            // True only when the key exists and its value is exactly "1". A missing key or any
            // other value, such as "0" or "true", gives false.
            this.IsSupportStockAcct = sysParam.ContainsKey(SettingConst.Trade_IsSupportStockAcct) ? sysParam[SettingConst.Trade_IsSupportStockAcct] == "1" ? true : false : false;
        }


        public string PromptText
        {
            get
            {
                return _PromptText;
            }
            set
            {
                this.UpdateProperty(ref _PromptText, value, nameof(PromptText));

            }
        }
        public string PromptTradeSide
        {
            get
            {
                return _PromptTradeSide;
            }
            set
            {
                this.UpdateProperty(ref _PromptTradeSide, value, nameof(PromptTradeSide));
            }
        }
        /// <summary>
        /// An empty or null text still clears the prompt and updates the trade side, but returns
        /// before touching the timer.
        /// </summary>
        private void PropmtForSeconds( string promptText)
        {
            PromptText = promptText;

            PromptTradeSide = this.TradeSide;
            if (string.IsNullOrEmpty(promptText))
            {
                return;
            }
            if(_PromptTimer == null)
            {
                _PromptTimer = new DispatcherTimer();
                _PromptTimer.Interval = TimeSpan.FromSeconds(60);
                _PromptTimer.Tick += (object sender, EventArgs arg) =>
                {
                    PromptText = string.Empty;
                    _PromptTimer.IsEnabled = false;
                };
                _PromptTimer.Start();
            }
            else
            {
                // Re-enabling a timer that its Tick handler stopped starts a fresh 60-second
                // interval.
                _PromptTimer.IsEnabled = true;
            }
        }

        /// <summary>
        /// Returns false with a null outInstance when validation fails, creation yields null or the
        /// user declines the confirmation. Otherwise it returns true as soon as the start request
        /// is issued, before its result arrives.
        /// </summary>
        protected override bool AddStrategy(bool start, out StrategyInstanceViewModel outInstance)
        {
            outInstance = null;
            if (!CheckInputValide())
            {
                return false;
            }
            var instance = CreateInstance();
            if (instance == null)
            {
                return false;
            }

            if (BasicSettingViewModel.ConfirmBeforeTrade())
            {
                if (WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_ConfirmOrderSubmission"),System.ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) != MessageBoxResult.Yes)
                {
                    return false;
                }
            }
            StrategyViewModelFactoryEx.GetInstance().AddStrategy(instance);
            this.PromptTradeSide = instance.TradeSide;
            // The message is posted to the application dispatcher, so the bound PromptText and the
            // DispatcherTimer are touched on the UI thread whichever thread runs this callback.
            instance.DoOperation(StrategyOperationType.Auto, (ret, msg) =>
            {
                string msgText = string.Empty;
                if (ret)
                {
                    msgText = System.ResourcesHelper.GetResource("Res_CommissionSuccessfulCommissionNo",WordsType.TradingUnit) + msg;
                }
                else
                {
                    msgText = System.ResourcesHelper.GetResource("Res_DelegationFailed_WeiTuoShiBai", WordsType.TradingUnit ) + msg;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.PropmtForSeconds(msgText);
                }));
            });
            outInstance = instance;
            return true;
        }
    }
}
