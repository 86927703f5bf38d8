/*
 * Dialog view model for editing GPDX parameters. It owns a GPDXParamToUpdateEx that the view binds
 * to. ChangeParamCommand validates that object, raises ChangeParamEvent so listeners can take the
 * values, and then closes the dialog. When validation fails, a reminder message appears and the
 * dialog stays open.
 */
using System;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.GPDX
{
    public class GPDXParamUpdateViewModel : CloseableViewModel
    {
        #region commands
        System.Windows.Input.ICommand _ChangeParamCommand;
        public System.Windows.Input.ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                {
                    _ChangeParamCommand = new RelayCommand(
                                                    param =>
                                                    {
                                                        // The event is raised before CloseCommand, so
                                                        // handlers run while ParamViewModel still holds the
                                                        // entered values.
                                                        if (CheckValide())
                                                        {
                                                            if(ChangeParamEvent != null)
                                                            {
                                                                ChangeParamEvent(this, new EventArgs());
                                                            }
                                                            this.CloseCommand.Execute(null);
                                                        }
                                                    },
                                                    param =>
                                                    {
                                                        // The command is always enabled, and input is
                                                        // checked on execute instead, so the user gets a
                                                        // message rather than a disabled button.
                                                        return true;
                                                    });
                }
                return _ChangeParamCommand;
            }
        }
        #endregion
        #region events
        public event EventHandler ChangeParamEvent;
        #endregion
        #region members
        GPDXParamToUpdateEx _ParamViewModel;
        #endregion

        #region properties
        public GPDXParamToUpdateEx ParamViewModel
        {
            private set
            {
                if (_ParamViewModel != value)
                {
                    _ParamViewModel = value;
                    OnPropertyChanged("ParamViewModel");
                }
            }
            get
            {
                return _ParamViewModel;
            }
        }
        #endregion

        #region construcotr
        public GPDXParamUpdateViewModel()
            : base()
        {
            Init();
        }
        #endregion

        #region methods
        void Init()
        {
            this.ParamViewModel = new GPDXParamToUpdateEx();
        }
        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, so each attempt shows only
        /// one message. A new editor has StopClosePnl at NaN with "yes" chosen. The user must
        /// either enter a value of 0 or less (-500 passes, 10 fails) or choose "no", which sets it
        /// to 0.
        /// </summary>
        private bool CheckValide()
        {
            if(Double.IsNaN(ParamViewModel.SpreadThreshold))
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputScaleThreshold"),
                                        ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            // A quantity of zero or below is rejected.
            if (ParamViewModel.EachOrderQty <= 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputSingleOrderQuantitiy"),
                                       ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            if(Double.IsNaN(ParamViewModel.StopClosePnl) || ParamViewModel.StopClosePnl > 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputAtuoStopLossProfitValueShouldBeLessThan0"),
                                       ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            return true;
        }
        #endregion
    }
}
