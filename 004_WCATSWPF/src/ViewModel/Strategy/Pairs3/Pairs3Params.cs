/*
 * Holds one Pairs3 instance's algorithm parameters as bindable properties; the element names in
 * the sample XML above match the property names. Most setters only pass through UpdateProperty.
 * BeginTime and EndTime are exceptions: each derives its Algo*Time string through
 * Pairs3Helpers.FormatIntegerTime. algoType is the other exception: it ignores blank input and
 * refreshes algoTypeText from Pairs3Helpers.algoTypeDic. CopyFrom copies every property in an
 * order that keeps the source's Algo*Time strings. It also builds a new PairFileInfo, so the copy
 * never shares that object with the source.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.Pairs3
{
    /*
        <ParamSet xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" xmlns:xsd="http://www.w3.org/2001/XMLSchema">
        <pairsCnt>3</pairsCnt>
        <executionDate>2024-09-02</executionDate>
        <AlgoStartTime>093000</AlgoStartTime>
        <AlgoEndTime>145500</AlgoEndTime>
        <Duration>5.0</Duration>
        <ParticipateRate>33</ParticipateRate>
        <TradingStyle>2</TradingStyle>
        <PegOrderAtLimitPrice>false</PegOrderAtLimitPrice>
        <RecycleFlag>false</RecycleFlag>
        <OpenCallPct>0.0</OpenCallPct>
        <CloseCallPct>60.0</CloseCallPct>
        <IWouldPriceTypeInt>0</IWouldPriceTypeInt>
        <IWouldPriceFloatTypeInt>1</IWouldPriceFloatTypeInt>
        <IWouldPriceFloatValue>0</IWouldPriceFloatValue>
        <IWouldMax>33</IWouldMax>
        <Confidence2>100</Confidence2>
        <IWouldPct>100</IWouldPct>
        <algoType>5</algoType>
        <ExpoPctSell NaN="true" />
        <ExpoAmtSell NaN="true" />
        <ExpoPctBuy NaN="true" />
        <ExpoAmtBuy NaN="true" />
        <FileInfo>
            <acctType>C2</acctType>
            <symbol>000977.SZ</symbol>
            <tradeSide>2</tradeSide>
            <targetQty>300000</targetQty>
            <targetAmt>1274268.06</targetAmt>
            <limitPrice>7.62</limitPrice>
        </FileInfo>
        </ParamSet>
*/
    public class Pairs3Params : BindableBase
    {
        /// <summary>
        /// Null after construction, because the initializers of _BeginTime and _EndTime bypass the
        /// setters that would fill these; they get a value only once BeginTime/EndTime or these
        /// properties are assigned.
        /// </summary>
        private string _AlgoStartTime;
        private string _AlgoEndTime;
        private double _Duration;
        /// <summary>
        /// Per-pair file row: file name, account type and account, symbol, side, target quantity
        /// and amount, and limit price. It is null until assigned, and CopyFrom copies nothing from
        /// a source whose FileInfo is null.
        /// </summary>
        private PairFileInfo _FileInfo;

        /// <summary>
        /// pairsId is the property path Pairs3CategoryViewModel groups instances by (Param.pairsId)
        /// when account grouping is on.
        /// </summary>
        private string _pairsId = string.Empty;//组合序号

        private string _pairsCnt = string.Empty;//配对笔数

        /// <summary>
        /// The start defaults to the moment of construction and the end to 14:55:00 of the current
        /// day; neither default goes through a property setter.
        /// </summary>
        private DateTime _BeginTime = DateTime.Now;//策略开始执行日期，这个是客户端的参数
        private DateTime _EndTime = DateTime.Today + new TimeSpan(14, 55, 00);//策略结束执行日期，这个是客户端的参数

        /*
        内容：交易开始时的策略时间，服务端要求是HHmmss格式的交易开始时间。
        构成：基于CATS的配置文件中定义的策略计算逻辑。
        条件：当客户端未传入该参数时，服务端根据时间规则配置文件进行补全，当客户端传入此参数时，以客户端参数为准。 
        */
        private double _ParticipateRate = 33.00;//参与率

        /// <summary>
        /// Kept as a code string; Pairs3Helpers.TradingStyledic holds the labels for codes "0" to
        /// "4", and the default "2" is among them.
        /// </summary>
        private string _TradingStyle = "2";//交易风格
        /*
        可选项（string）：0 紧（收敛得比较快）；
                        1 正常（正常的速度）；
                        2 宽（收敛得比较慢，不过总的执行会更加节省成本，适合更低的成本时间段）；
                        3 更宽（收敛得比较慢，不过总的执行会更加节省成本，适合更低的成本时间段）；
                        4 无限制（主动型策略无风格区分）。
        */
        private string _PegOrderAtLimitPrice = "false";//限价单平抑
        /*
        可选项（bool字符串）："true"或“1”：开启限价单平抑；
                                    "false" 或 "0"：关闭。
        内容：是否开启限价单平抑功能，true代表开启限价单平抑功能，false代表关闭限价单平抑功能。true状态下订单价差小于等于0.01%（可设置），IWould 转主动去成交。
        构成：true/false ，弱风控开关接口，冲击成本控制拉长模式非弱风控模式，两个选项的交易效果不同。
        条件：若输入为空，则默认设置为false。
        */
        private string _RecycleFlag = "false";//旧仓优先
        /*
        可选项（bool字符串）："true"或“1”: 开启旧仓优先；
                                    "false" 或 "0" : 关闭。
        内容：是否开启旧仓优先功能，
        构成：true/false 
        条件：若输入为空，则默认设置为false。
        */
        /// <summary>
        /// 开盘集合竞价百分比
        /// </summary>
        private double _OpenCallPct;
        /// <summary>
        /// 收盘集合竞价百分比
        /// </summary>
        private double _CloseCallPct;
        /*
        可选项（double）：[0,100]
        内容：开盘/收盘集合竞价阶段参与率设置。
        构成：开盘/收盘阶段参与率，不含小数点
        条件：输入小于0则使其为0，大于100则使其为100
        */
        private string _IWouldPriceTypeInt = "0";//被动基准价类型
        /*
        可选项（int）：
                        0 绝对价 
                        1 对手方最优
                        2 本方最优
                        3 最新价
                        4 昨收价
                        5 到达价
                        6 市场均价
                        7 IOPV
                        8 买卖中间价
        内容：该项目用于指定被动类型订单的基准报价的价格类型。即限价单以什么价格为基准报价，再可以用“被动报价价差浮动”等细节设定报价上的偏差。
        构成：参考的价格的class，0 绝对价格. 1 对手方最优. 2本方最优. 3最新价. 4昨收价. 5到达价. 6市场均价.  7 IOPV [目前还不支持]. 8买卖中间价
        条件：可选项(int) ： 0-8
        若输入值不在可选项范围内则默认设置为0。
        */
        private string _IWouldPriceFloatTypeInt = string.Empty;//被动基准价浮动方式
        /*
        可选项（int）：
                        1 绝对价差计算 
                        2 百分比计算

        */
        private double _IWouldPriceFloatValue = double.NaN;//被动基准价浮动值
        /*
        其中的1代表最小价格变动单位，2代表基点，
        被动基准价浮动值（填整数）
        内容：被动订单报价的偏移量。
        构成：被动 基准价浮动值（整数价差/基点）
        条件：引擎传值为其他值默认为-INF，填一个大负数作为无意义的标记。原始值 输入值的倍率（比如输入的300万基点调成300）
        方便引擎使用IWould在argument里的结构形式。可选端的四个选项和代码的对应逻辑如下：
        0:"NOBIAS"：AbsolutePrice and null
        1:"LS_PRICE_BIAS"：AbsolutePrice and null
        2:"LS_BASIS_POINT_BIAS"：BasisPoint
        3:"LS_TICK_BIAS"：Tick和：null
        */
        private double _IWouldMax = 33.00;//主动成交比例上限
        /*
        可选项（double）：[0,100]
        内容：主动型订单成交冲击的最大约束比例。
        构成：主动型订单成交冲击比例（整数，不带右侧的百分号或右侧的小数点）
        条件：输入小于0则使其为0，大于100则使其为100
        */
        private double _Confidence2 = 100.00;//主动成交比例下限
        /*
        可选项（double）：[0,100]
        内容：主动型订单成交冲击的基本约束比例。
        构成：主动型订单成交冲击比例（整数，不带右侧的百分号或右侧的小数点）
        条件：输入小于0则使其为0，大于100则使其为100
        */
        private double _IWouldPct = 100.00;//主动订单比例
        /*
        可选项（double）：[0,100]
        内容：主动/被动型拆单比例。
        构成：主动/被动拆单比例（整数，不带右侧的百分号或右侧的小数点）
        条件：输入小于0则使其为0，大于100则使其为100
        */
        private string _algoType = "1";//algoType
        /// <summary>
        /// A plain auto-property with no change notification. Within this class only the algoType
        /// setter writes it, and that setter announces algoType, not algoTypeText.
        /// </summary>
        public string algoTypeText { set; get; } = string.Empty;
        /*
        1 TWAP; 
        2 VWAP; 
        3 SmartTWAP; 
        4 SmartVWAP；
        5 VolumeFollowing; 
        6 TickStat; 
        7 MVWAP; 
        8 SmallOrder; 
        9 Iceberg;
        */
        /// <summary>
        /// 敞口目标比例(卖方) 1000万 填10000000
        /// </summary>
        private double _ExpoPctSell = double.NaN;
        /// <summary>
        /// 敞口目标市值(卖方)    千万填10000000
        /// </summary>
        private double _ExpoAmtSell = double.NaN;
        /// <summary>
        /// 敞口目标比例(买方)
        /// </summary>
        private double _ExpoPctBuy = double.NaN;
        /// <summary>
        /// 敞口目标市值(买方)
        /// </summary>
        private double _ExpoAmtBuy = double.NaN;

     /// <summary>
     /// All defaults come from the field initializers above.
     /// </summary>
     public Pairs3Params()
     {
     }

        public string pairsId
        {
            get { return _pairsId; }
            set { UpdateProperty(ref _pairsId, value, () => pairsId); }
        }

        public string pairsCnt
        {
            get { return _pairsCnt; }
            set { UpdateProperty(ref _pairsCnt, value, () => pairsCnt); }
        }

        /// <summary>
        /// Acts only when the value changes. It then rewrites AlgoStartTime from the time of day
        /// alone: 09:30:00 gives "093000" from ToString, and FormatIntegerTime turns that into
        /// "09:30:00". The AlgoStartTime notification is raised before the one for BeginTime.
        /// </summary>
        public DateTime BeginTime
        {
            get { return _BeginTime; }
            set
            {
                if (_BeginTime != value)
                {
                    _BeginTime = value;
                    AlgoStartTime = Pairs3Helpers.FormatIntegerTime(value.ToString("HHmmss"));
                    OnPropertyChanged(() => BeginTime);
                }
            }
        }

        /// <summary>
        /// Unlike BeginTime there is no equality check, so every assignment, even of the same
        /// value, reformats AlgoEndTime and raises EndTime's notification; 14:55:00 becomes
        /// "14:55:00".
        /// </summary>
        public DateTime EndTime
        {
            get { return _EndTime; }
            set
            {
                _EndTime = value;
                AlgoEndTime = Pairs3Helpers.FormatIntegerTime(value.ToString("HHmmss"));
                OnPropertyChanged(() => EndTime);
            }
        }

        /// <summary>
        /// Can also be set directly, and CopyFrom does so to replace the string that the BeginTime
        /// setter just derived.
        /// </summary>
        public string AlgoStartTime
        {
            get { return _AlgoStartTime; }
            set { UpdateProperty(ref _AlgoStartTime, value, () => AlgoStartTime); }
        }

        public string AlgoEndTime
        {
            get { return _AlgoEndTime; }
            set { UpdateProperty(ref _AlgoEndTime, value, () => AlgoEndTime); }
        }

        /// <summary>
        /// Stored as given; nothing in this class reads or derives it.
        /// </summary>
        public double Duration
        {
            get { return _Duration; }
            set { UpdateProperty(ref _Duration, value, () => Duration); }
        }

        public double ParticipateRate
        {
            get { return _ParticipateRate; }
            set { UpdateProperty(ref _ParticipateRate, value, () => ParticipateRate); }
        }

        public string TradingStyle
        {
            get { return _TradingStyle; }
            set { UpdateProperty(ref _TradingStyle, value, () => TradingStyle); }
        }

        public string PegOrderAtLimitPrice
        {
            get { return _PegOrderAtLimitPrice; }
            set { UpdateProperty(ref _PegOrderAtLimitPrice, value, () => PegOrderAtLimitPrice); }
        }

        public string RecycleFlag
        {
            get { return _RecycleFlag; }
            set { UpdateProperty(ref _RecycleFlag, value, () => RecycleFlag); }
        }

        /// <summary>
        /// No initializer, so both start at 0. The setters store any value as given and do no
        /// clamping.
        /// </summary>
        public double OpenCallPct
        {
            get { return _OpenCallPct; }
            set { UpdateProperty(ref _OpenCallPct, value, () => OpenCallPct); }
        }

        public double CloseCallPct
        {
            get { return _CloseCallPct; }
            set { UpdateProperty(ref _CloseCallPct, value, () => CloseCallPct); }
        }

        /// <summary>
        /// Kept as a code string; Pairs3Helpers.IWouldPriceTypeIntDic has labels for "0" to "8",
        /// and the default is "0".
        /// </summary>
        public string IWouldPriceTypeInt
        {
            get { return _IWouldPriceTypeInt; }
            set { UpdateProperty(ref _IWouldPriceTypeInt, value, () => IWouldPriceTypeInt); }
        }

        /// <summary>
        /// Labels for this code live in Pairs3Helpers.IWouldPriceFloatTypeIntDic, which has entries
        /// for "1" and "2" only.
        /// </summary>
        public string IWouldPriceFloatTypeInt
        {
            get { return _IWouldPriceFloatTypeInt; }
            set { UpdateProperty(ref _IWouldPriceFloatTypeInt, value, () => IWouldPriceFloatTypeInt); }
        }

        /// <summary>
        /// Starts as double.NaN rather than 0, like the four Expo* fields.
        /// </summary>
        public double IWouldPriceFloatValue
        {
            get { return _IWouldPriceFloatValue; }
            set { UpdateProperty(ref _IWouldPriceFloatValue, value, () => IWouldPriceFloatValue); }
        }

        /// <summary>
        /// IWouldMax, Confidence2 and IWouldPct default to 33, 100 and 100. Each setter stores the
        /// value as given.
        /// </summary>
        public double IWouldMax
        {
            get { return _IWouldMax; }
            set { UpdateProperty(ref _IWouldMax, value, () => IWouldMax); }
        }

        public double Confidence2
        {
            get { return _Confidence2; }
            set { UpdateProperty(ref _Confidence2, value, () => Confidence2); }
        }

        public double IWouldPct
        {
            get { return _IWouldPct; }
            set { UpdateProperty(ref _IWouldPct, value, () => IWouldPct); }
        }

        /// <summary>
        /// Null, empty or whitespace input is dropped without a notification, so the previous code
        /// stays. A code found in algoTypeDic also updates algoTypeText; a code such as "6" is
        /// stored but leaves algoTypeText at its previous label.
        /// </summary>
        public string algoType
        {
            get { return _algoType; }
            set
            {
                if (!ExtensionMethods.IsNullOrEmptyOrWhiteSpace(value))
                {
                    _algoType = value;
                    if (Pairs3Helpers.algoTypeDic.ContainsKey(value))
                    {
                        algoTypeText = Pairs3Helpers.algoTypeDic[value];
                    }
                    OnPropertyChanged(() => algoType);
                }
            }
        }

        /// <summary>
        /// The four Expo* values start as double.NaN, as in the sample above, and are stored as
        /// given.
        /// </summary>
        public double ExpoPctSell
        {
            get { return _ExpoPctSell; }
            set { UpdateProperty(ref _ExpoPctSell, value, () => ExpoPctSell); }
        }

        public double ExpoAmtSell
        {
            get { return _ExpoAmtSell; }
            set { UpdateProperty(ref _ExpoAmtSell, value, () => ExpoAmtSell); }
        }

        public double ExpoPctBuy
        {
            get { return _ExpoPctBuy; }
            set { UpdateProperty(ref _ExpoPctBuy, value, () => ExpoPctBuy); }
        }

        public double ExpoAmtBuy
        {
            get { return _ExpoAmtBuy; }
            set { UpdateProperty(ref _ExpoAmtBuy, value, () => ExpoAmtBuy); }
        }

        /// <summary>
        /// Assigning a new PairFileInfo raises FileInfo's notification; changes to members of the
        /// current object do not go through this setter.
        /// </summary>
        public PairFileInfo FileInfo
        {
            get { return _FileInfo; }
            set { UpdateProperty(ref _FileInfo, value, () => FileInfo); }
        }

        /// <summary>
        /// Returns without copying anything when the source or its FileInfo is null. Otherwise each
        /// property is assigned through its setter, so bindings are notified for values that
        /// differ.
        /// </summary>
        public void CopyFrom(Pairs3Params pm)
        {
            if (pm == null || pm.FileInfo == null)
            {
                return;
            }

            pairsId = pm.pairsId;
            pairsCnt = pm.pairsCnt;
            // The BeginTime and EndTime setters overwrite AlgoStartTime and AlgoEndTime. The
            // explicit Algo*Time copies must therefore stay after these two lines, or the source's
            // strings would be replaced by derived ones.
            BeginTime = pm.BeginTime;
            EndTime = pm.EndTime;
            AlgoStartTime = pm.AlgoStartTime;
            AlgoEndTime = pm.AlgoEndTime;
            Duration = pm.Duration;
            ParticipateRate = pm.ParticipateRate;
            TradingStyle = pm.TradingStyle;
            PegOrderAtLimitPrice = pm.PegOrderAtLimitPrice;
            RecycleFlag = pm.RecycleFlag;
            OpenCallPct = pm.OpenCallPct;
            CloseCallPct = pm.CloseCallPct;
            IWouldPriceTypeInt = pm.IWouldPriceTypeInt;
            IWouldPriceFloatTypeInt = pm.IWouldPriceFloatTypeInt;
            IWouldPriceFloatValue = pm.IWouldPriceFloatValue;
            IWouldMax = pm.IWouldMax;
            Confidence2 = pm.Confidence2;
            IWouldPct = pm.IWouldPct;
            // A blank source code is ignored by the setter, which keeps this object's own
            // algoType.
            algoType = pm.algoType;
            ExpoPctSell = pm.ExpoPctSell;
            ExpoAmtSell = pm.ExpoAmtSell;
            ExpoPctBuy = pm.ExpoPctBuy;
            ExpoAmtBuy = pm.ExpoAmtBuy;

            // A new PairFileInfo filled member by member, so later edits to this FileInfo leave
            // the source's unchanged.
            FileInfo = new PairFileInfo();
            FileInfo.FileName = pm.FileInfo.FileName;
            FileInfo.acctType = pm.FileInfo.acctType;
            FileInfo.acct = pm.FileInfo.acct;
            FileInfo.symbol = pm.FileInfo.symbol;
            FileInfo.tradeSide = pm.FileInfo.tradeSide;
            FileInfo.targetQty = pm.FileInfo.targetQty;
            FileInfo.targetAmt = pm.FileInfo.targetAmt;
            FileInfo.limitPrice = pm.FileInfo.limitPrice;
        }

        public static Dictionary<string, string> BooleanDic { get; set; } = new Dictionary<string, string>()
        {
            { "true",ResourcesHelper.GetResource("Res_No") },{ "false",ResourcesHelper.GetResource("Res_Yes") },
        };

    }
}
