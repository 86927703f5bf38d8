/*
 * Order view model for the Fjy widgets that adds a PortfolioId with change notification and makes
 * IsAccountFellowSymbol return true for every account and symbol.
 */
using System.Windows;
using WCATSWPF.Helper;
using PaaSLib;

namespace WCATSWPF.ViewModel.Trade.Fjy
{
    /// <summary>
    /// FjyOrderViewModel
    /// </summary>
    public class FjyOrderViewModel : OrderViewModel
    {
        /// <summary>
        /// _PortfolioId
        /// </summary>
        private string _PortfolioId = string.Empty;

        /// <summary>
        /// PortfolioId
        /// </summary>
        public string PortfolioId
        {
            get => _PortfolioId; set
            {
                // The equality check suppresses notification when the same string is assigned
                // again.
                if (_PortfolioId != value)
                {
                    _PortfolioId = value;
                    OnPropertyChanged("PortfolioId");
                }
            }
        }

        /// <summary>
        /// IsAccountFellowSymbol
        /// </summary>
        /// <returns>有结果返回</returns>
        protected override bool IsAccountFellowSymbol()
        {
            return true;
        }
        /// <summary>
        /// 创建FjyOrderViewModel类的实例
        /// </summary>
        public FjyOrderViewModel()
        {
        }
    }
}
