/*
 * Provides a closeable view model whose confirm command records the chosen investor, closes itself
 * and notifies listeners.
 */
using System;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class InvestorConfirmViewModel : CloseableViewModel
    {
        public event EventHandler InvestorConfirmed;

        public ICommand ConfirmInvestorCommand
        {
            get
            {
                if (this._ConfirmInvestorCommand == null)
                {
                    // The command parameter is the chosen investor as a string; blank or
                    // non-string parameters are ignored. SelectedInvestor is set and CloseCommand
                    // run before InvestorConfirmed fires, so handlers read the final choice after
                    // CloseCommand has run.
                    _ConfirmInvestorCommand = new RelayCommand((object param) =>
                    {
                        string selectedInvestory = (param as string);
                        if (!string.IsNullOrWhiteSpace(selectedInvestory))
                        {
                            this.SelectedInvestor = selectedInvestory;
                            this.CloseCommand.Execute(null);
                            this.InvestorConfirmed.Invoke(this, new EventArgs());
                        }
                    },
                    (object param) =>
                    {
                        // Always enabled; the parameter check happens in the execute action.
                        return true;
                    });
                }

                return this._ConfirmInvestorCommand;
            }
        }

        public bool IndividualsSelected { get; set; }

        public bool OthersSelected { get; set; }

        public string SelectedInvestor { get; set; }

        public InvestorConfirmViewModel() : base()
        {
            this.IndividualsSelected = false;
            this.IndividualsSelected = false;
        }

        private ICommand _ConfirmInvestorCommand;
    }
}
