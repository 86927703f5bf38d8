/*
 * Builds the tab list of a personal page: account and asset tabs, a products tab for managers,
 * then an orders tab. Each tab creates its content lazily through a ContentGenerator. For managers
 * the products tab is made current at startup. While the default collection view's current item is
 * the products tab, a 60-second DispatcherTimer refreshes that tab's ManagerAuthorizeViewModelEx
 * content, and the timer pauses when another tab becomes current. Consultants also start a
 * TradeAccountAuthorizeStatusRefresher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Mine
{
	/// <summary>
	/// 我的视图模型
	/// </summary>
	public class PersonalViewModel : BaseViewModel
	{
		#region Tabs
		public IList<HeaderedContentViewModel> Tabs { get; private set; }
		private HeaderedContentViewModel _SelectedTab;
		public HeaderedContentViewModel SelectedTab
		{
			get { return _SelectedTab; }
			set
			{
				// Compares by identity, so assigning the same instance raises no notification.
				// Assigning null clears the selection, while LastSelectedTab keeps the previous
				// non-null tab.
				if (!ReferenceEquals(_SelectedTab, value))
				{
					_SelectedTab = value;
					OnPropertyChanged("SelectedTab");
					if (value != null)
					{
						LastSelectedTab = value;
					}
				}
			}
		}
		private HeaderedContentViewModel _LastSelectedTab;
		public HeaderedContentViewModel LastSelectedTab
		{
			get { return _LastSelectedTab; }
			private set
			{
				if (!ReferenceEquals(_LastSelectedTab, value))
				{
					_LastSelectedTab = value;
					OnPropertyChanged("LastSelectedTab");
				}
			}
		}
		#endregion
		#region StopThumbCommand
		private ICommand _StopThumbCommand;
		public ICommand StopThumbCommand
		{
			get
			{
				if (_StopThumbCommand == null)
				{
					_StopThumbCommand = new RelayCommand(param =>
					{
						// The parameter is the HorizontalStackCanvas whose thumb was released.
						// Each value from GetReArrangeIndexs is used as the old index of the tab
						// that goes into that slot.
						var hsc = param as DordeRo.Controls.HorizontalStackCanvas;
						if (hsc != null)
						{
							var indexs = hsc.GetReArrangeIndexs();
							if (indexs != null)
							{
								var currentItem = CollectionViewSource.GetDefaultView(this.Tabs).CurrentItem;
								// The new order is copied out first, because writing into Tabs
								// while reading from it would pick up entries that were already
								// replaced. Example: indexes [2, 0, 1] over tabs A, B, C give C,
								// A, B.
								var tabs = new List<HeaderedContentViewModel>();
								tabs.AddRange(indexs.Select(x => Tabs[x]));
								for (int i = 0; i < tabs.Count; i++)
								{
									Tabs[i] = tabs[i];
								}
								// Moves currency back to the tab that was current before the
								// replacements, so the same tab stays current after reordering.
								if (currentItem != null)
								{
									CollectionViewSource.GetDefaultView(this.Tabs).MoveCurrentTo(currentItem);
								}
							}
						}
					});
				}
				return _StopThumbCommand;
			}
		}
		#endregion
		#region 授权计时器
		private TradeAccountAuthorizeStatusRefresher _Refresher;
		private DispatcherTimer _AuthorizeViewModelTimer;
		/// <summary>
		/// The timer is created and started only on the first enable request. A disable request
		/// before that does nothing, and later calls only toggle IsEnabled.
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
						// Finds the products tab by its header on every tick, so the lookup still
						// works after the tabs are reordered.
						var model = this.Tabs.FirstOrDefault(x => (string)x.Header == _ProduceTitle);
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
		public string _ProduceTitle { get { return "Res_MyProducts"; } }
		public string _TradeOrderTitle { get { return "Res_MyOrder"; } }
		public PersonalViewModel()
		{
			Tabs = new ObservableCollection<HeaderedContentViewModel>
			{
				new TabHeaderedContentViewModel
				{
					Header = "Res_MyAccount",
					IconSource = "/WCATSWPF;component/Image/accounticon.png",
					AccentIconSource = "/WCATSWPF;component/Image/accounticonaccent.png",
					Generator = new ContentGenerator(() => new AccountViewModel())
				},
				new TabHeaderedContentViewModel
				{
					Header = "Res_MyAsset",
					IconSource = "/WCATSWPF;component/Image/asseticon.png",
					AccentIconSource = "/WCATSWPF;component/Image/asseticonaccent.png",
					Generator = new ContentGenerator(() => new AssetViewModelCollection())
				},
			};
			bool IsManager = CATSAccountInfoAdapter.GetCATSAccountInfo().IsManager;
			if (IsManager)
			{
				Tabs.Add(new TabHeaderedContentViewModel
				{
					Header = _ProduceTitle,
					IconSource = "/WCATSWPF;component/Image/producticon.png",
					AccentIconSource = "/WCATSWPF;component/Image/producticonaccent.png",
					Generator = new ContentGenerator(() => new ManagerAuthorizeViewModelEx())
				});
				// At this point the products tab is the last item, so this makes it current. The
				// orders tab is appended afterwards.
				CollectionViewSource.GetDefaultView(this.Tabs).MoveCurrentToPosition((this.Tabs.Count - 1));
			}
			Tabs.Add(new TabHeaderedContentViewModel
			{
				Header = _TradeOrderTitle,
				IconSource = "/WCATSWPF;component/Image/ordericon.png",
				AccentIconSource = "/WCATSWPF;component/Image/ordericonaccent.png",
				Generator = new ContentGenerator(() => new TradeOrderViewModelEx())
			});

			if (CATSAccountInfoAdapter.GetCATSAccountInfo().IsConsultant)
			{
				this._Refresher = new TradeAccountAuthorizeStatusRefresher();
				this._Refresher.StartRefresh();
			}
			// Keeps the timer tied to currency, so it runs only while the products tab is the
			// current item.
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
			// The handler above fires only on later changes, so the initial current item is
			// checked once here to start the timer for managers.
			var initialModel = CollectionViewSource.GetDefaultView(this.Tabs).CurrentItem as HeaderedContentViewModel;
			if (initialModel != null && (string)initialModel.Header == _ProduceTitle)
			{
				this.OperateAuthrozeTimer(true);
			}
		}
	}
}
