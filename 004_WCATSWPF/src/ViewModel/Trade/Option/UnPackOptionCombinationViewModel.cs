/*
 * Collects a quantity for splitting an option combination position and sends the split request.
 * The constructor copies the position's account, combination and leg fields into a request marked
 * "OCS". The user then sets OrderQty and runs UnPackCommand. The command checks the quantity,
 * awaits the adapter call, then on the UI thread either shows the returned error or raises
 * UnPackSuccessEvent and closes the view. IsUnPacking keeps a second request from being sent while
 * one is outstanding.
 */
using CATSBizManager_CSharp;
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class UnPackOptionCombinationViewModel : CloseableViewModel
    {
        private PackOrUnPackOptionCombinationReq UnPackReq { get; set; }

        public int EnableQty { get; set; }

        public string CombinationName { get; set; } = string.Empty;

        private int orderQty = 0;
        public int OrderQty
        {
            get => this.orderQty;
            set => this.UpdateProperty(ref this.orderQty, value);
        }

        public UnPackOptionCombinationViewModel(OptionCombinationPositionViewModel position)
        {
            FillWithPos(position);
        }

        private void FillWithPos(OptionCombinationPositionViewModel position)
        {
            // With a null position no request is built, and CheckValide then returns false without
            // a message, so the command does nothing.
            if (position == null)
            {
                return;
            }
            this.UnPackReq = new PackOrUnPackOptionCombinationReq();
            // "OCS" is the same side value that the unpack order filter selects.
            this.UnPackReq.optionCombinationBS = "OCS";

            this.UnPackReq.acctType = position.AcctType;
            this.UnPackReq.acct = position.Acct;
            this.UnPackReq.optionCombinationCode = position.OptionCombinationCode;
            this.UnPackReq.optionCombinationID = position.OptionCombinationID;
            this.UnPackReq.firstOptionCode = position.FirstOptionCode;
            this.UnPackReq.firstOptionHoldType = position.FirstOptionHoldType;
            this.UnPackReq.secondOptionCode = position.SecondOptionCode;
            this.UnPackReq.secondOptionHoldType = position.SecondOptionHoldType;

            this.CombinationName = position.OptionCombinationName;
            // The available amount of the position becomes the upper bound that CheckValide
            // allows.
            this.EnableQty = position.EnableAmount;
        }

        /// <summary>
        /// Accepts quantities from 1 to EnableQty. E.g. with EnableQty 5, an OrderQty of 0 shows
        /// the must-be-positive message, and 7 shows a message naming 7 and 5; both return false.
        /// </summary>
        private bool CheckValide()
        {
            if (this.UnPackReq == null)
                return false;
            if (OrderQty <= 0)
            {
                var ret = MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SplitQuantityMustBeGreaterThan0"),
                    ResourcesHelper.GetResource("Res_Remind"),
                    true);
                return false;
            }
            if (OrderQty > EnableQty)
            {
                var ret = MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SplitQuantity", WordsType.SpaceAfter) + $"{OrderQty}" +
                    ResourcesHelper.GetResource("Res_CannotBeGreaterThanDetachableQuantity", WordsType.SpaceBefore | WordsType.SpaceAfter) + $"{EnableQty}",
                    ResourcesHelper.GetResource("Res_Remind"),
                    true);
                return false;
            }
            return true;
        }

        private bool IsUnPacking = false;
        private ICommand _UnPackCommand;
        public ICommand UnPackCommand
        {
            get
            {
                if (this._UnPackCommand == null)
                {
                    // Both the execute check and the can-execute check test IsUnPacking, so a call
                    // that bypasses CanExecute still cannot start a second request.
                    this._UnPackCommand = new RelayCommand(param =>
                    {
                        if (!IsUnPacking)
                            DoUnPack();
                    },
                    param => !IsUnPacking);
                }
                return this._UnPackCommand;
            }
        }

        public event EventHandler UnPackSuccessEvent;

        private async void DoUnPack()
        {
            if (!CheckValide())
            {
                return;
            }
            // Set only after the checks pass, so a rejected quantity leaves the command available.
            IsUnPacking = true;
            // The quantity is copied into the request at send time, so the last value entered is
            // the one sent.
            UnPackReq.orderQty = OrderQty;
            var ret = await CATSAwaitAdapter.PackOrUnPackOptionCombination(UnPackReq);
            // The result is handled on the UI dispatcher because it shows message boxes and closes
            // the view.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // Any nonzero return code counts as a failure, and its error text is shown as
                // given.
                if (ret.nRetCode != 0)
                {
                    var msgbox = MessageBoxUtils.WPFMessageBox.Show(ret.sErrorMsg,
                        ResourcesHelper.GetResource("Res_Remind"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    // Cleared only on failure so the user can correct the quantity and send again;
                    // after success it stays set while the view closes.
                    IsUnPacking = false;
                    return;
                }
                // Subscribers are notified before the view closes.
                UnPackSuccessEvent?.Invoke(this, new EventArgs());
                this.CloseCommand.Execute(null);
            });
        }
    }
}
