/*
 * Backs the form that creates or edits a VolT0 strategy. It holds a VolT0ParamEx, checks it and
 * reports the result as numbered input codes, and copies it into a new VolT0InstanceViewModel. The
 * accounts and trade sides of the last successful add are kept in static fields that every
 * instance of this class shares, and the constructor restores them into each new form. A symbol
 * change pushes its exchange into both the long and the short account selectors.
 * IsCurrentTargetAmt decides whether the target amount or the target quantity is checked and kept,
 * and the other one is zeroed in the created instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.VolT0
{
    public class VolT0AddViewModel : StrategyAddViewModel
    {
        /// <summary>
        /// These six statics outlive any single form and are shared by all instances. They are
        /// written only after base.AddStrategy succeeds and read only in the constructor, so a form
        /// opened before any successful add starts with the plain defaults.
        /// </summary>
        private static string _LastestAccountLong = string.Empty;
        private static string _LastestAccountTypeLong = string.Empty;
        private static string _LastestTradeSideLong = string.Empty;
        private static string _LastestAccountShort = string.Empty;
        private static string _LastestAccountTypeShort = string.Empty;
        private static string _LatestTradeSideShort = string.Empty;

        private VolT0ParamEx _Param;

        public VolT0ParamEx Param
        {
            get { return _Param; }
            set { this.UpdateProperty(ref this._Param, value); }
        }

        /// <summary>
        /// When true, SwitchTargetTypeCommand cannot execute, so the amount/quantity choice is
        /// frozen while only viewing.
        /// </summary>
        private bool _IsJustViewing = false;
        public bool IsJustViewing
        {
            get { return _IsJustViewing; }
            set
            {
                if (_IsJustViewing != value)
                {
                    _IsJustViewing = value;
                    OnPropertyChanged(nameof(IsJustViewing));
                }
            }
        }

        private bool _IsForChangeParam = false;
        public bool IsForChangeParam
        {
            get { return _IsForChangeParam; }
            set
            {
                if (_IsForChangeParam != value)
                {
                    _IsForChangeParam = value;
                    OnPropertyChanged(nameof(IsForChangeParam));
                }
            }
        }

        private bool _IsCanChangeAccount = true;
        public bool IsCanChangeAccount
        {
            get { return _IsCanChangeAccount; }
            set
            {
                if (_IsCanChangeAccount != value)
                {
                    _IsCanChangeAccount = value;
                    OnPropertyChanged(nameof(IsCanChangeAccount));
                }
            }
        }

        private ICommand _ChangeParamCommand = null;
        public event System.EventHandler ChangeParamEvent;
        public ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                {
                    // Created once on first get. Executing it raises ChangeParamEvent, so a
                    // subscriber can read the edited Param before CloseCommand closes the window.
                    // The command is enabled only while the base PrevCheckInputValide check
                    // passes.
                    _ChangeParamCommand = new RelayCommand(
                        param =>
                        {
                            if (ChangeParamEvent != null)
                            {
                                ChangeParamEvent(this, new EventArgs());
                            }
                            //关闭窗口
                            this.CloseCommand.Execute(null);
                        },
                        param => this.PrevCheckInputValide());
                }
                return _ChangeParamCommand;
            }
        }

        private bool _IsCurrentTargetAmt = false;//使用当前的目标金额，否则目标股数
        public bool IsCurrentTargetAmt
        {
            get { return _IsCurrentTargetAmt; }
            set
            {
                if (_IsCurrentTargetAmt != value)
                {
                    _IsCurrentTargetAmt = value;
                    OnPropertyChanged(nameof(IsCurrentTargetAmt));
                }
            }
        }

        private ICommand _SwitchTargetTypeCommand = null;
        public ICommand SwitchTargetTypeCommand
        {
            get
            {
                if (_SwitchTargetTypeCommand == null)
                {
                    // Flips between an amount target and a quantity target. This choice decides
                    // which of codes 9 and 10 GetInputCode checks, and which target CreateInstance
                    // zeroes.
                    _SwitchTargetTypeCommand = new RelayCommand(
                        param =>
                        {
                            this.IsCurrentTargetAmt = !this.IsCurrentTargetAmt;
                        },
                        param => !this.IsJustViewing);
                }
                return _SwitchTargetTypeCommand;
            }
        }

        /// <summary>
        /// Builds a fresh Param and then lays the remembered long and short accounts and trade
        /// sides over it. An empty or whitespace symbol leaves the symbol unset.
        /// </summary>
        public VolT0AddViewModel(String symbol = "")
            : base()
        {
            this.Param = new VolT0ParamEx();
            //设置使用上一次的参数
            if (!string.IsNullOrEmpty(_LastestAccountLong) && !string.IsNullOrEmpty(_LastestAccountTypeLong))
            {
                if(this.Param.AccountComprehensiveInfoLong.IsAccountExist(_LastestAccountLong,_LastestAccountTypeLong))
                {
                    this.Param.AccountComprehensiveInfoLong.SetAccount(_LastestAccountLong, _LastestAccountTypeLong);
                }
            }
            if (!string.IsNullOrEmpty(_LastestAccountShort) && !string.IsNullOrEmpty(_LastestAccountTypeShort))
            {
                if (this.Param.AccountComprehensiveInfoLong.IsAccountExist(_LastestAccountShort, _LastestAccountTypeShort))
                {
                    this.Param.AccountComprehensiveInfoShort.SetAccount(_LastestAccountShort, _LastestAccountTypeShort);
                }
            }
            // Trade sides are restored whenever they are non-empty, with no further check.
            if (!string.IsNullOrEmpty(_LastestTradeSideLong))
            {
                this.Param.TradeSideLong = _LastestTradeSideLong;
            }
            if (!string.IsNullOrEmpty(_LatestTradeSideShort))
            {
                this.Param.TradeSideShort = _LatestTradeSideShort;
            }
            // The handler is attached before SymbolFull is assigned below, so any SymbolChanged
            // raised by that assignment already updates the account exchanges.
            this.Param.SymbolChanged += Param_SymbolChanged;

            if (!symbol.IsNullOrEmptyOrWhiteSpace()) //可以指定特定合约
            {
                this.Param.SymbolFull = symbol;
            }
        }

        /// <summary>
        /// Both sides share one symbol, so the exchange parsed from it is set on the long and the
        /// short account selectors alike.
        /// </summary>
        private void Param_SymbolChanged(string symbol)
        {
            string sExchange = WCATSWPF.Helper.WHelper.ExtractExchange(symbol);
            this.Param.AccountComprehensiveInfoLong.CurrentStockAccountExchange = sExchange;
            this.Param.AccountComprehensiveInfoShort.CurrentStockAccountExchange = sExchange;
        }
        protected override bool AddStrategy(bool start, out StrategyInstanceViewModel outInstance)
        {
            // The remembered values change only when the base add succeeds; a failed or cancelled
            // add keeps the previous ones.
            if (base.AddStrategy(start, out outInstance))
            {
                // 记住上一次账户
                _LastestAccountLong = Param.AcctLong;
                _LastestAccountTypeLong = Param.AcctTypeLong;
                _LastestTradeSideLong = Param.TradeSideLong;
                _LastestAccountShort = Param.AcctShort;
                _LastestAccountTypeShort = Param.AcctTypeShort;
                _LatestTradeSideShort = Param.TradeSideShort;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 创建VolT0InstanceViewModel实例
        /// </summary>
        public override StrategyInstanceViewModel CreateInstance()
        {
            // Copies all Param values into the new instance's Param, then clears the target not in
            // use. Example: with IsCurrentTargetAmt true, TargetAmt 50000 and TargetQty 300, the
            // instance gets TargetAmt 50000 and TargetQty 0.
            VolT0InstanceViewModel volt0Instance = new VolT0InstanceViewModel();
            // 参数
            Param.CopyTo(volt0Instance.Param);
            if (IsCurrentTargetAmt)
            {
                volt0Instance.Param.TargetQty = 0;
            }
            else
            {
                volt0Instance.Param.TargetAmt = 0;
            }
            return volt0Instance;
        }
        /// <summary>
        /// 空则返回0， 不空返回数字[1-n]
        /// </summary>
        public override int GetInputCode()
        {
            // The checks run in a fixed order and the first failure wins. A form missing both the
            // long account and the symbol reports 1, not 7, and 0 means every check passed. Each
            // non-zero code is a key of InitCodeToMsgDic.
            if (Param.AccountComprehensiveInfoLong.CurrentAccount == null)
            {
                return 1;
            }
            if (Param.AccountComprehensiveInfoShort.CurrentAccount == null)
            {
                return 2;
            }
            if (Param.StartTime == DateTime.MinValue)
            {
                return 3;
            }
            if (Param.EndTime == DateTime.MinValue)
            {
                return 4;
            }
            if (string.IsNullOrEmpty(Param.TradeSideLong))
            {
                return 5;
            }
            if (string.IsNullOrEmpty(Param.TradeSideShort))
            {
                return 6;
            }
            if (string.IsNullOrEmpty(Param.SymbolFull))
            {
                return 7;
            }
            if (Param.TargetRate <= 0)
            {
                return 8;
            }

            // Only the target chosen by IsCurrentTargetAmt must be positive. In amount mode a zero
            // TargetQty is accepted, and in quantity mode a zero TargetAmt is accepted.
            if (IsCurrentTargetAmt && Param.TargetAmt <= 0)
            {
                return 9;
            }
            if (!IsCurrentTargetAmt && Param.TargetQty <= 0)
            {
                return 10;
            }
            if (Param.MaxNetQty <= 0)
            {
                return 11;
            }
            if (Param.MaxLoss <= 0)
            {
                return 12;
            }

            return 0;
        }

        /// <summary>
        /// InputCode和Msg对应关系的字典
        /// </summary>
        protected override Dictionary<int, string> InitCodeToMsgDic()
        {
            // The values are resource keys, not display text, with one entry for each non-zero
            // code from GetInputCode. Adding a check there needs a matching entry here.
            return new Dictionary<int, string>()
            {
                {1,"Res_PleaseSelectLongTradingAccount"},
                {2,"Res_PleaseSelectShortTradingAccount"},
                {3,"Res_PleaseEnterTheStartTime"},
                {4,"Res_PleaseEnterTheEndTime"},
                {5,"Res_PleaseSelectTheDirectionOfMultiEntrustment"},
                {6,"Res_PleaseSelectTheDirectionOfShortOrder"},
                {7,"Res_PleaseInputStockCode"},
                {8,"Res_PleaseInputTheFollowingProportion"},
                {9,"Res_PleaseEnterTheTargetAmount"},
                {10,"Res_PleaseEnterTheTargetQuantity"},
                {11,"Res_PleaseInputTheMaximumOffsetQuantity"},
                {12,"Res_PleaseEnterTheMaximumLossAmount"}
            };
        }


    }
}
