/*
 * Dialog view model for choosing two gold spot codes, which are stored together in the
 * GoldSpotCodes configuration entry as one comma-separated string. The constructor reads that
 * entry and splits it into the two codes. ConfirmCommand writes them back in the same form, raises
 * ConfirmEvent and then closes the dialog.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using ResourcesHelper = System.ResourcesHelper;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class SetGoldSpotMarketViewModel : CloseableViewModel
    {
        private string _GoldSpotCode1;
        private string _GoldSpotCode2;
        /// <summary>
        /// The setters raise PropertyChanged only when the value actually changes, so assigning the
        /// same code again is silent.
        /// </summary>
        public string GoldSpotCode1
        {
            get { return _GoldSpotCode1; }
            set
            {
                if (_GoldSpotCode1 != value)
                {
                    _GoldSpotCode1 = value;
                    OnPropertyChanged(nameof(GoldSpotCode1));
                }
            }
        }

        public string GoldSpotCode2
        {
            get { return _GoldSpotCode2; }
            set
            {
                if (_GoldSpotCode2 != value)
                {
                    _GoldSpotCode2 = value;
                    OnPropertyChanged(nameof(GoldSpotCode2));
                }
            }
        }

        public event EventHandler ConfirmEvent;

        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand((param) =>
                    {
                        // Joins the codes with a comma: codes A and B store A,B. A null code
                        // contributes nothing, so a null first code and B store ,B.
                        WHelper.ModifyConfiguration("GoldSpotCodes", GoldSpotCode1 + "," + GoldSpotCode2);
                        // ConfirmEvent is raised after the configuration write, so handlers that
                        // read GoldSpotCodes see the new value. It is also raised before
                        // CloseCommand runs.
                        ConfirmEvent?.Invoke(this, new EventArgs()); CloseCommand.Execute(null);
                    });
                }
                return _ConfirmCommand;
            }
        }

        public SetGoldSpotMarketViewModel()
        {
            var goldSpotCodes = WHelper.GetConfigByKey("GoldSpotCodes");
            // A blank entry leaves both codes null. Otherwise the value needs a comma, because the
            // second code is read by index 1.
            if (!goldSpotCodes.IsNullOrEmptyOrWhiteSpace())
            {
                GoldSpotCode1 = goldSpotCodes.Split(',')[0];
                GoldSpotCode2 = goldSpotCodes.Split(',')[1];
            }
        }
    }
}
