/*
 * Keeps the in-memory state of one client account and its trading sub-accounts, hands out deep
 * copies of that state, passes pushed notifications on to subscribers, and sends several account
 * requests through the native API. Sub-account funds, positions, orders, rejected orders and
 * trades live inside _catsAcctInfo and are read and changed under _catsAcctMutex. PMS account data
 * sits in its own map under _PMSAssetUpdateMutex. Readers find a sub-account by account type plus
 * account id, clone what they need while holding the lock, and return the clones, so callers get
 * no references into the shared state. InitCatsAcctInfo has to run before any reader, because the
 * readers dereference _catsAcctInfo with no null check. Every request method follows one pattern:
 * prepare the request on the manager's handle, set parameters, then execute it with a callback
 * that reads the error code, fetches the result rows and hands a CRetVal to the caller's delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CATSAPI_CSharp;


namespace CATSBizManager_CSharp
{
    public partial class CCatsAcctManager : CATSBizBase
    {
        #region Notify Handler
        /// <summary>
        /// The account snapshot that every sub-account reader and writer below works on. It is null
        /// until InitCatsAcctInfo sets it.
        /// </summary>
        private CATSBizCatsAcctInfo _catsAcctInfo = null;

        /// <summary>
        /// Created in the constructor with the same manager the base class receives.
        /// </summary>
        CCATSBizFutureStockArbitrageHolder _FutureStockArbitrageHolder = null;
        private CATSBizCatsClientUpdateInfo _catsClientUpdateInfo = null;
        /// <summary>
        /// Guards _catsAcctInfo and everything reachable from it. Because it is public, code
        /// outside this class can lock on it too, and must do so before touching that shared
        /// snapshot.
        /// </summary>
        public readonly object _catsAcctMutex = new object();

        private HashSet<int> _OrderStatusSet = new HashSet<int>{
                                0,
                                1,
                                2,
                                3,
                                4, 5
                                };
        /// <summary>
        /// Passes the manager to CATSBizBase, which exposes it as bizManager to the request methods
        /// below.
        /// </summary>
        public CCatsAcctManager(CATSBizManager bizManager) : base(bizManager)
        {
            _FutureStockArbitrageHolder = new CCATSBizFutureStockArbitrageHolder(bizManager);
        }
        /// <summary>
        /// Stores the reference as given, with no copy and no lock. Later changes made through this
        /// class are therefore visible in the caller's object, and changes the caller makes are
        /// visible here.
        /// </summary>
        internal void InitCatsAcctInfo(CATSBizCatsAcctInfo catsAcctInfo)
        {
            _catsAcctInfo = catsAcctInfo;
        }
        /// <summary>
        /// Stores the reference as given. GetCatsClientUpdateInfo returns null until this has run.
        /// </summary>
        private void InitCatsClientUpdateInfo(CATSBizCatsClientUpdateInfo info)
        {
            _catsClientUpdateInfo = info;
        }
        /// <summary>
        /// Returns the stored object itself, not a clone, so a caller that changes it changes the
        /// shared instance.
        /// </summary>
        public CATSBizCatsClientUpdateInfo GetCatsClientUpdateInfo()
        {
            return this._catsClientUpdateInfo;
        }

        /// <summary>
        /// The private events below are raised only through the matching *Notify / *CB methods,
        /// each of which checks for null and logs any exception a subscriber throws.
        /// </summary>
        private event T_CatsPubNotify<CATSBizTradeAcctInfo> _AssetUpdateEvent = null;
        private event T_CatsPubNotify<CATSBizPMSTradeAcctInfo> _PMSAssetUpdateEvent = null;
        private event T_CatsPubNotify<int> _FutureStockArbitrageEvent = null;
        private event T_CatsPubNotify<List<CATSBizOrderUpdate>> _OrderUpdateEvent = null;
        private event T_CatsPubNotify<List<CATSBizOrderUpdate>> _NotifyCancelRejectEvent = null;
        private event T_CatsPubNotify<List<TradeUpdate>> _TradeUpdateEvent = null;
        private event T_CatsPubNotify<FuturePositonDetails> _FuturePositionDetailEvent = null;
        private event T_CatsPubNotify<CATSBizCreditAcctFund> _CreditAssetUpdateEvent = null;
        private event T_CatsPubNotify<List<RccSubAcctOrderStat>> _RccSubAcctOrderStatEvent = null;
        private event T_CatsPubNotify<List<TagRspItem>> _TagEvent = null;

        /// <summary>
        /// Passes the data object itself to the subscribers; nothing here clones it.
        /// </summary>
        internal void AssetUpdateNotify(CATSBizTradeAcctInfo data)
        {
            // With no subscribers the data is dropped silently.
            if (_AssetUpdateEvent != null)
            {
                try
                {
                    // For a multicast event, an exception in one subscriber stops the later
                    // subscribers from getting this data. The exception is caught and logged, so
                    // it never reaches the code that raised the notification.
                    _AssetUpdateEvent(data);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Same pattern as AssetUpdateNotify, for PMS account data. Invoke behaves the same as the
        /// direct call used in the other notifiers.
        /// </summary>
        internal void PMSAssetUpdateNotify(CATSBizPMSTradeAcctInfo data)
        {
            if(_PMSAssetUpdateEvent != null)
            {
                try
                {
                    _PMSAssetUpdateEvent.Invoke(data);

                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Only an int is delivered; the subscribers get no account data with it.
        /// </summary>
        internal void ArbitrageUpdateNotify(int data)
        {
            if (_FutureStockArbitrageEvent != null)
            {

                try
                {
                    _FutureStockArbitrageEvent(data);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }
        }

        /// <summary>
        /// The asset holder map and the two PMS maps each have their own lock, separate from
        /// _catsAcctMutex.
        /// </summary>
        private object _AssetUpdateMutex = new object();
        private Dictionary<string, CCATSBizAssetUpdateHolder> _AssetUpdateHolderMap = new Dictionary<string, CCATSBizAssetUpdateHolder>();
        private object _PMSAssetUpdateMutex = new object();
        /// <summary>
        /// The PMS holder map shares _PMSAssetUpdateMutex with _PMSTradeAcctInfoMap.
        /// </summary>
        private Dictionary<string, CCATSBizPMSAssetUpdateHolder> _PMSAssetUpdateHolderMap = new Dictionary<string, CCATSBizPMSAssetUpdateHolder>();
        /// <summary>
        /// Keyed by account type and account id joined with "~", as the PMS readers below build it.
        /// For example, type "A" and account "1001" give the key "A~1001".
        /// </summary>
        private Dictionary<string, CATSBizPMSTradeAcctInfo> _PMSTradeAcctInfoMap = new Dictionary<string, CATSBizPMSTradeAcctInfo>();

        // arbitrage data
        private object _FutureStockArbitrageMutex = new object();
        Dictionary<string, Arbitrages> _ArbitrageMap = new Dictionary<string, Arbitrages>();
        Dictionary<string, Dictionary<string, ArbitrageDetails>> _ArbitrageDetailMap = new Dictionary<string, Dictionary<string, ArbitrageDetails>>();

        #region OrderUpdate
        /// <summary>
        /// Order and CEP order holder maps share this lock.
        /// </summary>
        private object _OrderUpdateMutex = new object();
        private Dictionary<string, CCATSBizOrderUpdateHolder> _OrderUpdateHolderMap = new Dictionary<string, CCATSBizOrderUpdateHolder>();
        private Dictionary<string, CCATSBizCEPOrderUpdateHolder> _CEPOrderUpdateHolderMap = new Dictionary<string, CCATSBizCEPOrderUpdateHolder>();
        #endregion

        #region TradeUpdate
        /// <summary>
        /// Trade and CEP trade holder maps share this lock.
        /// </summary>
        private object _TradeUpdateMutex = new object();
        private Dictionary<string, CCATSBizTradeUpdatesHolder> _TradeUpdateHolderMap = new Dictionary<string, CCATSBizTradeUpdatesHolder>();
        private Dictionary<string, CCATSBizCEPTradeUpdatesHolder> _CEPTradeUpdateHolderMap = new Dictionary<string, CCATSBizCEPTradeUpdatesHolder>();
        #endregion

        #region FuturePositionDetailUpdate
        private object _FuturePositionDetailMutex = new object();
        private Dictionary<string, CCATSBizFuturePositionDetailHolder> _FuturePositionDetailHolderMap = new Dictionary<string, CCATSBizFuturePositionDetailHolder>();
        #endregion

        #region CreditAssetUpdate
        private object _CreditAssetUpdateMutex = new object();
        private Dictionary<string, CCATSBizCreditAssetUpdateHolder> _CreditAssetUpdateHolderMap = new Dictionary<string, CCATSBizCreditAssetUpdateHolder>();
        #endregion

        private object _RccSubAcctOrderStatMutex = new object();
        Dictionary<string, CCATSRccSubAcctOrderStatHolder> _RccSubAcctOrderStatHolderMap = new Dictionary<string, CCATSRccSubAcctOrderStatHolder>();

        #region Tag
        private object _TagMutex = new object();
        Dictionary<string, CCATSBizTagHolder> _TagHolderMap = new Dictionary<string, CCATSBizTagHolder>();
        #endregion

        #region 公募产品净值下载
        /// <summary>
        /// Guards _PubHistDownTradeAccts.
        /// </summary>
        private object _PubHistDownMutex = new object();
        public event Action<Tuple<string, string>> PubHistDownAcctAdded;
        private List<CATSBizTradeAcctInfo> _PubHistDownTradeAccts = new List<CATSBizTradeAcctInfo>();
        #endregion

        #region Dictionary
        private object _DictionaryMutex = new object();
        Dictionary<string, Dictionary<string, DictionaryItem>> _DictionaryMap = new Dictionary<string, Dictionary<string, DictionaryItem>>();
        #endregion
        #endregion
        
        /// <summary>
        /// Adds a sub-account or refreshes an existing one. A match needs both the account type and
        /// the account id to be equal. Returns 1 when an existing entry was updated and 0 when the
        /// new object was appended. Appending stores the caller's object itself, so the caller
        /// should not change it afterwards without taking _catsAcctMutex.
        /// </summary>
        internal int AddSubAcct(CATSBizTradeAcctInfo tradeAcctInfo)
        {
            lock (this._catsAcctMutex)
            {
                for (int i = 0; i < this._catsAcctInfo.vSubAccts.Count; i++)
                {
                    var item = this._catsAcctInfo.vSubAccts[i];

                    // The search stops at the first match, so duplicates further down the list are
                    // never touched.
                    if (item.m_strAcctType == tradeAcctInfo.m_strAcctType && item.m_strAcct == tradeAcctInfo.m_strAcct)
                    {
                        // The stored entry keeps its fund, position and order caches; only the
                        // account details of the new entry are taken over.
                        item.m_strBranchName = tradeAcctInfo.m_strBranchName;
                        item.m_strName = tradeAcctInfo.m_strName;
                        item.m_strMainFlag = tradeAcctInfo.m_strMainFlag;
                        item.m_strRemark = tradeAcctInfo.m_strRemark;
                        item.m_bLoginFlag = tradeAcctInfo.m_bLoginFlag;
                        // Returning from inside the lock releases it, so the append below is
                        // skipped and no duplicate entry appears.
                        return 1;
                    }
                }
                // This appends the passed object itself, not a clone.
                this._catsAcctInfo.vSubAccts.Add(tradeAcctInfo);
            }
            return 0;
        }

        /// <summary>
        /// Looks for a credit entry with the same account type and fund account. It returns 1 when
        /// one is found and 0 after appending the passed object.
        /// </summary>
        internal int AddCreditSubAcct(CATSBizCreditAcctFund creditAcctInfo)
        {
            lock (this._catsAcctMutex)
            {
                for (int i = 0; i < this._catsAcctInfo.vCreditAccts.Count; i++)
                {
                    var item = this._catsAcctInfo.vCreditAccts[i];

                    // Credit entries are matched on m_strFundAcct, while trade sub-accounts use
                    // m_strAcct.
                    if (item.m_strAcctType == creditAcctInfo.m_strAcctType && item.m_strFundAcct == creditAcctInfo.m_strFundAcct)
                    {
                        item = creditAcctInfo;
                        return 1;
                    }
                }
                // The passed object itself is appended, not a clone.
                this._catsAcctInfo.vCreditAccts.Add(creditAcctInfo);
            }

            return 0;
        }

        /// <summary>
        /// Sub-accounts read by Select_ClosePosition_OrderUpdate. This list is guarded by
        /// _closePositionTradeAcctMutex, not by _catsAcctMutex.
        /// </summary>
        List<CATSBizTradeAcctInfo> _closePositionTradeAcctsInfo = new List<CATSBizTradeAcctInfo>();
        readonly object _closePositionTradeAcctMutex = new object();

        /// <summary>
        /// Sets the login flag of a sub-account. A successful login also records the cash status,
        /// the shareholder account list and the branch name, and makes sure a credit entry exists
        /// for credit account types. Returns 0 when the sub-account was found and -1 when it was
        /// not.
        /// </summary>
        public int UpdateTradeAcctLoginStatus(string sAcctType, string sAcctId, bool bLoginFlag, string spcashStatus ="",List<CATSStockAcct> listStockAcct =null, string branchNameEx = null)
        {   
                lock (this._catsAcctMutex)
                {
                    // Becomes true once the matching sub-account is found. If it stays false, the
                    // method returns -1.
                    bool bTradeAcctBlank = false;
                    for (int i = 0; i < this._catsAcctInfo.vSubAccts.Count; i++)
                    {
                        var item = this._catsAcctInfo.vSubAccts[i];
                        if (item.m_strAcctType == sAcctType && item.m_strAcct == sAcctId)
                        {
                            // A logout (false) only clears this flag; the status, stock account
                            // list and branch name from the last login are kept.
                            item.m_bLoginFlag = bLoginFlag;
                            if (bLoginFlag)
                            {
                                //采用比对账号方式需要这2个字段作为登录成功的标识，不能为空
                                item.m_spcashStatus = spcashStatus;
                                //股东账号列表
                                if (listStockAcct != null && listStockAcct.Count > 0)
                                {
                                    // The list is replaced only when the login brings a non-empty
                                    // one. A null or empty list leaves the earlier shareholder
                                    // accounts in place.
                                    item.m_listStockAcct.Clear();
                                    item.m_listStockAcct.AddRange(listStockAcct);
                                }
                                // The branch name the login answer gives (m_strBranchNameEx) replaces the stored one.
                                if (!string.IsNullOrEmpty(branchNameEx))
                                {
                                    item.m_strBranchName = branchNameEx;
                                }
                            }
                            // The break stops the loop at the first match, so only that one
                            // sub-account is updated.
                            bTradeAcctBlank = true;
                            break;
                        }
                    }
                    // This branch runs whether or not the sub-account was found above. A credit
                    // login for an account missing from vSubAccts still gets a credit entry, and
                    // the method then returns -1.
                    if (bLoginFlag && CATSBizBase.IsCreditAcct(sAcctType))
                    {
                        // Becomes true when a credit entry with the same type and fund account
                        // already exists. In that case nothing is added.
                        bool bBlank = false;
                        for (int i = 0; i < this._catsAcctInfo.vCreditAccts.Count; i++)
                        {
                            var item = this._catsAcctInfo.vCreditAccts[i];
                            if (item.m_strAcctType == sAcctType && item.m_strFundAcct == sAcctId)
                            {
                                bBlank = true;
                            }
                        }
                        if (!bBlank)
                        {
                            // The new entry carries only the account type and fund account. Its
                            // other fields stay at the defaults the CATSBizCreditAcctFund
                            // constructor sets.
                            CATSBizCreditAcctFund fund = new CATSBizCreditAcctFund();
                            fund.m_strAcctType = sAcctType;
                            fund.m_strFundAcct = sAcctId;
                            this._catsAcctInfo.vCreditAccts.Add(fund);
                        }
                    }

                    // The -1 is returned inside the lock, after any credit entry has already been
                    // added.
                    if (!bTradeAcctBlank)
                    {
                        return -1;
                    }
                }
             return 0;
        }


        /// <summary>
        /// sAcctType and sAcctId are not passed on; subscribers receive only the details object,
        /// without cloning.
        /// </summary>
        internal void ExecFuturePositionDetailCB(string sAcctType, string sAcctId, FuturePositonDetails details)
        {
            if (_FuturePositionDetailEvent != null)
            {
                try
                {
                    // An exception from a subscriber is logged and skips any later subscribers for
                    // this call.
                    _FuturePositionDetailEvent(details);
                }
                catch(Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
                
            }
        }

        /// <summary>
        /// Builds a new CATSAcct from the header fields of the account snapshot while holding the
        /// lock. Sub-accounts, credit accounts and their caches are not part of the result.
        /// </summary>
        public CATSAcct GetCatsAcct()
        {
            this.BizBeforeExecCheck();
            lock (this._catsAcctMutex)
            {
                // Only field values are copied. Any reference-type field would still point to the
                // same object as the snapshot.
                CATSAcct retData = new CATSAcct()
                 {
                     m_sCatsAcct = this._catsAcctInfo.m_sCatsAcct,
                     m_sClientName = this._catsAcctInfo.m_sClientName,
                     m_sClientType = this._catsAcctInfo.m_sClientType,
                     m_sCertType = this._catsAcctInfo.m_sCertType,
                     m_sCertNo = this._catsAcctInfo.m_sCertNo,
                     m_sCatsToken = this._catsAcctInfo.m_sCatsToken,
                     m_sLoginType = this._catsAcctInfo.m_sLoginType,
                     m_sQuestion = this._catsAcctInfo.m_sQuestion,
                     m_sMobile = this._catsAcctInfo.m_sMobile,
                     m_sVersion = this._catsAcctInfo.m_sVersion,
                     m_sManagerId = this._catsAcctInfo.m_sManagerId,
                     m_sBranch = this._catsAcctInfo.m_sBranch,
                     m_sServiceLine = this._catsAcctInfo.m_sServiceLine,
                     m_sBranchManager = this._catsAcctInfo.m_sBranchManager,
                     m_sOrgOrPerson = this._catsAcctInfo.m_sOrgOrPerson,
                     m_sServiceStation = this._catsAcctInfo.m_sServiceStation,
                     m_sLastLoginTime = this._catsAcctInfo.m_sLastLoginTime,
                     m_dLoginTimes = this._catsAcctInfo.m_dLoginTimes,
                     m_sRemind = this._catsAcctInfo.m_sRemind,
                     m_bMustModifyPassword = this._catsAcctInfo.m_bMustModifyPassword,
                     m_sLastLoginIPAddr = this._catsAcctInfo.m_sLastLoginIPAddr,
                     m_sLastLoginInternetIPAddr = this._catsAcctInfo.m_sLastLoginInternetIPAddr,
                     m_sLastLoginPhyAddr = this._catsAcctInfo.m_sLastLoginPhyAddr,
                     m_sLastLoginHdSerialNo = this._catsAcctInfo.m_sLastLoginHdSerialNo,
                     m_sServerTime = this._catsAcctInfo.m_sServerTime,
                     m_sLocalTime = this._catsAcctInfo.m_sLocalTime
                 };
                return retData;
            }
        }
        /// <summary>
        /// Clones the whole snapshot, sub-accounts and credit accounts included, under the lock.
        /// The result is always true once BizBeforeExecCheck has returned.
        /// </summary>
        public bool GetCatsAcctInfoCopy(out CATSBizCatsAcctInfo catsAcctInfo)
        {
            this.BizBeforeExecCheck();
            lock (this._catsAcctMutex)
            {
                // DeepClone makes the copy independent of later pushed updates, so the caller can
                // read it without holding _catsAcctMutex.
                catsAcctInfo = this._catsAcctInfo.DeepClone();
            }
            return true;

        }

        /// <summary>
        /// Takes no lock and searches whichever snapshot it is given. It returns the first credit
        /// entry with the same fund account and type, as the live object, or null when none
        /// matches. Callers that pass the shared _catsAcctInfo must hold _catsAcctMutex.
        /// </summary>
        internal CATSBizCreditAcctFund GetCreditAcct(string sAcctType, string sAcctId, CATSBizCatsAcctInfo catsAcctInfo)
        {
            CATSBizCreditAcctFund creditAcct = null;
            for (int i = 0; i < catsAcctInfo.vCreditAccts.Count(); i++)
            {
                var item = catsAcctInfo.vCreditAccts[i];
                if (item.m_strFundAcct == sAcctId && item.m_strAcctType == sAcctType)
                {
                    creditAcct = item;
                    break;
                }
            }
            return creditAcct;
        }
        /// <summary>
        /// Clones the matching credit entry under the lock and returns true. When nothing matches,
        /// fund is set to a new empty object and the method returns false, so fund is never null.
        /// </summary>
        public bool GetCreditAcctCopy(string sAcctType, string sAcctId, out CATSBizCreditAcctFund fund)
        {
            this.BizBeforeExecCheck();
            lock (this._catsAcctMutex)
            {
                CATSBizCreditAcctFund existFund = null;
                for (int i = 0; i < _catsAcctInfo.vCreditAccts.Count(); i++)
                {
                    var item = _catsAcctInfo.vCreditAccts[i];
                    if (item.m_strFundAcct == sAcctId && item.m_strAcctType == sAcctType)
                    {
                        existFund = item;
                        break;
                    }
                }
                // The empty object lets callers use fund without a null check; only the bool tells
                // a miss apart from a real entry.
                if (existFund == null)
                {
                    fund = new CATSBizCreditAcctFund();
                    return false;
                }
                else
                {
                    fund = existFund.DeepClone();
                }
            }
            return true;
        }

        /// <summary>
        /// The bool is discarded, so a missing account comes back as an empty CATSBizCreditAcctFund
        /// rather than null.
        /// </summary>
        public CATSBizCreditAcctFund GetCreditAcctCopy(string sAcctType, string sAcctId)
        {
            CATSBizCreditAcctFund fund;
            GetCreditAcctCopy(sAcctType, sAcctId, out fund);
            return fund;
        }
        /// <summary>
        /// Same lookup as GetCreditAcctCopy, but over vSubAccts matched on m_strAcct. On a miss it
        /// returns false with a new empty CATSBizTradeAcctInfo.
        /// </summary>
        public bool GetTrdAcctCopy(string sAcctType, string sAcctId, out CATSBizTradeAcctInfo fund)
        {
            this.BizBeforeExecCheck();
            lock (this._catsAcctMutex)
            {
                CATSBizTradeAcctInfo existFund = null;
                for (int i = 0; i < _catsAcctInfo.vSubAccts.Count(); i++)
                {
                    var item = _catsAcctInfo.vSubAccts[i];
                    if (item.m_strAcct == sAcctId && item.m_strAcctType == sAcctType)
                    {
                        existFund = item;
                        break;
                    }
                }
                if (existFund == null)
                {
                    fund = new CATSBizTradeAcctInfo();
                    return false;
                }
                else
                {
                    fund = existFund.DeepClone();
                }
            }
            return true;
        }

        /// <summary>
        /// Returns clones of every fund entry of the matching sub-account. An empty list can mean
        /// either that the account is missing or that it has no funds; the result does not tell
        /// these apart.
        /// </summary>
        public List<CATSBizTradeAcctFund> GetTrdAcctFundCopy(string sAcctType, string sAcctId)
        {
            this.BizBeforeExecCheck();
            List<CATSBizTradeAcctFund> fundInfos = new List<CATSBizTradeAcctFund>();
            lock (this._catsAcctMutex)
            {
                CATSBizTradeAcctInfo existFund = null;
                for (int i = 0; i < _catsAcctInfo.vSubAccts.Count(); i++)
                {
                    var item = _catsAcctInfo.vSubAccts[i];
                    if (item.m_strAcct == sAcctId && item.m_strAcctType == sAcctType)
                    {
                        existFund = item;
                        break;
                    }
                }
                // The first account in list order with the same id and type is used.
                if (existFund != null)
                {
                    foreach (CATSBizTradeAcctFund singleFund in existFund.m_mFundInfo.Values)
                    {
                        fundInfos.Add(singleFund.DeepClone());
                    }
                }
            }
            return fundInfos;
        }

        /// <summary>
        /// Returns clones of the fund entries whose m_bHasUpdate is set. By default it clears the
        /// flag on the stored entry, so the next call returns only entries flagged again after this
        /// one. Passing resetUpdateFlag false reads the changes without using them up.
        /// </summary>
        public List<CATSBizTradeAcctFund> GetUpdatedTrdAcctFund(string sAcctType, string sAcctId, bool resetUpdateFlag = true)
        {
            this.BizBeforeExecCheck();
            List<CATSBizTradeAcctFund> fundInfos = new List<CATSBizTradeAcctFund>();
            lock (this._catsAcctMutex)
            {
                CATSBizTradeAcctInfo existFund = null;
                for (int i = 0; i < _catsAcctInfo.vSubAccts.Count(); i++)
                {
                    var item = _catsAcctInfo.vSubAccts[i];
                    if (item.m_strAcct == sAcctId && item.m_strAcctType == sAcctType)
                    {
                        existFund = item;
                        break;
                    }
                }
                if (existFund != null)
                {
                    foreach (CATSBizTradeAcctFund singleFund in existFund.m_mFundInfo.Values)
                    {
                        // The flag is read and cleared under the same lock, so an update pushed in
                        // between cannot be lost.
                        if (singleFund.m_bHasUpdate)
                        {
                            fundInfos.Add(singleFund.DeepClone());
                            // The clone is taken before the flag is cleared, so the returned copy
                            // still shows m_bHasUpdate as true.
                            if (resetUpdateFlag)
                            {
                                singleFund.m_bHasUpdate = false;
                            }
                        }
                    }
                }
            }
            return fundInfos;
        }

        /// <summary>
        /// Clones every futures position detail of the sub-account. An account that
        /// GetTradeAcctInfo does not find yields an empty list.
        /// </summary>
        public List<FuturePositonDetail> GetFuturePosDetailCopy(string sAcctType, string sAcct)
        {
            FuturePositonDetail singleRet = null;
            List<FuturePositonDetail> allRet = new List<FuturePositonDetail>();
            this.BizBeforeExecCheck();
            lock (this._catsAcctMutex)
            {
                CATSBizTradeAcctInfo existAcct = GetTradeAcctInfo(sAcctType, sAcct, this._catsAcctInfo);
                if (existAcct != null)
                {
                    foreach (FuturePositonDetail detail in existAcct.m_mFuturePositonDetail.Values)
                    {
                        singleRet = detail.DeepClone();
                        allRet.Add(singleRet);
                    }
                }
            }
            return allRet;
        }

        /// <summary>
        /// Reads PMS funds from _PMSTradeAcctInfoMap under _PMSAssetUpdateMutex, not from
        /// _catsAcctInfo.
        /// </summary>
        public List<CATSBizPMSTradeAcctFund> GetPMSTrdAcctFundCopy(string sAcctType, string sAcctId)
        {
            BizBeforeExecCheck();
            List<CATSBizPMSTradeAcctFund> fundInfos = new List<CATSBizPMSTradeAcctFund>();
            lock (_PMSAssetUpdateMutex)
            {
                CATSBizPMSTradeAcctInfo acctInfo = null;
                // The key has to be built exactly as the map's writer builds it: type, "~",
                // account id. A miss returns an empty list.
                if (_PMSTradeAcctInfoMap.TryGetValue(sAcctType + "~" + sAcctId, out acctInfo))
                {
                    foreach (CATSBizPMSTradeAcctFund singleFund in acctInfo.m_mFundInfo.Values)
                    {
                        fundInfos.Add(singleFund.DeepClone());
                    }
                }
            }
            return fundInfos;
        }

        // The callers pass a fourth key part after the shareholder account, always empty; the
        // position key (GetPositionKey) has no such part, so it is not read.
        public bool GetAcctPositonCopy(string sAcctType, string sAcctId, string sSymbol, out CATSBizTradeAcctPosition position, string direction = "", string hedgeFlag = "", string stockAcct="", string reserved = "")
        {
            // position is set to null up front, so every false result leaves it null.
            position = null;
            this.BizBeforeExecCheck();

            #region arg-check
            string key;
            CATSBizTradeAcctPosition item;
            CATSBizTradeAcctInfo existAcct;
            #endregion
            lock (this._catsAcctMutex)
            {
                existAcct = GetTradeAcctInfo(sAcctType, sAcctId, this._catsAcctInfo);
                if (existAcct == null)
                {
                    return false;
                }
                // With no shareholder account given, a stock or credit account is searched across
                // its shareholder accounts. Other account types go straight to the key lookup
                // below with an empty stockAcct.
                if (string.IsNullOrEmpty(stockAcct) && (CATSBizBase.IsStockAcct(sAcctType) || CATSBizBase.IsCreditAcct(sAcctType)))
                {
                    // A null list skips the search and falls through to the empty-stockAcct
                    // lookup.
                    List<CATSStockAcct> stockAccts = CATSBizBase.GetStockAccts(sAcctType, sAcctId);
                    if (stockAccts != null)
                    {
                        // Keeps only the shareholder accounts whose exchange matches the market
                        // that GetMarketNo returns for the symbol.
                        var validStockAccts = from account in stockAccts where account.m_strExchange == CATSBizBase.GetMarketNo(sSymbol) select account;
                        if (validStockAccts != null && validStockAccts.Count() > 0)
                        {
                            // Tries each remaining shareholder account in list order and returns
                            // the first position found. A symbol held under two shareholder
                            // accounts of one market gives only the first one.
                            foreach (CATSStockAcct item1 in validStockAccts.ToList())
                            {
                                key = CATSBizTradeAcctPosition.GetPositionKey(sAcctType, sSymbol, direction, hedgeFlag, item1.m_strStockAcct);
                                if (existAcct.m_mPositionInfo.TryGetValue(key, out item))
                                {
                                    position = item.DeepClone();
                                    return true;
                                }
                            }
                        }
                    }
                }
                // Fallback key built from the stockAcct parameter. When the shareholder search
                // found nothing, stockAcct is still empty here.
                key = CATSBizTradeAcctPosition.GetPositionKey(sAcctType, sSymbol, direction, hedgeFlag, stockAcct);
                if (existAcct.m_mPositionInfo.TryGetValue(key, out item))
                {
                    position = item.DeepClone();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clones every position of the sub-account, in the order of the position map's values. An
        /// account that is not found gives an empty list.
        /// </summary>
        public List<CATSBizTradeAcctPosition> GetAcctPositonCopy(string sAcctType, string sAcctId)
        {
            CATSBizTradeAcctPosition position=null;
            List<CATSBizTradeAcctPosition> allpostions = new List<CATSBizTradeAcctPosition>();
            this.BizBeforeExecCheck();

            lock (this._catsAcctMutex)
            {
                CATSBizTradeAcctInfo existAcct = GetTradeAcctInfo(sAcctType, sAcctId, this._catsAcctInfo);
                if (existAcct != null)
                {
                    foreach (CATSBizTradeAcctPosition item in existAcct.m_mPositionInfo.Values)
                    {
                        position = item.DeepClone();
                        allpostions.Add(position);
                    }
                }
            }
            return allpostions;
        }

        /// <summary>
        /// Same consume-the-flag pattern as GetUpdatedTrdAcctFund, applied to positions. Each
        /// returned clone still carries m_bHasUpdate true.
        /// </summary>
        public List<CATSBizTradeAcctPosition> GetUpdatedAcctPosition(string sAcctType, string sAcctId, bool resetUpdateFlag = true)
        {
            CATSBizTradeAcctPosition position = null;
            List<CATSBizTradeAcctPosition> allpostions = new List<CATSBizTradeAcctPosition>();
            this.BizBeforeExecCheck();

            lock (this._catsAcctMutex)
            {
                CATSBizTradeAcctInfo existAcct = GetTradeAcctInfo(sAcctType, sAcctId, this._catsAcctInfo);
                if(existAcct != null)
                {
                    foreach (CATSBizTradeAcctPosition item in existAcct.m_mPositionInfo.Values)
                    {
                        // The flag is read and cleared under the same lock, so an update pushed in
                        // between cannot be lost.
                        if (item.m_bHasUpdate)
                        {
                            position = item.DeepClone();
                            allpostions.Add(position);
                            if (resetUpdateFlag)
                            {
                                item.m_bHasUpdate = false;
                            }
                        }
                    }
                }
            }
            return allpostions;
        }

        /// <summary>
        /// PMS positions come from the same "type~account" map as GetPMSTrdAcctFundCopy, under
        /// _PMSAssetUpdateMutex.
        /// </summary>
        public List<CATSBizPMSTradeAcctPosition> GetPMSAcctPositonCopy(string sAcctType, string sAcctId)
        {
            List<CATSBizPMSTradeAcctPosition> allpostions = new List<CATSBizPMSTradeAcctPosition>();
            this.BizBeforeExecCheck();

            lock (_PMSAssetUpdateMutex)
            {
                CATSBizPMSTradeAcctInfo acctInfo;
                if (_PMSTradeAcctInfoMap.TryGetValue(sAcctType + "~" + sAcctId, out acctInfo))
                {
                    foreach (CATSBizPMSTradeAcctPosition item in acctInfo.m_mPositionInfo.Values)
                    {
                        allpostions.Add(item.DeepClone());
                    }
                }
            }
            return allpostions;
        }

        /// <summary>
        /// Clones all orders of one sub-account. Returns false only when the account is not found.
        /// </summary>
        public bool GetTradeAcctOrderUpdate(string sAcctType, string sAcctId, out List<CATSBizOrderUpdate> orders)
        {
            this.BizBeforeExecCheck();

            // orders is assigned before the lock, so even a false result hands back an empty list
            // rather than null.
            orders = new List<CATSBizOrderUpdate>();

            lock (this._catsAcctMutex)
            {
                CATSBizTradeAcctInfo acct = GetTradeAcctInfo(sAcctType, sAcctId, this._catsAcctInfo);
                if (acct == null)
                {
                    return false;
                }

                foreach (var order in acct.m_mOrderUpdates)
                {
                    orders.Add(order.Value.DeepClone());
                }
            }
            return true;
        }

        /// <summary>
        /// Returns 0 both for an unknown account and for one with no orders.
        /// </summary>
        public int GetTradeAcctOrderUpdateCount(string sAcctType, string sAcctId)
        {
            this.BizBeforeExecCheck();

            lock (this._catsAcctMutex)
            {
                CATSBizTradeAcctInfo acct = GetTradeAcctInfo(sAcctType, sAcctId, this._catsAcctInfo);
                if (acct != null)
                {
                    return acct.m_mOrderUpdates.Count;
                }
            }
            return 0;
        }

        /// <summary>
        /// selector is called on the stored orders, not on copies, while _catsAcctMutex is held. It
        /// must not change them, block, or call back into code that waits on this lock from another
        /// thread.
        /// </summary>
        public IEnumerable<TResult> Select_OrderUpdate<TResult>(string sAcctType, string sAcctId, Func<CATSBizOrderUpdate, TResult> selector)
        {
            this.BizBeforeExecCheck();
            List<TResult> orders = new List<TResult>();

            lock (this._catsAcctMutex)
            {
                CATSBizTradeAcctInfo acct = GetTradeAcctInfo(sAcctType, sAcctId, this._catsAcctInfo);
                if (acct != null)
                {
                    foreach (var order in acct.m_mOrderUpdates)
                    {
                        // The results are collected into a list while the lock is held, so the
                        // returned sequence is fully built and can be enumerated after the lock is
                        // released.
                        orders.Add(selector(order.Value));
                    }
                }
            }
            return orders;
        }

        /// <summary>
        /// Walks every order of every account in _closePositionTradeAcctsInfo under
        /// _closePositionTradeAcctMutex. selector again sees the stored objects.
        /// </summary>
        public IEnumerable<TResult> Select_ClosePosition_OrderUpdate<TResult>(Func<CATSBizOrderUpdate, TResult> selector)
        {
            this.BizBeforeExecCheck();
            List<TResult> orders = new List<TResult>();

            // Only this list's lock is taken, not _catsAcctMutex.
            lock (_closePositionTradeAcctMutex)
            {
                foreach(var acct in _closePositionTradeAcctsInfo)
                {
                    foreach (var order in acct.m_mOrderUpdates)
                    {
                        orders.Add(selector(order.Value));
                    }
                }
            }

            return orders;
        }

        /// <summary>
        /// Returns a clone of the order with the given number, or null. An empty or null order
        /// number returns null without taking the lock.
        /// </summary>
        public CATSBizOrderUpdate GetOrderUpdate(string acctType,string acct, string orderNo)
        {
            this.BizBeforeExecCheck();
            // The early return also keeps a null key away from the dictionary lookups below.
            if (string.IsNullOrEmpty(orderNo))
            {
                return null;
            }
            lock (this._catsAcctMutex)
            {
                var tradeAcct = GetTradeAcctInfo(acctType, acct, this._catsAcctInfo);
                // When the account exists, only that account is searched. An order under another
                // account returns null here, even though that account holds it.
                if (tradeAcct!=null)                
                {
                    if (tradeAcct.m_mOrderUpdates.ContainsKey(orderNo))
                    {
                        return tradeAcct.m_mOrderUpdates[orderNo].DeepClone();
                    }
                }
                else
                {
                    // Only when the account is not found are all sub-accounts searched. The first
                    // account in list order that holds the number wins.
                    foreach (var acct1 in this._catsAcctInfo.vSubAccts)
                    {
                        if (acct1.m_mOrderUpdates.ContainsKey(orderNo))
                        {
                            return acct1.m_mOrderUpdates[orderNo].DeepClone();
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Clones every order in every sub-account for which filter returns true. The filter runs
        /// on the stored objects under _catsAcctMutex.
        /// </summary>
        public bool GetOrderUpdateByFilter(Predicate<CATSBizOrderUpdate> filter, out List<CATSBizOrderUpdate> orders)
        {
            this.BizBeforeExecCheck();
            orders = new List<CATSBizOrderUpdate>();
            // A null filter returns false with an empty list. Otherwise the result is always true,
            // even when nothing matched.
            if (filter == null)
            {
                return false;
            }

            lock (this._catsAcctMutex)
            {
                foreach (var acct in this._catsAcctInfo.vSubAccts)
                {
                    foreach (var order in acct.m_mOrderUpdates)
                    {
                        if (filter(order.Value))
                        {
                            orders.Add(order.Value.DeepClone());
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Collects clones of the rejected orders of all sub-accounts, in list order, with no
        /// account filter.
        /// </summary>
        public List<CATSBizOrderUpdate> GetRejectOrderUpdate()
        {
            List<CATSBizOrderUpdate> orders = new List<CATSBizOrderUpdate>();
            this.BizBeforeExecCheck();
            lock (this._catsAcctMutex)
            {
                foreach (var item in this._catsAcctInfo.vSubAccts)
                {
                    foreach (var order in item.m_mRejectOrderUpdates)
                    {
                        orders.Add(order.Value.DeepClone());
                    }
                }
            }
            return orders;
        }

        /// <summary>
        /// Same as GetTradeAcctOrderUpdate, but reads m_mRejectOrderUpdates.
        /// </summary>
        public bool GetTradeAcctRejectOrderUpdate(string sAcctType, string sAcctId, out List<CATSBizOrderUpdate> orders)
        {
            this.BizBeforeExecCheck();

            orders = new List<CATSBizOrderUpdate>();

            lock (this._catsAcctMutex)
            {
                CATSBizTradeAcctInfo acct = GetTradeAcctInfo(sAcctType, sAcctId, this._catsAcctInfo);
                if (acct == null)
                {
                    return false;
                }

                foreach (var order in acct.m_mRejectOrderUpdates)
                {
                    orders.Add(order.Value.DeepClone());
                }
            }
            return true;
        }

        /// <summary>
        /// Clones every entry of the trade dictionary. Returns false only when the account is not
        /// found.
        /// </summary>
        public bool GetTradeAcctTradeUpdate(string sAcctType, string sAcctId, ref List<TradeUpdate> trades)
        {
            this.BizBeforeExecCheck();

            // Whatever list the caller passed in through ref is replaced, never appended to.
            trades = new List<TradeUpdate>();

            lock (this._catsAcctMutex)
            {
                CATSBizTradeAcctInfo acct = GetTradeAcctInfo(sAcctType, sAcctId, this._catsAcctInfo);
                if (acct == null)
                {
                    return false;
                }

                foreach (var trade in acct.m_mTradeUpdates)
                {
                    trades.Add(trade.Value.DeepClone());
                }
            }
            return true;
        }
        /// <summary>
        /// Pages through m_listTradeUpdates instead of the trade dictionary. It returns false for
        /// an unknown account and for a page that does not fit, with trades then an empty list.
        /// </summary>
        public bool GetTradeAcctTradeUpdate(string sAcctType, string sAcctId, ref List<TradeUpdate> trades, int startIndex, int count)
        {
            this.BizBeforeExecCheck();

            trades = new List<TradeUpdate>();

            lock (this._catsAcctMutex)
            {
                CATSBizTradeAcctInfo acct = GetTradeAcctInfo(sAcctType, sAcctId, this._catsAcctInfo);
                if (acct == null)
                {
                    return false;
                }
                // A start at or past the end, a negative start, or a count of 0 or less gives
                // false. Example: with 10 trades, startIndex 8 and count 5 take GetRange(8, min(5,
                // 2)), which returns the last 2 trades; startIndex 10 gives false.
                if(count > 0 && startIndex >= 0 && startIndex < acct.m_listTradeUpdates.Count)
                {
                    // Math.Min clips the count to the trades left after startIndex, so GetRange
                    // never runs past the end.
                    foreach (var trade in acct.m_listTradeUpdates.GetRange(startIndex, Math.Min(count, acct.m_listTradeUpdates.Count - startIndex)))
                    {
                        trades.Add(trade.DeepClone());
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Lists the agreement versions the client has signed; onlyLatest "1" asks for the latest only.
        /// </summary>
        public void QueryAgreementVersion(string onlyLatest, T_CatsBizNotify<List<AgreementVersionInfo>> pAnsCB)
        {
            // The same check opens every request method. It runs before Prepare, so nothing is set
            // on the handle if it throws.
            BizBeforeExecCheck();

            // Prepare comes first. The account and parameters that follow are set on the same
            // shared handle before Execute sends the request.
            CATSAPI_Acc.CATSAPI_Prepare_QueryAgreementVersion(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            // onlyLatest is passed through as given; no value is checked here.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "onlyLatest", onlyLatest);

            CRetVal<List<AgreementVersionInfo>> retVal = new CRetVal<List<AgreementVersionInfo>>();
            retVal.retVal = new List<AgreementVersionInfo>();
            // The sequence number appears in both the request log line and the callback log line,
            // which lets the two be matched.
            retVal.nId = bizManager.GetNextSequence();

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryAgreementVersion({0}):{1}",
                retVal.nId,
                onlyLatest));

            // The delegate fills retVal, which is captured from this method. The caller learns the
            // outcome only when this callback hands retVal to pAnsCB.
            if (CATSAPI_Acc.CATSAPI_Execute_QueryAgreementVersion(bizManager.GetHandle(), delegate (IntPtr i)
            {
                int nRet = 0;
                string sErrorMsg = "";
                // The error code and message are read from the handle before any rows are fetched.
                // A nonzero code leaves retVal.retVal as the empty list created above.
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryAgreementVersion({0}) CB {1},{2}",
                    retVal.nId,
                    nRet,
                    sErrorMsg));

                // Rows are fetched only when the error code is 0.
                if (nRet == 0)
                {
                    CATSAPI_Acc.CATSAPI_Fetch_QueryAgreementVersionResult(bizManager.GetHandle());
                    // Each row that GetNext moves to becomes one new AgreementVersionInfo filled
                    // by FillResponse. The loop ends at the first nonzero GetNext, so no rows
                    // gives an empty list.
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        AgreementVersionInfo item = new AgreementVersionInfo();
                        FillResponse(item);
                        retVal.retVal.Add(item);
                    }
                }

                // An exception from the caller's delegate is logged and not rethrown into the
                // native callback.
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
                // BizAfterExecCheck runs only when Execute returns nonzero.
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// Records that the client accepted an agreement version; the answer gives the confirm time.
        /// </summary>
        public void SaveAgreementVersion(string agreementVersion, string clientVersion, string serverVersion, string innerIp, string publicIp, string macsStr, T_CatsBizNotify<string> pAnsCB)
        {
            // Same request pattern as QueryAgreementVersion, with six string parameters. Only the
            // first result row is read.
            BizBeforeExecCheck();

            CATSAPI_Acc.CATSAPI_Prepare_SaveAgreementVersion(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            // The values are set on the handle as given; none of them is checked here.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "agreementVersion", agreementVersion);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "clientVersion", clientVersion);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "serverVersion", serverVersion);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "innerIp", innerIp);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "publicIp", publicIp);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "macsStr", macsStr);

            // On an error code, or when there is no row, the caller receives string.Empty together
            // with the code and message.
            CRetVal<string> retVal = new CRetVal<string>();
            retVal.retVal = string.Empty;
            retVal.nId = bizManager.GetNextSequence();

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz SaveAgreementVersion({0}):{1}",
                retVal.nId,
                agreementVersion + "," + clientVersion + "," + serverVersion));

            if (CATSAPI_Acc.CATSAPI_Execute_SaveAgreementVersion(bizManager.GetHandle(), delegate (IntPtr i)
            {
                int nRet = 0;
                string sErrorMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz SaveAgreementVersion({0}) CB {1},{2}",
                    retVal.nId,
                    nRet,
                    sErrorMsg));

                if (nRet == 0)
                {
                    CATSAPI_Acc.CATSAPI_Fetch_SaveAgreementVersionResult(bizManager.GetHandle());
                    // A single GetNext reads at most one row. Any further rows are ignored.
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        // The field named confirmTime in that row becomes the result string.
                        retVal.retVal = GetRSString(bizManager, "confirmTime");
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
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// Share transfer of custody; the answer gives the order number.
        /// </summary>
        public void ShareTransfer(ShareTransferFieldReq req, T_CatsBizNotify<string> pAnsCB)
        {
            // Same single-row pattern. SetParam(req) supplies the request fields, and
            // DumpObjectSimple of req is what gets logged.
            BizBeforeExecCheck();

            CATSAPI_Acc.CATSAPI_Prepare_ShareTransfer(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            // SetParam runs after SetCatsAcct, on the same handle that Prepare set up.
            SetParam(req);

            // The order number stays string.Empty unless the call succeeds and a row comes back.
            CRetVal<string> retVal = new CRetVal<string>();
            retVal.retVal = string.Empty;
            retVal.nId = bizManager.GetNextSequence();

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz ShareTransfer({0}):{1}",
                retVal.nId,
                CATSBizBase.DumpObjectSimple(req)));

            if (CATSAPI_Acc.CATSAPI_Execute_ShareTransfer(bizManager.GetHandle(), delegate (IntPtr i)
            {
                int nRet = 0;
                string sErrorMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz ShareTransfer({0}) CB {1},{2}",
                    retVal.nId,
                    nRet,
                    sErrorMsg));

                if (nRet == 0)
                {
                    CATSAPI_Acc.CATSAPI_Fetch_ShareTransferResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        // The result is the orderNo field of the first row.
                        retVal.retVal = GetRSString(bizManager, "orderNo");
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
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// Seat of the shareholder account that trades the symbol.
        /// </summary>
        public void GetStockSeatInfo(string acctType, string acct, string symbol, T_CatsBizNotify<StockSeatInfo> pAnsCB)
        {
            // Same single-row pattern, with account type, account and symbol passed through as
            // plain parameters.
            BizBeforeExecCheck();

            CATSAPI_Acc.CATSAPI_Prepare_GetStockSeatInfo(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", symbol);

            CRetVal<StockSeatInfo> retVal = new CRetVal<StockSeatInfo>();
            // The StockSeatInfo is created before the request, so an error or an empty result
            // still gives the caller a non-null, unfilled object.
            retVal.retVal = new StockSeatInfo();
            retVal.nId = bizManager.GetNextSequence();

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz GetStockSeatInfo({0}):{1}",
                retVal.nId,
                acctType + "," + acct + "," + symbol));

            if (CATSAPI_Acc.CATSAPI_Execute_GetStockSeatInfo(bizManager.GetHandle(), delegate (IntPtr i)
            {
                int nRet = 0;
                string sErrorMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz GetStockSeatInfo({0}) CB {1},{2}",
                    retVal.nId,
                    nRet,
                    sErrorMsg));

                if (nRet == 0)
                {
                    CATSAPI_Acc.CATSAPI_Fetch_GetStockSeatInfoResult(bizManager.GetHandle());
                    // Only the first row is given to FillResponse; any further rows are ignored.
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        FillResponse(retVal.retVal);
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
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// Risk evaluation of the client.
        /// </summary>
        public void GetCustomerAppropriatenessEval(string acctType, string acct, T_CatsBizNotify<CustomerRiskInfo> pAnsCB)
        {
            // Same single-row pattern, with only account type and account as parameters.
            BizBeforeExecCheck();

            CATSAPI_Acc.CATSAPI_Prepare_GetCustomerAppropriatenessEval(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);

            CRetVal<CustomerRiskInfo> retVal = new CRetVal<CustomerRiskInfo>();
            // The caller gets a non-null CustomerRiskInfo even on error. In that case it is left
            // unfilled and nRetCode is nonzero.
            retVal.retVal = new CustomerRiskInfo();
            retVal.nId = bizManager.GetNextSequence();

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz GetCustomerAppropriatenessEval({0}):{1}",
                retVal.nId,
                acctType + "," + acct));

            if (CATSAPI_Acc.CATSAPI_Execute_GetCustomerAppropriatenessEval(bizManager.GetHandle(), delegate (IntPtr i)
            {
                int nRet = 0;
                string sErrorMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz GetCustomerAppropriatenessEval({0}) CB {1},{2}",
                    retVal.nId,
                    nRet,
                    sErrorMsg));

                if (nRet == 0)
                {
                    CATSAPI_Acc.CATSAPI_Fetch_GetCustomerAppropriatenessEvalResult(bizManager.GetHandle());
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        // FillResponse fills the object that was created before the call. The
                        // caller's delegate receives that same instance.
                        FillResponse(retVal.retVal);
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
                BizAfterExecCheck();
            }
        }

        /// <summary>
        /// Interest rates of a credit compact.
        /// </summary>
        public void ExecuteInterestRateQuery(InterestRateQueryRequestReqField req, T_CatsBizNotify<InterestRateQueryResponseRsp> pAnsCB)
        {
            // Same single-row pattern. The request fields come from req through SetParam, as in
            // ShareTransfer.
            BizBeforeExecCheck();

            CATSAPI_Acc.CATSAPI_Prepare_InterestRateQuery(bizManager.GetHandle());

            bizManager.SetCatsAcct();
            // SetParam(req) runs after SetCatsAcct, so the account is set on the handle before the
            // request fields.
            SetParam(req);

            CRetVal<InterestRateQueryResponseRsp> retVal = new CRetVal<InterestRateQueryResponseRsp>();
            // A non-null empty response is in place before Execute, so an error or an empty result
            // still gives the delegate an object to read.
            retVal.retVal = new InterestRateQueryResponseRsp();
            retVal.nId = bizManager.GetNextSequence();

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz ExecuteInterestRateQuery({0}):{1}",
                retVal.nId,
                CATSBizBase.DumpObjectSimple(req)));

            if (CATSAPI_Acc.CATSAPI_Execute_InterestRateQuery(bizManager.GetHandle(), delegate (IntPtr i)
            {
                int nRet = 0;
                string sErrorMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz ExecuteInterestRateQuery({0}) CB {1},{2}",
                    retVal.nId,
                    nRet,
                    sErrorMsg));

                if (nRet == 0)
                {
                    CATSAPI_Acc.CATSAPI_Fetch_InterestRateQueryResult(bizManager.GetHandle());
                    // Only one row is read. A response with several rows gives the caller just the
                    // first one.
                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        FillResponse(retVal.retVal);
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
                // As in the other request methods, this runs only on a nonzero Execute return. The
                // result itself reaches the caller only through pAnsCB.
                BizAfterExecCheck();
            }
        }
    }

}
