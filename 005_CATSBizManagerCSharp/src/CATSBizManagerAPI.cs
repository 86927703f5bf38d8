/*
 * Defines the plain data classes that carry requests, responses and records for the CATS business
 * API: connection and login, sub-accounts, orders and cancels, algorithm instances, system
 * parameters, fund transfers, order-volume checks, batch orders, option smile curves, portfolios,
 * the algorithm catalog, run logs, and arbitrage and ETF figures. The classes hold public fields
 * and no validation, so any rule about which fields must be set is left to the code that fills
 * them. Collection fields start as empty lists or dictionaries, so a new instance can be added to
 * without a null check. Many classes override ToString to print a one-line "name:value" summary,
 * and a few offer DeepClone to copy an object without sharing its collections.
 */
using System;
using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Request to open a connection: the client's identity (number, IP and MAC address) plus the
    /// names and addresses of the trading and market-data servers. Both ports are carried as
    /// strings, not numbers.
    /// </summary>
    public class CatsConnectReqField
    {
        public string catsClient;                   //String  客户端编号
        public string srcIpAddr;                    //String  客户端IP地址
        public string srcPhyAddr;                   //String  客户端MAC地址
        public string serverName;                   //String  服务器名称
        public string user;                         //用户名
        public string password;                     //密码
        public string tradingServerAddr;            //交易服务器地址
        public string tradingServerPort;            //交易服务器端口
        public string hqServerAddr;                 //行情服务器地址
        public string hqServerPort;                 //行情服务器端口
    }

    /// <summary>
    /// Login request for a CATS account. It carries the account credentials together with an
    /// identity string and a version string, all as plain text.
    /// </summary>
    public class CatsLoginReqField 
    {
        public string catsAcct;                     //CATS账户
        public string catsPassword;                 //CATS密码
        public string identityString;				//机构临时身份字符串
        public string wealthCatsVersion;	        //金掌柜/CATS API版本号
    }

    /// <summary>
    /// Request to bind a sub-account to the current CATS account. The pair acctType plus acctId
    /// names the sub-account. pwd, branchName and remark start as empty strings rather than null,
    /// so they can be sent unset. acctType and acctId start as null, and mainFlag starts as false.
    /// </summary>
    public class CatsAddSubAccReqField 
    {
        public string acctType;                     //账户类型
        public string acctId;                        //MAC地址/身份证号
        public bool mainFlag;                        //是否主账户
        public string pwd = "";                       //交易密码
        public string branchName = "";		             //API终端名称
        public string remark = "";			//备注
    }

    /// <summary>
    /// Removes a sub-account. It uses the same acctType and acctId pair that CatsAddSubAccReqField
    /// used to add it.
    /// </summary>
    public class CatsDelSubAccReqField 
    {
        public string acctType;                     //账户类型
        public string acctId;                       //MAC地址/身份证号
    }

    /// <summary>
    /// Password change request: old and new password, both as plain strings.
    /// </summary>
    public class CATSUpdatePwdReqField 
    {
        public string oldPwd;		//旧密码
        public string newPwd;		//新密码
    }

    /// <summary>
    /// Login for a trading account under CATS. loginParam is a string, so the enumeration value its
    /// comment refers to is carried as text. The client IP and MAC address are repeated here, as in
    /// CatsConnectReqField.
    /// </summary>
    public class TradeAcctLoginReqField 
    {
        public string acctType;		//账户类型
        public string acct;			//账户
        public string password;		//交易密码
        public string loginParam;	//登陆参数，参照枚举CATSTradeAcctLoginParam
        public string srcIpAddr;	//IP地址
        public string srcPhyAddr;	//MAC地址
    }

    /// <summary>
    /// Reply describing one bound sub-account. mainFlag is a string here, while the matching add
    /// request uses a bool.
    /// </summary>
    public class AddSubAcctRespField 
    {
        public string subAcctType;		//账户类型
        public string subAcct;			//账户
        public string branchName;		//API终端名称
        public string name;		        //姓名
        public string mainFlag;			//是否main flag
        public string remark;	        //备注

        /// <summary>
        /// Builds space-separated "name:value" pairs with a trailing space. string.Format prints a
        /// null field as empty text, so an unset field shows as "name:" with nothing after it.
        /// </summary>
        public override string ToString()
        {
            return string.Format("subAcctType:{0} subAcct:{1} branchName:{2} name:{3} mainFlag:{4} remark:{5} ",
                subAcctType, subAcct, branchName, name, mainFlag, remark);
        }
    }

    /// <summary>
    /// One order as placed. OrderBatchReqField holds a list of these, so the same shape serves
    /// single orders and each order inside a batch. Quantity is an int and amount a double; the
    /// existing comments say which of the two is left at or below zero to choose how the order is
    /// sized.
    /// </summary>
    public class SingleOrderField 
    {
        public string acctType;		//账户类型
        public string acct;		//账户
        public string extAcct;		//外围账户
        public string symbol;		//代码
        public int orderQty;			//数量// <= 0 by AMT
        public double orderAmt;		    //金额<= 0  by qty
        public double orderPrice;		//价格
        public string tradeSide;		//买卖方向
        public string orderType;		//委托类型
        public string orderParam;		//委托参数
        public string corrType;		//关联类型
        public string corrId;		//关联ID
        public string portfolioId;		//产品ID
        /// <summary>
        /// nTicks and autoCancelSec are signed. Per the existing comment, -1, 0 and positive values
        /// of autoCancelSec each mean a different cancel rule.
        /// </summary>
        public int nTicks;		// signed by Flow
        public double autoCancelSec;		// signed by Flow -1: no cancel; 0: never; >0: time in sec
        public string clOrderNo;        //下单编号
        public string stockAcct;		//股东账号
    }

    /// <summary>
    /// Reply to a single order. It holds only the order number assigned to it.
    /// </summary>
    public class SingleOrderRespField
    {
        public string orderNo;

        public override string ToString()
        {
            return string.Format("orderNo:{0} ", orderNo);
        }	
    }

    /// <summary>
    /// Reply to a smart order: an order number and an error message, both strings, so one object
    /// can report either outcome.
    /// </summary>
    public class SmartOrderRespField
    {
        public string orderNo;       //委托编号
        public string errorMsg;      //错误信息

        public override string ToString()
        {
            return string.Format("orderNo:{0} errorMsg:{1} ",
                       orderNo, errorMsg);
        }
    }

    /// <summary>
    /// Cancels one order, named by account type, account and orderNo. corrType and corrId match the
    /// fields of the same name in SingleOrderField.
    /// </summary>
    public class CancelSingleOrderField 
    {
        public string acctType;		//账户类型
        public string acct;             //账号
        public string orderNo;          //委托编号
        public string corrType;         //关联类型
        public string corrId;           //关联编号
    }

    /// <summary>
    /// Reply to a cancel. It holds both the number of the order being cancelled and a separate
    /// number for the cancel itself.
    /// </summary>
    public class CancelSingleOrderRespField 
    {
        public string originalOrderNo;
        public string orderNo;

        public override string ToString()
        {
            return string.Format("originalOrderNo:{0} orderNo:{1} ",
                       originalOrderNo, orderNo);
        }	
    }

    /// <summary>
    /// One entry of a batch cancel. Each instance holds a single orderNo.
    /// </summary>
    public class BatchCancelByOrderNosField 
    {
        public string acctType;		//账户类型
        public string acct;         //账号
        public string orderNo;      //委托编号
    }

    /// <summary>
    /// Per-order result of a batch cancel: the original order number, the number given to its
    /// cancel, and an error message for that order alone.
    /// </summary>
    public class BatchCancelByOrderNosRespField  
    {
        public string orgOrderNo;
        public string cancelOrderNo;
        public string errorMsg;

        public override string ToString()
        {
            return string.Format("orgOrderNo:{0} cancelOrderNo:{1} errorMsg:{2} ",
                       orgOrderNo, cancelOrderNo,errorMsg);
        }
    }

    /// <summary>
    /// One parameter name and value of an algorithm instance. algoInstCode ties it to
    /// AlgoInstanceInfo.algoInstCode, whose v_Params list holds these records.
    /// </summary>
    public class AlgoInstanceParamInfo 
    {
         public string algoInstCode;	        //委托操作实例编号
         public string paramCode;		        //参数名称
         public string paramVal;		        //参数值

         public override string ToString()
         {
             return string.Format("algoInstCode:{0} paramCode:{1} paramVal:{2} ",
             algoInstCode, paramCode, paramVal);
         }	
    }

    /// <summary>
    /// Describes one algorithm instance. startTime and stopTime are ints and status is a string.
    /// Its parameters are kept in v_Params as separate records rather than a dictionary, so the
    /// same parameter name can appear twice.
    /// </summary>
    public class AlgoInstanceInfo 
    {
         public string algoInstCode;            //委托操作实例编号
         public string catsAcct;                //CATS账号
         public string catsToken;               //CATS令牌
         public string algoCode;                //委托算法编号
         public int startTime;                  //起始时间
         public int stopTime;                   //结束时间
         public string status;		            //状态
         public List<AlgoInstanceParamInfo> v_Params = new List<AlgoInstanceParamInfo>();
    }

    /// <summary>
    /// Extended view of an algorithm instance. It keeps its parameters in a name-keyed dictionary,
    /// so each name holds one value, and it adds the latest message with its level, date and time.
    /// date, time, startTime and stopTime are ints.
    /// </summary>
    public class AlgoInstanceInfoEx 
    {
        public string algoId;
        public string algoInstId;
        public Dictionary<string, string> m_Params = new Dictionary<string,string >();
        public string catsAcct;
        public string stoped;
        public int msgLevel;
        public string message;
        public int date;
        public int time;
        public int startTime;
        public int stopTime;

        /// <summary>
        /// MemberwiseClone copies every field; m_Params is then swapped for a new dictionary filled
        /// with the same pairs. Without that swap, clone and original would share one dictionary
        /// and an edit to either would show in both. The other fields are strings and ints, so a
        /// plain copy already leaves them independent.
        /// </summary>
        public AlgoInstanceInfoEx DeepClone()
        {
            AlgoInstanceInfoEx other = (AlgoInstanceInfoEx)this.MemberwiseClone();
            other.m_Params =new  Dictionary<string, string>();
            foreach (KeyValuePair<string, string> kv in m_Params)
            {
                other.m_Params[kv.Key] = kv.Value;
            }
            return other;
        }
    }

    /// <summary>
    /// Data for a second login check: a mobile number and a dictionary of security questions.
    /// Because it is a dictionary, each question number can appear at most once.
    /// </summary>
    public class SecondLoginCheckInfo
    {
        public string sMobile;                                        //客户手机号码	
        public Dictionary<string, string> m_Question = new Dictionary<string, string>();      //密保问题

        //问题编号	
        //问题内容
    }

    #region Algo

    /// <summary>
    /// Query for algorithm instances by algorithm code, instance code and status, each held as a
    /// string.
    /// </summary>
    public class AlgoInstQryField 
    {
        public string algoCode;        //委托算法编号
        public string algoInstCode;    //委托操作实例编号
        public string status;          //状态NEW,RUNNING,STOPPED
    }

    /// <summary>
    /// Starts an algorithm: algoId names it and mParams holds its start parameters, one value per
    /// name.
    /// </summary>
    public class AlgoStartField 
    {
        public string algoId;
        public Dictionary<string, string> mParams = new Dictionary<string, string>();
    }

    /// <summary>
    /// Reply to a start. It returns the new instance id, which AlgoStopField and AlgoUpdateField
    /// then use alongside algoId.
    /// </summary>
    public class AlgoStartRespField 
    {
        public string algoInstanceId;
    }

    /// <summary>
    /// Stops a running instance. It needs both algoId and algoInstanceId to name it.
    /// </summary>
    public class AlgoStopField 
    {
        public string algoId;
        public string algoInstanceId;
    }

    /// <summary>
    /// Updates a running instance's parameters. It uses the same algoId and algoInstanceId pair as
    /// AlgoStopField, with new values in mParams.
    /// </summary>
    public class AlgoUpdateField 
    {
        public string algoId;
        public string algoInstanceId;
        public Dictionary<string, string> mParams = new Dictionary<string, string>();
    }

    #endregion

    #region SystemParam

    /// <summary>
    /// A system parameter is named by category plus paramKey. This class is the lookup key;
    /// SystemParamValueField repeats both parts and adds the value and a remark.
    /// </summary>
    public class SystemParamKeyField
    {
        public string category;    //参数类别
        public string paramKey;    //参数键值
    }
    public class SystemParamValueField 
    {
        public string category;    //参数类别
        public string paramKey;    //参数键值
        public string paramValue;  //参数数值
        public string remark;      //备注

        /// <summary>
        /// Prints all four fields as "name:value" pairs, with a null field shown as empty text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("category:{0} paramKey:{1} paramValue:{2} remark:{3} ",
                                  category, paramKey, paramValue, remark);
        }
    }

    #endregion

    #region FundTransfer

    /// <summary>
    /// A security question of a CATS account with its answer. ToString prints all three fields, the
    /// answer included.
    /// </summary>
    public class SecurityQuestionField 
    {
        public string catsAcct;
        public string question;
        public string answer;

        public override string ToString()
        {
            return string.Format("catsAcct:{0} question:{1} answer:{2} ",
                              catsAcct, question, answer);
        }
    }

    /// <summary>
    /// Quick fund transfer request. The amount (occurBalance) and the direction are strings, and
    /// both the fund password and the bank password are carried.
    /// </summary>
    public class QuickTrdFundTransferReqField 
    {
        public string acctType;		//账户类型
        public string acct;		//账户
        public string fundPassword;		//资金密码
        public string bankPassword;		//银行密码
        public string occurBalance;		//发生金额
        public string transDirection;		//转账方向
    }

    /// <summary>
    /// Reply to a quick transfer. It holds only the serial number CATS assigned.
    /// </summary>
    public class QuickTrdFundTransferRespField 
    {
        public string serialNo;		//CATS交易流水号

        public override string ToString()
        {
            return string.Format("serialNo:{0} ", serialNo);
        }	
    }
    #endregion

    #region queryMaxOrder

    /// <summary>
    /// Asks how much can be ordered. It uses the same account, symbol, side, type and parameter
    /// fields as SingleOrderField, but here orderPrice is a string, while SingleOrderField holds a
    /// double.
    /// </summary>
    public class QueryMaxOrderVolumeReqField 
    {
        public string acctType;		//账户类型
        public string acct;          //账户
        public string symbol;        //代码
        public string orderPrice;       //价格
        public string tradeSide;     //买卖方向
        public string orderType;     //委托类型
        public string orderParam;        //委托参数
    }

    /// <summary>
    /// Reply to the volume query: the quantity that can be ordered and the minimum unit, both ints.
    /// </summary>
    public class QueryMaxOrderVolumeRespField 
    {
        public int enableAmount;       //可下单数量
        public int stockUnit;          //最小单位

        public override string ToString()
        {
            return string.Format("enableAmount:{0} stockUnit:{1} ",
                enableAmount, stockUnit);
        }	
    }
    #endregion

    #region batchOrder

    /// <summary>
    /// Batch order request. m_sCorrType, m_sCorrId and m_sPortfolioId are set once for the whole
    /// batch, while each SingleOrderField in v_Orders also has its own corrType, corrId and
    /// portfolioId fields.
    /// </summary>
    public class OrderBatchReqField 
    {
        public string m_sCorrType;		//关联类型
        public string m_sCorrId;		//关联ID
        public string m_sPortfolioId;		//产品ID
        public List<SingleOrderField> v_Orders = new List<SingleOrderField>();
    }

    public class OrderBatchSingleResult 
    {
        public string m_sOrderNo;	//委托编号
        public string m_sErrorMsg;		//错误信息

        public override string ToString()
        {
            return string.Format("m_sOrderNo:{0} m_sErrorMsg:{1} ",
                       m_sOrderNo, m_sErrorMsg);
        }	
    }

    /// <summary>
    /// Reply to a batch order: one batch number plus one OrderBatchSingleResult per order, each
    /// holding an order number and an error message.
    /// </summary>
    public class OrderBatchRespField 
    {
        public string m_sBatchNo;	//批单号
        public List<OrderBatchSingleResult> v_OrderResult = new List<OrderBatchSingleResult>();
    }
    #endregion

    #region queryOptionSmileCurveWithModel

    /// <summary>
    /// Asks for smile-curve data. Expiries come as two strings, one for expiries without parameters
    /// and one for expiries with them. m_vParams holds OptionParam records.
    /// </summary>
    public class QueryWingCurveReqField 
    {
        public string m_sExpiriesWithoutParams;
        public string m_sExpiriesWithParams;
        public string m_sUnderlying;
        public string m_sPriceOption;
        public string m_sPutCall;
        public List<OptionParam> m_vParams = new List<OptionParam>();   //field 7 may not exist;
    }

    /// <summary>
    /// Smile-curve reply. Each dataset has a record-number string and a list of points: bid and ask
    /// PriceVols, current and market strike-vol pairs, Greeks, parameters and curves. m_vCurves has
    /// no record-number field of its own. m_nDataSize is a separate int, and nothing here keeps it
    /// equal to the length of any list.
    /// </summary>
    public class QueryWingCurveRespField 
    {
        public string m_sExpiriesWithoutParams;         //无参数的合约期限
        public string m_sExpiriesWithParams;            //有参数的合约期限
        public string m_sUnderlying;          //标的
        public string m_sPriceOption;         //定价期权
        public int m_nDataSize;						//数据集大小
        public string m_sCurveRecNo;          //微笑线数据集记录集编号
        public string m_sBidVolRecNo;         //买方et数据集记录集编号
        public string m_sAskVolRecNo;         //卖方et数据集记录集编号
        public string m_sCurrentStrikeVolRecNo;      //当前strike-vol数据集记录集编号
        public string m_sMarketStrikeVolRecNo;       //市场strike-vol数据集记录集编号
        public string m_sGreeksRecNo;         //敞口数据集记录集编号

        public List<PriceVols> m_vBidVols = new List<PriceVols>();              //买方et数据集
        public List<PriceVols> m_vAskVols = new List<PriceVols>();              //卖方et数据集
        public List<OptionStrikeVol> m_vCurrentStrikeVolRecNo = new List<OptionStrikeVol>();   //当前strike-vol数据集
        public List<OptionStrikeVol> m_vMarketStrikeVolRecNo = new List<OptionStrikeVol>();    //市场strike-vol数据集
        public List<OptionGreek> m_vGreeks = new List<OptionGreek>();              //敞口数据集
        public List<OptionParam> m_vParams = new List<OptionParam>();             //参数数据集
        public List<OptionCurve> m_vCurves = new List<OptionCurve>();
    }
    #endregion

    #region queryOptionSmileParamWithModel
    /// <summary>
    /// Recomputes a curve from explicit values. It holds thirteen doubles, the same set as the
    /// fields of OptionParam (DC through ATM, with Ref matching REF), as flat fields plus one
    /// expiry, underlying and pricing option.
    /// </summary>
    public class QueryWingCurveWithParamReqField 
    {
        public double m_dblCurrentParam_dc;                 //当前DC值
        public double m_dblCurrentParam_dsm;                    //当前DSM值
        public double m_dblCurrentParam_uc;                     //当前UC值
        public double m_dblCurrentParam_usm;                    //当前USM值
        public double m_dblCurrentParam_vr;                     //当前VR值
        public double m_dblCurrentParam_sr;                     //当前SR值
        public double m_dblCurrentParam_pc;                     //当前PC值
        public double m_dblCurrentParam_cc;                     //当前CC值
        public double m_dblCurrentParam_vcr;                    //当前VCR值
        public double m_dblCurrentParam_scr;                    //当前SCR值
        public double m_dblCurrentParam_ssr;                        //当前SSR值
        public double m_dblCurrentParam_Ref;                    //当前Rate
        public double m_dblCurrentParam_ATM;                    //当前ATM
        public string m_sExpiry;                //期限
        public string m_sUnderlying;                  //标的
        public string m_sPriceOption;             //定价期权
    }

    /// <summary>
    /// Reply to the recomputation: the thirteen values after the change and the same kind of
    /// datasets as QueryWingCurveRespField. Here there is a single strike-vol list (m_vStrikeVols)
    /// in place of the separate current and market lists.
    /// </summary>
    public class QueryWingCurveWithParamRespField   
    {
        public double m_dblDC;                      //更改后DC值
        public double m_dblDSM;                         //更改后DSM值
        public double m_dblUC;                          //更改后UC值
        public double m_dblUSM;                         //更改后USM值
        public double m_dblVR;                          //更改后VR值
        public double m_dblSR;                          //更改后SR值
        public double m_dblPC;                          //更改后PC值
        public double m_dblCC;                          //更改后CC值
        public double m_dblVCR;                         //更改后VCR值
        public double m_dblSCR;                         //更改后SCR值
        public double m_dblSSR;                         //更改后SSR值
        public double m_dblREF;                         //更改后REF值
        public double m_dblATM;                         //更改后ATM值
        public string m_sExpiries;               //期限
        public string m_sUnderlying;                  //标的
        public string m_sPriceOption;             //定价期权
        public int m_nDataSize;                     //数据集大小
        public string m_sCurveRecNo;          //微笑线数据集记录集编号
        public string m_sBidVolRecNo;         //买方et数据集记录集编号
        public string m_sAskVolRecNo;         //卖方et数据集记录集编号
        public string m_sStrikeVolRecNo;             //更改参数后strike-vol数据集记录集编号
        public string m_sGreeksRecNo;         //敞口数据集记录集编号

        public List<PriceVols> m_vBidVols = new List<PriceVols>();              //买方et数据集
        public List<PriceVols> m_vAskVols = new List<PriceVols>();              //卖方et数据集
        public List<OptionStrikeVol> m_vStrikeVols = new List<OptionStrikeVol>();             //strike-vol数据集
        public List<OptionGreek> m_vGreeks = new List<OptionGreek>();              //敞口数据集
        public List<OptionParam> m_vParams = new List<OptionParam>();             //参数数据集
        public List<OptionCurve> m_vCurves = new List<OptionCurve>();

    }

    #endregion

    /// <summary>
    /// Sets model parameters for one expiry and underlying. The values go in m_vParams as
    /// OptionParam records.
    /// </summary>
    public class SetModelParamReqField 
    {
        public string m_sModel;
        public string m_sExpiry;                  //the expiry
        public string m_sUnderlying;
        public string m_sPutCall;                //if null or empty , then default 0
        public List<OptionParam> m_vParams = new List<OptionParam>();

        /// <summary>
        /// Prints only the four string fields; the m_vParams list is left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("m_sModel:{0} m_sExpiry:{1} m_sUnderlying:{2} m_sPutCall:{3} ",
                                  m_sModel, m_sExpiry, m_sUnderlying, m_sPutCall);
        }	
    }

    /// <summary>
    /// Saves strategy parameters for a strategy and portfolio. Each OptionStrategyParam in
    /// m_vParams also has its own account, strategy, type, key and value fields.
    /// </summary>
    public class SaveOptionStrategeParamReqField 
    {
        public string m_sStrategy;
        public string m_sPortfolio;
        public List<OptionStrategyParam> m_vParams = new List<OptionStrategyParam>();
    }

    /// <summary>
    /// Queries strategy parameters by strategy, type and key, each a string.
    /// </summary>
    public class QueryOptionStrategyParamReqField 
    {
        public string m_sStrategy;
        public string m_sType;              
        public string m_sParamKey;          
    }

    /// <summary>
    /// A notification with a type, an id and a dictionary of parameters, each name holding one
    /// value. m_bSkipResponse starts as false.
    /// </summary>
    public class EASNotificationField 
    {
        public string m_sType;		//通知类型
        public string m_sId;		//通知ID 
        public bool m_bSkipResponse;	//是否跳过应答机制
        public Dictionary<string, string> m_mParams = new Dictionary<string, string>();     // 存储通知的参数。
    }

    /// <summary>
    /// Bank transfer request. It has the same content as QuickTrdFundTransferReqField under
    /// s-prefixed names, and the amount is a string.
    /// </summary>
    public class BankTransferReqField 
    {
        public string sAcctType;          //账户类型
        public string sAcct;              //账户
        public string sTransDirection;    //转账方向
        public string sBanlance;          //转账金额
        public string sFundPwd;           //资金密码
        public string sBankPwd;           //银行密码
    }

    #region Portfolio

    /// <summary>
    /// A portfolio with its components. nComponnentNum is a separate int from v_Components.Count,
    /// and nothing in this class keeps the two equal. sCreateTime is held as text.
    /// </summary>
    public class CommonPortfolio
    {
        public string sCatsAcct;      //账户
        public string sPortfolioId;   //组合号
        public string sPortfolioType; //组合类型
        public string sPortfolioName; //组合名
        public string sExtraParam;//扩展参数,校验规则：组合构造类型, szExtraParam.　必填（外部赋值）。表示该组合的构造类型。
                                  //0-被动成份股票组合
                                  //1-股票组合
                                  //2-期权组合
                                  //3-债券组合
                                  //4-篮子组合
                                  //5-策略组合
                                  //6-ETF遍历套利
                                  //7-基本套利组合
                                  //8-跨期套利组合
                                  //9-跨市场套利
                                  //10-跨品种套利
                                  //11-ETF篮子组合
        public string sRemark;        //备注
        public int nComponnentNum;    //成份个数
        public string  sCreateTime;    //创建时间
        public List<CommonComponet> v_Components = new List<CommonComponet>();

        /// <summary>
        /// Braces in sExtraParam are doubled, as in CommonComponet.ToString. For example, an extra
        /// parameter of "{a}" prints as "{{a}}", which becomes "{a}" again if the text is later
        /// used as a format string. The other fields are printed unchanged.
        /// </summary>
        public override string ToString()
        {
            return string.Format("sCatsAcct:{0} sPortfolioId:{1} sPortfolioType:{2} sPortfolioName:{3} sExtraParam:{4} sRemark:{5}",
                                   sCatsAcct, sPortfolioId, sPortfolioType, sPortfolioName, sExtraParam.Replace("{", "{{").Replace("}", "}}"), sRemark);
        }
    }

    public class CommonComponet
    {
        public string sPortfolioId;   //组合号
        public string sSymbol;        //代码
        public string sExtraParam;   //扩展参数
        public string sRemark;       //备注

        public override string ToString()
        {
            // Braces in sExtraParam are doubled so a caller that passes this text to string.Format
            // as a format string does not fail. A null sExtraParam is printed as empty text.
            return string.Format("sPortfolioId:{0} sSymbol:{1} sExtraParam:{2} sRemark:{3}",
                                  sPortfolioId, sSymbol, (sExtraParam ?? "").Replace("{", "{{").Replace("}", "}}"), sRemark);
        }
    }

    #endregion

    #region AlgoTrader

    /// <summary>
    /// An algorithm entry with its display order, owner and list of parameter descriptions.
    /// </summary>
    public class ATRelevantAlgoInfo
    {
        public string sAlgoId;            //算法ID
        public int nIdx;                  //展示顺序
        public string sDisplayName;       //显示名称
        public string sRemark;            //描述
        public string sOwner;             //所属柜台
        public List<ATRelevantAlgoParamInfo> m_vParams = new List<ATRelevantAlgoParamInfo>();

        /// <summary>
        /// Prints only the id, display name and remark. nIdx, sOwner and m_vParams are left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("sAlgoId:{0} sDisplayName:{1} sRemark:{2} ",
                                  sAlgoId, sDisplayName, sRemark);
        }
    }

    /// <summary>
    /// Describes one algorithm parameter. nInOutFlag marks input or output and nIdx gives display
    /// order. ToString prints every field except nInOutFlag.
    /// </summary>
    public class ATRelevantAlgoParamInfo
    {
        public string sAlgoId;            //算法ID
        public string sParamName;         //参数ID
        public int nInOutFlag;            //输入输出标志
        public int nIdx;                  //展示顺序
        public string sType;              //参数类型
        public string sDefaultVal;        //参数默认值
        public string sStdName;           //标准化名称
        public string sDisplayName;       //显示名称
        public string sRemark;            //备注

        public override string ToString()
        {
            return string.Format("sAlgoId:{0} sParamName:{1} nIdx:{2} sType:{3} sDefaultVal:{4} sStdName:{5} sDisplayName:{6} sRemark:{7} ",
                                  sAlgoId, sParamName, nIdx, sType, sDefaultVal, sStdName, sDisplayName, sRemark);
        }
    }

    /// <summary>
    /// An algorithm type with display name, description and pilot flag. ToString leaves sAlgoFlag
    /// out.
    /// </summary>
    public class AlgoTypeInfo
    {
        public string sAlgoType;     //算法类型
        public string sAlgoTypeName; //显示名称
        public string sDescription;  //描述
        public string sAlgoFlag;     //试点算法标志（p试点算法np非试点算法）

        public override string ToString()
        {
            return string.Format("sAlgoType:{0} sAlgoTypeName:{1} sDescription:{2} ",
                                  sAlgoType, sAlgoTypeName, sDescription);
        }
    }

    /// <summary>
    /// AlgoInfo and AlgoParamInfo are the only classes in this file marked [Serializable]. Since
    /// AlgoInfo holds a List&lt;AlgoParamInfo&gt;, runtime serialization of an AlgoInfo also needs
    /// AlgoParamInfo to carry the attribute.
    /// </summary>
    [Serializable]
    public class AlgoInfo
    {
        public string sAlgoId;      //算法ID
        public string sAlgoType;    //算法类型
        public string sDisplayName; //显示名称
        public string sOwner;       //所属柜台
        public string sDescription; //描述
        public string sPurpose;     //目的
        public string sRiskLevel;   //风险收益
        public string sScope;	    //适用范围
        public string sFee;         //费率
        /// <summary>
        /// The explicit 0 equals the default value of an int field.
        /// </summary>
        public int nUserTimes = 0;      //使用过的次数
        public string sUpdateTime;  //数据更新时间
        public string sAlgoName;    //策略名称

        public List<AlgoParamInfo> m_vParams = new List<AlgoParamInfo>();               //算法参数
    }

    [Serializable]
    public class AlgoParamInfo
    {
        public string sAlgoId;            //算法ID
        public string sParamName;         //参数名称
        public int nIdx;                  //展示顺序
        public string sType;              //参数类型 显示在前端时转换成CATS类型：文本框（String）、数值框（Number）、选择框（comboBox）
        public string sDefaultVal;        //参数默认值
        public string sStdName;           //标准化名称
        public string sDisplayName;       //显示名称
        public string sRemark;            //备注
        public int nInOutFlag;            //输入输出标志
    }
    #endregion

    #region AlgoInstance
    /// <summary>
    /// One log line: level, message, and date and time as ints.
    /// </summary>
    public class RunLog  //日志文件对象
    {
        public int level;                  //日志级别(level)
        public string message;             //日志内容(message)
        public int date;                   //日期(date)
        public int time;                   //时间(time)

        /// <summary>
        /// MemberwiseClone is enough here: the fields are ints and one immutable string, so the
        /// copy shares no state that can change.
        /// </summary>
        public RunLog DeepClone()//浅复制
        {
            return (RunLog)this.MemberwiseClone();
        }
    };

    /// <summary>
    /// The run log of one algorithm instance, named by algoId and algoInstanceId, with its lines in
    /// order in logs.
    /// </summary>
    public class AlgoInstanceRunLog  //算法实例日志对象
    {
        public string algoId;              //算法ID
        public string algoInstanceId;      //算法实例ID
        public List<RunLog> logs = new List<RunLog>();  //运行日志vector

        /// <summary>
        /// Copies the object, then gives the copy a new list filled with a clone of each RunLog. As
        /// a result, neither the list nor its entries are shared with the original, and each side
        /// can be changed on its own.
        /// </summary>
        public AlgoInstanceRunLog DeepClone()
        {
            AlgoInstanceRunLog other = (AlgoInstanceRunLog)this.MemberwiseClone();
            other.logs = new List<RunLog>();

            foreach (RunLog log in logs)
                other.logs.Add(log.DeepClone());

            return other;
        }
    };
    #endregion

    #region
    /// <summary>
    /// Latest-tick figures for one symbol. nVolume is a long while nCurVol is an int, so the
    /// running total can exceed int.MaxValue (2,147,483,647).
    /// </summary>
    public class IncreaseRateItem 
    {
        public string sSymbol;      //标的
        public int nDate;           //最近一条tick的日期
        public int nTime;           //最近一条tick的时间
        public double dblLastPrice; //最近一条tick的最新价
        public double dblBidPrice1; //最近一条tick的买一价
        public double dblAskPrice1; //最近一条tick的卖一价
        public double dblIncreaseRate;      //涨幅offerPx/(lastPx+0.00001)-1
        public int nCurVol;                 //当前tick最新量
        public long nVolume;                //当前累计量

        /// <summary>
        /// Prints all nine fields as "name:value" pairs.
        /// </summary>
        public override string ToString()
        {
            return string.Format("sSymbol:{0} nDate:{1} nTime:{2} dblLastPrice:{3} dblBidPrice1:{4} dblAskPrice1:{5} dblIncreaseRate:{6} " +
                                  "nCurVol:{7} nVolume:{8} ",
                         sSymbol, nDate, nTime, dblLastPrice, dblBidPrice1, dblAskPrice1, dblIncreaseRate,
                         nCurVol, nVolume);
        }
    }

    #endregion

    #region
    /// <summary>
    /// State of one futures-versus-stock arbitrage group. nStatus is an int, although its comment
    /// lists state names. dblPnl is stored, not computed here.
    /// </summary>
    public class Arbitrages
    {
        public string sArbitrageId;      //套利组合ID
        public string sCatsAcct;         //CATS账号
        public int nStatus;              //套利组合状态，可能的值为：NEW/SENDING/WAITING_CONFIRM/READY/EXECUTING/HEDGED
        public string sMessage;          //最近一次套利组合动作的描述
        public string sLastAIID;         //上一个算法实例ID，表示当前正在执行中的算法实例ID
        public string sOpenAIID;         //开仓算法实例ID，表示开仓的是哪一个基差投资的算法实例。
        public string sAcctType_Future;  //期货账户类型
        public string sAcct_Future;      //期货账户
        public string sAcctType_Stock;   //股票账户类型
        public string sAcct_Stock;       //股东账户
        public string sFutureCode;          //期货标的
        public string sBasketCode;          //成分股篮子组合的PortfolioId
        public string sIndexCode;           //指数代码
        public string sBasketOrEtf;         //成分股篮子组合或者ETF基金代码
        public int nFutureTargetQty;        //期货目标数量
        public string sOpenDate;            //开仓日期
        public string sOpenTime;            //开仓时间
        public bool isPnlValid;             //pnl等是否有效
        public double dblRealizedPnl;       //实现盈亏
        public double dblUnrealizedPnl;     //浮动盈亏
        public double dblPnl;               //总盈亏=实现盈亏＋浮动盈亏
        public double dblIntradayPnl;       //日内盈亏
        public double dblFutureMarketValue; //期货部分的市值
        public double dblStockMarketValue;  //股票部分的市值
        public string sOpenBasis;           //开仓时基差
        public string sCloseBasis;          //平仓时基差
        public string sOpenTrigerBasis;     //开仓触发基差
        public string sCloseTrigerBasis;    //平仓触发基差

        /// <summary>
        /// Prints the ids, accounts, codes, target quantity and P&amp;L fields. sMessage,
        /// sOpenAIID, the index and ETF codes, the open date and time, market values and basis
        /// strings are left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("sArbitrageId:{0} sCatsAcct:{1} nStatus:{2} sLastAIID:{3} sAcctType_Future:{4} sAcct_Future:{5} " +
                                 "sAcctType_Stock:{6} sAcct_Stock:{7} sFutureCode:{8} sBasketCode:{9} nFutureTargetQty:{10} " +
                                 "IsPnlValid:{11} dblRealizedPnl:{12} dblUnrealizedPnl:{13} dblPnl:{14} dblIntradayPnl:{15} ",
                         sArbitrageId, sCatsAcct, nStatus, sLastAIID, sAcctType_Future, sAcct_Future, sAcctType_Stock, sAcct_Stock, sFutureCode, sBasketCode,
                         nFutureTargetQty, isPnlValid, dblRealizedPnl, dblUnrealizedPnl, dblPnl, dblIntradayPnl);
        }
    }

    /// <summary>
    /// One leg of an arbitrage group, linked by sArbitrageId to Arbitrages. It holds the leg's
    /// running buy and sell quantities with their average prices, the latest price and its P&amp;L.
    /// </summary>
    public class ArbitrageDetails
    {
        public string sArbitrageId;      //套利组合ID
        public string sCatsAcct;         //CATS账号
        public string sAcctType;         //账户类型
        public string sAcct;             //账户
        public string sSymbol;           //标的
        public int nTargetQty;           //目标数量
        public int nCumBuyQty;           //累计买入数量
        public double dblCumBuyAvgPx;   //累计买入均价
        public int nCumSellQty;          //累计卖出数量
        public double dblCumSellAvgPx;  //累计卖出均价
        public bool isPnlValid;          //pnl等是否有效
        public double dblPrice;         //最新价格
        public double dblRealizedPnl;   //实现盈亏
        public double dblUnrealizedPnl; //浮动盈亏
        public double dblPnl;           //总盈亏=实现盈亏＋浮动盈亏
        public double dbleIntradayPnl;  //日内盈亏
        public double dblMarketValue;   //市值

        public override string ToString()
        {
            return string.Format("sArbitrageId:{0} sCatsAcct:{1} sAcctType:{2} sAcct:{3} sSymbol:{4} nTargetQty:{5} nCumBuyQty:{6} dblCumBuyAvgPx:{7} " +
                                 "nCumSellQty:{8} dblCumSellAvgPx:{9} isPnlValid:{10} dblPrice:{11} dblRealizedPnl:{12} dblUnrealizedPnl:{13} dblPnl:{14} dbleIntradayPnl:{15} ",
                         sArbitrageId, sCatsAcct, sAcctType, sAcct, sSymbol, nTargetQty, nCumBuyQty, dblCumBuyAvgPx,
                         nCumSellQty, dblCumSellAvgPx, isPnlValid, dblPrice, dblRealizedPnl, dblUnrealizedPnl, dblPnl, dbleIntradayPnl);
        }
    }

    /// <summary>
    /// Basis between a future and the symbol it tracks. Due date, remaining days, date and time are
    /// ints. bIndexNotETF tells whether the tracked symbol is an index or an ETF, and the two
    /// multipliers are stored alongside.
    /// </summary>
    public class FutureStockBasises
    {
        public string sFutureSymbol;         //期货合约代码
        public string sTrackingSymbol;       //跟踪标的代码
        public int nDueDate;                 //交割日期
        public int nRemainDays;              //剩余天数
        public double dblFuturePrice;       //期货合约价格
        public double dblTrackingPrice;     //跟踪标的价格
        public bool bIsValid;                //基差组合是否有效
        public double dblBasis;             //基差值
        public double dblAnnualYield;       //年化基差率
        public double dblSpotRate;          //期现比
        public int nDate;                    //最近日期
        public int nTime;                    //最近时间
        public bool bIndexNotETF;            //跟踪标的是否指数
        public int nEtfPriceMulti;           //ETF价格乘数
        public int nContractMulti;           //期货合约价格乘数

        public override string ToString()
        {
            return string.Format("sFutureSymbol:{0} sTrackingSymbol:{1} nDueDate:{2} nRemainDays:{3} dblFuturePrice:{4} dblRrackingPrice:{5} " +
                                 "bIsValid:{6} dblBasis:{7} dblAnnualYield:{8} dblSpotRate:{9} nDate:{10} nTime:{11} bIndexNotETF:{12} " +
                                 "nEtfPriceMulti:{13} nContractMulti:{14} ",
                         sFutureSymbol, sTrackingSymbol, nDueDate, nRemainDays, dblFuturePrice, dblTrackingPrice, bIsValid, dblBasis,
                         dblAnnualYield, dblSpotRate, nDate, nTime, bIndexNotETF, nEtfPriceMulti, nContractMulti);
        }
    }

    /// <summary>
    /// Expected gains of buying or selling an ETF against its IOPV. Each gain has its own validity
    /// flag, so a gain value should be read only when its flag is true. The second set of gains
    /// uses the dynamic IOPV as its base.
    /// </summary>
    public class ETFExpectEarnings
    {
        public string sEtfSymbol;               //ETF合约代码
        public int nCreationRedemptionUnit;     //最小申购赎回份数
        public double dblIOPV;                  //ETF基金的IOPV
        public double dblBuyPrice;              //折价买入情况下的成交价格
        public double dblSellPrice;             //溢价卖出情况下的成交价格

        public bool bIsDiscountEEValid;         //折价预期收益是否有效
        public double dblDiscountEE;            //折价预期收益=nBuyQty*(dblIOPV-dblBuyPrice)
        public bool bisPreminuEEValid;          //溢价预期收益是否有效
        public double dblPremiumEE;             //溢价预期收益=nSellQty*(dblSellPrice-dblIOPV)

        public double dblBuyDIOPV;              //买入盘口动态IOPV
        public double dblSellDIOPV;             //卖出盘口动态IOPV
        public double dblDIOPV;                 //动态IOPV（基本IOPV为基准）

        public bool bIsDiscountEEValid2;        //折价预期收益(动态IOPV为基准)是否有效
        public double dblDiscountEE2;           //折价预期收益(动态IOPV为基准)
        public bool bIsPremiumEEValid2;         //溢价预期收益(动态IOPV为基准)是否有效
        public double dblPremiumEE2;            //溢价预期收益(动态IOPV为基准)

        public int nDate;                       //最近日期
        public int nTime;                       //最近时间

        /// <summary>
        /// Prints the base IOPV figures with date and time. The dynamic IOPV fields and the second
        /// set of gains are left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("sEtfSymbol:{0} nCreationRedemptionUnit:{1} dblIOPV:{2} dblBuyPrice:{3} dblSellPrice:{4} bIsDiscountEEValid:{5} dblDiscountEE:{6} " +
                                 "bisPreminuEEValid:{7} dblPremiumEE:{8} nDate:{9} nTime:{10} ",
                         sEtfSymbol, nCreationRedemptionUnit, dblIOPV, dblBuyPrice, dblSellPrice, bIsDiscountEEValid, dblDiscountEE,
                         bisPreminuEEValid, dblPremiumEE, nDate, nTime);
        }

        /// <summary>
        /// Every field is a string, int, double or bool, so a memberwise copy shares nothing that
        /// can change.
        /// </summary>
        public ETFExpectEarnings DeepClone()//浅复制
        {
            return (ETFExpectEarnings)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// How one basket symbol is handled: whether it is a cash substitute, and whether its balance
    /// serves as the target quantity.
    /// </summary>
    public class ETFPremiumBasketInfo
    {
        public string sSymbol;          //标的
        public bool bIsCashSubstitute;  //是否是现金替代
        public bool bIsUseBalance;      //是否使用Balance作为目标数量（balance作为组合权重）

        public override string ToString()
        {
            return string.Format("sSymbol:{0} bIsCashSubstitute:{1} bIsUseBalance:{2} ",
                         sSymbol, bIsCashSubstitute, bIsUseBalance);
        }
    }

    /// <summary>
    /// One adjustment line: account, symbol, side, quantity and price.
    /// </summary>
    public class PMSPortfolioAdjustmentInfo
    {
        public string sAcctType;        //账户类型
        public string sAcct;            //账户
        public string sSymbol;          //标的
        public string sSide;            //买卖
        public int nQty;                //调仓数量
        public double dblPrice;         //价格
    }

    /// <summary>
    /// A portfolio adjustment tied to an algorithm instance. Its lines are held in adjustments, and
    /// bDeleted marks it as deleted without removing the data.
    /// </summary>
    public class PMSPortfolioAdjustment
    {
        public string sPortfolioId;     //组合ID
        public string sCatsAcct;        //CATS账户
        public string sAlgoId;          //算法Id
        public string sAlgoInstanceId;  //算法实例Id
        public bool bDeleted;           //是否已删除
        public string sPortfolioName;   //组合名称
        public string sCreateAt;        //创建时间
        public string sRemark;          //备注
        public string sExtraParam;      //扩展参数
        public List<PMSPortfolioAdjustmentInfo> adjustments = new List<PMSPortfolioAdjustmentInfo>();    //投资组合
    }

    /// <summary>
    /// One index component and its weight.
    /// </summary>
    public class IndexComponentInfo
    {
        public string sSymbol;          //标的
        public double dblWeight;        //权重
    }

    /// <summary>
    /// An index with its code, name and component list.
    /// </summary>
    public class IndexInfo
    {
        public string sIndexCode;       //指数代码
        public string sIndexName;       //指数名称
        public List<IndexComponentInfo> v_Components = new List<IndexComponentInfo>();   //投资组合
    }

    /// <summary>
    /// Per-symbol adjustment, buy, sell and enabled quantities, all ints.
    /// </summary>
    public class ETFArbitragePositionItem
    {
        public string sSymbol;          //标的
        public int nAdjustQty;          //调仓数量
        public int nBuyQty;             //买入数量
        public int nSellQty;            //卖出数量
        public int nEnableQty;          //可用数量 
    }

    /// <summary>
    /// Position lines of one ETF arbitrage algorithm instance, held in v_Positions.
    /// </summary>
    public class ETFArbitragePosition
    {
        public string sAlgoInstanceId;  //算法实例Id
        public List<ETFArbitragePositionItem> v_Positions = new List<ETFArbitragePositionItem>();   //投资组合
    }
    #endregion
}
