/*
 * Builds the personal page as a FrameViewModelEx. It has tabs for account, assets, orders and
 * daily transaction statistics, plus a products tab for managers and an instructions tab for
 * managers or consultants, each creating its content lazily through a ContentGenerator. A change
 * of a tab's IsSelected hides or restores the layout of its generated content, and
 * SetLayoutVisible hides the current tab's layout. While the default view's current item is the
 * products tab, a 60-second DispatcherTimer refreshes its ManagerAuthorizeViewModelEx content. The
 * starting tab depends on the manager's count of unlogged accounts.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Threading;

using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Mine
{
	/// <summary>
	/// 我的视图模型
	/// </summary>
	public class PersonalViewModelEx : FrameViewModelEx
	{
		#region 授权计时器
		private TradeAccountAuthorizeStatusRefresher _Refresher;
		private DispatcherTimer _AuthorizeViewModelTimer;
		/// <summary>
		/// Creates and starts the timer on the first enable request. Disabling before that is a
		/// no-op, and later calls only flip IsEnabled.
		/// </summary>
		private void OperateAuthrozeTimer(bool bEnable)
		{
			if (this._AuthorizeViewModelTimer == null)
			{
				if (bEnable == true)
				{
					this._AuthorizeViewModelTimer = new System.Windows.Threading.DispatcherTimer();
					this._AuthorizeViewModelTimer.Interval = TimeSpan.FromSeconds(60);
					this._AuthorizeViewModelTimer.Tick += delegate (object sender, EventArgs arg)
					{
						// Looks up the products tab by header on each tick, casting every item to
						// HeaderedContentViewModel.
						var model = this.Tabs.FirstOrDefault(x => (string)(x as HeaderedContentViewModel).Header == _ProduceTitle) as HeaderedContentViewModel;
						model.DoGenerate();
						if (model == null)
							return;
						var vm = model.Content as ManagerAuthorizeViewModelEx;
						if (vm != null)
						{
							vm.Refresh();
						}
					};
					this._AuthorizeViewModelTimer.Start();
				}
				return;
			}
			this._AuthorizeViewModelTimer.IsEnabled = bEnable;
		}
		#endregion
		#region 销毁
		/// <summary>
		/// Reacts only to IsSelected, and only on tabs whose content has already been generated.
		/// Asset content is checked first and gets SetLayoutVisible(false) when deselected, while
		/// any other BaseViewModel gets LayoutInvisible. Both kinds call RecoverLayoutVisible when
		/// selected again.
		/// </summary>
		private void Tab_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsSelected")
			{
				var tab = sender as TabHeaderedContentViewModel;
				if (tab == null)
					return;
				if (tab.Content == null)
					return;
				if (tab.Content is AssetViewModelCollection)
				{
					var vm = tab.Content as AssetViewModelCollection;
					if (vm != null)
					{
						if (!tab.IsSelected)
						{
							vm.SetLayoutVisible(false);
							return;
						}
						vm.RecoverLayoutVisible();
					}
				}
				else if (tab.Content is BaseViewModel)
				{
					var vm = tab.Content as BaseViewModel;
					if (vm != null)
					{
						if (!tab.IsSelected)
						{
							vm.LayoutInvisible();
							return;
						}
						vm.RecoverLayoutVisible();
					}
				}
			}
		}
		/// <summary>
		/// Hides the layout of the current tab's content. Nothing here restores it;
		/// RecoverLayoutVisible is reached through Tab_PropertyChanged.
		/// </summary>
		public void SetLayoutVisible()
		{
			var tab = CollectionViewSource.GetDefaultView(this.Tabs).CurrentItem as TabHeaderedContentViewModel;
			if (tab == null)
				return;
			if (tab.Content == null)
				return;
			if (tab.Content is AssetViewModelCollection)
			{
				var vm = tab.Content as AssetViewModelCollection;
				if (vm != null)
				{
					vm.SetLayoutVisible(false);
				}
			}
			// This is a separate if rather than an else, so content that is both an
			// AssetViewModelCollection and a BaseViewModel receives both hide calls.
			if (tab.Content is BaseViewModel)
			{
				var vm = tab.Content as BaseViewModel;
				if (vm != null)
				{
					vm.LayoutInvisible();
				}
			}
		}
		#endregion
		public string _ProduceTitle { get { return "Res_MyProducts"; } }
		public string _TradeOrderTitle { get { return "Res_MyOrder"; } }
		public string _InstructionTitle { get { return "Res_MyInstructions"; } }
		public PersonalViewModelEx()
		{
			AppendTab(new TabHeaderedContentViewModel
			{
				Header = "Res_MyAccount",
				IconSource = "/WCATSWPF;component/Image/accounticon.png",
				AccentIconSource = "/WCATSWPF;component/Image/accounticonaccent.png",
				Generator = new ContentGenerator(() => new AccountViewModel())
			});
			AppendTab(new TabHeaderedContentViewModel
			{
				Header = "Res_MyAsset",
				IconSource = "/WCATSWPF;component/Image/asseticon.png",
				AccentIconSource = "/WCATSWPF;component/Image/asseticonaccent.png",
				Generator = new ContentGenerator(() => new AssetViewModelCollection())
			});
			bool IsManager = CATSAccountInfoAdapter.GetCATSAccountInfo().IsManager;
			if (IsManager)
			{
				AppendTab(new TabHeaderedContentViewModel
				{
					Header = _ProduceTitle,
					IconSource = "/WCATSWPF;component/Image/producticon.png",
					AccentIconSource = "/WCATSWPF;component/Image/producticonaccent.png",
					Generator = new ContentGenerator(() => new ManagerAuthorizeViewModelEx())
				});
			}
			AppendTab(new TabHeaderedContentViewModel
			{
				Header = _TradeOrderTitle,
				IconSource = "/WCATSWPF;component/Image/ordericon.png",
				AccentIconSource = "/WCATSWPF;component/Image/ordericonaccent.png",
				Generator = new ContentGenerator(() => new TradeOrderViewModelEx())
			});

			// The header comes from TransactionsStatisticsDaily.Name, and the content is built
			// with four null arguments.
			AppendTab(new TabHeaderedContentViewModel
			{
				Header = TransactionsStatisticsDaily.Name,
				IconSource = "/WCATSWPF;component/Image/statis.png",
				AccentIconSource = "/WCATSWPF;component/Image/statisaccent.png",
				Generator = new ContentGenerator(() => new TransactionsStatisticsDaily(null, null, null, null))
			});

			if (CATSAccountInfoAdapter.GetCATSAccountInfo().IsManagerOrConsultant)
			{
				AppendTab(new TabHeaderedContentViewModel
				{
					Header = _InstructionTitle,
					IconSource = "/WCATSWPF;component/Image/instruction.png",
					AccentIconSource = "/WCATSWPF;component/Image/instructionaccent.png",
					Generator = new ContentGenerator(() => new ManagerInstructionViewModel())
				});
			}

			var CurrentAccountInfo = CATSAccountInfoAdapter.GetCATSAccountInfo();
			#region 经理的未登录账户数目为0时，显示产品授权界面
			// A manager with no unlogged accounts starts on the products tab. Everyone else starts
			// on the first tab, the account tab.
			if (CurrentAccountInfo.IsManager && CATSAccountInfoAdapter.GetUnloginedAccounts().Count == 0)
			{
				this.SelectedTab = this.Tabs.FirstOrDefault(x => (string)(x as HeaderedContentViewModel).Header == _ProduceTitle) as HeaderedContentViewModel;
			}
			else
			{
				this.SelectedTab = this.Tabs.FirstOrDefault();
			}
			#endregion
			// Subscribes after the initial selection, so setting SelectedTab above does not pass
			// through Tab_PropertyChanged. The loop casts every item to
			// TabHeaderedContentViewModel, which matches every tab appended in this constructor.
			foreach (TabHeaderedContentViewModel tab in Tabs)
			{
				tab.PropertyChanged += Tab_PropertyChanged;
			}
			if (CATSAccountInfoAdapter.GetCATSAccountInfo().IsConsultant)
			{
				this._Refresher = new TradeAccountAuthorizeStatusRefresher();
				this._Refresher.StartRefresh();
			}
			// Attached after the initial selection, so the timer is switched only by later changes
			// of the current item.
			CollectionViewSource.GetDefaultView(this.Tabs).CurrentChanged += delegate (object o, EventArgs e)
			{
				var model = CollectionViewSource.GetDefaultView(this.Tabs).CurrentItem as HeaderedContentViewModel;
				if (model != null)
				{
					if ((string)model.Header == _ProduceTitle)
					{
						this.OperateAuthrozeTimer(true);
						return;
					}
				}
				this.OperateAuthrozeTimer(false);
			};
		}

		#region 重载
		private string _PersonTabTitle { get { return "Res_MyPortfolio"; } }

		/// <summary>
		/// Returns the fixed string "Res_MyPortfolio" as this page's header name.
		/// </summary>
		public override string GetHeaderName()
		{
			return _PersonTabTitle;
		}
		#endregion
	}
}
