/*
 * Backs a dialog that prepares one algorithmic closing order. The constructor fills account,
 * symbol, side and target from a string dictionary and copies the chosen algorithm's input
 * parameters into a fresh AlgoParamViewModel. From there, UpdateCreditCloseInstanceCommand can
 * hand the edited values back to a subscriber through UpdateInstanceParamEvent and close the
 * dialog. Alternatively, StartAlgo can run an optional local trade-service check and then start a
 * new AlgoInstanceViewModel with the same values. The target is either a quantity or an amount,
 * and IsCurrentTargetAmt tells the command which one must be positive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition
{
    public class CreditAlgoCloseAddViewModel : CloseableViewModel
    {
        private string _Account = string.Empty;

        public string Account
        {
            get
            {
                return _Account;
            }

            set
            {
                _Account = value;
                OnPropertyChanged(nameof(Account));
            }
        }

        private string _AccountType = string.Empty;

        public string AccountType
        {
            get
            {
                return _AccountType;
            }

            set
            {
                _AccountType = value;
                OnPropertyChanged(nameof(AccountType));
            }
        }

        private string _SymbolFull = string.Empty;

        public string SymbolFull
        {
            get
            {
                return _SymbolFull;
            }

            set
            {
                _SymbolFull = value;
                OnPropertyChanged(nameof(SymbolFull));
            }
        }

        private string _TradeSide = string.Empty;

        public string TradeSide
        {
            get
            {
                return _TradeSide;
            }

            set
            {
                _TradeSide = value;
                OnPropertyChanged(nameof(TradeSide));
            }
        }

        /// <summary>
        /// Side codes offered for selection; set only in the constructor, from the calling page's
        /// name.
        /// </summary>
        private IEnumerable<string> _TradeSideList;

        public IEnumerable<string> TradeSideList
        {
            get
            {
                return _TradeSideList;
            }

            private set
            {
                if (_TradeSideList != value)
                {
                    _TradeSideList = value;
                    OnPropertyChanged(nameof(TradeSideList));
                }
            }
        }

        /// <summary>
        /// The constructor passes -1 as the conversion fallback, and any value of 0 or less counts
        /// as no quantity target both in the command and in StartAlgo.
        /// </summary>
        private long _TargetQty;

        public long TargetQty
        {
            get
            {
                return _TargetQty;
            }

            set
            {
                _TargetQty = value;
                OnPropertyChanged(nameof(TargetQty));
            }
        }

        /// <summary>
        /// Sent by StartAlgo only when TargetQty is not positive; the command requires it to be
        /// positive only when IsCurrentTargetAmt is set.
        /// </summary>
        private double _TargetAmt;

        public double TargetAmt
        {
            get
            {
                return _TargetAmt;
            }

            set
            {
                if (_TargetAmt != value)
                {
                    _TargetAmt = value;
                    OnPropertyChanged(nameof(TargetAmt));
                }
            }
        }

        /// <summary>
        /// Built fresh in the constructor rather than taken from the caller; StartAlgo hands this
        /// same object to the started instance.
        /// </summary>
        private AlgoParamViewModel _AlgoParam;

        public AlgoParamViewModel AlgoParam
        {
            get
            {
                return _AlgoParam;
            }
            set
            {
                _AlgoParam = value;
                OnPropertyChanged("AlgoParam");
            }
        }

        private bool _CanBaseParamChange;

        public bool CanBaseParamChange
        {
            get
            {
                return _CanBaseParamChange;
            }

            set
            {
                _CanBaseParamChange = value;
                OnPropertyChanged(nameof(CanBaseParamChange));
            }
        }

        private bool _IsUpdateInstanceParam;

        public bool IsUpdateInstanceParam
        {
            get
            {
                return _IsUpdateInstanceParam;
            }

            set
            {
                _IsUpdateInstanceParam = value;
                OnPropertyChanged(nameof(IsUpdateInstanceParam));
            }
        }

        private bool _IsManipulationEnable;

        public bool IsManipulationEnable
        {
            get
            {
                return _IsManipulationEnable;
            }

            set
            {
                if(_IsManipulationEnable != value)
                {
                    _IsManipulationEnable = value;
                    OnPropertyChanged(nameof(IsManipulationEnable));
                }
            }
        }

        /// <summary>
        /// Chooses which target the command validates; inferred from the presence of targetAmt and
        /// then overridable by an explicit IsCurrentTargetAmt entry.
        /// </summary>
        private bool _IsCurrentTargetAmt;
        public bool IsCurrentTargetAmt
        {
            get
            {
                return _IsCurrentTargetAmt;
            }

            set
            {
                if(_IsCurrentTargetAmt != value)
                {
                    _IsCurrentTargetAmt = value;
                    OnPropertyChanged(nameof(IsCurrentTargetAmt));
                }
            }
        }

        /// <summary>
        /// Copied onto the started instance by StartAlgo; the constructor does not set it.
        /// </summary>
        public string SourceChannel { get; set; } = string.Empty;

        public string SourceID { get; set; } = string.Empty;

        private ICommand _UpdateCreditCloseInstanceCommand;
        public event EventHandler UpdateInstanceParamEvent;
        /// <summary>
        /// Created on first read and reused afterwards. Executing raises UpdateInstanceParamEvent
        /// before closing, so subscribers read this view model's values while the dialog is still
        /// open.
        /// </summary>
        public ICommand UpdateCreditCloseInstanceCommand
        {
            get
            {
                if (_UpdateCreditCloseInstanceCommand == null)
                {
                    // Can execute only when the active target is positive and the algorithm
                    // parameters are valid. For example, with IsCurrentTargetAmt true, TargetAmt 0
                    // and TargetQty 100, the command stays disabled.
                    _UpdateCreditCloseInstanceCommand = new RelayCommand(
                        new Action<object>(param =>
                        {
                            UpdateInstanceParamEvent?.Invoke(this, new EventArgs());
                            CloseCommand.Execute(null);
                        }
                        ),
                        new Predicate<object>(param => (IsCurrentTargetAmt ? TargetAmt > 0 : TargetQty > 0) && AlgoParam.IsValid)
                        );
                }
                return _UpdateCreditCloseInstanceCommand;
            }
        }

        //add
        public CreditAlgoCloseAddViewModel(Dictionary<string, string> param, AlgoParamViewModel algoParam, object? viewPage = null)
        {
            //修單參數不為空
            if (algoParam == null) return;


            //A5現貨賣出等系統已提供交易方向選項，需限縮使用列舉值，非原本預設條件
            if (viewPage != null)
            {
                // The page's ToString text picks the side list: CreditAlgoClose gets C, 2 and D,
                // the trade-service pages get 1 and 2, and the pledge pages get only 2. Any other
                // text leaves TradeSideList unset.
                if (viewPage.ToString() == "CreditAlgoClose")
                    TradeSideList = new List<string> { "C", "2", "D" };
                else if (viewPage.ToString() == "A5TradeSvc" || viewPage.ToString() == "TradeSvc")
                    TradeSideList = new List<string> { "1", "2" };
                else if (viewPage.ToString() == "A5PledgeAlgoClose" || viewPage.ToString() == "PledgeAlgoClose")
                    TradeSideList = new List<string> { "2" };
            }
            else
            {
                // Without a page, the same three sides as the CreditAlgoClose page are offered.
                TradeSideList = new List<string> { "C", "2", "D" };
            }

            //生成張單參數
            Account = param["account"];
            // These keys, like account above and tradeSide below, must be present, because the
            // dictionary indexer throws KeyNotFoundException for a missing key.
            AccountType = param["accountType"];
            SymbolFull = param["symbolFull"];
            // targetQty wins when both targets are given. targetAmt is read only when targetQty is
            // absent, and it then switches the dialog to amount mode.
            if (param.ContainsKey("targetQty"))
            {
                TargetQty = param["targetQty"].ToLong(-1);
            }
            else if (param.ContainsKey("targetAmt"))
            {
                TargetAmt = param["targetAmt"].ToDouble(-1);
                IsCurrentTargetAmt = true;
            }
            // Runs after the target inference so an explicit flag overrides it. For example,
            // targetAmt given with IsCurrentTargetAmt false keeps the amount filled but makes the
            // command validate the quantity.
            if (param.ContainsKey("IsCurrentTargetAmt"))
            {
                this.IsCurrentTargetAmt = param["IsCurrentTargetAmt"].ToBoolean(false);
            }
            TradeSide = param["tradeSide"];

            //生成演算法實體參數
            AlgoParam = new AlgoParamViewModel(null);
            // A new parameter view model, not the caller's, with optional parameters shown and
            // algorithm-type selection locked to the one selected below.
            AlgoParam.ShowOptionalParam = true;
            AlgoParam.IsEnableSelectAlgoType = false;

            if (algoParam != null)
            {
                // Selection by ID comes before the copy below, so the copy replaces whatever
                // InputParam holds after the selection.
                AlgoParam.SelectAlgoByID(algoParam.AlgoId, false);

                //更新代理量化交易參數
                if (algoParam.InputParam != null && AlgoParam.InputParam != null)
                {
                    // Cleared and refilled from each source entry's Copy(), so the dialog edits
                    // these entries rather than the caller's list. The copy is skipped if either
                    // list is null.
                    AlgoParam.InputParam.Clear();
                    AlgoParam.InputParam.AddRange(algoParam.InputParam.Select(x => x.Copy()).ToList());
                }
            }

        }

        /// <summary>
        /// Starts a new algorithm instance from the dialog's values and reports through callback.
        /// With chkRcc set, a local trade-service check runs first.
        /// </summary>
        public void StartAlgo(Action<bool, string> callback = null, bool chkRcc = false, string acctName = "")
        {
            if (chkRcc)
            {
                // 必要需先有TradeSvc中Check的返回結果，需本地端先計算出來
                string limitPrice = AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "limitPrice")?.StringValue;
                // Each lookup yields null when that parameter is absent, and the null goes into
                // the check item unchanged.
                string beginDate = AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "beginDate")?.StringValue;
                string endDate = AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "endDate")?.StringValue;
                string bt = "";
                // beginTime is preferred; startTime is used only when no beginTime parameter
                // exists, and bt stays empty if neither does.
                if(AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "beginTime") != null)
                {
                    bt = AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "beginTime")?.StringValue;
                }
                else if (AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "startTime") != null)
                {
                    bt = AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "startTime")?.StringValue;
                }
                string et = AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "endTime")?.StringValue;
                // Defaults to true when the parameter is absent; when it is present, its text is
                // converted with false passed as the fallback.
                bool isDownOrUpStopStockNotTrade = true;
                if (AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "isDownOrUpStopStockNotTrade") != null)
                {
                    isDownOrUpStopStockNotTrade = ExtensionMethods.ToBoolean(AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "isDownOrUpStopStockNotTrade")?.StringValue, false);
                }
                // Nullable, so the check item can tell an absent parameter (null) from an explicit
                // false.
                bool? isDownStopNotSellOrUpStopNotBuy = null;
                if (AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "isDownStopNotSellOrUpStopNotBuy") != null)
                {
                    isDownStopNotSellOrUpStopNotBuy = ExtensionMethods.ToBoolean(AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "isDownStopNotSellOrUpStopNotBuy")?.StringValue, false);
                }
                // A positive TargetQty is used directly; otherwise the amount is converted to
                // units. For example, TargetAmt 1,000,000 at last price 50 with multiplier 1000
                // gives 1,000,000 / 50 / 1000 = 20. If the price is not positive or the multiplier
                // is 0, quantity stays 0.
                double quantity = 0;
                if (TargetQty > 0)
                {
                    quantity = TargetQty;
                }
                else
                {
                    double CommodityMultiplier = CATSBizManager_CSharp.CATSBizBase.GetCommodityMultiplier(SymbolFull, "");
                    double CommodityLastPrice = WHelper.GetCommodityLastPrice(SymbolFull);
                    if (CommodityLastPrice > 0 && CommodityMultiplier != 0)
                    {
                        quantity = TargetAmt / CommodityLastPrice / CommodityMultiplier;
                    }
                }
                // Filled as a check for a new instance: isAlgoUpdate is false and instanceId is
                // empty.
                TradeSvcCheckItem checkItem = new TradeSvcCheckItem
                {
                    acctType = AccountType,
                    acct = Account,
                    acctName = acctName,
                    symbol = SymbolFull,
                    tradeSide = TradeSide,
                    limitPrice = limitPrice,
                    orderQty = quantity,
                    algoBeginDate = beginDate,
                    algoEndDate = endDate,
                    algoBeginTime = bt,
                    algoEndTime = et,
                    isDownOrUpStopStockNotTrade = isDownOrUpStopStockNotTrade,
                    isAlgo = true,
                    isAlgoUpdate = false,
                    instanceId = "",
                    isDownStopNotSellOrUpStopNotBuy = isDownStopNotSellOrUpStopNotBuy
                };

                // A non-zero rcc returns before any instance is created, passing false and the
                // adapter's message for that code to callback.
                int rcc = CATSTradeSvcRccAdapter.GetInstance().CheckTradeSvcRcc(checkItem);
                if (rcc != 0)
                {
                    callback?.Invoke(false, CATSTradeSvcRccAdapter.GetInstance().GetErrMsg(rcc));
                    return;
                }
            }

            // The instance receives this same AlgoParam object, and DoStart reports to the same
            // callback.
            AlgoInstanceViewModel algoInstance = new AlgoInstanceViewModel();
            algoInstance.Account = Account;
            algoInstance.AccountType = AccountType;
            algoInstance.SymbolFull = SymbolFull;
            algoInstance.TradeSide = TradeSide;
            algoInstance.SourceChannel = SourceChannel;
            algoInstance.SourceID = SourceID;
            // Chosen by TargetQty > 0, not by IsCurrentTargetAmt, so a positive quantity is sent
            // even in amount mode.
            if (TargetQty > 0)
            {
                algoInstance.TargetQty = TargetQty;
            }
            else
            {
                algoInstance.TargetAmt = TargetAmt;
            }
            algoInstance.AlgoParam = AlgoParam;
            algoInstance.DoStart(callback);
        }
    }
}
