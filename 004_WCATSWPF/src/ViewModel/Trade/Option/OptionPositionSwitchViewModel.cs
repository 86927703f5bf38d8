/*
 * Lets a user convert short call option positions between normal and covered form. Two position
 * views over the current account, one for Direction "1" and one for Direction "2", are rebuilt
 * after each account change. The selected tab and the views' current rows feed CurrentPosition,
 * which enables the switch button. A double-click or the button maps the position to a mode and
 * looks up the matching combination type among those the base class holds. It then opens a modal
 * packing window, and a successful pack goes to OnPackSuccess.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class OptionPositionSwitchViewModel : OptionCombinationViewModel
    {
        /// <summary>
        /// 监听普通、备兑切换时，持仓View的状态改变
        /// </summary>
        #region View

        /// <summary>
        /// 备兑合约持仓
        /// </summary>
        AccountOptionPositionView coveredCallShortPositionView;
        /// <summary>
        /// Shown on tab 1; its rows are the short calls with Direction "2".
        /// </summary>
        public AccountOptionPositionView CoveredCallShortPositionView
        {
            get { return coveredCallShortPositionView; }
            set { UpdateProperty(ref coveredCallShortPositionView, value); }
        }
        /// <summary>
        /// 普通合约持仓
        /// </summary>
        AccountOptionPositionView normalCallShortPositinView;
        /// <summary>
        /// Shown on tab 0; its rows are the short calls with Direction "1".
        /// </summary>
        public AccountOptionPositionView NormalCallShortPositinView
        {
            get { return normalCallShortPositinView; }
            set { UpdateProperty(ref normalCallShortPositinView, value); }
        }
        #endregion

        OCOrderUpdateCollectionViewModel oUCollection;
        /// <summary>
        /// Replaced after an account change only when the order manager dictionary has an entry for
        /// CurrentKey.
        /// </summary>
        public OCOrderUpdateCollectionViewModel OUCollection
        {
            get { return oUCollection; }
            set { UpdateProperty(ref oUCollection, value); }
        }

        /// <summary>
        /// 0 selects the normal view and 1 the covered view. Any other value leaves CurrentPosition
        /// null and makes SwitchCommand do nothing.
        /// </summary>
        int tabSelectedIndex;
        public int TabSelectedIndex
        {
            get { return tabSelectedIndex; }
            set { UpdateProperty(ref tabSelectedIndex, value); }
        }


        #region 命令
        /// <summary>
        /// 鼠标双击持仓：策略转换
        /// </summary>
        ICommand _LeftDoubleClickCommand;
        public ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    // The bound object chooses the mode by reference comparison with the two view
                    // properties. A view from before the last account change matches neither, so
                    // that double-click does nothing.
                    _LeftDoubleClickCommand = new RelayCommand(new System.Action<object>((o) =>
                    {
                        if (o is AccountOptionPositionView)
                        {
                            AccountOptionPositionView view = o as AccountOptionPositionView;
                            if (view == CoveredCallShortPositionView)
                            {
                                //备兑转普通
                                DoSwitch(OptionOperateMode.CoveredToNormal, view.CurrentItem as AccountOptionPositionViewModel);
                            }
                            else if (view == NormalCallShortPositinView)
                            {
                                //普通转备兑
                                DoSwitch(OptionOperateMode.NormalToCovered, view.CurrentItem as AccountOptionPositionViewModel);
                            }
                        }
                    }));
                }
                return _LeftDoubleClickCommand;
            }
        }

        /// <summary>
        /// 策略转换按钮
        /// </summary>
        ICommand _SwitchCommand;
        public ICommand SwitchCommand
        {
            get
            {
                if (_SwitchCommand == null)
                {
                    _SwitchCommand = new RelayCommand(new System.Action<object>((param) =>
                    {
                        // Reads the view's current row again at execution time instead of using
                        // CurrentPosition.
                        if (TabSelectedIndex == 0)
                        {
                            //普通转备兑
                            DoSwitch(OptionOperateMode.NormalToCovered, NormalCallShortPositinView.CurrentItem as AccountOptionPositionViewModel);
                        }
                        else if (TabSelectedIndex == 1)
                        {
                            //备兑转普通
                            DoSwitch(OptionOperateMode.CoveredToNormal, CoveredCallShortPositionView.CurrentItem as AccountOptionPositionViewModel);
                        }
                    }), new System.Predicate<object>((param) =>
                    {
                        // CurrentPosition follows the tab and the views' current rows.
                        return CurrentPosition != null;
                    }));
                }
                return _SwitchCommand;
            }
        }
        #endregion
        #region LayoutRegion info
        /// <summary>
        /// Adds nothing to the base count.
        /// </summary>
        public override int LayoutRegionCount
        {
            get
            {
                int count = base.LayoutRegionCount;
                return count;
            }
        }
        AccountOptionPositionViewModel currentPosition;
        /// <summary>
        /// Recomputed whenever the tab or either view's current row changes; SwitchCommand's
        /// CanExecute reads it.
        /// </summary>
        public AccountOptionPositionViewModel CurrentPosition
        {
            get { return currentPosition; }
            set { UpdateProperty(ref currentPosition, value); }
        }
        #endregion

        public OptionPositionSwitchViewModel(string exchange) : base(exchange)
        {
            // Lets the TabSelectedIndex change notification recompute CurrentPosition.
            this.PropertyChanged += OptionPositionSwitchViewModel_PropertyChanged;
        }

        private void OptionPositionSwitchViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TabSelectedIndex")
            {
                CurrentPosition = GetCurrentPosition();
            }
        }

        protected override async Task OnAccountChanged()
        {
            // The base account handling finishes before the views are rebuilt from the current
            // account.
            await base.OnAccountChanged();
            // Awaiting the dispatcher operation means this task completes only after the views,
            // CurrentPosition and the order list are replaced on the UI thread.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                NormalCallShortPositinView = CreateCallShortPositionView(false);
                CoveredCallShortPositionView = CreateCallShortPositionView(true);
                // Handlers are attached to each newly built view, so CurrentPosition follows the
                // row selected in either view.
                NormalCallShortPositinView.CurrentChanged += NormalCallShortPositinView_CurrentChanged;
                CoveredCallShortPositionView.CurrentChanged += CoveredCallShortPositionView_CurrentChanged;
                CurrentPosition = GetCurrentPosition();
                // The account's switch orders, as the combination margin page lists its orders.
                if (OrderUpdateMngDic.TryGetValue(CurrentKey, out var ocOrderUpdateMng))
                {
                    OUCollection = new OCOrderUpdateCollectionViewModel(ocOrderUpdateMng.SubOrders(), ocOrderUpdateMng.GetCollectionSynchronizationLock(), OptionCombinationTypes);
                    OUCollection.CheckedOrderText = EnhanceOrderUpdateCollectionViewModelEx._OrderAllText;
                }
                // Runs whether or not an order manager matched CurrentKey.
                RefreshOrderUpdateCommand.Execute(null);
            }), new object[] { });
        }

        /// <summary>
        /// Returns null until both views exist, for example before the first account change
        /// completes, which keeps SwitchCommand disabled.
        /// </summary>
        private AccountOptionPositionViewModel GetCurrentPosition()
        {
            if (NormalCallShortPositinView == null || CoveredCallShortPositionView == null)
            {
                return null;
            }
            if (TabSelectedIndex == 0)
            {
                return NormalCallShortPositinView.CurrentItem as AccountOptionPositionViewModel;
            }
            else if (TabSelectedIndex == 1)
            {
                return CoveredCallShortPositionView.CurrentItem as AccountOptionPositionViewModel;
            }
            return null;
        }

        private void NormalCallShortPositinView_CurrentChanged(object sender, System.EventArgs e)
        {
            CurrentPosition = GetCurrentPosition();
        }

        private void CoveredCallShortPositionView_CurrentChanged(object sender, System.EventArgs e)
        {
            CurrentPosition = GetCurrentPosition();
        }

        protected override bool CombinationTypeFilter(OptionCombinationTypeViewModel ocType)
        {
            // Keeps only the to-covered and to-normal codes and rejects a null entry.
            return ocType != null &&
                (ocType.OptionCombinationCode == _OptionCombinationCodeToCovered || ocType.OptionCombinationCode == _OptionCombinationCodeToNormal);
        }

    
        protected AccountOptionPositionView CreateCallShortPositionView(bool isCovered)
        {
            AccountOptionPositionView view = null;
            // Without an account the result is a view over a new empty list, so bindings still
            // receive a view object.
            if (AccountComprehensiveInfo.CurrentAccount == null)
            {
                view = AccountOptionPositionView.CreatePositionView(
                    new List<object>(), new object());
            }
            else
            {
                string acctType = AccountComprehensiveInfo.CurrentAccount.AcctType;
                string acct = AccountComprehensiveInfo.CurrentAccount.Account;
                // The filter keeps this account's rows that are options on this page's exchange
                // with OptionType "C". It requires Direction "1" for the normal view and "2" for
                // the covered view.
                view = CATSAssetAdapter.Singleton.CreatePositionView(acct, acctType, (item) =>
                {
                    AssetBaseInfo asset = item as AssetBaseInfo;
                    if (asset.Account == acct && asset.AccountType == acctType)
                    {
                        AccountOptionPositionViewModel pos = asset as AccountOptionPositionViewModel;
                        var direction = "1";
                        if (isCovered)
                        {
                            direction = "2";
                        }
                        return pos != null && pos.Exchange == Exchange && 
                             // 这里去掉对TradeHoldType的限制，因为港股期权的为X，而不是M，导致transfer window里面不显示港股期权的持仓
                             pos.OptionType == "C" && pos.Direction == direction;
                    }
                    return false;
                }) as AccountOptionPositionView;
            }
            return view;
        }

        /// <summary>
        /// Checks run in order: a selected position, a known mode, then a combination type with
        /// that mode's code. Each failure shows a message or writes an error log and stops.
        /// </summary>
        private void DoSwitch(OptionOperateMode mode, AccountOptionPositionViewModel pos)
        {
            #region 是否选中持仓
            if (pos == null)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectPosition"), ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            } 
            #endregion
            #region 当前选择的模式
            string SelectedOptionCombinationCode = string.Empty;

            string jysMode = string.Empty;
            if (mode == OptionOperateMode.NormalToCovered)
            {
                SelectedOptionCombinationCode = _OptionCombinationCodeToCovered;
            }
            else if (mode == OptionOperateMode.CoveredToNormal)
            {
                SelectedOptionCombinationCode = _OptionCombinationCodeToNormal;
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Error,
                   string.Format("DoSwitch failed, Invalid mode: {0}", mode));
                return;
            }
            OptionCombinationTypeViewModel selectedOptionCombinationType = OptionCombinationTypes.FirstOrDefault(x => x.OptionCombinationCode == SelectedOptionCombinationCode);
            #endregion
            // Assigned before the null check, so a failed lookup also clears any type chosen
            // earlier.
            SelectedOptionCombinationType = selectedOptionCombinationType;
            if (selectedOptionCombinationType == null)
            {
                string modeName = string.Empty;
                if (mode == OptionOperateMode.NormalToCovered)
                {
                    modeName = ResourcesHelper.GetResource("Res_GeneralConversion");
                }
                else if (mode == OptionOperateMode.CoveredToNormal)
                {
                    modeName = ResourcesHelper.GetResource("Res_ConversionFromReserveToGeneral");
                }
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheMarketDoesNotSupportIt", WordsType.AppendSpace) + modeName, ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }
            ShowSwitchWindow(mode, pos);
        }

        /// <summary>
        /// Reads the shared SelectedOptionCombinationType rather than a parameter, so it repeats
        /// the account and type checks itself.
        /// </summary>
        private void ShowSwitchWindow(OptionOperateMode mode, AccountOptionPositionViewModel pos)
        {
            if (AccountComprehensiveInfo.CurrentAccount == null)
            {
                //prompt[errcode]={请先选择期权交易账户}
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectOptionsTradingAccount"), ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }
            if (SelectedOptionCombinationType == null)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_CanTSupportThisFunctionAtThisMarket"), ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }
            // The packing model receives the account, the type and the mode, and its first leg
            // starts on the position the user picked.
            PackOptionCombinationViewModel contentModel 
                = new PackOptionCombinationViewModel(CurrentAcctType, CurrentAcct, SelectedOptionCombinationType, mode);
            //设置第一腿的合约选择
            contentModel.FirstLeg.SelectedPosition = pos;

            var window = new DefaultWindow()
            {
                Title = SelectedOptionCombinationType.OptionCombinationName,
                Content = contentModel,
                ContentTemplate = Application.Current.Resources["_PackOptionCombinationDataTemplateForSwitch"] as DataTemplate,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ResizeMode = ResizeMode.NoResize,
                Width = 360,
                Height = 240,
            };
            // The model's RequestClose closes the window, and PackSuccessEvent hands the packing
            // model to OnPackSuccess.
            contentModel.RequestClose += (o,s) =>
            {
                window.Close();
            };
            contentModel.PackSuccessEvent += (o, e) =>
            {
                OnPackSuccess(o as PackOptionCombinationViewModel);
            };
            // ShowDialog blocks until the window closes, so the double-click or button handler
            // returns only then.
            window.ShowDialog();
        }
    }
}
