/*
 * Drives a bond trade risk confirmation dialog for one pending order. The constructor copies the
 * order's account, code, side, amount and price into display properties and picks a warning text
 * and dialog height from the bond type. It then starts LoadData, which asynchronously runs a bond
 * risk check and fills in the valuation and price deviation. The confirm command stays disabled
 * until that check succeeds and every field passes CheckValide. On confirm, the displayed values
 * are joined into one text and sent to the risk confirmation service. The dialog closes whether
 * that call succeeds or fails, and ConfirmEvent fires only on success.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Windows.Input;
using DordeRo;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;


namespace WCATSWPF.ViewModel
{
    public class BondRiskConfirmViewModel : CloseableViewModel
    {
        /// <summary>
        /// The constructor compares the bondType argument with this exact string to choose the
        /// specific-bond warning and the taller layout.
        /// </summary>
        private const string SPECIFIC_BOND = "4096";
        /// <summary>
        /// Dialog height for every bond type except SPECIFIC_BOND; SPECIFIC_HEIGHT gives the longer
        /// specific-bond warning 80 more units of room.
        /// </summary>
        private const double NORMAL_HEIGHT = 400d;
        private const double SPECIFIC_HEIGHT = 480d;
        private const int FULL_PRICE_TRADING = 0;
        /// <summary>
        /// LoadData compares the check result's cleanPriceFlag with this value to decide whether
        /// the clean or the full valuation price is shown.
        /// </summary>
        private const int CLEAN_PRICE_TRADING = 1;

        /// <summary>
        /// Set only when the constructor receives a non-null order; ConfirmCommand reads it with
        /// null-conditional access, so a missing order sends null account fields instead of
        /// throwing.
        /// </summary>
        private OrderViewModel CurrentOrder;

        #region Property
        private double _Width = 480d;     //界面宽
        public double Width
        {
            get { return _Width; }
            set
            {
                if (_Width != value)
                {
                    _Width = value;
                    OnPropertyChanged(nameof(Width));
                }
            }
        }

        private double _Height = NORMAL_HEIGHT;     //界面高
        public double Height
        {
            get { return _Height; }
            set
            {
                if (_Height != value)
                {
                    _Height = value;
                    OnPropertyChanged(nameof(Height));
                }
            }
        }

        private string _StockAccount = string.Empty;
        public string StockAccount       //证券账户
        {
            get { return _StockAccount; }
            set
            {
                if (_StockAccount != value)
                {
                    _StockAccount = value;
                    OnPropertyChanged(nameof(StockAccount));
                }
            }
        }

        private string _StockCode = string.Empty;
        public string StockCode            //证券代码
        {
            get { return _StockCode; }
            set
            {
                if (_StockCode != value)
                {
                    _StockCode = value;
                    OnPropertyChanged(nameof(StockCode));
                }
            }
        }

        private string _TradeDirection = string.Empty;               
        public string TradeDirection      //交易方向
        {
            get { return _TradeDirection; }
            set
            {
                if (_TradeDirection != value)
                {
                    _TradeDirection = value;
                    OnPropertyChanged(nameof(TradeDirection));
                }
            }
        }

        private string _EntrustAmount = string.Empty;
        public string EntrustAmount       //委托数量
        {
            get { return _EntrustAmount; }
            set
            {
                if (_EntrustAmount != value)
                {
                    _EntrustAmount = value;
                    OnPropertyChanged(nameof(EntrustAmount));
                }
            }
        }

        private string _EntrustBalance = string.Empty;
        public string EntrustBalance     //委托价格
        {
            get { return _EntrustBalance; }
            set
            {
                if (_EntrustBalance != value)
                {
                    _EntrustBalance = value;
                    OnPropertyChanged(nameof(EntrustBalance));
                }
            }
        }

        private string _BondValuation = string.Empty;
        public string BondValuation       //债券估值
        {
            get { return _BondValuation; }
            set
            {
                if (_BondValuation != value)
                {
                    _BondValuation = value;
                    OnPropertyChanged(nameof(BondValuation));
                }
            }            
        }

        private string _BondPriceDeviation = string.Empty;
        /// <summary>
        /// Shown without a unit; CombineContent appends a percent sign when it builds the
        /// confirmation text.
        /// </summary>
        public string BondPriceDeviation  //偏离度
        {
            get { return _BondPriceDeviation; }
            set
            {
                if (_BondPriceDeviation != value)
                {
                    _BondPriceDeviation = value;
                    OnPropertyChanged(nameof(BondPriceDeviation));
                }
            }
        }

        private string _PromptContent = string.Empty;
        public string PromptContent        //提示内容
        {
            get { return _PromptContent; }
            set
            {
                if (_PromptContent != value)
                {
                    _PromptContent = value;
                    OnPropertyChanged(nameof(PromptContent));
                }
            }
        }

        private string _SerialNo = string.Empty;
        public string SerialNo            //流水号
        {
            get { return _SerialNo; }
            set
            {
                if (_SerialNo != value)
                {
                    _SerialNo = value;
                    OnPropertyChanged(nameof(SerialNo));
                }
            }
        }
        #endregion

        /// <summary>
        /// Raised only after the confirmation service returns code 0, and before the dialog is
        /// closed.
        /// </summary>
        public event EventHandler ConfirmEvent;

        private ICommand _ConfirmCommand;
        /// <summary>
        /// 继续按钮
        /// </summary>
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    // The command can run only when CheckValide passes and BondRiskCheckResult is
                    // true, so it stays disabled until LoadData's asynchronous check has
                    // succeeded.
                    _ConfirmCommand = new RelayCommand(async (param) =>
                    {
                        IsQuerying = true;
                        // The exchange is derived from the order symbol, and CombineContent
                        // supplies the full text that the user is confirming.
                        var ret = await CATSAwaitAdapter.BondRiskConfirm(CurrentOrder?.AcctType, CurrentOrder?.Account, WHelper.ExtractExchange(CurrentOrder?.Symbol), StockAccount, 2, 1, CombineContent());
                        // A null reply and a nonzero return code are handled the same way: the
                        // error is logged and shown in a message box.
                        if (ret == null || ret.nRetCode != 0)
                        {
                            var message = ret != null ? $"BondRiskConfirm failed,[{ret.nRetCode}]{ret.sErrorMsg}" : "BondRiskConfirm returned null";
                            WHelper.AppendEventLog(LogLevel.Error, message);
                            WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_BondRiskConfirmFailed", System.WordsType.Prefix) + message, System.ResourcesHelper.GetResource("Res_Remind"), original: true);// "交易风险确认失败" + message, "提示"
                        }
                        else
                        {
                            // The serial number from the reply is kept so that ConfirmEvent
                            // handlers can read it from this view model.
                            SerialNo = ret.retVal?.serialNo;
                            WHelper.AppendEventLog(LogLevel.Info, "BondRiskConfirm success, SerialNo:" + SerialNo);
                            ConfirmEvent?.Invoke(this, new EventArgs());
                        }
                        IsQuerying = false;
                        // Runs on both success and failure, so a failed confirmation also closes
                        // the dialog after the message box is dismissed.
                        CloseCommand.Execute(null);
                    }, param => CheckValide() && BondRiskCheckResult);
                }
                return _ConfirmCommand;
            }
        }

        private bool _IsQuerying = false;
        /// <summary>
        /// 是否正在查询中，查询的过程中不需要使当前页面无效
        /// </summary>
        public bool IsQuerying
        {
            get { return _IsQuerying; }
            set
            {
                this.UpdateProperty<bool>(ref _IsQuerying, value, nameof(IsQuerying));
            }
        }

        private bool _BondRiskCheckResult = false;
        public bool BondRiskCheckResult
        {
            get => _BondRiskCheckResult;
            set
            {
                if (_BondRiskCheckResult != value)
                {
                    _BondRiskCheckResult = value;
                    OnPropertyChanged(nameof(BondRiskCheckResult));
                    // The check result arrives after construction, so WPF is asked to re-query
                    // CanExecute; without this the confirm button could stay disabled after a
                    // successful check.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// A null order returns at once, leaving every field empty and skipping the risk check, so
        /// the confirm command never becomes enabled.
        /// </summary>
        public BondRiskConfirmViewModel(OrderViewModel order, string bondType)
        {
            if (order == null)
            {
                return;
            }
            CurrentOrder = order;
            StockAccount = order.StockAcct;
            StockCode = order.Symbol;
            // The side is turned into a resource key using the account type as well, then resolved
            // to display text.
            TradeDirection = System.ResourcesHelper.GetResource(WHelper.TradeSideToUIKey(order.TradeSide, order.AcctType));
            EntrustAmount = order.AmountValue.ToString();
            EntrustBalance = order.PriceValue.ToString();

            // The whitespace test comes first, so a null or blank bondType always takes the normal
            // branch.
            if (!ExtensionMethods.IsNullOrEmptyOrWhiteSpace(bondType) && bondType == SPECIFIC_BOND)
            {
                Height = SPECIFIC_HEIGHT;
                PromptContent = System.ResourcesHelper.GetResource("Res_SpecificBondTradingRiskWarning");
            }
            else
            {
                Height = NORMAL_HEIGHT;
                PromptContent = System.ResourcesHelper.GetResource("Res_BondTradingRiskWarning");
            }

            // Called without await because LoadData is async void; the constructor returns before
            // the check completes, and its results arrive later through property notifications.
            LoadData(order);
        }

        public async void LoadData(OrderViewModel order)
        {
            var ret = await CATSAwaitAdapter.BondRiskCheck(order.AcctType, order.Account, WHelper.ExtractExchange(order.Symbol), WHelper.RipExchange(order.Symbol), (float)order.PriceValue);
            // Only return code 0 counts as a pass; anything else clears the valuation and
            // deviation, which also makes CheckValide fail.
            if (ret != null && ret.nRetCode == 0)
            {
                BondRiskCheckResult = true;
                BondPriceDeviation = ret.retVal?.priceDeviation.ToString();
                // For example, a flag that converts to 1 shows valuCleanPrice; a flag that
                // converts to 0, or falls back to -1, shows valuFullPrice.
                if (ret != null && ret.retVal?.cleanPriceFlag.ToInt(-1) == CLEAN_PRICE_TRADING)
                {
                    BondValuation = ret.retVal?.valuCleanPrice.ToString();
                }
                else
                {
                    BondValuation = ret.retVal?.valuFullPrice.ToString();
                }
            }
            else
            {
                BondRiskCheckResult = false;
                 BondValuation = string.Empty;
                BondPriceDeviation = string.Empty;
            }
        }

        /// <summary>
        /// Builds comma-separated "label:value" pairs in a fixed order, with labels always taken
        /// from the Chinese resources whatever the UI language, and ends with the general bond risk
        /// warning text.
        /// </summary>
        private string CombineContent()
        {
            var content = $"{System.ResourcesHelper.GetResource("Res_SecurityAccountNo", System.LocalizationHelper.Chs)}:{StockAccount}," +  //证券账户
                    $"{System.ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa", System.LocalizationHelper.Chs)}:{StockCode}," +  
                    $"{System.ResourcesHelper.GetResource("Res_TradeDirection", System.LocalizationHelper.Chs)}:{TradeDirection}," +  
                    $"{System.ResourcesHelper.GetResource("Res_OrderQuantity", System.LocalizationHelper.Chs)}:{EntrustAmount}," + 
                    $"{System.ResourcesHelper.GetResource("Res_Price_WeiTuoJiaGe", System.LocalizationHelper.Chs)}:{EntrustBalance}," +  
                    $"{System.ResourcesHelper.GetResource("Res_BondValuation", System.LocalizationHelper.Chs)}:{BondValuation}," + 
                    $"{System.ResourcesHelper.GetResource("Res_BondPriceDeviation", System.LocalizationHelper.Chs)}:{BondPriceDeviation}%," +  
                    $"{System.ResourcesHelper.GetResource("Res_BondTradingRiskWarning", System.LocalizationHelper.Chs)}";  

            return content;
        }

        /// <summary>
        /// Returns false when the code, side, valuation or deviation is blank, or when the amount
        /// or price does not convert to a finite number.
        /// </summary>
        private bool CheckValide()
        {
            var result = true;
            if (ExtensionMethods.IsNullOrEmptyOrWhiteSpace(StockCode) || 
                ExtensionMethods.IsNullOrEmptyOrWhiteSpace(TradeDirection) || 
                ExtensionMethods.IsNullOrEmptyOrWhiteSpace(BondValuation) || 
                ExtensionMethods.IsNullOrEmptyOrWhiteSpace(BondPriceDeviation))
            {
                result = false;
            }

            // A text that cannot be parsed falls back to NaN, so for example an amount of "abc"
            // fails the check just as an infinite value would.
            if (Helpers.IsNaNOrInfinityDouble(EntrustAmount.ToDouble(double.NaN)) || Helpers.IsNaNOrInfinityDouble(EntrustBalance.ToDouble(double.NaN)))
            {
                result = false;
            }

            return result;
        }
    }
}
