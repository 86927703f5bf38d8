/*
 * Builds the fixed set of Fjy trade widgets and shows or hides each one according to the type of
 * the current account. InitWidgets fills Widgets once and then runs the same account handler that
 * the constructor attaches to AccountComprehensiveInfo.AccountChanged, so the filter is applied at
 * creation and again on every later account switch. The handler sets each widget's IsVisible and
 * may reset SelectedIndex to 0. CurrentSelectedWidget derives the CurrentWidgetIsVote and
 * IsShareTransferTradeWidget flags, and it starts the vote query when an uninitialised vote widget
 * is chosen.
 */
using PaaSLib;
using System.Collections.ObjectModel;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Model;
using System;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.Fjy
{
    /// <summary>
    /// FjyComprehensiveViewModel
    /// </summary>
    public class FjyComprehensiveViewModel : FjyAbstractTradeComprehensiveViewModel
    {
        /// <summary>
        /// 股权转让窗口是否可视
        /// </summary>
        private bool _IsShareTransferTradeWidget = false;

        /// <summary>
        /// 当前选中的交易主窗体
        /// </summary>
        private FjyTradeWidgetBaseViewModel _CurrentSelectedWidget;

        /// <summary>
        /// 当前选中的视图索引下标
        /// </summary>
        private int _SelectedIndex;

        /// <summary>
        /// 当前选择的是不是投票
        /// </summary>
        private bool _CurrentWidgetIsVote;

        /// <summary>
        /// 股权转让窗口是否可视
        /// </summary>
        public bool IsShareTransferTradeWidget
        {
            // Assigned from the CurrentSelectedWidget setter; the equality check keeps repeated
            // assignments of the same value from raising notifications.
            get => _IsShareTransferTradeWidget; set
            {
                if (_IsShareTransferTradeWidget != value)
                {
                    _IsShareTransferTradeWidget = value;
                    OnPropertyChanged(nameof(IsShareTransferTradeWidget));
                }
            }
        }

        /// <summary>
        /// 初始化窗体
        /// </summary>
        protected override void InitWidgets()
        {
            // The guard builds the collection only on the first call; later calls leave the
            // existing widgets and their visibility untouched.
            if (Widgets == null)
            {
                // The add order defines the indexes, and it puts IPOTradeWidgetViewModel at
                // position 0, which is the index the account filter falls back to when it resets
                // SelectedIndex.
                var collections = new ObservableCollection<FjyTradeWidgetBaseViewModel>();
                collections.Add(new IPOTradeWidgetViewModel());
                collections.Add(new PgpzTradeWidgetViewModel());
                collections.Add(new YysgTradeWidgetViewModel());
                collections.Add(new JcyysgTradeWidgetViewModel());
                collections.Add(new VoteTradeWidgetViewModel());
                collections.Add(new ShareTransferTradeWidgetViewModel());

                Widgets = collections;
                // Applies the account filter at once with null arguments, which the handler never
                // reads, so visibility matches the account that was already current before Widgets
                // existed.
                AccountComprehensiveInfo_AccountChanged(null, null);
            }
        }

        /// <summary>
        /// 创建FjyComprehensiveViewModel类的实例
        /// </summary>
        public FjyComprehensiveViewModel()
        {
            // Until InitWidgets fills Widgets, the handler only refreshes the online order list
            // and skips all visibility filtering.
            this.AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
        }
        /// <summary>
        /// 处理账户变化事件
        /// </summary>
        /// <param name="sender">触发账户变化事件的账户对象</param>
        /// <param name="e">账户变化事件的附加数据</param>
        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            //更新在线交易中预约单列表.当前账户变化时及时更新预约单列表
            UpdateOnlineTradeOrderListOnAccountChanged();
            
            //如果当前账号存在,检查账号权限
            if (this.AccountComprehensiveInfo.CurrentAccount != null)
            {
                //如果注入的业务Widgets存在
                if (Widgets != null)
                {
                    // Stock or credit accounts that WHelper classifies as ATP hide the Yysg,
                    // Jcyysg and vote widgets and keep the rest visible, for example IPO, Pgpz and
                    // share transfer.
                    if (WHelper.IsATPStockAcct(this.AccountComprehensiveInfo.CurrentAccount.AcctType) ||
                        WHelper.IsATPCreditAcct(this.AccountComprehensiveInfo.CurrentAccount.AcctType))
                    {
                        foreach (var wdg in Widgets)
                        {
                            if (wdg is YysgTradeWidgetViewModel
                                || wdg is JcyysgTradeWidgetViewModel
                                || wdg is VoteTradeWidgetViewModel)
                            {
                                wdg.IsVisible = false;
                            }
                            else
                            {
                                wdg.IsVisible = true;
                            }
                        }

                        // If the selected widget is one that was just hidden, selection moves to
                        // index 0, the IPO widget; SelectedIndex itself does not assign
                        // CurrentSelectedWidget.
                        if (this.CurrentSelectedWidget is YysgTradeWidgetViewModel
                            || this.CurrentSelectedWidget is JcyysgTradeWidgetViewModel
                            || this.CurrentSelectedWidget is VoteTradeWidgetViewModel)
                        {
                            SelectedIndex = 0;
                        }
                    }
                    else if (WHelper.IsSELREVEXCreditAcct(this.AccountComprehensiveInfo.CurrentAccount.AcctType) ||
                        WHelper.IsNormalStockAcct(this.AccountComprehensiveInfo.CurrentAccount.AcctType) ||
                        WHelper.IsNormalCreditAcct(this.AccountComprehensiveInfo.CurrentAccount.AcctType) ||
                        WHelper.IsA5Acct(this.AccountComprehensiveInfo.CurrentAccount.AcctType))
                    {
                        // For SELREVEX credit, normal stock, normal credit and A5 accounts only
                        // the IPO widget stays visible, and SelectedIndex is forced to 0 when the
                        // loop reaches it, whatever was selected before.
                        foreach (var wdg in Widgets)
                        {
                            if (!(wdg is IPOTradeWidgetViewModel))
                            {
                                wdg.IsVisible = false;
                            }
                            else
                            {
                                wdg.IsVisible = true;
                                SelectedIndex = 0;
                            }
                        }
                    }
                    else // 其他类型账户权限屏蔽
                    {
                        // Any other account type shows every widget again, which undoes
                        // restrictions left by a previous account.
                        foreach (var wdg in Widgets)
                        {
                            wdg.IsVisible = true;
                        }
                    }
                }
            }
            else // 其他情况一律不过滤用户权限
            {
                // With no current account all widgets are shown; before InitWidgets this branch
                // does nothing because Widgets is still null.
                if (Widgets != null)
                {
                    foreach (var wdg in Widgets)
                    {
                        wdg.IsVisible = true;
                    }
                }
            }
        }

        /// <summary>
        /// 当前选中的交易主窗体,包括委托,申购......
        /// </summary>
        public FjyTradeWidgetBaseViewModel CurrentSelectedWidget
        {
            get => _CurrentSelectedWidget; set
            {
                if (_CurrentSelectedWidget != value)
                {
                    _CurrentSelectedWidget = value;

                    // Both derived flags are recomputed on every selection change, so each one is
                    // true only while its own widget is selected.
                    if (_CurrentSelectedWidget is VoteTradeWidgetViewModel)
                    {
                        CurrentWidgetIsVote = true;

                        // The vote query runs only while the vote widget reports IsInited as
                        // false, so reselecting an initialised vote widget does not query again.
                        if (!(_CurrentSelectedWidget as VoteTradeWidgetViewModel).IsInited)
                        {
                            (_CurrentSelectedWidget as VoteTradeWidgetViewModel)?.QueryVoteInfoCommand.Execute(null);
                        }
                    }
                    else
                    {
                        CurrentWidgetIsVote = false;
                    }


                    // 判断是否股权转让窗口
                    if (_CurrentSelectedWidget is ShareTransferTradeWidgetViewModel)
                    {
                        IsShareTransferTradeWidget = true;
                    }
                    else
                    {
                        IsShareTransferTradeWidget = false;
                    }

                    // The notification is raised after the derived flags have been updated, so
                    // listeners of CurrentSelectedWidget already see matching flag values.
                    OnPropertyChanged(nameof(CurrentSelectedWidget));
                }
            }
        }
        /// <summary>
        /// 当前选中的视图索引下标
        /// </summary>
        public int SelectedIndex
        {
            get => _SelectedIndex; set
            {
                if (_SelectedIndex != value)
                {
                    _SelectedIndex = value;
                    OnPropertyChanged(nameof(SelectedIndex));
                }
            }
        }
        /// <summary>
        /// 当前选择的是不是投票
        /// </summary>
        public bool CurrentWidgetIsVote
        {
            get { return _CurrentWidgetIsVote; }
            set
            {
                if (_CurrentWidgetIsVote != value)
                {
                    this._CurrentWidgetIsVote = value;
                    OnPropertyChanged("CurrentWidgetIsVote");
                }
            }
        }

        /// <summary>
        /// 创建账户综合信息对象
        /// </summary>
        /// <returns>创建的账户综合信息对象</returns>
        public override AccountComprehensiveInfoViewModel CreateAccountComprehensiveInfo()
        {
            // Supplies FjyAccountComprehensiveInfoViewModel as the account info object this view
            // model works with.
            return new FjyAccountComprehensiveInfoViewModel();
        }
    }
}
