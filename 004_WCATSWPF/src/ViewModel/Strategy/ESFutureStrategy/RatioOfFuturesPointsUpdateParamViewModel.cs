/*
 * Drives the edit dialog for a ratio-of-futures-points order. It holds two trade-leg view models
 * with opposite sides, a target quantity, a completion ratio and a confirm command. The command is
 * enabled only while both legs report valid input. When it runs, it checks the quantity, the ratio
 * and the replace counts in turn and stops at the first failure with a message; if all checks
 * pass, it raises ConfirmEvent and closes the dialog.
 */
using System;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.ESFutureStrategy;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    public class RatioOfFuturesPointsUpdateParamViewModel : CloseableViewModel
    {
        public bool IsBuyCall { get; private set; } = true;

        public RatioOfFuturesPointsUpdateParamViewModel(bool isBuyCall)
        {
            IsBuyCall = isBuyCall;
            // isBuyCall sets the call leg's side and the put leg always gets the opposite, so one
            // leg buys and the other sells; both titles are resource keys.
            CallTradeParam = new RatioOfFuturesPointsTradeParamViewModelEx(IsBuyCall)
            {
                Title = "Res_CallUnderlying",
            };
            PutTradeParam = new RatioOfFuturesPointsTradeParamViewModelEx(!IsBuyCall)
            {
                Title = "Res_PutUnderlying",
            };

        }

        /// <summary>
        /// 期货-买信息；借券-买信息
        /// </summary>
        private RatioOfFuturesPointsTradeParamViewModelEx _CallTradeParam;
        public RatioOfFuturesPointsTradeParamViewModelEx CallTradeParam
        {
            get => _CallTradeParam;
            set
            {
                if (_CallTradeParam != value)
                {
                    _CallTradeParam = value;
                    OnPropertyChanged("CallTradeParam");
                }
            }
        }

        /// <summary>
        /// 期货-卖信息；借券-卖信息
        /// </summary>
        private RatioOfFuturesPointsTradeParamViewModelEx _PutTradeParam;
        public RatioOfFuturesPointsTradeParamViewModelEx PutTradeParam
        {
            get => _PutTradeParam;
            set
            {
                if (_PutTradeParam != value)
                {
                    _PutTradeParam = value;
                    OnPropertyChanged("PutTradeParam");
                }
            }
        }

        /// <summary>
        /// 期货-卖数据
        /// </summary>
        private int _PutTargetQty = 1;
        /// <summary>
        /// Starts at 1; confirmation rejects zero and negative values.
        /// </summary>
        public int PutTargetQty
        {
            get => _PutTargetQty;
            set
            {
                if (_PutTargetQty != value)
                {
                    _PutTargetQty = value;
                    OnPropertyChanged(nameof(PutTargetQty));
                }
            }
        }


        /// <summary>
        /// 完成比
        /// </summary>
        private int _CallCompleteRatio = 100;
        /// <summary>
        /// Percentage that starts at 100; confirmation accepts 0 through 100 inclusive, so 101 or
        /// -1 shows a message and keeps the dialog open.
        /// </summary>
        public int CallCompleteRatio
        {
            get => _CallCompleteRatio;
            set
            {
                if (_CallCompleteRatio != value)
                {
                    _CallCompleteRatio = value;
                    OnPropertyChanged(nameof(CallCompleteRatio));
                }
            }
        }

        /// <summary>
        /// Raised only after every check in ConfirmCommand has passed, just before the dialog
        /// closes.
        /// </summary>
        public event EventHandler ConfirmEvent;
        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    // The checks run in order and only the first failing one is reported; for
                    // example, PutTargetQty 0 together with a ratio of 150 shows only the quantity
                    // message.
                    _ConfirmCommand = new RelayCommand(param =>
                    {
                        if (PutTargetQty <= 0)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputValidOrderQuantity"), ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                        else if (CallCompleteRatio < 0 || CallCompleteRatio > 100)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_CompletionRatioMustBe0100"), ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                        else if (CallTradeParam.NumReplace > CallTradeParam.MaxReplaceNum || PutTradeParam.NumReplace > PutTradeParam.MaxReplaceNum)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheNumberOfWithdrawalAndCompensationCannotExceed", WordsType.FrameWork) + CallTradeParam.MaxReplaceNum + ResourcesHelper.GetResource("Res_Second_Ci",WordsType.Common), ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                        else
                        {
                            // Confirmation is delivered while the dialog is still open;
                            // CloseCommand runs only after all handlers have returned.
                            ConfirmEvent?.Invoke(this, new EventArgs());
                            CloseCommand.Execute(null);
                        }
                    }, o =>
                    {
                        // The confirm action stays unavailable until both legs validate.
                        return IsInputCompleted();

                    });
                }

                return _ConfirmCommand;
            }
        }

        /// <summary>
        /// A CheckValide result of 0 counts as valid; any other value from either leg makes the
        /// input incomplete.
        /// </summary>
        private bool IsInputCompleted()
        {
            // 检查下单数据是否都输入完整
            if (CallTradeParam.CheckValide() == 0 && PutTradeParam.CheckValide() == 0)
            {
                return true;
            }
            return false;
        }
    }
}
