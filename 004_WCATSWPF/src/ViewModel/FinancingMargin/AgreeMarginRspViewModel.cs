/*
 * Represents one bindable row of an agreed-margin contract list: dates, identifiers, account and
 * market fields, amounts, fee ratios, frozen and minimum amounts, status, and operator details. It
 * implements ISelectableItem and IFinancing and carries IsSelected and IsCurrentEditable, so a
 * grid can track row selection and whether a row may be edited. Most setters follow one pattern:
 * compare with the stored value, and only on a difference store it and raise PropertyChanged with
 * the property's own name. Dates, times and the contract term are plain strings, while quantities,
 * prices, balances and ratios are doubles.
 */
using System;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class AgreeMarginRspViewModel : BaseViewModel, ISelectableItem, IFinancing
    {
        /// <summary>
        /// Starts true, so a newly created row counts as editable until IsCurrentEditable is set
        /// false; AgreeMarginWillFinishViewModel starts the same flag at false.
        /// </summary>
        private bool isCurrentEditable = true;
        /// <summary>
        /// Stored as a string with no parsing, so any date text, or null, is kept exactly as
        /// assigned.
        /// </summary>
        private string currDate; /// <summary>
        /// 合约委托日期
        /// </summary>
        public string CurrDate { get { return this.currDate; } set { if (this.currDate != value) { this.currDate = value; OnPropertyChanged("CurrDate"); } } }
        private string currTime; /// <summary>
        /// 合约委托时间
        /// </summary>
        public string CurrTime { get { return this.currTime; } set { if (this.currTime != value) { this.currTime = value; OnPropertyChanged("CurrTime"); } } }
        private string initDate; /// <summary>
        /// 合约起始日期
        /// </summary>
        public string InitDate { get { return this.initDate; } set { if (this.initDate != value) { this.initDate = value; OnPropertyChanged("InitDate"); } } }
        private string allotNo; /// <summary>
        /// 合约编号
        /// </summary>
        public string AllotNo { get { return this.allotNo; } set { if (this.allotNo != value) { this.allotNo = value; OnPropertyChanged("AllotNo"); } } }
        private string branchNo; /// <summary>
        /// 委托所在分支机构代码
        /// </summary>
        public string BranchNo { get { return this.branchNo; } set { if (this.branchNo != value) { this.branchNo = value; OnPropertyChanged("BranchNo"); } } }
        private string clientId;/// <summary>
       /// 客户编号
       /// </summary>
        public string ClientId { get { return this.clientId; } set { if (this.clientId != value) { this.clientId = value; OnPropertyChanged("ClientId"); } } }
        private string fundAccount; /// <summary>
        /// 资金账户
        /// </summary>
        public string FundAccount { get { return this.fundAccount; } set { if (this.fundAccount != value) { this.fundAccount = value; OnPropertyChanged("FundAccount"); } } }
        /// <summary>
        /// The setter accepts any string; none of the listed codes is checked here.
        /// </summary>
        private string appType; /// <summary>
        /// 申请类型
        ///委托状态=1(成功)，0(部份成交)，2(未成交)，3（已撤销）
        /// </summary>
        public string AppType { get { return this.appType; } set { if (this.appType != value) { this.appType = value; OnPropertyChanged("AppType"); } } }
        private string creditType; /// <summary>
        /// 信用类型
        /// </summary>
        public string CreditType { get { return this.creditType; } set { if (this.creditType != value) { this.creditType = value; OnPropertyChanged("CreditType"); } } }
        private string moneyType; /// <summary>
        /// 币种
        /// </summary>
        public string MoneyType { get { return this.moneyType; } set { if (this.moneyType != value) { this.moneyType = value; OnPropertyChanged("MoneyType"); } } }
        private string exchange; /// <summary>
        /// 交易市场
        /// </summary>
        public string Exchange { get { return this.exchange; } set { if (this.exchange != value) { this.exchange = value; OnPropertyChanged("Exchange"); } } }
        private string stockAccount; /// <summary>
        /// 证券账户
        /// </summary>
        public string StockAccount { get { return this.stockAccount; } set { if (this.stockAccount != value) { this.stockAccount = value; OnPropertyChanged("StockAccount"); } } }
        private string stockCode; /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get { return this.stockCode; } set { if (this.stockCode != value) { this.stockCode = value; OnPropertyChanged("StockCode"); } } }
        /// <summary>
        /// Share counts are doubles, so fractional values are possible and the setter's equality
        /// test is exact. Setting 100 and then 100.0 raises nothing the second time, while
        /// assigning NaN raises PropertyChanged on every call because NaN never equals itself.
        /// </summary>
        private double entrustAmount; /// <summary>
        /// 合约数量（股）
        /// </summary>
        public double EntrustAmount { get { return this.entrustAmount; } set { if (this.entrustAmount != value) { this.entrustAmount = value; OnPropertyChanged("EntrustAmount"); } } }

        private double entrustPrice; /// <summary>
        /// 合约均价（元）
        /// </summary>
        public double EntrustPrice { get { return this.entrustPrice; } set { if (this.entrustPrice != value) { this.entrustPrice = value; OnPropertyChanged("EntrustPrice"); } } }
        /// <summary>
        /// Stored separately and never recomputed from EntrustAmount and EntrustPrice. For example,
        /// 1000 shares at 10.5 leave this at whatever was assigned, not automatically 10500.
        /// </summary>
        private double entrustBalance; /// <summary>
        /// 合约金额（元）
        /// </summary>
        public double EntrustBalance { get { return this.entrustBalance; } set { if (this.entrustBalance != value) { this.entrustBalance = value; OnPropertyChanged("EntrustBalance"); } } }
        private string beginDate; /// <summary>
        /// 合约开始日期
        /// </summary>
        public string BeginDate { get { return this.beginDate; } set { if (this.beginDate != value) { this.beginDate = value; OnPropertyChanged("BeginDate"); } } }
        /// <summary>
        /// Unlike the int CompactTerm of the request and date-end view models, this one is a
        /// string, so a term held here needs parsing before any arithmetic.
        /// </summary>
        private string compactTerm; /// <summary>
        /// 合约期限
        /// </summary>
        public string CompactTerm { get { return this.compactTerm; } set { if (this.compactTerm != value) { this.compactTerm = value; OnPropertyChanged("CompactTerm"); } } }
        private double _FareRatio;          
        /// <summary>
       /// 主卖费率
       /// </summary>
        public double FareRatio { get { return this._FareRatio; } set { if (this._FareRatio != value) { this._FareRatio = value; } } }
        private double subFareRatio; /// <summary>
        /// 辅卖费率
        /// </summary>
        public double SubFareRatio { get { return this.subFareRatio; } set { if (this.subFareRatio != value) { this.subFareRatio = value; OnPropertyChanged("SubFareRatio"); } } }
        private double fineRatio; /// <summary>
        /// 违约金费率
        /// </summary>
        public double FineRatio { get { return this.fineRatio; } set { if (this.fineRatio != value) { this.fineRatio = value; OnPropertyChanged("FineRatio"); } } }
        private double promiseFare; /// <summary>
        /// 到期费用（元）
        /// </summary>
        public double PromiseFare { get { return this.promiseFare; } set { if (this.promiseFare != value) { this.promiseFare = value; OnPropertyChanged("PromiseFare"); } } }
        private string status; /// <summary>
        /// 合约状态
        /// </summary>
        public string Status { get { return this.status; } set { if (this.status != value) { this.status = value; OnPropertyChanged("Status"); } } }
        private string confirmAllotNo; /// <summary>
        /// 还款成交合约编号
        /// </summary>
        public string ConfirmAllotNo { get { return this.confirmAllotNo; } set { if (this.confirmAllotNo != value) { this.confirmAllotNo = value; OnPropertyChanged("ConfirmAllotNo"); } } }
        /// <summary>
        /// Frozen amount and frozen balance are independent doubles; nothing in this class keeps
        /// them consistent with EntrustAmount or EntrustPrice.
        /// </summary>
        private double frozenAmount; /// <summary>
        /// 冻结数量（股）
        /// </summary>
        public double FrozenAmount { get { return this.frozenAmount; } set { if (this.frozenAmount != value) { this.frozenAmount = value; OnPropertyChanged("FrozenAmount"); } } }
        private double frozenBalance; /// <summary>
        /// 冻结金额（元）
        /// </summary>
        public double FrozenBalance { get { return this.frozenBalance; } set { if (this.frozenBalance != value) { this.frozenBalance = value; OnPropertyChanged("FrozenBalance"); } } }
        /// <summary>
        /// Minimum participation amount and balance are stored as given, with no comparison against
        /// EntrustAmount or EntrustBalance here.
        /// </summary>
        private double minConfirmAmount; /// <summary>
        /// 最小参与数量（股）
        /// </summary>
        public double MinConfirmAmount { get { return this.minConfirmAmount; } set { if (this.minConfirmAmount != value) { this.minConfirmAmount = value; OnPropertyChanged("MinConfirmAmount"); } } }
        private double minConfirmBalance; /// <summary>
        /// 最小参与金额（元）
        /// </summary>
        public double MinConfirmBalance { get { return this.minConfirmBalance; } set { if (this.minConfirmBalance != value) { this.minConfirmBalance = value; OnPropertyChanged("MinConfirmBalance"); } } }
        private string remark; /// <summary>
        /// 备注说明
        /// </summary>
        public string Remark { get { return this.remark; } set { if (this.remark != value) { this.remark = value; OnPropertyChanged("Remark"); } } }
        private string opStation; /// <summary>
        /// 委托站点
        /// </summary>
        public string OpStation { get { return this.opStation; } set { if (this.opStation != value) { this.opStation = value; OnPropertyChanged("OpStation"); } } }
        private string opEntrustWay; /// <summary>
        /// 委托方式
        /// </summary>
        public string OpEntrustWay { get { return this.opEntrustWay; } set { if (this.opEntrustWay != value) { this.opEntrustWay = value; OnPropertyChanged("OpEntrustWay"); } } }

        /// <summary>
        /// Backs ISelectableItem selection; because the setter raises PropertyChanged, a bound
        /// checkbox or row style follows changes made in code.
        /// </summary>
        private bool isSelected;    /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsSelected { get { return this.isSelected; } set { if (this.isSelected != value) { this.isSelected = value; OnPropertyChanged("IsSelected"); } } }
        /// <summary>
        /// 是否当前记录所在行支持编辑
        /// </summary>
        public bool IsCurrentEditable { get { return this.isCurrentEditable; } set { if (this.isCurrentEditable != value) { this.isCurrentEditable = value; OnPropertyChanged("IsCurrentEditable"); } } }
        /// <summary>
        /// The getter turns a null, empty or whitespace value into "--" and writes it back into the
        /// field without raising PropertyChanged. After that read, setting "--" is a no-op because
        /// the values already match.
        /// </summary>
        private string type; /// <summary>
        /// 合约类型
	    /// （0=并购贷款,1=转融券,2=转融资 ,3=约定购回,4=质押式回购 , 5=债券质押式回购） 
	    /// </summary>
        public string Type { get { if (string.IsNullOrWhiteSpace(type)) { type = "--"; } return this.type; } set { if (this.type != value) { this.type = value; OnPropertyChanged("Type"); } } }

        /// <summary>
        /// Declared with new, so it hides a ConfirmAmount member of the same name inherited from
        /// BaseViewModel. Code holding this row through a BaseViewModel-typed reference reaches the
        /// inherited member, not this field.
        /// </summary>
        private double _ConfirmAmount;
        public new double ConfirmAmount { get { return this._ConfirmAmount; } set { if (this._ConfirmAmount != value) { this._ConfirmAmount = value; OnPropertyChanged("ConfirmAmount"); } } }
        /// <summary>
        /// Also declared with new, so reading EntrustStatus through a BaseViewModel-typed reference
        /// returns the inherited member rather than this value.
        /// </summary>
        private string _EntrustStatus;
        public new string EntrustStatus { get { return this._EntrustStatus; } set { if (this._EntrustStatus != value) { this._EntrustStatus = value; OnPropertyChanged("EntrustStatus"); } } }
    }

}
