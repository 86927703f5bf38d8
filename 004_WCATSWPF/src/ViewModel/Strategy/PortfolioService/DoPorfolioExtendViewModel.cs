/*
 * Backs a dialog that changes the extension flag of one client holding. ModifyExtendCommand
 * compares the chosen flag text with the holding's ExtendFlag and runs DoExtend only when they
 * differ. DoExtend sends account type, account, VacId and the new flag through the adapter.
 * IsExecuting is set around that awaited call so the command's CanExecute blocks repeat clicks.
 */
using System;
using System.Windows;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class DoPorfolioExtendViewModel:CloseableViewModel
    {
        public EventHandler SetExtendSucceed;
        public static string _NoText = "0";
        public static string _YesText = "1";

        public string SelectedText
        {
            get => _SelectedText;
            set => UpdateProperty(ref _SelectedText, value);
        }

        /// <summary>
        /// Defaults to "1", so confirming for a holding whose flag is already "1" only shows the
        /// no-change reminder.
        /// </summary>
        private string _SelectedText = _YesText;

        public ClientHoldingViewModel SelectClientHoldingItem { get; set; } = new ClientHoldingViewModel();
        
        public DoPorfolioExtendViewModel(ClientHoldingViewModel item)
        {
            SelectClientHoldingItem = item;
        }

        bool _IsExecuting = false;
        public bool IsExecuting
        {
            get => _IsExecuting;
            set => UpdateProperty(ref _IsExecuting, value);
        }

        ICommand _ModifyExtendCommand = null;
        public ICommand ModifyExtendCommand => _ModifyExtendCommand ??= new RelayCommand(param => {
            if (SelectClientHoldingItem.ExtendFlag == SelectedText)
            {
                MessageBoxUtils.WPFMessageBox.Show("展期标识值未发生改变，无需修改", ResourcesHelper.GetResource("Res_Remind"));
                return;
            }
            DoExtend();
        },param => {
            return !IsExecuting;
        });

		public async void DoExtend()
		{
			IsExecuting = true;

            CRetVal<string> retVal = await CATSDLIAwaitAdapter.DoClientContractExtendMod(
				SelectClientHoldingItem.AcctType,
				SelectClientHoldingItem.Acct,
				SelectClientHoldingItem.VacId,
				SelectedText);

			// Reset before the result check so the command is usable again after both success and
			// failure.
			IsExecuting = false;
			if (retVal.nRetCode == 0)
			{
				CloseCommand.Execute(null);
				MessageBoxUtils.WPFMessageBox.Show("展期标识修改成功" + retVal?.retVal, ResourcesHelper.GetResource("Res_Remind"));

				// Raised with null sender and args after the dialog closes, so subscribers get no
				// data from the event itself.
				SetExtendSucceed?.Invoke(null, null);
			}
			else
				MessageBoxUtils.WPFMessageBox.Show($"展期标识修改失败:[{retVal?.nRetCode}]{retVal?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"));

			// WPF re-queries CanExecute only when it decides to; forcing a requery re-enables the
			// button now that IsExecuting is false.
			await Application.Current.Dispatcher.BeginInvoke(new Action(()=> { CommandManager.InvalidateRequerySuggested();}));
		}
	}
}
