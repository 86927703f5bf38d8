/*
 * Converts FB_AlgoInstances and FB_OrderUpdates2 records into the app's AlgoInstanceInfoEx and
 * CATSBizOrderUpdate types, and derives execution statistics from the converted orders. Both
 * converters append the same "_HA" suffix, to the instance ID and to most CorrIds. The statistics
 * path runs in three steps. The public CalcExecStatisUpdate groups orders by (algo ID, CorrId).
 * The private overload splits each group by account, account type, symbol and side.
 * CalExecStatisDatas then totals each subgroup. All members are static and the class keeps no
 * mutable state.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.HA
{
    public class HAUtils
    {
        /// <summary>
        /// Key under which ConvertInstance stores the record's CatsToken in the instance
        /// parameters.
        /// </summary>
        public static readonly string _HAInstanceFlagParamKey = "__HAInstanceFlag__";
        public static readonly string _AcctTypeParamKey = "acctType";
        public static readonly string _AcctParamKey = "account";
        public static readonly string _AcctParamKeyEx = "acct";
        /// <summary>
        /// Appended to instance IDs and CorrIds so converted instances and their orders share one
        /// ID form.
        /// </summary>
        public static readonly string _HAInstanceIDSuffix = "_HA";
        public static readonly System.DateTime UnixEpoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

        /// <summary>
        /// Builds an instance marked stopped, copying its identity, times and named parameters from
        /// the record.
        /// </summary>
        public static AlgoInstanceInfoEx ConvertInstance(FB_AlgoInstances fbInst)
        {
            AlgoInstanceInfoEx inst = new AlgoInstanceInfoEx();
            inst.algoId = fbInst.AlgoId;
            // ConvertOrderUpdate appends the same suffix to CorrId, and the statistics code uses
            // the suffixed CorrId as the instance ID.
            inst.algoInstId = fbInst.AlgoInstanceId + _HAInstanceIDSuffix;
            inst.catsAcct = fbInst.CatsAcct;
            // Set to "true" whatever fbInst.Stopped holds; Stopped only decides whether the
            // record's own message follows the resource prefix.
            inst.stoped = "true";
            inst.message = (fbInst.Stopped ? ResourcesHelper.GetResource("Res_InstanceBeforeServiceSwitch", null) + fbInst.Message
                                           : ResourcesHelper.GetResource("Res_InstanceBeforeServiceSwitch", null));
            inst.startTime = (int)fbInst.StartTime;
            inst.stopTime = (int)fbInst.StopTime;
            inst.date = (int)fbInst.Date;
            inst.time = (int)fbInst.Time;
            // Parameters are copied by name, so a later parameter with a repeated name overwrites
            // an earlier one.
            for (int i = 0; i < fbInst.ParamsLength; i++)
            {
                var fbParam = fbInst.Params(i).Value;
                inst.m_Params[fbParam.Name] = fbParam.Value;
            }
            // Written after the loop, so it replaces any record parameter that uses the same key.
            inst.m_Params[_HAInstanceFlagParamKey] = fbInst.CatsToken;
            return inst;
        }

        /// <summary>
        /// Produces one update per order record, all carrying the batch's account type and account;
        /// an empty batch yields an empty list.
        /// </summary>
        public static List<CATSBizOrderUpdate> ConvertOrderUpdate(FB_OrderUpdates2 fbOrderUpdate)
        {
            List<CATSBizOrderUpdate> orders = new List<CATSBizOrderUpdate>();

            for (int i = 0; i < fbOrderUpdate.OrderRecsLength; i++)
            {
                var recs = fbOrderUpdate.OrderRecs(i).Value;
                CATSBizOrderUpdate ou = new CATSBizOrderUpdate();
                ou.strAcctType = fbOrderUpdate.AcctType;
                ou.strAcct = fbOrderUpdate.Acct;
                ou.m_strSymbol = recs.Symbol;
                ou.m_nOrderQty = (int)recs.OrderQty;
                ou.m_dblOrderPrice = recs.OrderPrice;
                ou.m_strTradeSide = recs.TradeSide;
                ou.m_strOrderType = recs.OrderType;
                ou.m_strOrderParam = recs.OrderParam;
                ou.m_strOrderNo = recs.OrderNo;
                ou.m_nFilledQty = (int)recs.FilledQty;
                ou.m_dblAvgPrice = recs.AvgPrice;
                ou.m_nCancelQty = (int)recs.CancelQty;
                ou.m_strOrderTime = recs.OrderTime.ToString();
                ou.m_strCorrType = recs.CorrType;
                // Orders with this corr type keep their CorrId unchanged; every other type gets
                // the suffix unless its CorrId is null or empty.
                if(recs.CorrType == "CLIENT_SCAN_ORDER@4")
                {
                    ou.m_strCorrId = recs.CorrId;
                }
                else
                {
                    // 根据OrderUpdate的返回值, 添加CorrID的策略编号

                    ou.m_strCorrId = string.IsNullOrEmpty(recs.CorrId) ? string.Empty : recs.CorrId + _HAInstanceIDSuffix;
                }
                ou.m_nStatus = recs.Status;
                ou.m_strOrderDate = recs.OrderDate;
                ou.m_strText = recs.Text;
                ou.m_strCatsAcct = recs.CatsAcct;
                ou.m_strLastTime = recs.LastTime;

                // The commodity type comes from the market-data manager; an unknown symbol passes
                // an empty type to the conversion.
                if (CATSBizBase.IsEQDAcct(ou.strAcctType))
                {
                    // 如果是期权账户，交易方向需要转换一下
                    var comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(ou.m_strSymbol);
                    ou.m_strTradeSide = CATSBizBase.EQDTradeSideConvertBack(ou.m_strTradeSide, comm != null ? comm.m_strCommodityType : string.Empty);
                }

                // Independent of the EQD check above, so an account type matching both would be
                // converted twice.
                if (CATSBizBase.IsSWAPAcct(ou.strAcctType))
                {
                    // 如果是SWAP账户，交易方向需要转换一下
                    ou.m_strTradeSide = CATSBizBase.SWAPTradeSideConvertBack(ou.m_strTradeSide);
                }

                orders.Add(ou);
            }

            return orders;
        }

        /// <summary>
        /// Totals one subgroup of orders. A null or empty list returns null, which the callers
        /// never pass because every group they build holds at least one order.
        /// </summary>
        private static CATSBizExecStatisDatas CalExecStatisDatas(string acctType, string acct, string symbol, string tradeSide, List<CATSBizOrderUpdate> ous)
        {
            if (ous == null || ous.Count == 0)
            {
                return null;
            }

            CATSBizExecStatisDatas execStatis = new CATSBizExecStatisDatas();
            execStatis.m_strAcctType = acctType;
            execStatis.m_strAcct = acct;
            execStatis.m_strSymbol = symbol;
            execStatis.m_strTradeSide = tradeSide;
            execStatis.m_nTargetQty = 0; // 缺少目标量的信息
            execStatis.m_nOrderQty = ous.Sum(x => x.m_nOrderQty);
            execStatis.m_nFilledQty = ous.Sum(x => x.m_nFilledQty);
            execStatis.m_nCancelQty = ous.Sum(x => x.m_nCancelQty);
            // Open quantity is order minus filled minus cancelled, floored at zero; for example
            // 100 ordered, 30 filled and 20 cancelled leaves 50. A rejected order counts as 0.
            execStatis.m_nPendingQty = ous.Sum(x => x.m_nStatus == (int)OrderStatus.Reject ? 0 : System.Math.Max(0, x.m_nOrderQty - x.m_nFilledQty - x.m_nCancelQty));
            // Adds 1 per rejected order rather than a quantity, which gives the same total as
            // m_nRejectCnt below.
            execStatis.m_nRejectQty = ous.Sum(x => x.m_nStatus == (int)OrderStatus.Reject ? 1 : 0);
            execStatis.m_nOrderCnt = ous.Count;
            execStatis.m_nCancelCnt = ous.Sum(x => x.m_nStatus == (int)OrderStatus.Canceled ||
                x.m_nStatus == (int)OrderStatus.PartialCanceled ? 1 : 0);
            execStatis.m_nFilledCnt = ous.Sum(x => x.m_nStatus == (int)OrderStatus.Filled ? 1 : 0);
            execStatis.m_nPendingCnt = ous.Sum(x => x.m_nStatus == (int)OrderStatus.New ||
                x.m_nStatus == (int)OrderStatus.PartialFilled ? 1 : 0);
            execStatis.m_nRejectCnt = ous.Sum(x => x.m_nStatus == (int)OrderStatus.Reject ? 1 : 0);           

            // Quantity-weighted average; for example 100 at 10 and 300 at 12 gives (1000 + 3600) /
            // 400 = 11.5. A zero total yields 0 instead of dividing by zero.
            double dblOrderPrice = ous.Sum(x => x.m_nOrderQty * x.m_dblOrderPrice);
            execStatis.m_dblOrderPrice = execStatis.m_nOrderQty > 0 ? dblOrderPrice / execStatis.m_nOrderQty : 0;
            double dblAvgPrice = ous.Sum(x => x.m_nFilledQty * x.m_dblAvgPrice);
            execStatis.m_dblAvgPrice = execStatis.m_nFilledQty > 0 ? dblAvgPrice / execStatis.m_nFilledQty : 0;
            execStatis.m_strRemark = string.Empty;
            // The "last" fields come from the final list element, which is the group's last order
            // in input order.
            execStatis.m_strLastOrderNo = ous[ous.Count - 1].m_strOrderNo;
            execStatis.m_nLastOrderStatus = ous[ous.Count - 1].m_nStatus;
            execStatis.m_strLastOrderType = ous[ous.Count - 1].m_strOrderType;
            execStatis.m_dblLastOrderPrice = ous[ous.Count - 1].m_dblOrderPrice;
            execStatis.m_strLastError = string.Empty;
            
            return execStatis;
        }

        /// <summary>
        /// Builds one instance's update holding one statistics entry per (account, account type,
        /// symbol, side) group, keyed by the same joined string.
        /// </summary>
        private static CATSBizAlgoExecStaticUpdate CalcExecStatisUpdate(string algoID, string instanceID, List<CATSBizOrderUpdate> ous)
        {
            CATSBizAlgoExecStaticUpdate execUpdate = new CATSBizAlgoExecStaticUpdate();
            execUpdate.m_strAlgoId = algoID;
            execUpdate.m_strAlgoInstanceId = instanceID;

            string split = "~";
            Dictionary<string, List<CATSBizOrderUpdate>> dictOUs = new Dictionary<string, List<CATSBizOrderUpdate>>();
            foreach (var ou in ous)
            {
                // Field order is account, account type, symbol, side; the split below depends on
                // this order.
                string key = ou.strAcct + split + ou.strAcctType + split + ou.m_strSymbol + split + ou.m_strTradeSide;
                List<CATSBizOrderUpdate> ouList = null;
                if (!dictOUs.TryGetValue(key, out ouList))
                {
                    ouList = new List<CATSBizOrderUpdate>();
                    dictOUs[key] = ouList;
                }
                ouList.Add(ou);
            }

            foreach (var key in dictOUs.Keys)
            {
                // Recovers the four parts only while none of them contains "~"; fks[1] is the
                // account type and fks[0] the account, matching the key order above.
                string[] fks = key.Split(split.ToArray());
                var execStatisData = CalExecStatisDatas(fks[1], fks[0], fks[2], fks[3], dictOUs[key]);
                execUpdate.m_ExecStaticDatas[key] = execStatisData;
            }
            
            foreach(var item in execUpdate.m_ExecStaticDatas)
            {
                // item.Value is never null here, since each group holds at least one order.
                WHelper.AppendEventLog(LogLevel.Debug, $"HAExecStatic {algoID} {instanceID} {item.Value.ToString()}");
            }

            return execUpdate;
        }

        /// <summary>
        /// Empty or null input returns an empty list rather than null. Orders whose derived algo ID
        /// or CorrId is null or empty are left out of every result.
        /// </summary>
        public static List<CATSBizAlgoExecStaticUpdate> CalcExecStatisUpdate(List<CATSBizOrderUpdate> ous)
        {
            if (ous == null || ous.Count == 0)
            {
                return new List<CATSBizAlgoExecStaticUpdate>();
            }

            Dictionary<Tuple<string,string>, List<CATSBizOrderUpdate>> ouGroupByInstance = new Dictionary<Tuple<string,string>, List<CATSBizOrderUpdate>>();
            foreach (var ou in ous)
            {
                // The algo ID is derived from the CorrId, and the CorrId itself serves as the
                // instance ID.
                var algoID = WHelper.GetAlgoIDByCorrType(ou.m_strCorrId);
                var instanceID = ou.m_strCorrId;
                if (!string.IsNullOrEmpty(algoID) && !string.IsNullOrEmpty(instanceID))
                {
                    Tuple<string, string> key = new Tuple<string, string>(algoID, instanceID);
                    List<CATSBizOrderUpdate> ouList = null;
                    if (!ouGroupByInstance.TryGetValue(key, out ouList))
                    {
                        ouList = new List<CATSBizOrderUpdate>();
                        ouGroupByInstance[key] = ouList;
                    }
                    ouList.Add(ou);
                }
            }

            List<CATSBizAlgoExecStaticUpdate> results = new List<CATSBizAlgoExecStaticUpdate>();
            foreach(var key in ouGroupByInstance.Keys)
            {
                results.Add(CalcExecStatisUpdate(key.Item1, key.Item2, ouGroupByInstance[key]));
            }

            return results;
        }

        /// <summary>
        /// Returns an empty string when the instance has no account-type parameter.
        /// </summary>
        public static string GetInstanceAcctType(AlgoInstanceInfoEx inst)
        {
            if (!inst.m_Params.ContainsKey(_AcctTypeParamKey))
            {
                return string.Empty;
            }
            return inst.m_Params[_AcctTypeParamKey];
        }

        /// <summary>
        /// Prefers the "account" key over "acct" and returns an empty string when neither is
        /// present.
        /// </summary>
        public static string GetInstanceAcct(AlgoInstanceInfoEx inst)
        {
            if (inst.m_Params.ContainsKey(_AcctParamKey))
            {
                return inst.m_Params[_AcctParamKey];
            }
            if (inst.m_Params.ContainsKey(_AcctParamKeyEx))
            {
                return inst.m_Params[_AcctParamKeyEx];
            }
            return string.Empty;
        }

    }
}
