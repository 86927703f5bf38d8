/*
 * Holds one overnight order as a bindable row, plus a typed selection helper for lists of such
 * rows. GYQDInstanceViewModel mirrors the order's fields as change-notifying properties, and
 * AddGYQDViewModel reads its serial number and symbol when amending. Changing the account type
 * recomputes EstimateOrderTime, which, like PriceType, holds a resource key rather than resolved
 * text. GYQDSelectedManager hands its collection view and lock to ItemsSelectionManager and
 * returns the selected rows typed as GYQDInstanceViewModel.
 */
using System.Collections.Generic;
using System.Windows.Data;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ToTimeOrder
{
    public class GYQDInstanceViewModel : BaseViewModel, ISelectableItem
    {
        /// <summary>
        /// AddGYQDViewModel copies this number into the OvernightOrder it sends when amending,
        /// which is how the request names the existing order.
        /// </summary>
        int m_nSerialNo;			//	int	编号-自动累加（委托修改编号）
        private string m_sAcctType;			//	string	账户组别
        private string m_sAcctId;			//	string	账户号
        private string m_sSymbol;			//	string	合约
        private string m_sTradeSide;			//	string	买卖方向
        private int m_nQty;			//	int	数量
        private int m_nValidDays;			//	int	有效时间（委托有效天数）
        private double m_dblPrice;			//	double	委托价格
        private int m_nExcuteDays;			//	int	执行天数（执行窗口的天数）
        private string m_sIsEnd;			//	string	是否终结（0：未终结  1：已终结）
        private string m_sStatus;			//	string	委托状态（A:已申请，Y:确认，N:拒绝，R:撤销）
        private string m_sRemark;			//	string	备注
        private string m_sCreateDateTime;			//	string	创建时间（系统时间）
        private string m_sUpdateDateTime;			//	string	更新时间（系统时间）

        /// <summary>
        /// Like every property here, the setter raises PropertyChanged only when the value differs,
        /// so assigning the same data again stays silent.
        /// </summary>
        public int M_nSerialNo
        {
            get { return m_nSerialNo; }
            set
            {
                if (m_nSerialNo != value)
                {
                    m_nSerialNo = value;
                    OnPropertyChanged("M_nSerialNo");
                }
            }
        }

        public string M_sAcctType
        {
            get { return m_sAcctType; }
            set
            {
                if (m_sAcctType != value)
                {
                    m_sAcctType = value;
                    OnPropertyChanged("M_sAcctType");
                    // Recomputed after the notification and only on an actual change, so an
                    // instance whose account type is never assigned keeps EstimateOrderTime null.
                    UpdateEstimateOrderTime();
                }
            }
        }

        public string M_sAcctId
        {
            get { return m_sAcctId; }
            set
            {
                if (m_sAcctId != value)
                {
                    m_sAcctId = value;
                    OnPropertyChanged("M_sAcctId");
                }
            }
        }

        /// <summary>
        /// AddGYQDViewModel compares this symbol with the one the user enters to decide whether an
        /// amendment turns into a new order.
        /// </summary>
        public string M_sSymbol
        {
            get { return m_sSymbol; }
            set
            {
                if (m_sSymbol != value)
                {
                    m_sSymbol = value;
                    OnPropertyChanged("M_sSymbol");
                }
            }
        }

        public string M_sTradeSide
        {
            get { return m_sTradeSide; }
            set
            {
                if (m_sTradeSide != value)
                {
                    m_sTradeSide = value;
                    OnPropertyChanged("M_sTradeSide");
                }
            }
        }

        public int M_nQty
        {
            get { return m_nQty; }
            set
            {
                if (m_nQty != value)
                {
                    m_nQty = value;
                    OnPropertyChanged("M_nQty");
                }
            }
        }

        public int M_nValidDays
        {
            get { return m_nValidDays; }
            set
            {
                if (m_nValidDays != value)
                {
                    m_nValidDays = value;
                    OnPropertyChanged("M_nValidDays");
                }
            }
        }

        public double M_dblPrice
        {
            get { return m_dblPrice; }
            set
            {
                if (m_dblPrice != value)
                {
                    m_dblPrice = value;
                    OnPropertyChanged("M_dblPrice");
                }
            }
        }

        public int M_nExcuteDays
        {
            get { return m_nExcuteDays; }
            set
            {
                if (m_nExcuteDays != value)
                {
                    m_nExcuteDays = value;
                    OnPropertyChanged("M_nExcuteDays");
                }
            }
        }

        public string M_sIsEnd
        {
            get { return m_sIsEnd; }
            set
            {
                if (m_sIsEnd != value)
                {
                    m_sIsEnd = value;
                    OnPropertyChanged("M_sIsEnd");
                }
            }
        }

        public string M_sStatus
        {
            get { return m_sStatus; }
            set
            {
                if (m_sStatus != value)
                {
                    m_sStatus = value;
                    OnPropertyChanged("M_sStatus");
                }
            }
        }

        public string M_sRemark
        {
            get { return m_sRemark; }
            set
            {
                if (m_sRemark != value)
                {
                    m_sRemark = value;
                    OnPropertyChanged("M_sRemark");
                }
            }
        }

        public string M_sCreateDateTime
        {
            get { return m_sCreateDateTime; }
            set
            {
                if (m_sCreateDateTime != value)
                {
                    m_sCreateDateTime = value;
                    OnPropertyChanged("M_sCreateDateTime");
                }
            }
        }

        public string M_sUpdateDateTime
        {
            get { return m_sUpdateDateTime; }
            set
            {
                if (m_sUpdateDateTime != value)
                {
                    m_sUpdateDateTime = value;
                    OnPropertyChanged("M_sUpdateDateTime");
                }
            }
        }


        /// <summary>
        /// The default is a resource key, not displayed text, and nothing in this class changes it.
        /// </summary>
        string priceType = "Res_SpecifiedPrice";
        
        public string PriceType
        {
            get
            {
                return priceType;
            }
            set
            {
                if (priceType != value)
                {
                    priceType = value;
                    OnPropertyChanged("PriceType");
                }
            }
        }

        private bool isSelected;

        /// <summary>
        /// Bindable checked state of the row; GYQDSelectedManager collects rows through the base
        /// selection manager.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Starts true, and nothing in this class sets it to false.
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

        /// <summary>
        /// Holds the resource key chosen by UpdateEstimateOrderTime, or an empty string for account
        /// types it does not recognise.
        /// </summary>
        private string _EstimateOrderTime;
        /// <summary>
        /// 预计下单时间
        /// </summary>
        public string EstimateOrderTime
        {
            get { return _EstimateOrderTime; }
            set
            {
                if (_EstimateOrderTime != value)
                {
                    _EstimateOrderTime = value;

                    OnPropertyChanged("EstimateOrderTime");
                }
            }
        }

        /// <summary>
        /// Normal stock or credit accounts get "Res__1800OnTDay", fast stock or credit accounts get
        /// "Res__0830OnT1", and any other type gets an empty string. The normal test runs first, so
        /// an account type that both helpers accept would get the normal key.
        /// </summary>
        private void UpdateEstimateOrderTime()
        {
			if (Helper.WHelper.IsNormalStockAcct(M_sAcctType) || Helper.WHelper.IsNormalCreditAcct(M_sAcctType))
			{
				EstimateOrderTime = "Res__1800OnTDay";
			}
			else if (Helper.WHelper.IsFastStockAcct(M_sAcctType) || Helper.WHelper.IsFastCreditAcct(M_sAcctType))
			{
				EstimateOrderTime = "Res__0830OnT1";
			}
			else
			{
				EstimateOrderTime = string.Empty;
			}
		}
    }

    /// <summary>
    /// Thin typed wrapper over ItemsSelectionManager for lists of overnight-order rows.
    /// </summary>
    public class GYQDSelectedManager : ItemsSelectionManager
    {
        /// <summary>
        /// Passes the collection view and lock straight to the base class.
        /// </summary>
        public GYQDSelectedManager(CollectionView collectionView, object syncLock)
            : base(collectionView, syncLock)
        {
        }

        /// <summary>
        /// Returns the base class's selected items typed as GYQDInstanceViewModel.
        /// </summary>
        public IList<GYQDInstanceViewModel> GetCheckedItems()
        {
            return GetSelectedItems<GYQDInstanceViewModel>();
        }
    }

}
