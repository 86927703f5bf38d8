/*
 * Backs a form for adding an ETF and futures hedge strategy, holding three account selectors, a
 * shared parameter object and separate buy-side and sell-side order settings. AddCommand runs
 * ValidateInput first and calls AddStrategy only when it passes. AddStrategy copies the chosen
 * accounts and the buy/sell settings into Param, registers a new strategy instance with the
 * factory and can start it; the window then closes. ChangeCommand reuses the same form in
 * change-parameter mode, raising ChangeParamEvent instead of creating an instance.
 */
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Trade.Future;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    /// <summary>
    /// 添加ETF与期货对冲策略的ViewModel
    /// </summary>
    public class ETFAndFuturesHedgeAddViewModel : CloseableViewModel
    {
        #region 属性

        /// <summary>
        /// Like the other flags here, the setter raises PropertyChanged only when the value
        /// actually changes, so rebinding the same value causes no extra notifications.
        /// </summary>
        private bool _IsJustViewing;
        /// <summary>
        /// 是否只能查看界面
        /// </summary>
        public bool IsJustViewing
        {
            get
            {
                return _IsJustViewing;
            }
            set
            {
                if (_IsJustViewing != value)
                {
                    _IsJustViewing = value;
                    OnPropertyChanged("IsJustViewing");
                }
            }
        }

        /// <summary>
        /// ChangeCommand does anything only while this is true.
        /// </summary>
        private bool _IsForChangeParam;
        /// <summary>
        /// 界面是否为了改参而用
        /// </summary>
        public bool IsForChangeParam
        {
            get
            {
                return _IsForChangeParam;
            }
            set
            {
                if (_IsForChangeParam != value)
                {
                    _IsForChangeParam = value;
                    OnPropertyChanged("IsForChangeParam");
                }
            }
        }

        private bool isAddInstance;
        /// <summary>
        /// 是否是的新增实例界面
        /// </summary>
        public bool IsAddInstance
        {
            get
            {
                return isAddInstance;
            }
            set
            {
                if (isAddInstance != value)
                {
                    isAddInstance = value;
                    OnPropertyChanged("IsAddInstance");
                }
            }
        }

        /// <summary>
        /// Compared by reference, so assigning a different object with equal contents still
        /// notifies. AddStrategy writes straight into whichever object is current here.
        /// </summary>
        private ETFAndFuturesHedgeParamViewModel _Param = null;
        /// <summary>
        /// 策略参数
        /// </summary>
        public ETFAndFuturesHedgeParamViewModel Param
        {
            get
            {
                return _Param;
            }
            set
            {
                if (!ReferenceEquals(_Param, value))
                {
                    _Param = value;
                    OnPropertyChanged("Param");
                }
            }
        }

        /// <summary>
        /// ETF现货账户
        /// </summary>
        public AccountComprehensiveInfoViewModel ETFAccountComprehensiveInfo
        {
            // Assigned once in the constructor; the private setter keeps views from swapping the
            // selector.
            get;
            private set;
        }
        /// <summary>
        /// 指数期货账户
        /// </summary>
        public AccountComprehensiveInfoViewModel IndexFutureAccountComprehensiveInfo
        {
            get;
            private set;
        }
        /// <summary>
        /// 外汇期货账户
        /// </summary>
        public AccountComprehensiveInfoViewModel RateFutureAccountComprehensiveInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// Created with the constructor argument true, while sellParam gets false.
        /// </summary>
        private ETFAndFuturesHedgeTradeParamViewModel buyParam;
        /// <summary>
        /// 买入参数
        /// </summary>
        public ETFAndFuturesHedgeTradeParamViewModel BuyParam
        {
            get { return buyParam; }
            private set
            {
                if (!ReferenceEquals(buyParam, value))
                {
                    buyParam = value;
                    OnPropertyChanged("BuyParam");
                }
            }
        }

        private ETFAndFuturesHedgeTradeParamViewModel sellParam;
        /// <summary>
        /// 卖出参数
        /// </summary>
        public ETFAndFuturesHedgeTradeParamViewModel SellParam
        {
            get { return sellParam; }
            private set
            {
                if (!ReferenceEquals(sellParam, value))
                {
                    sellParam = value;
                    OnPropertyChanged("SellParam");
                }
            }
        }

        #endregion

        //构造函数，初始化账号选择器
        public ETFAndFuturesHedgeAddViewModel()
        {
            // Each selector is its own instance, so the index-futures and FX-futures choices are
            // kept separately even though both use the overseas futures type.
            ETFAccountComprehensiveInfo = new StockAccountComprehensiveInfoViewModel();
            IndexFutureAccountComprehensiveInfo = new FutureOverseaAccountComprehensiveInfoViewModel();
            RateFutureAccountComprehensiveInfo = new FutureOverseaAccountComprehensiveInfoViewModel();
            Param = new ETFAndFuturesHedgeParamViewModel();

            // The boolean argument is the only difference between the two trade-parameter objects:
            // false for sell, true for buy.
            SellParam = new ETFAndFuturesHedgeTradeParamViewModel(false);
            BuyParam = new ETFAndFuturesHedgeTradeParamViewModel(true);
        }

        /// <summary>
        /// 添加策略
        /// </summary>
        protected bool AddStrategy(bool start)
        {
            // Created before Param is filled in, but used only after all the assignments below.
            ETFAndFuturesHedgeInstanceViewModel instance = new ETFAndFuturesHedgeInstanceViewModel();

            // A null account leaves the old account fields in Param unchanged. On the AddCommand
            // path ValidateInput has already rejected null accounts, so these branches are always
            // taken there.
            if (ETFAccountComprehensiveInfo.CurrentAccount != null)
            {
                Param.EtfAcct = ETFAccountComprehensiveInfo.CurrentAccount.Account;
                Param.EtfAcctType = ETFAccountComprehensiveInfo.CurrentAccount.AcctType;
            }
            if (IndexFutureAccountComprehensiveInfo.CurrentAccount != null)
            {
                Param.IdxFTAcct = IndexFutureAccountComprehensiveInfo.CurrentAccount.Account;
                Param.IdxFTAcctType = IndexFutureAccountComprehensiveInfo.CurrentAccount.AcctType;
            }
            if (RateFutureAccountComprehensiveInfo.CurrentAccount != null)
            {
                Param.ExcgRateFTAcct = RateFutureAccountComprehensiveInfo.CurrentAccount.Account;
                Param.ExcgRateFTAcctType = RateFutureAccountComprehensiveInfo.CurrentAccount.AcctType;
            }

            // Each side gets a fixed trade-side code ("1" buy, "2" sell) regardless of the UI. The
            // trade-parameter PriceTypeBD maps to the Param ReplacePriceType fields.
            Param.BuyTradeSide = "1";
            Param.BuyAutoCancelTime = BuyParam.AutoCancelTime;
            Param.BuyHedgeFlag = BuyParam.HedgeFlag;
            Param.BuyMaxReplaceCount = BuyParam.MaxReplaceCount;
            Param.BuyPriceType = BuyParam.PriceType;
            Param.BuyReplacePriceType = BuyParam.PriceTypeBD;
            Param.BuyReplaceTicks = BuyParam.ReplaceTicks;
            Param.BuyTicks = BuyParam.Ticks;

            Param.SellTradeSide = "2";
            Param.SellAutoCancelTime = SellParam.AutoCancelTime;
            Param.SellHedgeFlag = SellParam.HedgeFlag;
            Param.SellMaxReplaceCount = SellParam.MaxReplaceCount;
            Param.SellPriceType = SellParam.PriceType;
            Param.SellReplacePriceType = SellParam.PriceTypeBD;
            Param.SellReplaceTicks = SellParam.ReplaceTicks;
            Param.SellTicks = SellParam.Ticks;

            // CopyTo is invoked on the instance's Param with this form's Param as argument, after
            // every field above has been set.
            instance.Param.CopyTo(Param);
            // The instance is registered with the factory singleton before any start, so a started
            // strategy is already in the factory's collection.
            StrategyViewModelFactory.GetInstance().AddStrategy(instance);
            // Starting goes through the instance's own OperationCommand with a null parameter
            // rather than a separate start path.
            if (start)
                instance.OperationCommand.Execute(null);
            // Returns true on every path, so in AddCommand only ValidateInput decides whether the
            // window closes.
            return true;
        }

        /// <summary>
        /// 验证输入参数
        /// </summary>
        public bool ValidateInput()
        {
            // Checks run in a fixed order and stop at the first failure, so the user sees one
            // message at a time: accounts, then symbols, then price types. Each message is queued
            // on the UI dispatcher with BeginInvoke, and the method returns false right away
            // without waiting for the box to close.
            if (ETFAccountComprehensiveInfo.CurrentAccount == null)
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectETFAccount"));
                });
                return false;
            }
            if (IndexFutureAccountComprehensiveInfo.CurrentAccount == null)
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectIndexFuturesAccount"));
                });
                return false;
            }
            if (RateFutureAccountComprehensiveInfo.CurrentAccount == null)
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectFXFuturesAccount"));
                });
                return false;
            }

            // IsNullOrWhiteSpace also rejects symbols made only of spaces.
            if(string.IsNullOrWhiteSpace(Param.EtfSymbol))
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_EnterETFCode"));
                });
                return false;
            }
            if (string.IsNullOrWhiteSpace(Param.IdxFTSymbol))
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputIndexFuturesCode"));
                });
                return false;
            }
            if (string.IsNullOrWhiteSpace(Param.ExcgRateFTSymbol))
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputFXFuturesCode"));
                });
                return false;
            }
            // Only the price-type strings are required. Ticks, replace ticks, counts and cancel
            // times are not checked here.
            if (string.IsNullOrWhiteSpace(BuyParam.PriceType))
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseEnterThePriceTypeOfPurchaseParameter"));
                });
                return false;
            }
            if (string.IsNullOrWhiteSpace(BuyParam.PriceTypeBD))
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseEnterTheReplenishmentPriceTypeOfPurchaseParameter"));
                });
                return false;
            }
            if (string.IsNullOrWhiteSpace(SellParam.PriceType))
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseEnterThePriceTypeOfSellingParameter"));
                });
                return false;
            }
            if (string.IsNullOrWhiteSpace(SellParam.PriceTypeBD))
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputTheReplenishmentPriceTypeOfSellingParameter"));
                });
                return false;
            }

            return true;
        }

        #region 命令处理

        /// <summary>
        /// Built lazily on first access and cached, so bindings always get the same command object.
        /// </summary>
        private ICommand _AddCommand = null;
        /// <summary>
        /// 添加策略命令
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                if (_AddCommand == null)
                {
                    _AddCommand = new RelayCommand((o) =>
                    {
                        // The command parameter must be a string. "true" adds and starts the
                        // strategy, while "false" or null only adds it. A non-string parameter
                        // makes the cast throw. Because && short-circuits, AddStrategy never runs
                        // when validation fails.
                        if (ValidateInput() && AddStrategy(((string)o)== "true"))
                        {
                            // Closing happens only after a successful add, so on a validation
                            // error the form stays open with the user's input intact.
                            CloseCommand.Execute("");
                        }
                    });
                }
                return _AddCommand;
            }
        }

        private ICommand _CancelCommand = null;
        /// <summary>
        /// 取消添加策略命令
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    _CancelCommand = new RelayCommand((p) =>
                    {
                        // Closes without touching Param or the factory, so nothing entered is
                        // kept.
                        CloseCommand.Execute("");
                    });
                }
                return _CancelCommand;
            }
        }

        /// <summary>
        /// A public field rather than an event, so callers assign or combine handlers directly. It
        /// is raised only from ChangeCommand.
        /// </summary>
        public EventHandler ChangeParamEvent = null;

        private ICommand _ChangeCommand = null;
        /// <summary>
        /// 修改参数命令
        /// </summary>
        public ICommand ChangeCommand
        {
            get
            {
                if (_ChangeCommand == null)
                {
                    _ChangeCommand = new RelayCommand((p) =>
                    {
                        // Outside change-parameter mode the command does nothing and the window
                        // stays open.
                        if (IsForChangeParam)
                        {
                            // Handlers get this view model as sender and can read Param before the
                            // window closes. With no handler, the null-conditional call skips the
                            // invoke and the window still closes.
                            ChangeParamEvent?.Invoke(this, new EventArgs());
                            CloseCommand.Execute("");
                        }
                    });
                }
                return _ChangeCommand;
            }
        }

        #endregion
    }
}
