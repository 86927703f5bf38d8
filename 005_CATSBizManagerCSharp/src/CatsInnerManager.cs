/*
 * Issues management-side requests and push subscriptions over the one native handle from
 * bizManager.GetHandle(). Each request runs a Prepare call, stages parameters with SetParam, takes
 * a sequence number, then calls Execute with a lambda. That lambda reads the handle's last error,
 * walks result rows with Fetch and GetNext, and hands a filled CRetVal to the caller's callback.
 * Each subscription registers an entry method with the native layer and attaches the caller's
 * handler to a private event that the entry method raises per pushed record. Execution statistics
 * pushes also fill a dictionary that GetAlgoExecStats reads, both under one lock.
 */
using CATSAPI_CSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Parameters are staged on the shared handle between Prepare and Execute, so in every method
    /// Prepare comes first and Execute last, and no method takes a lock around that sequence. Most
    /// methods call bizManager.SetCatsAcct() right after Prepare. The algo stop, update and monitor
    /// methods stage catsAcct and catsToken from their own arguments instead. A few requests, such
    /// as the MDB calls, OrderQueryNew, TradeQueryNew, logout and the password reset steps, call
    /// neither.
    /// </summary>
    public class CatsInnerManager : CATSBizBase
    {
        /// <summary>
        /// Latest execution statistics per algo instance: the outer key is algoInstanceId, the
        /// inner key is item.GetKey(), and the value is the newest row seen for that key.
        /// OnAlgoExecStatsUpdateMonPubbedEntry writes it and GetAlgoExecStats reads it, both while
        /// locking this dictionary object. Nothing in this class removes entries, so instances stay
        /// cached after their subscription is dropped.
        /// </summary>
        Dictionary<string, Dictionary<string, AlgoExecStatsItem>> algoExecStatsCache = new Dictionary<string, Dictionary<string, AlgoExecStatsItem>>();
        /// <summary>
        /// Only forwards bizManager to the base; every event starts with no handlers and the
        /// statistics cache starts empty.
        /// </summary>
        public CatsInnerManager(CATSBizManager bizManager) : base(bizManager)
        {
        }

        /// <summary>
        /// Calls the subscribe method again for each topic whose event already has handlers. Empty
        /// lambdas are passed as both the push handler and the acknowledgement handler, so the
        /// outcome of each renewal shows only in the log. The handlers attached earlier stay on
        /// their events and keep receiving pushes from the renewed registration.
        /// </summary>
        public override void ReSubAllTopic()
        {
            loginfo("inside CatsInnerManager.ReSubAllTopic");
            try
            {
                // Whether the event has any handler is the only record that the topic was
                // subscribed before. The empty push lambda passed here is itself attached by the
                // subscribe method unless an equal delegate is already on the list; it does
                // nothing when raised.
                if(OnComponentStatusPubbed != null)
                    SubComponentStatus((pShotComponentStatus) => { }, (cb) => { });
                if(OnSystemEventPubbed != null)
                    SubSystemEvent((pShotSysEvent) => { }, (cb) => { });
                // Only these three parameterless topics are renewed. The execution statistics and
                // run log subscriptions need account, token, algo and instance arguments, which
                // this class does not keep.
                if (OnAlgoInstUpdateMonPubbed != null)
                    SubAlgoInstanceUpdateForMonitor((pItem) => { }, (cb) => { });

                loginfo("CatsInnerManager.ReSubAllTopic done");
            }
            catch (Exception e)
            {
                // A failing subscribe call throws CATSBizException, which ends up here. The topics
                // after the failing one are not attempted in this call, and the exception does not
                // reach the caller.
                logerror("error in CatsInnerManager.ReSubAllTopic:{0}",e);
            }
        }

        /// <summary>
        /// Parses with bool.TryParse, which accepts "true" or "false" in any letter case, with
        /// surrounding white space allowed. Any other text, such as "1" or "yes", and null all give
        /// false. Used for the "stopped" field of algo instance updates.
        /// </summary>
        public bool ToBoolean(string str)
        {
            bool retVal = false;
            if (null == str || !bool.TryParse(str, out retVal))
            {
                retVal = false; // if failed to parse, return false.
            }
            return retVal;
        }

        #region 执行层信息订阅回报

        /// <summary>
        /// Caller handlers for component status pushes. SubComponentStatus is the only place that
        /// adds to it and OnComponentStatusPubbedEntry is the only place that raises it;
        /// ReSubAllTopic reads it to decide whether the topic needs renewing.
        /// </summary>
        private event T_CatsPubNotify<ComponentStatusItem> OnComponentStatusPubbed;
        /// <summary>
        /// Native push callback registered by SubComponentStatus. It drops the whole push when the
        /// handle's last error is non-zero. Otherwise it builds one ComponentStatusItem per
        /// top-level record and raises the event once per record, so a push carrying three records
        /// produces three raises.
        /// </summary>
        private void OnComponentStatusPubbedEntry(IntPtr vp)
        {
            string tmpStr1;
            if (CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr1) == 0)
            {
                // The fetch selects the pushed result set before any read. GetNext returns 0 while
                // a record is available, and the loop ends at the first non-zero return, so an
                // empty push raises nothing.
                CATSAPI_Inner.CATSAPI_Fetch_PubComponentStatusResult(bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    ComponentStatusItem tmpObj = new ComponentStatusItem();

                    tmpObj.Source = GetRSString(bizManager, "source");
                    tmpObj.Type = GetRSString(bizManager, "type");
                    tmpObj.Name = GetRSString(bizManager, "name");
                    // Status is read as a 64-bit integer with 0 as the default, while the text
                    // fields are read with GetRSString.
                    tmpObj.Status = GetRSInt64(bizManager, "status", 0);

                    // Switches reading to the name/value rows that belong to the current record.
                    // The inner loop drains them, and the outer loop relies on its next GetNext
                    // call to move on to the following top-level record.
                    CATSAPI_Inner.CATSAPI_Fetch_PubComponentStatusResult_Params(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        // Indexer assignment rather than Add, so a name repeated within one record
                        // keeps its last value instead of throwing.
                        tmpObj.Params[GetRSString(bizManager, "name")] = GetRSString(bizManager, "value");
                    }

                    // Each record's raise has its own try, so a throwing handler is logged and the
                    // remaining records are still delivered. Within one raise, a throw stops the
                    // later handlers in the multicast list for that record only.
                    try
                    {
                        if (OnComponentStatusPubbed != null)
                            OnComponentStatusPubbed(tmpObj);
                    }
                    catch (Exception e1)
                    {
                        CATSAPI.logerror("OnSystemEventPubbed call failed::{0}", e1);
                    }
                }
            }
        }

        /// <summary>
        /// Registers the topic with the native layer and, on a zero return, attaches pubNotify to
        /// the event. answerCB later receives the native acknowledgement through the lambda,
        /// carrying the handle's last error code and message. A non-zero return throws
        /// CATSBizException built from the last error and leaves the event unchanged.
        /// </summary>
        public void SubComponentStatus(T_CatsPubNotify<ComponentStatusItem> pubNotify, T_CatsBizNotify<int> answerCB)
        {
            IntPtr bizObj = bizManager.GetHandle();
            // Pre-subscribe and SetCatsAcct stage this request on the handle, so both have to run
            // before the subscribe call sends it.
            CATSAPI_Inner.CATSAPI_PreSub_ComponentStatus(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            if (0 != CATSAPI_Inner.CATSAPI_SubScribe_ComponentStatus(bizObj, OnComponentStatusPubbedEntry, IntPtr.Zero, (cb) =>
            {
                // A fresh CRetVal is built for each acknowledgement; only nRetCode and sErrorMsg
                // are filled, so nId and retVal keep their defaults.
                CRetVal<int> retVal = new CRetVal<int>();
                string tmpStr;
                int tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                try
                {
                    // The caller's acknowledgement handler runs inside try, so an exception it
                    // throws is logged instead of leaving the native callback.
                    answerCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }
            , IntPtr.Zero))
            {
                string tmpErrMsg;
                int tmpRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpErrMsg);
                CATSAPI.logerror("subscribe component status failed:{0}", tmpErrMsg);
                // ErrorCode is the last error code read just above, not the value the subscribe
                // call returned.
                throw new CATSBizException { ErrorCode = tmpRet, ErrorMsg = tmpErrMsg, Level = ExceptionLevel.Normal };
            } else
            {
                // Attaches pubNotify only when no delegate equal to it is on the list yet.
                // Delegate equality compares target and method, so subscribing twice with the same
                // instance method on the same object attaches it once, while two different lambdas
                // are both attached.
                if (OnComponentStatusPubbed == null || (OnComponentStatusPubbed != null && !OnComponentStatusPubbed.GetInvocationList().Any(x => x.Equals(pubNotify))))
                    OnComponentStatusPubbed += pubNotify;
            }
        }

        /// <summary>
        /// Sends the unsubscribe request and reports its outcome to pAnsCB through the native
        /// callback. The handlers on OnComponentStatusPubbed are left in place, so ReSubAllTopic
        /// still treats the topic as subscribed afterward.
        /// </summary>
        public void UnSubComponentStatus(T_CatsBizNotify<int> pAnsCB)
        {
            // retVal is created once here and captured by the lambda, which fills nRetCode and
            // sErrorMsg before handing it over; nId and retVal stay 0.
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = 0;
            retVal.retVal = 0;
            CATSAPI_Inner.CATSAPI_PreUnSub_ComponentStatus(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            int tmpRet = CATSAPI_Inner.CATSAPI_UnSubscribe_ComponentStatus(bizManager.GetHandle(), (nCBArg) =>
            {
                string tmpErrMsg;
                int tmpRet1 = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpErrMsg);
                // A non-zero last error is logged here and still passed on to pAnsCB, so the
                // caller sees the failure both in the log and in nRetCode.
                if (tmpRet1 != 0)
                {
                    CATSAPI.logerror("failed to unsub component status: {0}", tmpErrMsg);
                }
                retVal.nRetCode = tmpRet1;
                retVal.sErrorMsg = tmpErrMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0);
            // A non-zero immediate return becomes CATSBizException with the handle's last error;
            // this is separate from the result reported later to pAnsCB.
            if (tmpRet != 0)
            {
                string tmpErrMsg;
                int tmpRet1 = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpErrMsg);
                CATSAPI.logerror("failed to unsub component status: {0}", tmpErrMsg);
                throw new CATSBizException { ErrorCode = tmpRet1, ErrorMsg = tmpErrMsg, Level = ExceptionLevel.Normal };
            }
        }

        #endregion

        #region 系统事件订阅回报

        /// <summary>
        /// Combines a yyyyMMdd date integer and a time integer into a DateTime. A date of zero or
        /// less is replaced by today, so callers pass 0 to mean today. A time of zero or less
        /// returns DateTime.MinValue even when the date is valid. The time is read as HHmmssfff; a
        /// value below 1000000 is taken as HHmmss and multiplied by 1000. For example, 93015
        /// becomes 93015000, giving hour 9, minute 30, second 15 and millisecond 0, while 93015123
        /// gives 09:30:15.123.
        /// </summary>
        private static DateTime IntMsToDatetime(int nDate, int nTime)
        {
            DateTime dateTime;
            if (nDate <= 0)
            {
                dateTime = DateTime.Now;
                dateTime = dateTime.Date;
                // Today's date is turned back into the same integer form, so the split below
                // treats both sources alike.
                nDate = Convert.ToInt32(dateTime.ToString("yyyyMMdd"));
            }
            if (nDate > 0 && nTime > 0)
            {
                // The two forms are told apart only by size. A millisecond-form value below
                // 1000000, which is any time before 00:10:00.000, is therefore read as HHmmss.
                if(nTime < 1000000)
                {
                    nTime = nTime * 1000;
                }
                try
                {
                    // Year is nDate / 10000, month is nDate % 10000 / 100, and day is nDate % 100.
                    // Hour is nTime / 10000000, minute is nTime / 100000 % 100, second is nTime /
                    // 1000 % 100, and millisecond is nTime % 1000.
                    dateTime = new DateTime(nDate / 10000, nDate % 10000 / 100, nDate % 100, nTime / 10000000, nTime / 100000 % 100, nTime / 1000 % 100, nTime % 1000);
                }
                catch (System.Exception)
                {
                    // Parts outside the DateTime ranges, such as month 13 or minute 75, make the
                    // constructor throw, and that is reported as DateTime.MinValue rather than
                    // passed on.
                    dateTime = DateTime.MinValue;
                }
            }
            else
            {
                return DateTime.MinValue;
            }
            return dateTime;
        }

        /// <summary>
        /// Caller handlers for system event pushes, added only by SubSystemEvent and raised only by
        /// OnSystemEventPubbedEntry.
        /// </summary>
        private event T_CatsPubNotify<SystemEventItem> OnSystemEventPubbed;
        /// <summary>
        /// Same fetch-and-raise loop as the component status entry, without a nested parameter set.
        /// Each pushed record becomes one SystemEventItem and one raise, and nothing is raised when
        /// the handle's last error is non-zero.
        /// </summary>
        private void OnSystemEventPubbedEntry(IntPtr vp)
        {
            string tmpStr1;
            if (CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr1) == 0)
            {
                CATSAPI_Inner.CATSAPI_Fetch_PubSystemEventResult(bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    SystemEventItem tmpObj = new SystemEventItem();

                    tmpObj.Source = GetRSString(bizManager, "source");
                    tmpObj.Level = GetRSString(bizManager, "level");
                    tmpObj.Component = GetRSString(bizManager, "component");
                    tmpObj.Message = GetRSString(bizManager, "msg");
                    // date and time are read as 32-bit integers with 0 defaults. A missing date
                    // therefore means today and a missing time gives DateTime.MinValue, by way of
                    // IntMsToDatetime.
                    tmpObj.Time = IntMsToDatetime(GetRSInt32(bizManager, "date", 0), GetRSInt32(bizManager, "time", 0));

                    try
                    {
                        if (OnSystemEventPubbed != null)
                            OnSystemEventPubbed(tmpObj);
                    }
                    catch (Exception e1)
                    {
                        CATSAPI.logerror("OnSystemEventPubbed call failed::{0}", e1);
                    }
                }
            }
        }

        /// <summary>
        /// Same contract as SubComponentStatus for the system event topic: it throws
        /// CATSBizException on a non-zero subscribe return, otherwise attaches pubNotify once, and
        /// answerCB later gets the acknowledgement's last error code and message.
        /// </summary>
        public void SubSystemEvent(T_CatsPubNotify<SystemEventItem> pubNotify, T_CatsBizNotify<int> answerCB)
        {
            IntPtr bizObj = bizManager.GetHandle();
            CATSAPI_Inner.CATSAPI_PreSub_SystemEvent(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            // OnSystemEventPubbedEntry is handed over as the push callback; it reads from the same
            // handle that this method stages on.
            if (0 != CATSAPI_Inner.CATSAPI_Subscribe_SystemEvent(bizObj, OnSystemEventPubbedEntry, IntPtr.Zero, (cb) =>
            {
                CRetVal<int> retVal = new CRetVal<int>();
                string tmpStr;
                int tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                try
                {
                    answerCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, IntPtr.Zero))
            {
                string tmpErrMsg;
                int tmpRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpErrMsg);
                CATSAPI.logerror("subscribe component status failed:{0}", tmpErrMsg);
                throw new CATSBizException { ErrorCode = tmpRet, ErrorMsg = tmpErrMsg, Level = ExceptionLevel.Normal };
            }
            else
            {
                // Same duplicate check as for component status: an equal delegate already on the
                // list is not attached again.
                if (OnSystemEventPubbed == null || (OnSystemEventPubbed != null && !OnSystemEventPubbed.GetInvocationList().Any(x => x.Equals(pubNotify))))
                    OnSystemEventPubbed += pubNotify;
            }
        }

        /// <summary>
        /// Unsubscribes the system event topic. pAnsCB gets the last error from the native
        /// acknowledgement, an immediate non-zero return throws, and the attached handlers stay on
        /// OnSystemEventPubbed.
        /// </summary>
        public void UnSubSystemEvent(T_CatsBizNotify<int> pAnsCB)
        {
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = 0;
            retVal.retVal = 0;
            CATSAPI_Inner.CATSAPI_PreUnSub_SystemEvent(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            int tmpRet = CATSAPI_Inner.CATSAPI_UnSubscribe_SystemEvent(bizManager.GetHandle(), (nCBArg) =>
            {
                string tmpErrMsg;
                int tmpRet1 = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpErrMsg);
                if (tmpRet1 != 0)
                {
                    CATSAPI.logerror("failed to unsub sys events: {0}", tmpErrMsg);
                }
                retVal.nRetCode = tmpRet1;
                retVal.sErrorMsg = tmpErrMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0);
            if (tmpRet != 0)
            {
                string tmpErrMsg;
                int tmpRet1 = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpErrMsg);
                CATSAPI.logerror("failed to unsub sys event: {0}", tmpErrMsg);
                throw new CATSBizException { ErrorCode = tmpRet1, ErrorMsg = tmpErrMsg, Level = ExceptionLevel.Normal };
            }
        }

        #endregion

        #region 算法实例订阅回报

        /// <summary>
        /// Caller handlers for algo instance updates, added only by SubAlgoInstanceUpdateForMonitor
        /// and raised only by OnAlgoInstUpdateMonPubbedEntry.
        /// </summary>
        private event T_CatsPubNotify<AlgoInstUpdateMonItem> OnAlgoInstUpdateMonPubbed;
        /// <summary>
        /// Builds one AlgoInstUpdateMonItem per pushed record, including its nested name/value
        /// parameters, and raises the event once per record. The whole push is dropped when the
        /// handle's last error is non-zero.
        /// </summary>
        private void OnAlgoInstUpdateMonPubbedEntry(IntPtr vp)
        {
            string tmpStr1;
            if(CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr1) == 0)
            {
                CATSAPI_Inner.CATSAPI_Fetch_AlgoInstanceForMinitorResult(bizManager.GetHandle());
                while(CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0) {
                    AlgoInstUpdateMonItem aUInfo = new AlgoInstUpdateMonItem();

                    aUInfo.AlgoId = GetRSString(bizManager, "algoId");
                    aUInfo.AlgoInstanceId = GetRSString(bizManager, "algoInstanceId");
                    aUInfo.CatsAcct = GetRSString(bizManager, "catsAcct");
                    aUInfo.CatsToken = GetRSString(bizManager, "catsToken");
                    // stopped arrives as text and goes through ToBoolean, so anything but "true"
                    // or "false" in some letter case counts as not stopped.
                    aUInfo.Stopped = ToBoolean(GetRSString(bizManager, "stopped"));
                    aUInfo.Message = GetRSString(bizManager, "message");

                    // Start and stop times come without a date, so the 0 date makes
                    // IntMsToDatetime pin them to today's local date. A missing or zero time
                    // yields DateTime.MinValue.
                    aUInfo.StartTime = IntMsToDatetime(0, GetRSInt32(bizManager, "startTime", 0));
                    aUInfo.StopTime = IntMsToDatetime(0, GetRSInt32(bizManager, "stopTime", 0));
                    aUInfo.Time = IntMsToDatetime(GetRSInt32(bizManager, "date", 0), GetRSInt32(bizManager, "time", 0));

                    // Nested parameter rows of the current record, drained before the outer loop
                    // advances, in the same way as for component status.
                    CATSAPI_Inner.CATSAPI_Fetch_AlgoInstanceForMinitorResult_Params(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        aUInfo.Params[GetRSString(bizManager, "name")] = GetRSString(bizManager, "value");
                    }

                    try
                    {
                        // A throwing handler is logged and the next record is still processed.
                        if(OnAlgoInstUpdateMonPubbed != null)
                            OnAlgoInstUpdateMonPubbed(aUInfo);
                    }
                    catch(Exception e1)
                    {
                        CATSAPI.logerror("OnAlgoInstUpdateMonPubbed call failed::{0}",e1);
                    }
                }
            }
        }

        /// <summary>
        /// Same subscribe contract as the other topics: the staging calls come first, a non-zero
        /// return throws CATSBizException built from the last error, and pubNotify is attached once
        /// only after success.
        /// </summary>
        public void SubAlgoInstanceUpdateForMonitor(T_CatsPubNotify<AlgoInstUpdateMonItem> pubNotify, T_CatsBizNotify<int> answerCB)
        {
            IntPtr bizObj = bizManager.GetHandle();
            CATSAPI_Inner.CATSAPI_PreSub_AlgoInstanceUpdateForMonitor(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            if (0 != CATSAPI_Inner.CATSAPI_SubScribe_AlgoInstanceUpdateForMonitor(bizObj, OnAlgoInstUpdateMonPubbedEntry, IntPtr.Zero, (cb) =>
            {
                CRetVal<int> retVal = new CRetVal<int>();
                string tmpStr;
                int tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                try
                {
                    answerCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }
            , IntPtr.Zero))
            {
                string tmpErrMsg;
                int tmpRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpErrMsg);
                CATSAPI.logerror("subscribe algo instance for mon failed:{0}", tmpErrMsg);
                throw new CATSBizException { ErrorCode = tmpRet, ErrorMsg = tmpErrMsg, Level = ExceptionLevel.Normal };
            } else
            {
                // pubNotify is attached only if no equal delegate is on the list, so a repeated
                // call with the same handler still renews the native registration without a second
                // raise per record.
                if (OnAlgoInstUpdateMonPubbed == null || (OnAlgoInstUpdateMonPubbed != null && !OnAlgoInstUpdateMonPubbed.GetInvocationList().Any(x => x.Equals(pubNotify))))
                    OnAlgoInstUpdateMonPubbed += pubNotify;
            }
        }

        /// <summary>
        /// Unsubscribes the algo instance update topic. Outcome reporting matches the other
        /// unsubscribe methods, and OnAlgoInstUpdateMonPubbed keeps its handlers.
        /// </summary>
        public void UnSubAlgoInstanceUpdateForMonitor(T_CatsBizNotify<int> pAnsCB)
        {
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = 0;
            retVal.retVal = 0;
            CATSAPI_Inner.CATSAPI_PreUnSub_AlgoInstanceUpdateForMonitor(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            int tmpRet = CATSAPI_Inner.CATSAPI_UnSubscribe_AlgoInstanceUpdateForMonitor(bizManager.GetHandle(), (nCBArg) =>
            {
                string tmpErrMsg;
                int tmpRet1 = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpErrMsg);
                if (tmpRet1 != 0)
                {
                    CATSAPI.logerror("failed to unsub algo inst for mon: {0}", tmpErrMsg);
                }
                retVal.nRetCode = tmpRet1;
                retVal.sErrorMsg = tmpErrMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0);
            if (tmpRet != 0)
            {
                string tmpErrMsg;
                int tmpRet1 = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpErrMsg);
                CATSAPI.logerror("failed to unsub algo inst for mon: {0}", tmpErrMsg);
                throw new CATSBizException { ErrorCode = tmpRet1, ErrorMsg = tmpErrMsg, Level = ExceptionLevel.Normal };
            }
        }

        #endregion

        #region 算法执行统计订阅回报

        /// <summary>
        /// Caller handlers for execution statistics rows, added only by
        /// SubAlgoExecStatsUpdateForMonitor and raised only by OnAlgoExecStatsUpdateMonPubbedEntry.
        /// </summary>
        private event T_CatsPubNotify<AlgoExecStatsItem> OnAlgoExecStatsMonPubbed;
        /// <summary>
        /// Push callback for execution statistics. Unlike the other entry methods it does not check
        /// the handle's last error first. Each statistics row is stored in algoExecStatsCache and
        /// then raised to the event.
        /// </summary>
        private void OnAlgoExecStatsUpdateMonPubbedEntry(IntPtr vp)
        {
            // The lock is held for the whole push, including the handler calls. GetAlgoExecStats
            // on another thread waits until every row of this push is stored and delivered, while
            // a handler calling it on this thread re-enters, since Monitor locks are reentrant.
            lock (algoExecStatsCache)
            {
                CATSAPI_Algo.CATSAPI_Fetch_AlgoExecStatisDataResult(bizManager.GetHandle());
                // Only the first top-level record is read, with if rather than while. Its algoId
                // and algoInstanceId are stamped on every statistics row below.
                if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    string algoId = GetRSString(bizManager, "algoId");
                    string algoInstanceId = GetRSString(bizManager, "algoInstanceId");
                    // Creates the per-instance map on first sight, so the indexed store below
                    // never hits a missing key.
                    if (!algoExecStatsCache.ContainsKey(algoInstanceId))
                    {
                        algoExecStatsCache[algoInstanceId] = new Dictionary<string, AlgoExecStatsItem>();
                    }
                    // Switches to the statistics rows under the current record; each row carries
                    // one set of account, symbol and side figures.
                    CATSAPI_Algo.CATSAPI_Fetch_AlgoExecStatisDataResult_ExecStatisData(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        AlgoExecStatsItem item = new AlgoExecStatsItem();
                        item.AlgoId = algoId;
                        item.AlgoInstanceId = algoInstanceId;

                        item.AcctType = GetRSString(bizManager, "acctType");
                        item.Acct = GetRSString(bizManager, "acct");
                        item.Symbol = GetRSString(bizManager, "symbol");
                        item.TradeSide = GetRSString(bizManager, "tradeSide");
                        item.TargetQty = GetRSInt32(bizManager, "targetQty", 0);
                        item.OrderQty = GetRSInt32(bizManager, "orderQty", 0);
                        item.OrderPrice = GetRSDouble(bizManager, "orderPrice",0);
                        item.FilledQty = GetRSInt32(bizManager, "filledQty", 0);
                        item.PendingQty = GetRSInt32(bizManager, "pendingQty", 0);
                        item.AvgPrice = GetRSDouble(bizManager, "avgPrice", 0);
                        item.CancelQty = GetRSInt32(bizManager, "cancelQty", 0);
                        item.RejectQty = GetRSInt32(bizManager, "rejectQty", 0);
                        item.OrderCnt = GetRSInt32(bizManager, "orderCnt", 0);
                        item.CancelCnt = GetRSInt32(bizManager, "cancelCnt", 0);
                        item.FilledCnt = GetRSInt32(bizManager, "filledCnt", 0);
                        item.PendingCnt = GetRSInt32(bizManager, "pendingCnt", 0);
                        item.RejectCnt = GetRSInt32(bizManager, "rejectCnt", 0);
                        item.Remark = GetRSString(bizManager, "remark");
                        item.LastOrderNo = GetRSString(bizManager, "lastOrderNo");
                        item.LastOrderStatus = GetRSInt32(bizManager, "lastOrderStatus",0);
                        item.LastError = GetRSString(bizManager, "lastError");
                        item.LastOrderType = GetRSString(bizManager, "lastOrderType");
                        item.LastOrderPrice = GetRSDouble(bizManager, "lastOrderPrice", 0);

                        // Stores or replaces the row by item.GetKey(), so a later row with the
                        // same key overwrites the earlier one and the cache holds the newest row
                        // per key. The store comes before the raise, so a handler calling
                        // GetAlgoExecStats already sees this row.
                        algoExecStatsCache[algoInstanceId][item.GetKey()] = item;

                        try
                        {
                            // A throwing handler is logged, and the remaining rows of this push
                            // are still cached and raised.
                            if (OnAlgoExecStatsMonPubbed != null)
                                OnAlgoExecStatsMonPubbed(item);
                        }
                        catch (Exception e1)
                        {
                            CATSAPI.logerror("OnAlgoExecStatsUpdateMonPubbed call failed::{0}", e1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes execution statistics for one algo and instance, using the account and token
        /// passed in instead of SetCatsAcct. On success pubNotify is attached once; a non-zero
        /// subscribe return throws CATSBizException built from the last error.
        /// </summary>
        public void SubAlgoExecStatsUpdateForMonitor(string catsAcct, string catsToken, string algoId, string instanceId, T_CatsPubNotify<AlgoExecStatsItem> pubNotify, T_CatsBizNotify<int> answerCB)
        {
            IntPtr bizObj = bizManager.GetHandle();
            CATSAPI_Algo.CATSAPI_PreSub_AlgoExecStatisData(bizManager.GetHandle());
            // 本客户端需要获取这个用户的所有信息，token设置SYS
            CATSAPI.CATSAPI_SetParam(bizObj, "catsAcct", catsAcct);
            CATSAPI.CATSAPI_SetParam(bizObj, "catsToken", catsToken);
            CATSAPI.CATSAPI_SetParam(bizObj, "algoId", algoId);
            CATSAPI.CATSAPI_SetParam(bizObj, "algoInstanceId", instanceId);
            // Only when both account and token equal "SYS" is the extra catsToken_SYS_FLAG
            // parameter staged. The == comparison is ordinal and case-sensitive, so "sys" or a
            // single "SYS" sends just the four parameters.
            if(catsAcct == "SYS" && catsToken == "SYS")
            {
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsToken_SYS_FLAG", "SYS_FLAG_PLACEHOLDER");
            }

            // OnAlgoExecStatsUpdateMonPubbedEntry becomes the push callback, so rows from this
            // subscription also fill algoExecStatsCache.
            if (0 != CATSAPI_Algo.CATSAPI_Subscribe_AlgoExecStatisData(bizObj, OnAlgoExecStatsUpdateMonPubbedEntry, IntPtr.Zero, (cb) =>
            {
                CRetVal<int> retVal = new CRetVal<int>();
                string tmpStr;
                int tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                try
                {
                    answerCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }
            , IntPtr.Zero))
            {
                string tmpErrMsg;
                int tmpRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpErrMsg);
                CATSAPI.logerror("subscribe algo instance for mon failed:{0}", tmpErrMsg);
                throw new CATSBizException { ErrorCode = tmpRet, ErrorMsg = tmpErrMsg, Level = ExceptionLevel.Normal };
            }
            else
            {
                // Attaches pubNotify only if it is not already on the list; the cache is filled
                // for every push regardless of how many handlers there are.
                if (OnAlgoExecStatsMonPubbed == null || (OnAlgoExecStatsMonPubbed != null && !OnAlgoExecStatsMonPubbed.GetInvocationList().Any(x => x.Equals(pubNotify))))
                    OnAlgoExecStatsMonPubbed += pubNotify;
            }
        }

        /// <summary>
        /// Returns a copy of the cached rows for one instance, taken under the cache lock, so the
        /// caller can enumerate it while pushes keep arriving. An unknown instance gives an empty
        /// list, and a null instanceId makes ContainsKey throw ArgumentNullException. Row order
        /// follows Dictionary enumeration, which is not specified.
        /// </summary>
        public List<AlgoExecStatsItem> GetAlgoExecStats(string instanceId)
        {
            List<AlgoExecStatsItem> retList = new List<AlgoExecStatsItem>();
            lock (algoExecStatsCache)
            {
                if (algoExecStatsCache.ContainsKey(instanceId))
                {
                    retList.AddRange(algoExecStatsCache[instanceId].Values);
                }
            }
            return retList;
        }


        /// <summary>
        /// Stages the same four parameters and SYS flag rule as the subscribe call. pAnsCB gets the
        /// acknowledgement's last error, and an immediate non-zero return throws. The handlers on
        /// OnAlgoExecStatsMonPubbed and the cached rows for the instance are both kept.
        /// </summary>
        public void UnSubAlgoExecStatsUpdateForMonitor(string catsAcct, string catsToken, string algoId, string instanceId, T_CatsBizNotify<int> pAnsCB)
        {
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = 0;
            retVal.retVal = 0;

            CATSAPI_Algo.CATSAPI_PreUnSub_AlgoExecStatisData(bizManager.GetHandle());
            // 本客户端需要获取这个用户的所有信息，token设置SYS
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsAcct", catsAcct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsToken", catsToken);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", algoId);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", instanceId);
            if (catsAcct == "SYS" && catsToken == "SYS")
            {
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsToken_SYS_FLAG", "SYS_FLAG_PLACEHOLDER");
            }

            int tmpRet = CATSAPI_Algo.CATSAPI_UnSubscribe_AlgoExecStatisData(bizManager.GetHandle(), (nCBArg) =>
            {
                string tmpErrMsg;
                int tmpRet1 = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpErrMsg);
                if (tmpRet1 != 0)
                {
                    CATSAPI.logerror("failed to unsub algo exec stats for mon: {0}", tmpErrMsg);
                }
                retVal.nRetCode = tmpRet1;
                retVal.sErrorMsg = tmpErrMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0);
            if (tmpRet != 0)
            {
                string tmpErrMsg;
                int tmpRet1 = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpErrMsg);
                CATSAPI.logerror("failed to unsub algo exec stats for mon: {0}", tmpErrMsg);
                throw new CATSBizException { ErrorCode = tmpRet1, ErrorMsg = tmpErrMsg, Level = ExceptionLevel.Normal };
            }
        }

        #endregion

        #region 算法运行日志订阅

        /// <summary>
        /// Caller handlers for algo run logs, added only by SubAlgoRunLogForMonitor and raised only
        /// by OnAlgoRunLogMonPubbedEntry.
        /// </summary>
        private event T_CatsPubNotify<AlgoInstanceRunLog> OnAlgoRunLogMonPubbed;
        /// <summary>
        /// Reads the first top-level record of a run log push, collects all of its log rows into
        /// one AlgoInstanceRunLog, and raises the event once for the whole batch. Like the
        /// statistics entry, it does not check the handle's last error first.
        /// </summary>
        void OnAlgoRunLogMonPubbedEntry(IntPtr vp)
        {
            CATSAPI_Algo.CATSAPI_Fetch_AlgoRunLogResult(bizManager.GetHandle());
            if(CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            {
                AlgoInstanceRunLog item = new AlgoInstanceRunLog();
                // GetCStrField writes through out straight into the item's fields, so no
                // intermediate locals are needed.
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoId", out item.algoId);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoInstanceId", out item.algoInstanceId);
                CATSAPI_Algo.CATSAPI_Fetch_AlgoRunLogResult_Logs(bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    RunLog log = new RunLog();
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "msg", out log.message);
                    // level, date and time are passed by ref into the RunLog fields. Date and time
                    // stay raw integers here; they are not converted with IntMsToDatetime.
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "level", ref log.level);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "date", ref log.date);
                    CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "time", ref log.time);
                    item.logs.Add(log);
                }

                // One raise per push. A throwing handler is logged, and the later handlers in the
                // list miss this batch.
                try
                {
                    if (OnAlgoRunLogMonPubbed != null)
                        OnAlgoRunLogMonPubbed(item);
                }
                catch (Exception e1)
                {
                    CATSAPI.logerror("OnAlgoRunLogMonPubbed call failed::{0}", e1);
                }
            }
        }

        /// <summary>
        /// Subscribes run logs for one algo instance with explicit account and token, applying the
        /// same SYS flag rule as the statistics subscription. On success pubNotify is attached
        /// once; on a non-zero return CATSBizException is thrown.
        /// </summary>
        public void SubAlgoRunLogForMonitor(string catsAcct, string catsToken, string algoId, string instanceId, T_CatsPubNotify<AlgoInstanceRunLog> pubNotify, T_CatsBizNotify<int> answerCB)
        {
            IntPtr bizObj = bizManager.GetHandle();
            CATSAPI_Algo.CATSAPI_PreSub_AlgoRunLog(bizManager.GetHandle());
            // 本客户端需要获取这个用户的所有信息，token设置SYS
            CATSAPI.CATSAPI_SetParam(bizObj, "catsAcct", catsAcct);
            CATSAPI.CATSAPI_SetParam(bizObj, "catsToken", catsToken);
            CATSAPI.CATSAPI_SetParam(bizObj, "algoId", algoId);
            CATSAPI.CATSAPI_SetParam(bizObj, "algoInstanceId", instanceId);
            if (catsAcct == "SYS" && catsToken == "SYS")
            {
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsToken_SYS_FLAG", "SYS_FLAG_PLACEHOLDER");
            }

            if (0 != CATSAPI_Algo.CATSAPI_Subscribe_AlgoRunLog(bizObj, OnAlgoRunLogMonPubbedEntry, IntPtr.Zero, (cb) =>
            {
                CRetVal<int> retVal = new CRetVal<int>();
                string tmpStr;
                int tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                try
                {
                    answerCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }
            , IntPtr.Zero))
            {
                string tmpErrMsg;
                int tmpRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpErrMsg);
                CATSAPI.logerror("subscribe algo run log for mon failed:{0}", tmpErrMsg);
                throw new CATSBizException { ErrorCode = tmpRet, ErrorMsg = tmpErrMsg, Level = ExceptionLevel.Normal };
            }
            else
            {
                if (OnAlgoRunLogMonPubbed == null || (OnAlgoRunLogMonPubbed != null && !OnAlgoRunLogMonPubbed.GetInvocationList().Any(x => x.Equals(pubNotify))))
                    OnAlgoRunLogMonPubbed += pubNotify;
            }
        }

        /// <summary>
        /// Unsubscribes run logs with the same four parameters and SYS flag rule. Failures are
        /// reported as in the other unsubscribe methods, and the event's handlers remain.
        /// </summary>
        public void UnSubAlgoRunLogForMonitor(string catsAcct, string catsToken, string algoId, string instanceId, T_CatsBizNotify<int> pAnsCB)
        {
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = 0;
            retVal.retVal = 0;
            CATSAPI_Algo.CATSAPI_PreUnSub_AlgoRunLog(bizManager.GetHandle());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsAcct", catsAcct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsToken", catsToken);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", algoId);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", instanceId);
            if (catsAcct == "SYS" && catsToken == "SYS")
            {
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsToken_SYS_FLAG", "SYS_FLAG_PLACEHOLDER");
            }

            int tmpRet = CATSAPI_Algo.CATSAPI_UnSubscribe_AlgoRunLog(bizManager.GetHandle(), (nCBArg) =>
            {
                string tmpErrMsg;
                int tmpRet1 = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpErrMsg);
                if (tmpRet1 != 0)
                {
                    CATSAPI.logerror("failed to unsub algo runlog for mon: {0}", tmpErrMsg);
                }
                retVal.nRetCode = tmpRet1;
                retVal.sErrorMsg = tmpErrMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0);
            if (tmpRet != 0)
            {
                string tmpErrMsg;
                int tmpRet1 = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpErrMsg);
                CATSAPI.logerror("failed to unsub algo runlog for mon: {0}", tmpErrMsg);
                throw new CATSBizException { ErrorCode = tmpRet1, ErrorMsg = tmpErrMsg, Level = ExceptionLevel.Normal };
            }
        }

        #endregion

        #region 算法管理端查询算法停止更新

        public void AlgoStop(string catsAcct, string catsToken, AlgoStopField field, T_CatsBizNotify<int> pAnsCB)
        {
            // BizBeforeExecCheck runs before anything is staged on the handle. The request is
            // addressed by field.algoId and field.algoInstanceId, and it uses the account and
            // token passed in rather than SetCatsAcct.
            BizBeforeExecCheck();
            CATSAPI_Algo.CATSAPI_Prepare_StopAlgo(bizManager.GetHandle());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsAcct", catsAcct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsToken", catsToken);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", field.algoId);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", field.algoInstanceId);
            if (catsAcct == "SYS" && catsToken == "SYS")
            {
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsToken_SYS_FLAG", "SYS_FLAG_PLACEHOLDER");
            }
            // nReqId only correlates the reply: it goes into retVal.nId and is not passed to the
            // native call, which gets 0 as its callback argument. This method does not return it,
            // so callers see it only inside pAnsCB.
            long nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            retVal.arg = 0;

            // A non-zero Execute return goes to BizAfterExecCheck with ExceptionLevel.Normal, and
            // the reply otherwise arrives through the lambda with the handle's last error.
            if (0 != CATSAPI_Algo.CATSAPI_Execute_StopAlgo(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // 代打接口
        public long AgentAlgoStop(string catsAcct, string catsToken, AlgoStopField field, T_CatsBizNotify<int> pAnsCB)
        {
            // Same staging as AlgoStop through the agent stop request. The method also returns
            // nReqId so the caller can match it to retVal.nId in pAnsCB, and it logs both the
            // request and the callback under that id.
            BizBeforeExecCheck();
            CATSAPI_Algo.CATSAPI_Prepare_AgentStopAlgo(bizManager.GetHandle());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsAcct", catsAcct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsToken", catsToken);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", field.algoId);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", field.algoInstanceId);
            if (catsAcct == "SYS" && catsToken == "SYS")
            {
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsToken_SYS_FLAG", "SYS_FLAG_PLACEHOLDER");
            }
            long nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            retVal.arg = 0;
            // DumpObjectSimple(field) writes the whole stop field into the log line next to the
            // request id.
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgentAlgoStop({0}):{1}", nReqId, DumpObjectSimple(field)));
            if (0 != CATSAPI_Algo.CATSAPI_Execute_AgentStopAlgo(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz AgentAlgoStop({0}) CB {1} {2}", nReqId, tmpRetVal, tmpStr));
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }


        public long AlgoUpdate(string catsAcct, string catsToken, AlgoUpdateField field, T_CatsBizNotify<int> pAnsCB)
        {
            BizBeforeExecCheck();
            CATSAPI_Algo.CATSAPI_Prepare_UpdateAlgoInstance(bizManager.GetHandle());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsAcct", catsAcct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsToken", catsToken);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", field.algoId);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", field.algoInstanceId);
            if (catsAcct == "SYS" && catsToken == "SYS")
            {
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsToken_SYS_FLAG", "SYS_FLAG_PLACEHOLDER");
            }
            // Each entry of field.mParams becomes one group parameter of the form
            // name=KEY;value=VALUE. For example, {"a": "1", "b": "2"} stages "name=a;value=1" and
            // then "name=b;value=2". Keys and values are inserted verbatim, so a ';' or '=' inside
            // them ends up inside that text.
            foreach (var pair in field.mParams)
            {
                string param = $"name={pair.Key};value={pair.Value}";
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), param);
            }
            
            // The id is taken after staging and before Execute, so the log line below and the
            // callback log share it; AlgoUpdate returns it as well.
            long nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;

            // Logs the instance and every parameter as key=value joined by commas, so the same
            // example logs "Params:a=1,b=2".
            CATSBizManager.CATSBiz_loginfo($"Biz AlgoUpdate({nReqId}):{field.algoInstanceId},Params:{string.Join(",",field.mParams.Select(pair=>$"{pair.Key}={pair.Value}").ToArray())}");
            if (0 != CATSAPI_Algo.CATSAPI_Execute_UpdateAlgoInstance(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                CATSBizManager.CATSBiz_loginfo($"Biz AlgoUpdate({nReqId}) CB {tmpRetVal} {tmpStr}");
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nReqId;
        }

        #endregion

        #region SOD运维台

        // SOD运维台
        public void SVRReloadCommodities(T_CatsBizNotify<int> pAnsCB)
        {
            // Sends a commodity reload request without parameters beyond what SetCatsAcct stages.
            // pAnsCB gets only the last error code and message, and nReqId stays internal to
            // retVal.nId.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_SVRReloadCommodities(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            retVal.arg = 0;
            if (0 != CATSAPI_Inner.CATSAPI_Execute_SVRReloadCommodities(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // 设置白名单状态信息
        public void SetWhiteListSwitch(string clientType, bool switch1, bool switch2, T_CatsBizNotify<int> pAnsCB)
        {
            // Stages clientType and the two switches after SetCatsAcct; the reply carries no data
            // beyond the error code and message.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_SetWhiteListSwitch(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "clientType", clientType);
            // bool.ToString() gives "True" or "False", and ToLower turns that into "true" or
            // "false", which is the text the native side receives.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "switch1", switch1.ToString().ToLower());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "switch2", switch2.ToString().ToLower());


            long nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            retVal.arg = 0;
            if (0 != CATSAPI_Inner.CATSAPI_Execute_SetWhiteListSwitch(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;

                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // 读取白名单状态信息
        public void QueryWhiteListSwitch(T_CatsBizNotify<List<Tuple<string, bool, bool>>> pAnsCB)
        {
            // Reads every whitelist switch entry. The list starts empty and is filled inside the
            // callback, so an empty result and a failed request both reach pAnsCB with no entries,
            // told apart only by nRetCode.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_QueryWhiteListSwitch(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long nReqId = bizManager.GetNextSequence();

            CRetVal<List<Tuple<string, bool, bool>>> retVal = new CRetVal<List<Tuple<string, bool, bool>>>();
            retVal.nId = nReqId;
            retVal.retVal = new List<Tuple<string, bool, bool>>();
            retVal.arg = 0;
            if (0 != CATSAPI_Inner.CATSAPI_Execute_QueryWhiteListSwitch(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                // Rows are fetched whatever the error code is; each row becomes a tuple of
                // clientType, switch1 and switch2, in arrival order.
                CATSAPI_Inner.CATSAPI_Fetch_QueryWhiteListSwitchResult(bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    retVal.retVal.Add(new Tuple<string, bool, bool>(GetRSString(bizManager, "clientType"), GetRSBool(bizManager, "switch1"), GetRSBool(bizManager, "switch2")));
                }
                
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // 手动任务
        public void DoSODSingleStep(string processId, T_CatsBizNotify<int> pAnsCB)
        {
            // Runs a single start-of-day task identified by processId. Only the error code and
            // message come back.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_SODTask(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            // processId is sent as given, after SetCatsAcct, so it is the last parameter staged
            // before Execute.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "processId", processId);
            long nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            retVal.arg = 0;
            if (0 != CATSAPI_Inner.CATSAPI_Execute_SODTask(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // 执行SOD初始化过程
        public void DoSODProcessInit(T_CatsBizNotify<int> pAnsCB)
        {
            // Triggers the start-of-day initialisation with no parameters beyond SetCatsAcct. The
            // reply reports only success or the error.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_SODProcessInit(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            retVal.arg = 0;
            if (0 != CATSAPI_Inner.CATSAPI_Execute_SODProcessInit(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // 批量处理任务
        public void DoSODBatchProcess(T_CatsBizNotify<int> pAnsCB)
        {
            // Triggers the start-of-day batch process. It follows the same Prepare, SetCatsAcct,
            // Execute sequence as the other start-of-day requests and reports only the error code
            // and message.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_SODProcess(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            retVal.arg = 0;
            if (0 != CATSAPI_Inner.CATSAPI_Execute_SODProcess(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // 手动任务
        public void DoEODSingleStep(string processId, T_CatsBizNotify<int> pAnsCB)
        {
            // End-of-day counterpart of DoSODSingleStep: it runs the task named by processId and
            // returns only the error code and message.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_EODTask(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "processId", processId);
            long nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            retVal.arg = 0;
            if (0 != CATSAPI_Inner.CATSAPI_Execute_EODTask(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // 执行日历江处理过程
        public void DoEODHisProcess(T_CatsBizNotify<int> pAnsCB)
        {
            // Triggers the end-of-day history process; there are no parameters beyond SetCatsAcct
            // and no result rows.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_EODHisProcess(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            retVal.arg = 0;
            if (0 != CATSAPI_Inner.CATSAPI_Execute_EODHisProcess(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // 批量处理任务
        public void DoEODBatchProcess(T_CatsBizNotify<int> pAnsCB)
        {
            // Triggers the end-of-day batch process, mirroring DoSODBatchProcess on the end-of-day
            // request pair.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_EODProcess(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            retVal.arg = 0;
            if (0 != CATSAPI_Inner.CATSAPI_Execute_EODProcess(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
        #endregion

        // 执行MDB操作
        public void QueryMDB(string sql, T_CatsBizNotify<System.Data.DataTable> pAnsCB, bool isUTF8Encoing = true)
        {
            // Runs a query SQL on the management MDB and rebuilds the reply as a DataTable of
            // string columns. SetCatsAcct is not called here. isUTF8Encoing affects only how cell
            // text is read back; the SQL text itself is always staged with plain SetParam.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_MDBQueryForManager(bizManager.GetHandle());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "sql", sql);

            long nReqId = bizManager.GetNextSequence();

            CRetVal<System.Data.DataTable> retVal = new CRetVal<System.Data.DataTable>();
            retVal.nId = nReqId;
            retVal.arg = 0;
            if (0 != CATSAPI_Inner.CATSAPI_Execute_MDBQueryForManager(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                CATSAPI_Inner.CATSAPI_Fetch_MDBQueryForManagerResult(bizManager.GetHandle());
                System.Data.DataTable retDataTable = new System.Data.DataTable();

                // The reply is a stream of cells, each with rowID, columnID and data. nRowIndex
                // remembers the rowID of the previous cell, so starting at 0 means header cells
                // never open a data row.
                int nRowIndex = 0, nTableColCnt = 0;
                System.Data.DataRow dataRow = null;
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    int nRowID = GetRSInt32(bizManager, "rowID", 0);
                    int nColID = GetRSInt32(bizManager, "columnID", 0);
                    string tmpData = string.Empty;
                    if (isUTF8Encoing)
                    {
                        tmpData = GetRSStringUTF8(bizManager, "data");
                    }
                    else
                    {
                        tmpData = GetRSStringGBK(bizManager, "data");
                    }
                    // A new DataRow is appended whenever rowID differs from the previous cell's.
                    // For example, cells (0,0,"a"), (0,1,"b"), (1,0,"x"), (1,1,"y"), (2,0,"z")
                    // give columns a and b and the rows [x, y] and [z, null]. Cells of one row
                    // therefore have to arrive together; a rowID that comes back later opens
                    // another row.
                    if (nRowIndex != nRowID)
                    {
                        nRowIndex = nRowID;
                        if (nRowID > 0)
                        {
                            dataRow = retDataTable.NewRow();
                            retDataTable.Rows.Add(dataRow);
                        }
                    }
                    // Row 0 carries header cells, and each one adds a string column named by its
                    // text, so header names must be distinct because DataColumnCollection.Add
                    // rejects a duplicate. All header cells must precede data cells, since
                    // SetField only accepts column ids below the column count reached so far.
                    if (nRowID == 0)
                    {
                        retDataTable.Columns.Add(tmpData, typeof(string));
                        nTableColCnt++;
                    }
                    else
                    {
                        dataRow.SetField(nColID, tmpData);
                    }
                }

                // The table is assigned even when the error code is non-zero, in which case it is
                // usually empty.
                retVal.retVal = retDataTable;

                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// Runs a modifying SQL on the MDB and reports the affected row count. With isUTF8Encoing
        /// set, the SQL is staged with SetParamUTF8; otherwise it uses SetParam.
        /// </summary>
        public void ModifyMDB(string sql, T_CatsBizNotify<int> pAnsCB, bool isUTF8Encoing = true)
        {
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_MDBExec(bizManager.GetHandle());
            if (isUTF8Encoing)
            {
                CATSAPI.CATSAPI_SetParamUTF8(bizManager.GetHandle(), "sql", sql);
            } else
            {
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "sql", sql);
            }

            long nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.arg = 0;
            if (0 != CATSAPI_Inner.CATSAPI_Execute_MDBExec(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                CATSAPI_Inner.CATSAPI_Fetch_MDBExecResult(bizManager.GetHandle());
                // Only the first result row is read. When there is none, retVal.retVal keeps its
                // default of 0, which looks the same as zero affected rows.
                if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    retVal.retVal = GetRSInt32(bizManager, "affectedRowCnt", 0);
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /*
        describe : 用户退出接口
        return : ref nReqId for req id
        */
        public long CatsLogout(string catsAcct, string catsToken, bool removeToken, T_CatsBizNotify<int> rspCallBack)
        {
            // Logs out the given account with its token. It runs neither BizBeforeExecCheck nor
            // SetCatsAcct, and removeToken is sent as "true" or "false".
            long nReqId;
            CATSAPI_Acc.CATSAPI_Prepare_CATSAcctLogout(bizManager.GetHandle());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsAcct", catsAcct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsToken", catsToken);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "removeTokenFlag", removeToken.ToString().ToLower());
            nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            retVal.arg = 0;
            // Unlike the other requests, rspCallBack is invoked directly, without the surrounding
            // try and log. The callback argument passed to Execute is IntPtr.Zero.
            if (0 != CATSAPI_Acc.CATSAPI_Execute_CATSAcctLogout(bizManager.GetHandle(), (nCBArg) =>
            {
                string tmpErrMsg;
                int tmpRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpErrMsg);
                retVal.nRetCode = tmpRet;
                retVal.sErrorMsg = tmpErrMsg;
                rspCallBack(retVal);
            }, IntPtr.Zero))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }

        #region OMS接口

        // 查询所有账户
        public void GetAllOMSAccountAndLogin(T_CatsBizNotify<List<CATSSubAcct>> pAnsCB)
        {
            // Lists every OMS account the server returns for the manager's session and marks each
            // as logged in.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_GetAllOMSAccountAndLogin(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long nReqId = bizManager.GetNextSequence();

            CRetVal<List<CATSSubAcct>> retVal = new CRetVal<List<CATSSubAcct>>();
            retVal.nId = nReqId;
            retVal.arg = 0;
            retVal.retVal = new List<CATSSubAcct>();
            if (0 != CATSAPI_Inner.CATSAPI_Execute_GetAllOMSAccountAndLogin(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                CATSAPI_Inner.CATSAPI_Fetch_GetAllOMSAccountAndLoginResult(bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    CATSSubAcct item = new CATSSubAcct();
                    item.acctType = GetRSString(bizManager, "acctType");
                    item.acct = GetRSString(bizManager, "acct");
                    // The login flag is set to true for every returned row; this request reads no
                    // login state from the server.
                    item.m_bLoginFlag = true;
                    retVal.retVal.Add(item);
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // 查询委托
        public void OrderQueryForMgmt(OrderQueryField field, T_CatsBizNotify<List<OrderQueryRspItem>> pAnsCB)
        {
            // Queries orders for management with paging and optional filters, after SetCatsAcct.
            // Each returned row becomes one OrderQueryRspItem, in arrival order.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_OrderQueryForMgmt(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", field.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", field.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", field.symbol);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "tradeSide", field.tradeSide);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderNo", field.orderNo);
            // The three filter switches are sent as "true" or "false" text, while isDesc below is
            // sent as "1" or "0"; each parameter keeps the format the native side reads for it.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "filterByStatus", field.filterByStatus.ToString().ToLower());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "status", field.status);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "filterByCorrType", field.filterByCorrType.ToString().ToLower());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "corrType", field.corrType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "filterByCorrId", field.filterByCorrId.ToString().ToLower());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "corrId", field.corrId);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioId", field.portfolioId);
            // index and queryCnt go out as decimal text from ToString(), so paging is driven
            // entirely by these two values.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "index", field.index.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "queryCnt", field.queryCnt.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "isDesc", field.isDesc ? "1" : "0");
            long nReqId = bizManager.GetNextSequence();

            CRetVal<List<OrderQueryRspItem>> retVal = new CRetVal<List<OrderQueryRspItem>>();
            retVal.nId = nReqId;
            retVal.arg = 0;
            retVal.retVal = new List<OrderQueryRspItem>();
            if (0 != CATSAPI_Inner.CATSAPI_Execute_OrderQueryForMgmt(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                CATSAPI_Inner.CATSAPI_Fetch_OrderQueryForMgmtResult(bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    OrderQueryRspItem item = new OrderQueryRspItem();
                    item.symbol = GetRSString(bizManager, "symbol");
                    item.orderQty = GetRSInt32(bizManager, "orderQty", 0);
                    item.orderPrice = GetRSDouble(bizManager, "orderPrice", 0);
                    item.tradeSide = GetRSString(bizManager, "tradeSide");
                    item.orderType = GetRSString(bizManager, "orderType");
                    item.orderParam = GetRSString(bizManager, "orderParam");
                    item.orderNo = GetRSString(bizManager, "orderNo");
                    item.filledQty = GetRSInt32(bizManager, "filledQty", 0);
                    item.avgPrice = GetRSDouble(bizManager, "avgPrice", 0);
                    item.cancelQty = GetRSInt32(bizManager, "cancelQty", 0);
                    // orderDate and orderTime are combined by IntMsToDatetime: a missing date
                    // means today and a missing time gives DateTime.MinValue.
                    item.orderTime = IntMsToDatetime(GetRSInt32(bizManager, "orderDate", 0), GetRSInt32(bizManager, "orderTime", 0));
                    item.status = GetRSInt32(bizManager, "status", 0);
                    item.corrType = GetRSString(bizManager, "corrType");
                    item.corrId = GetRSString(bizManager, "corrId");
                    item.text = GetRSString(bizManager, "text");
                    item.catsAcct = GetRSString(bizManager, "catsAcct");
                    item.portfolioId = GetRSString(bizManager, "portfolioId");
                    retVal.retVal.Add(item);
                }
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // 查询委托-提供丰富的OMS登录账户信息
        public void OrderQueryNew(OrderQueryField field, T_CatsBizNotify<List<OrderQueryRspItem>> pAnsCB, bool isUTF8Encoing=true)
        {
            // Order query with more fields per row, without SetCatsAcct. isUTF8Encoing picks the
            // decoding of the free-text field only.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_OrderQueryNew(bizManager.GetHandle());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", field.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", field.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", field.symbol);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "tradeSide", field.tradeSide);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderNo", field.orderNo);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "index", field.index.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "queryCnt", field.queryCnt.ToString());
            long nReqId = bizManager.GetNextSequence();

            CRetVal<List<OrderQueryRspItem>> retVal = new CRetVal<List<OrderQueryRspItem>>();
            retVal.nId = nReqId;
            retVal.arg = 0;
            retVal.retVal = new List<OrderQueryRspItem>();
            if (0 != CATSAPI_Inner.CATSAPI_Execute_OrderQueryNew(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                CATSAPI_Inner.CATSAPI_Fetch_OrderQueryNewResult(bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    OrderQueryRspItem item = new OrderQueryRspItem();
                    item.symbol = GetRSString(bizManager, "symbol");
                    item.orderQty = GetRSInt32(bizManager, "orderQty", 0);
                    item.extAcct = GetRSString(bizManager, "extAcct");
                    item.orderPrice = GetRSDouble(bizManager, "orderPrice", 0);
                    item.tradeSide = GetRSString(bizManager, "tradeSide");
                    item.orderType = GetRSString(bizManager, "orderType");
                    item.orderParam = GetRSString(bizManager, "orderParam");
                    item.orderNo = GetRSString(bizManager, "orderNo");
                    item.filledQty = GetRSInt32(bizManager, "filledQty", 0);
                    item.avgPrice = GetRSDouble(bizManager, "avgPrice", 0);
                    item.cancelQty = GetRSInt32(bizManager, "cancelQty", 0);
                    item.orderTime = IntMsToDatetime(GetRSInt32(bizManager, "orderDate", 0), GetRSInt32(bizManager, "orderTime", 0));
                    item.status = GetRSInt32(bizManager, "status", 0);
                    item.corrType = GetRSString(bizManager, "corrType");
                    item.corrId = GetRSString(bizManager, "corrId");
                    // Only text is decoded by the chosen encoding; the other string fields use
                    // GetRSString.
                    item.text = isUTF8Encoing? GetRSStringUTF8(bizManager, "text"):GetRSStringGBK(bizManager, "text");
                    item.catsAcct = GetRSString(bizManager, "catsAcct");
                    item.portfolioId = GetRSString(bizManager, "portfolioId");
                    // lastTime is paired with the same orderDate, so both timestamps share the
                    // order's day.
                    item.lastTime = IntMsToDatetime(GetRSInt32(bizManager, "orderDate", 0), GetRSInt32(bizManager, "lastTime", 0));
                    item.remarks = GetRSString(bizManager, "remarks");
                    item.clOrderNo = GetRSString(bizManager, "clOrderNo");
                    item.counterOrderNo = GetRSString(bizManager, "counterOrderNo");
                    item.counterTradeNo = GetRSString(bizManager, "counterTradeNo");
                    item.lastFilledQty = GetRSInt32(bizManager, "lastFilledQty", 0);
                    item.lastAvgPrice = GetRSDouble(bizManager, "lastAvgPrice", 0);
                    item.version = GetRSString(bizManager, "version");
                    item.payload = GetRSString(bizManager, "payload");
                    item.originalOrderNo = GetRSString(bizManager, "originalOrderNo");
                    item.acctType = GetRSString(bizManager, "acctType");
                    item.acct = GetRSString(bizManager, "acct");
                    item.stockAcct = GetRSString(bizManager, "stockAcct");
                    // tradeDate is kept as the raw text from the row, not converted to DateTime.
                    item.tradeDate = GetRSString(bizManager, "tradeDate");

                    retVal.retVal.Add(item);
                }
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // 查询成交
        public void TradeQueryNew(TradeQueryField field, T_CatsBizNotify<List<TradeQueryRspItem>> pAnsCB)
        {
            // Queries trades with the same filter and paging parameters as OrderQueryNew, without
            // SetCatsAcct.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_TradeQueryNew(bizManager.GetHandle());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", field.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", field.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", field.symbol);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "tradeSide", field.tradeSide);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderNo", field.orderNo);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "index", field.index.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "queryCnt", field.queryCnt.ToString());
            long nReqId = bizManager.GetNextSequence();

            CRetVal<List<TradeQueryRspItem>> retVal = new CRetVal<List<TradeQueryRspItem>>();
            retVal.nId = nReqId;
            retVal.arg = 0;
            retVal.retVal = new List<TradeQueryRspItem>();
            if (0 != CATSAPI_Inner.CATSAPI_Execute_TradeQueryNew(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                CATSAPI_Inner.CATSAPI_Fetch_TradeQueryNewResult(bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    TradeQueryRspItem item = new TradeQueryRspItem();
                    item.symbol = GetRSString(bizManager, "symbol");
                    item.tradeSide = GetRSString(bizManager, "tradeSide");
                    item.orderNo = GetRSString(bizManager, "orderNo");
                    item.tradeNo = GetRSString(bizManager, "tradeNo");
                    item.quantity = GetRSInt32(bizManager, "quantity", 0);
                    item.price = GetRSDouble(bizManager, "price", 0);
                    // The trade time is kept as the text from the row rather than converted with
                    // IntMsToDatetime.
                    item.time = GetRSString(bizManager, "time");
                    item.tradeType = GetRSString(bizManager, "tradeType");

                    retVal.retVal.Add(item);
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // 资产查询 0 港交所港股 1 深圳A股 2 深圳B股 3 上海A股 4 上海B股 5 商品期货 6 商品期权 7 金融期货 8 金融期权 9 全球外汇 10 全球加密 99 接口泛扩
        public void FundQueryForMgmt(string acctType, string acct, string currency, T_CatsBizNotify<List<FundQueryRspItem>> pAnsCB)
        {
            // Fund query for one account. The currency argument is sent under the parameter name
            // moneyType, and each returned row becomes one FundQueryRspItem.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_FundQueryForMgmt(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "moneyType", currency);
            long nReqId = bizManager.GetNextSequence();

            CRetVal<List<FundQueryRspItem>> retVal = new CRetVal<List<FundQueryRspItem>>();
            retVal.nId = nReqId;
            retVal.arg = 0;
            retVal.retVal = new List<FundQueryRspItem>();
            if (0 != CATSAPI_Inner.CATSAPI_Execute_FundQueryForMgmt(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                CATSAPI_Inner.CATSAPI_Fetch_FundQueryForMgmtResult(bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    FundQueryRspItem item = new FundQueryRspItem();
                    item.currentBalance = GetRSDouble(bizManager, "currentBalance", 0);
                    item.enabledBalance = GetRSDouble(bizManager, "enabledBalance", 0);
                    // moneyType is read as a double with default 0 here, whereas StockFundQuery
                    // reads the same field name as a string.
                    item.moneyType = GetRSDouble(bizManager, "moneyType", 0);
                    item.fundAcct = GetRSString(bizManager, "fundAcct");
                    item.extAcct = GetRSString(bizManager, "extAcct");
                    item.beginBalance = GetRSDouble(bizManager, "beginBalance", 0);
                    item.fetchBalance = GetRSDouble(bizManager, "fetchBalance", 0);
                    item.frozenBalance = GetRSDouble(bizManager, "frozenBalance", 0);
                    // Field names are passed as written and must match the names in the reply
                    // exactly; a name that does not match simply yields the default 0.
                    item.unfrozenBalace = GetRSDouble(bizManager, "unfrozenBalace", 0);
                    item.clearAmt = GetRSDouble(bizManager, "clearAmt", 0);
                    item.adjustAmt = GetRSDouble(bizManager, "adjustAmt", 0);
                    item.deposit = GetRSDouble(bizManager, "deposit", 0);
                    item.withdraw = GetRSDouble(bizManager, "withdraw", 0);
                    item.frozenMargin = GetRSDouble(bizManager, "frozenMargin", 0);
                    item.frozenCash = GetRSDouble(bizManager, "frozenCash", 0);
                    item.currMargin = GetRSDouble(bizManager, "currMargin", 0);
                    item.closeProfit = GetRSDouble(bizManager, "closeProfit", 0);
                    item.positionProfit = GetRSDouble(bizManager, "positionProfit", 0);
                    item.preBalance = GetRSDouble(bizManager, "preBalance", 0);
                    item.preMargin = GetRSDouble(bizManager, "preMargin", 0);
                    item.preDeposit = GetRSDouble(bizManager, "preDeposit", 0);
                    item.preCredit = GetRSDouble(bizManager, "preCredit", 0);
                    item.preMortgage = GetRSDouble(bizManager, "preMortgage", 0);
                    item.mortgage = GetRSDouble(bizManager, "mortgage", 0);
                    item.credit = GetRSDouble(bizManager, "credit", 0);
                    item.frozenCommission = GetRSDouble(bizManager, "frozenCommission", 0);
                    item.commission = GetRSDouble(bizManager, "commission", 0);
                    item.dynamicEquity = GetRSDouble(bizManager, "dynamicEquity", 0);
                    item.optionCloseProfile = GetRSDouble(bizManager, "optionCloseProfile", 0);
                    item.enableBailBalance = GetRSDouble(bizManager, "enableBailBalance", 0);
                    item.usedBailBalance = GetRSDouble(bizManager, "usedBailBalance", 0);
                    item.usedPurBalance = GetRSDouble(bizManager, "usedPurBalance", 0);
                    item.enablePurBalace = GetRSDouble(bizManager, "enablePurBalace", 0);
                    item.netBuyAmount = GetRSDouble(bizManager, "netBuyAmount", 0);
                    item.withdrawnRate = GetRSDouble(bizManager, "withdrawnRate", 0);
                    item.filledRate = GetRSDouble(bizManager, "filledRate", 0);
                    item.rejectedRate = GetRSDouble(bizManager, "rejectedRate", 0);

                    retVal.retVal.Add(item);
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // 资产查询-提供丰富的OMS登录账户相关信息
        public void StockFundQuery(string acctType, string acct, string moneyType, T_CatsBizNotify<List<StockFundQueryRsq>> pAnsCB)
        {
            // Stock fund query for one account and money type. It logs the request and the
            // callback under retVal.nId, so both can be matched in the log.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_StockFundQuery(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "moneyType", moneyType);
            long nReqId = bizManager.GetNextSequence();

            CRetVal<List<StockFundQueryRsq>> retVal = new CRetVal<List<StockFundQueryRsq>>();
            retVal.nId = nReqId;
            retVal.arg = 0;
            retVal.retVal = new List<StockFundQueryRsq>();
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz StockFundQuery({0}):acctType={1},acct={2},moneyType={3}", retVal.nId, acctType, acct, moneyType));

            if (0 != CATSAPI_Inner.CATSAPI_Execute_StockFundQuery(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;

                CATSBizManager.CATSBiz_loginfo($"Biz StockFundQuery({retVal.nId}) CB {tmpRetVal},{tmpStr}");

                CATSAPI_Inner.CATSAPI_Fetch_StockFundQueryResult(bizManager.GetHandle());

                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    StockFundQueryRsq item = new StockFundQueryRsq();
                    // moneyType comes back as text here; every other field is a double with
                    // default 0.
                    item.moneyType = GetRSString(bizManager, "moneyType");
                    item.currentBalance = GetRSDouble(bizManager, "currentBalance", 0);
                    item.beginBalance = GetRSDouble(bizManager, "beginBalance", 0);
                    item.enableBalance = GetRSDouble(bizManager, "enableBalance", 0);
                    item.foregiftBalance = GetRSDouble(bizManager, "foregiftBalance", 0);
                    item.mortgageBalance = GetRSDouble(bizManager, "mortgageBalance", 0);
                    item.frozenBalance = GetRSDouble(bizManager, "frozenBalance", 0);
                    item.unforzenBalance = GetRSDouble(bizManager, "unforzenBalance", 0);
                    item.fetchBalance = GetRSDouble(bizManager, "fetchBalance", 0);
                    item.fetchBalanceOld = GetRSDouble(bizManager, "fetchBalanceOld", 0);
                    item.fetchCash = GetRSDouble(bizManager, "fetchCash", 0);
                    item.marketValue = GetRSDouble(bizManager, "marketValue", 0);
                    item.assetBalance = GetRSDouble(bizManager, "assetBalance", 0);
                    item.interest = GetRSDouble(bizManager, "interest", 0);
                    item.integralBalance = GetRSDouble(bizManager, "integralBalance", 0);
                    item.fineIntegral = GetRSDouble(bizManager, "fineIntegral", 0);
                    item.preInterest = GetRSDouble(bizManager, "preInterest", 0);
                    item.preFine = GetRSDouble(bizManager, "preFine", 0);
                    item.preInterestTax = GetRSDouble(bizManager, "preInterestTax", 0);
                    item.correctBalance = GetRSDouble(bizManager, "correctBalance", 0);
                    item.fundBalance = GetRSDouble(bizManager, "fundBalance", 0);
                    item.opFundMarketValue = GetRSDouble(bizManager, "opFundMarketValue", 0);
                    item.rateKind = GetRSDouble(bizManager, "rateKind", 0);
                    item.entrustBuyBalance = GetRSDouble(bizManager, "entrustBuyBalance", 0);
                    item.realBuyBalance = GetRSDouble(bizManager, "realBuyBalance", 0);
                    item.realSellBalance = GetRSDouble(bizManager, "realSellBalance", 0);
                    item.netAsset = GetRSDouble(bizManager, "netAsset", 0);

                    retVal.retVal.Add(item);
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }


        // 持仓查询 ;  0 港股  1 A股 99 泛扩 ; symbol为空时表示查询该账户下所有持仓
        public void PositionQueryForMgmt(string acctType, string acct, string symbol, T_CatsBizNotify<List<PositionQueryRspItem>> pAnsCB, bool isUTF8Encoing = true)
        {
            // Position query for management; an empty symbol asks for all positions of the
            // account. isUTF8Encoing picks how stockName is decoded.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_PositionQueryForMgmt(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", symbol);
            long nReqId = bizManager.GetNextSequence();

            CRetVal<List<PositionQueryRspItem>> retVal = new CRetVal<List<PositionQueryRspItem>>();
            retVal.nId = nReqId;
            retVal.arg = 0;
            retVal.retVal = new List<PositionQueryRspItem>();
            if (0 != CATSAPI_Inner.CATSAPI_Execute_PositionQueryForMgmt(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                CATSAPI_Inner.CATSAPI_Fetch_PositionQueryForMgmtResult(bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    PositionQueryRspItem item = new PositionQueryRspItem();
                    item.symbol = GetRSString(bizManager, "symbol");
                    item.currentQty = GetRSInt32(bizManager, "currentQty", 0);
                    item.enabledQty = GetRSInt32(bizManager, "enabledQty", 0);
                    item.incomeBalance = GetRSDouble(bizManager, "incomeBalance", 0);
                    item.costPrice = GetRSDouble(bizManager, "costPrice", 0);
                    item.lastPrice = GetRSDouble(bizManager, "lastPrice", 0);
                    item.marketValue = GetRSDouble(bizManager, "marketValue", 0);
                    // stockName is the only field decoded by the chosen encoding.
                    item.stockName = isUTF8Encoing? GetRSStringUTF8(bizManager, "stockName"):GetRSStringGBK(bizManager, "stockName");
                    item.extAcct = GetRSString(bizManager, "extAcct");
                    item.frozenQty = GetRSInt32(bizManager, "frozenQty", 0);
                    item.unfrozenQty = GetRSInt32(bizManager, "unfrozenQty", 0);
                    item.beginQty = GetRSInt32(bizManager, "beginQty", 0);
                    item.realBuyQty = GetRSInt32(bizManager, "realBuyQty", 0);
                    item.realSellQty = GetRSInt32(bizManager, "realSellQty", 0);
                    item.direction = GetRSString(bizManager, "direction");
                    item.positionDate = GetRSString(bizManager, "positionDate");
                    item.hedgeFlag = GetRSString(bizManager, "hedgeFlag");
                    item.ydPosition = GetRSInt32(bizManager, "ydPosition", 0);
                    item.longFrozen = GetRSInt32(bizManager, "longFrozen", 0);
                    item.shortFrozen = GetRSInt32(bizManager, "shortFrozen", 0);
                    item.useMargin = GetRSDouble(bizManager, "useMargin", 0);
                    item.positionCost = GetRSDouble(bizManager, "positionCost", 0);
                    item.positionProfit = GetRSDouble(bizManager, "positionProfit", 0);
                    item.closeProfit = GetRSDouble(bizManager, "closeProfit", 0);
                    item.openVolume = GetRSInt32(bizManager, "openVolume", 0);
                    item.openAmount = GetRSDouble(bizManager, "openAmount", 0);
                    item.closeVolume = GetRSInt32(bizManager, "closeVolume", 0);
                    item.closeAmount = GetRSDouble(bizManager, "closeAmount", 0);
                    item.todayPosition = GetRSInt32(bizManager, "todayPosition", 0);
                    item.closeProfitByDate = GetRSDouble(bizManager, "closeProfitByDate", 0);
                    item.closeProfitByTrade = GetRSDouble(bizManager, "closeProfitByTrade", 0);
                    item.holdQty = GetRSDouble(bizManager, "holdQty", 0);
                    item.realOpenQty = GetRSDouble(bizManager, "realOpenQty", 0);
                    item.realDropQty = GetRSDouble(bizManager, "realDropQty", 0);
                    item.entrustDropQty = GetRSDouble(bizManager, "entrustDropQty", 0);
                    item.openAvgPrice = GetRSDouble(bizManager, "openAvgPrice", 0);
                    item.buyAvgQty = GetRSDouble(bizManager, "buyAvgQty", 0);
                    item.avgIncomeBalance = GetRSDouble(bizManager, "avgIncomeBalance", 0);
                    item.exerciseIncome = GetRSDouble(bizManager, "exerciseIncome", 0);
                    item.dutyUsedBail = GetRSDouble(bizManager, "dutyUsedBail", 0);
                    // stockAccount is filled from the reply field stockAcct; this method and
                    // PositionQuery are the only position readers here, and PositionQuery does not
                    // read it.
                    item.stockAccount = GetRSString(bizManager, "stockAcct");

                    retVal.retVal.Add(item);
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // 持仓查询-提供丰富的OMS登录账户相关信息
        public void PositionQuery(string acctType, string acct, string symbol, T_CatsBizNotify<List<PositionQueryRspItem>> pAnsCB)
        {
            // Position query through the separate PositionQuery request. It reads the same
            // quantity and profit fields as PositionQueryForMgmt but not extAcct or stockAccount,
            // and it has no encoding choice.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_PositionQuery(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", symbol);
            long nReqId = bizManager.GetNextSequence();

            CRetVal<List<PositionQueryRspItem>> retVal = new CRetVal<List<PositionQueryRspItem>>();
            retVal.nId = nReqId;
            retVal.arg = 0;
            retVal.retVal = new List<PositionQueryRspItem>();

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz PositionQuery({0}):acctType={1},acct={2},symbol={3}", retVal.nId, acctType, acct, symbol));

            if (0 != CATSAPI_Inner.CATSAPI_Execute_PositionQuery(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;

                CATSBizManager.CATSBiz_loginfo($"Biz PositionQuery({retVal.nId}) CB {tmpRetVal},{tmpStr}");

                CATSAPI_Inner.CATSAPI_Fetch_PositionQueryResult(bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    PositionQueryRspItem item = new PositionQueryRspItem();
                    item.symbol = GetRSString(bizManager, "symbol");
                    item.currentQty = GetRSInt32(bizManager, "currentQty", 0);
                    item.enabledQty = GetRSInt32(bizManager, "enabledQty", 0);
                    item.incomeBalance = GetRSDouble(bizManager, "incomeBalance", 0);
                    item.costPrice = GetRSDouble(bizManager, "costPrice", 0);
                    item.lastPrice = GetRSDouble(bizManager, "lastPrice", 0);
                    item.marketValue = GetRSDouble(bizManager, "marketValue", 0);
                    // stockName is read with plain GetRSString, so no UTF-8 or GBK choice applies
                    // here.
                    item.stockName = GetRSString(bizManager, "stockName");
                    item.frozenQty = GetRSInt32(bizManager, "frozenQty", 0);
                    item.unfrozenQty = GetRSInt32(bizManager, "unfrozenQty", 0);
                    item.beginQty = GetRSInt32(bizManager, "beginQty", 0);
                    item.realBuyQty = GetRSInt32(bizManager, "realBuyQty", 0);
                    item.realSellQty = GetRSInt32(bizManager, "realSellQty", 0);
                    item.direction = GetRSString(bizManager, "direction");
                    item.positionDate = GetRSString(bizManager, "positionDate");
                    item.hedgeFlag = GetRSString(bizManager, "hedgeFlag");
                    item.ydPosition = GetRSInt32(bizManager, "ydPosition", 0);
                    item.longFrozen = GetRSInt32(bizManager, "longFrozen", 0);
                    item.shortFrozen = GetRSInt32(bizManager, "shortFrozen", 0);
                    item.useMargin = GetRSDouble(bizManager, "useMargin", 0);
                    item.positionCost = GetRSDouble(bizManager, "positionCost", 0);
                    item.positionProfit = GetRSDouble(bizManager, "positionProfit", 0);
                    item.closeProfit = GetRSDouble(bizManager, "closeProfit", 0);
                    item.openVolume = GetRSInt32(bizManager, "openVolume", 0);
                    item.openAmount = GetRSDouble(bizManager, "openAmount", 0);
                    item.closeVolume = GetRSInt32(bizManager, "closeVolume", 0);
                    item.closeAmount = GetRSDouble(bizManager, "closeAmount", 0);
                    item.todayPosition = GetRSInt32(bizManager, "todayPosition", 0);
                    item.closeProfitByDate = GetRSDouble(bizManager, "closeProfitByDate", 0);
                    item.closeProfitByTrade = GetRSDouble(bizManager, "closeProfitByTrade", 0);
                    item.holdQty = GetRSDouble(bizManager, "holdQty", 0);
                    item.realOpenQty = GetRSDouble(bizManager, "realOpenQty", 0);
                    item.realDropQty = GetRSDouble(bizManager, "realDropQty", 0);
                    item.entrustDropQty = GetRSDouble(bizManager, "entrustDropQty", 0);
                    item.openAvgPrice = GetRSDouble(bizManager, "openAvgPrice", 0);
                    item.buyAvgQty = GetRSDouble(bizManager, "buyAvgQty", 0);
                    item.avgIncomeBalance = GetRSDouble(bizManager, "avgIncomeBalance", 0);
                    item.exerciseIncome = GetRSDouble(bizManager, "exerciseIncome", 0);
                    item.dutyUsedBail = GetRSDouble(bizManager, "dutyUsedBail", 0);
                    retVal.retVal.Add(item);
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // 成交查询 ; symbol 改为接受空查询全部
        public void TradesQueryForMgmt(TradeQueryField req, T_CatsBizNotify<List<TradeQueryRspItem>> pAnsCB)
        {
            // Management trade query. Compared with TradeQueryNew it stages SetCatsAcct, tradeNo
            // and isDesc, and it reads stockAcct from each row.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_TradeQueryForMgmt(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", req.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", req.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", req.symbol);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "tradeSide", req.tradeSide);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "orderNo", req.orderNo);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "tradeNo", req.tradeNo);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "index", req.index.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "queryCnt", req.queryCnt.ToString());
            // isDesc is sent as "1" or "0", the same format as in OrderQueryForMgmt.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "isDesc", req.isDesc ? "1" : "0");
            long nReqId = bizManager.GetNextSequence();

            CRetVal<List<TradeQueryRspItem>> retVal = new CRetVal<List<TradeQueryRspItem>>();
            retVal.nId = nReqId;
            retVal.arg = 0;
            retVal.retVal = new List<TradeQueryRspItem>();
            if (0 != CATSAPI_Inner.CATSAPI_Execute_TradeQueryForMgmt(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                CATSAPI_Inner.CATSAPI_Fetch_TradeQueryForMgmtResult(bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    TradeQueryRspItem item = new TradeQueryRspItem();
                    item.symbol = GetRSString(bizManager, "symbol");
                    item.tradeSide = GetRSString(bizManager, "tradeSide");
                    item.orderNo = GetRSString(bizManager, "orderNo");
                    item.tradeNo = GetRSString(bizManager, "tradeNo");
                    item.quantity = GetRSInt32(bizManager, "quantity", 0);
                    item.price = GetRSDouble(bizManager, "price", 0);
                    item.time = GetRSString(bizManager, "time");
                    item.tradeType = GetRSString(bizManager, "tradeType");
                    item.stockAcct = GetRSString(bizManager, "stockAcct");

                    retVal.retVal.Add(item);
                }
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// Parses text such as "llhlex:1; totalamt:500" into a dictionary. Pieces are split on any
        /// character of splitter, and pieces that are empty or only white space are skipped. Each
        /// piece is cut at the first valSep, and the key and value are trimmed, so the example
        /// gives {"llhlex": "1", "totalamt": "500"}. Null or empty text gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, string> StringToDic(string text, string splitter, string valSep)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new Dictionary<string, string>();
            }
            try
            {
                // splitter is turned into a character array, so with ";," either character
                // separates pieces. A piece without valSep becomes a key with an empty value.
                var kvps = from ele in text.Split(splitter.ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
                           where ele.Trim().Length > 0
                           select SplitByFirstDelim(ele, valSep);
                // ToDictionary throws on a repeated key. That exception is caught below, so
                // "a:1;a:2" yields an empty dictionary, not just the last value.
                return kvps.ToDictionary(x => x[0].Trim(), x => x[1].Trim());
            }
            catch (System.Exception) { }
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Cuts str at the first occurrence of delmi and returns a two-element array of the part
        /// before and the part after. A null or absent delimiter returns the whole string with an
        /// empty second part, and a null str returns null. For "k:v:w" with ":" the result is ["k",
        /// "v:w"].
        /// </summary>
        public static string[] SplitByFirstDelim(string str, string delmi)
        {
            if (str == null)
            {
                return null;
            }
            if (delmi == null)
            {
                return new string[] { str, "" };
            }
            int index = str.IndexOf(delmi);
            if (index < 0)
            {
                return new string[] { str, "" };
            }
            // The value starts one character past the delimiter's position, so only
            // single-character delimiters split cleanly.
            return new string[] { str.Substring(0, index), str.Substring(index + 1) };
        }

        /// <summary>
        /// Parses with double.TryParse under the current culture's number format. Null or
        /// unparsable text returns defaultValue, which is -1 unless given, so "abc" gives -1 and
        /// "12.5" gives 12.5 where '.' is the decimal separator.
        /// </summary>
        public static double ToDouble(string str, double defaultValue = -1)
        {
            double retVal = 0;
            // 如果解析出错，返回默认值
            if (null == str || !double.TryParse(str, out retVal))
            {
                retVal = defaultValue;
            }
            return retVal;
        }

        /// <summary>
        /// Keys looked up in the reserved field of trade service control rows after StringToDic has
        /// split it.
        /// </summary>
        public static readonly string llhlexKey = "llhlex";
        public static readonly string TotalAmtKey = "totalamt";
        public static readonly string ckTotalAmtKey = "cktotalamt";

        // 交易授权参数
        public void QueryTradeSvcControlParam(string catsAcct, string acctType, string acct, string symbol, T_CatsBizNotify<List<OrderTradeSvcControlParamRspItem>> pAnsCB)
        {
            // Queries the trading authorisation limits for one account and symbol. Rows are read
            // only when the error code is 0; otherwise pAnsCB gets an empty list with the error.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_QueryTradeSvcControlParam(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            // The parameter names here are the lowercase catsacct and accttype, while the reply
            // fields below use catsAcct and acctType; each spelling has to stay as it is.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsacct", catsAcct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "accttype", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", symbol);

            long nReqId = bizManager.GetNextSequence();

            CRetVal<List<OrderTradeSvcControlParamRspItem>> retVal = new CRetVal<List<OrderTradeSvcControlParamRspItem>>();
            retVal.nId = nReqId;
            retVal.arg = 0;
            retVal.retVal = new List<OrderTradeSvcControlParamRspItem>();

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryTradeSvcControlParam({0}):catsacct={1},accttype={2},acct={3},symbol={4}", retVal.nId, catsAcct, acctType, acct, symbol));


            if (0 != CATSAPI_Inner.CATSAPI_Execute_QueryTradeSvcControlParam(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                CATSBizManager.CATSBiz_loginfo($"Biz QueryTradeSvcControlParam({retVal.nId}) CB {tmpRetVal},{tmpStr}");
                // Checking nRetCode before fetching means a failed reply never reads rows left
                // over from an earlier result.
                if(retVal.nRetCode == 0)
                {
                    CATSAPI_Inner.CATSAPI_Fetch_QueryTradeSvcControlParamResult_Params(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        OrderTradeSvcControlParamRspItem item = new OrderTradeSvcControlParamRspItem();
                        // 拿到数据，需要解析一下
                        item.catsacct = GetRSString(bizManager, "catsAcct");
                        item.accttype = GetRSString(bizManager, "acctType");
                        item.acct = GetRSString(bizManager, "acct");
                        item.symbol = GetRSString(bizManager, "symbol");
                        item.beginday = GetRSString(bizManager, "beginDay");
                        item.endday = GetRSString(bizManager, "endDay");
                        item.begintime = GetRSString(bizManager, "beginTime");
                        item.endtime = GetRSString(bizManager, "endTime");
                        item.buylimitprice = GetRSDouble(bizManager, "buyLimitPrice", 0);
                        item.selllimitprice = GetRSDouble(bizManager, "sellLimitPrice", 0);
                        item.isdownorupstopstocknottrade = GetRSBool(bizManager, "isNotTradeOnLLHL");
                        item.orderQtyLimit = GetRSInt32(bizManager, "orderQtyLimit", 0);
                        item.totalOrderQtyLimit = GetRSInt32(bizManager, "totalOrderQtyLimit", 0);
                        item.reserved = GetRSString(bizManager, "reserved");
                        // The reserved text is split on ';' and ':', so a reserved value of
                        // "llhlex:1;totalamt:5000" sets the flag below to true and
                        // totalOrderAmtLimit to 5000.
                        Dictionary<string, string> dic = StringToDic(item.reserved, ";", ":");
                        if (dic.ContainsKey(llhlexKey))
                        {
                            // Only the exact text "1" sets the flag to true; "0", "true" or any
                            // other value sets false, and a missing key leaves the item's default.
                            item.isdownstopnotsellorupstopnotbuy = dic[llhlexKey] == "1" ? true : false;
                        }
                        if (dic.ContainsKey(TotalAmtKey))
                        {
                            item.totalOrderAmtLimit = ToDouble(dic[TotalAmtKey]);
                        }
                        retVal.retVal.Add(item);
                    }
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // MDB加载数据
        public void MDBLoad(string tableNames, T_CatsBizNotify<int> pAnsCB)
        {
            // Asks the server to load MDB data for the given table names, which are sent as a
            // single text parameter. Only the error code and message come back.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_MDBLoadData(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "tableNames", tableNames);

            long nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.arg = 0;
            retVal.retVal = 0;
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz MDBLoad({0}):catsacct={1},tableNames={2}", retVal.nId, tableNames, tableNames));


            if (0 != CATSAPI_Inner.CATSAPI_Execute_MDBLoadData(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                CATSBizManager.CATSBiz_loginfo($"Biz MDBLoad({nReqId}) CB {tmpRetVal} {tmpStr}");

                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        #endregion

        #region 延时测试

        /// <summary>
        /// Measures round-trip time: the callback gets the elapsed milliseconds between just before
        /// Execute and the arrival of the reply. It returns nReqId for matching against retVal.nId.
        /// </summary>
        public long Dummy(T_CatsBizNotify<double> pAnsCB)
        {
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_Dummy(bizManager.GetHandle());

            // 设访问用户名及token
            bizManager.SetCatsAcct();
            long nReqId = bizManager.GetNextSequence();

            CRetVal<double> retVal = new CRetVal<double>();
            // NaN marks "not measured"; the callback always overwrites it, and it stays NaN only
            // if the callback never runs.
            retVal.retVal = double.NaN;
            retVal.nId = nReqId;
            retVal.arg = 0;
            CATSBizManager.CATSBiz_loginfo($"Biz Dummy({nReqId})");
            // Taken after staging and logging, so the figure covers the Execute call and the wait
            // for the reply, not the parameter setup.
            System.DateTime dtBefore = DateTime.Now;
            if (0 != CATSAPI_Inner.CATSAPI_Execute_Dummy(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                // Wall-clock difference in milliseconds; a reply 0.5 s later gives 500. It follows
                // DateTime.Now, so a system clock change in between shifts the figure.
                double elpased = (DateTime.Now - dtBefore).TotalMilliseconds;
                retVal.retVal = elpased;
                CATSBizManager.CATSBiz_loginfo($"Biz Dummy({nReqId}) CB {tmpRetVal},{tmpStr},elapsed {elpased} ms");

                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }
        #endregion


        #region 标签管理

        // 增加标签
        // 返回 nReqId for req id
        public long AddTag(string category, string key, string tag, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            // Adds a tag under a category and key. The caller's arg is echoed in retVal.arg and is
            // also handed to the native Execute as its callback argument, which other requests
            // pass as 0.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_AddTag(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "category", category);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "key", key);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "tag", tag);

            long nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            retVal.arg = arg;
            CATSBizManager.CATSBiz_loginfo($"Biz AddTag({nReqId}):{category},{key},{tag}");

            // The callback argument is (IntPtr)arg, so arg has to fit a pointer-sized value in the
            // running process.
            if (0 != CATSAPI_Inner.CATSAPI_Execute_AddTag(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                CATSBizManager.CATSBiz_loginfo($"Biz AddTag({nReqId}) CB {tmpRetVal} {tmpStr}");

                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, (IntPtr)arg))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }

        // 查询标签
        public void QueryTag(string category, string key, T_CatsBizNotify<List<TagRspItem>> pAnsCB)
        {
            // Reads the tags for a category and key. Rows are read whatever the error code is, in
            // arrival order.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_QueryTag(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "category", category);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "key", key);
            long nReqId = bizManager.GetNextSequence();

            CRetVal<List<TagRspItem>> retVal = new CRetVal<List<TagRspItem>>();
            retVal.nId = nReqId;
            retVal.arg = 0;
            retVal.retVal = new List<TagRspItem>();

            CATSBizManager.CATSBiz_loginfo($"Biz QueryTag({nReqId}):{category},{key}");


            if (0 != CATSAPI_Inner.CATSAPI_Execute_QueryTag(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                CATSBizManager.CATSBiz_loginfo($"Biz QueryTag({retVal.nId}) CB {tmpRetVal},{tmpStr}");

                CATSAPI_Inner.CATSAPI_Fetch_QueryTagResult(bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    // 拿到数据，需要解析一下
                    TagRspItem item = new TagRspItem();
                    item.m_sCatsAcct = GetRSString(bizManager, "catsAcct");
                    item.m_sCategory = GetRSString(bizManager, "category");
                    item.m_sKey = GetRSString(bizManager, "key");
                    item.m_sTag = GetRSString(bizManager, "tag");
                    // The primary key joins category and key with an underscore, so category "c"
                    // and key "k" give "c_k". Different pairs can collide, such as "a_b" with "c"
                    // and "a" with "b_c".
                    item.m_sPrimaryKey = item.m_sCategory + "_" + item.m_sKey;

                    retVal.retVal.Add(item);
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        #endregion

        // 设置算法资源限制
        public void SetAlgoRes(T_CatsBizNotify<int> pAnsCB)
        {
            // Sends the resource limit request with all three limits fixed at "0"; callers cannot
            // choose other values through this method.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_SetAlgoRes(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "defaultRes", "0");
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "maxRes", "0");
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "maxResPerCatsAcct", "0");

            long nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.arg = 0;
            retVal.retVal = 0;

            CATSBizManager.CATSBiz_loginfo($"Biz SetAlgoRes({retVal.nId})");

            if (0 != CATSAPI_Inner.CATSAPI_Execute_SetAlgoRes(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                CATSBizManager.CATSBiz_loginfo($"Biz SetAlgoRes({nReqId}) CB {tmpRetVal} {tmpStr}");

                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // 暂停签出查询服务
        public void StopSubAccountQuery(string acctType, string acct, T_CatsBizNotify<int> pAnsCB)
        {
            // Stops the sub-account query service for one account. Only the error code and message
            // come back, logged under the request id.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_StopSubAccountQuery(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);

            long nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.arg = 0;
            retVal.retVal = 0;

            CATSBizManager.CATSBiz_loginfo($"Biz StopSubAccountQuery({retVal.nId})");

            if (0 != CATSAPI_Inner.CATSAPI_Execute_StopSubAccountQuery(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                CATSBizManager.CATSBiz_loginfo($"Biz StopSubAccountQuery({nReqId}) CB {tmpRetVal} {tmpStr}");

                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // 查询13个参数
        public void RccQueryRiskCheck13Params(T_CatsBizNotify<List<RccRiskCheck13Params>> pAnsCB)
        {
            // Reads the risk check parameter sets. Rows are read only when the error code is 0,
            // and each row is also written to the log.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_RccQueryRiskCheck13Params(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            long nReqId = bizManager.GetNextSequence();

            CRetVal<List<RccRiskCheck13Params>> retVal = new CRetVal<List<RccRiskCheck13Params>>();
            retVal.nId = nReqId;
            retVal.arg = 0;
            retVal.retVal = new List<RccRiskCheck13Params>();

            CATSBizManager.CATSBiz_loginfo($"Biz RccQueryRiskCheck13Params({retVal.nId})");


            if (0 != CATSAPI_Inner.CATSAPI_Execute_RccQueryRiskCheck13Params(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                CATSBizManager.CATSBiz_loginfo($"Biz RccQueryRiskCheck13Params({retVal.nId}) CB {tmpRetVal},{tmpStr}");
                if (retVal.nRetCode == 0)
                {
                    CATSAPI_Inner.CATSAPI_Fetch_RccQueryRiskCheck13ParamsResult_Params(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        RccRiskCheck13Params item = new RccRiskCheck13Params();
                        item.acctType = GetRSString(bizManager, "acctType");
                        // The account is filled from the reply field subAcct; keyValues is kept as
                        // raw text in rccParams, not split into pairs.
                        item.acct = GetRSString(bizManager, "subAcct");
                        item.entropy = GetRSInt32(bizManager, "entropy", 0);
                        item.rccParams = GetRSString(bizManager, "keyValues");
                        retVal.retVal.Add(item);
                        CATSBizManager.CATSBiz_loginfo($"RccQueryRiskCheck13Params result,acctType:{item.acctType},subAcct:{item.acct},entropy:{item.entropy},keyValues:{item.rccParams}");
                    }
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }
        /// <summary>
        /// 发送短信验证码--重置用户CATS登录密码
        /// </summary>
        public void ResetCATSPwdSendSMS(string catsAcct, string identityId, T_CatsBizNotify<SendSmsRsp> pAnsCB, long arg)
        {
            // This request does not run BizBeforeExecCheck or SetCatsAcct, so it can be used
            // without an account session. A non-zero Execute return is reported through
            // BizAfterExecCheck.
            CATSAPI_Inner.CATSAPI_Prepare_SendSMS(bizManager.GetHandle());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsAcct", catsAcct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "identityId", identityId);
            // The id goes only into retVal.nId and the log; arg is both echoed in retVal.arg and
            // passed as the native callback argument.
            long nReqId = bizManager.GetNextSequence();

            CRetVal<SendSmsRsp> retVal = new CRetVal<SendSmsRsp>();
            retVal.nId = nReqId;
            retVal.retVal = new SendSmsRsp();
            retVal.arg = arg;

            CATSBizManager.CATSBiz_loginfo($"Biz SendSMS({retVal.nId})");

            if (0 != CATSAPI_Inner.CATSAPI_Execute_SendSMS(bizManager.GetHandle(), (nCBArg) =>
                {
                    int tmpRetVal = 0;
                    string tmpStr;
                    tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                    CATSBizManager.CATSBiz_loginfo($"Biz SendSMS({nReqId}) CB {tmpRetVal} {tmpStr}");
                    // pwdFlowId and mobile are read only on success. The pwdFlowId is what
                    // ResetCATSPwdVerifyCode and ResetCATSPassword expect for the same flow.
                    if (tmpRetVal == 0)
                    {
                        CATSAPI_Inner.CATSAPI_Fetch_SendSMSResult(bizManager.GetHandle());
                        if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "pwdFlowId", out retVal.retVal.pwdFlowId);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "mobile", out retVal.retVal.mobile);
                        }
                    }

                    // The error code and message are set after the fetch, so pAnsCB always sees
                    // them together with any fields that were read.
                    retVal.nRetCode = tmpRetVal;
                    retVal.sErrorMsg = tmpStr;
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (System.Exception ex)
                    {
                        CATSBizManager.CATSBiz_logerror(ex.ToString());
                    }

                }, (IntPtr)arg))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// 校验短信验证码--重置用户CATS登录密码
        /// </summary>
        public void ResetCATSPwdVerifyCode(string catsAcct, string verifyCode, string pwdFlowId, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            // Second step of the password reset: checks the SMS code against the pwdFlowId from
            // the send step. Like the send step, this request has no pre-check and a non-zero
            // Execute return is reported through BizAfterExecCheck.
            CATSAPI_Inner.CATSAPI_Prepare_VerifyCode(bizManager.GetHandle());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsAcct", catsAcct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "verifyCode", verifyCode);
            // pwdFlowId ties this check to the SMS flow started by ResetCATSPwdSendSMS; the reply
            // carries only the error code and message.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "pwdFlowId", pwdFlowId);
            long nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            retVal.arg = arg;

            CATSBizManager.CATSBiz_loginfo($"Biz VerifyCode({retVal.nId})");

            if (0 != CATSAPI_Inner.CATSAPI_Execute_VerifyCode(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                CATSBizManager.CATSBiz_loginfo($"Biz VerifyCode({nReqId}) CB {tmpRetVal} {tmpStr}");
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }

            }, (IntPtr)arg))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// 重置用户CATS登录密码
        /// </summary>
        public void ResetCATSPassword(string catsAcct, string newPassword, string pwdFlowId, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            // Final step of the reset: it sends the new password together with the pwdFlowId from
            // the earlier steps. Like those steps, it runs neither BizBeforeExecCheck nor
            // SetCatsAcct.
            CATSAPI_Inner.CATSAPI_Prepare_ResetCATSPassword(bizManager.GetHandle());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsAcct", catsAcct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "newPassword", newPassword);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "pwdFlowId", pwdFlowId);
            long nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            retVal.arg = arg;

            // Only the request id is logged, never the staged parameters.
            CATSBizManager.CATSBiz_loginfo($"Biz ResetCATSPassword({retVal.nId})");

            if (0 != CATSAPI_Inner.CATSAPI_Execute_ResetCATSPassword(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                CATSBizManager.CATSBiz_loginfo($"Biz ResetCATSPassword({nReqId}) CB {tmpRetVal} {tmpStr}");
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }

            }, (IntPtr)arg))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }


        // 沪深债券录音风控请求
        public void BondRiskConfirm(BondRiskConfirmReqField field, T_CatsBizNotify<BondRiskConfirmRsp> pAnsCB,long arg = 0)
        {
            // Sends a bond risk confirmation for one account and market. It reads the serial
            // number from the reply on success.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_BondRiskConfirm(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", field.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", field.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "market", field.market);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "stock_account", field.stockAccount);
            // type and confirmResult are sent as their ToString() text, and the parameter names
            // use snake case, matching the reply fields read below.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "type", field.type.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "confirm_result", field.confirmResult.ToString());
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "content", field.content);
            long nReqId = bizManager.GetNextSequence();

            CRetVal<BondRiskConfirmRsp> retVal = new CRetVal<BondRiskConfirmRsp>();
            retVal.nId = nReqId;
            // retVal.arg is fixed at 0 and 0 is the native callback argument, so the arg parameter
            // does not reach the reply.
            retVal.arg = 0;
            retVal.retVal = new BondRiskConfirmRsp();

            CATSBizManager.CATSBiz_loginfo($"Biz BondRiskConfirm({retVal.nId})");


            if (0 != CATSAPI_Inner.CATSAPI_Execute_BondRiskConfirm(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                CATSBizManager.CATSBiz_loginfo($"Biz BondRiskConfirm({retVal.nId}) CB {tmpRetVal},{tmpStr}");

                // serialNo is read only when the error code is 0 and a row exists; otherwise it
                // keeps the default from the new BondRiskConfirmRsp.
                if(tmpRetVal == 0)
                {
                    CATSAPI_Inner.CATSAPI_Fetch_BondRiskConfirmResult(bizManager.GetHandle());
                    if(CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        retVal.retVal.serialNo = GetRSString(bizManager, "serial_no");
                    }
                }
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        // 沪深债券风控询价请求
        public void BondRiskCheck(BondRiskCheckReqField field, T_CatsBizNotify<BondRiskCheckRsp> pAnsCB, long arg = 0)
        {
            // Sends a bond price check for one stock code and entrust price. The reply fields are
            // read only on success.
            BizBeforeExecCheck();
            CATSAPI_Inner.CATSAPI_Prepare_BondRiskCheck(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", field.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", field.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "market", field.market);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "stock_code", field.stockCode);
            // entrustPrice goes out as its ToString() text.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "entrust_price", field.entrustPrice.ToString());
            long nReqId = bizManager.GetNextSequence();

            CRetVal<BondRiskCheckRsp> retVal = new CRetVal<BondRiskCheckRsp>();
            retVal.nId = nReqId;
            retVal.arg = 0;
            retVal.retVal = new BondRiskCheckRsp();

            CATSBizManager.CATSBiz_loginfo($"Biz BondRiskCheck({retVal.nId})");


            if (0 != CATSAPI_Inner.CATSAPI_Execute_BondRiskCheck(bizManager.GetHandle(), (nCBArg) =>
            {
                int tmpRetVal = 0;
                string tmpStr;
                tmpRetVal = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out tmpStr);
                retVal.nRetCode = tmpRetVal;
                retVal.sErrorMsg = tmpStr;
                CATSBizManager.CATSBiz_loginfo($"Biz BondRiskCheck({retVal.nId}) CB {tmpRetVal},{tmpStr}");

                // All result fields come from the first row only; on failure or with no rows,
                // pAnsCB gets a BondRiskCheckRsp with its defaults.
                if(tmpRetVal == 0)
                {
                    CATSAPI_Inner.CATSAPI_Fetch_BondRiskCheckResult(bizManager.GetHandle());
                    if(CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        retVal.retVal.market = GetRSString(bizManager, "market");
                        retVal.retVal.stockCode = GetRSString(bizManager, "stock_code");
                        retVal.retVal.specBond = GetRSString(bizManager, "spec_bond");
                        retVal.retVal.cleanPriceFlag = GetRSString(bizManager, "clean_price_flag");
                        retVal.retVal.valuCleanPrice = GetRSDouble(bizManager, "valu_clean_price", 0);
                        retVal.retVal.valuFullPrice = GetRSDouble(bizManager, "valu_full_price", 0);
                        retVal.retVal.priceDeviation = GetRSDouble(bizManager, "price_deviation", 0);
                        retVal.retVal.checkResult = GetRSInt32(bizManager, "check_result", 0);
                        retVal.retVal.note = GetRSString(bizManager, "note");
                    }
                }
                try
                {
                    pAnsCB(retVal);
                }
                catch (System.Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, 0))
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
        }

        /// <summary>
        /// Cash price differences of the client, by market and board.
        /// </summary>
        public void QueryPriceDiff(T_CatsBizNotify<Dictionary<string, Dictionary<string, List<PriceDiff>>>> pAnsCB)
        {
            // Reads price differences and nests them by market, then by board. The outer
            // dictionary is created up front, so a failed reply reaches pAnsCB as an empty
            // dictionary.
            BizBeforeExecCheck();

            CATSAPI_Inner.CATSAPI_Prepare_QueryPriceDiff(bizManager.GetHandle());

            bizManager.SetCatsAcct();

            CRetVal<Dictionary<string, Dictionary<string, List<PriceDiff>>>> retVal = new CRetVal<Dictionary<string, Dictionary<string, List<PriceDiff>>>>();
            retVal.retVal = new Dictionary<string, Dictionary<string, List<PriceDiff>>>();
            // The sequence number is stored straight into retVal.nId and used in both log lines.
            retVal.nId = bizManager.GetNextSequence();

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryPriceDiff({0}):{1}",
                retVal.nId,
                string.Empty));

            if (CATSAPI_Inner.CATSAPI_Execute_QueryPriceDiff(bizManager.GetHandle(), delegate (IntPtr i)
            {
                int nRet = 0;
                string sErrorMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryPriceDiff({0}) CB {1},{2}",
                    retVal.nId,
                    nRet,
                    sErrorMsg));

                if (nRet == 0)
                {
                    CATSAPI_Inner.CATSAPI_Fetch_QueryPriceDiffResult(bizManager.GetHandle());
                    // Rows are grouped by market, then by board, in the order they come.
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        PriceDiff item = new PriceDiff();
                        FillResponse(item);
                        Dictionary<string, List<PriceDiff>> boards;
                        // A null market or board is filed under the empty-string key, because
                        // Dictionary keys cannot be null. Rows (m1,b1,x), (m1,b1,y) and
                        // (m2,null,z) give {m1: {b1: [x, y]}, m2: {"": [z]}}.
                        if (!retVal.retVal.TryGetValue(item.market ?? string.Empty, out boards))
                        {
                            boards = new Dictionary<string, List<PriceDiff>>();
                            retVal.retVal[item.market ?? string.Empty] = boards;
                        }
                        List<PriceDiff> items;
                        if (!boards.TryGetValue(item.board ?? string.Empty, out items))
                        {
                            items = new List<PriceDiff>();
                            boards[item.board ?? string.Empty] = items;
                        }
                        items.Add(item);
                    }
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, IntPtr.Zero) != 0)
            {
                // A non-zero Execute return goes to BizAfterExecCheck with its default level; the
                // other requests pass ExceptionLevel.Normal.
                BizAfterExecCheck();
            }
        }
    }
}
