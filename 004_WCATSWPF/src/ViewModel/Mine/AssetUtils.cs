/*
 * Turns trading-account fund, position, credit contract and contract flow records into the view
 * models that display them, through static methods that share no state. Four Adjust methods first
 * rewrite a record in place, turning each listed double field that equals the private sentinel
 * constant into NaN. The Copy methods then read record fields as they stand, so a record must pass
 * through its Adjust method before its Copy method for NaN to reach the screen. Most Copy methods
 * come in pairs, one for the CATSBizPMSTradeAcct record type and one for the CATSBizTradeAcct
 * type, and position copies look up price precision, previous close and contract multiplier per
 * symbol through WHelper. Every position copy that builds LastPrice as a Common.UIPrice turns a
 * last price of 0 into NaN instead of showing zero.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Helper;
using System;
using System.Linq;
using System.Globalization;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// The class holds no fields except the sentinel constant. Each Copy method writes only to the
    /// view model it is given, and reads only its record plus WHelper and market-data lookups; it
    /// never changes the record. Only the Adjust methods change a record.
    /// </summary>
    public class AssetUtils
    {

        #region 通用内部方法

        // 无效的值.
        private const double _InvalideValue = -99999999999.99;

        /// <summary>
        ///     调整 PMS 资金账户的无效值.
        /// </summary>
        public static void AdjustFundInvalideValue_PMS(CATSBizPMSTradeAcctFund fund)
        {
            // A null record is ignored because the method returns nothing and works in place. Each
            // test is exact double equality with _InvalideValue, so only a field holding exactly
            // that value becomes NaN; 0, negative amounts and values that differ in the last digit
            // are left as they are.
            if (fund == null)
            {
                return;
            }
            // Fields are checked one by one, so a record can end up with some fields NaN and the
            // rest numeric. Any Copy arithmetic that uses a NaN field, such as a sum or ratio,
            // then yields NaN as well.
            if (fund.m_dblBeginBalance == _InvalideValue)
            {
                fund.m_dblBeginBalance = Double.NaN;
            }
            if (fund.m_dblEnabledBalance == _InvalideValue)
            {
                fund.m_dblEnabledBalance = Double.NaN;
            }
            if (fund.m_dblCurrentBalance == _InvalideValue)
            {
                fund.m_dblCurrentBalance = Double.NaN;
            }
            if (fund.m_dblFetchBalance == _InvalideValue)
            {
                fund.m_dblFetchBalance = Double.NaN;
            }
            if (fund.m_dblFrozenBalance == _InvalideValue)
            {
                fund.m_dblFrozenBalance = Double.NaN;
            }
            if (fund.m_dblUnfrozenBalace == _InvalideValue)
            {
                fund.m_dblUnfrozenBalace = Double.NaN;
            }
            if (fund.m_dblDeposit == _InvalideValue)
            {
                fund.m_dblDeposit = Double.NaN;
            }
            if (fund.m_dblWithdraw == _InvalideValue)
            {
                fund.m_dblWithdraw = Double.NaN;
            }
            if (fund.m_dblFrozenMargin == _InvalideValue)
            {
                fund.m_dblFrozenMargin = Double.NaN;
            }
            if (fund.m_dblFrozenCash == _InvalideValue)
            {
                fund.m_dblFrozenCash = Double.NaN;
            }
            if (fund.m_dblCurrMargin == _InvalideValue)
            {
                fund.m_dblCurrMargin = Double.NaN;
            }
            if (fund.m_dblCloseProfit == _InvalideValue)
            {
                fund.m_dblCloseProfit = Double.NaN;
            }
            if (fund.m_dblPositionProfit == _InvalideValue)
            {
                fund.m_dblPositionProfit = Double.NaN;
            }
            if (fund.m_dblPreBalance == _InvalideValue)
            {
                fund.m_dblPreBalance = Double.NaN;
            }
            if (fund.m_dblPreMargin == _InvalideValue)
            {
                fund.m_dblPreMargin = Double.NaN;
            }
            if (fund.m_dblPreDeposit == _InvalideValue)
            {
                fund.m_dblPreDeposit = Double.NaN;
            }
            if (fund.m_dblPreCredit == _InvalideValue)
            {
                fund.m_dblPreCredit = Double.NaN;
            }
            if (fund.m_dblPreMortgage == _InvalideValue)
            {
                fund.m_dblPreMortgage = Double.NaN;
            }
            if (fund.m_dblMortgage == _InvalideValue)
            {
                fund.m_dblMortgage = Double.NaN;
            }
            if (fund.m_dblCredit == _InvalideValue)
            {
                fund.m_dblCredit = Double.NaN;
            }
            if (fund.m_dblFrozenCommission == _InvalideValue)
            {
                fund.m_dblFrozenCommission = Double.NaN;
            }
            if (fund.m_dblCommission == _InvalideValue)
            {
                fund.m_dblCommission = Double.NaN;
            }
            if (fund.m_dblDynamicEquity == _InvalideValue)
            {
                fund.m_dblDynamicEquity = Double.NaN;
            }
            if (fund.m_dblOptionCloseProfile == _InvalideValue)
            {
                fund.m_dblOptionCloseProfile = Double.NaN;
            }
            if (fund.m_dblEnableBailBalance == _InvalideValue)
            {
                fund.m_dblEnableBailBalance = Double.NaN;
            }
            if (fund.m_dblUsedBailBalance == _InvalideValue)
            {
                fund.m_dblUsedBailBalance = Double.NaN;
            }
            if (fund.m_dblUsedPurBalance == _InvalideValue)
            {
                fund.m_dblUsedPurBalance = Double.NaN;
            }
            if (fund.m_dblEnablePurBalace == _InvalideValue)
            {
                fund.m_dblEnablePurBalace = Double.NaN;
            }
            if (fund.m_dblNetBuyAmount == _InvalideValue)
            {
                fund.m_dblNetBuyAmount = Double.NaN;
            }
            // The three rate fields go through the same sentinel test as the money fields, so a
            // rate can also arrive at a view as NaN.
            if (fund.m_dblWithdrawnRate == _InvalideValue)
            {
                fund.m_dblWithdrawnRate = Double.NaN;
            }
            if (fund.m_dblFilledRate == _InvalideValue)
            {
                fund.m_dblFilledRate = Double.NaN;
            }
            if (fund.m_dblRejectedRate == _InvalideValue)
            {
                fund.m_dblRejectedRate = Double.NaN;
            }
        }

        /// <summary>
        ///   调整资金账户的无效值.
        /// </summary>
        public static void AdjustInvalideValue(CATSBizTradeAcctFund fund)
        {
            // Checks the same field names in the same order as AdjustFundInvalideValue_PMS, but on
            // CATSBizTradeAcctFund; the two lists are kept alike only by hand. m_dblClearAmt and
            // m_dblAdjustAmt, which CopyStockFund reads, are not in this list, so a sentinel in
            // them reaches the view unchanged.
            if (fund == null)
            {
                return;
            }
            if (fund.m_dblBeginBalance == _InvalideValue)
            {
                fund.m_dblBeginBalance = Double.NaN;
            }
            if (fund.m_dblEnabledBalance == _InvalideValue)
            {
                fund.m_dblEnabledBalance = Double.NaN;
            }
            if (fund.m_dblCurrentBalance == _InvalideValue)
            {
                fund.m_dblCurrentBalance = Double.NaN;
            }
            if (fund.m_dblFetchBalance == _InvalideValue)
            {
                fund.m_dblFetchBalance = Double.NaN;
            }
            if (fund.m_dblFrozenBalance == _InvalideValue)
            {
                fund.m_dblFrozenBalance = Double.NaN;
            }
            // The field name is spelled m_dblUnfrozenBalace on both record types and is used as it
            // stands.
            if (fund.m_dblUnfrozenBalace == _InvalideValue)
            {
                fund.m_dblUnfrozenBalace = Double.NaN;
            }
            if (fund.m_dblDeposit == _InvalideValue)
            {
                fund.m_dblDeposit = Double.NaN;
            }
            if (fund.m_dblWithdraw == _InvalideValue)
            {
                fund.m_dblWithdraw = Double.NaN;
            }
            if (fund.m_dblFrozenMargin == _InvalideValue)
            {
                fund.m_dblFrozenMargin = Double.NaN;
            }
            if (fund.m_dblFrozenCash == _InvalideValue)
            {
                fund.m_dblFrozenCash = Double.NaN;
            }
            if (fund.m_dblCurrMargin == _InvalideValue)
            {
                fund.m_dblCurrMargin = Double.NaN;
            }
            if (fund.m_dblCloseProfit == _InvalideValue)
            {
                fund.m_dblCloseProfit = Double.NaN;
            }
            if (fund.m_dblPositionProfit == _InvalideValue)
            {
                fund.m_dblPositionProfit = Double.NaN;
            }
            if (fund.m_dblPreBalance == _InvalideValue)
            {
                fund.m_dblPreBalance = Double.NaN;
            }
            if (fund.m_dblPreMargin == _InvalideValue)
            {
                fund.m_dblPreMargin = Double.NaN;
            }
            if (fund.m_dblPreDeposit == _InvalideValue)
            {
                fund.m_dblPreDeposit = Double.NaN;
            }
            if (fund.m_dblPreCredit == _InvalideValue)
            {
                fund.m_dblPreCredit = Double.NaN;
            }
            if (fund.m_dblPreMortgage == _InvalideValue)
            {
                fund.m_dblPreMortgage = Double.NaN;
            }
            if (fund.m_dblMortgage == _InvalideValue)
            {
                fund.m_dblMortgage = Double.NaN;
            }
            if (fund.m_dblCredit == _InvalideValue)
            {
                fund.m_dblCredit = Double.NaN;
            }
            if (fund.m_dblFrozenCommission == _InvalideValue)
            {
                fund.m_dblFrozenCommission = Double.NaN;
            }
            if (fund.m_dblCommission == _InvalideValue)
            {
                fund.m_dblCommission = Double.NaN;
            }
            if (fund.m_dblDynamicEquity == _InvalideValue)
            {
                fund.m_dblDynamicEquity = Double.NaN;
            }
            if (fund.m_dblOptionCloseProfile == _InvalideValue)
            {
                fund.m_dblOptionCloseProfile = Double.NaN;
            }
            if (fund.m_dblEnableBailBalance == _InvalideValue)
            {
                fund.m_dblEnableBailBalance = Double.NaN;
            }
            if (fund.m_dblUsedBailBalance == _InvalideValue)
            {
                fund.m_dblUsedBailBalance = Double.NaN;
            }
            if (fund.m_dblUsedPurBalance == _InvalideValue)
            {
                fund.m_dblUsedPurBalance = Double.NaN;
            }
            if (fund.m_dblEnablePurBalace == _InvalideValue)
            {
                fund.m_dblEnablePurBalace = Double.NaN;
            }
            if (fund.m_dblNetBuyAmount == _InvalideValue)
            {
                fund.m_dblNetBuyAmount = Double.NaN;
            }
            if (fund.m_dblWithdrawnRate == _InvalideValue)
            {
                fund.m_dblWithdrawnRate = Double.NaN;
            }
            if (fund.m_dblFilledRate == _InvalideValue)
            {
                fund.m_dblFilledRate = Double.NaN;
            }
            if (fund.m_dblRejectedRate == _InvalideValue)
            {
                fund.m_dblRejectedRate = Double.NaN;
            }
        }

        /// <summary>
        ///   调整两融客户资金账户的无效值.
        /// </summary>
        public static void AdjustCreditFundInvalideValue(CATSBizCreditAcctFund fund)
        {
            // Every field that CopyCreditFundEx reads appears in this list, so running this first
            // lets NaN reach each of those view properties. m_dblAssure_asset and
            // m_dblUnderly_market_value are rewritten here but are not read by any Copy method in
            // this class.
            if (fund == null)
            {
                return;
            }
            // The first two fields feed the one derived credit value, GaranteeAsset, so a NaN in
            // either makes that sum NaN.
            if (fund.m_dblFund_asset == _InvalideValue)
            {
                fund.m_dblFund_asset = Double.NaN;
            }
            if (fund.m_dblMarket_value == _InvalideValue)
            {
                fund.m_dblMarket_value = Double.NaN;
            }
            if (fund.m_dblAssure_asset == _InvalideValue)
            {
                fund.m_dblAssure_asset = Double.NaN;
            }
            if (fund.m_dblTotal_debit == _InvalideValue)
            {
                fund.m_dblTotal_debit = Double.NaN;
            }
            if (fund.m_dblFetch_balance == _InvalideValue)
            {
                fund.m_dblFetch_balance = Double.NaN;
            }
            if (fund.m_dblPer_assurescale_value == _InvalideValue)
            {
                fund.m_dblPer_assurescale_value = Double.NaN;
            }
            if (fund.m_dblEnable_bail_balance == _InvalideValue)
            {
                fund.m_dblEnable_bail_balance = Double.NaN;
            }
            if (fund.m_dblUsed_bail_balance == _InvalideValue)
            {
                fund.m_dblUsed_bail_balance = Double.NaN;
            }
            if (fund.m_dblAssure_enbuy_balance == _InvalideValue)
            {
                fund.m_dblAssure_enbuy_balance = Double.NaN;
            }
            if (fund.m_dblFin_enbuy_balance == _InvalideValue)
            {
                fund.m_dblFin_enbuy_balance = Double.NaN;
            }
            if (fund.m_dblSlo_enrepaid_balance == _InvalideValue)
            {
                fund.m_dblSlo_enrepaid_balance = Double.NaN;
            }
            if (fund.m_dblFin_enrepaid_balance == _InvalideValue)
            {
                fund.m_dblFin_enrepaid_balance = Double.NaN;
            }
            if (fund.m_dblFin_max_quota == _InvalideValue)
            {
                fund.m_dblFin_max_quota = Double.NaN;
            }
            if (fund.m_dblFin_enable_quota == _InvalideValue)
            {
                fund.m_dblFin_enable_quota = Double.NaN;
            }
            if (fund.m_dblFin_used_quota == _InvalideValue)
            {
                fund.m_dblFin_used_quota = Double.NaN;
            }
            if (fund.m_dblFin_used_bail == _InvalideValue)
            {
                fund.m_dblFin_used_bail = Double.NaN;
            }
            if (fund.m_dblFin_compact_balance == _InvalideValue)
            {
                fund.m_dblFin_compact_balance = Double.NaN;
            }
            if (fund.m_dblFin_compact_fare == _InvalideValue)
            {
                fund.m_dblFin_compact_fare = Double.NaN;
            }
            if (fund.m_dblFin_compact_interest == _InvalideValue)
            {
                fund.m_dblFin_compact_interest = Double.NaN;
            }
            if (fund.m_dblFin_market_value == _InvalideValue)
            {
                fund.m_dblFin_market_value = Double.NaN;
            }
            if (fund.m_dblFin_income == _InvalideValue)
            {
                fund.m_dblFin_income = Double.NaN;
            }
            if (fund.m_dblSlo_max_quota == _InvalideValue)
            {
                fund.m_dblSlo_max_quota = Double.NaN;
            }
            if (fund.m_dblSlo_enable_quota == _InvalideValue)
            {
                fund.m_dblSlo_enable_quota = Double.NaN;
            }
            if (fund.m_dblSlo_used_quota == _InvalideValue)
            {
                fund.m_dblSlo_used_quota = Double.NaN;
            }
            if (fund.m_dblSlo_used_bail == _InvalideValue)
            {
                fund.m_dblSlo_used_bail = Double.NaN;
            }
            if (fund.m_dblSlo_compact_balance == _InvalideValue)
            {
                fund.m_dblSlo_compact_balance = Double.NaN;
            }
            if (fund.m_dblSlo_compact_fare == _InvalideValue)
            {
                fund.m_dblSlo_compact_fare = Double.NaN;
            }
            if (fund.m_dblSlo_compact_interest == _InvalideValue)
            {
                fund.m_dblSlo_compact_interest = Double.NaN;
            }
            if (fund.m_dblSlo_market_value == _InvalideValue)
            {
                fund.m_dblSlo_market_value = Double.NaN;
            }
            if (fund.m_dblSlo_income == _InvalideValue)
            {
                fund.m_dblSlo_income = Double.NaN;
            }
            if (fund.m_dblOther_fare == _InvalideValue)
            {
                fund.m_dblOther_fare = Double.NaN;
            }
            if (fund.m_dblUnderly_market_value == _InvalideValue)
            {
                fund.m_dblUnderly_market_value = Double.NaN;
            }
            if (fund.m_dblTotal_asset == _InvalideValue)
            {
                fund.m_dblTotal_asset = Double.NaN;
            }
            if (fund.m_dblNet_asset == _InvalideValue)
            {
                fund.m_dblNet_asset = Double.NaN;
            }
            if (fund.m_dblSlo_Surplus_balance == _InvalideValue)
            {
                fund.m_dblSlo_Surplus_balance = Double.NaN;
            }
            if (fund.m_dblSlo_sell_balance == _InvalideValue)
            {
                fund.m_dblSlo_sell_balance = Double.NaN;
            }
            if (fund.m_dblRefcost_fare == _InvalideValue)
            {
                fund.m_dblRefcost_fare = Double.NaN;
            }
            if (fund.m_dblOther_compact_balance == _InvalideValue)
            {
                fund.m_dblOther_compact_balance = Double.NaN;
            }
            if (fund.m_dblOther_compact_interest == _InvalideValue)
            {
                fund.m_dblOther_compact_interest = Double.NaN;
            }
        }


        /// <summary>
        ///   调整两融客户授信比例信息的无效值.
        /// </summary>
        public static void AdjustCreditClientRatioInvalideValue(CreditClientRatio ratio)
        {
            // Uses the same in-place, null-tolerant rewrite for CreditClientRatio, whose fields
            // use lower-case names without prefixes. No Copy method in this class reads these
            // ratios.
            if (ratio == null)
            {
                return;
            }
            // Each ratio field is tested and replaced on its own, in the same way as the fund
            // fields.
            if (ratio.stib_client_conc_ratio == _InvalideValue)
            {
                ratio.stib_client_conc_ratio = Double.NaN;
            }
            if (ratio.stib_client_net_conc_ratio == _InvalideValue)
            {
                ratio.stib_client_net_conc_ratio = Double.NaN;
            }
            if (ratio.gem_client_conc_ratio == _InvalideValue)
            {
                ratio.gem_client_conc_ratio = Double.NaN;
            }
            if (ratio.gem_client_net_conc_ratio == _InvalideValue)
            {
                ratio.gem_client_net_conc_ratio = Double.NaN;
            }
            if (ratio.gem_client_net_ratio == _InvalideValue)
            {
                ratio.gem_client_net_ratio = Double.NaN;
            }
            if (ratio.registration_conc_ratio == _InvalideValue)
            {
                ratio.registration_conc_ratio = Double.NaN;
            }
            if (ratio.registration_net_conc_ratio == _InvalideValue)
            {
                ratio.registration_net_conc_ratio = Double.NaN;
            }
            if (ratio.registration_net_ratio == _InvalideValue)
            {
                ratio.registration_net_ratio = Double.NaN;
            }
            if (ratio.stib_gem_conc_ratio == _InvalideValue)
            {
                ratio.stib_gem_conc_ratio = Double.NaN;
            }
            if (ratio.stib_gem_net_conc_ratio == _InvalideValue)
            {
                ratio.stib_gem_net_conc_ratio = Double.NaN;
            }
            if (ratio.stib_gem_net_ratio == _InvalideValue)
            {
                ratio.stib_gem_net_ratio = Double.NaN;
            }
            if (ratio.reg_gem_conc_ratio == _InvalideValue)
            {
                ratio.reg_gem_conc_ratio = Double.NaN;
            }
            if (ratio.reg_gem_net_conc_ratio == _InvalideValue)
            {
                ratio.reg_gem_net_conc_ratio = Double.NaN;
            }
            if (ratio.reg_gem_net_ratio == _InvalideValue)
            {
                ratio.reg_gem_net_ratio = Double.NaN;
            }
            if (ratio.stb_conc_ratio == _InvalideValue)
            {
                ratio.stb_conc_ratio = Double.NaN;
            }
            if (ratio.stb_net_conc_ratio == _InvalideValue)
            {
                ratio.stb_net_conc_ratio = Double.NaN;
            }
            if (ratio.stib_net_long_ratio == _InvalideValue)
            {
                ratio.stib_net_long_ratio = Double.NaN;
            }
            if (ratio.gem_net_long_ratio == _InvalideValue)
            {
                ratio.gem_net_long_ratio = Double.NaN;
            }
            if (ratio.reg_net_long_ratio == _InvalideValue)
            {
                ratio.reg_net_long_ratio = Double.NaN;
            }
            if (ratio.stib_gem_net_long_ratio == _InvalideValue)
            {
                ratio.stib_gem_net_long_ratio = Double.NaN;
            }
            if (ratio.reg_gem_net_long_ratio == _InvalideValue)
            {
                ratio.reg_gem_net_long_ratio = Double.NaN;
            }
            if (ratio.stb_net_long_ratio == _InvalideValue)
            {
                ratio.stb_net_long_ratio = Double.NaN;
            }
            if (ratio.special_net_conc_ratio == _InvalideValue)
            {
                ratio.special_net_conc_ratio = Double.NaN;
            }
        }

        #endregion

        #region 资金信息

        /// <summary>
        /// Copies six balances straight across with no null check, so a null vm or fund throws
        /// NullReferenceException. Unlike CopyStockFund, it sets no ExtAcct, ClearAmt, AdjustAmt or
        /// CurrMargin, so those keep whatever the view model held before.
        /// </summary>
        public static void CopyStockFund_PMS(AccountStockFundViewModel vm, CATSBizPMSTradeAcctFund fund)
        {
            vm.BeginBalance = fund.m_dblBeginBalance;
            vm.CurrentBalance = fund.m_dblCurrentBalance;
            vm.EnabledBalance = fund.m_dblEnabledBalance;
            vm.FetchBalance = fund.m_dblFetchBalance;
            vm.FrozenBalance = fund.m_dblFrozenBalance;
            // EnableBailBalance is the only bail figure copied for PMS stock funds.
            vm.EnableBailBalance = fund.m_dblEnableBailBalance;
        }

        #endregion

        #region 持仓信息

        /// <summary>
        /// Builds the displayed stock position from the record plus two per-symbol lookups: the
        /// previous close from WHelper.GetPrevClosePrice and the decimal places from
        /// WHelper.GetPricePrecision. The previous close is fetched first because PrevClosePrice,
        /// LastPrice, ZD and RnF all use it, and a previous close of 0 turns ZD and RnF into NaN.
        /// </summary>
        public static void CopyStockPosition_PMS(AccountStockPositionViewModel vm, CATSBizPMSTradeAcctPosition pos)
        {
            double prevPrice = WHelper.GetPrevClosePrice(pos.m_strSymbol);
            // SymbolFull takes the raw symbol string; that same string is the key for every
            // WHelper lookup in this method.
            vm.SymbolFull = pos.m_strSymbol;

            vm.BeginQty = pos.m_nBeginQty;
            vm.CurrentQty = pos.m_nCurrentQty;
            vm.EnabledQty = pos.m_nEnabledQty;
            vm.FrozenQty = pos.m_nFrozenQty;
            vm.RealBuyQty = pos.m_nRealBuyQty;
            vm.RealSellQty = pos.m_nRealSellQty;

            // ppv is the number of decimals for the symbol. The price format becomes a .NET
            // fixed-point string such as f2 for ppv 2, while money fields further down use "n"
            // plus the same ppv.
            int ppv = WHelper.GetPricePrecision(pos.m_strSymbol);
            // 价格显示格式
            string ppFmt = "f" + ppv;

            vm.PrevClosePrice
                = new Common.UIPrice(prevPrice, prevPrice, ppFmt);

            // A cost of exactly 0 is treated as unknown and becomes the single-argument NaN
            // UIPrice rather than 0.00. Any other cost is passed as both the value and the second
            // argument.
            vm.CostPrice = pos.m_dblCostPrice == 0 ? 
                new Common.UIPrice(Double.NaN)
                : new Common.UIPrice(pos.m_dblCostPrice, pos.m_dblCostPrice, ppFmt);
            
            // LastPrice passes the previous close as the second argument, unlike CostPrice, which
            // passes its own value. A last price of 0 likewise becomes NaN.
            vm.LastPrice = pos.m_dblLastPrice == 0 ? 
                new Common.UIPrice(Double.NaN)
                : new Common.UIPrice(pos.m_dblLastPrice, prevPrice, ppFmt);
            
            // ZD is the absolute change, for example last 10.50 against a previous close of 10.00
            // gives 0.50 in the symbol's format. Both prices must be nonzero; otherwise a missing
            // quote against a close of 10.00 would show -10.00 instead of NaN.
            vm.ZD = pos.m_dblLastPrice != 0 && prevPrice != 0 ? 
                new Common.UIPrice(pos.m_dblLastPrice - prevPrice, 0, ppFmt)
                : new Common.UIPrice(Double.NaN);

            // RnF is the fractional change rounded to four places before the p2 format is applied.
            // For example, last 10.37 against previous 10.11 gives 0.26 / 10.11 = 0.025717…,
            // stored as 0.0257. The prevPrice test also keeps 0 out of the divisor.
            double rf = pos.m_dblLastPrice != 0 && prevPrice != 0 ? 
                Math.Round((pos.m_dblLastPrice - prevPrice) / prevPrice, 4)
                : Double.NaN;
            vm.RnF = new Common.UIPrice(rf, 0, "p2");

            // Market value uses the group-separated n format with the symbol's precision as
            // decimals, not a fixed two.
            vm.MarketValue = new Common.UIPrice
                (pos.m_dblMarketValue, pos.m_dblMarketValue, "n" + ppv);

            // Pnl shows m_dblIncomeBalance as delivered; it is not derived from the prices above.
            vm.Pnl = new Common.UIPrice(pos.m_dblIncomeBalance, 0, "n" + ppv);

            // ProfitRate is measured against cost rather than the previous close, is not rounded,
            // and is NaN when either price is 0. For example, last 12 against cost 10 gives 0.2.
            double fRate = (pos.m_dblLastPrice != 0 && pos.m_dblCostPrice != 0) ? 
                (pos.m_dblLastPrice - pos.m_dblCostPrice) / pos.m_dblCostPrice : Double.NaN;

            vm.ProfitRate = new Common.UIPrice(fRate, 0, "p2");
        }

        #endregion

        #region 资金

        /// <summary>
        /// Copies the same six balances as CopyStockFund_PMS, plus the external account, the
        /// clearing and adjustment amounts and current margin. It then fills extra fields only when
        /// vm is the AccountCYMERELStockFundViewModel subtype. There is no null check, so a null vm
        /// or fund throws.
        /// </summary>
        public static void CopyStockFund(AccountStockFundViewModel vm, CATSBizTradeAcctFund fund)
        {
            vm.BeginBalance = fund.m_dblBeginBalance;
            vm.CurrentBalance = fund.m_dblCurrentBalance;
            vm.EnabledBalance = fund.m_dblEnabledBalance;
            vm.FetchBalance = fund.m_dblFetchBalance;
            vm.FrozenBalance = fund.m_dblFrozenBalance;
            vm.EnableBailBalance = fund.m_dblEnableBailBalance;
            // ExtAcct is a string and is passed through even when it is null.
            vm.ExtAcct = fund.m_strExtAcct;
            vm.ClearAmt = fund.m_dblClearAmt;
            vm.AdjustAmt = fund.m_dblAdjustAmt;
            vm.CurrMargin = fund.m_dblCurrMargin;

            // CYMEREL stock accounts carry their extra figures in general fund fields; the mapping
            // below pairs each display field with the fund field that holds it, so the pairs must
            // not be reordered.
            if (vm is AccountCYMERELStockFundViewModel)
            {
                (vm as AccountCYMERELStockFundViewModel).BuyingPower = fund.m_dblEnableBailBalance;
                (vm as AccountCYMERELStockFundViewModel).CurrencyToCNY = fund.m_dblUsedBailBalance;
                (vm as AccountCYMERELStockFundViewModel).CurrencyToHKD = fund.m_dblUsedPurBalance;
                (vm as AccountCYMERELStockFundViewModel).CurrencyToUSD = fund.m_dblEnablePurBalace;
                (vm as AccountCYMERELStockFundViewModel).TotalAsset = fund.m_dblDeposit;
                (vm as AccountCYMERELStockFundViewModel).TotalMarketValue = fund.m_dblWithdraw;
                (vm as AccountCYMERELStockFundViewModel).TotalDebt = fund.m_dblFrozenMargin;
                (vm as AccountCYMERELStockFundViewModel).TotalCurrentBalance = fund.m_dblFrozenCash;
            }


        }
        #endregion

        #region 持仓

        /// <summary>
        /// Applies the same price, change and profit-rate rules as CopyStockPosition_PMS to the
        /// non-PMS position type, and also sets StockAcct and ExtAcct. The two methods are kept in
        /// step only by hand.
        /// </summary>
        public static void CopyStockPosition(AccountStockPositionViewModel vm, CATSBizTradeAcctPosition pos)
        {
            double prevPrice = WHelper.GetPrevClosePrice(pos.m_strSymbol);

            vm.SymbolFull = pos.m_strSymbol;

            vm.BeginQty = pos.m_nBeginQty;
            vm.CurrentQty = pos.m_nCurrentQty;
            vm.StockAcct = pos.m_strStockAcct;
            vm.EnabledQty = pos.m_nEnabledQty;
            vm.FrozenQty = pos.m_nFrozenQty;
            vm.RealBuyQty = pos.m_nRealBuyQty;
            vm.RealSellQty = pos.m_nRealSellQty;

            // Precision is looked up again by symbol; the previous close was already fetched at
            // the top for every later comparison.
            int ppv = WHelper.GetPricePrecision(pos.m_strSymbol);
            // 价格显示格式
            string ppFmt = "f" + ppv;

            vm.PrevClosePrice
                = new Common.UIPrice(prevPrice, prevPrice, ppFmt);

            // A zero cost becomes NaN, exactly as in the PMS copy.
            vm.CostPrice = pos.m_dblCostPrice == 0 ?
                new Common.UIPrice(Double.NaN)
                : new Common.UIPrice(pos.m_dblCostPrice, pos.m_dblCostPrice, ppFmt);

            vm.LastPrice = pos.m_dblLastPrice == 0 ?
                new Common.UIPrice(Double.NaN)
                : new Common.UIPrice(pos.m_dblLastPrice, prevPrice, ppFmt);

            // ZD keeps its sign, so last 9.80 against a previous close of 10.00 gives -0.20.
            vm.ZD = pos.m_dblLastPrice != 0 && prevPrice != 0 ?
                new Common.UIPrice(pos.m_dblLastPrice - prevPrice, 0, ppFmt)
                : new Common.UIPrice(Double.NaN);

            // With the same prices, RnF is -0.20 / 10.00 = -0.02, already exact at four places.
            double rf = pos.m_dblLastPrice != 0 && prevPrice != 0 ?
                Math.Round((pos.m_dblLastPrice - prevPrice) / prevPrice, 4)
                : Double.NaN;
            vm.RnF = new Common.UIPrice(rf, 0, "p2");

            vm.MarketValue = new Common.UIPrice
                (pos.m_dblMarketValue, pos.m_dblMarketValue, "n" + ppv);

            vm.Pnl = new Common.UIPrice(pos.m_dblIncomeBalance, 0, "n" + ppv);

            // A cost or last price of 0 leaves ProfitRate NaN. For example, cost 8 with last 6
            // gives (6 - 8) / 8 = -0.25.
            double fRate = (pos.m_dblLastPrice != 0 && pos.m_dblCostPrice != 0) ?
                (pos.m_dblLastPrice - pos.m_dblCostPrice) / pos.m_dblCostPrice : Double.NaN;

            vm.ProfitRate = new Common.UIPrice(fRate, 0, "p2");

            // ExtAcct is copied only in this non-PMS position copy.
            vm.ExtAcct = pos.m_strExtAcct;
        }
        #endregion

        #region 两融客户资金
        /// <summary>
        /// Maps a CATSBizCreditAcctFund onto the credit fund view field by field, with one derived
        /// sum. It does not touch CurrentBalance or EnabledBalance; CopyCreditFund and
        /// CopyCreditFund_PMS set those from a different record type, so a full credit view needs
        /// both calls.
        /// </summary>
        public static void CopyCreditFundEx(AccountCreditFundViewModel vm, CATSBizCreditAcctFund fund)
        {
            vm.CashAsset = fund.m_dblFund_asset;
            vm.MarketValue = fund.m_dblMarket_value;
            // GaranteeAsset is cash asset plus market value, for example 50,000 + 150,000 =
            // 200,000. If the adjustment turned either field into NaN, the sum is NaN.
            vm.GaranteeAsset = fund.m_dblFund_asset + fund.m_dblMarket_value;
            vm.Debt = fund.m_dblTotal_debit;
            // GarenteeRatio is taken as delivered in m_dblPer_assurescale_value and is not
            // recomputed from GaranteeAsset and Debt, so the two can disagree if the record does.
            vm.GarenteeRatio = fund.m_dblPer_assurescale_value;
            vm.Fetchable = fund.m_dblFetch_balance;

            vm.EnabledMargin = fund.m_dblEnable_bail_balance;
            vm.UsedMargin = fund.m_dblUsed_bail_balance;
            vm.MDBPKYZJ = fund.m_dblAssure_enbuy_balance;
            vm.MRZBDKYZJ = fund.m_dblFin_enbuy_balance;

            // Properties prefixed RZ take the Fin_ fields and those prefixed RQ take the Slo_
            // fields, consistently through the compact, quota and income groups below.
            vm.RZCompactBalance = fund.m_dblFin_compact_balance;
            vm.RZCompactFare = fund.m_dblFin_compact_fare;
            vm.RZCompactInterest = fund.m_dblFin_compact_interest;
            vm.RQCompactBalance = fund.m_dblSlo_compact_balance;
            vm.RQCompactFare = fund.m_dblSlo_compact_fare;
            vm.RQCompactInterest = fund.m_dblSlo_compact_interest;

            vm.TotalAsset = fund.m_dblTotal_asset;
            vm.NetAsset = fund.m_dblNet_asset;

            vm.Slo_Surplus_Balance = fund.m_dblSlo_Surplus_balance;
            vm.Slo_sell_balance = fund.m_dblSlo_sell_balance;
            vm.Refcost_fare = fund.m_dblRefcost_fare;
            vm.Other_compact_balance = fund.m_dblOther_compact_balance;
            vm.Other_compact_interest = fund.m_dblOther_compact_interest;


            // Each quota group assigns its used bail before its used quota, the reverse of the
            // adjustment order; the assignments are independent, so the order has no effect.
            vm.RZMaxQuota = fund.m_dblFin_max_quota;
            vm.RZEnableQuota = fund.m_dblFin_enable_quota;
            vm.RZUsedBail = fund.m_dblFin_used_bail;
            vm.RZUsedQuota = fund.m_dblFin_used_quota;
            vm.RZMarketValue = fund.m_dblFin_market_value;
            vm.RZIncome = fund.m_dblFin_income;

            vm.RQMaxQuota = fund.m_dblSlo_max_quota;
            vm.RQEnableQuota = fund.m_dblSlo_enable_quota;
            vm.RQUsedBail = fund.m_dblSlo_used_bail;
            vm.RQUsedQuota = fund.m_dblSlo_used_quota;
            vm.RQMarketValue = fund.m_dblSlo_market_value;
            vm.RQIncome = fund.m_dblSlo_income;

            vm.Fin_enrepaid_balance = fund.m_dblFin_enrepaid_balance;
            vm.Slo_enrepaid_balance = fund.m_dblSlo_enrepaid_balance;

            vm.Other_fare = fund.m_dblOther_fare;
        }

        /// <summary>
        /// Sets only the two balances that CopyCreditFundEx leaves alone, reading them from a PMS
        /// trade account fund instead of the credit fund record. As with the other fund copies,
        /// there is no null check.
        /// </summary>
        public static void CopyCreditFund_PMS(AccountCreditFundViewModel vm, CATSBizPMSTradeAcctFund fund)
        {
            vm.CurrentBalance = fund.m_dblCurrentBalance;
            vm.EnabledBalance = fund.m_dblEnabledBalance;
        }
        #endregion

        #region 两融持仓
        /// <summary>
        /// Sets Direction, then hands every other field to CopyStockPosition_PMS. The call compiles
        /// because the credit position view model is accepted where AccountStockPositionViewModel
        /// is expected, so credit positions follow the same price, change and profit-rate rules as
        /// plain stock positions.
        /// </summary>
        public static void CopyCreditPosition_PMS(AccountCreditPositionViewModel vm, CATSBizPMSTradeAcctPosition pos)
        {
            vm.Direction = pos.m_strDirection;
            CopyStockPosition_PMS(vm, pos);
        }
        #endregion

        #region 两融客户资金

        /// <summary>
        /// This is the non-PMS counterpart of CopyCreditFund_PMS and copies the same two balances
        /// from CATSBizTradeAcctFund.
        /// </summary>
        public static void CopyCreditFund(AccountCreditFundViewModel vm, CATSBizTradeAcctFund fund)
        {
            vm.CurrentBalance = fund.m_dblCurrentBalance;
            vm.EnabledBalance = fund.m_dblEnabledBalance;
        }

        #endregion

        #region 两融客户持仓
        /// <summary>
        /// This is the non-PMS counterpart of CopyCreditPosition_PMS. Direction is set first, then
        /// CopyStockPosition fills the rest, including StockAcct and ExtAcct.
        /// </summary>
        public static void CopyCreditPosition(AccountCreditPositionViewModel vm, CATSBizTradeAcctPosition pos)
        {
            vm.Direction = pos.m_strDirection;
            CopyStockPosition(vm, pos);
        }

        #endregion

        #region 两融账户合约信息
        /// <summary>
        /// Returns without changes when either argument is null, unlike the fund and position
        /// copies, which throw. Every field is copied one to one, with no derivation or formatting.
        /// </summary>
        public static void CopyCreditCompact(AccountCreditCompactViewModel vm, CreditCompact compact)
        {
            if (vm == null || compact == null)
            {
                return;
            }
            vm.Compact_id = compact.m_strCompact_id;
            vm.Business_amount = compact.m_dblBusiness_amount;
            vm.Business_balance = compact.m_dblBusiness_balance;
            vm.Business_fare = compact.m_dblBusiness_fare;
            vm.Compact_interest = compact.m_dblCompact_interest;
            vm.Compact_status = compact.m_strCompact_status;
            vm.Compact_type = compact.m_strCompact_type;
            vm.Exchange_type = compact.m_strExchange_type;
            vm.Money_type = compact.m_strMoney_type;
            vm.Open_date = compact.m_nOpen_date;
            vm.Real_compact_amount = compact.m_dblReal_compact_amount;
            vm.Real_compact_balance = compact.m_dblReal_compact_balance;
            vm.Real_compact_fare = compact.m_dblReal_compact_fare;
            vm.Real_compact_interest = compact.m_dblReal_compact_interest;
            vm.Repaid_amount = compact.m_dblRepaid_amount;
            vm.Repaid_balance = compact.m_dblRepaid_balance;
            vm.Repaid_interest = compact.m_dblRepaid_interest;
            vm.Ret_end_date = compact.m_nRet_end_date;
            vm.Stock_account = compact.m_strStock_account;
            vm.Stock_code = compact.m_strStock_code;
            vm.Client_id = compact.m_strClient_id;
            vm.Crdt_ratio = compact.m_dblCrdt_ratio;
            vm.Date_clear = compact.m_nDate_clear;
            vm.Entrust_amount = compact.m_dblEntrust_amount;
            vm.Entrust_no = compact.m_nEntrust_no;
            vm.Entrust_price = compact.m_dblEntrust_price;
            vm.Fund_account = compact.m_strFund_account;
            vm.Used_bail_balance = compact.m_dblUsed_bail_balance;
            // Expire_status and Compact_source are the only strings normalised, turning null into
            // the empty string. The other string fields, including ExtAcct, are passed through
            // even when null.
            vm.Expire_status = (compact.m_strExpire_status == null) ? "" : compact.m_strExpire_status;
            vm.Compact_source = (compact.m_strCompact_source == null ? "" : compact.m_strCompact_source);
            vm.ExtAcct = compact.m_strExtAcct;
            vm.Compact_Postpone_Status = compact.m_compact_postpone_status;
        }
        #endregion

        #region 两融账户合约流水信息
        public static void CopyCompactFlow(ViewModel.FinancingMargin.CompactFlowViewModel vm, CreditCompactFlow compact)
        {
            if (vm == null || compact == null)
            {
                return;
            }
            vm.InitDate = compact.initDate;
            vm.CompactId = compact.compactId;
            vm.CompactType = compact.compactType;
            vm.FundAccount = compact.fundAccount;
            vm.MoneyType = compact.moneyType;
            vm.ExchangeType = compact.exchangeType;
            vm.StockCode = compact.stockCode;
            vm.StockName = compact.stockName;
            vm.BusinessFlag = compact.businessFlag;
            // Each occur and post pair is copied independently; the values are not reconciled with
            // each other.
            vm.OccurBalance = compact.occurBalance.ToDouble();
            vm.PostBalance = compact.postBalance.ToDouble();
            vm.OccurAmount = compact.occurAmount.ToInt();
            vm.PostAmount = compact.postAmount.ToInt();
            vm.OccurFare = compact.occurFare.ToDouble();
            vm.PostFare = compact.postFare.ToDouble();
            vm.OccurInterest = compact.occurInterest.ToDouble();
            vm.PostInterest = compact.postInterest.ToDouble();
            // Remark and CurrTime are set only for the current-day flow; the history copy below
            // sets neither of them, nor MoneyType.
            vm.Remark = compact.remark;
            vm.CurrTime = compact.currTime;
        }
        #endregion

        #region 两融账户合约历史流水信息

        /// <summary>
        /// Uses the same null guard and conversions as CopyCompactFlow on CreditCompactHisFlow, but
        /// copies sixteen fields rather than nineteen, leaving out MoneyType, Remark and CurrTime.
        /// </summary>
        public static void CopyHisCompactFlow(ViewModel.FinancingMargin.CompactHisFlowViewModel vm, CreditCompactHisFlow compact)
        {
            if (vm == null || compact == null)
            {
                return;
            }
            vm.InitDate = compact.initDate;
            vm.CompactId = compact.compactId;
            vm.CompactType = compact.compactType;
            vm.BusinessFlag = compact.businessFlag;
            vm.FundAccount = compact.fundAccount;
            vm.ExchangeType = compact.exchangeType;
            vm.StockCode = compact.stockCode;
            vm.StockName = compact.stockName;
            vm.OccurBalance = compact.occurBalance.ToDouble();
            vm.PostBalance = compact.postBalance.ToDouble();
            vm.OccurAmount = compact.occurAmount.ToInt();
            vm.PostAmount = compact.postAmount.ToInt();
            vm.OccurFare = compact.occurFare.ToDouble();
            vm.PostFare = compact.postFare.ToDouble();
            vm.OccurInterest = compact.occurInterest.ToDouble();
            vm.PostInterest = compact.postInterest.ToDouble();
        }
        #endregion

        #region 期货资金

        /// <summary>
        /// Futures fund copy for the PMS record. Balances, equity and margins are plain doubles,
        /// while the two profit figures are wrapped in UIPrice with an n2 format and 0 as the
        /// second argument.
        /// </summary>
        public static void CopyFutureFund_PMS(AccountFutureFundViewModel vm, CATSBizPMSTradeAcctFund fund)
        {
            vm.EnabledBalance = fund.m_dblEnabledBalance;
            vm.CurrentBalance = fund.m_dblCurrentBalance;
            vm.DynamicEquity = fund.m_dblDynamicEquity;
            vm.CloseProfit = new Common.UIPrice(fund.m_dblCloseProfit, 0, "n2");
            vm.PositionProfit = new Common.UIPrice(fund.m_dblPositionProfit, 0, "n2");
            vm.CurrMargin = fund.m_dblCurrMargin;
            vm.FrozenMargin = fund.m_dblFrozenMargin;
        }

        #endregion

        #region PMS期货持仓

        /// <summary>
        /// The futures position skips the stock cost-price field and instead derives an average
        /// price from total position cost, quantity and the contract multiplier. Last price, ZD and
        /// RnF then follow the stock rules against the previous close.
        /// </summary>
        public static void CopyFuturePosition_PMS(AccountFuturePositionViewModel vm, CATSBizPMSTradeAcctPosition pos)
        {
            vm.SymbolFull = pos.m_strSymbol;
            vm.Direction = pos.m_strDirection;
            vm.CurrentQty = pos.m_nCurrentQty;
            // PositionYesterday is derived rather than read, for example m_nCurrentQty 10 minus
            // m_nTodayPosition 3 gives 7.
            vm.PositionYesterday = pos.m_nCurrentQty - pos.m_nTodayPosition;
            // The average price divides total position cost by quantity and by the symbol's
            // multiplier. For example, a cost of 300,000 for 2 lots with multiplier 10 gives
            // 300,000 / 2 / 10 = 15,000. A quantity of 0 yields 0, not NaN, and the conditional
            // then skips the multiplier lookup.
            double positionAvgPrice = (pos.m_nCurrentQty == 0) ? 0 : (pos.m_dblPositionCost / pos.m_nCurrentQty) / WHelper.GetCommodityMultiplier(pos.m_strSymbol);
            int ppv = WHelper.GetPricePrecision(pos.m_strSymbol);
            string ppFmt = "f" + ppv;
            vm.PositionAvgPrice = new Common.UIPrice(positionAvgPrice, positionAvgPrice, ppFmt);

            // PositionProfit and IncomeBalance both come from m_dblIncomeBalance, one as a
            // formatted UIPrice and one as a raw double. CloseProfit comes from
            // m_dblCloseProfitByDate.
            vm.PositionProfit = new Common.UIPrice(pos.m_dblIncomeBalance, 0, "n" + ppv);
            vm.CloseProfit = new Common.UIPrice(pos.m_dblCloseProfitByDate, 0, "n" + ppv);

            vm.CurrMargin = pos.m_dblUseMargin;
            vm.HedgeFlag = pos.m_strHedgeFlag;

            vm.IncomeBalance = pos.m_dblIncomeBalance;

            // The previous close is fetched only here, after the average price, because nothing
            // above it uses the close.
            double prevPrice = WHelper.GetPrevClosePrice(pos.m_strSymbol);
            vm.LastPrice = pos.m_dblLastPrice == 0 ?
                new Common.UIPrice(Double.NaN)
                : new Common.UIPrice(pos.m_dblLastPrice, prevPrice, ppFmt);
            // MarketValue is a raw double here, unlike the stock views, where it is a UIPrice.
            vm.MarketValue = pos.m_dblMarketValue;

            vm.ZD = pos.m_dblLastPrice != 0 && prevPrice != 0 ?
                new Common.UIPrice(pos.m_dblLastPrice - prevPrice, 0, ppFmt)
                : new Common.UIPrice(Double.NaN);

            // Uses the same four-place rounding as for stocks, for example last 3,520 against
            // 3,500 gives 20 / 3,500 = 0.0057142…, stored as 0.0057.
            double rf = pos.m_dblLastPrice != 0 && prevPrice != 0 ?
                Math.Round((pos.m_dblLastPrice - prevPrice) / prevPrice, 4)
                : Double.NaN;
            vm.RnF = new Common.UIPrice(rf, 0, "p2");


        }
        #endregion

        #region 期货资金

        /// <summary>
        /// This is the non-PMS counterpart of CopyFutureFund_PMS, with an identical field mapping.
        /// </summary>
        public static void CopyFutureFund(AccountFutureFundViewModel vm, CATSBizTradeAcctFund fund)
        {
            vm.EnabledBalance = fund.m_dblEnabledBalance;
            vm.CurrentBalance = fund.m_dblCurrentBalance;
            vm.DynamicEquity = fund.m_dblDynamicEquity;
            vm.CloseProfit = new Common.UIPrice(fund.m_dblCloseProfit, 0, "n2");
            vm.PositionProfit = new Common.UIPrice(fund.m_dblPositionProfit, 0, "n2");
            vm.CurrMargin = fund.m_dblCurrMargin;
            vm.FrozenMargin = fund.m_dblFrozenMargin;
        }
        #endregion

        #region 期货持仓

        /// <summary>
        /// This is the non-PMS counterpart of CopyFuturePosition_PMS. The rules match line for
        /// line, so a change to the average-price or change calculations has to be made in both.
        /// </summary>
        public static void CopyFuturePosition(AccountFuturePositionViewModel vm, CATSBizTradeAcctPosition pos)
        {
            vm.SymbolFull = pos.m_strSymbol;
            vm.Direction = pos.m_strDirection;
            vm.CurrentQty = pos.m_nCurrentQty;
            vm.PositionYesterday = pos.m_nCurrentQty - pos.m_nTodayPosition;
            // A cost of 100,500 for 3 lots with multiplier 10 gives 100,500 / 3 / 10 = 3,350.
            double positionAvgPrice = (pos.m_nCurrentQty == 0) ? 0 : (pos.m_dblPositionCost / pos.m_nCurrentQty) / WHelper.GetCommodityMultiplier(pos.m_strSymbol);
            int ppv = WHelper.GetPricePrecision(pos.m_strSymbol);
            string ppFmt = "f" + ppv;
            vm.PositionAvgPrice = new Common.UIPrice(positionAvgPrice, positionAvgPrice, ppFmt);

            vm.PositionProfit = new Common.UIPrice(pos.m_dblIncomeBalance, 0, "n" + ppv);
            vm.CloseProfit = new Common.UIPrice(pos.m_dblCloseProfitByDate, 0, "n" + ppv);

            vm.CurrMargin = pos.m_dblUseMargin;
            vm.HedgeFlag = pos.m_strHedgeFlag;

            vm.IncomeBalance = pos.m_dblIncomeBalance;

            double prevPrice = WHelper.GetPrevClosePrice(pos.m_strSymbol);
            vm.LastPrice = pos.m_dblLastPrice == 0 ?
                new Common.UIPrice(Double.NaN)
                : new Common.UIPrice(pos.m_dblLastPrice, prevPrice, ppFmt);
            vm.MarketValue = pos.m_dblMarketValue;

            // ZD keeps its sign, so last 3,480 against 3,500 gives -20.
            vm.ZD = pos.m_dblLastPrice != 0 && prevPrice != 0 ?
                new Common.UIPrice(pos.m_dblLastPrice - prevPrice, 0, ppFmt)
                : new Common.UIPrice(Double.NaN);

            double rf = pos.m_dblLastPrice != 0 && prevPrice != 0 ?
                Math.Round((pos.m_dblLastPrice - prevPrice) / prevPrice, 4)
                : Double.NaN;
            vm.RnF = new Common.UIPrice(rf, 0, "p2");


        }
        #endregion

        #region PMS海外期货资金

        /// <summary>
        /// Copies almost every fund field onto the overseas futures fund view. Most values go
        /// across as raw doubles, while enable-purchase, close profit, unfrozen, position profit
        /// and previous credit are wrapped in UIPrice with n2.
        /// </summary>
        public static void CopyOverseaFutureFund_PMS(AccountOverseaFutureFundViewModel vm, CATSBizPMSTradeAcctFund fund)
        {
            vm.EnabledBalance = fund.m_dblEnabledBalance;
            vm.FetchBalance = fund.m_dblFetchBalance;
            vm.CurrentBalance = fund.m_dblCurrentBalance;
            // The target property is spelled EnablBailBalance; it receives m_dblEnableBailBalance.
            vm.EnablBailBalance = fund.m_dblEnableBailBalance;
            vm.Commission = fund.m_dblCommission;
            vm.UsedBailBalance = fund.m_dblUsedBailBalance;
            vm.UsedPurBalance = fund.m_dblUsedPurBalance;
            vm.FrozenCash = fund.m_dblFrozenCash;
            vm.FrozenCommission = fund.m_dblFrozenCommission;
            vm.FrozenBalance = fund.m_dblFrozenBalance;
            vm.EnablePurBalance = new Common.UIPrice(fund.m_dblEnablePurBalace, 0, "n2");
            vm.BeginBalance = fund.m_dblBeginBalance;
            // NetBuyAmount and CurrMargin are set to a constant zero rather than taken from the
            // record, so m_dblNetBuyAmount and m_dblCurrMargin do not reach this view.
            vm.NetBuyAmount = new Common.UIPrice(0, 0, "n2");
            vm.CloseProfit = new Common.UIPrice(fund.m_dblCloseProfit, 0, "n2");
            vm.CurrMargin = 0;
            vm.UnFrozenBalance = new Common.UIPrice(fund.m_dblUnfrozenBalace, 0, "n2");
            vm.Credit = fund.m_dblCredit;
            // Withdraw and Deposit are raw doubles, while the unfrozen balance just above is a
            // formatted UIPrice.
            vm.Withdraw = fund.m_dblWithdraw;
            vm.Deposit = fund.m_dblDeposit;
            vm.PositionProfit = new Common.UIPrice(fund.m_dblPositionProfit, 0, "n2");
            vm.DynamicEquity = fund.m_dblDynamicEquity;
            vm.PreBalance = fund.m_dblPreBalance;
            vm.PreMargin = fund.m_dblPreMargin;
            vm.PreDeposit = fund.m_dblPreDeposit;
            vm.PreCredit = new Common.UIPrice(fund.m_dblPreCredit, 0, "n2");
            vm.PreMortgage = fund.m_dblPreMortgage;
            vm.FrozenMargin = fund.m_dblFrozenMargin;
            vm.Mortgage = fund.m_dblMortgage;

        }
        #endregion

        #region PMS海外期货持仓

        /// <summary>
        /// Unlike the domestic futures copy, this overseas futures position copy also sets
        /// CostPrice, PreSettlePrice and DutyUsedBail. CostPrice is wrapped without the zero-to-NaN
        /// test, so a cost of 0 is formatted as zero instead of NaN.
        /// </summary>
        public static void CopyOverseaFuturePosition_PMS(AccountOverseaFuturePositionViewModel vm, CATSBizPMSTradeAcctPosition pos)
        {
            vm.SymbolFull = pos.m_strSymbol;
            int ppv = WHelper.GetPricePrecision(pos.m_strSymbol);
            string ppFmt = "f" + ppv;
            vm.Direction = pos.m_strDirection;
            vm.CurrentQty = pos.m_nCurrentQty;
            vm.CostPrice = new Common.UIPrice(pos.m_dblCostPrice, pos.m_dblCostPrice, ppFmt);
            vm.IncomeBalance = pos.m_dblIncomeBalance;
            vm.MarketValue = pos.m_dblMarketValue;
            // PreSettlePrice is filled from m_dblCloseProfitByDate with an n2 format rather than
            // with the symbol's precision.
            vm.PreSettlePrice = new Common.UIPrice(pos.m_dblCloseProfitByDate, 0, "n2");
            vm.DutyUsedBail = pos.m_dblDutyUsedBail;
            vm.PositionYesterday = pos.m_nCurrentQty - pos.m_nTodayPosition;
            // Uses the same average-price rule as domestic futures: 0 when the quantity is 0, and
            // cost divided by quantity and by the multiplier otherwise.
            double positionAvgPrice = (pos.m_nCurrentQty == 0) ? 0 : (pos.m_dblPositionCost / pos.m_nCurrentQty) / WHelper.GetCommodityMultiplier(pos.m_strSymbol);
            vm.PositionAvgPrice = new Common.UIPrice(positionAvgPrice, positionAvgPrice, ppFmt);
            // PositionProfit uses a fixed n2 format here, while the domestic futures copy uses the
            // symbol's precision.
            vm.PositionProfit = new Common.UIPrice(pos.m_dblIncomeBalance, 0, "n2");
            vm.CurrMargin = pos.m_dblUseMargin;
            vm.HedgeFlag = pos.m_strHedgeFlag;

            // The previous close is needed only for LastPrice, ZD and RnF below, so it is fetched
            // last.
            double prevPrice = WHelper.GetPrevClosePrice(pos.m_strSymbol);
            vm.LastPrice = pos.m_dblLastPrice == 0 ?
                new Common.UIPrice(Double.NaN)
                : new Common.UIPrice(pos.m_dblLastPrice, prevPrice, ppFmt);
            vm.ZD = pos.m_dblLastPrice != 0 && prevPrice != 0 ?
                new Common.UIPrice(pos.m_dblLastPrice - prevPrice, 0, ppFmt)
                : new Common.UIPrice(Double.NaN);

            double rf = pos.m_dblLastPrice != 0 && prevPrice != 0 ?
                Math.Round((pos.m_dblLastPrice - prevPrice) / prevPrice, 4)
                : Double.NaN;
            vm.RnF = new Common.UIPrice(rf, 0, "p2");

        }
        #endregion

        #region 海外期货资金

        /// <summary>
        /// This is the non-PMS counterpart of CopyOverseaFutureFund_PMS, with the same mapping,
        /// including the constant zeros.
        /// </summary>
        public static void CopyOverseaFutureFund(AccountOverseaFutureFundViewModel vm, CATSBizTradeAcctFund fund)
        {
            vm.EnabledBalance = fund.m_dblEnabledBalance;
            vm.FetchBalance = fund.m_dblFetchBalance;
            vm.CurrentBalance = fund.m_dblCurrentBalance;
            vm.EnablBailBalance = fund.m_dblEnableBailBalance;
            vm.Commission = fund.m_dblCommission;
            vm.UsedBailBalance = fund.m_dblUsedBailBalance;
            vm.UsedPurBalance = fund.m_dblUsedPurBalance;
            vm.FrozenCash = fund.m_dblFrozenCash;
            vm.FrozenCommission = fund.m_dblFrozenCommission;
            vm.FrozenBalance = fund.m_dblFrozenBalance;
            vm.EnablePurBalance = new Common.UIPrice(fund.m_dblEnablePurBalace, 0, "n2");
            vm.BeginBalance = fund.m_dblBeginBalance;
            // This is again a constant zero, independent of the record's net buy amount.
            vm.NetBuyAmount = new Common.UIPrice(0, 0, "n2");
            vm.CloseProfit = new Common.UIPrice(fund.m_dblCloseProfit, 0, "n2");
            vm.CurrMargin = 0;
            vm.UnFrozenBalance = new Common.UIPrice(fund.m_dblUnfrozenBalace, 0, "n2");
            vm.Credit = fund.m_dblCredit;
            vm.Withdraw = fund.m_dblWithdraw;
            vm.Deposit = fund.m_dblDeposit;
            vm.PositionProfit = new Common.UIPrice(fund.m_dblPositionProfit, 0, "n2");
            vm.DynamicEquity = fund.m_dblDynamicEquity;
            vm.PreBalance = fund.m_dblPreBalance;
            vm.PreMargin = fund.m_dblPreMargin;
            vm.PreDeposit = fund.m_dblPreDeposit;
            vm.PreCredit = new Common.UIPrice(fund.m_dblPreCredit, 0, "n2");
            vm.PreMortgage = fund.m_dblPreMortgage;
            vm.FrozenMargin = fund.m_dblFrozenMargin;
            vm.Mortgage = fund.m_dblMortgage;

        }
        #endregion

        #region 海外期货持仓

        /// <summary>
        /// This is the non-PMS counterpart of CopyOverseaFuturePosition_PMS, and changes to either
        /// have to be mirrored in the other by hand.
        /// </summary>
        public static void CopyOverseaFuturePosition(AccountOverseaFuturePositionViewModel vm, CATSBizTradeAcctPosition pos)
        {
            vm.SymbolFull = pos.m_strSymbol;
            int ppv = WHelper.GetPricePrecision(pos.m_strSymbol);
            string ppFmt = "f" + ppv;
            vm.Direction = pos.m_strDirection;
            vm.CurrentQty = pos.m_nCurrentQty;
            vm.CostPrice = new Common.UIPrice(pos.m_dblCostPrice, pos.m_dblCostPrice, ppFmt);
            vm.IncomeBalance = pos.m_dblIncomeBalance;
            vm.MarketValue = pos.m_dblMarketValue;
            // As in the PMS copy, PreSettlePrice reads m_dblCloseProfitByDate with n2.
            vm.PreSettlePrice = new Common.UIPrice(pos.m_dblCloseProfitByDate, 0, "n2");
            vm.DutyUsedBail = pos.m_dblDutyUsedBail;
            vm.PositionYesterday = pos.m_nCurrentQty - pos.m_nTodayPosition;
            double positionAvgPrice = (pos.m_nCurrentQty == 0) ? 0 : (pos.m_dblPositionCost / pos.m_nCurrentQty) / WHelper.GetCommodityMultiplier(pos.m_strSymbol);
            vm.PositionAvgPrice = new Common.UIPrice(positionAvgPrice, positionAvgPrice, ppFmt);
            vm.PositionProfit = new Common.UIPrice(pos.m_dblIncomeBalance, 0, "n2");
            vm.CurrMargin = pos.m_dblUseMargin;
            vm.HedgeFlag = pos.m_strHedgeFlag;

            double prevPrice = WHelper.GetPrevClosePrice(pos.m_strSymbol);
            vm.LastPrice = pos.m_dblLastPrice == 0 ?
                new Common.UIPrice(Double.NaN)
                : new Common.UIPrice(pos.m_dblLastPrice, prevPrice, ppFmt);
            vm.ZD = pos.m_dblLastPrice != 0 && prevPrice != 0 ?
                new Common.UIPrice(pos.m_dblLastPrice - prevPrice, 0, ppFmt)
                : new Common.UIPrice(Double.NaN);

            double rf = pos.m_dblLastPrice != 0 && prevPrice != 0 ?
                Math.Round((pos.m_dblLastPrice - prevPrice) / prevPrice, 4)
                : Double.NaN;
            vm.RnF = new Common.UIPrice(rf, 0, "p2");

        }

        #endregion

        #region PMS期权资金

        /// <summary>
        /// In the PMS option fund copy, TotalBalance is enabled balance plus current margin, and
        /// the margin risk percent is used bail divided by that total.
        /// </summary>
        public static void CopyOptionFund_PMS(AccountOptionFundViewModel vm, CATSBizPMSTradeAcctFund fund)
        {
            vm.EnabledBalance = fund.m_dblEnabledBalance;
            vm.CurrentBalance = fund.m_dblCurrentBalance;

            // For example, an enabled balance of 80,000 plus a current margin of 20,000 gives a
            // TotalBalance of 100,000.
            vm.TotalBalance = fund.m_dblEnabledBalance + fund.m_dblCurrMargin;
            vm.FrozenBalance = fund.m_dblFrozenBalance;
            vm.FetchBalance = fund.m_dblFetchBalance;

            vm.UsedBailBalance = fund.m_dblUsedBailBalance;
            // With used bail of 25,000, that gives 0.25. A TotalBalance of 0 gives 0 instead of
            // dividing. UsedBailBalance and TotalBalance are read back from the view model, so
            // both assignments above must run first.
            vm.MarginRiskPercent = vm.TotalBalance != 0
                ? vm.UsedBailBalance / vm.TotalBalance : 0;
            // EnableBailBalance receives the current margin rather than m_dblEnableBailBalance,
            // and CurrentMarginRiskPercent is always 0 in this copy.
            vm.EnableBailBalance = fund.m_dblCurrMargin;
            vm.CurrentMarginRiskPercent = 0;
        }
        #endregion

        #region PMS期权持仓

        /// <summary>
        /// Option position copy. Quantities and prices are handled as for stocks, then contract
        /// details come from the market-data commodity for the symbol. When that lookup returns
        /// null, the contract fields and days remaining keep whatever the view model held before.
        /// </summary>
        public static void CopyOptionPosition_PMS(AccountOptionPositionViewModel vm, CATSBizPMSTradeAcctPosition pos)
        {
            double prevPrice = WHelper.GetPrevClosePrice(pos.m_strSymbol);
            // Direction is copied alongside the symbol because option positions can be held on
            // either side.
            vm.SymbolFull = pos.m_strSymbol;
            vm.Direction = pos.m_strDirection;
            vm.CurrentQty = pos.m_nCurrentQty;
            vm.EnabledQty = pos.m_nEnabledQty;
            vm.RealOpenQty = pos.m_dblRealOpenQty;
            vm.RealDropQty = pos.m_dblRealDropQty;
            vm.EntrustDropQty = pos.m_dblEntrustDropQty;

            int ppv = WHelper.GetPricePrecision(pos.m_strSymbol);
            string ppFmt = "f" + ppv;

            vm.CostPrice = pos.m_dblCostPrice == 0 ?
                new Common.UIPrice(Double.NaN)
                : new Common.UIPrice(pos.m_dblCostPrice, pos.m_dblCostPrice, ppFmt);

            vm.LastPrice = pos.m_dblLastPrice == 0 ?
                new Common.UIPrice(Double.NaN)
                : new Common.UIPrice(pos.m_dblLastPrice, prevPrice, ppFmt);

            // Profit, exercise profit and market value use a fixed n2 format whatever the symbol's
            // precision.
            vm.PositionProfit = new Common.UIPrice(pos.m_dblIncomeBalance, 0, "n2");
            vm.ExecuteProfit = new Common.UIPrice(pos.m_dblExerciseIncome, 0, "n2");
            vm.MarketValue = new Common.UIPrice
                (pos.m_dblMarketValue, pos.m_dblMarketValue, "n2");
            vm.MarginCount = pos.m_dblDutyUsedBail;

            // The commodity is looked up on every call through the CATSBizManager singleton's
            // market-data manager.
            Commodity com = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(pos.m_strSymbol);
            if (com != null)
            {
                // Contract code, call-or-put flag, underlying and strike are copied from the
                // commodity, not from the position record.
                vm.ContractCode = com.m_sContractID;
                vm.OptionType = com.m_sCallOrPut;
                vm.TargetSymbol = com.m_sUnderlying;
                vm.StrikePrice = com.m_dblStrikePrice;

                try
                {
                    // ExecuteDay is assigned before parsing, so a malformed or null end date still
                    // shows the raw string while RemainDay keeps its previous value, because the
                    // catch drops the exception.
                    vm.ExecuteDay = com.m_sEndDate;
                    // The end date must match yyyyMMdd exactly. ParseExact with the invariant
                    // culture throws on anything else, including null, and the catch below absorbs
                    // it.
                    DateTime execDay = DateTime.ParseExact(com.m_sEndDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                    // The end date counts as a remaining day, and execDay is midnight. At 10:00 on
                    // the end date the span is -10 hours, Days truncates to 0 and the result is 1.
                    // At 10:00 two days earlier the span is 38 hours, which gives 2. After the
                    // date, Days turns negative and Math.Max clamps the result to 0.
                    vm.RemainDay = Math.Max(0, (execDay - DateTime.Now).Days + 1);
                }
                catch (Exception) {}

            }

        }
        #endregion

        #region 期权资金

        /// <summary>
        /// Non-PMS option fund copy that branches on WHelper.IsSELREVEXOptionAcct(acctType). For
        /// matching accounts the risk percents come from a record field; for others they are
        /// computed as used bail over current balance. acctType is the only input besides the
        /// record.
        /// </summary>
        public static void CopyOptionFund(AccountOptionFundViewModel vm, CATSBizTradeAcctFund fund, string acctType)
        {
            vm.EnabledBalance = fund.m_dblEnabledBalance;
            vm.CurrentBalance = fund.m_dblCurrentBalance;
            // SELREVEX option accounts report total equity in the mortgage field and the risk percent
            // in the credit field; the same check is repeated below.
            if (WHelper.IsSELREVEXOptionAcct(acctType))
            {
                vm.TotalEquity = fund.m_dblMortgage;
            }
            // TotalBalance is the current balance here, not enabled balance plus margin as in the
            // PMS copy, so the two variants give different risk percents for the same figures.
            vm.TotalBalance = fund.m_dblCurrentBalance;
            vm.FrozenBalance = fund.m_dblFrozenBalance;
            vm.FetchBalance = fund.m_dblFetchBalance;

            vm.UsedBailBalance = fund.m_dblUsedBailBalance;
            // For matching accounts, both risk percents get the same record value. TotalEquity is
            // set only for these accounts, so for others it keeps its previous value.
            if (WHelper.IsSELREVEXOptionAcct(acctType))
            {
                vm.MarginRiskPercent = fund.m_dblCredit;
                vm.CurrentMarginRiskPercent = fund.m_dblCredit;
            }
            else
            {
                // The explicit NaN test matters when TotalBalance is 0, because a NaN used bail
                // would otherwise fall into the zero-total branch and show 0. For example, used
                // bail of 30,000 over a current balance of 120,000 gives 0.25.
                if (Double.IsNaN(vm.UsedBailBalance))
                {
                    vm.MarginRiskPercent = Double.NaN;
                }
                else
                {
                    vm.MarginRiskPercent = vm.TotalBalance != 0
                    ? vm.UsedBailBalance / vm.TotalBalance : 0;
                }
                // Accounts that do not match always show a current risk percent of 0.
                vm.CurrentMarginRiskPercent = 0;
            }
            // Unlike the PMS copy, EnableBailBalance comes from m_dblEnableBailBalance.
            vm.EnableBailBalance = fund.m_dblEnableBailBalance;
        }
        #endregion

        #region 期权持仓

        /// <summary>
        /// This is the non-PMS counterpart of CopyOptionPosition_PMS, with the same steps,
        /// including the end-date parse whose failure is absorbed.
        /// </summary>
        public static void CopyOptionPosition(AccountOptionPositionViewModel vm, CATSBizTradeAcctPosition pos)
        {
            double prevPrice = WHelper.GetPrevClosePrice(pos.m_strSymbol);
            vm.SymbolFull = pos.m_strSymbol;
            vm.Direction = pos.m_strDirection;
            vm.CurrentQty = pos.m_nCurrentQty;
            vm.EnabledQty = pos.m_nEnabledQty;
            vm.RealOpenQty = pos.m_dblRealOpenQty;
            vm.RealDropQty = pos.m_dblRealDropQty;
            vm.EntrustDropQty = pos.m_dblEntrustDropQty;

            int ppv = WHelper.GetPricePrecision(pos.m_strSymbol);
            string ppFmt = "f" + ppv;

            vm.CostPrice = pos.m_dblCostPrice == 0 ?
                new Common.UIPrice(Double.NaN)
                : new Common.UIPrice(pos.m_dblCostPrice, pos.m_dblCostPrice, ppFmt);

            vm.LastPrice = pos.m_dblLastPrice == 0 ?
                new Common.UIPrice(Double.NaN)
                : new Common.UIPrice(pos.m_dblLastPrice, prevPrice, ppFmt);

            vm.PositionProfit = new Common.UIPrice(pos.m_dblIncomeBalance, 0, "n2");
            vm.ExecuteProfit = new Common.UIPrice(pos.m_dblExerciseIncome, 0, "n2");
            vm.MarketValue = new Common.UIPrice
                (pos.m_dblMarketValue, pos.m_dblMarketValue, "n2");
            vm.MarginCount = pos.m_dblDutyUsedBail;

            // The same singleton lookup is used; a null commodity leaves the contract fields
            // untouched.
            Commodity com = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(pos.m_strSymbol);
            if (com != null)
            {
                vm.ContractCode = com.m_sContractID;
                vm.OptionType = com.m_sCallOrPut;
                vm.TargetSymbol = com.m_sUnderlying;
                vm.StrikePrice = com.m_dblStrikePrice;

                try
                {
                    vm.ExecuteDay = com.m_sEndDate;
                    DateTime execDay = DateTime.ParseExact(com.m_sEndDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                    // The count depends on DateTime.Now, so it reflects the local clock at the
                    // moment of the copy and does not advance until the method runs again.
                    vm.RemainDay = Math.Max(0, (execDay - DateTime.Now).Days + 1);
                }
                catch (Exception) { }

            }

        }
        #endregion

        #region 权益产品资金

        /// <summary>
        /// Copies the two balances, then sets the bail balances only for account types that
        /// CATSBizBase.IsQFEQDAcct accepts. For every other type, both bail balances become NaN, so
        /// the record's bail fields are not shown.
        /// </summary>
        public static void CopyEQDFund(AccountEQDFundViewModel vm, CATSBizTradeAcctFund fund, string acctType)
        {
            vm.CurrentBalance = fund.m_dblCurrentBalance;
            vm.EnabledBalance = fund.m_dblEnabledBalance;
            if (CATSBizManager_CSharp.CATSBizBase.IsQFEQDAcct(acctType))
            {
                vm.EnableBailBalance = fund.m_dblEnableBailBalance;
                vm.UsedBailBalance = fund.m_dblUsedBailBalance;
            }
            else
            {
                vm.EnableBailBalance = Double.NaN;
                vm.UsedBailBalance = Double.NaN;
            }
        }
        #endregion

        #region 权益产品持仓

        /// <summary>
        /// Builds the position view for the given account type. Open and close quantities, cost
        /// price, profit rate and Pnl each follow one rule for accounts that CATSBizBase.IsSWAPAcct
        /// accepts and another for the rest. The multiplier is always resolved but is used only in
        /// the non-SWAP path.
        /// </summary>
        public static void CopyEQDPosition(AccountEQDPositionViewModel vm, CATSBizTradeAcctPosition pos, string acctType)
        {
            vm.SymbolFull = pos.m_strSymbol;
            vm.StockAcct = pos.m_strStockAcct;
            vm.Direction = pos.m_strDirection;
            vm.CurrentQty = pos.m_nCurrentQty;
            vm.EnableQty = pos.m_nEnabledQty;

            // Accounts that IsSWAPAcct accepts take open and close quantities from the real buy
            // and sell fields; all others use the open and close volume fields.
            if (CATSBizManager_CSharp.CATSBizBase.IsSWAPAcct(acctType))
            {
                vm.OpenQty = pos.m_nRealBuyQty;
                vm.CloseQty = pos.m_nRealSellQty;
            }
            else
            {
                vm.OpenQty = pos.m_nOpenVolume;
                vm.CloseQty = pos.m_nCloseVolume;
            }


            // MarketValue is a raw double here, as in the futures views.
            vm.MarketValue = pos.m_dblMarketValue;

            int ppv = WHelper.GetPricePrecision(pos.m_strSymbol);
            string ppFmt = "f" + ppv;
            double prevPrice = WHelper.GetPrevClosePrice(pos.m_strSymbol);
            Commodity com = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(pos.m_strSymbol);

            // The multiplier starts at 1.0, and that value stays in effect when an LME symbol's
            // prefix lookup finds nothing.
            double multi = 1.0;
            
            // When the exact symbol has no commodity and WHelper.ExtractExchange reports LME, the
            // code takes the first space-separated token of the symbol, finds an LME commodity
            // whose symbol starts with it, and uses that commodity's multiplier. Every other case,
            // including a null commodity on another exchange, goes to
            // WHelper.GetCommodityMultiplier(com).
            if(com == null && WHelper.ExtractExchange(pos.m_strSymbol) == "LME")
            {
                // String.Split always returns an array with at least one element, so commArray[0]
                // exists even for a symbol that contains no space.
                string[] commArray = pos.m_strSymbol.Split(" ".ToCharArray());
                if(commArray != null)
                {
                    Commodity lmeCom =CATSBizManager.GetInstance().GetCatsMDManager().GetCommodityStartwith(commArray[0], "LME");
                    if(lmeCom != null)
                    {
                        multi = lmeCom.m_dblMultiplier;
                    }
                }
            }
            else
            {
                // This overload takes the commodity object itself rather than the symbol string
                // used by the futures copies.
                multi = WHelper.GetCommodityMultiplier(com);
            }
            
            vm.LastPrice = pos.m_dblLastPrice == 0 ?
                new Common.UIPrice(Double.NaN)
                : new Common.UIPrice(pos.m_dblLastPrice, prevPrice, ppFmt);
            // The SWAP branch is gated on m_dblCostPrice being nonzero, but it shows
            // m_dblPositionCost as the cost price and divides by it. For example, a position cost
            // of 20 with last 22 gives (22 - 20) / 20 = 0.1.
            if (CATSBizManager_CSharp.CATSBizBase.IsSWAPAcct(acctType))
            {
                if(pos.m_dblCostPrice != 0)
                {
                    double positionCost = pos.m_dblPositionCost;
                    double profitRate = (pos.m_dblLastPrice - positionCost) / positionCost;
                    vm.CostPrice = new Common.UIPrice(positionCost, positionCost, ppFmt);
                    // Futures symbols get NaN for the profit rate, and in this branch Pnl is NaN
                    // whatever the symbol.
                    if (!WHelper.IsFutureSymbol(pos.m_strSymbol))
                    {
                        vm.ProfitRate = new Common.UIPrice(profitRate, 0, "p2");
                        vm.Pnl = new Common.UIPrice(Double.NaN);
                    }
                    else
                    {
                        vm.ProfitRate = new Common.UIPrice(Double.NaN);
                        vm.Pnl = new Common.UIPrice(Double.NaN);
                    }


                }
                else
                {
                    vm.CostPrice = new Common.UIPrice(Double.NaN);
                    vm.ProfitRate = new Common.UIPrice(Double.NaN);
                    vm.Pnl = new Common.UIPrice(Double.NaN);
                }
                
            }
            else
            {
                // Non-SWAP accounts need a nonzero quantity, a multiplier whose magnitude exceeds
                // 0.000001 and a nonzero position cost before a cost price is derived. If any of
                // these fails, cost, rate and Pnl are all NaN.
                if (Math.Abs(pos.m_nCurrentQty) > 0.000001 && Math.Abs(multi) > 0.000001 && pos.m_dblPositionCost != 0)
                {
                    // The cost price is total cost per unit, divided by the multiplier. For
                    // example, a cost of 52,000 for 1,000 shares with multiplier 1 gives 52, and
                    // with multiplier 10 it gives 5.2.
                    double costPrice = pos.m_dblPositionCost / pos.m_nCurrentQty / multi;
                    vm.CostPrice = pos.m_dblPositionCost == 0 ?
                    new Common.UIPrice(Double.NaN)
                    : new Common.UIPrice(costPrice, costPrice, ppFmt);
                    // Without a last price, the rate and Pnl stay NaN even though the cost price
                    // is shown.
                    if (pos.m_dblLastPrice != 0)
                    {
                        // With last 55 against cost 52, the rate is 3 / 52 ≈ 0.0577. Futures
                        // symbols still show NaN for the rate, but Pnl is filled from
                        // m_dblIncomeBalance for every symbol that reaches this point.
                        double profitRate = (pos.m_dblLastPrice - costPrice) / costPrice;
                        if (!WHelper.IsFutureSymbol(pos.m_strSymbol))
                        {
                            vm.ProfitRate = new Common.UIPrice(profitRate, 0, "p2");
                        }
                        else
                        {
                            vm.ProfitRate = new Common.UIPrice(Double.NaN);
                        }
                        vm.Pnl = new Common.UIPrice(pos.m_dblIncomeBalance, 0, "n" + ppv);
                    }
                    else
                    {
                        vm.ProfitRate = new Common.UIPrice(Double.NaN);
                        vm.Pnl = new Common.UIPrice(Double.NaN);
                    }
                }
                else
                {
                    vm.CostPrice = new Common.UIPrice(Double.NaN);
                    vm.ProfitRate = new Common.UIPrice(Double.NaN);
                    vm.Pnl = new Common.UIPrice(Double.NaN);

                }

            }
         
        }
        #endregion

        #region Atus场外互换资金

        /// <summary>
        /// Spreads general fund fields over paired M and E properties, all as n2 UIPrice values
        /// with 0 as the second argument. The mapping goes by position rather than by name; for
        /// example, MInitBalance reads m_dblBeginBalance and EInitBalance reads m_dblFetchBalance.
        /// </summary>
        public static void CopySWAPFund(AccountSWAPFundViewModel vm, CATSBizTradeAcctFund fund, string acctType)
        {
            vm.CurrentBalance = fund.m_dblCurrentBalance;
            vm.EnabledBalance = fund.m_dblEnabledBalance;

            // The pairs take their source fields in the order the fund fields appear in the Adjust
            // lists, so a sentinel rewritten there shows here as NaN.
            vm.MInitBalance = new Common.UIPrice(fund.m_dblBeginBalance, 0, "n2");
            vm.EInitBalance = new Common.UIPrice(fund.m_dblFetchBalance, 0, "n2");

            vm.MFrozenBalance = new Common.UIPrice(fund.m_dblFrozenBalance, 0, "n2");
            vm.EFrozenBalance = new Common.UIPrice(fund.m_dblUnfrozenBalace, 0, "n2");

            vm.MChangeBalance = new Common.UIPrice(fund.m_dblDeposit, 0, "n2");
            vm.EChangeBalance = new Common.UIPrice(fund.m_dblWithdraw, 0, "n2");

            // MFundAvl and EFundAvl come from the frozen margin and frozen cash fields. The names
            // on the two sides do not correspond, so follow this mapping rather than the names
            // when tracing a value.
            vm.MFundAvl = new Common.UIPrice(fund.m_dblFrozenMargin, 0, "n2");
            vm.EFundAvl = new Common.UIPrice(fund.m_dblFrozenCash, 0, "n2");

            vm.MSettleBalance = new Common.UIPrice(fund.m_dblCurrMargin, 0, "n2");
            vm.ESettleBalance = new Common.UIPrice(fund.m_dblCloseProfit, 0, "n2");

            vm.MProfit = new Common.UIPrice(fund.m_dblPositionProfit, 0, "n2");
            vm.EProfit = new Common.UIPrice(fund.m_dblPreBalance, 0, "n2");

            vm.MTotalAsset = new Common.UIPrice(fund.m_dblPreMargin, 0, "n2");
            vm.ETotalAsset = new Common.UIPrice(fund.m_dblPreDeposit, 0, "n2");

            // The last pair takes the previous credit and previous mortgage fields.
            vm.MMarketValue = new Common.UIPrice(fund.m_dblPreCredit, 0, "n2");
            vm.EMarketValue = new Common.UIPrice(fund.m_dblPreMortgage, 0, "n2");

        }
        #endregion

        #region YLGES交易账户资金

        /// <summary>
        /// Copies fund fields one to one as raw doubles onto lower-case view model members, with no
        /// formatting or derivation and no null check.
        /// </summary>
        public static void CopyYLGESSFund(AccountYLGESSFundViewModel vm, CATSBizTradeAcctFund fund)
        {
            vm.CurrentBalance = fund.m_dblCurrentBalance;
            vm.EnabledBalance = fund.m_dblEnabledBalance;
            vm.fetchBalance = fund.m_dblFetchBalance;
            vm.preBalance = fund.m_dblPreBalance;
            vm.preMargin = fund.m_dblPreMargin;
            vm.deposit = fund.m_dblDeposit;
            vm.withdraw = fund.m_dblWithdraw;
            vm.frozenBalance = fund.m_dblFrozenBalance;
            vm.mortgage = fund.m_dblMortgage;
            vm.optionCloseProfile = fund.m_dblOptionCloseProfile;
            vm.enableBailBalance = fund.m_dblEnableBailBalance;
            vm.usedBailBalance = fund.m_dblUsedBailBalance;
            vm.usedPurBalance = fund.m_dblUsedPurBalance;
            vm.enablePurBalace = fund.m_dblEnablePurBalace;
            vm.frozenCash = fund.m_dblFrozenCash;
            vm.commission = fund.m_dblCommission;
            // marketPrice is the one target whose source name differs; it takes
            // m_dblDynamicEquity.
            vm.marketPrice = fund.m_dblDynamicEquity;
        }
        #endregion

        #region YLGES交易账户持仓

        /// <summary>
        /// Copies every position field raw, with no price precision, previous close or zero-to-NaN
        /// handling, so a last or cost price of 0 stays 0 here, unlike in the other position views.
        /// </summary>
        public static void CopyYLGESSPosition(AccountYLGESSPositionViewModel vm, CATSBizTradeAcctPosition pos)
        {
            vm.SymbolFull = pos.m_strSymbol;
            vm.currentQty = pos.m_nCurrentQty;
            vm.enabledQty = pos.m_nEnabledQty;
            vm.beginQty = pos.m_nBeginQty;
            vm.costPrice = pos.m_dblCostPrice;
            vm.lastPrice = pos.m_dblLastPrice;
            vm.realBuyQty = pos.m_nRealBuyQty;
            vm.realSellQty = pos.m_nRealSellQty;
            vm.frozenQty = pos.m_nFrozenQty;
            vm.unfrozenQty = pos.m_nUnfrozenQty;
            vm.incomeBalance = pos.m_dblIncomeBalance;
            vm.ydPosition = pos.m_nYdPosition;
            vm.longFrozen = pos.m_nLongFrozen;
            vm.shortFrozen = pos.m_nShortFrozen;
            vm.useMargin = pos.m_dblUseMargin;
            vm.positionCost = pos.m_dblPositionCost;
            vm.todayPosition = pos.m_nTodayPosition;
            vm.closeProfit = pos.m_dblCloseProfit;
            vm.openVolume = pos.m_nOpenVolume;
            vm.closeVolume = pos.m_nCloseVolume;
            vm.openAmount = pos.m_dblOpenAmount;
            vm.closeAmount = pos.m_dblCloseAmount;
            vm.closeProfitByDate = pos.m_dblCloseProfitByDate;
            vm.closeProfitByTrade = pos.m_dblCloseProfitByTrade;
            vm.holdQty = pos.m_dblHoldQty;
            vm.realOpenQty = pos.m_dblRealOpenQty;
            vm.realDropQty = pos.m_dblRealDropQty;
            vm.entrustDropQty = pos.m_dblEntrustDropQty;
            vm.openAvgPrice = pos.m_dblOpenAvgPrice;
            vm.buyAvgQty = pos.m_dblBuyAvgQty;
            vm.avgIncomeBalance = pos.m_dblAvgIncomeBalance;
            vm.exerciseIncome = pos.m_dblExerciseIncome;
            vm.dutyUsedBail = pos.m_dblDutyUsedBail;
            // Direction and SymbolFull are the only capitalised targets; all the others are
            // lower-case members of the view model.
            vm.Direction = pos.m_strDirection;
        }
        #endregion
    }
}
