/*
 * Backs a closeable dialog that saves one or two portfolio extend parameter sets. The constructor
 * fills Items and points NormalParam and ReplaceParam at its entries. SaveCommand saves every
 * item, queues ConfirmEvent on the UI dispatcher and then closes the dialog. CancelCommand only
 * closes it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy
{
    public class PortfolioExtendSaveParamCollection : CloseableViewModel
    {
        private ICommand _SaveCommand = null;
        private ICommand _CancelCommand = null;
        public IList<PortfolioExtendParamSaveViewModel> Items { get; private set; }

        public PortfolioExtendParamSaveViewModel NormalParam { get; set; }
        public PortfolioExtendParamSaveViewModel ReplaceParam { get; set; }

        /// <summary>
        /// The default is a resource key, not display text. The setter raises a change notification
        /// only when the value actually differs.
        /// </summary>
        private string _ConfirmText = "Res_Save";
        public string ConfirmText
        {
            get { return _ConfirmText; }
            set { if (_ConfirmText != value) { _ConfirmText = value; OnPropertyChanged("ConfirmText"); } }
        }

        public PortfolioExtendSaveParamCollection(bool noReplace = false)
        {
            // With noReplace, ReplaceParam stays null. IsValid treats a null ReplaceParam as
            // valid, so only NormalParam decides.
            if (noReplace)
            {
                Items = new List<PortfolioExtendParamSaveViewModel>()
                {
                    new PortfolioExtendParamSaveViewModel(false, ""),
                };
                NormalParam = (Items[0]);
                return;
            }
            Items = new List<PortfolioExtendParamSaveViewModel>()
            {
                new PortfolioExtendParamSaveViewModel(false, ""),
                new PortfolioExtendParamSaveViewModel(true, ""),
            };
            NormalParam = (Items[0]);
            ReplaceParam = (Items[1]);
        }

        public event EventHandler ConfirmEvent;

        public ICommand SaveCommand
        {
            get
            {
                if (_SaveCommand == null)
                {
                    _SaveCommand = new RelayCommand(param =>
                    {
                        // Validity is checked again here as well as in CanExecute, because Execute
                        // can be called directly without CanExecute.
                        if (IsValid)
                        {
                            foreach (var item in Items)
                                item.Save();

                            if (ConfirmEvent != null)
                            {
                                // BeginInvoke queues the handler instead of raising it inline, so
                                // subscribers run later on the dispatcher, not inside this
                                // command.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() => { ConfirmEvent(this, new EventArgs()); }));
                            }

                            this.CloseCommand.Execute(null);
                        }
                    }, param => IsValid);
                }
                return _SaveCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                    _CancelCommand = new RelayCommand(param => { this.CloseCommand.Execute(null); }, param => { return true; });
                return _CancelCommand;
            }
        }

        public virtual bool IsValid
        {
            // A null param counts as valid. For example, with noReplace the result is just
            // NormalParam.IsValid.
            get { return (NormalParam == null || NormalParam.IsValid) && (ReplaceParam == null || ReplaceParam.IsValid); }
        }
    }
}
