/*
 * Backs one leg of a ratio-of-futures-points order form. It holds the leg's side and the
 * hedge-flag, price-type and trade-side choices offered to the view, and it keeps the order's
 * account in step with an embedded account summary view model. The constructor sets the side
 * first, because the price and trade-side lists are built from it. It then wires two account
 * handlers: a change on the order pushes the account into the summary, and a change in the summary
 * copies its current account back into the order. When the summary does not end up on the order's
 * account, the order's account is cleared to empty strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.Common;
using System.Windows.Data;
using WCATSWPF.ViewModel.Trade.Future;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    public class RatioOfFuturesPointsTradeParamViewModelEx : RatioOfFuturesPointsTradeParamEx
    {
        /// <summary>
        /// Created once in the constructor as an overseas-futures summary that starts folded; its
        /// CurrentAccount is the source the order's account is copied from.
        /// </summary>
        public FutureAccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }

        public IEnumerable<string> _HedgeFlags;
        /// <summary>
        /// The change notice fires only when a different list instance is assigned, because
        /// interface-typed values are compared by reference; the constructor fills it with two flag
        /// codes.
        /// </summary>
        public IEnumerable<string> HedgeFlags
        {
            get => _HedgeFlags;
            set
            {
                if (_HedgeFlags != (value))
                {
                    _HedgeFlags = value;
                    OnPropertyChanged(nameof(HedgeFlags));
                }
            }
        }

        private CollectionView _PriceTypeListView;
        /// <summary>
        /// 价格方式列表，与借券相关的价格方式
        /// </summary>
        public CollectionView PriceTypeListView
        {
            get => _PriceTypeListView;
            private set
            {
                if (_PriceTypeListView != (value))
                {
                    _PriceTypeListView = value;

                    OnPropertyChanged(nameof(PriceTypeListView));
                }
            }
        }

        private CollectionView _PriceTypeListBDView;
        /// <summary>
        /// 价格方式列表，不为借券相关的价格方式
        /// </summary>
        public CollectionView PriceTypeListBDView
        {
            get => _PriceTypeListBDView;
            private set
            {
                if (_PriceTypeListBDView != (value))
                {
                    _PriceTypeListBDView = value;

                    OnPropertyChanged(nameof(PriceTypeListBDView));
                }
            }
        }

        /// <summary>
        /// Side of this leg; it must be set before UpdatePriceList and UpdateTradeSideList run,
        /// because both choose their lists from it.
        /// </summary>
        public bool IsBuy { get; set; } = true;

        /// <summary>
        /// 方向列表
        /// </summary>
        public IEnumerable<string> _TradeSideList;
        public IEnumerable<string> TradeSideList
        {
            get => _TradeSideList;
            private set
            {
                if (_TradeSideList != (value))
                {
                    _TradeSideList = value;

                    OnPropertyChanged(nameof(TradeSideList));
                }
            }
        }

        public string Title { get; set; } = string.Empty;

        public RatioOfFuturesPointsTradeParamViewModelEx(bool isBuy)
        {
            // Set before anything else so that the list builders at the end of the constructor see
            // the right side.
            IsBuy = isBuy;

            // Subscribed before the first account sync, so account changes on the order from here
            // on are mirrored into AccountComprehensiveInfo.
            AccountChanged += RatioOfFuturesPointsTradeParamViewModel_AccountChanged;

            AccountComprehensiveInfo = new FutureOverseaAccountComprehensiveInfoViewModel() { IsAccountFold = true };
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            // Seeds the order's account from the summary's current account, or with empty strings
            // if the summary has none.
            UpdateOrderAccountInfo();

            HedgeFlags = new List<string>
            {
                "1",
                "3"
            };

            UpdatePriceList();
            UpdateTradeSideList();
        }

        /// <summary>
        /// Pushes the order's Account and AcctType into the summary and then checks whether the
        /// summary ended up on that same account. If CurrentAccount is null, or differs in either
        /// field, the order's account is reset. Example: if the order is set to Account "A" and
        /// AcctType "T" and the summary's CurrentAccount is afterwards still null, the order falls
        /// back to ("", "").
        /// </summary>
        private void RatioOfFuturesPointsTradeParamViewModel_AccountChanged(object? sender, EventArgs e)
        {
            // 更新会账户综合信息
            AccountComprehensiveInfo.SetAccount(Account, AcctType);
            if (!((AccountComprehensiveInfo.CurrentAccount != null) && (AccountComprehensiveInfo.CurrentAccount.Account == Account)
                    && (AccountComprehensiveInfo.CurrentAccount.AcctType == AcctType)))
            {
                // 如果当前账户信息不在账户集合中，则将订单的账户信息置为空。
                SetAccount(string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// 更新委托价格类型列表
        /// </summary>
        private void UpdatePriceList()
        {
            List<string> priceTypes;
            // The sell and buy legs get different seven-entry code lists, which overlap in only
            // three codes.
            if (!IsBuy)
            {
                // 卖：委托价格类型
                priceTypes = new List<string>()
                {
                    "8",
                    "14",
                    "15",
                    "16",
                    "17",
                    "18",
                    "9"
                };
            }
            else
            {
                priceTypes = new List<string>()
                {
                    "8",
                    "9",
                    "10",
                    "11",
                    "12",
                    "13",
                    "14"
                };

            }

            // Both views are built from the same priceTypes list, and moving to position -1 leaves
            // no current item, so no price type is preselected until the user picks one.
            PriceTypeListView = new ListCollectionViewEx(priceTypes);
            PriceTypeListView.MoveCurrentToPosition(-1);

            PriceTypeListBDView = new ListCollectionViewEx(priceTypes);
            PriceTypeListBDView.MoveCurrentToPosition(-1);
        }

        /// <summary>
        /// 更新交易方向列表
        /// </summary>
        private void UpdateTradeSideList()
        {
            List<string> valuses;
            if (!IsBuy)
            {
                // 卖：[1-买;2-卖]
                valuses = new List<string>()
                {
                    "1",
                    "2",
                };
            }
            else
            {
                // 买 [1-买;2-卖]
                valuses = new List<string>()
                {
                    "1",
                    "2",
                };
            }

            // Both branches offer the same two codes; only the default selection on the next line
            // depends on IsBuy.
            TradeSideList = valuses;
            // Defaults the direction to this leg's side: "1" for a buy leg, "2" for a sell leg.
            TradeSide = IsBuy ? valuses[0] : valuses[1];
        }

        /// <summary>
        /// Runs when the summary's account selection changes and copies its new current account
        /// into the order.
        /// </summary>
        private void AccountComprehensiveInfo_AccountChanged(object? sender, EventArgs e)
        {
            UpdateOrderAccountInfo();
        }

        /// <summary>
        /// 更新委托账户信息
        /// </summary>
        private void UpdateOrderAccountInfo()
        {
            // A null CurrentAccount means the summary has no account, so the order's account is
            // cleared rather than left pointing at the previous one.
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                // 有关联的账户，从账户信息中更新委托账户信息到当前类中
                SetAccount(AccountComprehensiveInfo.CurrentAccount.Account, AccountComprehensiveInfo.CurrentAccount.AcctType);
            }
            else
            {
                SetAccount(string.Empty, string.Empty);
            }
        }
    }
}
