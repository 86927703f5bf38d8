/*
 * Defines the plain data records the library passes around. They cover login accounts, parsed and
 * snapshot quotes, instruments and market types, bars and candles, sectors, level-2 queues and
 * trade details, execution statistics for algorithm instances, and margin, collateral, bond,
 * dictionary, overnight-order and ETF data. Fields are public and mutable, and most start as null,
 * zero or an empty collection, so readers must expect unfilled values. Each DeepClone starts from
 * MemberwiseClone and then replaces every array, list or dictionary field with a new one, so the
 * copy shares no collection with its source. Commodity delegates its lot-size and multiplier
 * lookups to CATSBizBase.
 */
using System;
using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// CATS账户信息，即客户端登陆账户信息
    /// </summary>
    public class CATSBizCatsAcctInfo
    {
        public System.String m_sCatsAcct = null;//CATS账户
        public System.String m_sClientName = null;//姓名
        public System.String m_sClientType = null;//机构、个人
        public System.String m_sCertType = null;//证件类型
        public System.String m_sCertNo = null;//证件号
        public System.String m_sCatsToken = null;//cats_token 必填
        public System.String m_sLoginType = null;//密码+验证码 密码+短信 必填
        public System.String m_sQuestion = null;//密码忘记时问题提醒
        public System.String m_sMobile = null;//密码为忘记时短信接受手机号
        public System.String m_sVersion = null;//CATS版本号
        public System.String m_sManagerId = null;//客户经理CATS账户
        public System.String m_sBranch = null;//OrgName
        public System.String m_sServiceLine = null;//条线
        public System.String m_sBranchManager = null;//所属营业部高管
        public System.String m_sOrgOrPerson = null;//机构供应商,"1"为机构供应商客户
        public System.String m_sServiceStation = null;
        public System.String m_sLastLoginTime = null;//上次登录时间
        public System.Int32 m_dLoginTimes = 0;//登录次数
        public System.String m_sRemind = null;//登录提示
        /// <summary>
        /// Has no initializer, so a new instance reads false until something sets it.
        /// </summary>
        public System.Boolean m_bMustModifyPassword;//是否强制修改密码
        public System.String m_sLastLoginIPAddr = null;//上次登录IP
        public System.String m_sLastLoginInternetIPAddr = null;//上次登录外网IP
        public System.String m_sLastLoginPhyAddr = null;//上次登录物理地址
        public System.String m_sLastLoginHdSerialNo = null;//上次登录硬盘序号
        /// <summary>
        /// Both time stamps are kept as text in the stated pattern, so they must be parsed before
        /// they can be compared or subtracted.
        /// </summary>
        public System.String m_sServerTime = null;//服务器时间，格式YYYYMMDDHHmmss
        public System.String m_sLocalTime = null;//服务器时间获取的时间点的本地时间，格式YYYYMMDDHHmmss

        /// <summary>
        /// Both lists start empty rather than null, so a fresh instance can be enumerated at once.
        /// DeepClone swaps them for new lists of cloned entries.
        /// </summary>
        public List<CATSBizTradeAcctInfo> vSubAccts = new List<CATSBizTradeAcctInfo>();
        public List<CATSBizCreditAcctFund> vCreditAccts = new List<CATSBizCreditAcctFund>();

        /// <summary>
        /// MemberwiseClone copies the scalar and string fields, which is enough for strings because
        /// they are immutable, but it would leave both lists shared. Each list is therefore
        /// replaced with a new one and filled, in the same order, with every entry's own DeepClone.
        /// A null entry in either list throws NullReferenceException, and a null list throws when
        /// it is enumerated.
        /// </summary>
        public CATSBizCatsAcctInfo DeepClone()
        {
            // The cast is needed because MemberwiseClone returns object. At this point the clone's
            // two list fields still point at this instance's lists.
            CATSBizCatsAcctInfo dataClone = (CATSBizCatsAcctInfo)this.MemberwiseClone();

            // The new list must be assigned before the loop. Adding to dataClone.vCreditAccts any
            // earlier would append into this instance's list, because the memberwise copy still
            // refers to it.
            dataClone.vCreditAccts = new List<CATSBizCreditAcctFund>();
            foreach (CATSBizCreditAcctFund entry in this.vCreditAccts)
            {
                CATSBizCreditAcctFund tmpEntry = entry.DeepClone();
                dataClone.vCreditAccts.Add(tmpEntry);
            }

            // Same pattern for the trade accounts: a new list first, then one cloned entry per
            // source entry, so the count and order match the source.
            dataClone.vSubAccts = new List<CATSBizTradeAcctInfo>();
            foreach (CATSBizTradeAcctInfo entry in this.vSubAccts)
            {
                CATSBizTradeAcctInfo tmpEntry = entry.DeepClone();
                dataClone.vSubAccts.Add(tmpEntry);
            }

            return dataClone;
        }

        /// <summary>
        /// Writes only the first nine fields, from m_sCatsAcct through m_sMobile. The login
        /// history, the two time stamps and both account lists are left out.
        /// </summary>
        public override System.String ToString()
        {
            return string.Format("m_sCatsAcct:{0} m_sClientName:{1} m_sClientType:{2} m_sCertType:{3} m_sCertNo:{4} m_sCatsToken:{5} m_sLoginType:{6} m_sQuestion:{7} m_sMobile:{8} ", m_sCatsAcct, m_sClientName, m_sClientType, m_sCertType, m_sCertNo, m_sCatsToken, m_sLoginType, m_sQuestion, m_sMobile);
        }

    }

    /// <summary>
    /// 行情解析成结构化数据后的数据结构定义
    /// </summary>
    public class CATSBizMarketData
    {
        public System.String m_strSymbol = null;
        public System.String m_strAssetType = null;//资产类别
        public System.Double m_dblChg = 0;//涨跌
        public System.Double m_dblChgPct = 0;//涨跌幅
        public System.String m_strDate = null;
        public System.String m_strTime = null;
        public System.Int32 m_nStopMark = 0;
        public System.Int32 m_ncjbs = 0;
        public System.String m_strFutureCode = null;
        public System.String m_strstkName = null;
        public System.Double m_dblLastPrice = 0;
        public System.Double m_dblOpenPrice = 0;
        public System.Double m_dblHighPrice = 0;
        public System.Double m_dblLowPrice = 0;
        public System.Double m_dblPrevClosePrice = 0;
        public System.Double m_dblClosePrice = 0;
        public System.Double m_dblHighLimited = 0;
        public System.Double m_dblLowLimited = 0;
        public System.Double m_dblSettlement = 0;
        public System.Double m_dblPrevSettlement = 0;

        /// <summary>
        /// m_dblBidPrice = new Double[10]
        /// </summary>
        public System.Double[] m_dblBidPrice = new Double[10];

        /// <summary>
        /// m_dblAskPrice = new Double[10]
        /// </summary>
        public System.Double[] m_dblAskPrice = new Double[10];

        public System.Double m_dblTurnover = 0;
        public System.Double m_dblPeRatio1 = 0;
        public System.Double m_dblPeRatio2 = 0;
        public System.Double m_dblPrevDelta = 0;
        public System.Double m_dblCurDelta = 0;
        public System.Int64 m_nOpenInterest = 0;
        public System.Int64 m_nPrevOpenInterest = 0;
        public System.Int64 m_nVolume = 0;
        public System.Int64 m_nCurVol = 0;

        /// <summary>
        /// m_nBidVol = new Int32[10]
        /// </summary>
        public System.Int32[] m_nBidVol = new Int32[10];

        /// <summary>
        /// m_nAskVol = new Int32[10]
        /// </summary>
        public System.Int32[] m_nAskVol = new Int32[10];

        public System.Double m_dblIOPV = 0;
        public System.Double m_dblYieldToMaturity = 0;
        public System.Double m_dblAccer = 0;
        public System.Double m_dblWeightedAvgBidPrice = 0;
        public System.Double m_dblWeightedAvgAskPrice = 0;
        public System.Double m_nStatus = 0;
        public System.Int32 m_nStaticCnt = 0;
        public System.Int64 m_nTimeCnt = 0;
        public System.Int64 m_nPreTime = 0;
        public System.Int64 m_nStaticInterval = 0;

        /// <summary>
        /// Lists the symbol, prices, the four depth arrays, volumes and the counters. It leaves out
        /// m_strAssetType, m_dblChg, m_dblChgPct, m_dblAccer, both weighted-average prices and
        /// m_nStatus.
        /// </summary>
        public override System.String ToString()
        {
            return string.Format("m_strSymbol:{0} m_strDate:{1} m_strTime:{2} m_nStopMark:{3} m_ncjbs:{4} m_strFutureCode:{5} m_strstkName:{6} m_dblLastPrice:{7} m_dblOpenPrice:{8} m_dblHighPrice:{9} m_dblLowPrice:{10} m_dblPrevClosePrice:{11} m_dblClosePrice:{12} m_dblHighLimited:{13} m_dblLowLimited:{14} m_dblSettlement:{15} m_dblPrevSettlement:{16} m_dblBidPrice:{17} m_dblAskPrice:{18} m_dblTurnover:{19} m_dblPeRatio1:{20} m_dblPeRatio2:{21} m_dblPrevDelta:{22} m_dblCurDelta:{23} m_nOpenInterest:{24} m_nPrevOpenInterest:{25} m_nVolume:{26} m_nCurVol:{27} m_nBidVol:{28} m_nAskVol:{29} m_dblIOPV:{30} m_dblYieldToMaturity:{31} m_nStaticCnt:{32} m_nTimeCnt:{33} m_nPreTime:{34} m_nStaticInterval:{35} ", m_strSymbol, m_strDate, m_strTime, m_nStopMark, m_ncjbs, m_strFutureCode, m_strstkName, m_dblLastPrice, m_dblOpenPrice, m_dblHighPrice, m_dblLowPrice, m_dblPrevClosePrice, m_dblClosePrice, m_dblHighLimited, m_dblLowLimited, m_dblSettlement, m_dblPrevSettlement, m_dblBidPrice, m_dblAskPrice, m_dblTurnover, m_dblPeRatio1, m_dblPeRatio2, m_dblPrevDelta, m_dblCurDelta, m_nOpenInterest, m_nPrevOpenInterest, m_nVolume, m_nCurVol, m_nBidVol, m_nAskVol, m_dblIOPV, m_dblYieldToMaturity, m_nStaticCnt, m_nTimeCnt, m_nPreTime, m_nStaticInterval);
        }
        /// <summary>
        /// MemberwiseClone alone would let the clone and the source share the four depth arrays, so
        /// writing one level in either would change the other. Each array is therefore replaced
        /// with a fresh ten-slot array and filled from the source.
        /// </summary>
        public CATSBizMarketData DeepClone()
        {
            CATSBizMarketData dataClone = (CATSBizMarketData)this.MemberwiseClone();

            // The new arrays are always ten long, whatever length the source arrays have.
            dataClone.m_dblAskPrice = new double[10];
            dataClone.m_dblBidPrice = new double[10];
            dataClone.m_nBidVol = new int[10];
            dataClone.m_nAskVol = new int[10];

            // The price arrays copy as many elements as the new array holds, which is ten. So each
            // source price array must hold at least ten entries, or Array.Copy throws
            // ArgumentException. Any entries past the tenth are dropped.
            System.Array.Copy(this.m_dblAskPrice, dataClone.m_dblAskPrice, dataClone.m_dblAskPrice.Length);
            System.Array.Copy(this.m_dblBidPrice, dataClone.m_dblBidPrice, dataClone.m_dblBidPrice.Length);
            // The volume arrays copy the source's own length instead. A source volume array
            // shorter than ten leaves the clone's remaining slots at 0, and one longer than ten
            // throws ArgumentException. A null array in any of the four copies throws
            // ArgumentNullException.
            System.Array.Copy(this.m_nBidVol, dataClone.m_nBidVol, this.m_nBidVol.Length);
            System.Array.Copy(this.m_nAskVol, dataClone.m_nAskVol, this.m_nAskVol.Length);

            return dataClone;
        }

    }

    /// <summary>
    /// 快照
    /// </summary>
    public class CATSBizMarketDataSnapshot
    {
        public System.String m_strSymbol = null;
        /// <summary>
        /// Last price and previous close are Single here, while CATSBizMarketData uses Double, so
        /// they hold only about seven significant digits.
        /// </summary>
        public System.Single m_dblLastPrice = 0;
        public System.Single m_dblPreClosePrice = 0;
        public System.Int64 m_nVolume = 0;
        public System.Double m_dblTurnover = 0;
        public System.String m_strTime = null;

        public override string ToString()
        {
            return string.Format("m_strSymbol:{0} m_dblLastPrice:{1} m_dblPreClosePrice:{2} m_nVolume:{3} m_dblTurnover:{4} m_strTime:{5} ", m_strSymbol, m_dblLastPrice, m_dblPreClosePrice, m_nVolume, m_dblTurnover, m_strTime);
        }
        /// <summary>
        /// MemberwiseClone is a complete copy here because every field is a value type or an
        /// immutable string.
        /// </summary>
        public CATSBizMarketDataSnapshot DeepClone()
        {
            CATSBizMarketDataSnapshot dataClone = (CATSBizMarketDataSnapshot)this.MemberwiseClone();
            return dataClone;
        }

    }


    /// <summary>
    /// 品种信息
    /// </summary>
    public class Commodity
    {
        public System.String m_strCommodityCode = null;//品种代码 不可重复
        public System.String m_strCommodityName = null;//品种名称
        public System.String m_strCommoditySpell = null;//品种名称首字母简讯
        public System.String m_strCommodityType = null;//品种类别代码
        public System.String m_strCommoditySubType = null;//品种子类型代码
        public System.String m_strExchange = null;//交易市场代码
        /// <summary>
        /// Circulating shares are held twice. The numeric form cannot express the "--" marker that
        /// the text form uses for none, and ToString prints only the numeric field.
        /// </summary>
        public System.Int64 m_nCirculationVol = 0;//流通股
        public System.String m_sCirculationVol = null;//流通股，"--"为无
        public System.Double m_dblPrevClose = 0;//昨收
        public System.Double m_dblUpPrice = 0;//涨停价
        public System.Double m_dblDownPrice = 0;//跌停价
        public System.String m_strStatus = null;//状态
        /// <summary>
        /// The multiplier, tick size and lot size start at 0. The two Get methods below do not
        /// return these fields directly; they go through CATSBizBase with an account type.
        /// </summary>
        public System.Double m_dblMultiplier = 0;//合约乘数
        public System.Double m_dblTickSize = 0;//最小变动价位
        public System.Double m_dblLotSize = 0;//每批次交易数量
        public System.String m_strExt = null;//扩展字段

        /// <summary>
        /// Forwards this instrument and the account type to CATSBizBase.GetCommodityLotSize and
        /// returns its result unchanged. The account type defaults to an empty string when it is
        /// omitted.
        /// </summary>
        public double GetCommodityLotSize(string acctType = "")
        {
            return CATSBizBase.GetCommodityLotSize(this, acctType);
        }

        /// <summary>
        /// Same forwarding as GetCommodityLotSize, but to CATSBizBase.GetCommodityMultiplier.
        /// </summary>
        public double GetCommodityMultiplier(string acctType = "")
        {
            return CATSBizBase.GetCommodityMultiplier(this, acctType);
        }

        /// <summary>
        /// Prints the core instrument fields but not m_sCirculationVol or any of the option fields
        /// declared below.
        /// </summary>
        public override string ToString()
        {
            return string.Format("m_strCommodityCode:{0} m_strCommodityName:{1} m_strCommoditySpell:{2} m_strCommodityType:{3} m_strCommoditySubType:{4} m_strExchange:{5} m_nCirculationVol:{6} m_dblPrevClose:{7} m_dblUpPrice:{8} m_dblDownPrice:{9} m_strStatus:{10} m_dblMultiplier:{11} m_dblTickSize:{12} m_dblLotSize:{13} m_strExt:{14}", m_strCommodityCode, m_strCommodityName, m_strCommoditySpell, m_strCommodityType, m_strCommoditySubType, m_strExchange, m_nCirculationVol, m_dblPrevClose, m_dblUpPrice, m_dblDownPrice, m_strStatus, m_dblMultiplier, m_dblTickSize, m_dblLotSize, m_strExt);
        }


        // 以下为期权信息
        public System.String m_sCallOrPut = null; //看涨/看跌期权
        /// <summary>
        /// These option fields start as null, or 0 for the strike price, and keep those values
        /// unless they are set.
        /// </summary>
        public System.String m_sContractID = null; //期权系列ID
        public System.String m_sEndDate = null; //期权结束日 
        public System.String m_sStartDate = null; //期权开始日
        public System.Double m_dblStrikePrice = 0; //行权价
        public System.String m_sUnderlying = null; //基础资产
        public System.String m_sCurrency = null; //币种
        /// <summary>
        /// The cumulative volume is held as a string, unlike the numeric volumes elsewhere, so it
        /// must be parsed before use in arithmetic.
        /// </summary>
        public System.String m_sTotalVol = null; //累计成交量
    }

    /// <summary>
    /// 品种市场信息
    /// </summary>
    public class CommodityType
    {
        public System.String m_strExchange = null; //交易所代码
        public System.String m_strCommodityType = null; //品种类型代码
        public System.String m_strCommodityTypeName = null; //品种类型名称
        public System.String m_strCommoditySubType = null; //品种子类型代码
        public System.String m_strCommoditySubTypeName = null; //品种子类型名称
        public System.String m_strTimeArea = null; //交易时间段

        /// <summary>
        /// Prints all six fields in declaration order.
        /// </summary>
        public override string ToString()
        {
            return string.Format("m_strExchange:{0} m_strCommodityType:{1} m_strCommodityTypeName:{2} m_strCommoditySubType:{3} m_strCommoditySubTypeName:{4} m_strTimeArea:{5}", m_strExchange, m_strCommodityType, m_strCommodityTypeName, m_strCommoditySubType, m_strCommoditySubTypeName, m_strTimeArea);
        }
    }

    /// <summary>
    /// 内存中储存的K线
    /// </summary>
    public class CATSBizMemBar
    {
        /// <summary>
        /// Date and time are integers rather than a DateTime, so both are needed together to place
        /// a bar in time.
        /// </summary>
        public System.Int32 m_nDate = 0;
        public System.Int32 m_nTime = 0;
        public System.Double m_dblOpenPrice = 0;
        public System.Double m_dblClosePrice = 0;
        public System.Double m_dblHighPrice = 0;
        public System.Double m_dblLowPrice = 0;
        public System.Double m_dblPreClosePrice = 0;
        public System.Int64 m_nVolume = 0;
        public System.Double m_dblTurnOver = 0;
        /// <summary>
        /// Volume and turnover appear twice, as m_nVolume/m_dblTurnOver and
        /// m_nAllVolume/m_dblAllTurnOver. CATSBizMemBarEx keeps only the first pair.
        /// </summary>
        public System.Int64 m_nAllVolume = 0;
        public System.Double m_dblAllTurnOver = 0;

        public override System.String ToString()
        {
            return string.Format("m_nDate:{0} m_nTime:{1} m_dblOpenPrice:{2} m_dblClosePrice:{3} m_dblHighPrice:{4} m_dblLowPrice:{5} m_dblPreClosePrice:{6} m_nVolume:{7} m_dblTurnOver:{8} m_nAllVolume:{9} m_dblAllTurnOver:{10} ", m_nDate, m_nTime, m_dblOpenPrice, m_dblClosePrice, m_dblHighPrice, m_dblLowPrice, m_dblPreClosePrice, m_nVolume, m_dblTurnOver, m_nAllVolume, m_dblAllTurnOver);
        }
    }

    // 多个标的
    public class CATSBizMemBarEx
    {
        /// <summary>
        /// Adds the symbol to the bar fields so bars of several instruments can sit in one
        /// collection. It has no all-volume or all-turnover fields.
        /// </summary>
        public System.String m_strSymbol = null;
        public System.Int32 m_nDate = 0;
        public System.Int32 m_nTime = 0;
        public System.Double m_dblOpenPrice = 0;
        public System.Double m_dblClosePrice = 0;
        public System.Double m_dblHighPrice = 0;
        public System.Double m_dblLowPrice = 0;
        public System.Double m_dblPreClosePrice = 0;
        public System.Int64 m_nVolume = 0;
        public System.Double m_dblTurnOver = 0;

        public override System.String ToString()
        {
            return string.Format("m_strSymbol:{0},m_nDate:{1} m_nTime:{2} m_dblOpenPrice:{3} m_dblClosePrice:{4} m_dblHighPrice:{5} m_dblLowPrice:{6} m_dblPreClosePrice:{7} m_nVolume:{8} m_dblTurnOver:{9} ", m_strSymbol, m_nDate, m_nTime, m_dblOpenPrice, m_dblClosePrice, m_dblHighPrice, m_dblLowPrice, m_dblPreClosePrice, m_nVolume, m_dblTurnOver);
        }
    }

    /// <summary>
    /// 用户处理的K线数据降阶存储到内存中的数据结构定义
    /// </summary>
    public class CATSBizCandle
    {
        public System.String Symbol = null;//证券代码
        /// <summary>
        /// Has no initializer, so a candle that was never filled holds DateTime.MinValue here.
        /// </summary>
        public System.DateTime DateTimeAt;//数据生成时间
        public System.Double OpenPrice = 0;//开始时间段的第一笔价格
        public System.Double ClosePrice = 0;//结束时间段的最后一笔价格
        public System.Double HighPrice = 0;//在这个时间段最高价格
        public System.Double LowPrice = 0;//在这个时间段最低价格
        public System.Double LastClosePrice = 0;//昨收
        public System.Double PreClosePrice = 0;//当前时间块之前的一笔价格
        public System.Int64 Volume = 0;//交易量
        public System.Double TurnOver = 0;//交易总金额
        /// <summary>
        /// Held in an Int32, unlike the Int64 used for Volume, so values above 2,147,483,647 do not
        /// fit.
        /// </summary>
        public System.Int32 nInterest = 0;//各品种收盘时对应持仓量，处理K线后才有值
        public System.Double Settle = 0;//各品种结算价，处理K线后才有值
        public System.Double PreSettle = 0;//前结算价，处理K线后才有值
    }

    /// <summary>
    /// 板块信息
    /// </summary>
    public class CATSBizBKInfo
    {
        public System.String bkid = null;//板块代码
        public System.String name = null;//板块名称
        public System.Int32 levelNum = 0;//板块所在的层级
    }

    /// <summary>
    /// 板块成员
    /// </summary>
    public class CATSBizBKComp
    {
        public System.String symbol = null;
        public System.Int32 inDate = 0;
    }
    /// <summary>
    /// 衍生指标
    /// </summary>
    public class CATSBizDayDerivedIndex
    {
        /// <summary>
        /// Every ratio starts at 0, so an unfilled record cannot be told apart from a real zero
        /// value.
        /// </summary>
        public System.String symbol = null;
        public System.Int32 inDate = 0;
        public System.Double HSL = 0;//换手率（成交量除以发行股数）
        public System.Double HSLLTGB = 0;//换手率(成交量除以流通总股本)
        public System.Double marketValue = 0;//市值(收盘价乘以发行总股本)
        public System.Double marketValueCir = 0;//流通市值(收盘价乘以流通股本)
        public System.Double pe = 0;//pe(市值除以全年预测净利润)
        public System.Double pe_ttm = 0;//pe_ttm(市值除以近4个季度的净利润)
        public System.Double pb = 0;//pb(市值除以归母净资产)
        public System.Double pcf = 0;//pcf(市值除以现金流量净额)
        public System.Double pcf_ttm = 0;//pcf_ttm(市值除以近4个季度的现金流量净额)
        public System.Double ps = 0;//ps(市值除以主营业务收入)
        public System.Double ps_ttm = 0;//ps_ttm(市值除以近4个季度的主营业务收入)
        public System.Double DRZGB = 0;//当日增股比例(发行股数除以发行股数-1)
        public System.Double DRLTGB = 0;//当日余缺比例(流通股除以发行股数)
        public System.Double DRZYLTGB = 0;//当日质押率(质押股数除以流通股)
        public System.Double DRJZC = 0;//当日净值(互动平台新增,净资产除以发行股数)
    }

    /// <summary>
    /// 交易所交易时间
    /// </summary>
    public class CATSBizExchangeTrdTime
    {
        public System.String m_strExchange = null;
        public System.String m_strCommoditySubType = null;
        /// <summary>
        /// The begin and end times are integers, and m_nMinutes is stored beside them rather than
        /// computed from them. A change to the range needs its minutes updated separately.
        /// </summary>
        public System.Int32 m_nBeginTime = 0;
        public System.Int32 m_nEndTime = 0;
        public System.Int32 m_nMinutes = 0;
    }

    /// <summary>
    /// l2报价队列中某一档订单
    /// </summary>
    public class CATSBizOrderQueueOrder
    {
        public System.Double m_dblPrice = 0;
        public System.Int32 m_nVolume = 0;

        public override string ToString()
        {
            return string.Format("m_dblPrice:{0} m_nVolume:{1} ", m_dblPrice, m_nVolume);
        }
        /// <summary>
        /// Both fields are value types, so MemberwiseClone yields an independent copy.
        /// </summary>
        public CATSBizOrderQueueOrder DeepClone()
        {
            CATSBizOrderQueueOrder dataClone = (CATSBizOrderQueueOrder)this.MemberwiseClone();
            return dataClone;
        }

    }

    /// <summary>
    /// l2委托队列
    /// </summary>
    public class CATSBizOrderQueue
    {
        public System.String m_strSymbol = null;
        public System.Int32 m_nDate = 0;
        public System.Int32 m_nTime = 0;
        public System.String m_strTradeSide = null;
        /// <summary>
        /// Starts as an empty list. ToString and DeepClone both walk it in list order.
        /// </summary>
        public List<CATSBizOrderQueueOrder> m_vOrders = new List<CATSBizOrderQueueOrder>();

        /// <summary>
        /// Builds a header from the four scalar fields, then appends a newline and each order's own
        /// ToString. For example, one order at 10.5 for 300 adds "\nm_dblPrice:10.5 m_nVolume:300
        /// ". Each += creates a new string, so the cost grows with the number of orders.
        /// </summary>
        public override string ToString()
        {
            string sResult = string.Format("m_strSymbol:{0} m_nDate:{1} m_nTime:{2} m_strTradeSide:{3} ", m_strSymbol, m_nDate, m_nTime, m_strTradeSide);
            foreach (CATSBizOrderQueueOrder vOrders in m_vOrders)
            {
                sResult += "\n" + vOrders.ToString();
            }

            return sResult;
        }

        /// <summary>
        /// Rebuilds m_vOrders with a clone of each order in the same sequence, so changing a level
        /// in the copy leaves the source untouched. A null entry in the list throws
        /// NullReferenceException.
        /// </summary>
        public CATSBizOrderQueue DeepClone()
        {
            CATSBizOrderQueue dataClone = (CATSBizOrderQueue)this.MemberwiseClone();

            // The new list replaces the copied reference before any Add. Otherwise the clones
            // would be appended to this instance's own list.
            dataClone.m_vOrders = new List<CATSBizOrderQueueOrder>();
            foreach (CATSBizOrderQueueOrder vOrder in m_vOrders)
            {
                dataClone.m_vOrders.Add(vOrder.DeepClone());
            }

            return dataClone;
        }

    }

    /// <summary>
    /// 成交明细数据结构
    /// </summary>
    public class CATSBizMatchDetail
    {
        public System.String m_strSymbol = null;
        public System.Int32 m_nDate = 0;
        public System.Int32 m_nTime = 0;
        public System.Double m_dblPrice = 0;
        public System.Int32 m_nVolume = 0;
        public System.Int32 m_nProp = 0;
        public System.Int32 m_nIncrePosition = 0;
    }

    /// <summary>
    /// L2 成交明细
    /// </summary>
    public class CATSBizMatchDetailL2
    {
        public System.String m_strSymbol = null;
        /// <summary>
        /// These fields have no initializers, but as value-type fields they still start at 0.
        /// </summary>
        public System.Int32 m_nDate;
        public System.Int32 m_nTime;
        public System.Int32 m_nIndex;
        public System.Double m_dblPrice;
        public System.Int64 m_nVolume;
        public System.Double m_dblTurnover;
    }

    /// <summary>
    /// 统计的执行的数据
    /// </summary>
    public class CATSBizExecStatisDatas
    {
        public System.String m_strAcctType = null;//资金账户
        public System.String m_strAcct = null;//经纪账户
        public System.String m_strStockAcct = null;//股东账户
        public System.String m_strSymbol = null;//证券代码

        /// <summary>
        /// 买卖方向 BUY、SELL，未来可能有BORROW、LEND
        /// </summary>
        public System.String m_strTradeSide = null;

        /// <summary>
        /// 目标量（冰山量、增量、全部）
        /// </summary>
        public System.Int32 m_nTargetQty = 0;

        /// <summary>
        /// 总下单量。不包含已拒绝的订单
        /// </summary>
        public System.Int32 m_nOrderQty = 0;

        /// <summary>
        /// 总下单均价
        /// </summary>
        public System.Double m_dblOrderPrice = 0;

        /// <summary>
        /// 已成交量
        /// </summary>
        public System.Int32 m_nFilledQty = 0;

        /// <summary>
        /// 未成交/挂单量
        /// </summary>
        public System.Int32 m_nPendingQty = 0;

        /// <summary>
        /// 平均成交价
        /// </summary>
        public System.Double m_dblAvgPrice = 0;

        /// <summary>
        /// 撤单量
        /// </summary>
        public System.Int32 m_nCancelQty = 0;

        /// <summary>
        /// 废单量
        /// </summary>
        public System.Int32 m_nRejectQty = 0;

        /// <summary>
        /// 总下单笔数，废单时可能为0
        /// </summary>
        public System.Int32 m_nOrderCnt = 0;

        /// <summary>
        /// 撤单笔数
        /// </summary>
        public System.Int32 m_nCancelCnt = 0;

        /// <summary>
        /// 成交笔数
        /// </summary>
        public System.Int32 m_nFilledCnt = 0;

        /// <summary>
        /// 未成交笔数
        /// </summary>
        public System.Int32 m_nPendingCnt = 0;

        /// <summary>
        /// 废单笔数
        /// </summary>
        public System.Int32 m_nRejectCnt = 0;

        /// <summary>
        /// 备注
        /// </summary>
        public System.String m_strRemark = null;

        /// <summary>
        /// 最近一笔的委托号
        /// </summary>
        public System.String m_strLastOrderNo = null;

        /// <summary>
        /// 最近一笔的状态，同委托中结构TTrdortsts_construct中的status_code, 可取值有:A、N、T、P、8、2、4、3、X
        /// </summary>
        public System.Int32 m_nLastOrderStatus = 0;

        /// <summary>
        /// 最近一笔订单类型
        /// </summary>
        public System.String m_strLastOrderType = null;

        /// <summary>
        /// 最近一笔下单均价
        /// </summary>
        public System.Double m_dblLastOrderPrice = 0;

        /// <summary>
        /// 最近一笔错误信息
        /// </summary>
        public System.String m_strLastError = null;

        /// <summary>
        /// Writes every field except m_strStockAcct.
        /// </summary>
        public override string ToString()
        {
            return string.Format("m_strAcctType:{0} m_strAcct:{1} m_strSymbol:{2} m_strTradeSide:{3} m_nTargetQty:{4} m_nOrderQty:{5} m_dblOrderPrice:{6} m_nFilledQty:{7} m_nPendingQty:{8} m_dblAvgPrice:{9} m_nCancelQty:{10} m_nRejectQty:{11} m_nOrderCnt:{12} m_nCancelCnt:{13} m_nFilledCnt:{14} m_nPendingCnt:{15} m_nRejectCnt:{16} m_strRemark:{17} m_strLastOrderNo:{18} m_nLastOrderStatus:{19} m_strLastOrderType:{20} m_dblLastOrderPrice:{21} m_strLastError:{22} ", m_strAcctType, m_strAcct, m_strSymbol, m_strTradeSide, m_nTargetQty, m_nOrderQty, m_dblOrderPrice, m_nFilledQty, m_nPendingQty, m_dblAvgPrice, m_nCancelQty, m_nRejectQty, m_nOrderCnt, m_nCancelCnt, m_nFilledCnt, m_nPendingCnt, m_nRejectCnt, m_strRemark, m_strLastOrderNo, m_nLastOrderStatus, m_strLastOrderType, m_dblLastOrderPrice, m_strLastError);
        }
        /// <summary>
        /// Joins account, account type, stock account, symbol and trade side with "~", in that
        /// order, which differs from the declaration order. For example, "1001", "S", "A1",
        /// "600000" and "BUY" give "1001~S~A1~600000~BUY". Null parts become empty strings in the
        /// concatenation, so an all-null record yields "~~~~". Two records with the same five
        /// values get the same key.
        /// </summary>
        public string GetDataKey()
        {
            string strKey = m_strAcct + "~" + m_strAcctType + "~" + m_strStockAcct + "~" + m_strSymbol + "~" + m_strTradeSide;
            return strKey;
        }

        /// <summary>
        /// Every field is a value type or a string, so MemberwiseClone gives a fully separate copy.
        /// </summary>
        public CATSBizExecStatisDatas DeepClone()
        {
            CATSBizExecStatisDatas dataClone = (CATSBizExecStatisDatas)MemberwiseClone();
            return dataClone;
        }

    }

    /// <summary>
    /// 算法基类更新的数据
    /// </summary>
    public class AlgoInstUpdate
    {
        /// <summary>
        /// 算法Id=AlgoCode
        /// </summary>
        public string m_strAlgoId = null;

        /// <summary>
        /// 算法实例Id=AlgoInstCode
        /// </summary>
        public string m_strAlgoInstanceId = null;


        /// <summary>
        /// 统计的明细数据
        /// <para>m_ExecStaticDatas = new Dictionary&lt;string, CATSBizExecStatisDatas&gt;()</para> 
        /// </summary>
        public Dictionary<string, CATSBizExecStatisDatas> m_ExecStaticDatas = new Dictionary<string, CATSBizExecStatisDatas>();

        /// <summary>
        /// 当前是否已经停止，是 Y 否 N
        /// </summary>
        public System.String m_strStopped = null;

        /// <summary>
        /// 更新消息
        /// </summary>
        public System.String m_strMessage = null;

        /// <summary>
        /// 算法更新日期，格式yyyyMMdd
        /// </summary>
        public System.Int32 m_nDate = 0;

        /// <summary>
        /// 算法更新时间，格式HHmmss
        /// </summary>
        public System.Int32 m_nTime = 0;

        /// <summary>
        /// m_ExtraField = new Dictionary&lt;string,string&gt;()
        /// </summary>
        public Dictionary<string, string> m_ExtraField = new Dictionary<string, string>();

    }

    /// <summary>
    /// 单个算法的统计事件数据定义
    /// </summary>
    public class CATSBizAlgoExecStaticUpdate
    {
        /// <summary>
        /// 算法代码
        /// </summary>
        public string m_strAlgoId = null;

        /// <summary>
        /// 算法实例代码
        /// </summary>
        public string m_strAlgoInstanceId = null;

        /// <summary>
        /// 统计的明细数据
        /// <para>m_ExecStaticDatas = new Dictionary&lt;string, CATSBizExecStatisDatas&gt;()</para> 
        /// </summary>
        public Dictionary<string, CATSBizExecStatisDatas> m_ExecStaticDatas = new Dictionary<string, CATSBizExecStatisDatas>();

        /// <summary>
        /// Replaces the shared dictionary with a new one and stores a DeepClone of each
        /// CATSBizExecStatisDatas under the same key, so edits to the copy's statistics do not
        /// reach the source. Keys are reused as they are, since strings are immutable. A null value
        /// throws NullReferenceException when its DeepClone is called.
        /// </summary>
        public CATSBizAlgoExecStaticUpdate DeepClone()
        {
            CATSBizAlgoExecStaticUpdate dataClone = (CATSBizAlgoExecStaticUpdate)MemberwiseClone();

            dataClone.m_ExecStaticDatas = new Dictionary<string, CATSBizExecStatisDatas>();
            foreach (KeyValuePair<string, CATSBizExecStatisDatas> entry in m_ExecStaticDatas)
            {
                // Indexer assignment is used rather than Add. Source keys are already unique, so
                // no entry is overwritten.
                dataClone.m_ExecStaticDatas[entry.Key] = entry.Value.DeepClone();
            }

            return dataClone;
        }
    }

    /// <summary>
    /// 算法实例
    /// </summary>
    public class AlgoInstance
    {
        public string m_strAlgoCode = null;//算法代码
        public string m_strAlgoInstCode = null;//算法实例代码
        public string m_strStatus = null;//状态
        /// <summary>
        /// Start and stop times are bare integers, with 0 as the value before they are set.
        /// </summary>
        public System.Int32 m_nStartTime = 0;
        public System.Int32 m_nStopTime = 0;
    }

    /// <summary>
    /// 算法参数获取与设定实体类
    /// </summary>
    public class CATSBizAlgoInstParamInfo
    {
        public string m_strAlgoInstCode = null;//算法实例代码
        public string m_strAlgoParamCode = null;//算法参数代码
        public string m_strAlgoParamValue = null;//算法参数值
    }

    /// <summary>
    /// cats服务器返回的系统参数信息
    /// </summary>
    public class CATSBizSystemParam
    {
        public System.String m_strCatsAcct = null;//CATS账户
        public System.String m_strCategory = null;//参数分类
        public System.String m_strParamKey = null;//参数键
        public System.String m_strParamValue = null;//参数值
        public System.String m_strRemark = null;//备注

        public override string ToString()
        {
            return string.Format("m_strCatsAcct:{0} m_strCategory:{1} m_strParamKey:{2} m_strParamValue:{3} m_strRemark:{4} ", m_strCatsAcct, m_strCategory, m_strParamKey, m_strParamValue, m_strRemark);
        }
    }

    /// <summary>
    /// CATS事件回调
    /// </summary>
    public class SystemNotifyEvent
    {
        /// <summary>
        /// All three parts are free-form strings that start as null. Nothing in this type limits
        /// which values sType may take.
        /// </summary>
        public string sType = null;
        public string sMsg = null;
        public string sExtraParam = null;
    }

    /// <summary>
    /// 两融标的
    /// </summary>
    public class MarginTarget
    {
        public System.String m_sSymbol = null;//品种代码,不可重复
        public System.String m_sStockName = null;//品种名称
        public System.Double m_dblFinRatio = 0;//融资保证金比例
        public System.Double m_dblFinFloatRatio = 0;//融资浮动比率
        public System.String m_sFinStatus = null;//融资状态：'0'-标的,'1'-非标的
        public System.Double m_dblSloRatio = 0;//融券保证金比例
        public System.Double m_dlbSloFloatRatio = 0;//融券浮动比率
        public System.String m_sSloStatus = null;//融券状态

        /// <summary>
        /// Prints all eight fields in declaration order.
        /// </summary>
        public override string ToString()
        {
            return string.Format("m_sSymbol:{0} m_sStockName:{1} m_dblFinRatio:{2} m_dblFinFloatRatio:{3} m_sFinStatus:{4} m_dblSloRatio:{5} m_dlbSloFloatRatio:{6} m_sSloStatus:{7} ", m_sSymbol, m_sStockName, m_dblFinRatio, m_dblFinFloatRatio, m_sFinStatus, m_dblSloRatio, m_dlbSloFloatRatio, m_sSloStatus);
        }

    }

    /// <summary>
    /// 查询两融标的请求结构体
    /// </summary>
    public class QueryMarginTargetReq
    {
        public System.String acctType { get; set; }//资金账户
        public System.String acct { get; set; }//经纪账户
        public System.String symbol { get; set; }//品种代码
        /// <summary>
        /// Sets the paging position for the request. QueryMarginTargetRsp carries a positionStr of
        /// its own beside the page of targets.
        /// </summary>
        public System.String positionStr { get; set; }//分页索引
        /// <summary>
        /// An auto-property, so it reads 0 and the string properties read null until they are set.
        /// </summary>
        public System.Int32 requestNum { get; set; }//请求条数
    }

    /// <summary>
    /// 两融标的查询响应
    /// </summary>
    public class QueryMarginTargetRsp
    {
        public System.String positionStr { get; set; }//分页索引
        /// <summary>
        /// Starts empty, so a response with no matches still has a list to enumerate.
        /// </summary>
        public List<MarginTarget> targets = new List<MarginTarget>();//查询持仓
    }

    /// <summary>
    /// 担保品标的
    /// </summary>
    public class AssureTarget
    {
        public System.String m_sSymbol = null;//品种代码,不可重复
        public System.String m_sStockName = null;//品种名称
        public System.Double m_dblAssureRatio = 0;//担保品折比率
        public System.Double m_dblFloatRatio = 0;//担保品浮动比率
        public System.String m_sAssureStatus = null;//担保品状态：'0'标的，'1'非标的
        public System.String m_slo_sellbuy_status = null;//融券卖出状态
        public System.Double m_fair_price = 0;//公允价格
        public System.String m_fair_price_flag = null;//公允价格标志 0-公允价格。1-指定价格
        public System.String m_stockgroup_no = null;//组号
        public System.String m_stockgroup_name = null;//组名

        /// <summary>
        /// Leaves out m_slo_sellbuy_status and prints the other nine fields.
        /// </summary>
        public override string ToString()
        {
            return string.Format("m_sSymbol:{0} m_sStockName:{1} m_dblAssureRatio:{2} m_dblFloatRatio:{3} m_sAssureStatus:{4} m_fair_price:{5} m_fair_price_flag:{6} m_stockgroup_no:{7} m_stockgroup_name:{8}", m_sSymbol, m_sStockName, m_dblAssureRatio, m_dblFloatRatio, m_sAssureStatus, m_fair_price, m_fair_price_flag, m_stockgroup_no, m_stockgroup_name);
        }

    }

    /// <summary>
    /// 可转债标的信息
    /// </summary>
    public class ConvertibleBondInfo
    {
        public System.String m_sCbSymbol = null;//可转债代码
        public System.String m_sUsSymbol = null;//正股代码
        public System.String m_sCsSymbol = null;//配股代码
        public System.Double m_dblConversionPrice = 0;//转股价
        public System.String m_sIssuingDate = null;//发行日
        public System.String m_sLaunchDate = null;//开售日
        public System.String m_sConversionDate = null;//转股起始日
        public System.String m_sDueDate = null;//到期日
        public System.String m_sConversionFlag = null;//可否转股
        /// <summary>
        /// Price and par value are strings, unlike the Double conversion price, so they must be
        /// parsed before any arithmetic.
        /// </summary>
        public System.String m_sPrice = null;//价格
        public System.String m_sParValue = null;//面值

        /// <summary>
        /// Omits m_sPrice and m_sParValue.
        /// </summary>
        public override string ToString()
        {
            return string.Format("m_sCbSymbol:{0} m_sUsSymbol:{1} m_sCsSymbol:{2} m_dblConversionPrice:{3} m_sIssuingDate:{4} m_sLaunchDate:{5} m_sConversionDate:{6} m_sDueDate:{7} m_sConversionFlag:{8} ", m_sCbSymbol, m_sUsSymbol, m_sCsSymbol, m_dblConversionPrice, m_sIssuingDate, m_sLaunchDate, m_sConversionDate, m_sDueDate, m_sConversionFlag);
        }
    }

    /// <summary>
    /// 数据字典查询连接字段
    /// </summary>
    public class QueryDictionaryReqField
    {
        public System.String m_sDictCode = null;//数据字典代码
        public System.String m_sKey = null;//关键字
    }

    /// <summary>
    /// 数据字典项
    /// </summary>
    public class DictionaryItem
    {
        public System.String m_sDictCode = null;//数据字典代码
        public System.String m_sKey = null;//关键字
        public System.String m_sValue = null;//数据字典值
        public System.String m_sRemark = null;//备注

        public override string ToString()
        {
            return string.Format("m_sDictCode:{0} m_sKey:{1} m_sValue:{2} m_sRemark:{3} ", m_sDictCode, m_sKey, m_sValue, m_sRemark);
        }
        /// <summary>
        /// All four fields are strings, so MemberwiseClone yields an independent copy.
        /// </summary>
        public DictionaryItem DeepClone()
        {
            DictionaryItem dataClone = (DictionaryItem)MemberwiseClone();
            return dataClone;
        }
    }

    /// <summary>
    /// 隔夜委托订单
    /// </summary>
    public class OvernightOrder
    {
        public System.Int32 m_nSerialNo = 0;//序号
        public System.String m_sAcctType = null;//资金账号
        public System.String m_sAcctId = null;//交易账号
        public System.String m_sSymbol = null;//品种代码
        public System.String m_sTradeSide = null;//买卖方向
        public System.Int32 m_nQty = 0;//委托数量
        /// <summary>
        /// The valid days and the executed days are separate counts. Nothing in this type compares
        /// them or sets m_sIsEnd.
        /// </summary>
        public System.Int32 m_nValidDays = 0;//委托有效天数
        public System.Double m_dblPrice = 0;//委托价格
        public System.Int32 m_nExcuteDays = 0;//累计已经执行的天数
        public System.String m_sIsEnd = null;//是否已经截止
        public System.String m_sStatus = null;//隔夜委托状态
        public System.String m_sRemark = null;//备注
        public System.String m_sCreateDateTime = null;//生成时间
        public System.String m_sUpdateDateTime = null;//更新时间

        /// <summary>
        /// Prints all fourteen fields in declaration order.
        /// </summary>
        public override string ToString()
        {
            return string.Format("m_nSerialNo:{0} m_sAcctType:{1} m_sAcctId:{2} m_sSymbol:{3} m_sTradeSide:{4} m_nQty:{5} m_nValidDays:{6} m_dblPrice:{7} m_nExcuteDays:{8} m_sIsEnd:{9} m_sStatus:{10} m_sRemark:{11} m_sCreateDateTime:{12} m_sUpdateDateTime:{13} ", m_nSerialNo, m_sAcctType, m_sAcctId, m_sSymbol, m_sTradeSide, m_nQty, m_nValidDays, m_dblPrice, m_nExcuteDays, m_sIsEnd, m_sStatus, m_sRemark, m_sCreateDateTime, m_sUpdateDateTime);
        }
    }

    /// <summary>
    /// cats管理端-功能属性
    /// </summary>
    public class CatsFunctionProp
    {
        public System.String m_sFunctionId = null;//功能ID
        public System.String m_sIsVisible = null;//是否可视
        public System.String m_sIsEnable = null;//是否启用

        public override string ToString()
        {
            return string.Format("m_sFunctionId:{0} m_sIsVisible:{1} m_sIsEnable:{2} ", m_sFunctionId, m_sIsVisible, m_sIsEnable);
        }
    }

    /// <summary>
    /// ETFComponent
    /// </summary>
    public class ETFComponent
    {
        public System.String m_sFundId_jy = null;//基金代码（交易所代码）
        public System.String m_sStockId = null;//股票代码
        public System.String m_sStockName = null;//股票名称
        public System.Int32 m_nQuantity = 0;//数量
        public System.String m_sCashSubstitute = null;//现金替代标志
        public System.Double m_dblCashSubstituteRatio = 0;//现金替代比例上限
        public System.Double m_dblCashSubstituteAmt = 0;//申购替代金额
        public System.Double m_dblCashSubstituteDiscountRatio = 0;//赎回替代折价比例

        /// <summary>
        /// Omits m_dblCashSubstituteDiscountRatio.
        /// </summary>
        public override string ToString()
        {
            return string.Format("m_sFundId_jy:{0} m_sStockId:{1} m_sStockName:{2} m_nQuantity:{3} m_sCashSubstitute:{4} m_dblCashSubstituteRatio:{5} m_dblCashSubstituteAmt:{6} ", m_sFundId_jy, m_sStockId, m_sStockName, m_nQuantity, m_sCashSubstitute, m_dblCashSubstituteRatio, m_dblCashSubstituteAmt);
        }
    }

    /// <summary>
    /// ETF实体类
    /// </summary>
    public class ETFInfo
    {
        public System.String m_sFundId_jy = null;//基金代码（交易所代码）
        public System.String m_sFundId_ss = null;//基金代码（深市代码）
        public System.String m_sTradingDay = null;//交易日	
        public System.Double m_dblCashComponent = 0;//最小申购/赎回单位的现金差额
        public System.Double m_dblNAVPerCU = 0;//最小申购/赎回单位份额净值
        public System.Double m_dblNAV = 0;//基金份额净值
        public System.Double m_dblEstimateCashComponent = 0;//预估现金余额
        public System.Double m_dblMaxCashRation = 0;//现金比例
        public System.Double m_dblMaxCreation = 0;//申购数量上限
        public System.Double m_dblMaxRedemption = 0;//赎回数量上限
        public System.Int32 m_nPublish = 0;//IOPV发布标志
        public System.Int32 m_nCreationRedemptionUnit = 0;//申购赎回单位
        public System.Int32 m_nCreationRedemption = 0;//是否允许申购赎回
        /// <summary>
        /// Both remaining limits are strings, so they must be parsed before they can be compared
        /// with numbers.
        /// </summary>
        public System.String m_nCreationLimit = null;//当日剩余可申购额度
        public System.String m_nRedemptionLimit = null;//当日剩余可赎回额度

        /// <summary>
        /// Starts as an empty list and is not included in ToString.
        /// </summary>
        public List<ETFComponent> m_vComponents = new List<ETFComponent>();//成分股信息

        public override string ToString()
        {
            return string.Format("m_sFundId_jy:{0} m_sFundId_ss:{1} m_sTradingDay:{2} m_dblCashComponent:{3} m_dblNAVPerCU:{4} m_dblNAV:{5} m_dblEstimateCashComponent:{6} m_dblMaxCashRation:{7} m_dblMaxCreation:{8} m_dblMaxRedemption:{9} m_nPublish:{10} m_nCreationRedemptionUnit:{11} m_nCreationRedemption:{12} m_nCreationLimit:{13} m_nRedemptionLimit:{14}", m_sFundId_jy, m_sFundId_ss, m_sTradingDay, m_dblCashComponent, m_dblNAVPerCU, m_dblNAV, m_dblEstimateCashComponent, m_dblMaxCashRation, m_dblMaxCreation, m_dblMaxRedemption, m_nPublish, m_nCreationRedemptionUnit, m_nCreationRedemption, m_nCreationLimit, m_nRedemptionLimit);
        }
    }

    /// <summary>
    /// 个股期权品类信息
    /// </summary>
    public class OMMInstrument
    {
        public System.String m_sExchange = null;
        public System.String m_sOptionCode = null;
        public System.String m_sUnderling = null;
        /// <summary>
        /// The only numeric field. The others are strings that start as null.
        /// </summary>
        public System.Double m_dblStrikePrice = 0;
        public System.String m_sExpiryDate = null;
        public System.String m_sMaturityMonthYear = null;
        public System.String m_sUnderlyingInstrumentId = null;
    }

}
