/*
 * Backs the dialog for adding, viewing or changing a StareMarketBuyParam. It holds the parameter,
 * view-only and change-mode flags, an account-change flag that starts true, and a BusyViewModel.
 * ChangeParamCommand can always execute. Running it raises ChangeParamEvent with this view model
 * as sender, so a subscriber can read Param, and then closes the dialog. If a handler throws, the
 * error is shown in a message box and the close is skipped, so the dialog stays open for another
 * attempt. All setters notify only when the value differs from the stored one.
 */
using System;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using Newtonsoft.Json;
using MessageBoxUtils;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Markup;
using Microsoft.Win32;
using WCATSWPF.ViewModel.Strategy;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    public class StareMarketAddViewModel : CloseableViewModel
    {
        /// <summary>
        /// No initializer, so Param is null until a caller assigns it.
        /// </summary>
        protected StareMarketBuyParam _Param;
        public StareMarketBuyParam Param
        {
            get
            {
                return _Param;
            }
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged(nameof(Param));
                }
            }
        }
        private bool _IsJustViewing;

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

        private bool _IsForChangeParam;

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

        public event EventHandler ChangeParamEvent;
        private ICommand _ChangeParamCommand;
        /// <summary>
        /// Starts true, so the account can be changed unless a caller turns this off.
        /// </summary>
        private bool _IsCanChangeAccount = true;
        protected BusyViewModel _BusyViewModel = new BusyViewModel();

        public ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                {
                    // Built on first read and cached, so every binding shares one command.
                    _ChangeParamCommand = new WCATSWPF.Common.RelayCommand(
                        param =>
                        {
                            try
                            {
                                
                                ChangeParamEvent?.Invoke(this, new EventArgs());

                                CloseCommand.Execute(null);
                            }
                            catch (Exception ex)
                            {
                                MessageBoxUtils.WPFMessageBox.ShowError(ex);
                            }
                        }
                        ,
                        param =>
                        {
                            // Always true, so this command never disables its button.
                            return true;
                        }
                        );
                }
                return _ChangeParamCommand;
            }
        }

        public bool IsCanChangeAccount
        {
            get
            {
                return _IsCanChangeAccount;
            }
            set
            {
                if (_IsCanChangeAccount != value)
                {
                    _IsCanChangeAccount = value;
                    OnPropertyChanged(nameof(IsCanChangeAccount));
                }
            }
        }
        public BusyViewModel BusyViewModel
        {
            get
            {
                return _BusyViewModel;
            }
            set
            {
                if (_BusyViewModel != value)
                {
                    _BusyViewModel = value;
                    OnPropertyChanged(nameof(BusyViewModel));
                }
            }
        }

        public StareMarketAddViewModel()
        {
        }

        /// <summary>
        /// Empty override that does not call the base, so the base class's first-load behaviour is
        /// not run for this dialog.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
           
        }
    }

}
