/*
 * Copies the fund and position snapshots of every valid sub-account into a record file through
 * AssetRW, on a non-reentrant timer. StartTimeWrite opens the file and starts the timer, and each
 * tick runs WriteAsset. WriteAsset builds a string key for each fund or position row, finds or
 * reserves that key's record number in assetKeyToIndex, then writes the row. Stop halts the timer,
 * then closes the file and clears the key map under the same lock the writes use.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.ScanOrder;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public class AssetTimeDBFWriter
    {
        /// <summary>
        /// Guards assetRW and every write to it, so Stop cannot close the writer in the middle of a
        /// record write.
        /// </summary>
        private readonly object _lock = new();

        private NonReentrantTimer timerAsset;

        /// <summary>
        /// Maps each fund or position key to its record number. It lives across ticks so a row
        /// keeps its record number from pass to pass, and only Stop clears it.
        /// </summary>
        private Dictionary<string, int> assetKeyToIndex = new Dictionary<string, int>();

        private AssetRW assetRW;

        public AssetTimeDBFWriter()
        {
        }

        /// <summary>
        /// Runs on each timer tick. Any exception ends the current pass and is logged, and the next
        /// tick starts again from the first account.
        /// </summary>
        private void WriteAsset()
        {
            try
            {
                lock (_lock)
                {
                    if (assetRW == null)
                        return;
                }
                foreach (var info in CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList())
                {
                    var acctType = info.acctType;
                    var acct = info.acct;
                    if (!CATSAccountInfoAdapter.IsAccountValide(acct, acctType))
                        continue;
                    bool isOptionAcct = CATSBizBase.IsOptionAcct(acctType);
                    var fundList = CATSBizManager.GetInstance().GetCatsAcctManager().GetTrdAcctFundCopy(acctType, acct);
                    foreach (var fund in fundList)
                    {
                        // The "F" prefix keeps fund keys apart from the "P" position keys, so one
                        // map can hold both kinds.
                        string key = $"{"F"}_{acctType}_{acct}_{fund.m_strFundAcct}_{fund.m_strMoneyType}";//Type, Acct, FundAcct, Currency
                        int recordNo = assetKeyToIndex.SafeGet(key, -1);
                        // A key seen for the first time is stored with the number from
                        // GetRecordNumber for later passes. The null check returns because Stop
                        // may have closed the writer since the pass began.
                        if (recordNo == -1)
                        {
                            lock (_lock)
                            {
                                if (assetRW == null)
                                    return;

                                assetKeyToIndex[key] = assetRW.GetRecordNumber();
                            }
                        }
                        lock (_lock)
                        {
                            // Rechecked under the lock on every write because Stop can run between
                            // two records; once the writer is gone the whole pass ends.
                            if (assetRW != null)
                            {
                                // Option accounts report margin as used and enabled bail balance,
                                // so those values fill CurrMargin and FrozenMargin instead.
                                assetRW.WriteRecord(recordNo, new FundInfo
                                {
                                    AcctType = acctType,
                                    Acct = acct,
                                    FundAcct = fund.m_strFundAcct,
                                    Currency = fund.m_strMoneyType,
                                    CurrentBalance = fund.m_dblCurrentBalance,
                                    EnabledBalance = fund.m_dblEnabledBalance,
                                    CurrMargin = isOptionAcct ? fund.m_dblUsedBailBalance : fund.m_dblCurrMargin,
                                    FrozenMargin = isOptionAcct ? fund.m_dblEnableBailBalance : fund.m_dblFrozenMargin,
                                    FundLastTime = fund.m_strFundLastTime,
                                    PositionLastTime = fund.m_strPositionLastTime,
                                    ClearAmt = fund.m_dblClearAmt,
                                    AdjustAmt = fund.m_dblAdjustAmt
                                });
                            }
                            else
                                return;
                        }
                    }

                    var positionList = CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(acctType, acct);
                    foreach (var position in positionList)
                    {

                        // For these account types the stock account is part of the key, so the
                        // same symbol and direction under two stock accounts get separate records.
                        var key = string.Empty;
                        //有正股资金可能有相同的合约信息不用股东账号不行，
                        if (CATSBizBase.IsFixEQDAcct(acctType) || CATSBizBase.IsGFixEQDAcct(acctType) || CATSBizBase.IsStockAcct(acctType) || CATSBizBase.IsCreditAcct(acctType)) // 港股套利有股东账号,A股由于有ETF申赎功能,持仓没有股东账号
                            key = $"{"P"}_{acctType}_{acct}_{position.m_strSymbol}_{position.m_strDirection}_{position.m_strStockAcct}"; //有正股资金可能有相同的合约信息不用股东账号不行，
                        else
                            key = $"{"P"}_{acctType}_{acct}_{position.m_strSymbol}_{position.m_strDirection}"; //没有正股

                        int recordNo = assetKeyToIndex.SafeGet(key, -1);
                        if (recordNo == -1)
                        {
                            lock (_lock)
                            {
                                if (assetRW == null)
                                    return;

                                assetKeyToIndex[key] = assetRW.GetRecordNumber();
                            }
                        }

                        // Stock and credit accounts take yesterday's quantity from the begin
                        // quantity; other types use the reported yesterday position.
                        var ydPositon = CATSBizBase.IsStockAcct(acctType) || CATSBizBase.IsCreditAcct(acctType) ? position.m_nBeginQty : position.m_nYdPosition;
                        // Futures and the two EQD types derive a unit cost: total cost / quantity
                        // / commodity multiplier, e.g. 100000 / 10 / 10 = 1000. A zero quantity
                        // gives 0 rather than dividing by zero. Other types use the reported cost
                        // price.
                        var costPrice = ((CATSBizBase.IsFutureAcct(acctType) || CATSBizBase.IsFixEQDAcct(acctType) || CATSBizBase.IsGFixEQDAcct(acctType)) ?
                            (position.m_nCurrentQty == 0 ? 0 : position.m_dblPositionCost / position.m_nCurrentQty / CATSBizBase.GetCommodityMultiplier(position.m_strSymbol, acctType))
                            : position.m_dblCostPrice);
                        lock (_lock)
                        {
                            if (assetRW != null)
                            {
                                assetRW.WriteRecord(recordNo, new PositionInfo
                                {
                                    AcctType = acctType,
                                    Acct = acct,
                                    Symbol = position.m_strSymbol,
                                    CurrentQty = position.m_nCurrentQty,
                                    EnabledQty = position.m_nEnabledQty,
                                    CostPrice = costPrice,
                                    Direction = CATSBizBase.IsStockAcct(acctType) ? position.m_nPurchaseableQtyForEtf.ToString() : position.m_strDirection, //对A股来说为申购可拔数，暂时放方向字段
                                    HedgeFlag = CATSBizBase.IsStockAcct(acctType) ? position.m_nRedeemableQtyofEtf.ToString() : //对A股来说为赎回可拔数，暂时放投保标志字段
                                    (CATSBizBase.IsFixEQDAcct(acctType) || CATSBizBase.IsGFixEQDAcct(acctType) || CATSBizBase.IsCreditAcct(acctType) ? position.m_strStockAcct : position.m_strHedgeFlag), //融资融券港股买入主体股东账号
                                    YdPosition = ydPositon,
                                    MarketValue = position.m_dblMarketValue,
                                    Currency = (CATSBizBase.IsFixEQDAcct(acctType) || CATSBizBase.IsGFixEQDAcct(acctType) ? position.m_strCurrency_C : "") //港股的币种
                                });
                            }
                            else
                                return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WHelper.Log(LogLevel.Error, ex.ToString());
            }
        }


        /// <summary>
        /// Only starts when no writer is open, so a second call while running does nothing. The
        /// interval is truncated for the timer, e.g. 1500.7 becomes 1500.
        /// </summary>
        public void StartTimeWrite(string filePath, double interval)
        {
            if (assetRW == null)
            {
                assetRW = new AssetRW(filePath);
                timerAsset = new NonReentrantTimer((long)interval, state => WriteAsset(), null);
                timerAsset.Start();
            }
        }
        public void Stop()
        {
            if (timerAsset != null)
            {
                // Stopping and disposing the timer first keeps new ticks from starting while the
                // writer is being closed.
                timerAsset.Stop();
                timerAsset.Dispose();
                timerAsset = null;
            }
            // Closing takes the lock, so it waits for a write in progress. Clearing the map makes
            // a later start assign record numbers afresh.
            Task.Run(() =>
            {
                lock (_lock)
                {
                    if (assetRW != null)
                    {
                        assetRW.Close();
                        assetRW = null;
                    }

                    assetKeyToIndex.Clear();
                }

            });
        }
    }
}
