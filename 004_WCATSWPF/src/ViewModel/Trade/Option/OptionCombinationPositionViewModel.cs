/*
 * Defines the row view model for one option combination position and the windows opened from it.
 * Each row exposes both legs, amounts and margin as bindable properties. Double-clicking runs one
 * of two commands: one opens a modal split window, the other a single-leg close window. The close
 * window, OptionCombinationSingleCloseTradeViewModel, hosts one widget. That widget turns the
 * row's selected leg codes into commodities, preselects the first, and pushes its symbol into an
 * order view model that refuses non-option commodities. A completed order closes the window, and
 * market data subscriptions are dropped before it closes. OptionCombinationTypeViewModel is a
 * separate bindable description of a combination kind and the rules each leg must meet.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.Option
{
    /// <summary>
    /// Holds the values of one combination position for binding, and every setter goes through
    /// UpdateProperty from BindableBase. OptionCombinationPositionMng fills it from a server record
    /// and then sets AcctType and Acct itself, since those come from the manager rather than the
    /// record.
    /// </summary>
    public class OptionCombinationPositionViewModel : BindableBase, IDoubleClickItem
    {
        // 账号类型
        private string acctType;

        // 资金账号
        private string acct;

        // 期权组合ID
        private string optionCombinationID;

        // 期权组合代码
        private string optionCombinationCode;

        // 期权组合名称
        private string optionCombinationName;

        // 当前组合数量
        private int currentAmount;

        // 可拆组合数
        private int enableAmount;

        // 实际已合并组合数
        private int realMergAmount;

        // 实际已拆分组合数
        private int realSplitAmount;

        // 挂单冻结数量
        private int entrustSplitAmount;

        // 第一腿期权代码
        string firstOptionCode;

        // 第一腿期权类型：1-认购期权；2-认沽期权
        string firstOptionType;

        // 第一腿期权简称
        string firstOptionName;

        // 第一腿期权持仓类型 1－持仓权利方；2－持仓义务方；3-持平仓部分权利方；4-持备兑开仓部分权利方
        string firstOptionHoldType;

        // 第一腿持仓数量
        int firstOptionAmount;

        // 第二腿期权代码
        string secondOptionCode;

        // 第二腿期权类型：1-认购期权；2-认沽期权
        string secondOptionType;

        // 第二腿期权简称
        string secondOptionName;

        // 第二腿期权持仓类型 1－持仓权利方；2－持仓义务方；3-持平仓部分权利方；4-持备兑开仓部分权利方
        string secondOptionHoldType;

        // 第二腿持仓数量
        int secondOptionAmount;

        // 组合保证金
        double combBailBalance;

        // 交易市场
        string exchange;

        /// <summary>
        /// 期权组合代码
        /// </summary>
        public string OptionCombinationCode
        {
            get => optionCombinationCode;
            set => UpdateProperty(ref optionCombinationCode, value);
        }

        /// <summary>
        /// 期权组合名称
        /// </summary>
        public string OptionCombinationName
        {
            get => optionCombinationName;
            set => UpdateProperty(ref optionCombinationName, value);
        }

        /// <summary>
        /// 当前组合数量
        /// </summary>
        public int CurrentAmount
        {
            get => currentAmount;
            set => UpdateProperty(ref currentAmount, value);
        }

        /// <summary>
        /// 可拆组合数
        /// </summary>
        public int EnableAmount
        {
            get => enableAmount;
            set => UpdateProperty(ref enableAmount, value);
        }

        /// <summary>
        /// 实际已合并组合数
        /// </summary>
        public int RealMergAmount
        {
            get => realMergAmount;
            set => UpdateProperty(ref realMergAmount, value);
        }

        /// <summary>
        /// 实际已拆分组合数
        /// </summary>
        public int RealSplitAmount
        {
            get => realSplitAmount;
            set => UpdateProperty(ref realSplitAmount, value);
        }

        /// <summary>
        /// 挂单冻结数量
        /// </summary>
        public int EntrustSplitAmount
        {
            get => entrustSplitAmount;
            set => UpdateProperty(ref entrustSplitAmount, value);
        }

        /// <summary>
        /// 第一腿期权代码
        /// </summary>
        public string FirstOptionCode { get => firstOptionCode; set => UpdateProperty(ref firstOptionCode, value); }

        /// <summary>
        /// 第一腿期权类型
        /// </summary>
        public string FirstOptionType { get => firstOptionType; set => UpdateProperty(ref firstOptionType, value); }

        /// <summary>
        /// 第一腿期权名称
        /// </summary>
        public string FirstOptionName { get => firstOptionName; set => UpdateProperty(ref firstOptionName, value); }

        /// <summary>
        /// 第一腿持仓类型
        /// </summary>
        public string FirstOptionHoldType { get => firstOptionHoldType; set => UpdateProperty(ref firstOptionHoldType, value); }

        /// <summary>
        /// 第一腿持仓数量
        /// </summary>
        public int FirstOptionAmount { get => firstOptionAmount; set => UpdateProperty(ref firstOptionAmount, value); }

        /// <summary>
        /// 第二腿期权代码
        /// </summary>
        public string SecondOptionCode { get => secondOptionCode; set => UpdateProperty(ref secondOptionCode, value); }

        /// <summary>
        /// 第二腿期权类型
        /// </summary>
        public string SecondOptionType { get => secondOptionType; set => UpdateProperty(ref secondOptionType, value); }

        /// <summary>
        /// 第二腿期权名称
        /// </summary>
        public string SecondOptionName { get => secondOptionName; set => UpdateProperty(ref secondOptionName, value); }

        /// <summary>
        /// 第二腿持仓类型
        /// </summary>
        public string SecondOptionHoldType { get => secondOptionHoldType; set => UpdateProperty(ref secondOptionHoldType, value); }

        /// <summary>
        /// 第二腿持仓数量
        /// </summary>
        public int SecondOptionAmount { get => secondOptionAmount; set => UpdateProperty(ref secondOptionAmount, value); }

        /// <summary>
        /// 组合保证金
        /// </summary>
        public double CombBailBalance { get => combBailBalance; set => UpdateProperty(ref combBailBalance, value); }

        /// <summary>
        /// 账号类型
        /// </summary>
        public string AcctType
        {
            get => acctType;
            set => UpdateProperty(ref acctType, value);
        }

        /// <summary>
        /// 资金账号
        /// </summary>
        public string Acct
        {
            get => acct;
            set => UpdateProperty(ref acct, value);
        }

        // 组合编码
        public string OptionCombinationID
        {
            // The key OptionCombinationPositionMng uses to match rows across refreshes, and the ID
            // this row passes to the single-close window.
            get => optionCombinationID;
            set => UpdateProperty(ref optionCombinationID, value);
        }

        /// <summary>
        /// 交易市场
        /// </summary>
        public string Exchange
        {
            get => exchange;
            set => UpdateProperty(ref exchange, value);
        }

        /// <summary>
        /// Created once, on first read. It has no CanExecute predicate, so a double click can
        /// always open the split window.
        /// </summary>
        private ICommand _DoubleClickCommand;
        public ICommand DoubleClickCommand
        {
            get
            {
                if (this._DoubleClickCommand == null)
                {
                    this._DoubleClickCommand = new RelayCommand(
                        param => this.ShowUnPackWindow()
                    );
                }
                return this._DoubleClickCommand;
            }
        }

        /// <summary>
        /// A second double-click command for views that should open the single-leg close window
        /// instead of the split window; it is also created once.
        /// </summary>
        private ICommand _DoubleClickCommandForSingleClose;
        public ICommand DoubleClickCommandForSingleClose
        {
            get
            {
                if (this._DoubleClickCommandForSingleClose == null)
                {
                    this._DoubleClickCommandForSingleClose = new RelayCommand(
                        param => this.ShowSingleCloseWindow()
                    );
                }
                return this._DoubleClickCommandForSingleClose;
            }
        }

        void ShowUnPackWindow()
        {
            // The split view model receives this row object itself, so it works from the row's
            // current values, such as the combination ID and amounts.
            var vm = new UnPackOptionCombinationViewModel(this);

            var win = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_OptionPortfolioSplit"),
                Content = vm,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ResizeMode = ResizeMode.NoResize,
                Width = 300,
                Height = 220,
            };

            // Hooked up before ShowDialog, because ShowDialog blocks until the window closes. The
            // view model closes its own window by raising RequestClose.
            vm.RequestClose += (o, s) => win.Close();

            win.ShowDialog();
        }

        // 获取短头寸代码列表
        private List<string> GetShortPositionSymbols()
        {
            // Per the field comments, hold types "1" and "2" are the rights holder and the
            // obligation side. Legs marked "3" or "4", or with a null or any other value, are left
            // out.
            var rightPositionTypes = new HashSet<string>
            {
                "1", "2"
            };
            // With FirstOptionHoldType "2" and SecondOptionHoldType "3" the result is
            // [FirstOptionCode]. With both set to "1" it holds both codes in leg order, and with
            // neither matching it is empty.
            var list = new List<string>();
            if (rightPositionTypes.Contains(FirstOptionHoldType))
            {
                list.Add(FirstOptionCode);
            }
            if (rightPositionTypes.Contains(SecondOptionHoldType))
            {
                list.Add(SecondOptionCode);
            }
            return list;
        }

        void ShowSingleCloseWindow()
        {
            // The account, the combination ID and the leg codes picked by GetShortPositionSymbols
            // are everything the close window receives from this row. The codes become its
            // candidate commodities.
            var vm = new OptionCombinationSingleCloseTradeViewModel(AcctType, Acct, OptionCombinationID, GetShortPositionSymbols());

            var win = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_OptionSingleClose"),
                Content = vm,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ResizeMode = ResizeMode.CanResizeWithGrip,
                Width = 520,
                Height = 360,
            };

            // As with the split window, the subscription must exist before ShowDialog blocks.
            // CloseCommand raises RequestClose after RequestClosing has released market data.
            vm.RequestClose += (o, s) => win.Close();

            win.ShowDialog();
        }
    }

    // 组合期权单交易界面->单腿下单vm
    public class OptionCombinationSingleCloseOrderViewModel : SingleOrderViewModel
    {
        /// <summary>
        /// Adds one check before the normal order submission: the symbol, when known, must be an
        /// option.
        /// </summary>
        protected override bool Submit()
        {
            // An empty symbol, or one the market data manager cannot resolve, yields null. Such
            // orders skip this check and are left entirely to base.Submit.
            Commodity commodity = !string.IsNullOrEmpty(Symbol) ? CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Symbol) : null;
            if (commodity != null && !WHelper.IsOptionCommodity(commodity))
            {
                // A resolved commodity that is not an option is reported through SubComplete with
                // false and a message, and the order is not sent.
                SubComplete(false, ResourcesHelper.GetResource("Res_YouCanOnlyTradeOptionsForOtherTypesOfOptionsPleaseGoToThe"));
                return false;
            }
            return base.Submit();
        }
    }

    // 组合期权单交易界面->(主要)单腿平仓
    public class OptionCombinationSingleCloseTradeViewModel : TradeComprehensiveViewModel, DordeRo.ICloseable
    {
        // trade widget
        public OptionCombinationSingleCloseTradeWidgetViewModel CurrentWidget { get; private set; }

        // 资金账号类型
        private string AcctType { get; set; }

        // 资金账号
        private string Acct { get; set; }

        /// <summary>
        /// Stores the account for the account panel, builds the single widget from the candidate
        /// symbols, and wires completion and closing.
        /// </summary>
        public OptionCombinationSingleCloseTradeViewModel(string acctType, string acct, string optionCombinationID, IList<string> candidateSymbols)
        {
            this.AcctType = acctType;
            this.Acct = acct;

            // The widget exists from construction, before InitWidgets places it in Widgets.
            CurrentWidget = new OptionCombinationSingleCloseTradeWidgetViewModel(optionCombinationID, candidateSymbols);
            // A completed order from this window closes it; see Order_CompleteEvent for which
            // results count.
            CurrentWidget.Order.CompleteEvent += Order_CompleteEvent;
            // Runs during CloseCommand, before RequestClose, so market data is released while the
            // window is still open.
            this.RequestClosing += OptionCombinationSingleCloseTradeViewModel_RequestClosing;
        }

        private void OptionCombinationSingleCloseTradeViewModel_RequestClosing(object sender, EventArgs e)
        {
            // Stops the quote and bid/ask subscriptions held by MDViewModel and BBViewModel from
            // the base class.
            CATSCommonMDAdapter.UnSubCommonMD(this.MDViewModel);
            CATSCommonMDAdapter.UnSubBidAsk(this.BBViewModel);
        }

        public override AccountComprehensiveInfoViewModel CreateAccountComprehensiveInfo()
        {
            // The account panel shows the account this window trades for, and uses the option
            // variant of the panel.
            var vm = new OptionAccountComprehensiveInfoViewModel();
            vm.SetAccount(this.Acct, this.AcctType);
            return vm;
        }

        protected override void InitWidgets()
        {
            // The null check keeps the widget list, and the first selection, from being rebuilt if
            // InitWidgets runs again.
            if (this.Widgets == null)
            {
                this.Widgets = new System.Collections.ObjectModel.ObservableCollection<TradeWidgetBaseViewModel>()
                {
                     this.CurrentWidget,
                };
                // Selecting the first candidate sets Order.Symbol through the widget's
                // SelectedCommodity setter. With no candidates, nothing is selected and the order
                // symbol is not touched.
                if (this.CurrentWidget.CandidateCommodities.Count > 0)
                {
                    this.CurrentWidget.SelectedCommodity = this.CurrentWidget.CandidateCommodities[0];
                }
            }
        }

        private void Order_CompleteEvent(bool? ret)
        {
            // Only an explicit false keeps the window open for another try. Both true and null
            // count as completion and close it.
            if (ret.HasValue && !ret.Value)
            {
                return;
            }

            // 交易成功
            CloseCommand.Execute(null);
        }

        #region 关闭主界面

        private System.Windows.Input.ICommand _closeCommand;
        public System.Windows.Input.ICommand CloseCommand
        {
            get
            {
                if (this._closeCommand == null)
                {
                    // Built once. It raises RequestClosing before RequestClose, so subscriptions
                    // are dropped before whoever handles RequestClose closes the window.
                    this._closeCommand = new RelayCommand(
                        param =>
                        {
                            // 发送关闭事件
                            PrevRequestClose();
                            OnRequestClose();
                        });
                }
                return this._closeCommand;
            }
        }

        public event EventHandler RequestClose;
        public event EventHandler RequestClosing;

        public virtual void PrevRequestClose()
        {
            this.RequestClosing?.Invoke(this, EventArgs.Empty);
        }

        public virtual void OnRequestClose()
        {
            // Copying the delegate before the null check means a handler removed between the check
            // and the call cannot cause a null invocation.
            var handler = this.RequestClose;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion
    }

    // 组合期权单交易界面->(主要)单腿平仓widget
    public class OptionCombinationSingleCloseTradeWidgetViewModel : OptionTradeWidgetViewModel
    {
        // 期权组合ID
        public string OptionCombinationID { get; private set; } = string.Empty;

        // 操作vm
        private OptionCombinationSingleCloseOrderViewModel _Order;

        // 操作vm
        public override OrderViewModel Order
        {
            // Created on first read. The constructor's first use of Order creates it, and the
            // override returns the subclass that refuses non-option commodities.
            get
            {
                if (_Order == null)
                {
                    _Order = new OptionCombinationSingleCloseOrderViewModel();
                }
                return _Order;
            }
        }

        // 候选品种列表
        public List<DataModel.ModelCATSEditCommodity> CandidateCommodities { get; private set; }   

        // 当前选择的品种
        private DataModel.ModelCATSEditCommodity _SelectedCommodity;

        public DataModel.ModelCATSEditCommodity SelectedCommodity
        {
            get { return _SelectedCommodity; }
            set
            {
                // Assigning the current object again does nothing, so Order.Symbol is only
                // rewritten on a real change of selection.
                if (_SelectedCommodity != value)
                {
                    _SelectedCommodity = value;
                    OnPropertyChanged("SelectedCommodity");
                    // PropertyChanged is raised first, then the new symbol is pushed into the
                    // order.
                    this.OnSelectedCommodityChanged();
                }
            }
        }

        /// <summary>
        /// Each candidate symbol is looked up in the market data manager, unknown ones are dropped,
        /// and the rest are wrapped for editing. Two codes with one unknown give one entry, and a
        /// null list gives an empty one.
        /// </summary>
        public OptionCombinationSingleCloseTradeWidgetViewModel(string optionCombinationID, IList<string> candidateSymbols)
        {
            // Kept so that GetOrderParam can attach it to every order placed from this widget.
            this.OptionCombinationID = optionCombinationID;

            // init data
            this.CandidateCommodities = candidateSymbols?.Select(x => CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(x))?.Where(x => x != null)?.ToList()?.Select(x => new DataModel.ModelCATSEditCommodity(x))?.ToList() ?? new List<DataModel.ModelCATSEditCommodity>();

            this.Order.PopupPromptText = true;  // 弹出下单提示
            this.Order.PopupErrorMsg = true;    // 弹出错误提示
            this.Order.IsContinousMode = false; // 连续录入

            // The widget opens with the close direction already checked, since its orders close a
            // leg of an existing combination.
            this.CheckedOpenCloseName = OptionTradeWidgetViewModel._OpenCloseName_Close;  // 平仓
        }

        private void OnSelectedCommodityChanged()
        {
            // Clearing the selection sets the order symbol to an empty string rather than null.
            this.Order.Symbol = this.SelectedCommodity?.SymbolFull ?? string.Empty;
        }

        protected override string GetOrderParam(OrderViewModel order)
        {
            // The base class asks for an order parameter per order. This widget answers with the
            // combination ID for every order, whichever commodity is selected.
            return this.OptionCombinationID;
        }
    }

    /// <summary>
    /// 期权组合种类
    /// </summary>
    public class OptionCombinationTypeViewModel : BindableBase
    {
        /// <summary>
        /// 交易市场
        /// </summary>
        private string exchange;

        /// <summary>
        /// 期权组合代码
        /// </summary>
        private string optionCombinationCode;

        /// <summary>
        /// 期权组合名称
        /// </summary>
        private string optionCombinationName;

        /// <summary>
        /// 截止日期是否必须相同
        /// </summary>
        private string endDateSameFlag;

        /// <summary>
        /// 标的证券是否必须相同
        /// </summary>
        private string underlySameFlag;

        /// <summary>
        /// 合约单位是否必须相同
        /// </summary>
        private string unitSameFlag;

        /// <summary>
        /// 期权数量
        /// </summary>
        private int componentCount;

        /// <summary>
        /// 第一腿期权类型
        /// </summary>
        private string firstOptionType;

        /// <summary>
        /// 第一腿权利仓
        /// </summary>
        private string firstOptionHoldType;

        /// <summary>
        /// 第一腿行权价数量
        /// </summary>
        private int firstExepriceNum;

        /// <summary>
        /// 第一腿每组合标的数量
        /// </summary>
        private int firstPerOptionAmount;

        /// <summary>
        /// 第二腿期权类型
        /// </summary>
        private string secondOptionType;

        /// <summary>
        /// 第二腿权利仓
        /// </summary>
        private string secondOptionHoldType;

        /// <summary>
        /// 第二腿行权价数量
        /// </summary>
        private int secondExepriceNum;

        /// <summary>
        /// 第二腿每组合标的数量
        /// </summary>
        private int secondPerOptionAmount;

        /// <summary>
        /// 临近拆解日期范围（天）
        /// </summary>
        private int nearSplitDays;

        /// <summary>
        /// 备注说明
        /// </summary>
        private string remark;

        /// <summary>
        /// 交易市场
        /// </summary>
        public string Exchange { get => exchange; set => UpdateProperty(ref exchange, value); }

        /// <summary>
        /// 期权组合代码
        /// </summary>
        public string OptionCombinationCode { get => optionCombinationCode; set => UpdateProperty(ref optionCombinationCode, value); }

        /// <summary>
        /// 期权组合名称
        /// </summary>
        public string OptionCombinationName { get => optionCombinationName; set => UpdateProperty(ref optionCombinationName, value); }

        /// <summary>
        /// 截止日期是否必须相同
        /// </summary>
        public string EndDateSameFlag { get => endDateSameFlag; set => UpdateProperty(ref endDateSameFlag, value); }

        /// <summary>
        /// 标的证券是否必须相同
        /// </summary>
        public string UnderlySameFlag { get => underlySameFlag; set => UpdateProperty(ref underlySameFlag, value); }

        /// <summary>
        /// 合约单位是否必须相同
        /// </summary>
        public string UnitSameFlag { get => unitSameFlag; set => UpdateProperty(ref unitSameFlag, value); }

        /// <summary>
        /// 期权数量
        /// </summary>
        public int ComponentCount { get => componentCount; set => UpdateProperty(ref componentCount, value); }

        /// <summary>
        /// 第一腿期权类型
        /// </summary>
        public string FirstOptionType { get => firstOptionType; set => UpdateProperty(ref firstOptionType, value); }

        /// <summary>
        /// 第一腿权利仓
        /// </summary>
        public string FirstOptionHoldType { get => firstOptionHoldType; set => UpdateProperty(ref firstOptionHoldType, value); }

        /// <summary>
        /// 第一腿行权价数量
        /// </summary>
        public int FirstExepriceNum { get => firstExepriceNum; set => UpdateProperty(ref firstExepriceNum, value); }

        /// <summary>
        /// 第一腿每组合标的数量
        /// </summary>
        public int FirstPerOptionAmount { get => firstPerOptionAmount; set => UpdateProperty(ref firstPerOptionAmount, value); }

        /// <summary>
        /// 第二腿期权类型
        /// </summary>
        public string SecondOptionType { get => secondOptionType; set => UpdateProperty(ref secondOptionType, value); }

        /// <summary>
        /// 第二腿权利仓
        /// </summary>
        public string SecondOptionHoldType { get => secondOptionHoldType; set => UpdateProperty(ref secondOptionHoldType, value); }

        /// <summary>
        /// 第二腿行权价数量
        /// </summary>
        public int SecondExepriceNum { get => secondExepriceNum; set => UpdateProperty(ref secondExepriceNum, value); }

        /// <summary>
        /// 第二腿每组合标的数量
        /// </summary>
        public int SecondPerOptionAmount { get => secondPerOptionAmount; set => UpdateProperty(ref secondPerOptionAmount, value); }

        /// <summary>
        /// 临近拆解日期范围（天）
        /// </summary>
        public int NearSplitDays { get => nearSplitDays; set => UpdateProperty(ref nearSplitDays, value); }

        /// <summary>
        /// 备注说明
        /// </summary>
        public string Remark { get => remark; set => UpdateProperty(ref remark, value); }
    }
}
