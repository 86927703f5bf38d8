/*
 * Backs a dialog for editing sell parameters. It holds a SellParam, a stock-code string and a
 * view-only flag, and each raises a change notification only when its value actually changes.
 * Confirming raises ConfirmEvent so subscribers can read Param, then closes the dialog. A
 * subscriber that throws OperationCanceledException keeps the dialog open with no message; any
 * other exception is shown in an error box and also leaves the dialog open. The constructor passes
 * the new instance to TestHelper.InitAddParameterSettingViewModel before any caller receives it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    public class AddParameterSettingViewModel : CloseableViewModel
    {
        protected string _StockCodes;
        public string StockCodes
        {
            get
            {
                return _StockCodes;
            }
            set
            {
                if (_StockCodes != value)
                {
                    _StockCodes = value;
                    OnPropertyChanged(nameof(StockCodes));
                }

            }
        }

        protected bool _IsJustViewing;
        public bool IsJustViewing
        {
            get
            {
                return _IsJustViewing;
            }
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
        /// Param starts as a fresh SellParam, so bindings to its nested members have an object to
        /// read before anything assigns one.
        /// </summary>
        protected SellParam _Param = new SellParam();
        public SellParam Param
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
        /// <summary>
        /// Handlers run synchronously inside the command, before the close, so they see Param while
        /// the dialog still exists.
        /// </summary>
        public event Action ConfirmEvent;
        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    // Created on first read and cached, so every binding gets the same command
                    // instance.
                    _ConfirmCommand = new WCATSWPF.Common.RelayCommand(
                        param =>
                        {
                            try
                            {
                                ConfirmEvent?.Invoke();
                                CloseCommand.Execute(null);
                            }
                            catch (OperationCanceledException)
                            {

                            }
                            catch (Exception ex)
                            {
                                MessageBoxUtils.WPFMessageBox.ShowError(ex);
                            }
                        }
                        );
                }
                return _ConfirmCommand;
            }
        }

        public AddParameterSettingViewModel()
        {
            TestHelper.InitAddParameterSettingViewModel(this);
        }
    }
}
