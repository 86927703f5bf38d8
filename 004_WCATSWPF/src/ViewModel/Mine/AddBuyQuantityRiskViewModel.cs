/*
 * Backs a dialog where the user enters a symbol and a maximum buy quantity. Setting the symbol
 * looks up its commodity to refresh the lot size. The confirm command validates both inputs,
 * raises ConfirmEvent so the owner can read the entered values, and then closes the dialog. When
 * validation fails, no event is raised and the dialog stays open.
 */
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using System.Windows;
using System;
using MessageBoxUtils;

namespace WCATSWPF.ViewModel.Mine
{
    public class AddBuyQuantityRiskViewModel : CloseableViewModel
    {
        private string _SymbolFull = string.Empty;
        private string _Quantity = string.Empty;
        /// <summary>
        /// Defaults to 100, and falls back to 100 whenever the symbol is empty or no commodity is
        /// found for it.
        /// </summary>
        private double _CurrentSymbolLotSize = 100;

        public string SymbolFull
        {
            get { return _SymbolFull; }
            set
            {
                if (_SymbolFull != value)
                {
                    _SymbolFull = value;
                    this.OnPropertyChanged("SymbolFull");
                    // The lookup runs after the SymbolFull notification, so listeners see the new
                    // symbol before the lot size changes.
                    Commodity com = string.IsNullOrEmpty(_SymbolFull) ? null : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(_SymbolFull);//通过代码获取商品;
                    if (com != null)
                        CurrentSymbolLotSize = com.m_dblLotSize;
                    else
                        CurrentSymbolLotSize = 100;
                }
            }
        }
        public string Quantity
        {
            get { return _Quantity; }
            set
            {
                if (_Quantity != value)
                {
                    _Quantity = value;
                    this.OnPropertyChanged("Quantity");
                }
            }
        }
        public double CurrentSymbolLotSize
        {
            get { return _CurrentSymbolLotSize; }
            set
            {
                if (_CurrentSymbolLotSize != value)
                {
                    _CurrentSymbolLotSize = value;
                    OnPropertyChanged("CurrentSymbolLotSize");
                }
            }
        }

        private ICommand _CodeEnterCommand = null;
        public ICommand CodeEnterCommand
        {
            get
            {
                if (_CodeEnterCommand == null)
                {
                    // Moves keyboard focus to the next control so the bound key advances input;
                    // nothing happens when the focused element is not a UIElement or nothing has
                    // focus.
                    _CodeEnterCommand = new RelayCommand((o) =>
                    {
                        UIElement element = Keyboard.FocusedElement as UIElement;
                        if (element != null)
                        {
                            element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                    });
                }
                return _CodeEnterCommand;
            }
        }

        public event EventHandler ConfirmEvent;
        private ICommand _ConfirmCommand = null;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand((o) =>
                    {
                        // The event fires before CloseCommand, so handlers can still read
                        // SymbolFull and Quantity while the dialog is open.
                        if (DoConfirm())
                        {
                            if (ConfirmEvent != null)
                                ConfirmEvent(this, new EventArgs());

                            this.CloseCommand.Execute(null);
                        }
                    });
                }
                return _ConfirmCommand;
            }
        }


        public AddBuyQuantityRiskViewModel()
        {
        }

        private bool DoConfirm()
        {
            // The commodity is looked up again at confirm time, so a symbol that does not resolve
            // is rejected with a message.
            Commodity com = string.IsNullOrEmpty(SymbolFull) ? null : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull);//通过代码获取商品;
            if (com == null)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputCorrectStockCode"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            // An empty quantity, or one that fails the IsInt check, shows a message and stops; no
            // range or lot-size check is applied here.
            if (string.IsNullOrEmpty(this.Quantity) || !(this.Quantity.IsInt()))
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputCorrectMaximumQuantityCanBuy"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            return true;
        }
    }
}
