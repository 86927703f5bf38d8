/*
 * Defines plain data records for trading accounts: cash fund balances, credit account funds with
 * their compacts and client ratios, positions, order updates and futures position details.
 * CATSBizTradeAcctInfo collects records per account in dictionaries and lists. Each record exposes
 * public fields, and most override ToString to write a subset of those fields as space-separated
 * name:value pairs. Every record has a DeepClone. Records whose fields are only numbers, bools and
 * strings clone with a memberwise copy. Records that own dictionaries first make a memberwise
 * copy, then rebuild each dictionary with cloned entries under the same keys.
 * CATSBizTradeAcctPosition also builds a position key whose shape depends on the account type
 * tests in CATSBizBase.
 */
using System.Collections.Generic;

//CATS业务数据结构,定义有CATS业务管理器提供给外部的数据存储结构
namespace CATSBizManager_CSharp
{
    #region 交易资金数据
    /// <summary>
    /// 交易账户资金信息
    /// </summary>
    public class CATSBizPMSTradeAcctFund
    {
        public double m_dblCurrentBalance = 0;  //当前余额(现货资产,融资融券资产)
        public double m_dblEnabledBalance = 0; //可用余额(现货可用资金,融资融券可用资金)
        /// <summary>
        /// These two strings, like every string field in this file that has no initializer, start
        /// as null; string.Format prints a null argument as an empty value, so ToString still works
        /// on a fresh object.
        /// </summary>
        public string m_strMoneyType;//币种
        public string m_strFundAcct;//资金账户

        public double m_dblBeginBalance = 0; //期初余额
        public double m_dblFetchBalance =0; //可取余额
        public double m_dblFrozenBalance = 0; //冻结资金
        public double m_dblUnfrozenBalace = 0; //可解冻资金
        public double m_dblDeposit = 0; //入金
        public double m_dblWithdraw =0; //出金
        public double m_dblFrozenMargin = 0; //冻结保证金
        public double m_dblFrozenCash = 0; //冻结现金
        public double m_dblCurrMargin = 0; //当前保证金
        public double m_dblCloseProfit = 0; //平仓盈亏
        public double m_dblPositionProfit = 0; //持仓盈亏
        public double m_dblPreBalance = 0; //上次结算准备金
        public double m_dblPreMargin = 0; //上次保证金
        public double m_dblPreDeposit = 0; //上次存入保证金
        public double m_dblPreCredit = 0; //上次信用额度
        public double m_dblPreMortgage = 0; //上次质押金额

        public double m_dblMortgage = 0; //质押金额
        public double m_dblCredit = 0; //信用额度
        public double m_dblFrozenCommission = 0;//冻结手续费
        public double m_dblCommission = 0;//手续费

        /// <summary>
        /// 动态权益(期货)
        /// </summary>
        public double m_dblDynamicEquity = 0;

        /// <summary>
        /// 期权权利金平仓盈亏
        /// </summary>
        public double m_dblOptionCloseProfile = 0;

        /// <summary>
        /// 可用保证金融券额度
        /// </summary>
        public double m_dblEnableBailBalance;

        /// <summary>
        /// 融券已用额度
        /// </summary>
        public double m_dblUsedBailBalance;

        /// <summary>
        /// 融资已用额度
        /// </summary>
        public double m_dblUsedPurBalance;

        public double m_dblEnablePurBalace;

        /// <summary>
        /// 净买入额
        /// </summary>
        public double m_dblNetBuyAmount;

        /// <summary>
        /// 已撤单比例
        /// </summary>
        public double m_dblWithdrawnRate;

        /// <summary>
        /// 已成交比例
        /// </summary>
        public double m_dblFilledRate;

        /// <summary>
        /// 废单比例
        /// </summary>
        public double m_dblRejectedRate;

        /// <summary>
        /// 打印数据
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Writes the first 24 fields, placeholders 0 to 23, ending at m_dblCommission. The
            // fields declared after it, from m_dblDynamicEquity to m_dblRejectedRate, are not in
            // the text, so they must be read directly when checking those values. Doubles are
            // formatted with the current culture's number format.
            return string.Format("m_dblCurrentBalance:{0} " +
                "m_dblEnabledBalance:{1} " +
                "m_strMoneyType:{2} " +
                "m_strFundAcct:{3} " +

                "m_dblBeginBalance:{4} " +
                "m_dblFetchBalance:{5} " +
                "m_dblFrozenBalance:{6} " +
                "m_dblUnfrozenBalace:{7} " +
                "m_dblDeposit:{8} " +
                "m_dblWithdraw:{9} " +
                "m_dblFrozenMargin:{10} " +

                "m_dblFrozenCash:{11} " +
                "m_dblCurrMargin:{12} " +
                "m_dblCloseProfit:{13} " +
                "m_dblPositionProfit:{14} " +
                "m_dblPreBalance:{15} " +
                "m_dblPreMargin:{16} " +
                "m_dblPreDeposit:{17} " +

                "m_dblPreCredit:{18} " +
                "m_dblPreMortgage:{19} " +
                "m_dblMortgage:{20} " +
                "m_dblCredit:{21} " +
                "m_dblFrozenCommission:{22} " +
                "m_dblCommission:{23} ",
                this.m_dblCurrentBalance, this.m_dblEnabledBalance, this.m_strMoneyType, this.m_strFundAcct,
                this.m_dblBeginBalance, this.m_dblFetchBalance, this.m_dblFrozenBalance, this.m_dblUnfrozenBalace,
                this.m_dblDeposit, this.m_dblWithdraw, this.m_dblFrozenMargin, this.m_dblFrozenCash, this.m_dblCurrMargin,
                this.m_dblCloseProfit, this.m_dblPositionProfit, this.m_dblPreBalance, this.m_dblPreMargin, this.m_dblPreDeposit,
                this.m_dblPreCredit, this.m_dblPreMortgage, this.m_dblMortgage, this.m_dblCredit, this.m_dblFrozenCommission, this.m_dblCommission);
        }

        /// <summary>
        /// 数据深拷贝
        /// </summary>
        /// <returns>返回深度拷贝的数据结构</returns>
        public CATSBizPMSTradeAcctFund DeepClone()
        {
            // Every field is a double or a string, so the memberwise copy is enough. Doubles are
            // copied by value, and strings cannot be changed in place, so edits to the clone never
            // reach the source. A reference-type field added later would be shared by both objects
            // unless this method copies it itself.
            return (CATSBizPMSTradeAcctFund)this.MemberwiseClone();
        }
    };
    #endregion

    #region 信用交易请求数据
    /// <summary>
    /// One credit compact record, stored by key in CATSBizCreditAcctFund.m_Compacts. It holds
    /// identification strings, entrust and business amounts, real and repaid balances and interest,
    /// and date-named fields kept as ints.
    /// </summary>
    public class CreditCompact
    {
        public int m_nOpen_date = 0;
        public string m_strCompact_id;
        public string m_strExtAcct; //外围账户
        public string m_strClient_id;
        public string m_strFund_account;
        public string m_strMoney_type;
        public string m_strExchange_type;
        public string m_strStock_account;
        public string m_strStock_code;
        public double m_dblCrdt_ratio = 0.0;
        public int m_nEntrust_no = 0;
        public double m_dblEntrust_price = 0.0;
        public double m_dblEntrust_amount = 0.0;
        public double m_dblBusiness_amount = 0.0;
        public double m_dblBusiness_balance = 0.0;
        public double m_dblBusiness_fare = 0.0;
        public string m_strCompact_type;
        public string m_strCompact_status;
        public double m_dblReal_compact_balance = 0.0;
        public double m_dblReal_compact_amount = 0.0;
        public double m_dblReal_compact_fare = 0.0;
        public double m_dblReal_compact_interest = 0.0;
        public double m_dblRepaid_interest = 0.0;
        public double m_dblRepaid_amount = 0.0;
        public double m_dblRepaid_balance = 0.0;
        public double m_dblCompact_interest = 0.0;
        public double m_dblUsed_bail_balance = 0.0;
        public double m_dblYear_rate = 0.0;
        public int m_nRet_end_date = 0;
        public int m_nDate_clear = 0;
        public string m_compact_postpone_status;//合约展期状态
        public string m_strCompact_source; //合约来源
        public string m_strExpire_status; //是否到期


        public override string ToString()
        {
            // Prints 29 values, placeholders 0 to 28, in declaration order. It leaves out
            // m_strExtAcct and the three strings declared after m_nDate_clear (postpone status,
            // source and expire status).
            string strText = string.Format("m_nOpen_date:{0} m_strCompact_id:{1} m_strClient_id:{2} m_strFund_account:{3} " +
                "m_strMoney_type:{4} m_strExchange_type:{5} m_strStock_account:{6} m_strStock_code:{7} m_dblCrdt_ratio:{8} " +
                "m_nEntrust_no:{9} m_dblEntrust_price:{10} m_dblEntrust_amount:{11} m_dblBusiness_amount:{12} m_dblBusiness_balance:{13} " +
                "m_dblBusiness_fare:{14} m_strCompact_type:{15} m_strCompact_status:{16} m_dblReal_compact_balance:{17} m_dblReal_compact_amount:{18} " +
                "m_dblReal_compact_fare:{19} m_dblReal_compact_interest:{20} m_dblRepaid_interest:{21} m_dblRepaid_amount:{22} m_dblRepaid_balance:{23} " +
                "m_dblCompact_interest:{24} m_dblUsed_bail_balance:{25} m_dblYear_rate:{26} m_nRet_end_date:{27} m_nDate_clear:{28} ",
                m_nOpen_date, m_strCompact_id, m_strClient_id, m_strFund_account,
                m_strMoney_type, m_strExchange_type, m_strStock_account, m_strStock_code, m_dblCrdt_ratio,
                m_nEntrust_no, m_dblEntrust_price, m_dblEntrust_amount, m_dblBusiness_amount, m_dblBusiness_balance,
                m_dblBusiness_fare, m_strCompact_type, m_strCompact_status, m_dblReal_compact_balance, m_dblReal_compact_amount,
                m_dblReal_compact_fare, m_dblReal_compact_interest, m_dblRepaid_interest, m_dblRepaid_amount, m_dblRepaid_balance,
                m_dblCompact_interest, m_dblUsed_bail_balance, m_dblYear_rate, m_nRet_end_date, m_nDate_clear);
            return strText;
        }
        public CreditCompact DeepClone()
        {
            // Fields are ints, doubles and strings only, so a memberwise copy fully separates the
            // clone. CATSBizCreditAcctFund.DeepClone relies on this for each entry of m_Compacts.
            return (CreditCompact)this.MemberwiseClone();
        }
    };
    /// <summary>
    /// Ratio record with no ToString override, so printing it gives only the type name from
    /// object.ToString. It is stored per key in CATSBizCreditAcctFund.m_ClientRatios and copied
    /// entry by entry when that owner is cloned.
    /// </summary>
    public class CreditClientRatio {
        public string fundAcct;
        public string moneyType;
        public double stib_client_conc_ratio;
        public double stib_client_net_conc_ratio;
        public double gem_client_conc_ratio;
        public double gem_client_net_conc_ratio;
        public double gem_client_net_ratio;
        public double registration_conc_ratio;
        public double registration_net_conc_ratio;
        public double registration_net_ratio;
        public double stib_gem_conc_ratio;
        public double stib_gem_net_conc_ratio;
        public double stib_gem_net_ratio;
        public double reg_gem_conc_ratio;
        public double reg_gem_net_conc_ratio;
        public double reg_gem_net_ratio;
        public double stb_conc_ratio;
        public double stb_net_conc_ratio;
        public double stib_net_long_ratio;
        public double gem_net_long_ratio;
        public double reg_net_long_ratio;
        public double stib_gem_net_long_ratio;
        public double reg_gem_net_long_ratio;
        public double stb_net_long_ratio;
        public double special_net_conc_ratio;
        public CreditClientRatio DeepClone()
        {
            // All fields are strings or doubles, so this memberwise copy holds nothing shared with
            // the source.
            return (CreditClientRatio)this.MemberwiseClone();
        }
    };
    /// <summary>
    /// Credit account fund record that owns two keyed collections as well as its scalar fields. Its
    /// DeepClone must rebuild both collections, because a memberwise copy alone would leave the
    /// source and the clone pointing at the same dictionaries.
    /// </summary>
    public class CATSBizCreditAcctFund
    {
        /// <summary>
        /// Both dictionaries are created empty along with the object, so entries can be added
        /// without a null check. DeepClone replaces them with new dictionaries whose keys match the
        /// source.
        /// </summary>
        public Dictionary<string, CreditCompact> m_Compacts = new Dictionary<string, CreditCompact>();
        public Dictionary<string, CreditClientRatio> m_ClientRatios = new Dictionary<string, CreditClientRatio>();
        public string m_strFundAcct; //<资金账户
        public string m_strAcctType; //<账户类型
        public double m_dblFund_asset = 0.0; //<资产总值
        public double m_dblMarket_value = 0.0; //<证券市值
        public double m_dblAssure_asset = 0.0; //<维持担保比例分子，净资产
        public double m_dblTotal_debit = 0.0; //<维持担保比例分母，总负债
        public double m_dblFetch_balance = 0.0; //<可取资金
        public double m_dblPer_assurescale_value = 0.0;
        public double m_dblEnable_bail_balance = 0.0; //<融券卖出资金
        public double m_dblUsed_bail_balance = 0.0; //<已使用融券卖出资金
        public double m_dblAssure_enbuy_balance = 0.0; //<保证金融资买入资金
        public double m_dblFin_enbuy_balance = 0.0; //<融资买入资金
        public double m_dblSlo_enrepaid_balance = 0.0; //<融券回购资金
        public double m_dblFin_enrepaid_balance = 0.0; //<融资偿还款资金
        public double m_dblFin_max_quota = 0.0; //<融资融券最大融资额度
        public double m_dblFin_enable_quota = 0.0; //<融资融券可用融资额度
        public double m_dblFin_used_quota = 0.0; //<融资融券已用融资额度
        public double m_dblFin_used_bail = 0.0; //<融资融券融资保证金
        public double m_dblFin_compact_balance = 0.0; //<本金  
        public double m_dblFin_compact_fare = 0.0; //<融资利息
        public double m_dblFin_compact_interest = 0.0; //<融资利息
        public double m_dblFin_market_value = 0.0; //<融资买入证券市值
        public double m_dblFin_income = 0.0; //<融资买入盈亏比例
        public double m_dblSlo_max_quota = 0.0; //<融资融券最大融券额度
        public double m_dblSlo_enable_quota = 0.0; //<融资融券可用融券额度
        public double m_dblSlo_used_quota = 0.0; //<融资融券已用融券额度
        public double m_dblSlo_used_bail = 0.0; //<融资融券融券保证金
        public double m_dblSlo_compact_balance = 0.0; //<本金
        public double m_dblSlo_compact_fare = 0.0; //<融券息费
        public double m_dblSlo_compact_interest = 0.0; //<融券息费
        public double m_dblSlo_market_value = 0.0; //<融券卖出证券市值
        public double m_dblSlo_income = 0.0; //<融券卖出盈亏比例
        public double m_dblOther_fare = 0.0; //<其他相关费用
        public double m_dblUnderly_market_value = 0.0; //<标的证券总市值
        public double m_dblTotal_asset = 0.0; //<总资产
        public double m_dblNet_asset = 0.0; //<净资产
        public double m_dblSlo_Surplus_balance = 0.0; //<融券余额
        public double m_dblSlo_sell_balance = 0.0; //<融券卖出余额
        public double m_dblRefcost_fare = 0.0; //<回购费用 +2015.04.28
        public double m_dblOther_compact_balance = 0.0; //<新增其他交易合约金额（原始数据和紧急的冻结数据，报单已经在那里冻结保证金，此处不重复冻结）
        public double m_dblOther_compact_interest = 0.0; //<新增其他交易合约息费金额（原始数据和紧急的冻结数据，报单已经在那里冻结保证金，此处不重复冻结）


        public override string ToString()
        {
            // Prints the 41 scalar fields, placeholders 0 to 40. m_Compacts and m_ClientRatios are
            // left out, so the contents of their entries need their own ToString calls;
            // CreditClientRatio has no override.
            string strText = string.Format("m_strFundAcct:{0} m_strAcctType:{1} m_dblFund_asset:{2} m_dblMarket_value:{3} m_dblAssure_asset:{4} " +
                "m_dblTotal_debit:{5} m_dblFetch_balance:{6} m_dblPer_assurescale_value:{7} m_dblEnable_bail_balance:{8} m_dblUsed_bail_balance:{9} " +
                "m_dblAssure_enbuy_balance:{10} m_dblFin_enbuy_balance:{11} m_dblSlo_enrepaid_balance:{12} m_dblFin_enrepaid_balance:{13} " +
                "m_dblFin_max_quota:{14} m_dblFin_enable_quota:{15} m_dblFin_used_quota:{16} m_dblFin_used_bail:{17} m_dblFin_compact_balance:{18} " +
                "m_dblFin_compact_fare:{19} m_dblFin_compact_interest:{20} m_dblFin_market_value:{21} m_dblFin_income:{22} m_dblSlo_max_quota:{23} " +
                "m_dblSlo_enable_quota:{24} m_dblSlo_used_quota:{25} m_dblSlo_used_bail:{26} m_dblSlo_compact_balance:{27} m_dblSlo_compact_fare:{28} " +
                "m_dblSlo_compact_interest:{29} m_dblSlo_market_value:{30} m_dblSlo_income:{31} m_dblOther_fare:{32} m_dblUnderly_market_value:{33} " +
                "m_dblTotal_asset:{34} m_dblNet_asset:{35} m_dblSlo_Surplus_balance:{36} m_dblSlo_sell_balance:{37} m_dblRefcost_fare:{38} " +
                "m_dblOther_compact_balance:{39} m_dblOther_compact_interest:{40}",

                m_strFundAcct, m_strAcctType, m_dblFund_asset, m_dblMarket_value, m_dblAssure_asset, m_dblTotal_debit,
                m_dblFetch_balance, m_dblPer_assurescale_value, m_dblEnable_bail_balance, m_dblUsed_bail_balance, m_dblAssure_enbuy_balance,
                m_dblFin_enbuy_balance, m_dblSlo_enrepaid_balance, m_dblFin_enrepaid_balance, m_dblFin_max_quota, m_dblFin_enable_quota,
                m_dblFin_used_quota, m_dblFin_used_bail, m_dblFin_compact_balance, m_dblFin_compact_fare, m_dblFin_compact_interest, m_dblFin_market_value,
                m_dblFin_income, m_dblSlo_max_quota, m_dblSlo_enable_quota, m_dblSlo_used_quota, m_dblSlo_used_bail, m_dblSlo_compact_balance, m_dblSlo_compact_fare,
                m_dblSlo_compact_interest, m_dblSlo_market_value, m_dblSlo_income, m_dblOther_fare, m_dblUnderly_market_value, m_dblTotal_asset, m_dblNet_asset,
                m_dblSlo_Surplus_balance, m_dblSlo_sell_balance, m_dblRefcost_fare, m_dblOther_compact_balance, m_dblOther_compact_interest);

            return strText;
        }

        /// <summary>
        /// 数据深拷贝
        /// </summary>
        /// <returns>返回深度拷贝的数据结构</returns>
        public CATSBizCreditAcctFund DeepClone()
        {
            // Order matters here. MemberwiseClone copies every scalar and also the two dictionary
            // references, so the next lines must replace them before returning. Otherwise adding
            // or removing entries on clone2 would change this object too.
            CATSBizCreditAcctFund clone2 = (CATSBizCreditAcctFund)this.MemberwiseClone();
            clone2.m_Compacts = new Dictionary<string, CreditCompact>();
            // Each compact is cloned under its original key, so any key that finds an entry in the
            // source finds the matching copy in the clone. A null value in the dictionary makes
            // pair.Value.DeepClone throw NullReferenceException, which ends the copy.
            foreach (KeyValuePair<string, CreditCompact> pair in this.m_Compacts)
            {
                CreditCompact value = pair.Value.DeepClone();
                clone2.m_Compacts[pair.Key] = value;
            }
            // The client ratio dictionary is rebuilt the same way. The two loops touch different
            // dictionaries, so their order does not change the result; an empty source gives an
            // empty new dictionary.
            clone2.m_ClientRatios = new Dictionary<string, CreditClientRatio>();
            foreach (KeyValuePair<string, CreditClientRatio> pair in this.m_ClientRatios)
            {
                CreditClientRatio value2 = pair.Value.DeepClone();
                clone2.m_ClientRatios[pair.Key] = value2;
            }
            return clone2;
        }
    };
    #endregion

    #region 交易持仓数据
    /// <summary>
    /// 账户持仓信息
    /// </summary>
    public class CATSBizTradeAcctPosition
    {
        /// <summary>
        /// GetPositionKey reads m_strSymbol, m_strDirection, m_strHedgeFlag and m_strStockAcct.
        /// Changing any of them changes the key returned for this object, while a key computed
        /// earlier stays as it was.
        /// </summary>
        public string m_strSymbol; //合约代码/证券代码
        public string m_strStockAcct; //证券账户
        public string m_strExtAcct; //外围账户
        /// <summary>
        /// Position quantities here are long, while CATSBizOrderUpdate keeps its order, filled and
        /// cancel quantities as int.
        /// </summary>
        public long m_nCurrentQty = 0; //当前数量
        public long m_nEnabledQty = 0; //可卖数量
        public double m_dblCostPrice = 0.0; //当前持仓成本
        public double m_dblLastPrice = 0.0; //行情现价
        public double m_dblMarketValue = 0.0; //证券市值
        public double m_dblIncomeBalance = 0.0; //盈亏金额
        public long m_nFrozenQty = 0; //冻结数量
        public long m_nUnfrozenQty = 0; //解冻数量
        public long m_nBeginQty = 0; //期初数量，用于期权的情况下，持仓量=期初数量+开仓量-平仓量

        public long m_nRealBuyQty = 0; //股票实际成交数量
        public long m_nRealSellQty = 0; //股票实际成交数量
        public string m_strStockName;//证券名称
        public string m_strDirection;//持仓方向，期权为CP字段,0:多/股票 1:空
        public string m_strPositionDate;//今昨标志=1表示今仓，期货客户端根据合约是否支持shfe决定 2:昨持(期货)/0:融资(融券)融券 1:融券融资

        public string m_strHedgeFlag;//期货字段，投机套保 0:投机 1:套保
        public long m_nLongFrozen = 0;//期货字段，多头冻结资金
        public long m_nShortFrozen = 0;//期货字段，空头冻结资金
        public double m_dblUseMargin = 0.0;//期货字段，占用保证金
        public double m_dblPositionCost = 0.0;//期货字段，新的持仓成本（2017-08-15 期货客户端通过获取24901 数据计算VALUE7字段获取）
        public double m_dblCloseProfit = 0.0;// 期货字段，平仓盈亏
        public long m_nYdPosition = 0; //期货字段，昨日持仓量

        public long m_nOpenVolume = 0; //期货字段，开仓量
        public double m_dblOpenAmount = 0; //期货字段，开仓额
        public long m_nCloseVolume = 0; //期货字段，平仓量
        public double m_dblCloseAmount = 0; //期货字段，平仓额
        public long m_nTodayPosition = 0; //期货字段，今日持仓量

        public double m_dblCloseProfitByDate = 0; //期货字段，逐日盯市平仓盈亏
        public double m_dblCloseProfitByTrade = 0; //期货字段，逐笔对冲平仓盈亏

        /// <summary>
        /// The _C and _S groups keep separate buy-side and sell-side copies of the current, enabled
        /// and today quantities. ToString prints all six fields.
        /// </summary>
        public long m_nCurrentQtyCache_C = 0; //买入当前持仓
        public long m_nEnabledQtyCache_C = 0; //买入可用
        public long m_nTodayPositionCache_C = 0; //买入的今仓
        public long m_nCurrentQtyCache_S = 0; //卖出当前持仓
        public long m_nEnabledQtyCache_S = 0; //卖出可用
        public long m_nTodayPositionCache_S = 0; //卖出的今仓

        public string m_strCurrency_C; //币种
        /// <summary>
        /// Both flags start false. They appear in neither ToString nor GetPositionKey, and
        /// DeepClone copies them along with the rest of the fields.
        /// </summary>
        public bool m_bHasUpdateByMarket_C = false; //是否更新行情
        public bool m_bHasUpdate = false; //标志着持仓信息是否根据最新成交信息进行更新

        public double m_dblHoldQty = 0.0;
        public double m_dblRealOpenQty = 0.0;
        public double m_dblRealDropQty = 0.0;
        public double m_dblEntrustDropQty = 0.0;
        public double m_dblOpenAvgPrice = 0.0;
        public double m_dblBuyAvgQty = 0.0;
        public double m_dblAvgIncomeBalance = 0.0;
        public double m_dblExerciseIncome = 0.0;

        public double m_dblDutyUsedBail = 0.0;
        public long m_nPurchaseableQtyForEtf = 0;//ETF可申购数量
        public long m_nRedeemableQtyofEtf = 0;//ETF可赎回数量
        public long m_nYdFrozenQty = 0;//昨仓冻结

        /// <summary>
        /// 打印持仓数据
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Prints 36 values, placeholders 0 to 35, ending with m_strStockAcct. It leaves out
            // m_strExtAcct, m_strCurrency_C, both update flags, and the fields from m_dblHoldQty
            // to m_nYdFrozenQty.
            return string.Format("m_strSymbol:{0} m_nCurrentQty:{1} m_nEnabledQty:{2} m_dblCostPrice:{3} m_dblLastPrice:{4} " +
                "m_dblMarketValue:{5} m_dblIncomeBalance:{6} m_nFrozenQty:{7} m_nUnfrozenQty:{8} m_nBeginQty:{9} " +
                "m_nRealBuyQty:{10} m_nRealSellQty:{11} m_strStockName:{12} m_strDirection:{13} m_strPositionDate:{14} " +
                "m_strHedgeFlag:{15} m_nLongFrozen:{16} m_nShortFrozen:{17} m_dblUseMargin:{18} m_dblPositionCost:{19} " +
                "m_dblCloseProfit:{20} m_nYdPosition:{21} m_nOpenVolume:{22} m_dblOpenAmount:{23} m_nCloseVolume:{24} " +
                "m_dblCloseAmount:{25} m_nTodayPosition:{26} m_dblCloseProfitByDate:{27} m_dblCloseProfitByTrade:{28} " +
                "m_nCurrentQtyCache_C:{29} m_nEnabledQtyCache_C:{30} m_nTodayPositionCache_C:{31} m_nCurrentQtyCache_S:{32} m_nEnabledQtyCache_S:{33} m_nTodayPositionCache_S:{34} m_strStockAcct:{35}",
                m_strSymbol, m_nCurrentQty, m_nEnabledQty, m_dblCostPrice, m_dblLastPrice, m_dblMarketValue, m_dblIncomeBalance,
                m_nFrozenQty, m_nUnfrozenQty, m_nBeginQty, m_nRealBuyQty, m_nRealSellQty, m_strStockName, m_strDirection,
                m_strPositionDate, m_strHedgeFlag, m_nLongFrozen, m_nShortFrozen, m_dblUseMargin, m_dblPositionCost, m_dblCloseProfit,
                m_nYdPosition, m_nOpenVolume, m_dblOpenAmount, m_nCloseVolume, m_dblCloseAmount, m_nTodayPosition, m_dblCloseProfitByDate,
                m_dblCloseProfitByTrade, m_nCurrentQtyCache_C, m_nEnabledQtyCache_C, m_nTodayPositionCache_C, m_nCurrentQtyCache_S,
                m_nEnabledQtyCache_S, m_nTodayPositionCache_S, m_strStockAcct);
        }

        /// <summary>
        /// 获取key标志持仓信息
        /// </summary>
        /// <param name="acctType">账户类型 TradeSide</param>
        /// <returns>持仓KEY</returns>
	    public string GetPositionKey(string acctType)
        {
            //期货有 持仓编号，多头持仓编号，空头持仓编号
            return GetPositionKey(acctType, this.m_strSymbol, this.m_strDirection, this.m_strHedgeFlag, this.m_strStockAcct);
        }
        /// <summary>
        /// 可以调用当前持仓数据类型对象方法
        /// GetPositionKey(strAcctType. m_strSymbol, m_strDirection, m_strHedgeFlag);
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="symbol"></param>
        /// <param name="direction"></param>
        /// <param name="hedgeFlag"></param>
        /// <param name="stockAcct"></param>
        /// <returns></returns>
        public static string GetPositionKey(string acctType, string symbol, string direction, string hedgeFlag, string stockAcct)
        {
            // The account type tests run in a fixed order and the first match returns, so an
            // acctType accepted by IsEQDAcct never reaches the later branches. Here the stock
            // account is appended only when it is non-empty. Symbol "SYM", direction "0" and
            // stockAcct "S1" give "SYM_0_S1"; an empty or null stockAcct gives "SYM_0".
            if (CATSBizManager_CSharp.CATSBizBase.IsEQDAcct(acctType))
            {
                return !string.IsNullOrEmpty(stockAcct)
                    ? symbol + "_" + direction + "_" + stockAcct
                    : symbol + "_" + direction;
            }
            // This branch keys by symbol and direction only and ignores the hedge flag and stock
            // account. "SYM" with direction "1" gives "SYM_1" whatever stockAcct holds.
            if (CATSBizManager_CSharp.CATSBizBase.IsYLGESSAcct(acctType))
            {
                return symbol + "_" + direction;
            }
            else if (CATSBizManager_CSharp.CATSBizBase.IsFutureAcct(acctType) || CATSBizManager_CSharp.CATSBizBase.IsOptionAcct(acctType))
            {
                // Futures and options add the hedge flag instead of the stock account, so records
                // that differ in direction or hedge flag get different keys. "SYM", direction "0"
                // and hedgeFlag "1" give "SYM_0_1". A null direction or hedgeFlag concatenates as
                // an empty string, giving "SYM__".
                return symbol + "_" + direction + "_" + hedgeFlag;
            }
            else if (CATSBizManager_CSharp.CATSBizBase.IsStockAcct(acctType) || CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(acctType))
            {
                // Stock and credit accounts leave direction out. The same symbol under two stock
                // accounts gets "SYM_S1" and "SYM_S2", and an empty stockAcct gives just "SYM".
                // Any account type that none of the tests accept also falls back to the bare
                // symbol.
                return !string.IsNullOrEmpty(stockAcct)
                    ? symbol + "_" + stockAcct
                    : symbol;
            }
            else
                return symbol;
        }

        /// <summary>
        /// 数据深拷贝
        /// </summary>
        /// <returns>返回深度拷贝的数据结构</returns>
        public CATSBizTradeAcctPosition DeepClone()
        {
            // Fields are only strings, longs, doubles and bools, so the memberwise copy yields an
            // independent record.
            return (CATSBizTradeAcctPosition)this.MemberwiseClone();
        }
    };

    /// <summary>
    /// 账户持仓信息
    /// </summary>
    public class CATSBizPMSTradeAcctPosition
    {
        /// <summary>
        /// Unlike CATSBizTradeAcctPosition, this record has no stock account, outer account, buy
        /// and sell cache, currency, update flag or ETF fields. Its key comes from GetFutureKey
        /// rather than an account-type-dependent method.
        /// </summary>
        public string m_strSymbol; //合约代码/证券代码
        public long m_nCurrentQty = 0; //当前数量
        public long m_nEnabledQty = 0; //可卖数量
        public double m_dblCostPrice = 0.0; //当前持仓成本
        public double m_dblLastPrice = 0.0; //行情现价
        public double m_dblMarketValue = 0.0; //证券市值
        public double m_dblIncomeBalance = 0.0; //盈亏金额
        public long m_nFrozenQty = 0; //冻结数量
        public long m_nUnfrozenQty = 0; //解冻数量
        public long m_nBeginQty = 0; //期初数量，用于期权的情况下，持仓量=期初数量+开仓量-平仓量

        public long m_nRealBuyQty = 0; //股票实际成交数量
        public long m_nRealSellQty = 0; //股票实际成交数量
        public string m_strStockName;//证券名称
        public string m_strDirection;//持仓方向，期权为CP字段,0:多/股票 1:空
        public string m_strPositionDate;//今昨标志=1表示今仓，期货客户端根据合约是否支持shfe决定 2:昨持(期货)/0:融资(融券)融券 1:融券融资

        public string m_strHedgeFlag;//期货字段，投机套保 0:投机 1:套保
        public long m_nLongFrozen = 0;//期货字段，多头冻结资金
        public long m_nShortFrozen = 0;//期货字段，空头冻结资金
        public double m_dblUseMargin = 0.0;//期货字段，占用保证金
        public double m_dblPositionCost = 0.0;//期货字段，新的持仓成本（2017-08-15 期货客户端通过获取24901 数据计算VALUE7字段获取）
        public double m_dblCloseProfit = 0.0;// 期货字段，平仓盈亏
        public long m_nYdPosition = 0; //期货字段，昨日持仓量

        public long m_nOpenVolume = 0; //期货字段，开仓量
        public double m_dblOpenAmount = 0; //期货字段，开仓额
        public long m_nCloseVolume = 0; //期货字段，平仓量
        public double m_dblCloseAmount = 0; //期货字段，平仓额
        public long m_nTodayPosition = 0; //期货字段，今日持仓量

        public double m_dblCloseProfitByDate = 0; //期货字段，逐日盯市平仓盈亏
        public double m_dblCloseProfitByTrade = 0; //期货字段，逐笔对冲平仓盈亏

        public double m_dblHoldQty = 0.0;
        public double m_dblRealOpenQty = 0.0;
        public double m_dblRealDropQty = 0.0;
        public double m_dblEntrustDropQty = 0.0;
        public double m_dblOpenAvgPrice = 0.0;
        public double m_dblBuyAvgQty = 0.0;
        public double m_dblAvgIncomeBalance = 0.0;
        public double m_dblExerciseIncome = 0.0;

        public double m_dblDutyUsedBail = 0.0;

        /// <summary>
        /// 打印持仓数据
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Prints 29 values, placeholders 0 to 28. The fields from m_dblHoldQty to
            // m_dblDutyUsedBail are not written.
            return string.Format("m_strSymbol:{0} m_nCurrentQty:{1} m_nEnabledQty:{2} m_dblCostPrice:{3} m_dblLastPrice:{4} " +
                "m_dblMarketValue:{5} m_dblIncomeBalance:{6} m_nFrozenQty:{7} m_nUnfrozenQty:{8} m_nBeginQty:{9} " +
                "m_nRealBuyQty:{10} m_nRealSellQty:{11} m_strStockName:{12} m_strDirection:{13} m_strPositionDate:{14} " +
                "m_strHedgeFlag:{15} m_nLongFrozen:{16} m_nShortFrozen:{17} m_dblUseMargin:{18} m_dblPositionCost:{19} " +
                "m_dblCloseProfit:{20} m_nYdPosition:{21} m_nOpenVolume:{22} m_dblOpenAmount:{23} m_nCloseVolume:{24} " +
                "m_dblCloseAmount:{25} m_nTodayPosition:{26} m_dblCloseProfitByDate:{27} m_dblCloseProfitByTrade:{28} ",
                m_strSymbol, m_nCurrentQty, m_nEnabledQty, m_dblCostPrice, m_dblLastPrice, m_dblMarketValue, m_dblIncomeBalance,
                m_nFrozenQty, m_nUnfrozenQty, m_nBeginQty, m_nRealBuyQty, m_nRealSellQty, m_strStockName, m_strDirection,
                m_strPositionDate, m_strHedgeFlag, m_nLongFrozen, m_nShortFrozen, m_dblUseMargin, m_dblPositionCost, m_dblCloseProfit,
                m_nYdPosition, m_nOpenVolume, m_dblOpenAmount, m_nCloseVolume, m_dblCloseAmount, m_nTodayPosition, m_dblCloseProfitByDate,
                m_dblCloseProfitByTrade);

        }

        /// <summary>
        /// 获取key标志持仓信息
        /// </summary>
        /// <returns>持仓KEY</returns>
        public string GetFutureKey()
        {
            // Builds the key from symbol and direction only, with no account type test. "SYM" with
            // direction "0" gives "SYM_0", so two records with the same symbol and direction but
            // different hedge flags produce the same key.
            return this.m_strSymbol + "_" + this.m_strDirection;
        }

        /// <summary>
        /// 数据深拷贝
        /// </summary>
        /// <returns>返回深度拷贝的数据结构</returns>
        public CATSBizPMSTradeAcctPosition DeepClone()
        {
            // All fields are strings, longs or doubles, so the memberwise copy yields an
            // independent record.
            return (CATSBizPMSTradeAcctPosition)this.MemberwiseClone();
        }


    };
    #endregion

    #region 委托，成交，持仓明细
    /// <summary>
    /// 委托更新
    /// </summary>
    public class CATSBizOrderUpdate
    {
        public string strAcctType; //账户类型
        public string strAcct; //账户代码
        public string m_strCatsAcct; //CATS账户代码
        public string m_strSymbol; //合约或者证券代码
        public string m_strStockAcct;//证券账户
        public int m_nOrderQty = 0;//委托数量
        public double m_dblOrderPrice = 0;//委托价格
        public string m_strTradeSide; //买卖标志，multileg 参考附录 CATSDataDictionary.xml TradeSide
        public string m_strOrderType; //订单类型，目前未启用，参考附录 CATSDataDictionary.xml OrderType
        public string m_strOrderParam;  //订单参数，目前未启用，参考附录 CATSDataDictionary.xml OrderParam
        public string m_strOrderNo; //委托编号
        public string m_strCorrType; //改单，撤单类型，参考附录 CATSDataDictionary.xml CorrType
        public string m_strCorrId; //替换委托编号
        public int m_nFilledQty = 0; //实际成交数量
        public double m_dblAvgPrice = 0; //成交均价
        public int m_nCancelQty = 0; //撤单数量
        public int m_nStatus = 0; //委托状态，参考附录 CATSDataDictionary.xml OrderStatus
        public string m_strOrderTime; //委托时间
        public string m_strLastTime;  // 委托最后状态时间
        public string m_strOrderDate; //委托日期
        public string m_strTradeDate; //交易日期，未启用
        public string m_strText; //废单或者信息原因
        public string m_strPortfolioId; //委托提交者ID， 标识AE或者其他内部系统
        public string m_strOriginalOrderNo; //原始委托，保留
        public string m_strPayLoad; //透传数据，保留
        public string m_strCounterOrderNo; //柜台委托编号
        public string m_strClOrderNo; // 客户委托编号，预留
        public string m_extAcct; //外围账户



        /// <summary>
        /// 打印委托数据
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
		    // Prints 20 values, placeholders 0 to 19, with m_strLastTime placed last after
		    // m_strText. It leaves out m_strCatsAcct, m_strTradeDate and m_strPortfolioId, and the
		    // fields from m_strOriginalOrderNo to m_extAcct.
		    return string.Format ("strAcctType:{0} strAcct:{1} m_strSymbol:{2} m_strStockAcct:{3} m_nOrderQty:{4} m_dblOrderPrice:{5} " +
                "m_strTradeSide:{6} m_strOrderType:{7} m_strOrderParam:{8} m_strOrderNo:{9} m_strCorrType:{10} m_strCorrId:{11} " +
                "m_nFilledQty:{12} m_dblAvgPrice:{13} m_nCancelQty:{14} m_nStatus:{15} m_strOrderTime:{16} m_strOrderDate:{17} " +
                "m_strText:{18} m_strLastTime:{19} ",
                this.strAcctType, this.strAcct, this.m_strSymbol, this.m_strStockAcct, this.m_nOrderQty, this.m_dblOrderPrice, 
                this.m_strTradeSide, this.m_strOrderType, this.m_strOrderParam, this.m_strOrderNo, this.m_strCorrType, this.m_strCorrId,
                this.m_nFilledQty, this.m_dblAvgPrice, this.m_nCancelQty, this.m_nStatus,this.m_strOrderTime, this.m_strOrderDate,
                this.m_strText, this.m_strLastTime);
        }

        /// <summary>
        /// 数据深拷贝
        /// </summary>
        /// <returns>返回深度拷贝的数据结构</returns>
        public CATSBizOrderUpdate DeepClone()
        {
            // CATSBizTradeAcctInfo.DeepClone calls this once per entry in m_mOrderUpdates,
            // m_mRejectOrderUpdates and m_mOrderDealCache. If one instance is stored in more than
            // one of those dictionaries, the clone ends up with a separate copy for each.
            return (CATSBizOrderUpdate)this.MemberwiseClone();
        }
    };


    /// <summary>
    /// Futures position detail record whose fields are all strings, ints and doubles. It has no key
    /// method, so whatever builds FuturePositonDetails.m_PositionDetails or
    /// CATSBizTradeAcctInfo.m_mFuturePositonDetail chooses the key it is stored under.
    /// </summary>
    public class FuturePositonDetail{
		public string      m_sTradeNo;//期货字段，成交编号
		public string      m_sSymbol;//期货字段，合约代码
		public string      m_sHedgeFlag;//期货字段，投机套保0：投机，1：套保
		public string      m_sDirection;//期货字段，持仓方向0：多，1：空
		public string      m_sOpenDate;//期货字段，开仓日期
        public int m_nVolume = 0;//期货字段，数量
		public double      m_dblOpenPrice = 0.0;//期货字段，开仓价
		public string      m_sTradingDay;//期货字段，交易日
		public string      m_sTradeType;//期货字段，成交类型
		public string      m_sCombInstrumentID;//期货字段，组合代码
		public double     m_dblCloseProfitByDate = 0.0;//期货字段，逐日盯市平仓盈亏
		public double     m_dblCloseProfitByTrade = 0.0;//期货字段，逐笔对冲平仓盈亏
		public double     m_dblPositionProfitByDate = 0.0;//期货字段，逐日盯市持仓盈亏
		public double     m_dblPositionProfitByTrade = 0.0;//期货字段，逐笔对冲持仓盈亏
		public double     m_dblMargin = 0.0;//期货字段，占用保证金
		public double     m_dblLastSettlementPrice = 0.0;//期货字段，昨日结算价
		public int m_nCloseVolume = 0;//期货字段，平仓量
		public double     m_dblCloseAmount = 0.0;         //期货字段，平仓额

        public override string ToString(){
            // Prints all 18 fields in declaration order, placeholders 0 to 17.
            return string.Format("m_sTradeNo:{0} m_sSymbol:{1} m_sHedgeFlag:{2} m_sDirection:{3} m_sOpenDate:{4} " +
                "m_nVolume:{5} m_dblOpenPrice:{6} m_sTradingDay:{7} m_sTradeType:{8} m_sCombInstrumentID:{9} " +
                "m_dblCloseProfitByDate:{10} m_dblCloseProfitByTrade:{11} m_dblPositionProfitByDate:{12} " +
                "m_dblPositionProfitByTrade:{13} m_dblMargin:{14} m_dblLastSettlementPrice:{15} m_nCloseVolume:{16} " +
                "m_dblCloseAmount:{17} ",
                m_sTradeNo, m_sSymbol, m_sHedgeFlag, m_sDirection, m_sOpenDate, m_nVolume, m_dblOpenPrice,
                m_sTradingDay, m_sTradeType, m_sCombInstrumentID, m_dblCloseProfitByDate, m_dblCloseProfitByTrade,
                m_dblPositionProfitByDate, m_dblPositionProfitByTrade, m_dblMargin, m_dblLastSettlementPrice, m_nCloseVolume,
                m_dblCloseAmount);
        }

        /// <summary>
        /// 数据深拷贝
        /// </summary>
        /// <returns>返回深度拷贝的数据结构</returns>
        public FuturePositonDetail DeepClone()
        {
            // Fields are only strings, ints and doubles, so the memberwise copy already separates
            // the clone from the source.
            return (FuturePositonDetail)this.MemberwiseClone();
        }
	};

    /// <summary>
    /// 交易账户期货持仓明细
    /// </summary>
    public class FuturePositonDetails
    {
        public string m_sAcctType; //账户类型
        public string m_sAcctId; //账户代码
        public Dictionary<string, FuturePositonDetail> m_PositionDetails = new Dictionary<string, FuturePositonDetail>();
        public FuturePositonDetails DeepClone()
        {
            // The memberwise copy keeps m_sAcctType and m_sAcctId and would share
            // m_PositionDetails. The dictionary is therefore replaced next and refilled with
            // per-entry clones under the same keys. An empty source yields an empty new
            // dictionary, and a null entry value throws NullReferenceException.
            FuturePositonDetails clone2 = (FuturePositonDetails)this.MemberwiseClone();
            clone2.m_PositionDetails = new Dictionary<string, FuturePositonDetail>();
            foreach (KeyValuePair<string, FuturePositonDetail> pair in this.m_PositionDetails)
            {
                FuturePositonDetail value = pair.Value.DeepClone();
                clone2.m_PositionDetails[pair.Key] = value;
            }
            return clone2;
        }
    };

    /// <summary>
    /// 交易账户数据
    /// </summary>
    public class CATSBizTradeAcctInfo
    {
        /// <summary>
        /// Sets the same starting state as the field initializers, which run before this body: not
        /// logged in, first position sync not done, and m_bBindWithCatsAcct true. Because the
        /// constructor body runs last, changing one of these three defaults takes effect only if it
        /// is changed here as well.
        /// </summary>
        public CATSBizTradeAcctInfo()
        {
            this.m_bLoginFlag = false;
            this.m_bInitPositionCacheFlag = false;
            this.m_bBindWithCatsAcct = true;
        }

        public string m_strAcctType; //交易类型
        public string m_strAcct; // 交易账户
        public bool m_bLoginFlag = false; // bool类型，账号登录标志，true表示账号已登录，false表示账号未成功登录
        public string m_strProdctId; //登录系统ID
        public string m_strBranchName; //营业部名称
        public string m_strName; //账户名称
        public string m_strMainFlag; //证券字段，账户类型，1:普通客户单元/信用账户主账户 2:信用账户 9:主账户
        public string m_strRemark; //账户标志备注
        /// <summary>
        /// DeepClone does not replace this list, so a clone and its source hold the same
        /// List&lt;CATSStockAcct&gt;. Adding or removing stock accounts through one is seen through
        /// the other.
        /// </summary>
        public List<CATSStockAcct> m_listStockAcct = new List<CATSStockAcct>(); //证券账户数据
        /// <summary>
        /// DeepClone rebuilds each of the six dictionaries from here through m_mOrderDealCache with
        /// per-entry clones under unchanged keys.
        /// </summary>
        public Dictionary<string, CATSBizTradeAcctFund> m_mFundInfo = new Dictionary<string, CATSBizTradeAcctFund>(); //账户资金数据
        public Dictionary<string, CATSBizTradeAcctPosition> m_mPositionInfo = new Dictionary<string, CATSBizTradeAcctPosition>(); //账户持仓数据
        public Dictionary<string, CATSBizOrderUpdate> m_mOrderUpdates = new Dictionary<string, CATSBizOrderUpdate>(); //账户委托数据
        public Dictionary<string, CATSBizOrderUpdate> m_mRejectOrderUpdates = new Dictionary<string, CATSBizOrderUpdate>(); //账户委托数据
        public Dictionary<string, FuturePositonDetail> m_mFuturePositonDetail = new Dictionary<string, FuturePositonDetail>();
        public Dictionary<string, CATSBizOrderUpdate> m_mOrderDealCache = new Dictionary<string, CATSBizOrderUpdate>(); //账户委托数据

        /// <summary>
        /// The trade updates are kept both as a dictionary and as a list. DeepClone rebuilds the
        /// dictionary only from the list, keyed by tradeNo, so a dictionary entry whose record is
        /// not in the list is missing from the clone.
        /// </summary>
        public Dictionary<string, TradeUpdate> m_mTradeUpdates = new Dictionary<string, TradeUpdate>();
        public List<TradeUpdate> m_listTradeUpdates = new List<TradeUpdate>();

        public string m_spcashStatus;

        public bool m_bInitPositionCacheFlag = false; //检测是否有第一次同步持仓

        public long m_SubOrderUpdateTime = 0L;
        public bool m_bBindWithCatsAcct = true;

        /// <summary>
        /// 打印账户数据
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Prints only seven identification and status fields; none of the collections are
            // included, so account contents need the ToString of each entry.
            return string.Format("m_strAcctType:{0} m_strAcct:{1} m_bLoginFlag:{2} m_strBranchName:{3} m_strName:{4} m_strMainFlag:{5} m_strRemark:{6} ",
                       this.m_strAcctType, this.m_strAcct, this.m_bLoginFlag, this.m_strBranchName, this.m_strName, this.m_strMainFlag, this.m_strRemark);
        }
        /// <summary>
        /// 数据深拷贝
        /// </summary>
        /// <returns>返回深度拷贝的数据结构</returns>
        public CATSBizTradeAcctInfo DeepClone()
        {
            // The memberwise copy first carries over all strings, flags and m_SubOrderUpdateTime,
            // plus the collection references. The loops below replace those references one by one;
            // m_listStockAcct is the only collection reference left shared.
            var clone = (CATSBizTradeAcctInfo)this.MemberwiseClone();
            clone.m_mFundInfo = new Dictionary<string, CATSBizTradeAcctFund>();
            foreach (KeyValuePair<string, CATSBizTradeAcctFund> pair in this.m_mFundInfo)
            {
                // Each fund entry is copied through CATSBizTradeAcctFund.DeepClone, so how deep
                // the copy goes depends on that class.
                var value = pair.Value.DeepClone();
                clone.m_mFundInfo[pair.Key] = value;
            }
            clone.m_mPositionInfo = new Dictionary<string, CATSBizTradeAcctPosition>();
            foreach (KeyValuePair<string, CATSBizTradeAcctPosition> pair in this.m_mPositionInfo)
            {
                var value = pair.Value.DeepClone();
                clone.m_mPositionInfo[pair.Key] = value;
            }
            clone.m_mOrderUpdates = new Dictionary<string, CATSBizOrderUpdate>();
            foreach (KeyValuePair<string, CATSBizOrderUpdate> pair in this.m_mOrderUpdates)
            {
                var value = pair.Value.DeepClone();
                clone.m_mOrderUpdates[pair.Key] = value;
            }
            clone.m_mRejectOrderUpdates = new Dictionary<string, CATSBizOrderUpdate>();
            foreach (KeyValuePair<string, CATSBizOrderUpdate> pair in this.m_mRejectOrderUpdates)
            {
                var value = pair.Value.DeepClone();
                clone.m_mRejectOrderUpdates[pair.Key] = value;
            }

            clone.m_mFuturePositonDetail = new Dictionary<string, FuturePositonDetail>();
            foreach (KeyValuePair<string, FuturePositonDetail> pair in this.m_mFuturePositonDetail)
            {
                var value = pair.Value.DeepClone();
                clone.m_mFuturePositonDetail[pair.Key] = value;
            }

            clone.m_mOrderDealCache = new Dictionary<string, CATSBizOrderUpdate>();
            foreach (KeyValuePair<string, CATSBizOrderUpdate> pair in this.m_mOrderDealCache)
            {
                var value = pair.Value.DeepClone();
                clone.m_mOrderDealCache[pair.Key] = value;
            }

            // Both trade collections are rebuilt together. Each list item is cloned once, and that
            // clone goes into the new list and into the dictionary under item.tradeNo, so in the
            // clone both views reference the same objects. Items with equal tradeNo all stay in
            // the list, but only the last one stays in the dictionary. A null tradeNo makes the
            // dictionary indexer throw ArgumentNullException.
            clone.m_mTradeUpdates = new Dictionary<string, TradeUpdate>();
            clone.m_listTradeUpdates = new List<TradeUpdate>();
            foreach (TradeUpdate item in this.m_listTradeUpdates)
            {
                var value = item.DeepClone();
                clone.m_listTradeUpdates.Add(value);
                clone.m_mTradeUpdates[item.tradeNo] = value;
            }

            return clone;
        }
    };

    #endregion
}
