/*
 * Backs the dialog that adds a TTrade strategy instance, or changes an existing one's parameters
 * when IsForChangeParam is set. The user picks an account from a list narrowed to valid stock or
 * credit accounts and fills in a TTradeParam. GetInputCode checks these in a fixed order, and
 * InitCodeToMsgDic maps each failing code to a resource key. CreateInstance builds a new instance
 * view model from the chosen account and a copy of the parameters. ChangeParamCommand instead
 * raises ChangeParamEvent so the owner can read Param, then closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Trade;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Strategy.TTrade
{
    /// <summary>
    /// 策略二：新增策略时显示界面的ViewModel
    /// </summary>
    public class TTradeAddViewModel : StrategyAddViewModel
    {
        /// <summary>
        /// 策略二参数
        /// </summary>
        private TTradeParam _Param;
        /// <summary>
        /// 策略二参数
        /// </summary>
        public TTradeParam Param
        {
            get => _Param;
            set => UpdateProperty(ref _Param, value);
        }

        /// <summary>
        /// 是否正在查看
        /// </summary>
        private bool _IsJustViewing;
        /// <summary>
        /// 是否正在查看
        /// </summary>
        public bool IsJustViewing
        {
            get => _IsJustViewing;
            set
            {
                if (_IsJustViewing != value)
                {
                    _IsJustViewing = value;
                    OnPropertyChanged(nameof(IsJustViewing));
                }
            }


        }

        /// <summary>
        /// 是否用于修改策略参数
        /// <para>如果是，界面上确定按钮变为修改参数</para>
        /// </summary>
        private bool _IsForChangeParam;
        /// <summary>
        /// 是否用于修改策略参数
        /// <para>如果是，界面上确定按钮变为修改参数</para>
        /// </summary>
        public bool IsForChangeParam
        {
            get => _IsForChangeParam;
            set
            {
                if (_IsForChangeParam != value)
                {
                    _IsForChangeParam = value;
                    OnPropertyChanged(nameof(IsForChangeParam));
                }
            }

        }



        /// <summary>
        /// 账户是否可更改
        /// </summary>
        private bool _IsCanChangeAccount = true;
        /// <summary>
        /// 账户是否可更改
        /// </summary>
        public bool IsCanChangeAccount
        {
            // Starts as true, so the account can be picked unless a caller turns this off.
            get => _IsCanChangeAccount;
            set
            {
                if (_IsCanChangeAccount != value)
                {
                    _IsCanChangeAccount = value;
                    OnPropertyChanged(nameof(IsCanChangeAccount));
                }
            }
        }
        /// <summary>
        /// 修改参数事件
        /// </summary>
        public event EventHandler ChangeParamEvent;

        /// <summary>
        /// 修改参数命令
        /// </summary>
        private ICommand _ChangeParamCommand;
        /// <summary>
        /// 修改参数命令
        /// </summary>
        public ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                {
                    // Created on first read and reused after that. Executing raises
                    // ChangeParamEvent before closing, so handlers can read Param and the account
                    // while the dialog is still open. The command is enabled only while
                    // PrevCheckInputValide from the base class returns true.
                    _ChangeParamCommand = new RelayCommand(
                                                        param =>
                                                        {
                                                            ChangeParamEvent?.Invoke(this, new EventArgs());
                                                            CloseCommand.Execute(null);
                                                        },
                                                        param =>
                                                        {
                                                            return PrevCheckInputValide();
                                                        }
                                                );
                }
                return _ChangeParamCommand;
            }
        }

        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get;
            private set;
        }

        public TTradeAddViewModel() : base()
        {
            // Uses the nested filtered account list, so only valid stock or credit accounts can be
            // chosen. Param starts as a new parameter set.
            AccountComprehensiveInfo = new T0AccountComprehensiveInfoViewModel();
            Param = new TTradeParam();
        }

        public override StrategyInstanceViewModel CreateInstance()
        {
            var result = new TTradeInstanceViewModel();
            // With no account selected, both account fields become empty strings rather than null.
            result.AccountType = AccountComprehensiveInfo.CurrentAccount?.AcctType ?? string.Empty;
            result.Account = AccountComprehensiveInfo.CurrentAccount?.Account ?? string.Empty;

            // Writes the parameters into the new instance's own Param object through CopyTo
            // instead of assigning this dialog's Param to it.
            Param.CopyTo(result.Param);

            return result;
        }

        public override int GetInputCode()
        {
            // Checks run in a fixed order and the first failure wins. For example, with an account
            // chosen and StartTime set but EndTime still DateTime.MinValue, the result is 3. Zero
            // means every check passed.
            if (AccountComprehensiveInfo.CurrentAccount == null)
            {
                return 1;
            }

            // DateTime.MinValue marks a time that has not been entered.
            if (Param.StartTime == DateTime.MinValue)
            {
                return 2;
            }

            if (Param.EndTime == DateTime.MinValue)
            {
                return 3;
            }

            return 0;
        }

        protected override Dictionary<int, string> InitCodeToMsgDic()
        {
            // Keys match the codes returned by GetInputCode. Code 0 has no entry because it means
            // the input is valid.
            return new Dictionary<int, string>()
            {
                [1] = "Res_PleaseSelectTradingAccount",
                [2] = "Res_PleaseEnterTheStartTime",
                [3] = "Res_PleaseEnterTheEndTime"
            };
        }

        public class T0AccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
        {
            /// <summary>
            /// Keeps an account only when it is valid and its type is a stock or credit account
            /// type.
            /// </summary>
            protected override bool AccountFilter(ModelAccount account)
            {
                return account.IsAccountValide
                    && (CATSBizBase.IsStockAcct(account.AcctType) || CATSBizBase.IsCreditAcct(account.AcctType));
            }
        }
    }
}
