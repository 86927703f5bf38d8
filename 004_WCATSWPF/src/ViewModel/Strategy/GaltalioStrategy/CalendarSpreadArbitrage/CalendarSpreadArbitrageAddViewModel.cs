/*
 * Backs the window for setting up a new calendar spread between a short leg (EmptyFutureParam) and
 * a long leg (LongFutureParam), with shared settings in OtherParam. The constructor loads saved
 * defaults into the three parameter view models. It also routes the short leg's account and trade
 * side changes into the long leg, and each leg's symbol changes into market data subscriptions. A
 * one-second timer reads both legs' top-of-book prices and writes a volume-weighted spread into
 * OtherParam for display. On submit, the input is validated, copied into a new
 * CalendarSpreadArbitrageInstanceViewModel and handed to that instance's OperationCommand; the
 * same snapshot feeds template saving, and a template picked from the list box is copied back into
 * the editable parameters.
 */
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
namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.CalendarSpreadArbitrage
{
    public class CalendarSpreadArbitrageAddViewModel : CloseableViewModel
    {
        /// <summary>
        /// Live market data for the short leg's symbol, replaced on each symbol change and
        /// unsubscribed when the window closes.
        /// </summary>
        private CommonMDViewModel _EmptyFutureMD;
        /// <summary>
        /// Same role for the long leg; the two subscriptions are handled independently by their own
        /// SymbolChanged handlers.
        /// </summary>
        private CommonMDViewModel _LongFutureMD;

        /// <summary>
        /// Drives the once-per-second spread refresh; created and started in the constructor,
        /// stopped and unhooked in the closing handler.
        /// </summary>
        private DispatcherTimer _BasisRefreshTimer;

        private ICommand _DoKQTLCommand;
        /// <summary>
        /// Raised after a submitted strategy instance has been created, just before this view model
        /// asks to close.
        /// </summary>
        public event EventHandler DoKQTLEvent;

        private ICommand _SaveDefaultParamCommand;
        private ICommand _SaveTemplateParamCommand;

        private ICommand _LoadTemplatesCommand;

        /// <summary>
        /// Template list box handed in through OnLoad and kept so the selection handler can read
        /// SelectedItem.
        /// </summary>
        private ListBox listBox = null;
        /// <summary>
        /// Backing list for Templates; LoadTemplatesCommand replaces it with a new list rather than
        /// editing it in place.
        /// </summary>
        List<string> templates = new List<string>();
        public CalendarSpreadArbEmptyParamViewModel EmptyFutureParam { get; private set; }
        public CalendarSpreadArbLongParamViewModel LongFutureParam { get; private set; }
        public CalendarSpreadArbitrageOtherParamViewModel OtherParam { get; private set; }
        public CommonMDViewModel EmptyFutureMD { 
            get{ return _EmptyFutureMD; } 
            set{
                if(_EmptyFutureMD!=value){
                    _EmptyFutureMD = value;
                    OnPropertyChanged("EmptyFutureMD");
                }
            }
        }
        public CommonMDViewModel LongFutureMD { 
            get{ return _LongFutureMD; } 
            set{
                if(_LongFutureMD!=value){
                    _LongFutureMD = value;
                    OnPropertyChanged("LongFutureMD");
                }
            }
        }
        public ICommand DoKQTLCommand
        {
            get
            {
                // Built on first access and cached, so every binding gets the same command object.
                if (this._DoKQTLCommand == null)
                {
                    this._DoKQTLCommand = new RelayCommand(
                        o =>
                        {
                            // Validation runs first and shows its own message on failure, so
                            // nothing is created from incomplete input.
                            if (IsZQInputCompleted())
                            {
                                // The command parameter selects start mode: the string "true"
                                // starts the instance at once, any other string or null does not.
                                // Because DoKQTL returns true, a valid submit always raises
                                // DoKQTLEvent and then closes the window.
                                if (this.DoKQTL((string)o == "true" ? true : false))
                                {
                                    if (this.DoKQTLEvent != null)
                                        DoKQTLEvent(this, new EventArgs());
                                    CloseCommand.Execute("");
                                }
                            }
                        },
                        o =>
                        {
                            // Always enabled; incomplete input is caught by IsZQInputCompleted
                            // when the command executes instead.
                            return true;
                        }
                    );
                }
                return this._DoKQTLCommand;
            }
        }

        /// <summary>
        /// Builds a fresh instance from the current form: the hedge flag is pushed from OtherParam
        /// into both legs, the three parameter groups are copied by FutureStockArbParamHelper, then
        /// leg volumes, order counts, close-today flags and the first-leg-failure option are set
        /// field by field. The instance is then driven through its own OperationCommand with the
        /// chosen start mode.
        /// </summary>
        private bool DoKQTL(bool start)
        {
            CalendarSpreadArbitrageInstanceViewModel instance = new CalendarSpreadArbitrageInstanceViewModel();
            // Done before the copies below so both legs carry the hedge flag selected in
            // OtherParam when they are copied.
            EmptyFutureParam.HedgeFlag = OtherParam.HedgeFlag;
            LongFutureParam.HedgeFlag = OtherParam.HedgeFlag;
            Strategy.FutureStockArb.FutureStockArbParamHelper.CopyFutureParam(EmptyFutureParam, instance.EmptyFutureParam);
            Strategy.FutureStockArb.FutureStockArbParamHelper.CopyFutureParam(LongFutureParam, instance.LongFutureParam);
            Strategy.FutureStockArb.FutureStockArbParamHelper.CopyZQOtherParam(OtherParam, instance.OtherParam);
            instance.EmptyFutureParam.ShortContractVol = EmptyFutureParam.ShortContractVol;
            instance.EmptyFutureParam.ShortContractOrderNum = EmptyFutureParam.ShortContractOrderNum;
            instance.EmptyFutureParam.CloseToday = EmptyFutureParam.CloseToday;            
            instance.LongFutureParam.LongContractVol = LongFutureParam.LongContractVol;
            instance.LongFutureParam.CloseToday = LongFutureParam.CloseToday;
            instance.LongFutureParam.LongContractOrderNum = LongFutureParam.LongContractOrderNum;
            instance.OtherParam.ContinueIfFirstLegOrderFailed = OtherParam.ContinueIfFirstLegOrderFailed;
            // Set before OperationCommand runs so the instance already holds the chosen start mode
            // when the command executes.
            instance.IsBeginAtOnce = start;
            instance.OperationCommand.Execute(null);
            return true;
        }

        public ICommand SaveDefaultParamCommand
        {
            get
            {
                if (this._SaveDefaultParamCommand == null)
                {
                    // Saves each parameter group that is not null to its own default-parameter
                    // slot; the success message is shown once the calls return.
                    this._SaveDefaultParamCommand = new RelayCommand(
                        param => //does work
                        {
                            if (this.EmptyFutureParam != null)
                            {
                                Strategy.FutureStockArb.FutureStockArbParamHelper.SaveGaltalioCalendarSpreadNearFutureDefaultParam(this.EmptyFutureParam);
                            }
                            if (this.LongFutureParam != null)
                            {
                                Strategy.FutureStockArb.FutureStockArbParamHelper.SaveGaltalioCalendarSpreadFarFutureDefaultParam(this.LongFutureParam);
                            }
                            if (this.OtherParam != null)
                            {
                                Strategy.FutureStockArb.FutureStockArbParamHelper.SaveGaltalioCalendarSpreadOtherDefaultParam(this.OtherParam);
                            }
                            WPFMessageBox.Show(Res.Res_ParametersSaveSuccessfully, Res.Res_Remind, MessageBoxButton.OK, MessageBoxImage.Information, true);
                        }
                    );
                }
                return this._SaveDefaultParamCommand;
            }
        }

        public ICommand SaveTemplateParamCommand
        {
            get
            {
                if (this._SaveTemplateParamCommand == null)
                {
                    this._SaveTemplateParamCommand = new RelayCommand(
                        param => //does work
                        {
                            // Takes the same snapshot as DoKQTL, without the start flag, and
                            // passes it to a CalendarSpreadTemplateSaveViewModel shown in a modal
                            // dialog.
                            CalendarSpreadArbitrageInstanceViewModel instance = new CalendarSpreadArbitrageInstanceViewModel();
                            EmptyFutureParam.HedgeFlag = OtherParam.HedgeFlag;
                            LongFutureParam.HedgeFlag = OtherParam.HedgeFlag;
                            Strategy.FutureStockArb.FutureStockArbParamHelper.CopyFutureParam(EmptyFutureParam, instance.EmptyFutureParam);
                            Strategy.FutureStockArb.FutureStockArbParamHelper.CopyFutureParam(LongFutureParam, instance.LongFutureParam);
                            Strategy.FutureStockArb.FutureStockArbParamHelper.CopyZQOtherParam(OtherParam, instance.OtherParam);
                            instance.EmptyFutureParam.ShortContractVol = EmptyFutureParam.ShortContractVol;
                            instance.EmptyFutureParam.ShortContractOrderNum = EmptyFutureParam.ShortContractOrderNum;
                            instance.EmptyFutureParam.CloseToday = EmptyFutureParam.CloseToday;
                            instance.LongFutureParam.LongContractVol = LongFutureParam.LongContractVol;
                            instance.LongFutureParam.LongContractOrderNum = LongFutureParam.LongContractOrderNum;
                            instance.LongFutureParam.CloseToday = LongFutureParam.CloseToday;
                            instance.OtherParam.ContinueIfFirstLegOrderFailed = OtherParam.ContinueIfFirstLegOrderFailed;
                            CalendarSpreadTemplateSaveViewModel tvm = new CalendarSpreadTemplateSaveViewModel(instance);
                            Window win = new DefaultWindow
                            {
                                Title = Res.Res_PleaseInputTemplateName,
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Width = 300,
                                Height = 180,
                                Content = tvm
                            };
                            // The dialog view model closes its window through RequestClose;
                            // ShowDialog blocks this command until then.
                            tvm.RequestClose += (o, e) => { win.Close(); };
                            win.ShowDialog();
                        }
                    );
                }
                return this._SaveTemplateParamCommand;
            }
        }

        
        /// <summary>
        /// Handlers are attached before the saved defaults are loaded, so any change events raised
        /// while loading already reach them.
        /// </summary>
        public CalendarSpreadArbitrageAddViewModel()
        {
            this.RequestClosing += CalendarSpreadArbitrageAddViewModel_RequestClosing;
            this.EmptyFutureParam = new CalendarSpreadArbEmptyParamViewModel();
            EmptyFutureParam.PropertyChanged += EmptyFutureParam_PropertyChanged;
            EmptyFutureParam.AccountChanged += EmptyFutureParam_AccountChanged;
            this.LongFutureParam = new CalendarSpreadArbLongParamViewModel();
            this.OtherParam = new CalendarSpreadArbitrageOtherParamViewModel();
            EmptyFutureParam.SymbolChanged += EmptyFutureParam_SymbolChanged;
            LongFutureParam.SymbolChanged += LongFutureParam_SymbolChanged;

            // The same UseforType value is given to all three groups before their defaults are
            // loaded.
            EmptyFutureParam.UseforType = 3;
            LongFutureParam.UseforType = 3;
            OtherParam.UseforType = 3;
            FutureStockArb.FutureStockArbParamHelper.LoadGaltalioCalendarSpreadNearFutureDefaultParam(EmptyFutureParam);
            FutureStockArb.FutureStockArbParamHelper.LoadGaltalioCalendarSpreadFarFutureDefaultParam(LongFutureParam);
            FutureStockArb.FutureStockArbParamHelper.LoadGaltalioCalendarSpreadOtherDefaultParam(OtherParam);
            // Falls back to the first entry of HedgeFlags when no saved hedge flag exists, so
            // HedgeFlags must hold at least one entry here.
            if (string.IsNullOrEmpty(OtherParam.HedgeFlag)) OtherParam.HedgeFlag = OtherParam.HedgeFlags.ToList()[0];

            // Order sequence falls back the same way but only when the list is present and
            // non-empty; otherwise it stays empty and validation reports code 7.
            if (string.IsNullOrEmpty(OtherParam.OrderSequence) && OtherParam.OrderSequenceList != null && OtherParam.OrderSequenceList.Count() > 0)
            {
                OtherParam.OrderSequence = OtherParam.OrderSequenceList.ToList()[0];
            }

            // A DispatcherTimer raises Tick on the dispatcher of the thread that created it, so
            // when built on the UI thread the tick handler can set bound properties directly; the
            // interval is 1000 ms.
            _BasisRefreshTimer = new DispatcherTimer();
            _BasisRefreshTimer.Interval = TimeSpan.FromMilliseconds(1000);
            _BasisRefreshTimer.Tick += _BasisRefreshTimer_Tick;
            _BasisRefreshTimer.Start();
        }

        /// <summary>
        /// Tears down what the constructor and symbol handlers acquired: the timer is stopped and
        /// its handler removed, then each leg's market data subscription is released.
        /// </summary>
        void CalendarSpreadArbitrageAddViewModel_RequestClosing(object sender, EventArgs e)
        {
            if (_BasisRefreshTimer != null)
            {
                _BasisRefreshTimer.Stop();
                _BasisRefreshTimer.Tick -= _BasisRefreshTimer_Tick;
            }
            if (EmptyFutureMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(EmptyFutureMD);
            }
            if (LongFutureMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(LongFutureMD);
            }
        }

        /// <summary>
        /// Keeps the long leg on the short leg's account and account type whenever the short leg's
        /// account changes.
        /// </summary>
        void EmptyFutureParam_AccountChanged(object sender, EventArgs e)
        {
            LongFutureParam.SetAccount(EmptyFutureParam.Account, EmptyFutureParam.AcctType);
        }

        /// <summary>
        /// Mirrors the short leg's trade side onto the long leg: FB gives FA and FD gives FC. Any
        /// other value leaves the long leg's side as it was, and other property names are ignored.
        /// </summary>
        void EmptyFutureParam_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TradeSide")
            {
                if (EmptyFutureParam.TradeSide == "FB")
                {
                    LongFutureParam.TradeSide = "FA";
                }
                else if (EmptyFutureParam.TradeSide == "FD")
                {
                    LongFutureParam.TradeSide = "FC";
                }
            }
        }

        /// <summary>
        /// Releases the old subscription before taking a new one, so each leg holds at most one; an
        /// empty symbol leaves the leg with no market data. Setting LongFutureMD raises its change
        /// notification for the bound display.
        /// </summary>
        void LongFutureParam_SymbolChanged(object sender, EventArgs e)
        {
            if (LongFutureMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(LongFutureMD);
            }
            if (!string.IsNullOrEmpty(LongFutureParam.Symbol))
            {
                LongFutureMD = CATSCommonMDAdapter.SubCommonMD(LongFutureParam.Symbol);
            }
            else
            {
                LongFutureMD = null;
            }
        }
        /// <summary>
        /// Same subscription swap as the long-leg handler, for the short leg's symbol.
        /// </summary>
        void EmptyFutureParam_SymbolChanged(object sender, EventArgs e)
        {
            if (EmptyFutureMD != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(EmptyFutureMD);
            }
            if (!string.IsNullOrEmpty(EmptyFutureParam.Symbol))
            {
                EmptyFutureMD = CATSCommonMDAdapter.SubCommonMD(EmptyFutureParam.Symbol);
            }
            else
            {
                EmptyFutureMD = null;
            }
        }
        /// <summary>
        /// Recomputes the displayed spread once per second. Nothing is updated until both symbols
        /// are filled in, so the last value stays on screen while a symbol is being edited.
        /// </summary>
        void _BasisRefreshTimer_Tick(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(EmptyFutureParam.Symbol) && !string.IsNullOrEmpty(LongFutureParam.Symbol))
            {
                // Reads top-of-book from the market data manager on each tick rather than from the
                // subscribed EmptyFutureMD and LongFutureMD objects.
                CATSBizManager_CSharp.CATSBizMarketData _nearMarketdata = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(EmptyFutureParam.Symbol);
                CATSBizManager_CSharp.CATSBizMarketData _farMarketdata = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(LongFutureParam.Symbol);
                if (_farMarketdata != null && _nearMarketdata != null)
                {
                    double realBasis = 0.0;
                    // The price sides follow the short leg's trade side. Example for FB: near bid
                    // 100.5 with ShortContractVol 2 and far ask 101 with LongContractVol 2 gives
                    // 201 - 202 = -1.00, shown with the f2 format. FD uses the near ask and far
                    // bid instead.
                    switch (EmptyFutureParam.TradeSide)
                    {
                        case "FB":
                            realBasis = _nearMarketdata.m_dblBidPrice[0] * EmptyFutureParam.ShortContractVol - _farMarketdata.m_dblAskPrice[0] * LongFutureParam.LongContractVol;
                            OtherParam.CurrentBasis = new UIPrice(realBasis, 0, "f2");
                            OtherParam.CurrentBasisTitle = Res.Res_CurrentPriceDifferenceBuyOnePriceOfShortContractNumberOfShort;
                            break;
                        case "FD":
                            realBasis = _nearMarketdata.m_dblAskPrice[0] * EmptyFutureParam.ShortContractVol - _farMarketdata.m_dblBidPrice[0] * LongFutureParam.LongContractVol;
                            OtherParam.CurrentBasis = new UIPrice(realBasis, 0, "f2");
                            OtherParam.CurrentBasisTitle = Res.Res_CurrentPriceDifferenceSellingPriceOfShortContractsNumberOfShort;
                            break;
                        // Any other trade side shows NaN with the generic spread title, the same
                        // as when either market data lookup returns null.
                        default:
                            OtherParam.CurrentBasis = new UIPrice(double.NaN);
                            OtherParam.CurrentBasisTitle = "Res_CurrentSpread";
                            break;
                    }
                }
                else
                {
                    OtherParam.CurrentBasis = new UIPrice(double.NaN);
                    OtherParam.CurrentBasisTitle = "Res_CurrentSpread";
                }
            }
        }

        

        /// <summary>
        /// Hooks the template list box only the first time a ListBox is passed in; later loads keep
        /// the existing one, and the base OnLoad runs in every case.
        /// </summary>
        protected override void OnLoad(object param)
        {
            if (this.listBox == null && param is ListBox)
            {
                this.listBox = param as ListBox;
                this.listBox.SelectionChanged += ListBox_SelectionChanged;
            }
            base.OnLoad(param);
        }

        /// <summary>
        /// Flips the template popup on any selection change. For a non-blank item, it loads the
        /// named template into a scratch instance and copies its groups and extra fields back into
        /// the editable parameters.
        /// </summary>
        private void ListBox_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            IsShowTemplatesPoup = !IsShowTemplatesPoup;
            String selectedItem = this.listBox.SelectedItem?.ToString();
            if (selectedItem != null && !selectedItem.IsNullOrEmptyOrWhiteSpace())
            {
                Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Debug ,"Select template:[{0}]", new object[] { selectedItem });
                CalendarSpreadArbitrageInstanceViewModel instance = new CalendarSpreadArbitrageInstanceViewModel();
                CalendarSpreadTemplateHelper.Instance.LoadTemplate(selectedItem, instance);

                Strategy.FutureStockArb.FutureStockArbParamHelper.CopyFutureParam(instance.EmptyFutureParam, EmptyFutureParam);
                Strategy.FutureStockArb.FutureStockArbParamHelper.CopyFutureParam(instance.LongFutureParam, LongFutureParam);
                Strategy.FutureStockArb.FutureStockArbParamHelper.CopyZQOtherParam(instance.OtherParam, OtherParam);
                EmptyFutureParam.ShortContractVol = instance.EmptyFutureParam.ShortContractVol;
                EmptyFutureParam.CloseToday = instance.EmptyFutureParam.CloseToday;
                LongFutureParam.LongContractVol = instance.LongFutureParam.LongContractVol;
                LongFutureParam.CloseToday = instance.LongFutureParam.CloseToday;
                OtherParam.ContinueIfFirstLegOrderFailed = instance.OtherParam.ContinueIfFirstLegOrderFailed;
                // Applied after CopyZQOtherParam so both legs take the hedge flag from the loaded
                // template's other parameters.
                EmptyFutureParam.HedgeFlag = OtherParam.HedgeFlag;
                LongFutureParam.HedgeFlag = OtherParam.HedgeFlag;
            }
        }

        bool isShowTemplatesPoup = false;
        /// <summary>
        /// Bound to the template popup; both LoadTemplatesCommand and a list selection flip it.
        /// </summary>
        public bool IsShowTemplatesPoup
        {
            get { return isShowTemplatesPoup; }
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
            get { return templates; }
            set
            {
                if (templates != value)
                {
                    templates = value;
                    OnPropertyChanged("Templates");
                }
            }
        }

        public ICommand LoadTemplatesCommand
        {
            get
            {
                if (this._LoadTemplatesCommand == null)
                {
                    this._LoadTemplatesCommand = new RelayCommand(
                        param => //does work
                        {
                            // Each execution flips the popup and reloads the names from
                            // CalendarSpreadTemplateHelper; assigning a new list reference raises
                            // the Templates change.
                            IsShowTemplatesPoup = !IsShowTemplatesPoup;
                            Templates = CalendarSpreadTemplateHelper.Instance.LoadTemplates();
                        }
                    );
                }
                return this._LoadTemplatesCommand;
            }
        }
        #region ZQ param validate

        /// <summary>
        /// Codes 1 to 5 returned by IsParamValide, mapped to resource keys that ResourcesHelper
        /// resolves to display text.
        /// </summary>
        static Dictionary<int, string> _CommonInvalideParamCodeToTextMap = new Dictionary<int, string>()
        {
            {1,"Res_PleaseSelectAccountNumber"},
            {2,"Res_PleaseInputUndelyingCode"},
            {3,"Res_PleaseSelectTheTradingDirection"},
            {4,"Res_PleaseSelectPriceType_QingXuanZeJiaGeLeiXing"},
            {5,"Res_PleaseSelectSupplementaryPriceType"}
        };

        /// <summary>
        /// Unknown codes, including 0 and the codes 6 and 7 from the other map, fall back to the
        /// generic full-parameters message. Example: code 3 resolves the trading-direction resource
        /// key.
        /// </summary>
        public static string GetFutureInvalideText(int code)
        {
            if (_CommonInvalideParamCodeToTextMap.ContainsKey(code))
            {
                return ResourcesHelper.GetResource(_CommonInvalideParamCodeToTextMap[code], null);
            }
            else
            {
                return Res.Res_PleaseEnterTheFullParameters;
            }
        }

        /// <summary>
        /// Codes 6 and 7 returned by IsOtherParamValide; they do not overlap the 1 to 5 of the
        /// common map.
        /// </summary>
        static Dictionary<int, string> _OtherInvalideParamCodeToTextMap = new Dictionary<int, string>()
        {
            {6,"Res_PleaseSelectTheMarkOfSpeculativeHedging"},
            {7,"Res_PleaseSelectTheExecutionMethod"}
        };

        /// <summary>
        /// Same lookup as GetFutureInvalideText against the other map, with the same generic
        /// fallback.
        /// </summary>
        public static string GetOtherInvalideText(int code)
        {
            if (_OtherInvalideParamCodeToTextMap.ContainsKey(code))
            {
                return ResourcesHelper.GetResource(_OtherInvalideParamCodeToTextMap[code], null);
            }
            else
            {
                return Res.Res_PleaseEnterTheFullParameters;
            }
        }


        /// <summary>
        /// Checks run in a fixed order and only the first failure is reported. Example: a leg with
        /// an account but an empty TradeSide and an empty PriceType returns 3, not 4. Code 2 also
        /// covers a symbol that the market data manager cannot resolve to a commodity.
        /// </summary>
        private int IsParamValide(FutureStockArb.FutureStockArbParam param)
        {
            if (string.IsNullOrEmpty(param.Account) || string.IsNullOrEmpty(param.AcctType))
            {
                return 1;
            }
            if ((string.IsNullOrEmpty(param.Symbol)) || (CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.Symbol) == null))
            {
                return 2;
            }
            if (string.IsNullOrEmpty(param.TradeSide))
            {
                return 3;
            }
            if (string.IsNullOrEmpty(param.PriceType))
            {
                return 4;
            }
            if (string.IsNullOrEmpty(param.PriceTypeBD))
            {
                return 5;
            }
            return 0;
        }

        /// <summary>
        /// 0无错误,否则参考_CommonInvalideParamCodeToTextMap确定错误类型
        /// </summary>
        /// <returns></returns>
        private int IsEmptyFutureParamValide()
        {
            return IsParamValide(EmptyFutureParam);
        }

        /// <summary>
        /// 0无错误,否则参考_CommonInvalideParamCodeToTextMap确定错误类型
        /// </summary>
        /// <returns></returns>
        private int IsLongFutureParamValide()
        {
            return IsParamValide(LongFutureParam);

        }

        /// <summary>
        /// 0无错误,否则参考_OtherInvalideParamCodeToTextMap确定错误类型
        /// </summary>
        /// <returns></returns>
        private int IsOtherParamValide()
        {
            // HedgeFlag is checked before OrderSequence, so when both are empty the result is 6.
            if (string.IsNullOrEmpty(OtherParam.HedgeFlag))
            {
                return 6;
            }
            if (string.IsNullOrEmpty(OtherParam.OrderSequence))
            {
                return 7;
            }
            return 0;
        }

        

        /// <summary>
        /// Validates the short leg, the long leg, then the other parameters, stopping at the first
        /// nonzero code and showing its text prefixed by that section's title; returns true only
        /// when all three return 0.
        /// </summary>
        private bool IsZQInputCompleted()
        {
            int code = this.IsEmptyFutureParamValide();
            if (code != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(Res.Res_BearishOpenFlat + Environment.NewLine + GetFutureInvalideText(code), Res.Res_Remind, true);
                return false;
            }
            code = IsLongFutureParamValide();
            if (code != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(Res.Res_LongHeadKaiping + Environment.NewLine + GetFutureInvalideText(code), Res.Res_Remind, true);
                return false;
            }
            code = IsOtherParamValide();
            if (code != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(Res.Res_OtherParameters + Environment.NewLine + GetOtherInvalideText(code), Res.Res_Remind, true);
                return false;
            }

            return true;
        }
        #endregion
    }
}
