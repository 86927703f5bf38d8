/*
 * Backs a closeable view for replacing a running portfolio's orders with a new pricing choice. The
 * constructor loads the selectable lists from resources and seeds the price type and offset from
 * the saved buy- or sell-side replace settings, matching the instance's trade side. Changing the
 * replace option or price type schedules a command re-query on the UI dispatcher, which lets
 * ReplaceCommand re-check IsValide. Running the command hands the instance and this object to the
 * portfolio adapter and then closes the view. The adapter's callback reports the outcome in a
 * message box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// Every property setter raises PropertyChanged only when the value differs.
    /// </summary>
    public class PortfolioReplaceViewModel : CloseableViewModel
    {
        private string _ReplaceOption = string.Empty;
        private int _PriceTypeIndex = -1;
        private double _PriceOffset = 0;
        private int _PriceTicks = 0;
        private string _PortfolioID = string.Empty;
        private bool _PriceFormulaIsVisible;
        private string _PriceFormula = string.Empty;
        private bool _IsDonotCancelAndReplaceWhenNoBetterPrice = false;
        private ICommand _ReplaceCommand;
        private string _TradeSide = string.Empty;
        public string ReplaceOption
        {
            get { return _ReplaceOption; }
            set
            {
                if (_ReplaceOption != value)
                {
                    _ReplaceOption = value;
                    OnPropertyChanged("ReplaceOption");
                    // The re-query is posted to the dispatcher rather than run inline, so it works
                    // from any thread. It needs Application.Current to exist, and this includes
                    // calls made during construction.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
                }
            }
        }

        public ICollectionView PriceTypeView { get; private set; }
        public IEnumerable<string> ReplaceOptionList { get; private set; }

        /// <summary>
        /// This is the portfolio the replace applies to. It is passed to the adapter together with
        /// this object.
        /// </summary>
        private PortfolioInstanceViewModel Instance { get; set; }

        public int PriceTypeIndex
        {
            get { return _PriceTypeIndex; }
            set
            {
                if (_PriceTypeIndex != value)
                {
                    _PriceTypeIndex = value;
                    OnPropertyChanged("PriceTypeIndex");
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
                }
            }
        }
        public double PriceOffset
        {
            get { return _PriceOffset; }
            set
            {
                if (_PriceOffset != value)
                {
                    _PriceOffset = value;
                    OnPropertyChanged("PriceOffset");
                }
            }
        }
        public int PriceTicks
        {
            get { return _PriceTicks; }
            set
            {
                if (_PriceTicks != value)
                {
                    _PriceTicks = value;
                    OnPropertyChanged("PriceTicks");
                }
            }
        }
        public string PortfolioID
        {
            get { return _PortfolioID; }
            set
            {
                if (_PortfolioID != value)
                {
                    _PortfolioID = value;
                    OnPropertyChanged("PortfolioID");
                }
            }
        }

        public bool PriceFormulaIsVisible
        {
            get { return _PriceFormulaIsVisible; }
            set
            {
                if (_PriceFormulaIsVisible != value)
                {
                    _PriceFormulaIsVisible = value;
                    OnPropertyChanged("PriceFormulaIsVisible");
                }
            }
        }

        public string PriceFormula
        {
            get { return _PriceFormula; }
            set
            {
                if (_PriceFormula != value)
                {
                    _PriceFormula = value;
                    OnPropertyChanged("PriceFormula");
                }
            }
        }

        public bool IsDonotCancelAndReplaceWhenNoBetterPrice
        {
            get { return _IsDonotCancelAndReplaceWhenNoBetterPrice; }
            set
            {
                if (_IsDonotCancelAndReplaceWhenNoBetterPrice != value)
                {
                    _IsDonotCancelAndReplaceWhenNoBetterPrice = value;
                    OnPropertyChanged("IsDonotCancelAndReplaceWhenNoBetterPrice");
                }
            }
        }


        public string TradeSide
        {
            get { return _TradeSide; }
            set
            {
                if (_TradeSide != value)
                {
                    _TradeSide = value;
                    OnPropertyChanged("TradeSide");
                }
            }
        }

        /// <summary>
        /// Created on first access and reused afterwards. CanExecute is IsValide, which is
        /// refreshed through the re-query posted by the ReplaceOption and PriceTypeIndex setters.
        /// </summary>
        public ICommand ReplaceCommand
        {
            get
            {
                if (_ReplaceCommand == null)
                {
                    _ReplaceCommand = new RelayCommand((param) =>
                    {
                        // The adapter receives this whole object and so reads the chosen option,
                        // price type, offset and the other settings from it. The callback passes a
                        // success flag and a message.
                        CATSHYPortfolioAdapter.DoReplaceOrder(Instance, this, new Action<bool, string>((ret, msg) =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                // The callback is marshalled to the UI dispatcher. A false result
                                // shows the message with an error icon, and true shows it with
                                // none.
                                MessageBoxUtils.WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, ret ? MessageBoxImage.None : MessageBoxImage.Error, true);
                            });
                        }));
                        // Closing happens straight after DoReplaceOrder returns, without waiting
                        // on the callback, so the result box can appear after the view is gone.
                        this.CloseCommand.Execute(null);
                    }, (param) =>
                    {
                        return this.IsValide;
                    });
                }
                return _ReplaceCommand;
            }
        }

        /// <summary>
        /// Requires a non-empty replace option and a selected price type (index 0 or higher).
        /// Offset, ticks and formula are not checked.
        /// </summary>
        public bool IsValide
        {
            get
            {
                return !string.IsNullOrEmpty(ReplaceOption) && PriceTypeIndex > -1;
            }
        }

        private bool _IsPercentageOffset = true;
        public bool IsPercentageOffset
        {
            get { return _IsPercentageOffset; }
            set
            {
                if (_IsPercentageOffset != value)
                {
                    _IsPercentageOffset = value;
                    OnPropertyChanged("IsPercentageOffset");
                }
            }
        }

        private int _PriceParamIndex;
        public int PriceParamIndex
        {
            get { return _PriceParamIndex; }
            set
            {
                if (_PriceParamIndex != value)
                {
                    _PriceParamIndex = value;
                    OnPropertyChanged("PriceParamIndex");
                }
            }
        }
        public ICollectionView PriceParamView { get; private set; }

        /// <summary>
        /// The PriceTypeIndex setter here posts to Application.Current's dispatcher, so this
        /// constructor expects a running WPF application.
        /// </summary>
        public PortfolioReplaceViewModel(PortfolioInstanceViewModel instance)
        {
            this.Instance = instance;
            // The resource text is split on '|', and each piece becomes one list entry whose
            // position is the index the properties store.
            var priceType = ResourcesHelper.GetResource(PortfolioCommon.NEW_OPTION_PRICE_TYPE_CN).Split("|".ToCharArray());
            this.PriceTypeView = new ListCollectionViewEx(priceType);            
            this.ReplaceOptionList = PortfolioCommon.REPLACE_OPTION_DICTIONARY.Keys.ToList();
            var priceParam = ResourcesHelper.GetResource(PortfolioCommon.PRICE_TYPE_PARAM_CN).Split("|".ToCharArray());
            this.PriceParamView = new ListCollectionViewEx(priceParam);
            // A new save view model is created only to read the stored per-side defaults. Only the
            // replace price type and offset are taken from it.
            PortfolioParameterSaveViewModel savevm = new PortfolioParameterSaveViewModel();
            this.TradeSide = instance.TradeSide;
            // Buy sides take the buy settings. Every other side value falls to the sell settings.
            if (WHelper.IsBuyTradeSide(instance.TradeSide))
            {
                var buypar = savevm.BuyParameter;
                this.PriceTypeIndex = buypar.ReplacePriceTypeIndex;
                this.PriceOffset = buypar.ReplacePriceOffset;
            }
            else
            {
                var sellpar = savevm.SellParameter;
                this.PriceTypeIndex = sellpar.ReplacePriceTypeIndex;
                this.PriceOffset = sellpar.ReplacePriceOffset;
            }
            // The handlers are attached after the seeded values are set, so PriceFormulaIsVisible
            // is not derived from the initial price type until the view's current item changes.
            this.PriceTypeView.CurrentChanged += (o, e) => PriceTypeView_PropertyChanged();
            this.PriceParamView.CurrentChanged += (o, e) => PriceParamView_PropertyChanged();
        }

        private void PriceTypeView_PropertyChanged()
        {
            if (this.PriceTypeView != null)
            {
                // Formula input is shown only when the current list position is 15. For example,
                // moving from position 3 to 15 flips it to true.
                this.PriceFormulaIsVisible = this.PriceTypeView.CurrentPosition == 15;
            }
        }
        private void PriceParamView_PropertyChanged()
        {
            if (this.PriceParamView != null)
            {
                // Reads PriceParamIndex rather than the view's position, and treats index 0 as a
                // percentage offset and any other index as not percentage.
                this.IsPercentageOffset = this.PriceParamIndex == 0;
            }
        }
    }
}
