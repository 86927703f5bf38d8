/*
 * Order view model behind the YLGESS physical purchase and redemption widget. Trade side PR
 * carries either a gold ETF purchase made from Au99.95 and Au99.99 weights or a redemption of ETF
 * shares. PurchaseRedeemType picks between them by comparing with the resource keys that
 * YLGESSPhysicalRedemptionTradeWidgetViewModel publishes. Sides 1, 2, FA, FB, FC and FD carry an
 * ordinary priced trade. IsValide, SetUpdateParams and ConfirmText branch on the same values, so a
 * new type must be added to all three to be validated, sent and confirmed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using ResourcesHelper = System.ResourcesHelper;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class YLGESSGoldETFPurchaseRedeemOrderViewModel : GoldETFOrderViewModel
    {
        /// <summary>
        /// Weight of each gold grade offered in a purchase. Their sum sets the request quantity.
        /// </summary>
        private long _Au9995Weight;
        private long _Au9999Weight;
        public long Au9995Weight
        {
            set
            {
                this.UpdateProperty(ref _Au9995Weight, value);
            }
            get { return _Au9995Weight; }
        }

        public long Au9999Weight
        {
            set
            {
                this.UpdateProperty(ref _Au9999Weight, value);
            }
            get { return _Au9999Weight; }
        }
        public YLGESSGoldETFPurchaseRedeemOrderViewModel(string instanceId) : base(instanceId)
        {
        }

        /// <summary>
        /// Always true, so quantity rules are left to IsValide and CheckAmoutLotSize.
        /// </summary>
        protected override bool IsOrderQtyValid(string tradeSide)
        {
            return true;
        }

        /// <summary>
        /// Purchases and redemptions carry no price, so no price is demanded.
        /// </summary>
        public override bool IsNeedPriceValue()
        {
            return false;
        }
        public override bool IsValide
        {
            get
            {
                // A purchase needs account type, account, stock account, trading units, symbol and
                // at least one positive weight. For example, Au9995Weight 0 with Au9999Weight 3
                // passes.
                if (PurchaseRedeemType == YLGESSPhysicalRedemptionTradeWidgetViewModel._ApplyForThePurchaseText)
                {
                    return !AcctType.IsNullOrEmptyOrWhiteSpace() && !Acct.IsNullOrEmptyOrWhiteSpace() && !StockAcct.IsNullOrEmptyOrWhiteSpace()
                                                                 && !TradingUnits.IsNullOrEmptyOrWhiteSpace() && !Symbol.IsNullOrEmptyOrWhiteSpace() && (Au9995Weight > 0 || Au9999Weight > 0);
                }
                else if (PurchaseRedeemType == YLGESSPhysicalRedemptionTradeWidgetViewModel._RedeemText)
                {
                    // A redemption needs the account fields, the symbol and a positive OrderQty,
                    // but not the stock account or trading units.
                    return !AcctType.IsNullOrEmptyOrWhiteSpace() && !Acct.IsNullOrEmptyOrWhiteSpace() && !Symbol.IsNullOrEmptyOrWhiteSpace() && OrderQty > 0;
                }
                // Any other PurchaseRedeemType, including the call key, counts as invalid.
                return false;
            }
        }
        protected override Dictionary<string, string> SetUpdateParams()
        {
            Dictionary<string, string> reqParams = new Dictionary<string, string>();
            reqParams[GoldETFOrderParamsDef.AcctTypeKey] = AcctType ?? "";
            reqParams[GoldETFOrderParamsDef.AcctKey] = Acct ?? "";
            if (TradeSide == "PR")
            {
                if (PurchaseRedeemType == YLGESSPhysicalRedemptionTradeWidgetViewModel._ApplyForThePurchaseText)
                {
                    reqParams[GoldETFOrderParamsDef.TypeKey] = GoldETFOrderParamsDef.CreateETFTypeKey;
                    // Total volume is total weight times 100: weights 3 and 2 give a total weight
                    // of 5 and a quantity of 500.
                    var totalWeight = Au9995Weight + Au9999Weight;
                    var totalVolume = totalWeight * 100;
                    reqParams[GoldETFOrderParamsDef.OrderQtyKey] = totalVolume.ToString();

                    var prodCodePara = new List<string>();
                    // When one weight is zero, only the other grade is listed as product 1. If
                    // both are zero, Au99.99 is listed with weight 0, because the Au9995Weight
                    // test comes first.
                    if (Au9995Weight == 0 || Au9999Weight == 0)
                    {
                        if (Au9995Weight == 0)
                        {
                            prodCodePara.Add(GoldETFOrderParamsDef.ProdCode1Key + "=" + GoldETFOrderParamsDef.Au9999Key);
                            prodCodePara.Add($"{GoldETFOrderParamsDef.Weight1Key}={Au9999Weight}");
                        }
                        else
                        {
                            prodCodePara.Add(GoldETFOrderParamsDef.ProdCode1Key + "=" + GoldETFOrderParamsDef.Au9995Key);
                            prodCodePara.Add($"{GoldETFOrderParamsDef.Weight1Key}={Au9995Weight}");
                        }
                    }
                    else
                    {
                        // With both weights set, Au99.99 is product 1 and Au99.95 is product 2.
                        prodCodePara.Add(GoldETFOrderParamsDef.ProdCode1Key + "=" + GoldETFOrderParamsDef.Au9999Key);
                        prodCodePara.Add($"{GoldETFOrderParamsDef.Weight1Key}={Au9999Weight}");
                        prodCodePara.Add(GoldETFOrderParamsDef.ProdCode2Key + "=" + GoldETFOrderParamsDef.Au9995Key);
                        prodCodePara.Add($"{GoldETFOrderParamsDef.Weight2Key}={Au9995Weight}");
                    }

                    prodCodePara.Add(GoldETFOrderParamsDef.AcctStockNoKey + "=" + StockAcct);
                    prodCodePara.Add(GoldETFOrderParamsDef.DepositUnitKey + "=" + TradingUnits);
                    prodCodePara.Add($"{GoldETFOrderParamsDef.TotalWeightKey}={totalWeight}");
                    prodCodePara.Add($"{GoldETFOrderParamsDef.TotalVolumeKey}={totalVolume}");
                    // Each entry is a key=value pair, and the entries are joined with |, so the
                    // order in which they were added is the order sent.
                    reqParams[GoldETFOrderParamsDef.OrderParamKey] = string.Join("|", prodCodePara);
                }
                else if (PurchaseRedeemType == YLGESSPhysicalRedemptionTradeWidgetViewModel._RedeemText)
                {
                    var prodCodePara = new List<string>();
                    reqParams[GoldETFOrderParamsDef.TypeKey] = GoldETFOrderParamsDef.RedeemETFTypeKey;
                    reqParams[GoldETFOrderParamsDef.OrderQtyKey] = OrderQty.ToString();
                    // The exchange date is today's local date formatted as yyyyMMdd, taken when
                    // the request is built.
                    prodCodePara.Add($"{GoldETFOrderParamsDef.ExchDataKey}={DateTime.Now:yyyyMMdd}");
                    prodCodePara.Add(GoldETFOrderParamsDef.AcctStockNoKey + "=" + StockAcct);
                    prodCodePara.Add(GoldETFOrderParamsDef.DepositUnitKey + "=" + TradingUnits);
                    reqParams[GoldETFOrderParamsDef.OrderParamKey] = string.Join("|", prodCodePara);
                }

            }
            else if (TradeSide == "1" || TradeSide == "2" || TradeSide == "FA" || TradeSide == "FB" || TradeSide == "FD" || TradeSide == "FC")
            {
                // Same trade fields as YLGESSGoldETFOrderViewModel, with a NaN or infinite price
                // sent as 0.
                reqParams[GoldETFOrderParamsDef.TypeKey] = GoldETFOrderParamsDef.TradeGoldTypeKey;
                reqParams[GoldETFOrderParamsDef.SymbolKey] = Symbol;
                reqParams[GoldETFOrderParamsDef.OrderQtyKey] = OrderQty.ToString();
                reqParams[GoldETFOrderParamsDef.OrderPriceKey] = Helpers.IsNaNOrInfinityDouble(PriceValue) ? "0" : System.Math.Round(PriceValue, CurrentSymbolTickSize.GetPrecision()).ToString();
                reqParams[GoldETFOrderParamsDef.OrderTypeKey] = PriceType;
                reqParams[GoldETFOrderParamsDef.TradeSideKey] = TradeSide;
            }

            return reqParams;
        }

        /// <summary>
        /// Any positive quantity passes, and no lot-size multiple is enforced.
        /// </summary>
        protected override bool CheckAmoutLotSize(long qty)
        {
            return qty > 0;
        }

        private ICommand _ResetCommand;
        public ICommand ResetCommand
        {
            get
            {
                if (_ResetCommand == null)
                {
                    // Clears the quantity and both weights, but leaves the account, stock account,
                    // trading units and symbol unchanged.
                    _ResetCommand = new RelayCommand((param) =>
                    {
                        OrderQty = 0;
                        Au9995Weight = 0;
                        Au9999Weight = 0;
                    });
                }
                return _ResetCommand;
            }
        }

        /// <summary>
        /// Builds multi-line confirmation text with Chinese labels. A purchase lists fund,
        /// direction, stock account, trading unit and both weights. A redemption lists redeemed
        /// shares instead of the weights. A trade lists code, side, type, price and quantity.
        /// </summary>
        public override string ConfirmText()
        {
            if (TradeSide == "PR")
            {
                if (PurchaseRedeemType == YLGESSPhysicalRedemptionTradeWidgetViewModel._ApplyForThePurchaseText)
                {
                    // N0 adds group separators and no decimals, so a weight of 12000 shows as
                    // 12,000.
                    return
                        $" ETF基金：{Symbol + " " + WHelper.GetCommodityName(Symbol)}\n" +
                        $"交易方向：{System.ResourcesHelper.GetResource(PurchaseRedeemType)}\n" +
                        $"证券账户：{StockAcct}\n" +
                        $"交易单元：{TradingUnits}\n" +
                        $" Au99.99：{Au9999Weight:N0}\n" +
                        $" Au99.95：{Au9995Weight:N0}";
                }
                else if (PurchaseRedeemType == YLGESSPhysicalRedemptionTradeWidgetViewModel._RedeemText)
                {
                    return
                        $" ETF基金：{Symbol + " " + WHelper.GetCommodityName(Symbol)}\n" +
                        $"交易方向：{System.ResourcesHelper.GetResource(PurchaseRedeemType)}\n" +
                        $"证券账户：{StockAcct}\n" +
                        $"交易单元：{TradingUnits}\n" +
                        $"赎回份额：{OrderQty:N0}";
                }
            }
            else if (TradeSide == "1" || TradeSide == "2" || TradeSide == "FA" || TradeSide == "FB" || TradeSide == "FD" || TradeSide == "FC")
            {
                // A blank price type or a NaN price shows as --. Otherwise the price uses
                // fixed-point with the tick precision, so f2 shows 389.13.
                return
                    $"代码：{Symbol + " " + WHelper.GetCommodityName(Symbol)}\n" +
                    $"交易：{System.ResourcesHelper.GetResource(WHelper.TradesideToUIKey(TradeSide))}\n" +
                    $"类型：{(PriceType.IsNullOrEmptyOrWhiteSpace() ? "--" : System.ResourcesHelper.GetResource(WHelper.OrderTypeToUIKey(PriceType)))}\n" +
                    $"价格：{(double.IsNaN(PriceValue) ? "--" : PriceValue.ToString("f" + CurrentSymbolTickSize.GetPrecision()))}\n" +
                    $"数量：{OrderQty:N0}";
            }

            // Empty text for any other side, and for PR with an unknown PurchaseRedeemType.
            return "";
        }
    }
}
