/*
 * Recomputes cached position values from market data and sends asset-update notifications. It also
 * stores arbitrage records and wraps several account requests (risk settings, verification code,
 * usage logs) to the native CATSAPI. Market updates take _catsAcctMutex, change the position
 * objects held in _catsAcctInfo.vSubAccts in place, and raise AssetUpdateNotify only after the
 * lock is released. Each request method follows the same order on the shared bizManager handle:
 * Prepare, SetCatsAcct, set parameters, then Execute with a callback. That callback reads the last
 * error into a CRetVal and passes it to the caller's delegate.
 */
using CATSAPI_CSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
namespace CATSBizManager_CSharp { 
	public partial class CCatsAcctManager : CATSBizBase { 
		/// <summary>
		/// Updates one position from a snapshot and returns true only when it changed the position.
		/// OTHER commodities are handled only for the PGZF subtype, which is zeroed. BONDS of
		/// subtype BZQ get a fixed price of 100, and bonds other than KZZ are left alone. KZZ bonds
		/// and all remaining types go to the last-price path. A zero last price leaves the position
		/// untouched and returns false.
		/// </summary>
		private bool UpdateStockPositionMarketInfo(CATSBizMarketDataSnapshot market, Commodity c, CATSBizTradeAcctPosition p, string acctType, string acct) { 
			if(c.m_strCommodityType==COM_TYPE_OTHER) { 
				if(c.m_strCommoditySubType==COM_SUBTYPE_PGZF) { 
					p.m_dblMarketValue = 0.0;
					p.m_dblIncomeBalance = 0.0;
					p.m_dblCostPrice = 0.0;
					p.m_bHasUpdateByMarket_C = (true);
					p.m_bHasUpdate = (true);
					return true;
				}
				return false;
			}
			if(c.m_strCommodityType==COM_TYPE_BONDS) { 
				if(c.m_strCommoditySubType==COM_SUBTYPE_BZQ) {
					p.m_dblLastPrice = 100;
					p.m_dblMarketValue = ((p.m_dblLastPrice*(p.m_nCurrentQty)));
					p.m_dblIncomeBalance = 0.0;
					p.m_bHasUpdateByMarket_C = (true);
					p.m_bHasUpdate = (true);
					return true;
				}
				// fallthru
				if(c.m_strCommoditySubType!=COM_SUBTYPE_KZZ) {
					return false;
				}
			}

			if(market.m_dblLastPrice!=0.0) {
				
				// A zero multiplier is treated as 1 in the formulas below, so a missing multiplier
				// never zeroes the market value.
				double multiplier = GetCommodityMultiplier(c, "");
				p.m_dblLastPrice = market.m_dblLastPrice;
				// The product is taken in decimal and then converted back to double. For example,
				// price 10.5, quantity 200 and multiplier 0 give 10.5*200*1 = 2100.
				p.m_dblMarketValue = (double)(((Decimal)market.m_dblLastPrice)*p.m_nCurrentQty*(Decimal)((!(multiplier!=0.0)?1:multiplier)));
				if (IsEQDAcct(acctType)) {
					// 场内期权用权利金计算浮盈
					if (Math.Abs(p.m_nCurrentQty) > 1E-06 && Math.Abs(multiplier) > 1E-06 && p.m_dblPositionCost != 0.0)
                    {
                        // Recovers the per-unit premium from the total position cost. For example,
                        // cost 5000, quantity 10 and multiplier 100 give 5; a last price of 6 then
                        // gives income (6-5)*10*100 = 1000. When quantity or multiplier is near
                        // zero, or cost is zero, the income balance keeps its previous value.
                        double optionPrice = p.m_dblPositionCost / p.m_nCurrentQty / multiplier;
                        p.m_dblIncomeBalance = (((market.m_dblLastPrice - optionPrice) * p.m_nCurrentQty) * ((multiplier != 0.0) ? multiplier : 1.0));
					}
                }
                else
                {
					p.m_dblIncomeBalance = (((market.m_dblLastPrice-p.m_dblCostPrice)*p.m_nCurrentQty)*((!(multiplier!=0.0)?1:multiplier)));
				}
                p.m_bHasUpdateByMarket_C = (true);
				p.m_bHasUpdate = (true);
				// 与18612程序对齐，融券浮盈为负
				if ((IsCreditAcct(acctType) && p.m_strDirection == "3") || (IsOptionAcct(acctType) && (p.m_strDirection == "1"|| p.m_strDirection == "2"))
					|| (IsEQDAcctSpecial(acctType) && p.m_strDirection == "3") || (IsEQDAcct(acctType) && p.m_strDirection == "S")) {
					p.m_dblIncomeBalance *= -1;
					p.m_dblMarketValue *= -1;
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// Inserts or replaces each arbitrage by its id. When the list repeats an id, the last
		/// entry wins. It always returns 0.
		/// </summary>
		internal int UpdateFutureStockArbitrage(List<Arbitrages> arbitrageList) { 
			lock (_FutureStockArbitrageMutex) {
				// 添加/更新 套利信息
				foreach (var arbitrage in arbitrageList) {
					_ArbitrageMap[arbitrage.sArbitrageId] = arbitrage;
				}
			}
			return 0;
		}
		/// <summary>
		/// Keeps a two-level map from arbitrage id to symbol to detail. The inner dictionary is
		/// created the first time an id is seen, and a repeated (id, symbol) pair replaces the
		/// earlier detail.
		/// </summary>
		internal int UpdateFutureStockArbitrageDetail(List<ArbitrageDetails> detailList) { 
			lock (_FutureStockArbitrageMutex) {
				// 添加/更新 套利明细信息
				foreach (var detail in detailList) {
					var arbitrageId = detail.sArbitrageId;
					Dictionary<string, ArbitrageDetails> dict = null;
					if (_ArbitrageDetailMap.TryGetValue(arbitrageId, out dict)) {
						dict[detail.sSymbol] = detail;
					} else {
						dict = new Dictionary<string, ArbitrageDetails>();
						_ArbitrageDetailMap[arbitrageId] = dict;
						dict[detail.sSymbol] = detail;
					}
				}
			}
			return 0;
		}
		/// <summary>
		/// Sends one notification carrying an empty CATSBizTradeAcctInfo when any position changed,
		/// or when a skipped symbol is an option underlying.
		/// </summary>
		public int UpdateAssetCacheByMarketSnapshot(IList<CATSBizMarketDataSnapshot> markets) { 
			bool needSendAssetUpdateNotify = false;
			lock (_catsAcctMutex) {
				// Collects the underlyings of every option-account position whose commodity is
				// known. A price move on an underlying still triggers a notification even when no
				// position holds that symbol directly.
				var optionUnderlyings = new List<string>();
				_catsAcctInfo.vSubAccts.Where(x => IsOptionAcct(x.m_strAcctType)).ToList().ForEach(x => {
					optionUnderlyings.AddRange(x.m_mPositionInfo.Select(pair => {
						var com = bizManager.GetCatsMDManager().GetCommodity(pair.Value.m_strSymbol);
						if (com == null) {
							return string.Empty;
						}
						return com.m_sUnderlying;
					}).Where(under => !string.IsNullOrEmpty(under)));
				});
				foreach (var market in markets) {
					var c = bizManager.GetCatsMDManager().GetCommodity(market.m_strSymbol);
					if (c == null) {
						continue;
					}
					// 品种更新浮盈不处理期货账户
					if (comTypesFuture.Contains(c.m_strCommodityType)) {
						if (optionUnderlyings.Contains(market.m_strSymbol)) {
							needSendAssetUpdateNotify = true;
						}
						continue;
					}
					var poss = new List<Tuple<string, string, CATSBizTradeAcctPosition>>();
					_catsAcctInfo.vSubAccts.ForEach(x => {
						// The lookup uses the position dictionary key, so only positions keyed
						// exactly by the market symbol are found.
						if (x.m_mPositionInfo.TryGetValue(market.m_strSymbol, out var pos)) {
							poss.Add(Tuple.Create(x.m_strAcctType, x.m_strAcct, pos));
						}
					});
					if (poss.Count == 0) {
						if (optionUnderlyings.Contains(market.m_strSymbol)) {
							needSendAssetUpdateNotify = true;
						}
						continue;
					}
					foreach (var item in poss) {
						if (UpdateStockPositionMarketInfo(market, c, item.Item3, item.Item1, item.Item2)) {
							needSendAssetUpdateNotify =  true;
						}
					}
				}
			}
			if (needSendAssetUpdateNotify) {
				var info = new CATSBizTradeAcctInfo();
				AssetUpdateNotify(info);
			}
			return 0;
		}
		/// <summary>
		/// Revalues futures positions for one tick. It returns -1 without any change when the
		/// commodity is unknown or not a future, and 0 otherwise, even when no account holds the
		/// symbol.
		/// </summary>
		public int UpdateAssetCacheByMarket_new(CATSBizMarketData md) {
			bool needSendAssetUpdateNotify = false;
			CATSBizTradeAcctInfoContainer container = new CATSBizTradeAcctInfoContainer();
			Commodity c = null;
			List<CATSBizTradeAcctInfo> accts;
			lock (_catsAcctMutex) {
				c = bizManager.GetCatsMDManager().GetCommodity(md.m_strSymbol);
				if (c == null || !comTypesFuture.Contains(c.m_strCommodityType)) {
					return -1;
				}
				// The settlement price is used when it is positive, and the last price otherwise.
				double settlePrice = md.m_dblSettlement > 0 ? md.m_dblSettlement : md.m_dblLastPrice;
				// The commodity's own multiplier is used when it is positive. Otherwise the
				// subtype sets the fallback: IC gets 200 and every other subtype gets 300.
				double dblMultiplier = c != null && c.m_dblMultiplier > 0 ? c.m_dblMultiplier : c != null && c.m_strCommoditySubType == COM_SUBTYPE_IC ? 200 : 300;
				var futureAccts = _catsAcctInfo.vSubAccts.Where(x => IsFutureAcct(x.m_strAcctType)).ToList();
				accts = new List<CATSBizTradeAcctInfo>();
				foreach (var acct in futureAccts) { 
					// Positions are matched on their symbol value rather than their key, so
					// several entries in one account can match the same tick.
					var ap = acct.m_mPositionInfo.Where(x => x.Value.m_strSymbol==md.m_strSymbol).ToList();
					if (ap.Count > 0) {
						needSendAssetUpdateNotify = true;
						accts.Add(acct);
						ap.ForEach(p => {
							container.AppendPos(acct.m_strAcctType, acct.m_strAcct, p.Key, p.Value);
							UpdateFuturePositionMarketInfo(p.Value, md.m_dblLastPrice, settlePrice, dblMultiplier, acct.m_strAcctType);
						});
						// All fund entries of a touched account go into the container, so every
						// notified account carries both its positions and its funds.
						foreach (var fund in acct.m_mFundInfo) {
							container.AppendFund(acct.m_strAcctType, acct.m_strAcct, fund.Key, fund.Value);
						}
					}
				}
				// Funds are recomputed only after every matching position in all accounts has been
				// updated.
				foreach (var acct in accts) {
					UpdateFutureFundMarketInfo(acct);
				}
			}
			if (needSendAssetUpdateNotify) {
				foreach (var acct in container.TradeAccts) {
					AssetUpdateNotify(acct);
				}
			}

			return 0;
		}
		/// <summary>
		/// Batch variant of the snapshot update that notifies once per affected account through the
		/// container. Compared with UpdateStockPositionMarketInfo, it looks up the multiplier by
		/// account type and leaves it out of the income balance. It also has no separate
		/// option-premium path, and for option accounts only the income sign is flipped.
		/// </summary>
		public int UpdateAssetCacheByMarketSnapshot_new(IList<CATSBizMarketDataSnapshot> markets) { 
			bool needSendAssetUpdateNotify = false;
			CATSBizTradeAcctInfoContainer container = new CATSBizTradeAcctInfoContainer();
			lock (_catsAcctMutex) {
				// Option positions whose underlying appears in this batch are added to the
				// container without being revalued. They are reported only if some other position
				// sets the notify flag.
				_catsAcctInfo.vSubAccts.Where(x => IsOptionAcct(x.m_strAcctType)).ToList().ForEach(x => {
					x.m_mPositionInfo.ToList().ForEach(pair => {
						var com = bizManager.GetCatsMDManager().GetCommodity(pair.Value.m_strSymbol);
						var under = com != null ? com.m_sUnderlying : string.Empty;
						if (!string.IsNullOrEmpty(under) && markets.FirstOrDefault(mk => mk.m_strSymbol == under) != null) {
							container.AppendPos(x.m_strAcctType, x.m_strAcct, pair.Key, pair.Value);
						}
					});
				});
				foreach (var market in markets) {
					var c = bizManager.GetCatsMDManager().GetCommodity(market.m_strSymbol);
					if (c == null || comTypesFuture.Contains(c.m_strCommodityType)) {
						continue;
					}
					List<Tuple<string, string, CATSBizTradeAcctPosition>> poss = null;
					// SO commodities are looked up in option accounts by the position's symbol
					// value. All other types are looked up in non-option accounts by dictionary
					// key.
					if (c.m_strCommodityType == COM_TYPE_SO) {
						poss = new List<Tuple<string, string, CATSBizTradeAcctPosition>>();
						foreach (var x in _catsAcctInfo.vSubAccts.Where(x => IsOptionAcct(x.m_strAcctType))) { 
							var li = x.m_mPositionInfo.Where(pair => pair.Value.m_strSymbol == market.m_strSymbol).ToList();
							if (li.Count > 0) {
								li.ForEach(kv => {
									container.AppendPos(x.m_strAcctType, x.m_strAcct, kv.Key, kv.Value);
								});
								poss.AddRange(li.Select(kv => Tuple.Create(x.m_strAcctType, x.m_strAcct, kv.Value)).ToList());
							}
						}
					}
					else {
						poss = new List<Tuple<string, string, CATSBizTradeAcctPosition>>();
						foreach (var x in _catsAcctInfo.vSubAccts.Where(x => !IsOptionAcct(x.m_strAcctType))) { 
							if (x.m_mPositionInfo.ContainsKey(market.m_strSymbol)) {
								var pos = x.m_mPositionInfo[market.m_strSymbol];
								poss.Add(Tuple.Create(x.m_strAcctType, x.m_strAcct, pos));
								container.AppendPos(x.m_strAcctType, x.m_strAcct, market.m_strSymbol, pos);
							}
						}
					}
					if (poss.Count == 0) {
						continue;
					}
					// The same type rules as in UpdateStockPositionMarketInfo apply here: OTHER
					// zeroes only PGZF, BONDS sets only BZQ to 100, and only KZZ continues to the
					// price path.
					if (c.m_strCommodityType==COM_TYPE_OTHER) {
						if (c.m_strCommoditySubType==COM_SUBTYPE_PGZF) {
							foreach (var item in poss) {
								var p = item.Item3;
								needSendAssetUpdateNotify = true;
								p.m_dblMarketValue = 0.0;
								p.m_dblIncomeBalance = 0.0;
								p.m_dblCostPrice = 0.0;
							}
						}
						continue;
					}
					if (c.m_strCommodityType==COM_TYPE_BONDS) {
						if (c.m_strCommoditySubType == COM_SUBTYPE_BZQ) {
							foreach (var item in poss) {
								var p = item.Item3;
								needSendAssetUpdateNotify = true;
								p.m_dblLastPrice = 100;
								p.m_dblMarketValue = ((p.m_dblLastPrice * (p.m_nCurrentQty)));
								p.m_dblIncomeBalance = 0.0;
							}
						}
						// fallthru
						if (c.m_strCommoditySubType != COM_SUBTYPE_KZZ) {
							continue;
						}
					}

					// A zero last price changes nothing, but the positions already added to the
					// container can still be notified if another symbol set the flag.
					if (market.m_dblLastPrice != 0.0) {
						foreach (var item in poss) {
							var p = item.Item3;
							needSendAssetUpdateNotify = true;
							p.m_dblLastPrice = market.m_dblLastPrice;
							double mul = GetCommodityMultiplier(c, item.Item1);
							p.m_dblMarketValue = (market.m_dblLastPrice * p.m_nCurrentQty * (mul != 0.0 ? mul : 1.0));
							p.m_dblIncomeBalance = ((market.m_dblLastPrice - p.m_dblCostPrice) * p.m_nCurrentQty);
							if (IsCreditAcct(item.Item1)) {
								if (p.m_strDirection == "3") { //融券持仓
									p.m_dblIncomeBalance *= -1;
									p.m_dblMarketValue *= -1;
								}
							}
							else if (IsOptionAcct(item.Item1)) {
								if (p.m_strDirection == "1" || p.m_strDirection == "2") {
									p.m_dblIncomeBalance *= -1;
								}
							}
						}
					}
				}
			}
			if (needSendAssetUpdateNotify) {
				foreach (var acct in container.TradeAccts) {
					AssetUpdateNotify(acct);
				}
			}

			return 0;
		} 

		/// <summary>
		/// Sends every risk setting as one group parameter of semicolon-separated key=value pairs.
		/// retVal.retVal stays 0, and the outcome reaches the caller through nRetCode and
		/// sErrorMsg.
		/// </summary>
		public void SetAccountRisk(string acctType, string acct, List<CATSAcctRiskSetting> risks, T_CatsBizNotify<int> pAnsCB) { 
			BizBeforeExecCheck();
			CATSAPI_Acc.CATSAPI_Prepare_SetAccountRisk(bizManager.GetHandle());
			bizManager.SetCatsAcct();
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
			foreach (var risk in risks) { 
				CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), "riskKey=" + risk.Key + ";riskValue=" + risk.Value + ";remark=" + risk.Remark);
			}

			long nId = bizManager.GetNextSequence();
			CRetVal<int> retVal = new CRetVal<int>();
			retVal.nId = nId;
			retVal.retVal = (int)(long)0;
			retVal.arg = 0;

			// BizAfterExecCheck runs only when Execute returns nonzero. The callback catches and
			// logs exceptions thrown by the caller's delegate, so they do not escape into the
			// native callback.
			if (CATSAPI_Acc.CATSAPI_Execute_SetAccountRisk(bizManager.GetHandle(), (x) => {
				int errorId = 0;
				string errorMsg = "";
				errorId = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errorMsg);
				retVal.nRetCode = (int)(long)errorId;
				retVal.sErrorMsg = errorMsg;
				try {
					pAnsCB.Invoke(retVal);
				}
				catch (Exception ex) {
					CATSBizManager.CATSBiz_logerror(ex.ToString());
				}
			}, IntPtr.Zero) != 0) {
				BizAfterExecCheck();
			}
		}
		/// <summary>
		/// Delivers the risk settings as a list. itemList is the same object as retVal.retVal, so
		/// rows added in the callback are what the caller receives. On an error the list stays
		/// empty.
		/// </summary>
		public void QueryAccountRisk(string acctType, string acct, T_CatsBizNotify<List<CATSAcctRiskSetting>> pAnsCB) { 
			CATSAPI_Acc.CATSAPI_Prepare_QueryAccountRisk(bizManager.GetHandle());
			bizManager.SetCatsAcct();
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType);
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct);
			long nId = bizManager.GetNextSequence();
			CRetVal<List<CATSAcctRiskSetting>> retVal = new CRetVal<List<CATSAcctRiskSetting>>();
			var itemList = new List<CATSAcctRiskSetting>();
			retVal.nId = nId;
			retVal.retVal = itemList;
			retVal.arg = 0;
			if (CATSAPI_Acc.CATSAPI_Execute_QueryAccountRisk(bizManager.GetHandle(), (x) => {
				System.Int32 errorId=0;
				System.String errorMsg="";

				errorId = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(),out errorMsg);
				if (errorId==0) {
					CATSAPI_Acc.CATSAPI_Fetch_QueryAccountRiskResult(bizManager.GetHandle());
					// Reads rows while GetNext returns 0, taking each field by name from the
					// current row.
					while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle())==0) {
						itemList.Add(new CATSAcctRiskSetting { 
							Key = GetRSString(bizManager, "riskKey"),
							Value = GetRSString(bizManager, "riskValue"),
							Remark = GetRSString(bizManager, "remark")
						});
					}
				}
				retVal.nRetCode = (int)(long)errorId;
				retVal.sErrorMsg = errorMsg;
				try {
					pAnsCB.Invoke(retVal);
				}
				catch (Exception ex) {
					CATSBizManager.CATSBiz_logerror(ex.ToString());
				}
			}, IntPtr.Zero) != 0) {
				BizAfterExecCheck();
			}
		}
		/// <summary>
		/// Passes the credentials and verification code to the native request. The two log lines
		/// mask the code and loginParam and write neither the password nor the code.
		/// </summary>
		public void SetVertificateCode(SetVertificateCodeInfo info, T_CatsBizNotify<int> pAnsCB) { 
			BizBeforeExecCheck();
			CATSAPI_Acc.CATSAPI_Prepare_SetVertificateCode(bizManager.GetHandle());
			bizManager.SetCatsAcct();
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", info.acctType);
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", info.acct);
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "password", info.password);
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "vertificateCode", info.vertificateCode);
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "loginParam", info.loginParam);

			long nId = bizManager.GetNextSequence();
			CRetVal<int> retVal = new CRetVal<int>();
			retVal.nId = nId;
			retVal.retVal = (int)(long)0;
			retVal.arg = 0;
			CATSBizManager.CATSBiz_loginfo($"Biz SetVertificateCode({retVal.nId}):acctType={info.acctType},acct={info.acct},vertificateCode=***,loginParam=***");
			if (CATSAPI_Acc.CATSAPI_Execute_SetVertificateCode(bizManager.GetHandle(), (x) => {
				int errorId = 0;
				string errorMsg = "";
				errorId = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errorMsg);
				retVal.nRetCode = (int)(long)errorId;
				retVal.sErrorMsg = errorMsg;
				CATSBizManager.CATSBiz_loginfo($"Biz SetVertificateCode({retVal.nId}) CB {errorId},{errorMsg}");
				try {
					pAnsCB.Invoke(retVal);
				}
				catch (Exception ex) {
					CATSBizManager.CATSBiz_logerror(ex.ToString());
				}
			}, IntPtr.Zero) != 0) {
				BizAfterExecCheck();
			}
		}
		/// <summary>
		/// Writes one group parameter per usage entry, with the fields in a fixed key=value order.
		/// An empty list still executes the request with no groups.
		/// </summary>
		public void UpdateUsageLog(List<UsageLog> infos, T_CatsBizNotify<int> pAnsCB) { 
			BizBeforeExecCheck();
			CATSAPI_Acc.CATSAPI_Prepare_UpdateUsageLog(bizManager.GetHandle());
			bizManager.SetCatsAcct();
			foreach (var info in infos) {
				var line = $"reqType={info.reqType};catsAcct={info.catsAcct};acctType={info.acctType};acct={info.acct};"
						 + $"itemType={info.itemType};itemCode={info.itemCode};terminateState={info.terminateState};useddate={info.useddate};"
						 + $"usedCount={info.usedCount};paramExt={info.paramExt}";
				CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), line);
			}

			long nId = bizManager.GetNextSequence();
			CRetVal<int> retVal = new CRetVal<int>();
			retVal.nId = nId;
			retVal.retVal = (int)(long)0;
			retVal.arg = 0;
			if (CATSAPI_Acc.CATSAPI_Execute_UpdateUsageLog(bizManager.GetHandle(), (x) => {
				int errorId = 0;
				string errorMsg = "";
				errorId = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errorMsg);
				retVal.nRetCode = (int)(long)errorId;
				retVal.sErrorMsg = errorMsg;
				try {
					pAnsCB.Invoke(retVal);
				}
				catch (Exception ex) {
					CATSBizManager.CATSBiz_logerror(ex.ToString());
				}
			}, IntPtr.Zero) != 0) {
				BizAfterExecCheck();
			}
		}
	}
}
