/*
 * A WPF view model for the screen that sets up a futures rollover instance. It has a near leg, a
 * far leg and shared other parameters, and the constructor fills them from saved defaults.
 * Choosing a near trade side sets the matching far side, and a near account change is copied to
 * the far leg. A symbol change on either leg swaps that leg's market-data subscription. A
 * one-second timer recalculates the displayed spread from top-of-book quotes until the screen
 * closes. On confirm, the three parameter sets are validated in order, copied into a new
 * FutureRolloverInstanceViewModel, and that instance's OperationCommand is run. Templates can be
 * saved, listed in a popup and loaded back through the ListBox passed to OnLoad.
 */
using CATSBizManager_CSharp;
using CATSUpdateDll;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.FutureRollover
{
    /// <summary>
    /// Owns the three editable parameter objects for the whole life of the screen. Templates and
    /// defaults are copied into these objects rather than replacing them, which keeps the event
    /// handlers wired in the constructor attached.
    /// </summary>
    public class FutureRolloverAddViewModel : CloseableViewModel
    {
        public FutureStockArbFutureParam NearFutureParam { get; private set; }
        public FutureStockArbFutureParam FarFutureParam { get; private set; }
        public FutureRolloverOtherParamViewModel OtherParam { get; private set; }
        protected override void OnLoad(object param)
        {
            // The SelectionChanged handler is attached only the first time a ListBox arrives, so
            // repeated loads do not subscribe it twice.
            if (listBox == null && param is System.Windows.Controls.ListBox)
            {
                listBox = param as ListBox;
                listBox.SelectionChanged += ListBox_SelectionChanged;
            }
            base.OnLoad(param);
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Flips the popup flag. A pick made while the list opened by LoadTemplatesCommand is
            // showing therefore closes that popup.
            IsShowTemplatesPoup = !IsShowTemplatesPoup;
            var item = listBox.SelectedItem?.ToString();
            if (item != null && !item.IsNullOrEmptyOrWhiteSpace())
            {
                WHelper.AppendEventLog(Const.LogLevel.Debug, "Select template:[{0}]", item);
                // The template is loaded into a throwaway instance first, and its values are then
                // copied into this screen's existing objects.
                var instance = new FutureRolloverInstanceViewModel();
                FutureRolloverTemplateHelper.Instance.LoadTemplate(item, instance);
                FutureStockArbParamHelper.CopyFutureParam(instance.NearFutureParam, NearFutureParam);
                FutureStockArbParamHelper.CopyFutureParam(instance.FarFutureParam, FarFutureParam);
                FutureStockArbParamHelper.CopyZQOtherParam(instance.OtherParam, OtherParam);
            }
        }

        private CommonMDViewModel _NearFutureMD;
        public CommonMDViewModel NearFutureMD
        {
            get { return _NearFutureMD; }
            set
            {
                if (_NearFutureMD != value)
                {
                    _NearFutureMD = value;
                    OnPropertyChanged("NearFutureMD");
                }
            }
        }
        private CommonMDViewModel _FarFutureMD;
        public CommonMDViewModel FarFutureMD
        {
            get { return _FarFutureMD; }
            set
            {
                if (_FarFutureMD != value)
                {
                    _FarFutureMD = value;
                    OnPropertyChanged("FarFutureMD");
                }
            }
        }

        private DispatcherTimer _BasisRefreshTimer;

        public FutureRolloverAddViewModel()
        {
            this.RequestClosing += FutureStockArbZQViewModel_RequestClosing;
            // The near leg uses the rollover subclass, whose trade-side choices are FD and FC. The
            // far leg's subclass offers FB and FA.
            NearFutureParam = new FutureRolloverNearFutureParamViewModel();
            NearFutureParam.PropertyChanged += NearFutureParam_PropertyChanged;
            NearFutureParam.AccountChanged += NearFutureParam_AccountChanged;
            FarFutureParam = new FutureRolloverFarFutureParamViewModel();
            OtherParam = new FutureRolloverOtherParamViewModel();

            NearFutureParam.SymbolChanged += NearFutureParam_SymbolChanged;
            FarFutureParam.SymbolChanged += FarFutureParam_SymbolChanged;

            // UseforType is set on all three objects before their defaults are loaded.
            NearFutureParam.UseforType = 3;
            FarFutureParam.UseforType = 3;
            OtherParam.UseforType = 3;
            FutureStockArbParamHelper.LoadGaltalioRolloverNearFutureDefaultParam(NearFutureParam);
            FutureStockArbParamHelper.LoadGaltalioRolloverFarFutureDefaultParam(FarFutureParam);
            FutureStockArbParamHelper.LoadGaltalioRolloverOtherDefaultParam(OtherParam);
            // When the saved defaults leave the hedge flag empty, the first entry of the leg's
            // HedgeFlags list is used. The cast holds because both legs are created as
            // FutureStockArbFutureParamViewModel subclasses just above.
            if (string.IsNullOrEmpty(NearFutureParam.HedgeFlag))
                NearFutureParam.HedgeFlag = ((FutureStockArbFutureParamViewModel)NearFutureParam).HedgeFlags.ToList()[0];
            if (string.IsNullOrEmpty(FarFutureParam.HedgeFlag))
                FarFutureParam.HedgeFlag = ((FutureStockArbFutureParamViewModel)FarFutureParam).HedgeFlags.ToList()[0];
            // The order sequence falls back to the first list entry only when the list exists and
            // has at least one item.
            if (string.IsNullOrEmpty(OtherParam.OrderSequence) && OtherParam.OrderSequenceList != null
                && OtherParam.OrderSequenceList.Count() > 0)
                OtherParam.OrderSequence = OtherParam.OrderSequenceList.ToList()[0];


            // Refreshes the displayed spread once a second (1000 ms) from the latest quotes; it
            // runs until the screen closes.
            _BasisRefreshTimer = new DispatcherTimer();
            _BasisRefreshTimer.Interval = new TimeSpan(0, 0, 0, 0, 1000);
            _BasisRefreshTimer.Tick += _BasisRefreshTimer_Tick;
            _BasisRefreshTimer.Start();
        }

        /// <summary>
        /// Pushes the near leg's account and account type onto the far leg so both legs use the
        /// same account. No handler exists on the far leg, so a far-account change is not copied
        /// back.
        /// </summary>
        private void NearFutureParam_AccountChanged(object sender, EventArgs e)
        {
            FarFutureParam.SetAccount(NearFutureParam.Account, NearFutureParam.AcctType);
        }

        /// <summary>
        /// Pairs the far trade side with the near one: FC gives FA and FD gives FB. Any other near
        /// value leaves the far side as it was. The link only runs from near to far.
        /// </summary>
        private void NearFutureParam_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TradeSide")
            {
                if (NearFutureParam.TradeSide == "FC")
                {
                    FarFutureParam.TradeSide = "FA";
                }
                else if (NearFutureParam.TradeSide == "FD")
                {
                    FarFutureParam.TradeSide = "FB";
                }
            }
        }

        /// <summary>
        /// Runs when the screen closes. It stops the spread timer and releases any market-data
        /// subscriptions still held for either leg.
        /// </summary>
        private void FutureStockArbZQViewModel_RequestClosing(object sender, EventArgs e)
        {
            _BasisRefreshTimer.Stop();
            if (NearFutureMD != null)
                CATSCommonMDAdapter.UnSubCommonMD(NearFutureMD);
            if (FarFutureMD != null)
                CATSCommonMDAdapter.UnSubCommonMD(FarFutureMD);
        }

        /// <summary>
        /// The old subscription is released before the new one is taken. An empty symbol sets
        /// FarFutureMD to null, so the next change or the close handler has nothing to release.
        /// </summary>
        private void FarFutureParam_SymbolChanged(object sender, EventArgs e)
        {
            if (FarFutureMD != null)
                CATSCommonMDAdapter.UnSubCommonMD(FarFutureMD);

            if (!string.IsNullOrEmpty(FarFutureParam.Symbol))
            {
                FarFutureMD = CATSCommonMDAdapter.SubCommonMD(FarFutureParam.Symbol);
            }
            else
            {
                FarFutureMD = null;
            }
        }

        /// <summary>
        /// Same swap as for the far leg, applied to NearFutureMD.
        /// </summary>
        private void NearFutureParam_SymbolChanged(object sender, EventArgs e)
        {
            if (NearFutureMD != null)
                CATSCommonMDAdapter.UnSubCommonMD(NearFutureMD);

            if (!string.IsNullOrEmpty(NearFutureParam.Symbol))
            {
                NearFutureMD = CATSCommonMDAdapter.SubCommonMD(NearFutureParam.Symbol);
            }
            else
            {
                NearFutureMD = null;
            }
        }

        /// <summary>
        /// Raised after the new instance's OperationCommand has run and before this screen closes.
        /// </summary>
        public event EventHandler DoZQEvent;

        private ICommand _DoZQCommand;
        public ICommand DoZQCommand
        {
            get
            {
                if (_DoZQCommand == null)
                    _DoZQCommand = new RelayCommand(o =>
                     {
                         if (IsZQInputCompleted() == true)
                         {
                             bool isstart = (string)o == "true" ? true : false;
                             // The screen closes only after DoZQ returns true.
                             if (DoZQ(isstart) == true)
                             {
                                 if (DoZQEvent != null)
                                 {
                                     DoZQEvent(this, new System.EventArgs());
                                 }

                                 CloseCommand.Execute("");
                             }
                         }
                     }, o => { return true; });
                return _DoZQCommand;
            }
        }

        /// <summary>
        /// 启动期现
        /// </summary>
        /// <param name="start">是否立即启动</param>
        /// <returns></returns>
        private bool DoZQ(bool start)
        {
            // Copies the current values into a fresh instance, so the screen's own objects are not
            // handed to the strategy. IsBeginAtOnce carries the start-now choice into the
            // instance's OperationCommand.
            var instance = new FutureRolloverInstanceViewModel();
            FutureStockArbParamHelper.CopyFutureParam(NearFutureParam, instance.NearFutureParam);
            FutureStockArbParamHelper.CopyFutureParam(FarFutureParam, instance.FarFutureParam);
            FutureStockArbParamHelper.CopyZQOtherParam(OtherParam, instance.OtherParam);
            instance.IsBeginAtOnce = start;

            instance.OperationCommand.Execute(null);
            return true;
        }

        /// <summary>
        /// Looks up the resource key for leg-validation codes 1 to 6. Any other code gets the
        /// generic "enter the full parameters" text. For example, code 4 resolves
        /// Res_PleaseSelectPriceType_QingXuanZeJiaGeLeiXing.
        /// </summary>
        public static string GetFutureInvalideText(int code)
        {
            if (_CommonInvalideParamCodeToTextMap.ContainsKey(code))
                return System.ResourcesHelper.GetResource(_CommonInvalideParamCodeToTextMap[code]);
            return System.ResourcesHelper.GetResource("Res_PleaseEnterTheFullParameters");//"Please enter the full Parameters."
        }

        /// <summary>
        /// Same lookup for the other-parameter codes, where only code 7 has a specific text.
        /// </summary>
        public static string GetOtherInvalideText(int code)
        {
            if (_OtherInvalideParamCodeToTextMap.ContainsKey(code))
                return System.ResourcesHelper.GetResource(_OtherInvalideParamCodeToTextMap[code]);
            return System.ResourcesHelper.GetResource("Res_PleaseEnterTheFullParameters");//"Please enter the full Parameters.";
        }

        /// <summary>
        /// The keys must match the codes returned by IsParamValide. Code 7 lives in a separate map
        /// because IsOtherParamValide returns it.
        /// </summary>
        private static Dictionary<int, string> _CommonInvalideParamCodeToTextMap = new Dictionary<int, string>()
        {
            {1,"Res_PleaseSelectAccountNumber"},//"Please select Account Number."
            {2,"Res_PleaseInputUndelyingCode"},//"Please input Undelying Code."
            {3,"Res_PleaseSelectTheTradingDirection"},//"Please select the Trading Direction."
            {4,"Res_PleaseSelectPriceType_QingXuanZeJiaGeLeiXing"},//"Please select Price Type."
            {5,"Res_PleaseSelectSupplementaryPriceType"},//"Please select Supplementary Price Type."
            {6,"Res_PleaseSelectTheMarkOfSpeculativeHedging"},//"Please select the Mark of Speculative Hedging."
        };

        private static Dictionary<int, string> _OtherInvalideParamCodeToTextMap = new Dictionary<int, string>()
        {
            {7,"Res_PleaseSelectTheExecutionMethod"},//"Please select the Execution Method."
        };

        //目标期货参数是否有效
        private int IsParamValide(FutureStockArbFutureParam param)
        {
            //二.	账户参数校验 账户校验放在前面，以方便投资经理迅速进行参数设置；
            if (string.IsNullOrEmpty(param.Account) || string.IsNullOrEmpty(param.AcctType))
                return 1; //未选择账户

            //三.	当前合约参数校验
            if (string.IsNullOrEmpty(param.Symbol) || (CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.Symbol) == null))
                return 2; //参数不全
            // 8.	买卖方向校验：大于0（买–B 卖–S） CHD FD FC 买-B 卖-S 买平-J 卖平-P
            if (string.IsNullOrEmpty(param.TradeSide))
                return 3;
            //9.	价格类型校验

            //10.	补充价格类型校验：
            if (string.IsNullOrEmpty(param.PriceType))
                return 4;

            if (string.IsNullOrEmpty(param.PriceTypeBD))
                return 5;

            //11.	投机保值标志校验：
            if (string.IsNullOrWhiteSpace(param.HedgeFlag))
                return 6;
            // The checks run in order, so the first missing field decides the code. For example,
            // an account with no symbol returns 2 even if the trade side is also empty. A symbol
            // unknown to the market-data manager's commodity list also gives 2, and a
            // whitespace-only hedge flag counts as missing.
            return 0;
        }

        /// <summary>
        /// Both legs are validated by the same IsParamValide rules.
        /// </summary>
        private int IsNearFutureParamValide()
        {
            return IsParamValide(NearFutureParam);
        }

        private int IsFarFutureParamValide()
        {
            return IsParamValide(FarFutureParam);
        }

        /// <summary>
        /// OrderSequence is the only field checked among the other parameters.
        /// </summary>
        private int IsOtherParamValide()
        {
            //四.	执行方式校验：
            if (string.IsNullOrEmpty(OtherParam.OrderSequence))
                return 7;

            return 0;
        }

        /// <summary>
        /// Checks the near leg, then the far leg, then the other parameters, and stops at the first
        /// failure. The message is prefixed with the name of the failing section. For example, a
        /// far leg with no trade side shows the forward-contract prefix plus the code-3 text and
        /// returns false, and the other parameters are never checked.
        /// </summary>
        private bool IsZQInputCompleted()
        {
            int errCode = IsNearFutureParamValide();
            if (errCode != 0)
            {
                WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_CurrentContract", WordsType.FirstUpper | WordsType.SuffixSpace) + GetFutureInvalideText(errCode),
                    System.ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            errCode = IsFarFutureParamValide();
            if (errCode != 0)
            {
                WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_ForwardContract", WordsType.FirstUpper | WordsType.SuffixSpace) + GetFutureInvalideText(errCode),
                    System.ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            errCode = IsOtherParamValide();
            if (errCode != 0)
            {
                WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_OtherParameters", WordsType.FirstUpper | WordsType.SuffixSpace) + GetOtherInvalideText(errCode),
                    System.ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            return true;
        }

        #region save load templates

        /// <summary>
        /// Save current view's different param as default param for galtalio rollover strategy
        /// </summary>
        public ICommand SaveDefaultParamCommand
        {
            get
            {
                if (_SaveDefaultParamCommand == null)
                {
                    // Stores each of the three objects as the defaults that the constructor loads
                    // next time this screen opens. The success message is shown after the saves.
                    _SaveDefaultParamCommand = new RelayCommand(param =>
                    {
                        if (NearFutureParam != null)
                        {
                            FutureStockArbParamHelper.SaveGaltalioRolloverNearFutureDefaultParam(NearFutureParam);
                        }
                        if (FarFutureParam != null)
                        {
                            FutureStockArbParamHelper.SaveGaltalioRolloverFarFutureDefaultParam(FarFutureParam);
                        }
                        if (OtherParam != null)
                        {
                            FutureStockArbParamHelper.SaveGaltalioRolloverOtherDefaultParam(OtherParam);
                        }
                        WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_ParametersSaveSuccessfully"), System.ResourcesHelper.GetResource("Res_Remind"),
                            MessageBoxButton.OK, MessageBoxImage.Information, true);
                    });
                }
                return _SaveDefaultParamCommand;
            }
        }

        /// <summary>
        /// Save current view's param as template for galtalio rollover strategy
        /// </summary>
        public ICommand SaveTemplateParamCommand
        {
            get
            {
                if (_SaveTemplateParamCommand == null)
                {
                    _SaveTemplateParamCommand = new RelayCommand(param =>
                    {
                        // Values are copied into a new instance, and the save dialog works on that
                        // copy rather than on this screen's objects.
                        FutureRolloverInstanceViewModel instance = new FutureRolloverInstanceViewModel();
                        FutureStockArbParamHelper.CopyFutureParam(NearFutureParam, instance.NearFutureParam);
                        FutureStockArbParamHelper.CopyFutureParam(FarFutureParam, instance.FarFutureParam);
                        FutureStockArbParamHelper.CopyZQOtherParam(OtherParam, instance.OtherParam);

                        FutureRolloverTemplateSaveViewModel vm = new FutureRolloverTemplateSaveViewModel(instance);
                        Window saveTemplateView = new DefaultWindow
                        {
                            Title = System.ResourcesHelper.GetResource("Res_PleaseInputTemplateName"),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                                Owner = Application.Current.MainWindow,
                                Width = 300,
                                Height = 180.0,
                                Content = vm,
                        };
                        vm.RequestClose += (o, e) => saveTemplateView.Close();
                        // ShowDialog blocks until the dialog closes. The dialog's RequestClose,
                        // hooked on the line above, is what closes it.
                        saveTemplateView.ShowDialog();
                    });
                }

                return _SaveTemplateParamCommand;
            }
        }

        /// <summary>
        /// load templates
        /// </summary>
        public ICommand LoadTemplatesCommand
        {
            get
            {
                if (_LoadTemplatesCommand == null)
                {
                    _LoadTemplatesCommand = new RelayCommand(param =>
                    {
                        // Flips the popup flag and reloads the template names from the helper on
                        // every press, including the press that closes the popup.
                        IsShowTemplatesPoup = !IsShowTemplatesPoup;
                        Templates = FutureRolloverTemplateHelper.Instance.LoadTemplates();
                    });
                }

                return _LoadTemplatesCommand;
            }
        }
        private ICommand _SaveDefaultParamCommand;
        private ICommand _SaveTemplateParamCommand;
        private ICommand _LoadTemplatesCommand;
        /// <summary>
        /// Set in OnLoad and used by ListBox_SelectionChanged to read the chosen template name.
        /// </summary>
        private System.Windows.Controls.ListBox listBox;
        private bool isShowTemplatesPoup;
        private List<string> templates = new List<string>();
        public bool IsShowTemplatesPoup
        {
            get
            {
                return isShowTemplatesPoup;
            }

            set
            {
                if (isShowTemplatesPoup != value)
                {
                    isShowTemplatesPoup = value;
                    OnPropertyChanged("IsShowTemplatesPoup");
                }
            }
        }

        public List<string> Templates
        {
            get
            {
                return templates;
            }

            set
            {
                if (templates != value)
                {
                    templates = value;
                    OnPropertyChanged("Templates");
                }
            }
        }
        #endregion

        /// <summary>
        /// Updates the spread only when both legs have a symbol. If either symbol is empty, nothing
        /// is written and the previous value stays on screen. Only the first price level of each
        /// quote is used.
        /// </summary>
        private void _BasisRefreshTimer_Tick(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(NearFutureParam.Symbol) && !string.IsNullOrEmpty(FarFutureParam.Symbol))
            {
                var nearsymbolmarket = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(NearFutureParam.Symbol);
                var farsymbolmarket = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(FarFutureParam.Symbol);
                if (farsymbolmarket != null && nearsymbolmarket != null)
                {
                    double basis = 0;
                    switch (NearFutureParam.TradeSide)
                    {
                        case "FD":
                            // FD pairs the far bid with the near ask. For example, far bid 3520
                            // and near ask 3500 give 20, which is shown as 20.00 by the "f2"
                            // format.
                            basis = farsymbolmarket.m_dblBidPrice[0] - nearsymbolmarket.m_dblAskPrice[0];
                            OtherParam.CurrentBasis = new UIPrice(basis, 0, "f2");
                            OtherParam.CurrentBasisTitle = System.ResourcesHelper.GetResource("Res_CurrentPriceDifferenceForwardPurchasePriceRecentSalePrice", WordsType.FirstUpper);//"Current Price Difference (Forward Purchase Price - Recent Sale Price)"
                            break;
                        case "FC":
                            // FC pairs the far ask with the near bid. For example, far ask 3522
                            // and near bid 3498 give 24.00.
                            basis = farsymbolmarket.m_dblAskPrice[0] - nearsymbolmarket.m_dblBidPrice[0];
                            OtherParam.CurrentBasis = new UIPrice(basis, 0, "f2");
                            OtherParam.CurrentBasisTitle = System.ResourcesHelper.GetResource("Res_CurrentPriceDifferenceForwardSalePriceRecentPurchasePrice", WordsType.FirstUpper);//"Current Price Difference (Forward Sale Price - Recent Purchase Price)"
                            break;
                        default:
                            // A near trade side other than FD or FC shows NaN under the generic
                            // spread title.
                            OtherParam.CurrentBasis = new UIPrice(double.NaN);
                            OtherParam.CurrentBasisTitle = "Res_CurrentSpread";//"Current Spread";
                            break;
                    }
                }
                else
                {
                    // Missing market data for either leg also shows NaN.
                    OtherParam.CurrentBasis = new UIPrice(double.NaN);
                    OtherParam.CurrentBasisTitle = "Res_CurrentSpread";//"Current Spread";
                }
            }
        }
    }

    /// <summary>
    /// Near-leg parameters restricted to the FD and FC trade sides. The price list is the same as
    /// the far leg's.
    /// </summary>
    public class FutureRolloverNearFutureParamViewModel : FutureStockArbFutureParamViewModel
    {
        protected override List<string> GetZQPriceList()
        {
            return new List<string>() { "20", "14", "9", "8" };
        }

        protected override IList<string> GetZQTradeSideList()
        {
            return new List<string>() { "FD", "FC" };
        }
    }

    /// <summary>
    /// Far-leg parameters restricted to the FB and FA trade sides, which
    /// NearFutureParam_PropertyChanged sets from the near side.
    /// </summary>
    public class FutureRolloverFarFutureParamViewModel : FutureStockArbFutureParamViewModel
    {
        protected override List<string> GetZQPriceList()
        {
            return new List<string>() { "20", "14", "9", "8" };
        }

        protected override IList<string> GetZQTradeSideList()
        {
            return new List<string>() { "FB", "FA" };
        }
    }

    /// <summary>
    /// Other parameters offering "1" and "2" as order sequences. The Add constructor picks the
    /// first of these when no default is saved.
    /// </summary>
    public class FutureRolloverOtherParamViewModel : FutureStockArbZQOtherParamViewModel
    {
        protected override IEnumerable<string> GetOrderSequenceList()
        {
            return new List<string>() { "1", "2" };
        }
    }
}
