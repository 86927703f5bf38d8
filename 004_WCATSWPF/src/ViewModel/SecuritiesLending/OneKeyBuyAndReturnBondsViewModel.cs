/*
 * Lets the user enter an order quantity for each listed security and check it before going ahead.
 * The constructor supplies the editable Items and a list of records that hold each security's
 * outstanding amount. RepayCommand runs IsValidInput over every item. If all items pass, it closes
 * the view and raises ExitEvent; otherwise it shows every collected error in one message box.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 标的证券买入
    /// </summary>
    public class OneKeyBuyAndReturnBondsViewModel : CloseableViewModel
    {
        #region 数据 
        public event EventHandler ExitEvent;
        /// <summary>
        /// The empty list here is replaced by the constructor's argument. Lookups in IsValidInput
        /// depend on that list holding one entry for each item's Symbol.
        /// </summary>
        private IList<ExpireManageInputViewModel> _ListMods = new List<ExpireManageInputViewModel>();
        
        private ObservableCollection<PortfolioExtendComponetViewModel> _Items;
        public ObservableCollection<PortfolioExtendComponetViewModel> Items
        {
            get { return _Items; }
            set
            {
                if (_Items != value)
                {
                    _Items = value;

                    OnPropertyChanged("Items");
                }
            }
        }

        private ICommand _RepayCommand;
        public ICommand RepayCommand
        {
            get
            {
                if (_RepayCommand == null)
                {   
                    _RepayCommand = new RelayCommand(p =>
                    {
                        string strMsg;
                        bool isvalid = this.IsValidInput(out strMsg);
                        if (isvalid)
                        {
                            // The view is closed before ExitEvent fires, so subscribers run after
                            // the close has been requested.
                            CloseCommand.Execute(null);
                            if (ExitEvent != null)
                                ExitEvent(this, new EventArgs());
                        }
                        else
                        {
                            MessageBoxUtils.WPFMessageBox.Show(strMsg,
                                System.ResourcesHelper.GetResource("Res_Remind", null), true);
                        }
                    });
                }

                return _RepayCommand;
            }
        }


        #endregion

        #region 构造函数
        public OneKeyBuyAndReturnBondsViewModel(ObservableCollection<PortfolioExtendComponetViewModel> Models, IList<ExpireManageInputViewModel> listmods)
        {
            this.Items = Models;
            this._ListMods = listmods;
        }
        #endregion

        #region 功能函数
        /// <summary>
        /// Every failing item adds one line to msg, so the method returns true exactly when msg is
        /// empty.
        /// </summary>
        private bool IsValidInput(out string msg)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in this.Items)
            {
                if (string.IsNullOrWhiteSpace(item.Qty) == true)
                {
                    sb.Append($"标的[{item.Symbol}] 的委托数量不能为空");
                    sb.Append("\r\n");
                }
                else if (SecuritiesLendingHelper.IsIntergerNonZero(item.Qty) == false)
                {
                    sb.Append($"标的[{item.Symbol}] 的委托数量必须为正整数");
                    sb.Append("\r\n");
                }
                else
                {
                    // First throws InvalidOperationException if no entry's SECU_CODE_SUFFIX equals
                    // the item's Symbol. double.Parse throws if PENDING is not numeric.
                    var model = this._ListMods.First(a => a.SECU_CODE_SUFFIX == item.Symbol);
                    // For example, Qty "500" against PENDING "300" adds an error, while "300"
                    // against "300" passes.
                    if (double.Parse(item.Qty) > double.Parse(model.PENDING))
                    {
                        sb.Append($"标的[{item.Symbol}] 的委托数量不能大于未归还数量[{model.PENDING}]");
                        sb.Append("\r\n");
                    }
                }
            }

            msg = sb.ToString();
            if (msg.Length > 0)
                return false;

            return true;
        }
        #endregion
    }
}
