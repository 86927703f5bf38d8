/*
 * Backs the confirmation dialog for a multi-day bid-round order built from the ticket passed in.
 * ConfirmCommand sends the ticket's account type, fund account, AppNo and quantity through
 * CATSAwaitAdapter. On success it shows the returned AppNo and closes the dialog; on failure it
 * shows the code and message and stays open.
 */
using CATSBizManager_CSharp;
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 多日有效约券弹出申请
    /// </summary>
    public class AgreeMarginBidRoudApplyViewModel: CloseableViewModel
    {
        AgreeMarginBidRoundApplyTicketsViewModel paramviewmodel;
        /// <summary>
        /// A plain field with no change notification; the command's CanExecute reads it to block a
        /// second submission while one is in flight.
        /// </summary>
        public bool IsQuerying = false;

        public AgreeMarginBidRoudApplyViewModel(AgreeMarginBidRoundApplyTicketsViewModel ApplyModel)
        {
            this.PrameViewModel = ApplyModel;
        }

        #region 属性

        public AgreeMarginBidRoundApplyTicketsViewModel PrameViewModel { get { return paramviewmodel; } set { if (paramviewmodel != value) { paramviewmodel = value; OnPropertyChanged(nameof(PrameViewModel)); } } }
        #endregion

        #region 命令


        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand(async param =>
                    {
                        IsQuerying = true;
                        var retVal = await CATSAwaitAdapter.DoAgreeMarginApplyBidRoundOrder(PrameViewModel.ActType, PrameViewModel.FundAccount, PrameViewModel.AppNo, (int)ExtensionMethods.ToDouble(PrameViewModel.OrderQty, 0));
                        IsQuerying = false;
                        if (retVal != null && retVal.nRetCode == 0)
                        {
                            MessageBoxUtils.WPFMessageBox.Show("多日有效竞拍场次约券成功,委托编号:" + retVal?.retVal?.AppNo, ResourcesHelper.GetResource("Res_Remind"));
                            CloseCommand.Execute(null);
                        }
                        else
                        {
                            MessageBoxUtils.WPFMessageBox.Show($"多日有效竞拍场次约券失败:[{retVal?.nRetCode}]-{retVal?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"));
                        }
                    }, param =>
                    {
                        return !IsQuerying;
                    });
                }
                return _ConfirmCommand;
            }
        }

        
        #endregion
    }
}
