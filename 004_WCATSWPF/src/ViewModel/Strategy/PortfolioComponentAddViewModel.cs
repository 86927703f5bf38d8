/*
 * Dialog view model for adding one portfolio component: the user edits the Component instance it
 * creates, and AddCommand validates it, passes it to AddComponentEvent subscribers and closes the
 * dialog.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy
{
    public class PortfolioComponentAddViewModel : CloseableViewModel
    {
        public PortfolioComponentAddViewModel()
        {
            Component = new PortfolioComponetViewModel();
        }

        public event Action<PortfolioComponetViewModel> AddComponentEvent;

        public PortfolioComponetViewModel Component { get; private set; }

        private ICommand _AddCommand;
        public ICommand AddCommand
        {
            get
            {
                if (_AddCommand == null)
                {
                    // Created on first access and reused afterwards. If validation fails, a
                    // message is shown and the dialog stays open. On success, the same Component
                    // object, not a copy, goes to subscribers before CloseCommand runs, so later
                    // edits to it are seen by whoever received it.
                    _AddCommand = new RelayCommand((param) =>
                    {
                        if (CheckValide())
                        {
                            this.AddComponentEvent?.Invoke(this.Component);
                            this.CloseCommand.Execute(null);
                        }
                    });
                }
                return _AddCommand;
            }
        }

        private bool CheckValide()
        {
            // Checks stop at the first failure, so only one message appears; they run in the order
            // symbol, weight, buy price, sell price. The symbol must be non-empty and must resolve
            // to a commodity in the market-data manager.
            if (string.IsNullOrEmpty(Component.Symbol)
                || CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Component.Symbol) == null)
            {
                global::MessageBoxUtils.WPFMessageBox.Show("Res_PleaseInputStockCode".GetResource(), "Res_Remind".GetResource());
                return false;
            }
            if (!Component.Qty.IsDouble())
            {
                global::MessageBoxUtils.WPFMessageBox.Show("Res_PleaseInputCorrectWeightValue".GetResource(), "Res_Remind".GetResource());
                return false;
            }
            if (!Component.BuyPrice.IsDouble())
            {
                global::MessageBoxUtils.WPFMessageBox.Show("Res_PleaseInputCorrectBuyPrice".GetResource(), "Res_Remind".GetResource());
                return false;
            }
            if (!Component.SellPrice.IsDouble())
            {
                global::MessageBoxUtils.WPFMessageBox.Show("Res_PleaseInputCorrectSellPrice".GetResource(), "Res_Remind".GetResource());
                return false;
            }
            return true;
        }


    }
}
