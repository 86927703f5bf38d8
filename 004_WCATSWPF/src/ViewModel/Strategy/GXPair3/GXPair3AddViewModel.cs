/*
 * Backs the dialog that creates an instance with a long leg and a short leg, and remembers the
 * accounts and trade sides of the last successful add in static fields so the next dialog starts
 * from them. The constructor reads those fields to preset a fresh GXPair3ParamEx. AddStrategy
 * writes them back after the base add succeeds. CreateInstance copies the edited parameters into a
 * new instance view model. When the dialog is used to edit parameters, ChangeParamCommand notifies
 * subscribers and closes the dialog instead of adding.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mime;
using System.Runtime.InteropServices.ComTypes;
using System.Threading.Channels;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.GYT0;

namespace WCATSWPF.ViewModel.Strategy.GXPair3
{
    public class GXPair3AddViewModel : StrategyAddViewModel
    {
        /// <summary>
        /// These fields are static, so every dialog of this type shares them for the life of the
        /// process; an empty value means nothing has been remembered yet, and the constructor then
        /// keeps the default.
        /// </summary>
        private static string _LastestAccountLong = string.Empty;
        private static string _LastestAccountTypeLong = string.Empty;
        private static string _LastestTradeSideLong = string.Empty;

        private static string _LastestAccountShort = string.Empty;
        private static string _LastestAccountTypeShort = string.Empty;
        private static string _LatestTradeSideShort = string.Empty;

        #region 属性

        private GXPair3ParamEx _Param;
        public GXPair3ParamEx Param
        {
            get { return _Param; }
            set { this.UpdateProperty(ref _Param, value); }
        }

        #region 界面权限相关

        private bool _IsJustViewing;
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

        private bool _IsForChangeParam;
        /// <summary>
        /// 是否用来修改参数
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

        private bool _IsCanChangeAccount = true;
        /// <summary>
        /// 账户是否可以改变
        /// </summary>
        public bool IsCanChangeAccount
        {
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

        #endregion

        #endregion

        #region 修改参数

        public event EventHandler ChangeParamEvent;

        private ICommand _ChangeParamCommand;
        public ICommand ChangeParamCommand
        {
            get
            {
                // The command is created once and cached. The event is raised before CloseCommand
                // runs, so subscribers read Param while the dialog is still open; the command is
                // enabled only while the base class's input precheck passes.
                return _ChangeParamCommand = _ChangeParamCommand ?? new RelayCommand(param =>
                {
                    ChangeParamEvent?.Invoke(this, new EventArgs());
                    CloseCommand.Execute(null);
                },
                param => PrevCheckInputValide());
            }
        }

        #endregion

        #region 构造函数

        public GXPair3AddViewModel()
        {
            Param = new GXPair3ParamEx();
            // A remembered account is restored only when both account and type are non-empty and
            // the existence check passes, so an account that is no longer offered is skipped
            // rather than selected.
            if (!string.IsNullOrEmpty(_LastestAccountLong) && !string.IsNullOrEmpty(_LastestAccountTypeLong))
            {
                if (Param.AccountComprehensiveInfoLong.IsAccountExist(_LastestAccountLong,_LastestAccountTypeLong))
                {
                    Param.AccountComprehensiveInfoLong.SetAccount(_LastestAccountLong, _LastestAccountTypeLong);
                }
            }
            if (!string.IsNullOrEmpty(_LastestAccountShort) && !string.IsNullOrEmpty(_LastestAccountTypeShort))
            {
                if (Param.AccountComprehensiveInfoLong.IsAccountExist(_LastestAccountShort, _LastestAccountTypeShort))
                {
                    Param.AccountComprehensiveInfoShort.SetAccount(_LastestAccountShort, _LastestAccountTypeShort);
                }
            }
            if (!string.IsNullOrEmpty(_LastestTradeSideLong))
            {
                Param.TradeSideLong = _LastestTradeSideLong;
            }
            // With no remembered short side, "B" is preselected only if the side list offers it;
            // otherwise the side stays as GXPair3ParamEx initialises it.
            if (!string.IsNullOrEmpty(_LatestTradeSideShort))
            {
                Param.TradeSideShort = _LatestTradeSideShort;
            }
            else
            {
                if (Param.TradeSideListShort.Contains("B"))
                {
                    Param.TradeSideShort = "B";
                }
            }
        }

        #endregion

        #region 基类抽象方法实现 & 覆盖

        protected override bool AddStrategy(bool start, out StrategyInstanceViewModel outInstance)
        {
            // The long and short settings are remembered only when the base add reports success,
            // so a failed add leaves the previous defaults for the next dialog.
            var ret = base.AddStrategy(start, out outInstance);

            if (ret)
            {
                _LastestAccountLong = Param.AcctLong;
                _LastestAccountTypeLong = Param.AcctTypeLong;
                _LastestTradeSideLong = Param.TradeSideLong;

                _LastestAccountShort = Param.AcctShort;
                _LastestAccountTypeShort = Param.AcctTypeShort;
                _LatestTradeSideShort = Param.TradeSideShort;
            }

            return ret;
        }

        public override StrategyInstanceViewModel CreateInstance()
        {
            // The new instance's Param is filled from this dialog's Param through CopyTo.
            GXPair3InstanceViewModel instance = new GXPair3InstanceViewModel();
            Param.CopyTo(instance.Param);
            return instance;
        }

        public override int GetInputCode()
        {
            // Param.Check runs for its own effects, and the result is always 0, the only code this
            // class returns; InitCodeToMsgDic therefore maps no codes to messages.
            Param.Check();
            return 0;
        }

        protected override Dictionary<int, string> InitCodeToMsgDic()
        {
            return new Dictionary<int, string>()
            {

            };
        }

        #endregion
    }
}
