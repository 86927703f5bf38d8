/*
 * Holds one row of trade risk settings: the manual trade kind, sub-account type and id, futures
 * variety, price deviation, quantity, amount and notice type. All values are strings with change
 * notification. ManualTypeDesc is computed from ManualType on every read, while NoticeTypeDesc is
 * stored and recomputed whenever NoticeType changes. Key joins the identifying fields into one
 * lookup string, and CopyFrom copies every stored value from another row.
 */
using System.Diagnostics.Metrics;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel
{
    public class TradeRiskSettingItem: BaseViewModel
    {
        /// <summary>
        /// 1手工点击(1普通交易，2算法交易)
        /// </summary>
        private string _ManualType=string.Empty;
        /// <summary>
        /// Compared against the RiskSettingAcctParamHelper keys in ManualTypeDesc.
        /// </summary>
        public string ManualType
        {
            get { return _ManualType; }
            set
            {
                if (_ManualType != value)
                {
                    _ManualType = value;
                    this.OnPropertyChanged("ManualType");
                }
            }
        }
        /// <summary>
        /// 子账户类型(0:产品户1:资金户,以ParamType='SubAcctType',ParamKey='SubAcctType'中的值为准)
        /// </summary>
        private string _SubAcctType= string.Empty;
        public string SubAcctType
        {
            get { return _SubAcctType; }
            set
            {
                if (_SubAcctType != value)
                {
                    _SubAcctType = value;
                    this.OnPropertyChanged("SubAcctType");
                }
            }
        }
        /// <summary>
        /// 子账户
        /// </summary>
        private string _SubAcct= string.Empty;
        public string SubAcct
        {
            get { return _SubAcct; }
            set
            {
                if (_SubAcct != value)
                {
                    _SubAcct = value;
                    this.OnPropertyChanged("SubAcct");
                }
            }
        }

        /// <summary>
        /// 期货品种
        /// </summary>
        private string _FutureVariety = string.Empty;
        public string FutureVariety
        {
            get { return _FutureVariety; }
            set
            {
                if (_FutureVariety != value)
                {
                    _FutureVariety = value;
                    this.OnPropertyChanged("FutureVariety");
                }
            }
        }

        /// <summary>
        /// 价格偏离(全部依照百分比传值)
        /// </summary>
        private string _PriceDeviation= string.Empty;
        public string PriceDeviation
        {
            get { return _PriceDeviation; }
            set
            {
                if (_PriceDeviation != value)
                {
                    _PriceDeviation = value;
                    this.OnPropertyChanged("PriceDeviation");
                }
            }
        }
        /// <summary>
        /// 数量
        /// </summary>
        private string _Qty = string.Empty;
        public string Qty
        {
            get { return _Qty; }
            set
            {
                if (_Qty != value)
                {
                    _Qty = value;
                    this.OnPropertyChanged("Qty");
                }
            }
        }
        /// <summary>
        /// 金额
        /// </summary>
        private string _Amt = string.Empty;
        public string Amt
        {
            get { return _Amt; }
            set
            {
                if (_Amt != value)
                {
                    _Amt = value;
                    this.OnPropertyChanged("Amt");
                }
            }
        }

        /// <summary>
        /// 风控提示方式(0:提醒1:拒绝:2拒绝且提醒)
        /// </summary>
        private string _NoticeType = string.Empty;
        public string NoticeType
        {
            get { return _NoticeType; }
            set
            {
                if (_NoticeType != value)
                {
                    _NoticeType = value;
                    // The NoticeType notification goes out first. The description refresh then
                    // raises NoticeTypeDesc only if its text actually changes.
                    this.OnPropertyChanged("NoticeType");
                    OnNoticTypeDescChanged();
                }
            }
        }

        /// <summary>
        /// Recomputed on every read; no PropertyChanged is raised under this name in this class.
        /// Any value other than the two helper keys yields an empty string.
        /// </summary>
        public string ManualTypeDesc
        {
            get
            {
                if (ManualType == RiskSettingAcctParamHelper.ManualTradeKey)
                {
                    return ResourcesHelper.GetResource("Res_OrdinaryTrading");
                }
                else if (ManualType == RiskSettingAcctParamHelper.ManualAlgoKey)
                {
                    return ResourcesHelper.GetResource("Res_AlgorithmicTrading");
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// NoticeType 的描述字段
        /// </summary>
        private string _NoticeTypeDesc = string.Empty;
        public string NoticeTypeDesc
        {
            get { return _NoticeTypeDesc; }
            set
            {
                if (_NoticeTypeDesc != value)
                {
                    _NoticeTypeDesc = value;
                    this.OnPropertyChanged("NoticeTypeDesc");
                }
            }
        }

        /// <summary>
        /// 当NoticType改变，NoticeTypeDesc会改变
        /// </summary>
        private void OnNoticTypeDescChanged()
        {
            // NoticeType is compared with enum member names as ToString returns them, for example
            // the text "All". Any other text, including an empty one, clears the description.
            if (this.NoticeType == RiskSettingAcctParamHelper.NoticeTypeEnum.All.ToString())
            {
                // The combined case joins the two resource texts with a comma.
                this.NoticeTypeDesc = ResourcesHelper.GetResource("Res_Remind") + "," + ResourcesHelper.GetResource("Res_Refuse");
            }
            else if (this.NoticeType == RiskSettingAcctParamHelper.NoticeTypeEnum.Remind.ToString())
            {
                this.NoticeTypeDesc = ResourcesHelper.GetResource("Res_Remind");
            }
            else if (this.NoticeType == RiskSettingAcctParamHelper.NoticeTypeEnum.Refuse.ToString())
            {
                this.NoticeTypeDesc = ResourcesHelper.GetResource("Res_Refuse");
            }
            else
            {
                this.NoticeTypeDesc = string.Empty;
            }
            
        }

        /// <summary>
        /// Key为当前对象的 子账户类型、子账户ID、ManualType、期货品种ID 的组合
        /// </summary>
        public string Key
        {
            // If SubAcctType or SubAcct fails the IsNullOrEmptyOrWhiteSpace check, the helper's
            // AllKey replaces the sub-account part. For example, type "1", id "A01", manual type
            // "2" and variety "V1" give "1_A01_2_V1". With id blank the result is AllKey followed
            // by "_2_V1".
            get
            {
                string @string;
                @string = !this.SubAcctType.IsNullOrEmptyOrWhiteSpace() && !this.SubAcct.IsNullOrEmptyOrWhiteSpace() ? $"{this.SubAcctType}_{this.SubAcct}" : RiskSettingAcctParamHelper.AllKey;

                return $"{@string}_{this.ManualType}_{this.FutureVariety}";
            }
        }

        /// <summary>
        /// 完全地拷贝对象
        /// </summary>
        /// <param name="riskItem"></param>
        public void CopyFrom(TradeRiskSettingItem riskItem)
        {
            // riskItem must not be null, because it is dereferenced without a check. NoticeType is
            // assigned last, which recomputes NoticeTypeDesc instead of copying it.
            this.ManualType = riskItem.ManualType;
            this.SubAcctType = riskItem.SubAcctType;
            this.SubAcct = riskItem.SubAcct;
            this.FutureVariety = riskItem.FutureVariety;
            
            this.PriceDeviation = riskItem.PriceDeviation;
            
            this.Qty = riskItem.Qty;
            this.Amt = riskItem.Amt;
            this.NoticeType = riskItem.NoticeType;
        }
    }
}
