/*
 * Holds one margin-financing compact query result as a row for a list view. It keeps the compact's
 * values in auto-properties and derives display text for the postpone status and the stock name on
 * read. IsSelected and IsCurrentEditable raise change notifications only when their value actually
 * changes. A row is either built empty, or filled from a CreditCompact by copying that object's
 * public fields by name through MapperToModel.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Controls;
using WCATSWPF.Common;
using WCATSWPF.Common.Commands;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// The ISelectableItem contract is met through IsSelected below.
    /// </summary>
    public class RZRQAgreeQueryRspItemViewModel : BaseViewModel, ISelectableItem
    {
        public string m_nOpen_date       // 开仓日期
        {
            get; set;
        }
        public string m_strCompact_id       // 合约编码
        {
            get; set;
        }
        public string m_strClient_id        // 客户编码
        {
            get; set;
        }
        public string m_strFund_account     // 资金账户
        {
            get; set;
        }
        public string m_strMoney_type       // 币种
        {
            get; set;
        }
        public string m_strExchange_type    // 交易类别
        {
            get; set;
        }
        public string m_strStock_account    // 股东代码
        {
            get; set;
        }
        public string m_strStock_code       // 证券代码
        {
            get; set;
        }
        public double m_dblCrdt_ratio     // 担保物折扣比例
        {
            get; set;
        }
        public string m_nEntrust_no             // 委托编号
        {
            get;
            set;
        }
        public double m_dblEntrust_price        // 委托价格
        {
            get;
            set;
        }
        public double m_dblEntrust_amount       // 委托数量
        {
            get;
            set;
        }
        public double m_dblBusiness_amount      // 成交数量
        {
            get;
            set;
        }
        public double m_dblBusiness_balance     // 成交金额
        {
            get; set;
        }
        public double m_dblBusiness_fare        // 成交费用
        {
            get;
            set;
        }
        public string m_strCompact_type         // 合约类型
        {
            get;
            set;
        }
        public string m_strCompact_status       // 合约状态
        {
            get;
            set;
        }
        public double m_dblReal_compact_balance     // 实际发生金额
        {
            get;
            set;
        }
        public double m_dblReal_compact_amount      // 实际成交数量
        {
            get;
            set;
        }
        public double m_dblReal_compact_fare        // 实际发生费用
        {
            get;
            set;
        }
        public double m_dblReal_compact_interest    // 实际发生的应计利息
        {
            get;
            set;
        }
        public double m_dblRepaid_interest           // 已归还利息
        {
            get; set;
        }
        public double m_dblRepaid_amount            // 已归还数量
        {
            get;
            set;
        }
        public double m_dblRepaid_balance           // 已归还金额
        {
            get;
            set;
        }
        public double m_dblCompact_interest          // 合约应计利息
        {
            get; set;
        }
        public double m_dblUsed_bail_balance        // 已使用保证金
        {
            get;
            set;
        }
        public double m_dblYear_rate                // 年利率
        {
            get; set;
        }
        public int m_nRet_end_date           // 应了结日期
        {
            get; set;
        }
        public int m_nDate_clear             // 实际清算日期
        {
            get; set;
        }

        public string m_compact_postpone_status           // 展期申请状态 0=未处理,1=已处理,2=被否决
        {
            get; set;
        }

        /// <summary>
        /// Only the code "0" is turned into display text. Every other value, including "1", "2" or
        /// null, is passed through unchanged, so "2" still shows as "2".
        /// </summary>
        public string Compact_postpone_status
        {
            get
            {
                switch (m_compact_postpone_status)
                {
                    case "0":
                        return "可申请";
                    default:
                        return m_compact_postpone_status;
                }
            }
        }

        public string Stock_name
        {
            get
            {
                // The name is looked up again on every read and is not cached. A binding therefore
                // sees the current lookup result each time it refreshes.
                return WHelper.GetCommodityName(m_strStock_code);
            }
        }
        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Skipping equal values stops bindings from receiving change notifications that
                // carry no change.
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }

        }

        /// <summary>
        /// Rows start editable until a caller sets this to false.
        /// </summary>
        private bool isCurrentEditable = true;
        public bool IsCurrentEditable
        {
            get { return isCurrentEditable; }
            set
            {
                if (isCurrentEditable != value)
                {
                    isCurrentEditable = value;
                    OnPropertyChanged("IsCurrentEditable");
                }

            }

        }

        public RZRQAgreeQueryRspItemViewModel()
        {
        }

        /// <summary>
        /// Copies by reflection from the public fields of the source's runtime type into the public
        /// properties of D whose name matches exactly. Each field is checked against every
        /// property. When the types match, the value is assigned as it is; otherwise the field's
        /// ToString() result is assigned. In that case, a null field value throws, and so does a
        /// property that cannot take a string. Any exception is thrown on to the caller, and d is
        /// returned.
        /// </summary>
        public static D MapperToModel<D, S>(D d, S s)
        {
            try
            {
                var st = s.GetType();
                Type td = typeof(D);
                var fields = st.GetFields();
                foreach (var f in fields)
                {
                    foreach (var dp in td.GetProperties())
                    {
                        if (dp.Name == f.Name)
                        {
                            if (dp.PropertyType == f.FieldType)
                            {
                                dp.SetValue(d, f.GetValue(s), null);
                            }
                            else
                            {
                                dp.SetValue(d, f.GetValue(s).ToString(), null);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return d;
        }

        /// <summary>
        /// Properties with no same-named public field on the compact keep their defaults, so
        /// IsCurrentEditable stays true and IsSelected stays false.
        /// </summary>
        public RZRQAgreeQueryRspItemViewModel(CATSBizManager_CSharp.CreditCompact compact)
        {
            RZRQAgreeQueryRspItemViewModel.MapperToModel(this, compact);
        }
    }
}
