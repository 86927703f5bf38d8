/*
 * Holds the data items behind the whole-account option hedge add dialog: an underlying product
 * entry, base contract info, option contract info with position quantities, and call/put pairs.
 * OptionBaseInfo extends ContractBaseInfo and is built from a Commodity by copying its code and
 * name. OptionPairInfo groups a call and a put that share an end date and strike, and it sorts by
 * the option it displays. Apart from IsFutureContract, the settable properties raise change
 * notification only when the new value differs.
 */
using System;
using WCATSWPF.Common;
using CATSBizManager_CSharp;
using System.Windows.Threading;
using System.Windows;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    /// <summary>
    /// One selectable underlying product; the Underlying set in the constructor feeds
    /// SymbolWithName.
    /// </summary>
    public class OptionInfoViewModel : BaseViewModel
    {
        public OptionInfoViewModel(string underlying)
        {
            Underlying = underlying;
        }

        private string _Underlying = string.Empty;

        /// <summary>
        /// "0"表示所有的品种， 否则表示具体对应的品种
        /// 
        /// 参与构建合约列表、配对、不参与的合约的src是这个品种
        ///     其中配对、不参与的合约 代码对应 CodeNLH
        /// </summary>
        public string Underlying
        {
            get
            {
                return _Underlying;
            }
            set
            {
                if (_Underlying != value)
                {
                    _Underlying = value;
                    OnPropertyChanged("Underlying");
                }
            }
        }






        /// <summary>
        /// Computed on each read as the code, four spaces, then the name looked up for that code;
        /// no change notification is raised for it when Underlying changes.
        /// </summary>
        public string SymbolWithName
        {
            get
            {
                return Underlying + "    " + WCATSWPF.Helper.WHelper.GetCommodityName(Underlying);
            }
        }

    }

    /// <summary>
    /// A strike row pairing a call and a put with the same end date. DisplayInfo is the side used
    /// for sorting, and CompareTo reads it on both items, so it must be set before any sort.
    /// </summary>
    public class OptionPairInfo : BaseViewModel, ISelectableItem, IComparable<OptionPairInfo>
    {
        private double _StrikePrice;
        /// <summary>
        /// double 类型
        /// </summary>
        public double StrikePrice
        {
            get
            {
                return _StrikePrice;
            }
            set
            {
                if (_StrikePrice != value)
                {
                    _StrikePrice = value;
                    OnPropertyChanged("StrikePrice");
                }
            }
        }

        /// <summary>
        /// 买入期权合约信息
        /// </summary>
        private OptionBaseInfo _CallInfo;
        public OptionBaseInfo CallInfo
        {
            get
            {
                return _CallInfo;
            }
            set
            {
                if (_CallInfo != value)
                {
                    _CallInfo = value;
                    OnPropertyChanged("CallInfo");
                }
            }
        }

        /// <summary>
        /// 卖出期权合约信息
        /// </summary>
        private OptionBaseInfo _PutInfo;
        public OptionBaseInfo PutInfo
        {
            get
            {
                return _PutInfo;
            }
            set
            {
                if (_PutInfo != value)
                {
                    _PutInfo = value;
                    OnPropertyChanged("PutInfo");
                }
            }
        }

        /// <summary>
        /// 显示期权合约信息
        /// </summary>
        private OptionBaseInfo _DisplayInfo;
        public OptionBaseInfo DisplayInfo
        {
            get
            {
                return _DisplayInfo;
            }
            set
            {
                if (_DisplayInfo != value)
                {
                    _DisplayInfo = value;
                    OnPropertyChanged("DisplayInfo");
                }
            }
        }


        /// <summary>
        /// 到期日 格式yyMM
        /// </summary>
        private string _EndDate = string.Empty;
        public string EndDate
        {
            get
            {
                return _EndDate;
            }
            set
            {
                if (_EndDate != value)
                {
                    _EndDate = value;
                    OnPropertyChanged("EndDate");
                }
            }
        }

        private bool isSelected = false;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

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
        /// -1 means nothing is selected yet.
        /// </summary>
        private int _CurrentSelectedIndex = -1;
        public int CurrentSelectedIndex
        {
            get
            {
                return _CurrentSelectedIndex;
            }
            set
            {
                if (_CurrentSelectedIndex != value)
                {
                    _CurrentSelectedIndex = value;
                    OnPropertyChanged("CurrentSelectedIndex");
                }
            }
        }

        public OptionPairInfo(string endDate, double strikePrice)
        {
            EndDate = endDate;
            StrikePrice = strikePrice;
        }

        /// <summary>
        /// 显示的期权持仓量多的在前，少的在后
        /// 其次，显示的合约月份近的在前，远的在后
        /// 再其次，行权价低的在前，高的在后
        /// </summary>
        public int CompareTo(OptionPairInfo other)
        {
            // A larger DisplayInfo.CurrentQty sorts first; for example, 10 against 5 returns -1.
            if (DisplayInfo.CurrentQty > other.DisplayInfo.CurrentQty)
            {
                return -1;
            }
            else if (DisplayInfo.CurrentQty == other.DisplayInfo.CurrentQty)
            {
                // Equal quantities fall back to the end date read through ToInt(-1), then to the
                // strike. For example, "2406" against "2409" returns -1, so the nearer month comes
                // first; with equal end dates, a strike of 2.5 against 3.0 also returns -1.
                if (this.EndDate.ToInt(-1) > other.EndDate.ToInt(-1)) return 1;
                else if (this.EndDate == other.EndDate)
                {
                    return this.StrikePrice.CompareTo(other.StrikePrice);
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return 1;
            }
        }
    }

    /// <summary>
    /// Code and name shared by futures and option contracts.
    /// </summary>
    public class ContractBaseInfo : BaseViewModel
    {
        private string _ContractID = string.Empty;
        /// <summary>
        /// 代码
        /// </summary>
        public string ContractID
        {
            get
            {
                return _ContractID;
            }
            set
            {
                if (_ContractID != value)
                {
                    _ContractID = value;
                    OnPropertyChanged("ContractID");
                }
            }
        }

        private string _ContractName = string.Empty;
        /// <summary>
        /// 名称
        /// </summary>
        public string ContractName
        {
            get
            {
                return _ContractName;
            }
            set
            {
                if (_ContractName != value)
                {
                    _ContractName = value;
                    OnPropertyChanged("ContractName");
                }
            }
        }

        /// <summary>
        /// Display text of the code, two spaces and the name, computed on each read with no change
        /// notification of its own.
        /// </summary>
        public string ContractDesc
        {
            get
            {
                return ContractID + "  " + ContractName;
            }
        }

        /// <summary>
        /// 是期货合约
        /// </summary>
        public bool IsFutureContract
        {
            // Plain auto property; unlike the others, it raises no change notification.
            get;set;
        }

        /// <summary>
        /// 期货合约 和持仓合约界面的
        /// 持仓合约表示账户当前品种下没有持仓
        /// 持仓期权合约里显示的需要修改持仓量在持仓期权里没有持仓时，该合约表示持仓期权合约都没有出现
        /// 该类型时，构造方法直接从合约列表中获取
        /// </summary>
        public ContractBaseInfo()
        {

        }
    }

    /// <summary>
    /// 期权合约界面的
    /// 表示账户当前品种下有持仓期权合约，持仓期权合约里的合约也一定会于合约列表中出现，但是显示的信息有差别
    /// 该类型时，构造方法直接从合约列表中获取
    /// </summary>
    public class OptionBaseInfo : ContractBaseInfo, ISelectableItem
    {
        #region 公共属性
        /// <summary>
        /// The src product used when the contract was assembled; it is set from the constructor
        /// argument.
        /// </summary>
        private string _Underlying = string.Empty;
        /// <summary>
        /// 合约组装时的参数 src
        /// </summary>
        public string Underlying
        {
            get
            {
                return _Underlying;
            }
            set
            {
                if (_Underlying != value)
                {
                    _Underlying = value;
                    OnPropertyChanged("Underlying");
                }
            }
        }

        private OptionDirction _Direction;

        /// <summary>
        /// 看涨or看跌
        /// </summary>
        public OptionDirction Direction
        {
            get
            {
                return _Direction;
            }
            set
            {
                if (_Direction != value)
                {
                    _Direction = value;
                    OnPropertyChanged("Direction");
                }
            }
        }

        /// <summary>
        /// Current position quantity; OptionPairInfo.CompareTo sorts by it, largest first.
        /// </summary>
        private double _CurrentQty;
        /// <summary>
        /// 合约data
        /// </summary>
        public double CurrentQty
        {
            get
            {
                return _CurrentQty;
            }
            set
            {
                if (_CurrentQty != value)
                {
                    _CurrentQty = value;
                    OnPropertyChanged("CurrentQty");
                }
            }
        }



        /// <summary>
        /// Selection in the large contract list, kept apart from CurrentSelectedIndex.
        /// </summary>
        private bool isSelected = false;
        /// <summary>
        /// 合约界面上大列表上的选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        #endregion

        #region 持仓界面期权合约信息

        /// <summary>
        /// 组合数量
        /// </summary>
        private long _Qty =1;
        /// <summary>
        /// The holding-screen quantities Qty, QtyBuy, QtySell and QtyCovered all start at 1, not 0.
        /// </summary>
        public long Qty
        {
            get
            {
                return _Qty;
            }
            set
            {
                if (_Qty != value)
                {
                    _Qty = value;
                    OnPropertyChanged("Qty");
                }
            }
        }

        /// <summary>
        /// 现多
        /// </summary>
        private long _QtyBuy =1;
        public long QtyBuy
        {
            get
            {
                return _QtyBuy;
            }
            set
            {
                if (_QtyBuy != value)
                {
                    _QtyBuy = value;
                    OnPropertyChanged("QtyBuy");
                }
            }
        }

        /// <summary>
        /// 现空
        /// </summary>
        private long _QtySell = 1;
        public long QtySell
        {
            get
            {
                return _QtySell;
            }
            set
            {
                if (_QtySell != value)
                {
                    _QtySell = value;
                    OnPropertyChanged("QtySell");
                }
            }
        }

        private long _QtyCovered = 1;

        /// <summary>
        /// 备兑
        /// </summary>
        public long QtyCovered
        {
            get
            {
                return _QtyCovered;
            }
            set
            {
                if (_QtyCovered != value)
                {
                    _QtyCovered = value;
                    OnPropertyChanged("QtyCovered");
                }
            }
        }
        #endregion

        /// <summary>
        /// -1 means no row is selected yet.
        /// </summary>
        private int _CurrentSelectedIndex = -1;
        /// <summary>
        /// 各合约界面天下默认选中第一个
        /// </summary>
        public int CurrentSelectedIndex
        {
            get
            {
                return _CurrentSelectedIndex;
            }
            set
            {
                if (_CurrentSelectedIndex != value)
                {
                    _CurrentSelectedIndex = value;
                    OnPropertyChanged("CurrentSelectedIndex");
                }
            }
        }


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
        /// 合约列表界面和持仓合约界面的
        /// </summary>
        public OptionBaseInfo(string underlying, Commodity c)
        {
            // Only the code and name come from the Commodity; direction, quantities and selection
            // keep their defaults until a caller sets them.
            Underlying = underlying;
            ContractID = c.m_strCommodityCode;
            ContractName = c.m_strCommodityName;
        }

    }


}
