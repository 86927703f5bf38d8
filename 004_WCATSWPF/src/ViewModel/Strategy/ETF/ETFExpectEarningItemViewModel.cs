/*
 * One expected-earnings row for an ETF symbol. It holds profit prices, IOPV-type values, a dynamic
 * cash difference and a mark weight, each raising change notification when set to a new value.
 * Turning IsNeedToShow on subscribes the symbol's expected-earning and cash-delta feeds through
 * the adapter, and turning it off unsubscribes the expected-earning feed. ShowDetailCommand opens
 * a modal window hosting an ETFDetailViewModel for the row's symbol.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    /// <summary>
    /// 预期收益计算基本成份
    /// </summary>
    public class ETFExpectEarningItemViewModel : BindableBase
    {
        private ICommand showDetailCommand;
        /// <summary>
        /// Builds the detail view model first, then a window owned by the main window whose width
        /// depends on the UI language: 750 in Chinese, 850 otherwise. The RequestClose handler is
        /// attached before ShowDialog, which blocks until the window closes.
        /// </summary>
        public static void ShowETFDetail(string etfSymbolFull)
        {
            var model = new ETFDetailViewModel(etfSymbolFull);

            var win = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_ViewFormulaTable") + "---" + etfSymbolFull,
                ShowInTaskbar = false,
                WindowState = WindowState.Normal,
                ResizeMode = ResizeMode.CanResize,
                Width = LocalizationHelper.Singleton.IsZh ? 750 : 850,
                Height = 700,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Padding = new Thickness(0, 0, 0, 0),
                Content = model
            };

            model.RequestClose += (sender, e) =>
            {
                win.Close();
            };

            win.ShowDialog();
        }


        //显示详情
        public ICommand ShowDetailCommand =>
            showDetailCommand ??(showDetailCommand = new RelayCommand(o => {
                ShowETFDetail(SymbolFull);
            }));



        public string SymbolFull
        {
            get  => _SymbolFull; set
            {
                if (_SymbolFull != value)
                {
                    _SymbolFull = value;
                    OnPropertyChanged(nameof(SymbolFull));
                }
            }
        }

        public UIPrice ExpectOverProfit
        {
            get => _ExpectOverProfit; set
            {
                if (_ExpectOverProfit != value)
                {
                    _ExpectOverProfit = value;
                    OnPropertyChanged(nameof(ExpectOverProfit));
                }
            }
        }

        public UIPrice ExpectOverProfitEx
        {
            get => _ExpectOverProfitEx; set
            {
                UpdateProperty(ref _ExpectOverProfitEx, value);
            }
        }


        public UIPrice ExpectBelowProfit
        {
            get => _ExpectBelowProfit; set
            {
                if (_ExpectBelowProfit != value)
                {
                    _ExpectBelowProfit = value;
                    OnPropertyChanged(nameof(ExpectBelowProfit));
                }
            }
        }

        public UIPrice ExpectBelowProfitEx
        {
            get => _ExpectBelowProfitEx; set
            {
                UpdateProperty(ref _ExpectBelowProfitEx, value);
            }
        }

        /// <summary>
        /// The IOPV-type fields start as NaN, and NaN != NaN is true, so assigning NaN to a NaN
        /// field still raises PropertyChanged.
        /// </summary>
        public double IOPV
        {
            get => _IOPV; set
            {
                if (_IOPV != value)
                {
                    _IOPV = value;
                    OnPropertyChanged(nameof(IOPV));
                }
            }
        }

        public double DIOPV
        {
            get => _DIOPV; set
            {
                if (_DIOPV != value)
                {
                    _DIOPV = value;
                    OnPropertyChanged(nameof(DIOPV));
                }
            }
        }

        public double BuyDIOPV
        {
            get => _BuyDIOPV; set
            {
                if (_BuyDIOPV != value)
                {
                    _BuyDIOPV = value;
                    OnPropertyChanged(nameof(BuyDIOPV));
                }
            }
        }

        public double SellDIOPV
        {
            get => _SellDIOPV; set
            {
                if (_SellDIOPV != value)
                {
                    _SellDIOPV = value;
                    OnPropertyChanged(nameof(SellDIOPV));
                }
            }
        }

        public double DynamicCashDiff
        {
            get => _DynamicCashDiff; set
            {
                if (_DynamicCashDiff != value)
                {
                    _DynamicCashDiff = value;
                    OnPropertyChanged(nameof(DynamicCashDiff));
                }
            }
        }

        /// <summary>
        /// Notification is raised before subscribing or unsubscribing, and SymbolFull is read at
        /// that moment, so it must be set before IsNeedToShow turns true; a later symbol change
        /// does not resubscribe.
        /// </summary>
        public bool IsNeedToShow
        {
            get => _IsNeedToShow; set
            {
                if (_IsNeedToShow != value)
                {
                    _IsNeedToShow = value;
                    OnPropertyChanged(nameof(IsNeedToShow));
                    if (IsNeedToShow)
                    {
                        SubETFExceptEarning();
                    }
                    else
                    {
                        UnSubETFExceptEarning();
                    }
                }
            }
        }

        /// <summary>
        /// A blank symbol is skipped, so nothing is subscribed.
        /// </summary>
        private void SubETFExceptEarning()
        {
            if (!SymbolFull.IsNullOrEmptyOrWhiteSpace())
            {
                CATSAdapter.CATSETFExpectEarningAdapter.SubETFExpectEaring(SymbolFull);//计算预期收益
                CATSAdapter.CATSETFExpectEarningAdapter.SubETFCashDelta(SymbolFull);
            }
        }

        /// <summary>
        /// A blank symbol is skipped here too, so this mirrors the subscribe path's guard.
        /// </summary>
        private void UnSubETFExceptEarning()
        {
            if (!SymbolFull.IsNullOrEmptyOrWhiteSpace())
            {
                CATSAdapter.CATSETFExpectEarningAdapter.UnSubETFExpectEaring(SymbolFull);//计算预期收益

            }
        }

        /// <summary>
        /// IsMarked follows the weight: any non-zero value marks the row, e.g. 3 or -1 gives true
        /// and 0 gives false. IsMarked can still be set directly, and the next weight change
        /// overrides it.
        /// </summary>
        public int MarkWeight
        {
            get => _MarkWeight; set
            {
                if (_MarkWeight != value)
                {
                    _MarkWeight = value;
                    OnPropertyChanged(nameof(MarkWeight));
                    IsMarked = _MarkWeight != 0;
                }
            }
        }

        public bool IsMarked
        {
            get => _IsMarked; set
            {
                if (_IsMarked != value)
                {
                    _IsMarked = value;
                    OnPropertyChanged(nameof(IsMarked));
                }
            }
        }

        #region ====[私有变量]============

        private string _SymbolFull;

        private double _IOPV = Double.NaN;
        private double _DIOPV = Double.NaN;

        private double _BuyDIOPV = Double.NaN;
        private double _SellDIOPV = Double.NaN;

        private bool _IsNeedToShow;
        private double _DynamicCashDiff = Double.NaN;
        private int _MarkWeight= 0;
        private bool _IsMarked = false;
        private UIPrice _ExpectOverProfit;
        private UIPrice _ExpectOverProfitEx;
        private UIPrice _ExpectBelowProfit;
        private UIPrice _ExpectBelowProfitEx;

        #endregion ====[私有变量]
    }
}
