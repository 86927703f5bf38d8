/*
 * Backs a settings dialog for batch portfolio orders: number of copies, a specific order amount, a
 * hedge flag, and separate buy and sell order parameters. The constructor fills every value from
 * PortfolioCommon getters and global system parameters and builds four price-type views from one
 * resource string. It then links the buy side so that edits to its cancel time and replace count
 * are copied to the sell side. SaveCommand checks both sides for errors; on success Save writes
 * all values as system parameter fields in one call and the dialog closes. CancelCommand closes
 * without writing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy;
using CATSBizManager_CSharp;
using System.Linq;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    class OrderbatchSaveViewModel : CloseableViewModel
    {
        #region 字段

        /// <summary>
        /// Starts at 1 but is replaced in the constructor by the stored copies value; it is saved
        /// under portfolio.mgmt.copies.
        /// </summary>
        private int _NumCopies = 1;
        private double _SpecificOrderAmt;
        /// <summary>
        /// Backing field for HedgeFlags, which the constructor fills with the choices "1", "2" and
        /// "3".
        /// </summary>
        public IEnumerable<string> _HedgeFlags;
        /// <summary>
        /// Selected hedge flag, stored under portfolio.mgmt.hedgeflag; it stays empty until the
        /// constructor loads the saved value.
        /// </summary>
        private string _CheckedHedgeFlag = string.Empty;

        /// <summary>
        /// Buy and sell direction parameters; when saving, several shared settings are read from
        /// the buy side only.
        /// </summary>
        private PortfolioParameterViewModel _BuyParameter;
        private PortfolioParameterViewModel _SellParameter;

        #endregion

        #region 属性

        public int NumCopies
        {
            get => _NumCopies;
            set
            {
                // The setters raise PropertyChanged only when the value actually changes, so
                // assigning the same value again triggers no update.
                if (_NumCopies != value)
                {
                    _NumCopies = value;
                    OnPropertyChanged("NumCopies");
                }
            }
        }



        public double SpecificOrderAmt
        {
            get => _SpecificOrderAmt;
            set
            {
                // The comparison is exact on double, so any change, however small, raises a
                // notification.
                if (_SpecificOrderAmt != value)
                {
                   
                    _SpecificOrderAmt = value;
                    OnPropertyChanged("SpecificOrderAmt");
                }
            }
        }

        public IEnumerable<string> HedgeFlags
        {
            get => _HedgeFlags;
            set
            {
                if (_HedgeFlags != value)
                {
                    _HedgeFlags = value;
                    OnPropertyChanged("HedgeFlags");
                }
            }
        }

        public string CheckedHedgeFlag
        {
            get => _CheckedHedgeFlag;
            set
            {
                if (_CheckedHedgeFlag != value)
                {
                    _CheckedHedgeFlag = value;
                    OnPropertyChanged("CheckedHedgeFlag");
                }
            }
        }

        public PortfolioParameterViewModel BuyParameter 
        {
            get => _BuyParameter;
            set
            {
                // Replacing BuyParameter after construction does not move the PropertyChanged
                // subscription, so the new instance would no longer mirror its cancel time and
                // replace count to SellParameter.
                if (_BuyParameter != value)
                {
                    _BuyParameter = value;
                    OnPropertyChanged("BuyParameter");
                }
            }
        }


        public PortfolioParameterViewModel SellParameter
        {
            get => _SellParameter;
            set
            {
                if (_SellParameter != value)
                {
                    _SellParameter = value;
                    OnPropertyChanged("SellParameter");
                }
            }
        }


        /// <summary>
        /// 买方委托价格类型视图
        /// </summary>
        public System.ComponentModel.ICollectionView BuyPriceTypeView { get; private set; }

        /// <summary>
        /// 买方委托改单价格类型视图
        /// </summary>
        public System.ComponentModel.ICollectionView BuyReplacePriceTypeView { get; private set; }

        /// <summary>
        /// 卖方委托价格类型视图
        /// </summary>
        public System.ComponentModel.ICollectionView SellPriceTypeView { get; private set; }

        /// <summary>
        /// 卖方委托改单价格类型视图
        /// </summary>
        public System.ComponentModel.ICollectionView SellReplacePriceTypeView { get; private set; }




        #endregion

        public OrderbatchSaveViewModel()
            : base()
        {

            // Fixed choice list for the hedge flag; CheckedHedgeFlag below takes whatever
            // PortfolioCommon returns, even a value that is not in this list.
            HedgeFlags = new List<string>() { "1", "2", "3" };

            NumCopies = PortfolioCommon.GetCopies();          
            SpecificOrderAmt = PortfolioCommon.GetSpecificAmount();
            CheckedHedgeFlag = PortfolioCommon.GetHedgeFlag();

            // 方向参数
            BuyParameter = new PortfolioParameterViewModel();
            SellParameter = new PortfolioParameterViewModel();

            // Defaults load before the PropertyChanged handler is attached, so filling the buy
            // side does not overwrite the sell side's own loaded values.
            LoadDefaultParameter(BuyParameter, true);
            LoadDefaultParameter(SellParameter, false);

            // 价格类型集合
            string[] comboSource = ResourcesHelper.GetResource(PortfolioCommon.OPTION_PRICE_TYPE_CN).Split('|');
            // The price-type names come from one resource string split on '|', so "a|b|c" gives
            // three items. Each of the four combo boxes gets its own view built from that array.
            BuyPriceTypeView = new ListCollectionViewEx(comboSource);
            BuyReplacePriceTypeView = new ListCollectionViewEx(comboSource);
            SellPriceTypeView = new ListCollectionViewEx(comboSource);
            SellReplacePriceTypeView = new ListCollectionViewEx(comboSource);
            // Only buy-side changes are watched, which makes the buy side the source for the
            // auto-cancel time and the replace count.
            BuyParameter.PropertyChanged += new PropertyChangedEventHandler(BuyParameter_PropertyChanged);
        }

        private void BuyParameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The copy is one-way: a direct edit of SellParameter.AutoCancelSec is not sent back.
            // Save stores only the buy value, so this keeps the visible sell value matching what
            // is saved.
            if (e.PropertyName == "AutoCancelSec")
            {
                SellParameter.AutoCancelSec = BuyParameter.AutoCancelSec;
                return;
            }
            if(e.PropertyName == "NumReplace")
            {
                // The replace count follows the same rule and is saved as
                // portfolio.mgmt.max_num_cancel from the buy side only.
                SellParameter.NumReplace = BuyParameter.NumReplace;
                return;
            }
        }

        /// <summary>
        /// 加载默认参数
        /// </summary>
        /// <param name="parameter">参数视图模型</param>
        /// <param name="isBuy">待加载方向参数是否为买方</param>
        public static void LoadDefaultParameter(PortfolioParameterViewModel parameter, bool isBuy)
        {
            // Static, so any PortfolioParameterViewModel can be reset to the stored defaults; a
            // null argument does nothing.
            if (parameter == null) return;

            // Stored values are capped: a stored cancel time of 900 seconds becomes 600, and a
            // stored replace count of 8 becomes 5. Values below the caps, negatives included, pass
            // through.
            parameter.AutoCancelSec = Math.Min(600, PortfolioCommon.GetTimeAutoCancel());
            parameter.NumReplace = Math.Min(5, PortfolioCommon.GetMaxCancelNum());
            parameter.PriceTypeIndex = isBuy ? PortfolioCommon.GetPriceTypeOrderBuy() : PortfolioCommon.GetPriceTypeOrderSell();
            if (isBuy)
            {
                try
                {
                    // Only FormatException is caught, so unparsable text leaves the previous
                    // offset in place. A null string from the getter raises ArgumentNullException,
                    // which is not caught here.
                    parameter.PriceOffset = double.Parse(PortfolioCommon.GetPriceRatioOrderBuy());
                }
                catch (FormatException) { }
            }
            else
            {
                try
                {
                    parameter.PriceOffset = double.Parse(PortfolioCommon.GetPriceRatioOrderSell());
                }
                catch (FormatException) { }
            }
            // The replace price type and offset follow the same buy/sell split and parse rules as
            // the order price above.
            parameter.ReplacePriceTypeIndex = isBuy ? PortfolioCommon.GetPriceTypeReorderBuy() : PortfolioCommon.GetPriceTypeReorderSell();
            if (isBuy)
            {
                try
                {
                    parameter.ReplacePriceOffset = double.Parse(PortfolioCommon.GetPriceRatioReorderBuy());
                }
                catch (FormatException) { }
            }
            else
            {
                try
                {
                    parameter.ReplacePriceOffset = double.Parse(PortfolioCommon.GetPriceRatioReorderSell());
                }
                catch (FormatException) { }
            }

            parameter.NotBuyOnLLAndSellOnHL = PortfolioCommon.GetNotBuyOnLLAndSellOnHL();
            parameter.NotSellOnLLAndBuyOnHL = PortfolioCommon.GetNotSellOnLLAndBuyOnHL();
            parameter.TruncateOrderPrice = PortfolioCommon.GetTruncateOrderPrice();
            // These three flags come from the global system parameter dictionary and are true only
            // when the stored text is exactly "1"; "true" or "01" read as false.
            parameter.CanAmountExcess = GlobalHelper.GetInstance().GlobalSystemParam.SafeGetValueFromConcurrentDic("portfolio.mgmt.AllowExceedTargetQty") == "1";
            parameter.EnableManualReplace = GlobalHelper.GetInstance().GlobalSystemParam.SafeGetValueFromConcurrentDic("portfolio.mgmt.IsManualCancelReplace") == "1";
            parameter.IsDonotCancelAndReplaceWhenNoBetterPrice = GlobalHelper.GetInstance().GlobalSystemParam.SafeGetValueFromConcurrentDic("portfolio.mgmt.IsDonotCancelAndReplaceWhenNoBetterPrice") == "1";
     
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        public void Save()
        {
            // If either side fails IsValid, nothing is written and no message is shown from here.
            if (BuyParameter.IsValid && SellParameter.IsValid)
            {
                List<SystemParamValueField> sysvlfList = new List<SystemParamValueField > ();
                // All fields are gathered into one list and sent in a single
                // SaveSystemParamValueField call.
                WHelper.AddToSaveSystemParamValueField(sysvlfList, "portfolio.mgmt.copies", NumCopies.ToString());
                WHelper.AddToSaveSystemParamValueField(sysvlfList, "portfolio.mgmt.hedgeflag", CheckedHedgeFlag);
                WHelper.AddToSaveSystemParamValueField(sysvlfList, "portfolio.mgmt.amount", SpecificOrderAmt.ToString());
                // The cancel time and replace count are taken from the buy side only; the sell
                // side's copies of them are not saved.
                WHelper.AddToSaveSystemParamValueField(sysvlfList, "portfolio.mgmt.time_cancel", BuyParameter.AutoCancelSec.ToString());
                WHelper.AddToSaveSystemParamValueField(sysvlfList, "portfolio.mgmt.max_num_cancel", BuyParameter.NumReplace.ToString());
                WHelper.AddToSaveSystemParamValueField(sysvlfList, "portfolio.mgmt.price_type_order_buy", BuyParameter.PriceTypeIndex.ToString());
                // Offsets are written with double.ToString and read back with double.Parse, and
                // both use the current culture.
                WHelper.AddToSaveSystemParamValueField(sysvlfList, "portfolio.mgmt.price_ratio_order_buy", BuyParameter.PriceOffset.ToString());
                WHelper.AddToSaveSystemParamValueField(sysvlfList, "portfolio.mgmt.price_type_order_sell", SellParameter.PriceTypeIndex.ToString());
                WHelper.AddToSaveSystemParamValueField(sysvlfList, "portfolio.mgmt.price_ratio_order_sell", SellParameter.PriceOffset.ToString());
                WHelper.AddToSaveSystemParamValueField(sysvlfList, "portfolio.mgmt.price_type_reorder_buy", BuyParameter.ReplacePriceTypeIndex.ToString());
                WHelper.AddToSaveSystemParamValueField(sysvlfList, "portfolio.mgmt.price_ratio_reorder_buy", BuyParameter.ReplacePriceOffset.ToString());
                WHelper.AddToSaveSystemParamValueField(sysvlfList, "portfolio.mgmt.price_type_reorder_sell", SellParameter.ReplacePriceTypeIndex.ToString());
                WHelper.AddToSaveSystemParamValueField(sysvlfList, "portfolio.mgmt.price_ratio_reorder_sell", SellParameter.ReplacePriceOffset.ToString());

                // Booleans are written as "1" or "0", matching the == "1" test that
                // LoadDefaultParameter uses for the last three keys; all six flags come from
                // BuyParameter.
                WHelper.AddToSaveSystemParamValueField(sysvlfList, "portfolio.mgmt.notBuyOnLLAndSellOnHL", BuyParameter.NotBuyOnLLAndSellOnHL ? "1" : "0");
                WHelper.AddToSaveSystemParamValueField(sysvlfList, "portfolio.mgmt.notSellOnLLAndBuyOnHL", BuyParameter.NotSellOnLLAndBuyOnHL ? "1" : "0");
                WHelper.AddToSaveSystemParamValueField(sysvlfList, "portfolio.mgmt.TruncateOrderPrice", BuyParameter.TruncateOrderPrice ? "1" : "0");
                WHelper.AddToSaveSystemParamValueField(sysvlfList, "portfolio.mgmt.AllowExceedTargetQty", BuyParameter.CanAmountExcess  ? "1" : "0");
                WHelper.AddToSaveSystemParamValueField(sysvlfList, "portfolio.mgmt.IsManualCancelReplace", BuyParameter.EnableManualReplace ? "1" : "0");
                WHelper.AddToSaveSystemParamValueField(sysvlfList, "portfolio.mgmt.IsDonotCancelAndReplaceWhenNoBetterPrice", BuyParameter.IsDonotCancelAndReplaceWhenNoBetterPrice ? "1" : "0");
                WHelper.SaveSystemParamValueField(sysvlfList);
            }
        }

        #region 命令

        private System.Windows.Input.ICommand _SaveCommand;


        public System.Windows.Input.ICommand SaveCommand
        {
            get
            {
                // The command is created on first access and cached, so every binding gets the
                // same instance.
                if (_SaveCommand == null)
                {
                    _SaveCommand = new RelayCommand((param) =>
                         {
                             string bErr = BuyParameter.Error;
                             string sErr = SellParameter.Error;
                             // Both sides having a null Error is the condition to save and close.
                             // Save still applies its own IsValid check, so if IsValid and Error
                             // disagree the dialog can close without writing.
                             if (bErr == null && sErr == null)
                             {
                                 Save();
                                 CloseCommand.Execute(null);
                             }
                             else
                             {
                                 // Only one message is shown: a buy error takes precedence, and a
                                 // sell error is reported only when the buy side has none.
                                 if (bErr != null) MessageBoxUtils.WPFMessageBox.Show(bErr, ResourcesHelper.GetResource("Res_Remind"));
                                 else if (sErr != null) MessageBoxUtils.WPFMessageBox.Show(sErr, ResourcesHelper.GetResource("Res_Remind"));
                             }

                         });
                }
                return _SaveCommand;
            }
        }


        private System.Windows.Input.ICommand _CancelCommand;
        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    // Closes through the base class's CloseCommand without calling Save;
                    // can-execute always returns true.
                    _CancelCommand = new RelayCommand((param) =>
                    {
                        CloseCommand.Execute(null);
                    },
                    (param) =>
                    {

                        return true;
                    });
                }
                return _CancelCommand;
            }
        }


        #endregion
    }
}
