/*
 * Keeps the asset adapter's position and fund view-model collections in step with the account
 * manager, and keeps market-data subscriptions matched to the symbols held. Each pass walks a copy
 * of the valid accounts. It fetches each account's positions or funds outside any lock, then takes
 * the collection lock and sends the data to an updater chosen by account type. On a refresh pass
 * it also builds keys and symbol sets for everything still held, removes view models whose key is
 * gone, and unsubscribes symbols no longer held. On every pass, symbols reported as new are
 * subscribed: futures one by one through the common feed, all others in one batch through the
 * snapshot feed.
 */
using CATSBizManager_CSharp;
using CATSUpdateDll;
using LiveCharts;
using Microsoft.Win32;
using Newtonsoft.Json;
using PaaSLib;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Reactive.Subjects;
using System.Runtime;
using System.Threading.Channels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Mine;
using static WCATSWPF.Helper.WHelper;

namespace WCATSWPF.CATSAdapter;

public partial class CATSAssetAdapter
{
    #region Positions
    private void UpdatePositionCollection(bool bRefresh)
    {
        // These three collections exist only on a refresh pass and are null otherwise, so every
        // use of them below sits inside a bRefresh check.
        var existPosKeys = bRefresh ? new List<string>() : null;
        var futureSymbols = bRefresh ? new HashSet<string>() : null;
        var nonFutureSymbols = bRefresh ? new HashSet<string>() : null;
        // New symbols are gathered on every pass, because positions can be added by an incremental
        // update as well as by a refresh.
        var newFutureSymbols = new HashSet<string>();
        var newNonFutureSymbols = new HashSet<string>();

        // The account list is a copy, so accounts added or removed elsewhere during the pass do
        // not change this iteration.
        CATSAccountInfoAdapter.GetAccountListCopy()
            .Where(x => x.IsAccountValide)
            .ToList()
            .ForEach(acct =>
            {
                // A refresh reads the account's full position copy so that missing keys can be
                // detected. Otherwise only the updated positions are read, and nothing is removed
                // on this pass.
                var acctPosList = bRefresh ?
                    CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(acct.AcctType, acct.Account) :
                    CATSBizManager.GetInstance().GetCatsAcctManager().GetUpdatedAcctPosition(acct.AcctType, acct.Account, true);

                // Each account is applied under the position lock. The per-type updaters read and
                // add to _PositionCollection and the per-currency collections, and expect the
                // caller to hold this lock.
                lock (_PositionCollectionSynchronizationLock)
                {
                    if (CATSBizBase.IsStockAcct(acct.AcctType))
                    {
                        // The updaters return null when no position was new, which is why every
                        // result is null-checked before it is merged.
                        var symbols = UpdateStockAcctPositions(acct.AcctType, acct.Account, acctPosList, acct.Remark);
                        if (symbols != null)
                        {
                            foreach (var s in symbols) newNonFutureSymbols.Add(s);
                        }

                        if (bRefresh)
                        {
                            foreach (var pos in acctPosList)
                            {
                                // The key format must match the one rebuilt in the removal
                                // predicate below. CRB0 stock accounts add the direction, giving
                                // for example "1001_T_S_D"; other stock accounts give "1001_T_S".
                                if (CATSBizBase.IsCRB0Acct(acct.AcctType))
                                    existPosKeys.Add(acct.Account + "_" + acct.AcctType + "_" + pos.m_strSymbol + "_" + pos.m_strDirection);
                                else
                                    existPosKeys.Add(acct.Account + "_" + acct.AcctType + "_" + pos.m_strSymbol);

                                nonFutureSymbols.Add(pos.m_strSymbol);
                            }
                        }
                    }
                    else if (CATSBizBase.IsCreditAcct(acct.AcctType))
                    {
                        var symbols = UpdateCreditAcctPositions(acct.AcctType, acct.Account, acctPosList, acct.Remark);
                        if (symbols != null)
                        {
                            foreach (var s in symbols) newNonFutureSymbols.Add(s);
                        }

                        if (bRefresh)
                        {
                            foreach (var pos in acctPosList)
                            {
                                // Credit keys carry no direction. Their view models fall through
                                // to the last branch of the removal predicate, which rebuilds the
                                // same three-part key, provided they are not one of the types
                                // tested before it.
                                existPosKeys.Add(acct.Account + "_" + acct.AcctType + "_" + pos.m_strSymbol);

                                nonFutureSymbols.Add(pos.m_strSymbol);
                            }
                        }
                    }
                    else if (CATSBizBase.IsFutureAcct(acct.AcctType))
                    {
                        // Oversea and domestic futures use different updaters but build the same
                        // five-part key. For example, account "1001", type "T", symbol "S",
                        // direction "D" and hedge flag "H" give "1001_T_S_D_H". This matches the
                        // AccountFuturePositionViewModel branch of the removal predicate.
                        if (WHelper.IsOverseaFutureAcct(acct.AcctType))
                        {
                            var symbols = UpdateESFutureAcctPositions(acct.AcctType, acct.Account, acctPosList, acct.Remark);
                            if (symbols != null)
                            {
                                foreach (var s in symbols) newFutureSymbols.Add(s);
                            }

                            if (bRefresh)
                            {
                                foreach (var pos in acctPosList)
                                {
                                    existPosKeys.Add(acct.Account + "_" + acct.AcctType + "_" + pos.m_strSymbol + "_" + pos.m_strDirection + "_" + pos.m_strHedgeFlag);
                                    futureSymbols.Add(pos.m_strSymbol);
                                }
                            }
                        }
                        else
                        {
                            var symbols = UpdateFutureAcctPositions(acct.AcctType, acct.Account, acctPosList, acct.Remark);
                            if (symbols != null)
                            {
                                foreach (var s in symbols) newFutureSymbols.Add(s);
                            }

                            if (bRefresh)
                            {
                                foreach (var pos in acctPosList)
                                {
                                    existPosKeys.Add(acct.Account + "_" + acct.AcctType + "_" + pos.m_strSymbol + "_" + pos.m_strDirection + "_" + pos.m_strHedgeFlag);
                                    futureSymbols.Add(pos.m_strSymbol);
                                }
                            }
                        }
                    }
                    else if (CATSBizBase.IsOptionAcct(acct.AcctType))
                    {
                        var symbols = UpdateOptionAcctPositions(acct.AcctType, acct.Account, acctPosList, acct.Remark);
                        if (symbols != null)
                        {
                            foreach (var s in symbols) newNonFutureSymbols.Add(s);
                        }

                        if (bRefresh)
                        {
                            foreach (var pos in acctPosList)
                            {
                                // Option keys add the direction, matching the
                                // AccountOptionPositionViewModel branch of the removal predicate.
                                existPosKeys.Add(acct.Account + "_" + acct.AcctType + "_" + pos.m_strSymbol + "_" + pos.m_strDirection);
                                nonFutureSymbols.Add(pos.m_strSymbol);
                            }
                        }
                    }
                    else if (CATSBizBase.IsEQDAcct(acct.AcctType) || CATSBizBase.IsSWAPAcct(acct.AcctType))
                    {
                        // EQD and SWAP accounts share one position updater and can hold both kinds
                        // of symbol. Each symbol is therefore sorted by IsFutureSymbol, so it
                        // reaches the common-feed set or the snapshot set.
                        var symbols = UpdateEQDAcctPositions(acct.AcctType, acct.Account, acctPosList, acct.Remark);
                        if (symbols != null)
                        {
                            foreach (var s in symbols)
                            {
                                if (WHelper.IsFutureSymbol(s))
                                    newFutureSymbols.Add(s);
                                else
                                    newNonFutureSymbols.Add(s);
                            }

                        }

                        if (bRefresh)
                        {
                            foreach (var pos in acctPosList)
                            {
                                existPosKeys.Add(acct.Account + "_" + acct.AcctType + "_" + pos.m_strSymbol + "_" + pos.m_strDirection);
                                if (WHelper.IsFutureSymbol(pos.m_strSymbol))
                                    futureSymbols.Add(pos.m_strSymbol);
                                else
                                    nonFutureSymbols.Add(pos.m_strSymbol);
                            }
                        }

                        // Only symbols new to this pass are passed on for ALTALIA accounts.
                        if (symbols != null && CATSBizBase.IsALTALIAAcct(acct.AcctType))
                            ALTALIAHelper.GetInstance().AppendPositionSymbols(symbols);
                    }
                    else if (CATSBizBase.IsYLGESSAcct(acct.AcctType))
                    {
                        // YLGESS accounts follow the same pattern as EQD: a key with direction,
                        // and symbols split into future and non-future by IsFutureSymbol.
                        var symbols = UpdateYLGESSAcctPositions(acct.AcctType, acct.Account, acctPosList, acct.Remark);
                        if (symbols != null)
                        {
                            foreach (var s in symbols)
                            {
                                if (WHelper.IsFutureSymbol(s))
                                    newFutureSymbols.Add(s);
                                else
                                    newNonFutureSymbols.Add(s);
                            }

                        }

                        if (bRefresh)
                        {
                            foreach (var pos in acctPosList)
                            {
                                existPosKeys.Add(acct.Account + "_" + acct.AcctType + "_" + pos.m_strSymbol + "_" + pos.m_strDirection);
                                if (WHelper.IsFutureSymbol(pos.m_strSymbol))
                                    futureSymbols.Add(pos.m_strSymbol);
                                else
                                    nonFutureSymbols.Add(pos.m_strSymbol);
                            }
                        }
                    }
                }
            });

        if (bRefresh)
        {
            lock (_PositionCollectionSynchronizationLock)
            {
                // RemoveAll drops every view model whose rebuilt key was not seen in this refresh.
                // The key is rebuilt per concrete type, so the type tests must stay aligned with
                // the formats used when the keys were collected above.
                var oldRemovedPos = _PositionCollection.RemoveAll(x =>
                {
                    // Every element is cast to BasePositionViewModel, so the collection must hold
                    // only that type or its subclasses.
                    var xx = (BasePositionViewModel)x;
                    if (x is AccountFuturePositionViewModel)
                    {
                        return !existPosKeys.Contains(xx.Account + "_" + xx.AccountType + "_" + xx.SymbolFull + "_" + ((AccountFuturePositionViewModel)x).Direction + "_" + ((AccountFuturePositionViewModel)x).HedgeFlag);
                    }
                    else if (x is AccountOptionPositionViewModel)
                    {
                        return !existPosKeys.Contains(xx.Account + "_" + xx.AccountType + "_" + xx.SymbolFull + "_" + ((AccountOptionPositionViewModel)x).Direction);
                    }
                    else if (x is AccountEQDPositionViewModel)
                    {
                        return !existPosKeys.Contains(xx.Account + "_" + xx.AccountType + "_" + xx.SymbolFull + "_" + ((AccountEQDPositionViewModel)x).Direction);
                    }
                    else if (x is AccountYLGESSPositionViewModel)
                    {
                        return !existPosKeys.Contains(xx.Account + "_" + xx.AccountType + "_" + xx.SymbolFull + "_" + ((AccountYLGESSPositionViewModel)x).Direction);
                    }
                    else if (x is AccountStockPositionViewModel)
                    {
                        var stockPosition = (AccountStockPositionViewModel)x;
                        // In UpdateStockAcctPositions a direction is assigned only for CRB0
                        // accounts. A non-empty Direction therefore selects the four-part CRB0
                        // key, and an empty one selects the three-part stock key.
                        if (!String.IsNullOrEmpty(stockPosition.Direction))
                        {
                            return !existPosKeys.Contains(xx.Account + "_" + xx.AccountType + "_" + xx.SymbolFull + "_" + stockPosition.Direction);
                        }
                        else
                        {
                            return !existPosKeys.Contains(xx.Account + "_" + xx.AccountType + "_" + xx.SymbolFull);
                        }
                    }
                    else
                    {
                        return !existPosKeys.Contains(xx.Account + "_" + xx.AccountType + "_" + xx.SymbolFull);
                    }
                });

                if (oldRemovedPos != null && oldRemovedPos.Count > 0)
                {
                    // Removed positions are also taken out of the collection for their currency,
                    // because UpdateStockAcctPositions adds each new position to both lists.
                    foreach (BasePositionViewModel p in oldRemovedPos)
                    {
                        var pc = GetPositionCollectionByMoney(p.Currency);
                        pc.Remove(p);
                    }
                }
            }
        }

        // Subscriptions are changed under a separate market-data lock. This work runs after the
        // position lock is released.
        lock (_MDListSynchronizationLock)
        {
            if (bRefresh)
            {
                // The keys are copied to an array first, because entries are removed from
                // _SubMDList inside the loop. A refresh unsubscribes every common-feed symbol that
                // no account still holds as a future.
                var oldFutureSymbolsRemoved = _SubMDList.Keys.Where(key => !futureSymbols.Contains(key)).ToArray();
                foreach (var k in oldFutureSymbolsRemoved)
                {
                    CATSCommonMDAdapter.UnSubCommonMD(_SubMDList[k]);
                    _SubMDList.Remove(k);
                }
            }

            // Only symbols not already subscribed are collected, so a symbol held in several
            // accounts is subscribed once.
            var futureSymbolsToAdd = new HashSet<string>();
            foreach (var s in newFutureSymbols)
            {
                if (!_SubMDList.ContainsKey(s)) futureSymbolsToAdd.Add(s);
            }

            foreach (var s in futureSymbolsToAdd)
            {
                _SubMDList[s] = CATSCommonMDAdapter.SubCommonMD(s);
            }

            if (bRefresh)
            {
                // The loop runs over a copy because it adds to nonFutureSymbols. For each held
                // commodity of type COM_TYPE_SO with an underlying set, the underlying is kept in
                // the set so that its snapshot subscription survives the cleanup below.
                foreach (var s in nonFutureSymbols.ToList())
                {
                    var c = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(s);
                    if (c != null && c.m_strCommodityType == CATSBizBase.COM_TYPE_SO && !string.IsNullOrEmpty(c.m_sUnderlying))
                        nonFutureSymbols.Add(c.m_sUnderlying);
                }

                // Stale snapshot entries are gathered into a list first, unsubscribed in one batch
                // call, and only then removed from the dictionary.
                var oldVMRemovedPair = _SubMDSnapshotList.Where(pair => !nonFutureSymbols.Contains(pair.Key)).ToList();
                CATSMDSnapshotAdapter.BatchUnSubCommonMD(oldVMRemovedPair.Select(x => x.Value).ToList());
                foreach (var pair in oldVMRemovedPair)
                {
                    _SubMDSnapshotList.Remove(pair.Key);
                }
            }

            // New non-future symbols are sent for snapshot subscription unless already subscribed.
            // A commodity whose type is COM_TYPE_BONDS and whose subtype is COM_SUBTYPE_BZQ is
            // left out; a symbol with no commodity record is still included.
            var nonFutureSymbolsMap = new HashSet<string>();
            foreach (var s in newNonFutureSymbols)
            {
                var comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(s);
                if (!_SubMDSnapshotList.ContainsKey(s) && (comm == null || comm.m_strCommodityType != CATSBizBase.COM_TYPE_BONDS || comm.m_strCommoditySubType != CATSBizBase.COM_SUBTYPE_BZQ))
                {
                    nonFutureSymbolsMap.Add(s);
                }

                // The underlying of a COM_TYPE_SO commodity is subscribed as well, unless it is
                // already in the snapshot list.
                if (comm != null && comm.m_strCommodityType == CATSBizBase.COM_TYPE_SO && !string.IsNullOrEmpty(comm.m_sUnderlying) && !_SubMDSnapshotList.ContainsKey(comm.m_sUnderlying))
                {
                    nonFutureSymbolsMap.Add(comm.m_sUnderlying);
                }
            }

            // The batch result is stored by each view model's SymbolFull. The stored keys
            // therefore come from the returned view models, not from the requested strings.
            var basicVMList = CATSMDSnapshotAdapter.BatchSubCommonMD(nonFutureSymbolsMap.ToList());

            foreach (var vm in basicVMList)
            {
                _SubMDSnapshotList[vm.SymbolFull] = vm;
            }
        }
    }
    #endregion

    #region Funds
    /// <summary>
    /// Refreshes the fund view models for every valid account, then recomputes the fund figures
    /// that depend on positions. On a refresh pass it also removes funds whose account and currency
    /// were not reported.
    /// </summary>
    private void UpdateFundCollection(bool bRefresh)
    {
        // Unlike the position keys, this list is always allocated, although it is filled and read
        // only when bRefresh is set.
        var existFundKeys = new List<string>();

        CATSAccountInfoAdapter.GetAccountListCopy()
          .Where(x => x.IsAccountValide)
          .ToList()
          .ForEach(acct =>
          {
              // A refresh reads each account's full fund copy; otherwise only the updated funds
              // are read.
              IList<CATSBizTradeAcctFund> acctFundList = bRefresh ?
                  CATSBizManager.GetInstance().GetCatsAcctManager().GetTrdAcctFundCopy(acct.AcctType, acct.Account) :
                  CATSBizManager.GetInstance().GetCatsAcctManager().GetUpdatedTrdAcctFund(acct.AcctType, acct.Account, true);

              lock (_FundCollectionSynchronizationLock)
              {
                  if (bRefresh)
                  {
                      foreach (var fundAcct in acctFundList)
                      {
                          // A fund key is account, account type and money type, for example
                          // "1001_T_0". It must equal the Account, AccountType and Currency of the
                          // view model, or the fund is removed below.
                          existFundKeys.Add(acct.Account + "_" + acct.AcctType + "_" + fundAcct.m_strMoneyType);
                      }
                  }

                  if (CATSBizBase.IsStockAcct(acct.AcctType))
                  {
                      UpdateStockAcctFunds(acct.AcctType, acct.Account, acctFundList, acct.Remark);
                  }
                  else if (CATSBizBase.IsCreditAcct(acct.AcctType))
                  {
                      UpdateCreditAcctFunds(acct.AcctType, acct.Account, acctFundList, acct.Remark);
                  }
                  else if (CATSBizBase.IsFutureAcct(acct.AcctType))
                  {
                      if (WHelper.IsOverseaFutureAcct(acct.AcctType))
                          UpdateESFutureAcctFunds(acct.AcctType, acct.Account, acctFundList, acct.Remark);
                      else
                          UpdateFutureAcctFunds(acct.AcctType, acct.Account, acctFundList, acct.Remark);
                  }
                  else if (CATSBizBase.IsOptionAcct(acct.AcctType))
                  {
                      UpdateOptionAcctFunds(acct.AcctType, acct.Account, acctFundList, acct.Remark);
                  }
                  else if (CATSBizBase.IsEQDAcct(acct.AcctType))
                  {
                      UpdateEQDAcctFunds(acct.AcctType, acct.Account, acctFundList, acct.Remark);
                  }
                  else if (CATSBizBase.IsSWAPAcct(acct.AcctType))
                  {
                      // SWAP accounts share the EQD position updater but have their own fund
                      // updater.
                      UpdateSwapAcctFunds(acct.AcctType, acct.Account, acctFundList, acct.Remark);
                  }
                  else if (CATSBizBase.IsYLGESSAcct(acct.AcctType))
                  {
                      UpdateYLGESSAcctFunds(acct.AcctType, acct.Account, acctFundList, acct.Remark);
                  }
              }

              // The derived figures are computed after the fund lock is released. They are based
              // on position copies, so the newest positions and funds must already be applied for
              // the results to be current.
              if (CATSBizBase.IsStockAcct(acct.AcctType))
              {
                  var acctF = GetFundList(acct.Account, acct.AcctType);
                  // The foreach casts each element, so GetFundList must return only
                  // AccountStockFundViewModel items for stock accounts, or an InvalidCastException
                  // is thrown.
                  foreach (AccountStockFundViewModel f in acctF)
                  {
                      // A5 and A5 OPR funds are valued from two position lists, the one fetched
                      // with "0" and the one fetched with "2". The second list feeds the separate
                      // A5 GGT calculation.
                      if (WHelper.IsA5StockAcct(acct.AcctType) || IsA5StockOPRAcct(acct.AcctType))
                      {
                          var posList = GetFundPositionListCopy(acct.AcctType, acct.Account, "0");
                          var gPosList = GetFundPositionListCopy(acct.AcctType, acct.Account, "2");
                          CalculateStockPositionValues(f, posList.Cast<AccountStockPositionViewModel>());
                          CalculateA5GGTStockPositionValues(f, gPosList.Cast<AccountStockPositionViewModel>());
                      }
                      else if (WHelper.IsGGTAcct(acct.AcctType))
                      {
                          // GGT funds always take the position list fetched with "2", whatever the
                          // fund's own currency.
                          var posList = GetFundPositionListCopy(acct.AcctType, acct.Account, "2");
                          CalculateStockPositionValues(f, posList.Cast<AccountStockPositionViewModel>());
                      }
                      else
                      {
                          var posList = GetFundPositionListCopy(acct.AcctType, acct.Account, f.Currency);
                          CalculateStockPositionValues(f, posList.Cast<AccountStockPositionViewModel>());
                      }

                      // For GGT funds the account asset and ratio are set to NaN rather than
                      // computed.
                      if (WHelper.IsGGTAcct(f.AccountType))
                      {
                          f.AccountAsset = double.NaN;
                          f.MarketValueToFundAccountAssetRatio = double.NaN;
                      }
                      else
                      {
                          if (CATSBizBase.IsGWStockAcct(acct.AcctType))
                          {
                              // For GW stock accounts the asset is enabled plus frozen balance
                              // plus market value. For example, 700 + 100 + 200 = 1000.
                              f.AccountAsset = f.EnabledBalance + f.FrozenBalance + f.MarketValue;
                          }
                          else if (WHelper.IsA5StockAcct(acct.AcctType) || IsA5StockOPRAcct(acct.AcctType))
                          {
                              // For A5 accounts the asset also adds the clear and adjust amounts,
                              // and the A5 GGT ratio is set to NaN.
                              f.AccountAsset = f.CurrentBalance + f.MarketValue + f.ClearAmt + f.AdjustAmt;
                              f.A5GGTMarketValueToFundAccountAssetRatio = double.NaN;
                          }
                          else
                          {
                              f.AccountAsset = f.CurrentBalance + f.MarketValue;
                          }
                          // A zero asset gives a ratio of 0 instead of dividing by zero. For
                          // example, a balance of 800 with a market value of 200 gives an asset of
                          // 1000 and a ratio of 0.2.
                          f.MarketValueToFundAccountAssetRatio = f.AccountAsset != 0d ? f.MarketValue / f.AccountAsset : 0d;
                      }
                  }
              }
              else if (CATSBizBase.IsCreditAcct(acct.AcctType))
              {
                  var acctF = GetFundList(acct.Account, acct.AcctType);
                  foreach (AccountCreditFundViewModel f in acctF)
                  {
                      var posList = GetFundPositionListCopy(acct.AcctType, acct.Account, f.Currency);
                      CalculateCreditPositionValues(f, posList.Cast<AccountCreditPositionViewModel>());
                  }
                  // RefreshCreditFund runs once per credit account, after every currency's fund
                  // has been given its position values.
                  RefreshCreditFund(acct);
              }
              else if (CATSBizBase.IsFutureAcct(acct.AcctType))
              {
                  // Only domestic futures funds get position values here; oversea futures funds
                  // are left as their updater set them.
                  if (!WHelper.IsOverseaFutureAcct(acct.AcctType))
                  {
                      var acctF = GetFundList(acct.Account, acct.AcctType);
                      foreach (AccountFutureFundViewModel f in acctF)
                      {
                          var posList = GetFundPositionListCopy(acct.AcctType, acct.Account, f.Currency);
                          CalculateFuturePositionValues(f, posList.Cast<AccountFuturePositionViewModel>());
                      }
                  }
              }
              else if (CATSBizBase.IsOptionAcct(acct.AcctType))
              {
                  var acctF = GetFundList(acct.Account, acct.AcctType);
                  foreach (AccountOptionFundViewModel f in acctF)
                  {
                      var posList = GetFundPositionListCopy(acct.AcctType, acct.Account, f.Currency);
                      CalculateOptionPositionValuesToFund(f, posList.Cast<AccountOptionPositionViewModel>());
                      // For SELREVEX option accounts, TotalEquity is not recomputed here.
                      if (!WHelper.IsSELREVEXOptionAcct(acct.AcctType))
                      {
                          // For example, a current balance of 500 with a position market value of
                          // 300 gives a TotalEquity of 800.
                          f.TotalEquity = f.CurrentBalance + f.PositionMarketValue;
                      }
                  }
              }
          });

        if (bRefresh)
        {
            lock (_FundCollectionSynchronizationLock)
            {
                // Stale funds are removed with a key rebuilt from Account, AccountType and
                // Currency, the same format as the keys collected above.
                var oldRemovedFunds = _FundCollection.RemoveAll(x => !existFundKeys.Contains(x.Account + "_" + x.AccountType + "_" + x.Currency));

                if (oldRemovedFunds != null && oldRemovedFunds.Count > 0)
                {
                    foreach (FundBaseViewModel f in oldRemovedFunds)
                    {
                        // A removed GGT fund is taken out of collection "2" instead of its own
                        // currency's collection, so it must have been filed there when it was
                        // added.
                        var fc = GetFundCollectionByMoney(WHelper.IsGGTAcct(f.AccountType) ? "2" : f.Currency);
                        fc.Remove(f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies one stock or CRB0 account's positions to the shared collections and returns the
    /// symbols of positions created on this call. The caller must hold the position lock.
    /// </summary>
    private ISet<string> UpdateStockAcctPositions(string acctType, string acct, IList<CATSBizTradeAcctPosition> poss, string acctRemark)
    {
        // The set stays null until a first new position is found, so a call that only updates
        // existing positions returns null.
        HashSet<string> newSymbols = null;
        var isCRB0 = CATSBizBase.IsCRB0Acct(acctType);

        foreach (var pos in poss)
        {
            // CRB0 positions are matched by account, type, symbol and direction, among
            // AccountStockPositionViewModel items only. Other stock positions are matched by
            // account, type, symbol, ExtAcct and StockAcct on any BasePositionViewModel.
            var p = isCRB0 ? _PositionCollection.FirstOrDefault(x => x is AccountStockPositionViewModel && acct == ((AccountStockPositionViewModel)x).Account 
                                                                        && acctType == ((AccountStockPositionViewModel)x).AccountType 
                                                                        && ((AccountStockPositionViewModel)x).SymbolFull == pos.m_strSymbol 
                                                                        && ((AccountStockPositionViewModel)x).Direction == pos.m_strDirection) :
                                                            _PositionCollection.FirstOrDefault(x => acct == ((BasePositionViewModel)x).Account 
                                                                        && acctType == ((BasePositionViewModel)x).AccountType 
                                                                        && ((BasePositionViewModel)x).SymbolFull == pos.m_strSymbol 
                                                                        && ((BasePositionViewModel)x).ExtAcct == pos.m_strExtAcct 
                                                                        && ((BasePositionViewModel)x).StockAcct == pos.m_strStockAcct);
            if (p != null)
            {
                var positionStock = (AccountStockPositionViewModel)p;
                if (isCRB0)
                {
                    // The match already required an equal direction, so this assignment leaves the
                    // value as it was before CopyStockPosition copies the remaining fields.
                    positionStock.Direction = pos.m_strDirection;
                }
                AssetUtils.CopyStockPosition(positionStock, pos);
            }
            else
            {
                // The symbol is recorded even if it is already held in another account; the caller
                // removes duplicates against existing subscriptions.
                if (newSymbols == null) newSymbols = [];
                newSymbols.Add(pos.m_strSymbol);

                var comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(pos.m_strSymbol);

                var positionStock = new AccountStockPositionViewModel();
                positionStock.Account = acct;
                positionStock.AccountType = acctType;
                positionStock.AccountRemark = acctRemark;
                if (isCRB0)
                {
                    positionStock.Direction = pos.m_strDirection;
                }
                if (comm != null)
                {
                    positionStock.CommodityType = comm.m_strCommodityType;
                    positionStock.CommditySubType = comm.m_strCommoditySubType;
                    positionStock.Exchange = comm.m_strExchange;
                    positionStock.SymbolName = comm.m_strCommodityName;
                }
                else
                {
                    // With no commodity record, fixed defaults are used: type "01", an empty
                    // subtype, the exchange taken from the symbol (or empty when none is found),
                    // and the position's own stock name.
                    positionStock.CommodityType = "01";
                    positionStock.CommditySubType = "";
                    positionStock.Exchange = WHelper.ExtractExchange(pos.m_strSymbol) ?? string.Empty;
                    positionStock.SymbolName = pos.m_strStockName;
                }
                // A commodity currency is used only when it is non-empty. An empty one falls
                // through to the account-based rule below.
                if (comm != null && comm.m_sCurrency.Length > 0)
                {
                    positionStock.Currency = comm.m_sCurrency;
                }
                else
                {
                    if (WHelper.IsCYMERELAcct(acctType))
                    {
                        // For CYMEREL accounts without a commodity currency, the currency is taken
                        // from m_strPositionDate when it is set, otherwise "0".
                        positionStock.Currency = !string.IsNullOrEmpty(pos.m_strPositionDate) ? pos.m_strPositionDate : "0";
                    }
                    else
                    {
                        positionStock.Currency = "0";
                    }
                }
                AssetUtils.CopyStockPosition(positionStock, pos);
                // A new position goes into both the full collection and the collection for its
                // currency. The removal code in UpdatePositionCollection undoes both.
                _PositionCollection.Add(positionStock);
                var pc = GetPositionCollectionByMoney(positionStock.Currency);
                pc.Add(positionStock);
            }
        }

        // A non-null result lets the caller subscribe market data for these symbols.
        return newSymbols;

    }
    #endregion
}
