/*
 * Merges broker snapshots of positions, credit compacts and funds for one account into the
 * adapter's shared view-model collections. Each Update method walks its input list and searches
 * _PositionCollection, _CreditCompactCollection or _FundCollection for a row with the same key. A
 * match is refreshed in place through an AssetUtils copy helper; otherwise a new view model gets
 * its account fields and is appended. New positions and funds are also added to the per-currency
 * list returned by GetPositionCollectionByMoney or GetFundCollectionByMoney, and that list holds
 * the same instance, so later in-place refreshes show up there too. Position methods return the
 * symbols that produced new rows, or null when none did.
 */
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.ViewModel.Mine;
using CATSBizManager_CSharp;
using WCATSWPF.Helper;

namespace WCATSWPF.CATSAdapter
{
    public partial class CATSAssetAdapter
    {
        #region Position

        /// <summary>
        /// Credit positions match on account, account type, full symbol, ExtAcct and StockAcct. The
        /// lookup casts every collection item to BasePositionViewModel and checks no concrete type,
        /// so a match is then cast to AccountCreditPositionViewModel; a row of another position
        /// type with the same key makes that cast throw.
        /// </summary>
        private ISet<string> UpdateCreditAcctPositions(string acctType, string acct, IList<CATSBizTradeAcctPosition> poss, string acctRemark)
        {
            // Created lazily, so the caller gets null both for an empty input list and when every
            // position matched an existing row.
            HashSet<string> unknowedSymbolSet = null;
            foreach (CATSBizTradeAcctPosition pos in poss)
            {
                object exist = _PositionCollection.FirstOrDefault(x =>
                    acct == ((BasePositionViewModel)x).Account &&
                    acctType == ((BasePositionViewModel)x).AccountType &&
                    ((BasePositionViewModel)x).SymbolFull == pos.m_strSymbol &&
                    ((BasePositionViewModel)x).ExtAcct == pos.m_strExtAcct &&
                    ((BasePositionViewModel)x).StockAcct == pos.m_strStockAcct);

                // A matched row is refreshed in place; its symbol is not reported and nothing is
                // added to the per-currency list again.
                if (exist != null)
                {
                    AssetUtils.CopyCreditPosition((AccountCreditPositionViewModel)exist, pos);
                    continue;
                }
                else
                {
                    if (unknowedSymbolSet == null)
                    {
                        unknowedSymbolSet = new HashSet<string>();
                    }
                    // Every newly created row adds its symbol, whether or not the commodity lookup
                    // below succeeds. The set removes duplicates, so two new rows on one symbol
                    // with different StockAcct values yield one entry.
                    unknowedSymbolSet.Add(pos.m_strSymbol);
                }

                // The commodity comes from the market data manager and is null when the symbol is
                // not known there, which selects the fallback branch below.
                Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(pos.m_strSymbol);
                AccountCreditPositionViewModel result = new AccountCreditPositionViewModel();
                result.Account = acct;
                result.AccountType = acctType;
                result.AccountRemark = acctRemark;
                if (commodity != null)
                {
                    result.CommodityType = commodity.m_strCommodityType;
                    result.CommditySubType = commodity.m_strCommoditySubType;
                    result.Exchange = commodity.m_strExchange;
                    result.SymbolName = commodity.m_strCommodityName;
                }
                else
                {
                    // Without commodity data the type falls back to the fixed code used for credit
                    // positions, the exchange is parsed from the symbol (empty if that yields
                    // null), and the name comes from the position itself.
                    result.CommodityType = "01";
                    result.CommditySubType = "";
                    result.Exchange = WHelper.ExtractExchange(pos.m_strSymbol) ?? string.Empty;
                    result.SymbolName = pos.m_strStockName;
                }

                // The commodity's currency is used only when it is non-empty; otherwise "0" is
                // used. The null check short-circuits, so a missing commodity never reaches
                // m_sCurrency. Example: commodity found with an empty currency gives "0".
                if (commodity != null && commodity.m_sCurrency.Length > 0)
                {
                    result.Currency = commodity.m_sCurrency;
                }
                else
                {
                    result.Currency = "0";
                }

                // The position values are copied after the identity and commodity fields are set,
                // so the new row is complete before it is published to either collection.
                AssetUtils.CopyCreditPosition(result, pos);

                // The row goes into the master collection and then into the list for its currency,
                // so the currency must be settled before this point.
                _PositionCollection.Add(result);

                GetPositionCollectionByMoney(result.Currency).Add(result);
            }
            return unknowedSymbolSet;
        }

        /// <summary>
        /// Futures match on account, account type, full symbol, Direction and HedgeFlag. The `as`
        /// test skips rows of other position types instead of casting them, so a long and a short
        /// on one contract, or two hedge flags, become separate rows.
        /// </summary>
        private ISet<string> UpdateFutureAcctPositions(string acctType, string acct, IList<CATSBizTradeAcctPosition> poss, string acctRemark)
        {
            HashSet<string> unknowedSymbolSet = null;
            foreach (CATSBizTradeAcctPosition pos in poss)
            {
                object exist = _PositionCollection.FirstOrDefault(x =>
                {
                    AccountFuturePositionViewModel futurePosition = x as AccountFuturePositionViewModel;
                    if (futurePosition != null
                       && acct == futurePosition.Account
                       && acctType == futurePosition.AccountType
                       && futurePosition.SymbolFull == pos.m_strSymbol
                       && futurePosition.Direction == pos.m_strDirection
                       && futurePosition.HedgeFlag == pos.m_strHedgeFlag)
                    {
                        return true;
                    }
                    return false;
                });

                if (exist != null)
                {
                    AssetUtils.CopyFuturePosition((AccountFuturePositionViewModel)exist, pos);
                    continue;
                }
                else
                {
                    if (unknowedSymbolSet == null)
                    {
                        unknowedSymbolSet = new HashSet<string>();
                    }
                    unknowedSymbolSet.Add(pos.m_strSymbol);
                }

                Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(pos.m_strSymbol);
                AccountFuturePositionViewModel result = new AccountFuturePositionViewModel();
                result.Account = acct;
                result.AccountType = acctType;
                result.AccountRemark = acctRemark;
                if (commodity != null)
                {
                    result.CommodityType = commodity.m_strCommodityType;
                    result.CommditySubType = commodity.m_strCommoditySubType;
                    result.Exchange = commodity.m_strExchange;
                    result.SymbolName = commodity.m_strCommodityName;
                }
                else
                {
                    // The fallback commodity type for futures differs from the credit and option
                    // fallbacks; the exchange and name fallbacks are the same.
                    result.CommodityType = "05";
                    result.CommditySubType = "";
                    result.Exchange = WHelper.ExtractExchange(pos.m_strSymbol) ?? string.Empty;
                    result.SymbolName = pos.m_strStockName;
                }

                if (commodity != null && commodity.m_sCurrency.Length > 0)
                {
                    result.Currency = commodity.m_sCurrency;
                }
                else
                {
                    result.Currency = "0";
                }

                // The copy helper here is the futures one, used both for matched rows above and
                // for this new row.
                AssetUtils.CopyFuturePosition(result, pos);

                _PositionCollection.Add(result);

                GetPositionCollectionByMoney(result.Currency).Add(result);
            }
            return unknowedSymbolSet;
        }

        /// <summary>
        /// Overseas futures use the same key and flow as domestic futures, but only rows of the
        /// overseas view-model type can match.
        /// </summary>
        private ISet<string> UpdateESFutureAcctPositions(string acctType, string acct, IList<CATSBizTradeAcctPosition> poss, string acctRemark)
        {
            HashSet<string> unknowedSymbolSet = null;
            foreach (CATSBizTradeAcctPosition pos in poss)
            {
                object exist = _PositionCollection.FirstOrDefault(x =>
                {
                    var currentPos = x as AccountOverseaFuturePositionViewModel;
                    if (currentPos != null
                       && acct == currentPos.Account
                       && acctType == currentPos.AccountType
                       && currentPos.SymbolFull == pos.m_strSymbol
                       && currentPos.Direction == pos.m_strDirection
                       && currentPos.HedgeFlag == pos.m_strHedgeFlag)
                    {
                        return true;
                    }
                    return false;
                });

                if (exist != null)
                {
                    AssetUtils.CopyOverseaFuturePosition((AccountOverseaFuturePositionViewModel)exist, pos);
                    continue;
                }
                else
                {
                    if (unknowedSymbolSet == null)
                    {
                        unknowedSymbolSet = new HashSet<string>();
                    }
                    unknowedSymbolSet.Add(pos.m_strSymbol);
                }

                Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(pos.m_strSymbol);
                var result = new AccountOverseaFuturePositionViewModel();
                result.Account = acct;
                result.AccountType = acctType;
                result.AccountRemark = acctRemark;
                if (commodity != null)
                {
                    result.CommodityType = commodity.m_strCommodityType;
                    result.CommditySubType = commodity.m_strCommoditySubType;
                    result.Exchange = commodity.m_strExchange;
                    result.SymbolName = commodity.m_strCommodityName;
                }
                else
                {
                    result.CommodityType = "05";
                    result.CommditySubType = "";
                    result.Exchange = WHelper.ExtractExchange(pos.m_strSymbol) ?? string.Empty;
                    result.SymbolName = pos.m_strStockName;
                }

                if (commodity != null && commodity.m_sCurrency.Length > 0)
                {
                    result.Currency = commodity.m_sCurrency;
                }
                else
                {
                    // Unlike the other position kinds, the fallback currency here is "1" rather
                    // than "0", so overseas rows without commodity currency land in a different
                    // per-currency list.
                    result.Currency = "1";
                }

                // The overseas copy helper is used both for refreshing a matched row and for
                // filling this new one.
                AssetUtils.CopyOverseaFuturePosition(result, pos);

                _PositionCollection.Add(result);

                GetPositionCollectionByMoney(result.Currency).Add(result);
            }
            return unknowedSymbolSet;
        }

        /// <summary>
        /// Options match on account, account type, full symbol and Direction only; the hedge flag
        /// is not part of the key, so two positions differing only in hedge flag refresh the same
        /// row.
        /// </summary>
        private ISet<string> UpdateOptionAcctPositions(string acctType, string acct, IList<CATSBizTradeAcctPosition> poss, string acctRemark)
        {
            HashSet<string> unknowedSymbolSet = null;
            foreach (CATSBizTradeAcctPosition pos in poss)
            {
                object exist = _PositionCollection.FirstOrDefault(x =>
                {
                    AccountOptionPositionViewModel optionPosition = x as AccountOptionPositionViewModel;
                    if (optionPosition != null
                       && acct == optionPosition.Account
                       && acctType == optionPosition.AccountType
                       && optionPosition.SymbolFull == pos.m_strSymbol
                       && optionPosition.Direction == pos.m_strDirection)
                    {
                        return true;
                    }
                    return false;
                });

                if (exist != null)
                {
                    AssetUtils.CopyOptionPosition((AccountOptionPositionViewModel)exist, pos);
                    continue;
                }
                else
                {
                    if (unknowedSymbolSet == null)
                    {
                        unknowedSymbolSet = new HashSet<string>();
                    }
                    unknowedSymbolSet.Add(pos.m_strSymbol);
                }

                Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(pos.m_strSymbol);
                var result = new AccountOptionPositionViewModel();
                result.Account = acct;
                result.AccountType = acctType;
                result.AccountRemark = acctRemark;
                if (commodity != null)
                {
                    result.CommodityType = commodity.m_strCommodityType;
                    result.CommditySubType = commodity.m_strCommoditySubType;
                    result.Exchange = commodity.m_strExchange;
                    result.SymbolName = commodity.m_strCommodityName;
                }
                else
                {
                    // Fallback commodity type specific to options; the currency fallback below is
                    // still "0".
                    result.CommodityType = "08";
                    result.CommditySubType = "";
                    result.Exchange = WHelper.ExtractExchange(pos.m_strSymbol) ?? string.Empty;
                    result.SymbolName = pos.m_strStockName;
                }

                if (commodity != null && commodity.m_sCurrency.Length > 0)
                {
                    result.Currency = commodity.m_sCurrency;
                }
                else
                {
                    result.Currency = "0";
                }

                AssetUtils.CopyOptionPosition(result, pos);

                _PositionCollection.Add(result);

                GetPositionCollectionByMoney(result.Currency).Add(result);
            }
            return unknowedSymbolSet;
        }

        /// <summary>
        /// EQD positions match on account, account type, symbol, Direction and StockAcct. The
        /// account type is also handed to CopyEQDPosition, both for matches and for new rows.
        /// </summary>
        private ISet<string> UpdateEQDAcctPositions(string acctType, string acct, IList<CATSBizTradeAcctPosition> poss, string acctRemark)
        {
            HashSet<string> unknowedSymbolSet = null;
            foreach (CATSBizTradeAcctPosition pos in poss)
            {
                object exist = _PositionCollection.FirstOrDefault(x =>
                {
                    AccountEQDPositionViewModel optionPosition = x as AccountEQDPositionViewModel;
                    if (optionPosition != null
                       && acct == optionPosition.Account
                       && acctType == optionPosition.AccountType
                       && optionPosition.SymbolFull == pos.m_strSymbol
                       && optionPosition.Direction == pos.m_strDirection
                       && optionPosition.StockAcct == pos.m_strStockAcct)
                    {
                        return true;
                    }
                    return false;
                });

                if (exist != null)
                {
                    AssetUtils.CopyEQDPosition((AccountEQDPositionViewModel)exist, pos, acctType);
                    continue;
                }
                else
                {
                    if (unknowedSymbolSet == null)
                    {
                        unknowedSymbolSet = new HashSet<string>();
                    }
                    unknowedSymbolSet.Add(pos.m_strSymbol);
                }

                Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(pos.m_strSymbol);
                var result = new AccountEQDPositionViewModel();
                result.Account = acct;
                result.AccountType = acctType;
                result.AccountRemark = acctRemark;
                if (commodity != null)
                {
                    result.CommodityType = commodity.m_strCommodityType;
                    result.CommditySubType = commodity.m_strCommoditySubType;
                    result.Exchange = commodity.m_strExchange;
                    result.SymbolName = commodity.m_strCommodityName;
                }
                else
                {
                    // Here the fallback type is empty rather than a fixed code.
                    result.CommodityType = string.Empty;
                    result.CommditySubType = "";
                    result.Exchange = WHelper.ExtractExchange(pos.m_strSymbol) ?? string.Empty;
                    result.SymbolName = pos.m_strStockName;
                }

                if (commodity != null && commodity.m_sCurrency.Length > 0)
                {
                    result.Currency = commodity.m_sCurrency;
                }
                else
                {
                    // With no commodity currency the row is filed under the empty-string currency
                    // key, not "0".
                    result.Currency = string.Empty;
                }

                AssetUtils.CopyEQDPosition(result, pos, acctType);

                _PositionCollection.Add(result);

                GetPositionCollectionByMoney(result.Currency).Add(result);
            }
            return unknowedSymbolSet;
        }

        /// <summary>
        /// YLGESS positions match on account, account type, symbol and Direction, and use
        /// empty-string fallbacks for commodity type and currency like the EQD method.
        /// </summary>
        private ISet<string> UpdateYLGESSAcctPositions(string acctType, string acct, IList<CATSBizTradeAcctPosition> poss, string acctRemark)
        {
            HashSet<string> unknowedSymbolSet = null;
            foreach (CATSBizTradeAcctPosition pos in poss)
            {
                object exist = _PositionCollection.FirstOrDefault(x =>
                {
                    AccountYLGESSPositionViewModel optionPosition = x as AccountYLGESSPositionViewModel;
                    if (optionPosition != null
                       && acct == optionPosition.Account
                       && acctType == optionPosition.AccountType
                       && optionPosition.SymbolFull == pos.m_strSymbol
                       && optionPosition.Direction == pos.m_strDirection)
                    {
                        return true;
                    }
                    return false;
                });

                if (exist != null)
                {
                    AssetUtils.CopyYLGESSPosition((AccountYLGESSPositionViewModel)exist, pos);
                    continue;
                }
                else
                {
                    if (unknowedSymbolSet == null)
                    {
                        unknowedSymbolSet = new HashSet<string>();
                    }
                    unknowedSymbolSet.Add(pos.m_strSymbol);
                }

                Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(pos.m_strSymbol);
                var result = new AccountYLGESSPositionViewModel();
                result.Account = acct;
                result.AccountType = acctType;
                result.AccountRemark = acctRemark;
                if (commodity != null)
                {
                    result.CommodityType = commodity.m_strCommodityType;
                    result.CommditySubType = commodity.m_strCommoditySubType;
                    result.Exchange = commodity.m_strExchange;
                    result.SymbolName = commodity.m_strCommodityName;
                }
                else
                {
                    result.CommodityType = string.Empty;
                    result.CommditySubType = "";
                    result.Exchange = WHelper.ExtractExchange(pos.m_strSymbol) ?? string.Empty;
                    result.SymbolName = pos.m_strStockName;
                }

                if (commodity != null && commodity.m_sCurrency.Length > 0)
                {
                    result.Currency = commodity.m_sCurrency;
                }
                else
                {
                    // An empty currency means the row is filed in the per-currency list keyed by
                    // the empty string.
                    result.Currency = string.Empty;
                }

                // The YLGESS copy helper takes no account type, unlike the EQD one.
                AssetUtils.CopyYLGESSPosition(result, pos);

                _PositionCollection.Add(result);

                GetPositionCollectionByMoney(result.Currency).Add(result);
            }
            return unknowedSymbolSet;
        }

        #endregion Position

        #region CreditComapct

        /// <summary>
        /// Compacts match on account, account type, currency and compact id. They are kept only in
        /// _CreditCompactCollection, with no per-currency list, and no set of new symbols is
        /// returned.
        /// </summary>
        private void UpdateCreditCompacts(string acctType, string acct, IList<CreditCompact> compacts, string acctRemark)
        {
            foreach (CreditCompact compact in compacts)
            {
                AccountCreditCompactViewModel exist = _CreditCompactCollection.FirstOrDefault(exist1 => exist1.Account == acct && exist1.AccountType == acctType
                                                                                       && exist1.Currency == compact.m_strMoney_type
                                                                                       && exist1.Compact_id == compact.m_strCompact_id);
                // The same copy call serves both paths; a matched row is refreshed and needs no
                // further work.
                AccountCreditCompactViewModel vm = exist == null ? new AccountCreditCompactViewModel() : exist;
                AssetUtils.CopyCreditCompact(vm, compact);
                // Identity fields are assigned after the copy on new rows only, so they keep these
                // values no matter what the copy wrote, and the row is published already filled
                // in.
                if (exist == null)
                {
                    vm.Account = acct;
                    vm.AccountType = acctType;
                    vm.Currency = compact.m_strMoney_type;
                    vm.AccountRemark = acctRemark;
                    _CreditCompactCollection.Add(vm);
                }
            }

        }
        #endregion CreditComapct

        #region Fund

        /// <summary>
        /// Stock funds match on account, account type, currency and ExtAcct, so one account can
        /// hold several fund rows per currency, one for each external account.
        /// </summary>
        private void UpdateStockAcctFunds(string acctType, string acct, IList<CATSBizTradeAcctFund> funds, string acctRemark)
        {
            foreach(CATSBizTradeAcctFund fund in funds)
            {
                var exist = _FundCollection.FirstOrDefault(exist1 => exist1.Account == acct && exist1.AccountType == acctType
                                                                                       && exist1.Currency == fund.m_strMoneyType
                                                                                       && exist1.ExtAcct == fund.m_strExtAcct);
                // The CYMEREL subtype is chosen only when the row is created. An existing row keeps
                // its original concrete type, and a row of another fund type with this key makes
                // the cast throw.
                AccountStockFundViewModel result = exist == null 
                    ? WHelper.IsCYMERELAcct(acctType) ? new AccountCYMERELStockFundViewModel() : new AccountStockFundViewModel() 
                    : (AccountStockFundViewModel)exist;

                // The incoming fund is adjusted before it is copied, for matched and new rows
                // alike.
                AssetUtils.AdjustInvalideValue(fund);
                AssetUtils.CopyStockFund(result, fund);

                if (exist == null)
                {
                    exist = result;
                    exist.Account = acct;
                    exist.AccountType = acctType;
                    exist.Currency = fund.m_strMoneyType;
                    exist.ExtAcct = fund.m_strExtAcct;
                    exist.AccountRemark = acctRemark;
                    _FundCollection.Add(exist);
                    // A GGT account's fund is filed under currency "2" whatever its own currency.
                    // Filing happens only when the row is created; a later refresh that changes
                    // values does not move it between lists.
                    GetFundCollectionByMoney(WHelper.IsGGTAcct(acctType) ? "2" : exist.Currency).Add(exist);
                    // A5 stock and A5 option accounts are also listed under "2" in addition to
                    // their own currency. Example: an A5 stock fund with money type "0" appears in
                    // the "0" and "2" lists as one shared instance.
                    if (WHelper.IsA5StockAcct(acctType) || WHelper.IsA5OPRAcct(acctType))
                    {
                        GetFundCollectionByMoney("2").Add(exist);
                    }
                }
            }

        }

        /// <summary>
        /// Credit funds use the same key as stock funds, including ExtAcct. A match is cast to
        /// AccountCreditFundViewModel, so a row of another fund type with that key makes the cast
        /// throw.
        /// </summary>
        private void UpdateCreditAcctFunds(string acctType, string acct, IList<CATSBizTradeAcctFund> funds, string acctRemark)
        {
            foreach (CATSBizTradeAcctFund fund in funds)
            {
                var exist = _FundCollection.FirstOrDefault(exist1 => exist1.Account == acct && exist1.AccountType == acctType
                                                                                       && exist1.Currency == fund.m_strMoneyType
                                                                                       && exist1.ExtAcct == fund.m_strExtAcct);
                AccountCreditFundViewModel result = exist == null ? new AccountCreditFundViewModel() : (AccountCreditFundViewModel)exist;

                AssetUtils.AdjustInvalideValue(fund);
                AssetUtils.CopyCreditFund(result, fund);

                // When ExtAcct is non-blank, Fetchable is overwritten with the fund's fetch
                // balance after the copy, so it wins over whatever the copy set. With a blank
                // ExtAcct the copied value stays.
                if (!string.IsNullOrWhiteSpace(fund.m_strExtAcct))
                {
                    result.Fetchable = fund.m_dblFetchBalance;
                }

                // New credit fund rows are filed only under their own currency, with no GGT or A5
                // special cases.
                if (exist == null)
                {
                    exist = result;
                    exist.Account = acct;
                    exist.AccountType = acctType;
                    exist.Currency = fund.m_strMoneyType;
                    exist.ExtAcct = fund.m_strExtAcct;
                    exist.AccountRemark = acctRemark;
                    _FundCollection.Add(exist);
                    GetFundCollectionByMoney(exist.Currency).Add(exist);
                }
            }

        }

        /// <summary>
        /// Futures funds match on account, account type and currency only. ExtAcct is neither
        /// compared nor set, so there is one row per account and currency.
        /// </summary>
        private void UpdateFutureAcctFunds(string acctType, string acct, IList<CATSBizTradeAcctFund> funds, string acctRemark)
        {
            foreach (CATSBizTradeAcctFund fund in funds)
            {
                var exist = _FundCollection.FirstOrDefault(exist1 => exist1.Account == acct && exist1.AccountType == acctType
                                                                                       && exist1.Currency == fund.m_strMoneyType);
                AccountFutureFundViewModel result = exist == null ? new AccountFutureFundViewModel() : (AccountFutureFundViewModel)exist;

                AssetUtils.AdjustInvalideValue(fund);
                // Adjusting comes before copying here as in the other fund methods, so the copy
                // always sees the adjusted fund.
                AssetUtils.CopyFutureFund(result, fund);

                if (exist == null)
                {
                    exist = result;
                    exist.Account = acct;
                    exist.AccountType = acctType;
                    exist.Currency = fund.m_strMoneyType;
                    exist.AccountRemark = acctRemark;
                    _FundCollection.Add(exist);
                    GetFundCollectionByMoney(exist.Currency).Add(exist);
                }
            }

        }

        /// <summary>
        /// Overseas futures funds use the same three-part key as domestic futures funds and differ
        /// only in view-model type and copy helper; a matched row of another fund type makes the
        /// cast throw.
        /// </summary>
        private void UpdateESFutureAcctFunds(string acctType, string acct, IList<CATSBizTradeAcctFund> funds, string acctRemark)
        {
            foreach (CATSBizTradeAcctFund fund in funds)
            {
                var exist = _FundCollection.FirstOrDefault(exist1 => exist1.Account == acct && exist1.AccountType == acctType
                                                                                       && exist1.Currency == fund.m_strMoneyType);
                AccountOverseaFutureFundViewModel result = exist == null ? new AccountOverseaFutureFundViewModel() : (AccountOverseaFutureFundViewModel)exist;

                AssetUtils.AdjustInvalideValue(fund);
                AssetUtils.CopyOverseaFutureFund(result, fund);

                if (exist == null)
                {
                    exist = result;
                    exist.Account = acct;
                    exist.AccountType = acctType;
                    exist.Currency = fund.m_strMoneyType;
                    exist.AccountRemark = acctRemark;
                    _FundCollection.Add(exist);
                    GetFundCollectionByMoney(exist.Currency).Add(exist);
                }
            }

        }

        /// <summary>
        /// Option funds use the three-part key without ExtAcct, and the account type is passed to
        /// CopyOptionFund so the copy can depend on it.
        /// </summary>
        private void UpdateOptionAcctFunds(string acctType, string acct, IList<CATSBizTradeAcctFund> funds, string acctRemark)
        {
            foreach (CATSBizTradeAcctFund fund in funds)
            {
                var exist = _FundCollection.FirstOrDefault(exist1 => exist1.Account == acct && exist1.AccountType == acctType
                                                                                       && exist1.Currency == fund.m_strMoneyType);
                AccountOptionFundViewModel result = exist == null ? new AccountOptionFundViewModel() : (AccountOptionFundViewModel)exist;

                AssetUtils.AdjustInvalideValue(fund);
                AssetUtils.CopyOptionFund(result, fund, acctType);

                if (exist == null)
                {
                    exist = result;
                    exist.Account = acct;
                    exist.AccountType = acctType;
                    exist.Currency = fund.m_strMoneyType;
                    exist.AccountRemark = acctRemark;
                    _FundCollection.Add(exist);
                    // The new row is filed only under its own fund currency.
                    GetFundCollectionByMoney(exist.Currency).Add(exist);
                }
            }

        }

        /// <summary>
        /// EQD funds follow the option fund pattern: three-part key, account type passed to the
        /// copy helper, and filing under the fund's own currency on creation only.
        /// </summary>
        private void UpdateEQDAcctFunds(string acctType, string acct, IList<CATSBizTradeAcctFund> funds, string acctRemark)
        {
            foreach (CATSBizTradeAcctFund fund in funds)
            {
                var exist = _FundCollection.FirstOrDefault(exist1 => exist1.Account == acct && exist1.AccountType == acctType
                                                                                       && exist1.Currency == fund.m_strMoneyType);
                AccountEQDFundViewModel result = exist == null ? new AccountEQDFundViewModel() : (AccountEQDFundViewModel)exist;

                AssetUtils.AdjustInvalideValue(fund);
                AssetUtils.CopyEQDFund(result, fund, acctType);

                if (exist == null)
                {
                    exist = result;
                    exist.Account = acct;
                    exist.AccountType = acctType;
                    exist.Currency = fund.m_strMoneyType;
                    exist.AccountRemark = acctRemark;
                    _FundCollection.Add(exist);
                    // As in every fund method, the per-currency list gets the row only when it is
                    // created, so a refresh never adds a duplicate.
                    GetFundCollectionByMoney(exist.Currency).Add(exist);
                }
            }
        }//UpdateEQDAcctFunds()

        #endregion Fund

    }//class 


}
