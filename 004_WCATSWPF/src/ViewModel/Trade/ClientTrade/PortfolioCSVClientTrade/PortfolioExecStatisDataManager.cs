/*
 * Keeps per-guid execution statistics for portfolio orders by merging two feeds: full client order
 * lists from OnClientOrderUpdate and counter order updates from OnOrderUpdate. Both paths run
 * under _Lock and turn each affected order into a PortfolioExecStatisData. UpdateStatisData merges
 * that row into the guid's list by Stat.GetDataKey(), and ExecStatisDataUpdateEvent is raised for
 * each row that changed. Afterwards the guid's group status is recomputed, 2 when every row's last
 * order status counts as completed and 0 otherwise. A changed status is pushed to each row and the
 * event raised again, so handlers run while the lock is held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.PortfolioCSVClientTrade
{
    public class PortfolioExecStatisDataManager
    {
        #region 内部数据
        // portfolio合并后的统计数据
        private Dictionary<string, IList<PortfolioExecStatisData>> _GuidToStatisDataDic = new Dictionary<string, IList<PortfolioExecStatisData>>();

        // guid到orders的映射集合
        private Dictionary<string, IEnumerable<ClientOrder>> _GuidToOrdersDic = new Dictionary<string, IEnumerable<ClientOrder>>();
        /// <summary>
        /// Guards both dictionaries during the two update methods: _GuidToStatisDataDic holds one
        /// list of statistics rows per guid, one row per data key in insertion order, and
        /// _GuidToOrdersDic holds the latest order list per guid, which OnOrderUpdate searches to
        /// map an order number back to its guid.
        /// </summary>
        private Object _Lock = new Object();
        #endregion

        #region 外部接口
        /// <summary>
        /// Returns the first stored order list whose first order has the given ClientId, or null;
        /// only the first order of each list is compared.
        /// </summary>
        public IEnumerable<ClientOrder> FindPortfolioOrders(string portfolio)
        {
            foreach(var pair in _GuidToOrdersDic)
            {
                if (pair.Value != null && pair.Value.Count() > 0 && pair.Value.ToList()[0].ClientId == portfolio)
                {
                    return pair.Value;
                }
            }
            return null;
        }

        // 统计数据更新事件
        public event Action<PortfolioExecStatisData> ExecStatisDataUpdateEvent;

        // 客户端委托更新
        public void OnClientOrderUpdate(string guid, IEnumerable<ClientOrder> orders)
        {
            // An empty guid or a null list is ignored; a new list replaces the stored one for that
            // guid wholesale.
            if (string.IsNullOrEmpty(guid) || orders == null)
                return;

            // The group status is taken before any row is merged, so the comparison after the loop
            // sees the effect of this whole batch.
            lock (_Lock)
            {
                // 保存委托状态，用于后续判断状态是否发生变化
                int preUpdateStatus = GetUpdateExecStatisStatus(guid);

                // 保存委托列表
                _GuidToOrdersDic[guid] = orders;

                // 生成报单统计数据
                foreach (var order in orders)
                {
                    // 生成报单统计数据
                    PortfolioExecStatisData statisRecord = new PortfolioExecStatisData
                    {
                        Stat = GenerateStatisData(guid, order),
                        Remark = order.ClientRemark,
                        PortfolioId = order.ClientId
                    };

                    // 刷新某条比率统计数据
                    bool ShowStatChanged = UpdateStatisData(guid, statisRecord, "1");
                    // Only rows that were added or whose shown fields changed raise the event, so
                    // re-sending an unchanged list notifies nothing.
                    if (ShowStatChanged)
                    {
                        ExecStatisDataUpdateEvent?.Invoke(statisRecord);
                    }
                }

                // 获取最新委托更新状态
                int updateStatus = GetUpdateExecStatisStatus(guid);
                // Example: a guid whose three rows were at 0 becomes 2 once all three are
                // completed, so each row still at 0 gets Status 2 and is raised a second time. New
                // rows start at Status 0 from the constructor and get a status only here.
                if (updateStatus != preUpdateStatus && _GuidToStatisDataDic[guid] != null)
                {
                    foreach (var record in _GuidToStatisDataDic[guid])
                    {
                        // 刷新某条比率统计数据
                        if (record.Status != updateStatus)
                        {
                            record.Status = updateStatus;
                            ExecStatisDataUpdateEvent?.Invoke(record);
                        }
                    }
                }
            }
        }

        // 柜台委托更新
        public void OnOrderUpdate(IEnumerable<CATSBizOrderUpdate> updates)
        {
            if (updates == null)
                return;

            lock(_Lock)
            {
                // 保存被更新的guid
                ISet<string> updateGuidSet = new HashSet<string>();
                Dictionary<string, int> preUpdateStatus = new Dictionary<string, int>();

                // Each update is matched by order number against every stored list; the break
                // stops at the first guid that has it, so one update affects at most one guid.
                foreach (var update in updates)
                {
                    // 查找此update对应的guid order
                    foreach (var guidOrderPair in _GuidToOrdersDic)
                    {
                        var order = guidOrderPair.Value.FirstOrDefault(x => x.OrderNo == update.m_strOrderNo);
                        if (order != null)
                        {
                            // 保存委托状态，用于后续判断状态是否发生变化
                            if (!preUpdateStatus.ContainsKey(guidOrderPair.Key))
                            {
                                // Recorded once per guid, at the first matching update in this
                                // batch, before any of its rows change.
                                preUpdateStatus[guidOrderPair.Key] = GetUpdateExecStatisStatus(guidOrderPair.Key);
                            }

                            {
                                // 生成报单统计数据
                                PortfolioExecStatisData statisRecord = new PortfolioExecStatisData
                                {
                                    Stat = CalucalateStatisData(order, update),
                                    Remark = order.ClientRemark,
                                    PortfolioId = order.ClientId
                                };
                                // The matched order shares the update's order number, so
                                // CalucalateStatisData builds a full row from the update.
                                bool ShowStatChanged = UpdateStatisData(guidOrderPair.Key, statisRecord, "2");
                                if (ShowStatChanged)
                                {
                                    // 此guid被更新
                                    if (!updateGuidSet.Contains(guidOrderPair.Key))
                                    {
                                        updateGuidSet.Add(guidOrderPair.Key);
                                    }

                                    // 刷新某条比率统计数据
                                    ExecStatisDataUpdateEvent?.Invoke(statisRecord);
                                }
                            }
                            break;
                        }
                    }
                }

                // 通知状态发生变动
                if (updateGuidSet.Count > 0)
                {
                    foreach (var guid in updateGuidSet)
                    {
                        int preStatus = preUpdateStatus[guid];
                        int updateStatus = GetUpdateExecStatisStatus(guid);
                        if (updateStatus != preStatus && _GuidToStatisDataDic[guid] != null)
                        {
                            foreach (var record in _GuidToStatisDataDic[guid])
                            {
                                // 刷新某条比率统计数据
                                if (record.Status != updateStatus)
                                {
                                    record.Status = updateStatus;
                                    ExecStatisDataUpdateEvent?.Invoke(record);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 内部实现函数
        // 获取所有单子都发成功的状态
        private int GetUpdateExecStatisStatus(string guid)
        {
            // Unknown or empty guids give 0. Otherwise every row's last order status is tested
            // with WHelper.OrderIsCompleted: 3 of 3 completed gives 2, while 2 of 3 gives 0.
            if (string.IsNullOrEmpty(guid) || !_GuidToStatisDataDic.ContainsKey(guid))
                return 0;

            var records = _GuidToStatisDataDic[guid];
            int completedCount = 0;
            foreach (var rec in records)
            {
                if (WHelper.OrderIsCompleted((OrderStatus)rec.Stat.m_nLastOrderStatus))
                    completedCount++;
            }
            return completedCount == records.Count ? 2 : 0;
        }

        // 统计界面数据是否相同
        private bool IsExecStatisDataShowFieldEqual(CATSBizExecStatisDatas data1, CATSBizExecStatisDatas data2)
        {
            // Compares only the fields shown and exported; pending quantity, the per-status counts
            // and the last order number, type and price are ignored, so a change limited to those
            // is not reported.
            return data1.m_strAcctType == data2.m_strAcctType
                && data1.m_strAcct == data2.m_strAcct
                && data1.m_strSymbol == data2.m_strSymbol
                && data1.m_strTradeSide == data2.m_strTradeSide
                && data1.m_nTargetQty == data2.m_nTargetQty
                && data1.m_nOrderQty == data2.m_nOrderQty
                && data1.m_nFilledQty == data2.m_nFilledQty
                && data1.m_nCancelQty == data2.m_nCancelQty
                && data1.m_nRejectQty == data2.m_nRejectQty
                && data1.m_nOrderCnt == data2.m_nOrderCnt
                && data1.m_dblOrderPrice == data2.m_dblOrderPrice
                && data1.m_dblAvgPrice == data2.m_dblAvgPrice
                && data1.m_strRemark == data2.m_strRemark
                && data1.m_nLastOrderStatus == data2.m_nLastOrderStatus
                && data1.m_strLastError == data2.m_strLastError;
        }

        // 更新统计数据，若数据发生变化则返回true
        private bool UpdateStatisData(string guid, PortfolioExecStatisData record, string source)
        {
            // 根据guid, 查找统计数据相应的位置插入
            if (_GuidToStatisDataDic.ContainsKey(guid))
            {
                // Finds the existing row with the same data key by linear search and keeps the
                // first match.
                PortfolioExecStatisData fondedData = null;
                int fondedIndex = -1;

                for (int j = 0; j < _GuidToStatisDataDic[guid].Count(); j++)
                {
                    if (_GuidToStatisDataDic[guid][j].Stat.GetDataKey() == record.Stat.GetDataKey())
                    {
                        fondedData = _GuidToStatisDataDic[guid][j];
                        fondedIndex = j;
                        break;
                    }
                }

                // An existing row is replaced only when a shown field differs and the filled
                // quantity did not drop. With 300 stored as filled, an incoming 200 is dropped as
                // stale, while an incoming 300 with a new status replaces the row. The stored
                // row's Status is not carried over to the replacement.
                if (fondedData != null)
                {
                    // 已经存在得情况下，比较数据是否变化
                    if (!IsExecStatisDataShowFieldEqual(fondedData.Stat, record.Stat)
                        && record.Stat.m_nFilledQty >= fondedData.Stat.m_nFilledQty)
                    {
                        _GuidToStatisDataDic[guid][fondedIndex] = record;
                        return true;
                    }
                }
                else
                {
                    // 不存在，此条数据放在最后
                    _GuidToStatisDataDic[guid].Add(record);
                    // A new data key is appended at the end of the list and counts as a change.
                    return true;
                }
            }
            else
            {
                // The first row for a guid creates its list.
                _GuidToStatisDataDic[guid] = new List<PortfolioExecStatisData>();
                _GuidToStatisDataDic[guid].Add(record);
                return true;
            }

            // Reached when the row is unchanged or its filled quantity went down.
            return false;
        }

        // 计算统计数据
        private CATSBizExecStatisDatas CalucalateStatisData(ClientOrder order, CATSBizOrderUpdate orderUpdate)
        {
            // Returns null when either input is null or their order numbers differ.
            if (order == null || orderUpdate == null || order.OrderNo != orderUpdate.m_strOrderNo)
            {
                return null;
            }

            // 创建新的统计数据
            CATSBizExecStatisDatas dataRecord = new CATSBizExecStatisDatas
            {
                m_strAcctType = orderUpdate.strAcctType,
                m_strAcct = orderUpdate.strAcct,
                m_strSymbol = orderUpdate.m_strSymbol,
                m_strTradeSide = orderUpdate.m_strTradeSide,
                m_nTargetQty = orderUpdate.m_nOrderQty,
                m_nOrderQty = orderUpdate.m_nOrderQty,
                m_dblOrderPrice = orderUpdate.m_dblOrderPrice,
                m_nFilledQty = orderUpdate.m_nFilledQty,
                m_nPendingQty = orderUpdate.m_nOrderQty - orderUpdate.m_nFilledQty,
                m_dblAvgPrice = orderUpdate.m_dblAvgPrice,
                m_nCancelQty = orderUpdate.m_nCancelQty,
                m_nRejectQty = 0,
                m_nOrderCnt = 1,
                m_nCancelCnt = (orderUpdate.m_nStatus == (int)OrderStatus.Canceled || orderUpdate.m_nStatus == (int)OrderStatus.Aborted) ? 1 : 0,
                m_nFilledCnt = (orderUpdate.m_nStatus == (int)OrderStatus.Filled) ? 1 : 0,
                m_nPendingCnt = (orderUpdate.m_nStatus == (int)OrderStatus.Submitting || orderUpdate.m_nStatus == (int)OrderStatus.Sent) ? 1 : 0,
                m_nRejectCnt = (orderUpdate.m_nStatus == (int)OrderStatus.Fail) ? 1 : 0,

                m_strRemark = string.Empty,
                m_strLastOrderNo = orderUpdate.m_strOrderNo,
                m_nLastOrderStatus = orderUpdate.m_nStatus,
                m_strLastOrderType = orderUpdate.m_strOrderType,
                m_dblLastOrderPrice = orderUpdate.m_dblOrderPrice,
                m_strLastError = order.ErrorMsg,
            };
            // The row is built from the counter update except the last error, which comes from the
            // client order. Target and order quantity both take the update's order quantity, and
            // pending is order minus filled: 1000 ordered with 300 filled gives 700 pending. Each
            // of the cancel, filled, pending and reject counts is 1 only when the status falls in
            // its set. Reject quantity is always 0 and the order count always 1.
            return dataRecord;
        }

        // 生成统计数据
        private CATSBizExecStatisDatas GenerateStatisData(string guid, ClientOrder order)
        {
            // Returns null for an empty guid or a null order.
            if (string.IsNullOrEmpty(guid) || order == null)
                return null;

            // 根据客户端委托初始化统计数据(

            // 创建新的统计数据
            CATSBizExecStatisDatas dataRecord = new CATSBizExecStatisDatas();
            // No order number means the order was not sent: quantities come from AmountValue cast
            // to int, and all counts, prices and the last status are 0.
            if (string.IsNullOrEmpty(order.OrderNo))
            {
                // 没有发单成功
                dataRecord.m_strAcctType = order.AcctType;
                dataRecord.m_strAcct = order.Account;
                dataRecord.m_strSymbol = order.Symbol;
                dataRecord.m_strTradeSide = order.TradeSide;
                dataRecord.m_nTargetQty = (int)order.AmountValue;
                dataRecord.m_nOrderQty = (int)order.AmountValue;
                dataRecord.m_dblOrderPrice = 0;
                dataRecord.m_nFilledQty = 0;
                dataRecord.m_nPendingQty = 0;
                dataRecord.m_dblAvgPrice = 0;
                dataRecord.m_nCancelQty = 0;
                dataRecord.m_nRejectQty = 0;
                dataRecord.m_nOrderCnt = 0;
                dataRecord.m_nCancelCnt = 0;
                dataRecord.m_nFilledCnt = 0;
                dataRecord.m_nPendingCnt = 0;
                dataRecord.m_nRejectCnt = 0;
                dataRecord.m_strRemark = string.Empty;
                dataRecord.m_strLastOrderNo = string.Empty;
                dataRecord.m_nLastOrderStatus = 0;
                dataRecord.m_strLastOrderType = string.Empty;
                dataRecord.m_dblLastOrderPrice = 0;
                dataRecord.m_strLastError = order.ErrorMsg;
            }
            else
            {
                // 发单成功需要查询
                var orderUpdate = CATSBizManager.GetInstance().GetCatsAcctManager().GetOrderUpdate(order.AcctType, order.Account, order.OrderNo);
                // An order with a number is looked up on the account manager by account type,
                // account and number; when found, the row is computed the same way as for counter
                // updates.
                if (orderUpdate!=null)
                {
                    dataRecord = CalucalateStatisData(order, orderUpdate);
                }
                else
                {
                    // With no update yet, the order counts as one pending order with its whole
                    // amount pending at its own price, and last status 0.
                    dataRecord.m_strAcctType = order.AcctType;
                    dataRecord.m_strAcct = order.Account;
                    dataRecord.m_strSymbol = order.Symbol;
                    dataRecord.m_strTradeSide = order.TradeSide;
                    dataRecord.m_nTargetQty = (int)order.AmountValue;
                    dataRecord.m_nOrderQty = (int)order.AmountValue;
                    dataRecord.m_dblOrderPrice = order.PriceValue;
                    dataRecord.m_nFilledQty = 0;
                    dataRecord.m_nPendingQty = (int)order.AmountValue;
                    dataRecord.m_dblAvgPrice = 0;
                    dataRecord.m_nCancelQty = 0;
                    dataRecord.m_nRejectQty = 0;
                    dataRecord.m_nOrderCnt = 1;
                    dataRecord.m_nCancelCnt = 0;
                    dataRecord.m_nFilledCnt = 0;
                    dataRecord.m_nPendingCnt = 1;
                    dataRecord.m_nRejectCnt = 0;
                    dataRecord.m_strRemark = string.Empty;
                    dataRecord.m_strLastOrderNo = order.OrderNo;
                    dataRecord.m_nLastOrderStatus = 0;
                    dataRecord.m_strLastOrderType = order.PriceType;
                    dataRecord.m_dblLastOrderPrice = order.PriceValue;
                    dataRecord.m_strLastError = order.ErrorMsg;
                }
            }

            return dataRecord;
        }
        #endregion
    }
}
