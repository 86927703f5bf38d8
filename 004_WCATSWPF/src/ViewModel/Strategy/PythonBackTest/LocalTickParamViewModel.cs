/*
 * Holds the entry fields for a local tick position: an order model plus symbol, quantity and cost
 * text bound to the view. Quantity and cost are validated in their setters after the change
 * notification. Blank input shows a message, and non-numeric input shows a message and clears the
 * field. A symbol cleared in the order model triggers a warning through its SymbolChanged event.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSWPF.ViewModel.Trade;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    /// <summary>
    /// 本地行情模型
    /// </summary>
    public class LocalTickParamViewModel : BaseViewModel
    {
        #region 字段

        private OrderViewModel _order;
        private string _symbol;        //标的
        private string _num;           //数量
        private string _costPrice;          //成本

        #endregion 字段


        #region 构造函数

        /// <summary>
        /// Order is created here and never replaced, so this subscription stays attached for the
        /// view model's lifetime.
        /// </summary>
        public LocalTickParamViewModel()
        {
            Order = new OrderViewModel();
            Order.SymbolChanged += new EventHandler(_order_SymbolChanged);
        }

        /// <summary>
        /// Only warns when the order's symbol becomes blank; nothing is reset.
        /// </summary>
        private void _order_SymbolChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(Order.Symbol))
            {
                WPFMessageBox.Show(@"标的不能为空,请重新输入!", true);
                return;
            }
        }

        #endregion 构造函数

        #region 属性

        /// <summary>
        /// 委托模型
        /// </summary>
        public OrderViewModel Order
        {
            get { return _order; }
            private set
            {
                if (_order != value)
                {
                    _order = value;
                    OnPropertyChanged("Order");
                }
            }
        }

        public string symbol
        {
            get { return _symbol; }
            set
            {
                if (_symbol != value)
                {
                    _symbol = value;
                    OnPropertyChanged("symbol");
                }
            }
        }

        /// <summary>
        /// The change is raised before validation, so the view already holds an invalid value when
        /// the message appears.
        /// </summary>
        public string num
        {
            get { return _num; }
            set
            {
                if (_num != value)
                {
                    _num = value;
                    OnPropertyChanged("num");
                    if (string.IsNullOrWhiteSpace(num))
                    {
                        WPFMessageBox.Show("数量不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }

                    if (!IsNumeric(num))
                    {
                        WPFMessageBox.Show("数量必须为数值!", ResourcesHelper.GetResource("Res_Remind"), true);
                        // Clearing through the property re-enters this setter with an empty value.
                        // That raises the change again and also shows the "empty" message.
                        num = string.Empty;
                        return;
                    }
                }
            }
        }

        public string costPrice
        {
            get { return _costPrice; }
            set
            {
                if (_costPrice != value)
                {
                    _costPrice = value;
                    OnPropertyChanged("costPrice");
                    if (string.IsNullOrWhiteSpace(costPrice))
                    {
                        WPFMessageBox.Show("成本不能为空!", ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }

                    if (!IsNumeric(costPrice))
                    {
                        WPFMessageBox.Show("成本必须为数值!", ResourcesHelper.GetResource("Res_Remind"), true);
                        // As with num, this reset re-enters the setter and then reports the empty
                        // cost.
                        costPrice = string.Empty;
                        return;
                    }
                }
            }
        }
        #endregion 属性

        #region 方法

        /// <summary>
        /// Accepts only positive integers without a leading zero: "12" passes, while "012", "0" and
        /// "-3" fail.
        /// </summary>
        public static bool IsIntergerNonZero(string str)
        {
            if (!string.IsNullOrWhiteSpace(str))
            {
                return Regex.IsMatch(str, @"^[1-9]\d*$");
            }

            return false;
        }

        //匹配数值
        bool IsNumeric(string strNumber)
        {
            // Only reached from the setters after the blank check, so strNumber is never null
            // here. The first three patterns reject foreign characters and any text with two dots
            // or two minus signs.
            Regex notNumberRegex = new Regex("[^0-9.-]");
            Regex twoDotRegex = new Regex("[0-9]*[.][0-9]*[.][0-9]*");
            Regex twoMinusRegex = new Regex("[0-9]*[-][0-9]*[-][0-9]*");

            // "-1.5" and ".5" match the real pattern and "42" the integer pattern. "1.2.3" is
            // rejected earlier by the two-dot check.
            string realNumberString = @"^([-]|[.]|[-.]|[0-9])[0-9]*[.]*[0-9]+$";
            string intNumberString = @"^([-]|[0-9])[0-9]*$";
            Regex numberRegex = new Regex("(" + realNumberString + ")|(" + intNumberString + ")");
            return !notNumberRegex.IsMatch(strNumber)
                && !twoDotRegex.IsMatch(strNumber)
                && !twoMinusRegex.IsMatch(strNumber)
                && numberRegex.IsMatch(strNumber);
        }

        #endregion 方法
    }
}
