/*
 * Converts a raw securities-lending entrust record into a LendingEntrustDefViewModel and holds the
 * static code-to-text tables its setters use. CopyLendingEntrustData assigns each field in turn,
 * so code-valued setters fill their display text during the copy. It then picks the
 * circulation-type source by the symbol's exchange. The four tables map business codes, entrust
 * states, recall reasons and circulation types to Chinese display text. Each is built by a
 * collection initializer, so a repeated key throws when the class is first used and new codes must
 * stay unique.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Trade.LendEntrust
{
    // 转融通委托数据转换工具类
    public class LendingEntrustUtils
    {
        /// <summary>拷贝委托资料数据</summary>
        public static void CopyLendingEntrustData(LendingEntrustDefViewModel vm, RefBusiLendEntrust item)
        {
            // The target view model is written in place, so any field not assigned below keeps its
            // earlier value. This matters for ShdcCirculateType, which is set only for SH and SZ
            // symbols.
            vm.AcctType = item.acctType;
            vm.Acct = item.acct;
            vm.InitDate = item.initDate;
            vm.EntrustNo = item.entrustNo;
            vm.OrigEntrustNo = item.origEntrustNo;
            vm.CurrDate = item.currDate;
            vm.CurrTime = item.currTime;
            // Symbol must be assigned before the exchange check below, which reads vm.Symbol
            // rather than item.symbol.
            vm.Symbol = item.symbol;
            vm.StockAccount = item.stockAccount;
            vm.SeatNo = item.seatNo;
            // Each code assignment runs its setter's table lookup, so RefbusiCodeText,
            // OrigRefbusiCodeText, PreendReasonText and RefentrustStatusText are ready once the
            // copy finishes. A value equal to the current one skips the lookup.
            vm.RefbusiCode = item.refbusiCode;
            vm.CbpconferId = item.cbpconferId;
            vm.OppoSeatNo = item.oppoSeatNo;
            vm.OppoStockAccount = item.oppoStockAccount;
            vm.OrigRefbusiCode = item.origRefbusiCode;
            vm.PreendDate = item.preendDate;
            vm.PreendReason = item.preendReason;
            vm.OrderQty = item.orderQty;
            vm.MoneyType = item.moneyType;
            vm.OrderAmount = item.orderAmount;
            vm.CancelQty = item.cancelQty;
            vm.FilledQty = item.filledQty;
            vm.FilledAmount = item.filledAmount;
            vm.ReserveFlag = item.reserveFlag;
            vm.EnRefTerm = item.enRefTerm;
            vm.RefTerm = item.refTerm;
            // RefentrustStatus notifies both the code and its text, so a status change on an
            // already bound row updates the displayed state.
            vm.RefentrustStatus = item.refentrustStatus;
            vm.AgreementId = item.agreementId;
            // Example: a symbol whose extracted exchange is "SH" takes shdcCirculateType, and one
            // with "SZ" takes stockProperty. A blank symbol or any other exchange leaves
            // ShdcCirculateType untouched, so a reused view model keeps its earlier value.
            if (!string.IsNullOrWhiteSpace(vm.Symbol) && Helper.WHelper.ExtractExchange(vm.Symbol) == "SH")
            {
                vm.ShdcCirculateType = item.shdcCirculateType;
            }
            else if (!string.IsNullOrWhiteSpace(vm.Symbol) && Helper.WHelper.ExtractExchange(vm.Symbol) == "SZ")
            {
                vm.ShdcCirculateType = item.stockProperty;
            }
            // StockProperty is copied for every exchange, so for SZ symbols it and
            // ShdcCirculateType hold the same code.
            vm.StockProperty = item.stockProperty;
            // Exchange is derived from item.symbol, which equals vm.Symbol after the copy;
            // ExtractExchange may run up to three times per record.
            vm.Exchange = Helper.WHelper.ExtractExchange(item.symbol);
        }
        /// <summary>
        /// 转融通业务代码
        /// </summary>
        public static Dictionary<string, string> BusiCodeToNameUIKeyMap = new Dictionary<string, string>()
            {
                {"01AS","转融券出借非约定申报"},
                {"01PS","转融券出借约定申报"},
                {"01AC","转融券出借非约定申报撤单"},
                {"01PC","转融券出借约定申报撤单"},
                {"0301","担保资金交存"},
                {"0302","担保资金提取"},
                {"0311","担保证券交存"},
                {"0312","担保证券提取"},
                {"5001","转融资借入申报"},
                {"5021","转融资借入展期"},
                {"5101","转融券借入非约定申报"},
                {"5102","转融券借入约定申报"},
                {"5121","转融券借入展期"},
                {"5122","同意展期"},
                {"5131","转融券出借提前索还"},
                {"5132","同意提前索还"},
                {"5400","转融通订单查询"},
                {"5600","借入人综合信息查询"},
                {"5900","转融通订单撤单"},
                {"6101","保证金交易"},
                {"6102","基金红利再投"},
                {"6401","保证金委托成交查询"},
                {"6402","保证金资金查询"},
                {"6403","保证金证券查询"},
                {"6404","基金红利再投处理结果查询"},
                {"6900","保证金交易撤单"},
                {"6901","基金红利再投撤单"},
                {"121001","利息结算"},
                {"140008","其他资金存入"},
                {"140029","其他资金取出"},
                {"150001","其他证券取出"},
                {"150002","其他证券存入"},
                {"220000","其他证券买入"},
                {"220004","新股入帐"},
                {"220010","红股入账"},
                {"220012","配股缴款"},
                {"220018","转股入帐"},
                {"220023","新股认购资金"},
                {"221001","其他证券卖出"},
                {"221007","红利入账"},
                {"221011","配股权证"},
                {"221013","配股入帐"},
                {"221016","债转股转出"},
                {"221017","债券回售证券冻结"},
                {"221018","债券回售证券注销并返还资金"},
                {"221019","债券赎回"},
                {"221031","转股零款"},
                {"221008","债券兑息"},
                {"221009","债券兑付"},
                {"221024","申购还款"},
                {"221035","缩股"},
                {"221051","红利再投资份额入账"},
                {"221061","零碎股现金补偿入账"},
                {"220027","申购中签"},
                {"700301","担保资金交存"},
                {"700302","担保资金提取"},
                {"700311","担保证券交存"},
                {"700312","担保证券提取"},
                {"700321","担保证券买入"},
                {"700322","担保证券卖出"},
                {"700401","处置资金划出"},
                {"700407","强制返还资金"},
                {"700413","处置证券划出"},
                {"700415","处置证券买入"},
                {"700416","处置证券卖出"},
                {"700417","强制返还股份"},
                {"700501","临时使用资金划出"},
                {"700502","临时使用资金归还"},
                {"700503","临时使用资金利息归还"},
                {"700504","临时使用证券费用归还"},
                {"700505","临时使用证券资金权益补偿归还"},
                {"700511","临时使用证券划出"},
                {"700512","临时使用证券划入"},
                {"700513","临时使用证券证券权益补偿归还"},
                {"730301","替换担保资金交存"},
                {"730302","替换担保资金提取"},
                {"730311","替换担保证券交存"},
                {"730312","替换担保证券提取"},
                {"750001","证券划转手续费"},
                {"A001","保证金资金调账"},
                {"A002","保证金证券调账"},
                {"A003","保证金资金资产修正"},
                {"A004","保证金证券资产修正"},
                {"A005","担保资金红冲"},
                {"A006","担保资金蓝补"},
                {"A007","担保证券红冲"},
                {"A008","担保证券蓝补"},
                {"A009","资金替换证券"},
                {"A010","证券替换资金"},
                {"A011","证券替换证券"},
                {"B001","客户约定融资"},
                {"B002","客户约定融券"},
                {"5901","市场化转融券订单撤单"},
                {"5124","同意市场化转融券出借展期"},
                {"5123","申请市场化转融券借入展期"},
                {"5103","市场化转融券借入约定申报"},
                {"221020","债券回售证券解冻"},
                {"C004","转融通股份申请"},
                {"C003","转融通资金申请"},
                {"C002","议价申请"},
                {"C001","竞价申请"},
                {"C005","展期申请"},
                {"221071","股份分拆/合并"}
            };
        /// <summary>
        /// 委托状态值对应的委托状态名
        /// </summary>
        public static Dictionary<string, string> EntrustStatusToNameUIKeyMap = new Dictionary<string, string>()
            {
                {"0", "未报"},
                {"1", "待报"},
                {"2", "已报"},
                {"3", "待撤"},
                {"4", "部分申报"},
                {"5", "部撤"},
                {"6", "已撤"},
                {"7", "部成"},
                {"8", "已成"},
                {"9", "废单"},
                {"A", "部废"},
                {"D", "撤废"},
                {"U", "已确认待撤"},
                {"V", "已确认"},
                {"C", "成交但调仓失败"},
                {"B", "成交且调仓成功"}
            };
        /// <summary>
        /// 出借收回原因所带原因描述转换
        /// </summary>
        public static Dictionary<string, string> PreendReasonToNameUIKeyMap = new Dictionary<string, string>()
            {
                {"1", "司法冻结"},
                {"2", "要约收购"},
                {"3", "召开股东大会"},
                {"99", "其他原因"}
            };
        /// <summary>
        /// 深圳市场流通股类型值对应的名称值
        /// </summary>
        public static Dictionary<string, string> ShdcCirculateTypeToNameUIKeyMap = new Dictionary<string, string>()
            {
                {"0", "流通"},
                {"1", "第一次"},
                {"2", "第二次"},
                {"3", "第三次"},
                {"4", "第四次"},
                {"5", "第五次"},
                {"6", "第六次"},
                {"7", "第七次"},
                {"8", "第八次"},
                {"9", "第九次"},
                {"A", "股改股份"},
                {"B", "首次公开发行前股份"},
                {"C", "股权激励股份"},
                {"D", "网下发行新股"},
                {"E", "其他限售股份/份额"},
                {"F", "非公开发行股份(受减持控制)"},
                {"G", "特别表决权股份"},
                {"H", "战略投资者配售股份/份额"},
                {"J", "可转债转股股份"},
                {"K", "非公开发行股份(不受减持控制)"},
                {"M", "受减持控制的其他股份"},
                {"N", "限售或非流通"},
                {"Q", "限售或非流通"},
                {"Z", "限售或非流通"},
                {"T", "限售或非流通"},
                {"00", "无限售流通股"},
                {"01", "首发后限售股"},
                {"02", "股权激励限售股"},
                {"05", "首发前限售股"},
                {"07", "首发后可出借限售股"},
                {"XS", "非流通股"}
            };
    }
}
