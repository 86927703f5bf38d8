/*
 * Feeds the option trading quote list from one of two tabs. The options tab lists the code of
 * every commodity of type COM_TYPE_SO, and the optional tab uses the portfolio's own components
 * through the base class. Portfolio-driven refreshes and single additions or removals reach the
 * base only while the optional tab is selected, so they leave the options list alone.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class OptionTradeComponentHQListViewModel : PortfolioHQListViewModel
    {

        #region TabInfo
        public static string _TabOption { get { return "Res_Options"; } }
        public static string _TabZX { get { return "Res_Optional"; } }
        private string[] _TabList;
        public string[] TabList
        {
            get
            {
                return _TabList;
            }
            private set
            {
                if (_TabList != value)
                {
                    _TabList = value;
                    OnPropertyChanged("TabList");
                }
            }
        }

        private string _SelectedTab;
        public string SelectedTab
        {
            get
            {
                return _SelectedTab;
            }
            set
            {
                // Null is ignored and reselecting the current tab does nothing. The list is
                // rebuilt before the change is announced.
                if (_SelectedTab != value
                    && value != null)
                {
                    _SelectedTab = value;
                    SetHQListByExchangeFutureList();
                    OnPropertyChanged("SelectedTab");
                }
            }
        }
        #endregion

        public OptionTradeComponentHQListViewModel(string portfolioID)
            : base(portfolioID)
        {
            // No tab is selected yet, so portfolio-driven updates are ignored until the view picks
            // one.
            TabList = new string[] { _TabOption, _TabZX };
        }

        protected override void UpdateHQListWidthPortfolioComponents()
        {
            if (SelectedTab == _TabZX)  //自选
            {
                base.UpdateHQListWidthPortfolioComponents();
            }
            else
            {
                return;
            }
        }

        private void SetHQListByExchangeFutureList()
        {
            if (!string.IsNullOrEmpty(SelectedTab))
            {
                if (SelectedTab == _TabZX)  //自选
                {
                    UpdateHQListWidthPortfolioComponents();
                }
                else
                {
                    IList<string> symbolList = new List<string>();
                    // A full commodity snapshot is filtered to type COM_TYPE_SO, and the codes
                    // that remain become the list.
                    foreach (var commodity in CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity().ToList().Where(x=>x.m_strCommodityType==CATSBizBase.COM_TYPE_SO))
                    {
                        symbolList.Add(commodity.m_strCommodityCode);
                    }
                    this.UpdateHQList(symbolList);
                }
                // Lets WPF re-evaluate command states against the new list.
                CommandManager.InvalidateRequerySuggested();
            }
            else
            {
                // An empty tab name clears the list; the setter already turns away null.
                UpdateHQList(null);
            }
        }

        protected override void AddOrRemoveHQListItem(string symbol, bool justAdd)
        {
            if (SelectedTab == _TabZX)  //自选
            {
                base.AddOrRemoveHQListItem(symbol, justAdd);
            }
            else
            {
                return;
            }
        }
    }
}
