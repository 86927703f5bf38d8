/*
 * Drives a portfolio page in two modes, current and history: it queries the account's client
 * holdings through the back-end adapter, turns each non-null item into a row, sums cost and profit
 * into totals and publishes rows through lock-guarded collection views. CheckedOrderText picks the
 * mode, and a debounced selection change or a tab switch runs the matching detail query for the
 * selected holding, such as assets, job records, profit charts, operation logs or credit
 * contracts. Skip flags stop repeat detail loads for one holding under auto update, and a
 * five-second timer reloads current holdings. Commands open modal dialogs that act on a holding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using LiveCharts;
using LiveCharts.Configurations;
using MessageBoxUtils;
using Microsoft.Win32;
using WCATSWPF.CATSAdapter;
using CATSBizManager_CSharp;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using static System.ResourcesHelper;
using System.Windows.Threading;
using WCATSWPF.Helper;
using WCATSWPF.Common;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
	public class MinePortfolioViewModel : PortfolioServiceBaseViewModel
	{
		/// <summary>
		/// SwitchOrderChanged compares both mode values verbatim, so the bound selector must supply
		/// exactly these strings. _SubsistText holds a resource key string and _HistoryText a
		/// literal, and any other value switches no mode.
		/// </summary>
		public const string _SubsistText = "Res_Subsist";
		public const string _HistoryText = "历史";
		/// <summary>
		/// Starts in current-holdings mode, and IsHisClientHold starts false to match.
		/// </summary>
		private string _CheckedOrderText = _SubsistText;
		public string CheckedOrderText
		{
			get => _CheckedOrderText;
			set
			{
				if (_CheckedOrderText != value)
				{
					// Null or empty values are dropped silently, so a cleared binding leaves the
					// current mode in place.
					if (string.IsNullOrEmpty(value) == true)
					{
						return;
					}
					_CheckedOrderText = value;
					OnPropertyChanged(nameof(CheckedOrderText));
					// The dispatcher is captured before the delay because the ContinueWith
					// continuation runs on a pool thread. SwitchOrderChanged is sent back to this
					// dispatcher about 100 ms after the change notification is raised.
					Dispatcher currentDispatcher = Dispatcher.CurrentDispatcher;
					Task.Delay(100).ContinueWith(x => currentDispatcher.BeginInvoke(() => SwitchOrderChanged(value)));
				}
			}
		}

		/// <summary>
		/// Current-mode totals keep the DefRnfValue placeholder until a load finds a non-zero sum.
		/// They drop back to it on an empty list, a failed query or a null account.
		/// </summary>
		UIPrice _TotalCostNetAsset = PortfolioServiceUtils.DefRnfValue;
		public UIPrice TotalCostNetAsset
		{
			get => _TotalCostNetAsset;
			set
			{
				UpdateProperty(ref _TotalCostNetAsset, value, nameof(TotalCostNetAsset));
			}
		}
		UIPrice _TotalPnl = PortfolioServiceUtils.DefRnfValue;
		public UIPrice TotalPnl
		{
			get => _TotalPnl;
			set
			{
				UpdateProperty(ref _TotalPnl, value, nameof(TotalPnl));
			}
		}
		UIPrice _TotalPnlRatio = PortfolioServiceUtils.DefRnfValue;
		public UIPrice TotalPnlRatio
		{
			get => _TotalPnlRatio;
			set
			{
				UpdateProperty(ref _TotalPnlRatio, value, nameof(TotalPnlRatio));
			}
		}
		/// <summary>
		/// Because it is static, every instance of this view model shares it. It serializes changes
		/// to _ClientHoldSource and is handed to SafeCreateView together with that collection.
		/// </summary>
		private static readonly object _SyncClientHoldInfoLock = new object();
		private ObservableCollection<ClientHoldingViewModel> _ClientHoldSource = new ObservableCollection<ClientHoldingViewModel>();
		public SyncNeedListCollecitonView ClientHoldInfoView { get; set; }

		UIPrice _HisTotalCostNetAsset = PortfolioServiceUtils.DefRnfValue;
		public UIPrice HisTotalCostNetAsset
		{
			get => _HisTotalCostNetAsset;
			set
			{
				UpdateProperty(ref _HisTotalCostNetAsset, value, nameof(HisTotalCostNetAsset));
			}
		}
		UIPrice _HisTotalPnl = PortfolioServiceUtils.DefRnfValue;
		public UIPrice HisTotalPnl
		{
			get => _HisTotalPnl;
			set
			{
				UpdateProperty(ref _HisTotalPnl, value, nameof(HisTotalPnl));
			}
		}
		UIPrice _HisTotalPnlRatio = PortfolioServiceUtils.DefRnfValue;
		public UIPrice HisTotalPnlRatio
		{
			get => _HisTotalPnlRatio;
			set
			{
				UpdateProperty(ref _HisTotalPnlRatio, value, nameof(HisTotalPnlRatio));
			}
		}
		/// <summary>
		/// Does the same for _HisClientHoldSource and the history totals, and is also shared across
		/// instances because it is static.
		/// </summary>
		private static readonly object _SyncHisClientHisHoldInfoLock = new object();
		private ObservableCollection<ClientHisHoldingViewModel> _HisClientHoldSource = new ObservableCollection<ClientHisHoldingViewModel>();
		public SyncNeedListCollecitonView HisClientHoldInfoView { get; set; }

		/// <summary>
		/// Guards _ClientAssetSource, which LoadClientAsset refills on the UI thread and
		/// SwitchTabChanged may clear.
		/// </summary>
		private static readonly object _SyncClientAssetLock = new object();
		private ObservableCollection<ClientAssetViewModel> _ClientAssetSource = new ObservableCollection<ClientAssetViewModel>();
		public SyncNeedListCollecitonView ClientAssetView { get; set; }

		/// <summary>
		/// Holds job records for the holding selected in current mode. It is cleared when the
		/// selection empties with nothing remembered, or when the remembered holding vanishes from
		/// a reload.
		/// </summary>
		PortfolioClientJobViewModel _ClientJobVM = new PortfolioClientJobViewModel();
		public PortfolioClientJobViewModel ClientJobVM
		{
			get => _ClientJobVM;
			set
			{
				UpdateProperty(ref _ClientJobVM, value, nameof(ClientJobVM));
			}
		}
		/// <summary>
		/// SwitchTabChanged and HisClientJobRefreshCommand fill these history job records from the
		/// current-mode holding, and SwitchHisTabChanged fills them from the history holding. Every
		/// SwitchOrderChanged call clears them.
		/// </summary>
		PortfolioClientJobViewModel _HisClientJobVM = new PortfolioClientJobViewModel();
		public PortfolioClientJobViewModel HisClientJobVM
		{
			get => _HisClientJobVM;
			set
			{
				UpdateProperty(ref _HisClientJobVM, value, nameof(HisClientJobVM));
			}
		}
		private string _QueryType;
		bool _FirstLoadQueryType = true;
		public string QueryType
		{
			get => _QueryType;
			set
			{
				// After a change, credit contracts are reloaded with the new query type about 100
				// ms later, on the dispatcher of the thread that set the value. This happens only
				// when a current-mode holding is selected and _FirstLoadQueryType is set.
				if (_QueryType != value)
				{
					_QueryType = value;
					OnPropertyChanged(nameof(QueryType));

					Dispatcher currentDispatcher = Dispatcher.CurrentDispatcher;
					Task.Delay(100).ContinueWith(x => currentDispatcher.BeginInvoke(() =>
					{
						if (CurrentSelecteClientHolding != null && _FirstLoadQueryType)
						{
							CreditContractVm.LoadCreditContract(CurrentSelecteClientHolding?.AcctType, CurrentSelecteClientHolding?.Acct, CurrentSelecteClientHolding?.VacId, "0", "0", QueryType, "0", "0");
						}
					}));
				}
			}
		}

		/// <summary>
		/// Defaults to true, but the refresh timer is not created until StartStopStatisTimer(true)
		/// runs, either through this setter or through a switch to current mode. The value also
		/// decides whether SwitchTabChanged sets the skip flags.
		/// </summary>
		bool _IsAutoUpdate = true;
		public bool IsAutoUpdate
		{
			get => _IsAutoUpdate;
			set
			{
				if (_IsAutoUpdate != value)
				{
					_IsAutoUpdate = value;
					StartStopStatisTimer(value);
					OnPropertyChanged(nameof(IsAutoUpdate));
				}
			}
		}
		private int _SelectedPortfolioIndex;
		private int _SelectedHisPortfolioIndex;
		/// <summary>
		/// Builds the three collection views before anything can load, each over its own collection
		/// with its own static lock. A stored configuration value of "1" turns product-name
		/// grouping on through the setter, which also schedules RefreshGroup and writes the value
		/// back.
		/// </summary>
		public MinePortfolioViewModel() : base()
		{
			ClientHoldInfoView = SyncNeedListCollecitonView.SafeCreateView(this._ClientHoldSource, _SyncClientHoldInfoLock);
			HisClientHoldInfoView = SyncNeedListCollecitonView.SafeCreateView(this._HisClientHoldSource, _SyncHisClientHisHoldInfoLock);
			ClientAssetView = SyncNeedListCollecitonView.SafeCreateView(this._ClientAssetSource, _SyncClientAssetLock);
			if (WCATSWPF.Helper.WHelper.GetConfigByKey(WCATSWPF.Const.SettingConst.GUI_Portfolio_ProdNameGroup_Check, "") == "1")
			{
				IsProdNameGroup = true;
			}
			ChartColorAssignment();
		}

		/// <summary>
		/// SwitchTabChanged runs before the change notification, so the new tab starts loading for
		/// the current selection as soon as the index changes.
		/// </summary>
		public int SelectedPortfolioIndex
		{
			get => _SelectedPortfolioIndex;
			set
			{
				if (_SelectedPortfolioIndex != value)
				{
					_SelectedPortfolioIndex = value;
					SwitchTabChanged(value);
					OnPropertyChanged(nameof(SelectedPortfolioIndex));
				}
			}
		}
		/// <summary>
		/// Follows the same pattern for the history tabs, through SwitchHisTabChanged.
		/// </summary>
		public int SelectedHisPortfolioIndex
		{
			get => _SelectedHisPortfolioIndex;
			set
			{
				if (_SelectedHisPortfolioIndex != value)
				{
					_SelectedHisPortfolioIndex = value;
					SwitchHisTabChanged(value);
					OnPropertyChanged(nameof(SelectedHisPortfolioIndex));
				}
			}
		}

		private bool _IsProdNameGroup;
		public bool IsProdNameGroup
		{
			get => _IsProdNameGroup;
			set
			{
				if (_IsProdNameGroup != value)
				{
					_IsProdNameGroup = value;
					OnPropertyChanged(nameof(IsProdNameGroup));
					// RefreshGroup waits about 50 ms and then runs on the application dispatcher,
					// while the choice is saved to configuration at once on the next statement.
					Task.Delay(50).ContinueWith(x => Application.Current.Dispatcher.BeginInvoke(() =>
					{
						RefreshGroup();
					}));
					WCATSWPF.Helper.WHelper.ModifyConfiguration(WCATSWPF.Const.SettingConst.GUI_Portfolio_ProdNameGroup_Check, this._IsProdNameGroup == true ? "1" : "0");
				}
			}
		}

		/// <summary>
		/// Rebuilds the grouping of the current holdings view under its sync object and inside
		/// DeferRefresh, so the view refreshes once when the using block ends. Existing groups are
		/// cleared first. With grouping on, rows are grouped by ProdName, and because ProdName is a
		/// live grouping property, a row moves between groups when its ProdName changes. A null
		/// view is skipped.
		/// </summary>
		private void RefreshGroup()
		{
			if (ClientHoldInfoView != null)
			{
				lock (ClientHoldInfoView.SyncObject)
				{
					using (ClientHoldInfoView.DeferRefresh())
					{
						ClientHoldInfoView.IsLiveGrouping = true;
						ClientHoldInfoView.GroupDescriptions.Clear();
						ClientHoldInfoView.LiveGroupingProperties.Clear();
						if (IsProdNameGroup == true)
						{
							ClientHoldInfoView.LiveGroupingProperties.Add(nameof(ClientHoldingViewModel.ProdName));
							PropertyGroupDescription groupDescription = new PropertyGroupDescription(nameof(ClientHoldingViewModel.ProdName));
							ClientHoldInfoView.GroupDescriptions.Add(groupDescription);
						}
					}
				}
			}
		}

		/// <summary>
		/// Holds debounce state for current-mode selection. OnCurrentSelectedChanged stamps
		/// _LatestSelectedClientHoldTime and arms the timer. LatestSelecteClientHolding remembers
		/// the last non-null selection, so reloads can reselect it by VacId and the skip flags can
		/// be kept or reset.
		/// </summary>
		private readonly object _TimerLock = new object();
		DispatcherTimer _ClientHoldSelectTimer;
		DateTime _LatestSelectedClientHoldTime = DateTime.MinValue;
		private ClientHoldingViewModel LatestSelecteClientHolding { get; set; }
		/// <summary>
		/// Creates the 20 ms dispatcher timer on the first enable and afterwards only toggles
		/// IsEnabled; a disable before creation does nothing. Once the tick's elapsed check on
		/// _LatestSelectedClientHoldTime passes, the timer queues SwitchTabChanged for the current
		/// tab and disables itself. Selection changes that keep restamping the time therefore keep
		/// postponing the tab query.
		/// </summary>
		private void OperatePortfolioSelectTimer(bool bEnable)
		{
			lock (_TimerLock)
			{
				if (null == _ClientHoldSelectTimer)
				{
					if (bEnable == true)
					{
						_ClientHoldSelectTimer = new DispatcherTimer();
						_ClientHoldSelectTimer.Interval = TimeSpan.FromMilliseconds(20);
						_ClientHoldSelectTimer.Tick += (sender, arg) =>
						{
							if ((DateTime.Now - _LatestSelectedClientHoldTime).Milliseconds >= 300)
							{
								Application.Current.Dispatcher.BeginInvoke(() =>
								{
									SwitchTabChanged(SelectedPortfolioIndex);
								});
								OperatePortfolioSelectTimer(false);
							}
						};
						_ClientHoldSelectTimer.Start();
					}
				}
				else
				{
					_ClientHoldSelectTimer.IsEnabled = bEnable;
				}
			}
		}

		private readonly object _TimerHisHoldLock = new object();
		DispatcherTimer _ClientHisHoldSelectTimer;
		DateTime _LatestSelectedClientHisHoldTime = DateTime.MinValue;
		/// <summary>
		/// A history-mode copy of the debounce above. It fires SwitchHisTabChanged for
		/// SelectedHisPortfolioIndex and uses its own lock, time stamp and timer.
		/// </summary>
		private void OperateHisHoldingSelectTimer(bool bEnable)
		{
			lock (_TimerHisHoldLock)
			{
				if (null == _ClientHisHoldSelectTimer)
				{
					if (bEnable == true)
					{
						_ClientHisHoldSelectTimer = new DispatcherTimer();
						_ClientHisHoldSelectTimer.Interval = TimeSpan.FromMilliseconds(20);
						_ClientHisHoldSelectTimer.Tick += (sender, arg) =>
						{
							if ((DateTime.Now - _LatestSelectedClientHisHoldTime).Milliseconds >= 300)
							{
								Application.Current.Dispatcher.BeginInvoke(() =>
								{
									SwitchHisTabChanged(SelectedHisPortfolioIndex);
								});
								OperateHisHoldingSelectTimer(false);
							}
						};
						_ClientHisHoldSelectTimer.Start();
					}
				}
				else
				{
					_ClientHisHoldSelectTimer.IsEnabled = bEnable;
				}
			}
		}

		/// <summary>
		/// This is the base hook for selection changes, and IsHisClientHold alone picks which
		/// branch runs.
		/// </summary>
		protected override void OnCurrentSelectedChanged()
		{
			if (IsHisClientHold == true)
			{
				// In history mode, a selection arms the debounced tab load. With no selection, job
				// records are cleared, both charts are hidden, and the log and contract panes are
				// emptied.
				if (CurrentSelecteClientHisHolding != null)
				{
					_LatestSelectedClientHisHoldTime = DateTime.Now;
					OperateHisHoldingSelectTimer(true);
				}
				else
				{
					HisClientJobVM.Clear();
					HisClientPnlVM.ShowChart = false;
					HisClientPnlRatioVM.ShowChart = false;
					HisClientOperateLog?.Clear();
					HisCreditContractVm?.Clear();
					HisCreditContractVm.Clear();
					HisClientOperateLog.Clear();
				}
				HisClientJobVM._VacId = CurrentSelecteClientHisHolding?.VacId;
			}
			else
			{
				if (CurrentSelecteClientHolding != null)
				{
					_LatestSelectedClientHoldTime = DateTime.Now;
					// A VacId different from the remembered one clears every skip flag, so each
					// flagged detail tab loads once for the new holding. Reselecting the same
					// holding keeps the flags and avoids refetching, as when a reload restores the
					// remembered holding by VacId.
					if (CurrentSelecteClientHolding?.VacId != LatestSelecteClientHolding?.VacId)
					{
						IsNoNeedAutoUpdatePnl = false;
						IsNoNeedAutoUpdateHisjob = false;
						IsNoNeedAutoUpdatePnlRatio = false;
						IsNoNeedAutoUpdateOperateLog = false;
						IsNoNeedAutoUpdateContract = false;
					}
					LatestSelecteClientHolding = CurrentSelecteClientHolding;
					OperatePortfolioSelectTimer(true);
				}
				else
				{
					// A null selection while a holding is still remembered leaves the panes
					// filled, so they keep their content if a reload restores that holding. Only
					// when nothing is remembered are assets, jobs, charts, contracts and logs
					// cleared.
					if (LatestSelecteClientHolding == null)
					{
						_ClientAssetSource.Clear();
						ClientJobVM.Clear();
						HisClientJobVM.Clear();

						ClientPnlVM.ShowChart = false;
						ClientPnlRatioVM.ShowChart = false;
						CreditContractVm.Clear();
						ClientOperateLog.Clear();
					}
				}
				ClientJobVM._VacId = CurrentSelecteClientHolding?.VacId;
				HisClientJobVM._VacId = CurrentSelecteClientHolding?.VacId;
			}

		}

		/// <summary>
		/// True in history mode. It chooses which selection, debounce timer and tab handler
		/// OnCurrentSelectedChanged uses, and which holding LoadClientPnl reads.
		/// </summary>
		bool _IsHisClientHold = false;
		public bool IsHisClientHold
		{
			get => _IsHisClientHold;
			set
			{
				UpdateProperty(ref _IsHisClientHold, value, nameof(IsHisClientHold));
			}
		}
		/// <summary>
		/// Applies a mode switch. Current mode restarts the refresh timer if auto update is on, and
		/// history mode pauses it. Each mode hides its charts when nothing is selected and then
		/// reloads its holdings. Any other text changes no mode, and history job records are
		/// cleared on every call whatever the text.
		/// </summary>
		private void SwitchOrderChanged(string orderText)
		{
			switch (orderText)
			{
				case _SubsistText:
					{
						IsHisClientHold = false;
						if (IsAutoUpdate)
						{
							StartStopStatisTimer(true);
						}
						if (CurrentSelecteClientHolding == null)
						{
							ClientPnlVM.ShowChart = false;
							ClientPnlRatioVM.ShowChart = false;
						}
						LoadClientHoldInfo();
					}
					break;
				case _HistoryText:
					{
						IsHisClientHold = true;
						if (IsAutoUpdate)
						{
							StartStopStatisTimer(false);
						}
						if (CurrentSelecteClientHisHolding == null)
						{
							HisClientPnlVM.ShowChart = false;
							HisClientPnlRatioVM.ShowChart = false;
						}
						LoadHisClientHoldInfo();
					}
					break;
			}
			HisClientJobVM.Clear();
		}

		protected override void OnCurrentAccountChanged()
		{
			// A null account clears both holding lists and both sets of totals under their locks.
			// Otherwise only the list of the active mode is reloaded.
			if (CurrentAccount == null)
			{
				lock (_SyncClientHoldInfoLock)
				{
					_ClientHoldSource.Clear();
					TotalCostNetAsset = PortfolioServiceUtils.DefRnfValue;
					TotalPnl = PortfolioServiceUtils.DefRnfValue;
					TotalPnlRatio = PortfolioServiceUtils.DefRnfValue;
				}
				lock (_SyncHisClientHisHoldInfoLock)
				{
					_HisClientHoldSource.Clear();
					HisTotalCostNetAsset = PortfolioServiceUtils.DefRnfValue;
					HisTotalPnl = PortfolioServiceUtils.DefRnfValue;
					HisTotalPnlRatio = PortfolioServiceUtils.DefRnfValue;
				}
			}
			else
			{
				if (IsHisClientHold == true)
				{
					LoadHisClientHoldInfo();
				}
				else
				{
					LoadClientHoldInfo();
				}
			}
			// The memory is cleared right after the load starts and before its results are
			// applied, so that load does not reselect a holding remembered from the previous
			// account.
			LatestSelecteClientHolding = null;
		}

		bool _IsQuerying = false;
		public bool IsQuerying
		{
			get => _IsQuerying;
			set
			{
				UpdateProperty(ref _IsQuerying, value, nameof(IsQuerying));
			}
		}
		//加载客户持仓数据
		public async void LoadClientHoldInfo()
		{
			if (CurrentAccount == null)
			{
				return;
			}
			IsQuerying = true;
			// ret and holdings are filled inside Task.Run and read in the continuation.
			// ContinueWith runs only after that task completes, so both are final when the UI step
			// reads them.
			CRetVal<List<ClientHoldingItem>> ret = new CRetVal<List<ClientHoldingItem>>();
			List<ClientHoldingViewModel> holdings = new List<ClientHoldingViewModel>();

			await Task.Run(async () =>
			{
				ret = await CATSDLIAwaitAdapter.QueryMarginClientHolding(CurrentAccount?.AcctType, CurrentAccount?.Account, "");
				// IsQuerying drops as soon as the reply arrives, before the rows are built.
				IsQuerying = false;
				if (ret?.nRetCode == 0 && ret?.retVal != null)
				{
					foreach (var item in ret.retVal)
					{
						if (item != null)
						{
							ClientHoldingViewModel holding = new ClientHoldingViewModel();
							PortfolioServiceUtils.CopyClientHolding(holding, item);
							holdings.Add(holding);
						}
					}

					// Totals are reset first and then rebuilt, skipping NaN values. For example,
					// CostNetAsset 1000 and NaN with Pnl 50 and 20 give cost 1000, pnl 70 and
					// ratio 0.07, which the "p2" format shows as 7.00%. A sum that comes out zero
					// leaves its placeholder in place.
					TotalCostNetAsset = PortfolioServiceUtils.DefRnfValue;
					TotalPnl = PortfolioServiceUtils.DefRnfValue;
					TotalPnlRatio = PortfolioServiceUtils.DefRnfValue;
					if (holdings.Count > 0)
					{
						double cost = 0;
						double pnl = 0;
						double ratio = 0;
						foreach (var item in holdings)
						{
							if (!double.IsNaN(item.CostNetAsset.Value))
							{
								cost += item.CostNetAsset.Value;
							}

							if (!double.IsNaN(item.Pnl.Value))
							{
								pnl += item.Pnl.Value;
							}
						}

						ratio = pnl / cost;

						if (ratio != 0)
						{
							TotalPnlRatio = new UIPrice(ratio, 0, "p2");
						}

						if (cost != 0)
						{
							TotalCostNetAsset = new UIPrice(cost, 0, "n2");
						}

						if (pnl != 0)
						{
							TotalPnl = new UIPrice(pnl, 0, "n2");
						}
					}
				}
			}).ContinueWith(x => Application.Current.Dispatcher.Invoke(new Action(() =>
			{
				if (ret?.nRetCode == 0 && ret?.retVal != null)
				{
					lock (_SyncClientHoldInfoLock)
					{
						_ClientHoldSource.Clear();
						_ClientHoldSource.AddRange(holdings);
						// Rows are new objects on every load, so the remembered holding is matched
						// by VacId, and the new row with that VacId becomes the selection. If no
						// row has that VacId, the memory and the job pane are cleared.
						if (LatestSelecteClientHolding != null)
						{
							if (holdings.FirstOrDefault(a => a.VacId == LatestSelecteClientHolding.VacId) != null)
							{
								CurrentSelecteClientHolding = holdings.FirstOrDefault(a => a.VacId == LatestSelecteClientHolding.VacId);
							}
							else
							{
								LatestSelecteClientHolding = null;
								ClientJobVM.Clear();
							}
						}
					}
				}
				else
				{
					// On a failed query or a null list, the rows and totals are cleared and the
					// return code and message are logged at debug level.
					lock (_SyncClientHoldInfoLock)
					{
						_ClientHoldSource.Clear();
					}
					TotalCostNetAsset = PortfolioServiceUtils.DefRnfValue;
					TotalPnl = PortfolioServiceUtils.DefRnfValue;
					TotalPnlRatio = PortfolioServiceUtils.DefRnfValue;
					WHelper.AppendEventLog(LogLevel.Debug, $"Biz QueryMarginClientHolding CB:{ret.nRetCode}_{ret.sErrorMsg}");
				}
			})));
		}

		//切换账户加载客户持仓数据
		public async void SwitchLoadClientHoldInfo(string vacid)
		{
			if (CurrentAccount == null)
			{
				return;
			}
			IsQuerying = true;
			var ret = await CATSDLIAwaitAdapter.QueryMarginClientHolding(CurrentAccount?.AcctType, CurrentAccount?.Account, "");
			IsQuerying = false;
			if (ret != null && ret.nRetCode == 0)
			{
				if (ret?.retVal != null)
				{
					List<ClientHoldingViewModel> holdings = new List<ClientHoldingViewModel>();
					foreach (var item in ret.retVal)
					{
						if (item != null)
						{
							ClientHoldingViewModel holding = new ClientHoldingViewModel();
							PortfolioServiceUtils.CopyClientHolding(holding, item);
							holdings.Add(holding);
						}
					}

					lock (_SyncClientHoldInfoLock)
					{
						_ClientHoldSource.Clear();
						TotalCostNetAsset = PortfolioServiceUtils.DefRnfValue;
						TotalPnl = PortfolioServiceUtils.DefRnfValue;
						TotalPnlRatio = PortfolioServiceUtils.DefRnfValue;
						_ClientHoldSource.AddRange(holdings);
						if (_ClientHoldSource.Count > 0)
						{
							double cost = 0;
							double pnl = 0;
							double ratio = 0;
							foreach (var item in _ClientHoldSource)
							{
								if (!double.IsNaN(item.CostNetAsset.Value))
								{
									cost += item.CostNetAsset.Value;
								}

								if (!double.IsNaN(item.Pnl.Value))
								{
									pnl += item.Pnl.Value;
								}
							}

							ratio = pnl / cost;

							if (ratio != 0)
							{
								TotalPnlRatio = new UIPrice(ratio, 0, "p2");
							}

							if (cost != 0)
							{
								TotalCostNetAsset = new UIPrice(cost, 0, "n2");
							}

							if (pnl != 0)
							{
								TotalPnl = new UIPrice(pnl, 0, "n2");
							}
						}
						if (_ClientHoldSource.FirstOrDefault(a => a.VacId == vacid) != null)
						{
							LatestSelecteClientHolding = _ClientHoldSource.FirstOrDefault(a => a.VacId == vacid);
							CurrentSelecteClientHolding = _ClientHoldSource.FirstOrDefault(a => a.VacId == vacid);
						}
						else
						{
							if (LatestSelecteClientHolding != null)
							{
								if (_ClientHoldSource.FirstOrDefault(a => a.VacId == LatestSelecteClientHolding.VacId) != null)
								{
									CurrentSelecteClientHolding = _ClientHoldSource.FirstOrDefault(a => a.VacId == LatestSelecteClientHolding.VacId);
								}
								else
								{
									LatestSelecteClientHolding = null;
									ClientJobVM.Clear();
								}
							}
						}
					}
				}
			}
			else
			{
				lock (_SyncClientHoldInfoLock)
				{
					_ClientHoldSource.Clear();
					TotalCostNetAsset = PortfolioServiceUtils.DefRnfValue;
					TotalPnl = PortfolioServiceUtils.DefRnfValue;
					TotalPnlRatio = PortfolioServiceUtils.DefRnfValue;
				}
				WHelper.AppendEventLog(LogLevel.Debug, $"Biz QueryMarginClientHolding CB:{ret.nRetCode}_{ret.sErrorMsg}");
			}
			// InvalidateRequerySuggested makes WPF re-evaluate CanExecute predicates, such as
			// those of the refresh commands below that depend on query flags.
			await Application.Current.Dispatcher.BeginInvoke(() =>
			{
				CommandManager.InvalidateRequerySuggested();
			});
		}

		//加载历史客户持仓数据
		public async void LoadHisClientHoldInfo()
		{
			if (CurrentAccount == null)
			{
				return;
			}
			IsQuerying = true;
			var ret = await CATSDLIAwaitAdapter.QueryMarginClientHisHolding(CurrentAccount.AcctType, CurrentAccount.Account, "");
			IsQuerying = false;
			if (ret != null && ret.nRetCode == 0)
			{
				if (ret?.retVal != null)
				{
					List<ClientHisHoldingViewModel> holdings = new List<ClientHisHoldingViewModel>();
					foreach (var item in ret.retVal)
					{
						if (item != null)
						{
							ClientHisHoldingViewModel holding = new ClientHisHoldingViewModel();
							PortfolioServiceUtils.CopyClientHisHolding(holding, item);
							holdings.Add(holding);
						}
					}

					lock (_SyncHisClientHisHoldInfoLock)
					{
						_HisClientHoldSource.Clear();
						HisTotalCostNetAsset = PortfolioServiceUtils.DefRnfValue;
						HisTotalPnl = PortfolioServiceUtils.DefRnfValue;
						HisTotalPnlRatio = PortfolioServiceUtils.DefRnfValue;
						_HisClientHoldSource.AddRange(holdings);
						if (_HisClientHoldSource.Count > 0)
						{
							double cost = 0;
							double pnl = 0;
							double ratio = 0;
							foreach (var item in _HisClientHoldSource)
							{
								if (!double.IsNaN(item.InitAmt.Value))
								{
									cost += item.InitAmt.Value;
								}

								if (!double.IsNaN(item.TotalPnl.Value))
								{
									pnl += item.TotalPnl.Value;
								}
							}

							ratio = pnl / cost;
							if (ratio != 0)
							{
								HisTotalPnlRatio = new UIPrice(ratio, 0, "p2");
							}

							if (cost != 0)
							{
								HisTotalCostNetAsset = new UIPrice(cost, 0, "n2");
							}

							if (pnl != 0)
							{
								HisTotalPnl = new UIPrice(pnl, 0, "n2");
							}
						}
					}
				}
			}
			else
			{
				lock (_SyncHisClientHisHoldInfoLock)
				{
					_HisClientHoldSource.Clear();
					HisTotalCostNetAsset = PortfolioServiceUtils.DefRnfValue;
					HisTotalPnl = PortfolioServiceUtils.DefRnfValue;
					HisTotalPnlRatio = PortfolioServiceUtils.DefRnfValue;
					MessageBoxUtils.WPFMessageBox.Show("组合历史信息查询失败:" + $"[{ret?.nRetCode}]{ret?.sErrorMsg}", GetResource("Res_Remind"), true);
				}
			}
			await Application.Current.Dispatcher.BeginInvoke(() =>
			{
				CommandManager.InvalidateRequerySuggested();
			});
		}


		bool _IsAssetQuering = false;
		public bool IsAssetQuering
		{
			get => _IsAssetQuering;
			set
			{
				UpdateProperty(ref _IsAssetQuering, value, nameof(IsAssetQuering));
			}
		}
		/// <summary>
		/// Loads assets for one holding identified by acctType, acct and vacId. The rows are built
		/// on a pool thread and applied on the UI thread.
		/// </summary>
		public async void LoadClientAsset(string acctType, string acct, string vacId)
		{
			IsAssetQuering = true;
			CRetVal<List<ClientAssetItem>> ret = new CRetVal<List<ClientAssetItem>>();
			List<ClientAssetViewModel> assets = new List<ClientAssetViewModel>();
			await Task.Run(async () =>
			{
				ret = await CATSDLIAwaitAdapter.QueryClientAsset(acctType, acct, vacId);
				IsAssetQuering = false;
				if (ret?.nRetCode == 0 && ret?.retVal != null)
				{
					foreach (var item in ret.retVal)
					{
						if (item != null)
						{
							ClientAssetViewModel asset = new ClientAssetViewModel();
							PortfolioServiceUtils.CopyClientAsset(asset, item);
							assets.Add(asset);
						}
					}
				}
			}).ContinueWith(o => Application.Current.Dispatcher.Invoke(new Action(() =>
			{
				if (ret?.nRetCode == 0 && ret?.retVal != null)
				{
					lock (_SyncClientAssetLock)
					{
						_ClientAssetSource.Clear();
						// Rows are added only if the current selection still has the requested
						// vacId. A reply that arrives after another holding was picked therefore
						// leaves the asset list empty rather than showing the wrong holding.
						if (CurrentSelecteClientHolding?.VacId == vacId)
						{
							_ClientAssetSource.AddRange(assets);
						}
					}
				}
				else
				{
					lock (_SyncClientAssetLock)
					{
						_ClientAssetSource.Clear();
					}
					WHelper.AppendEventLog(LogLevel.Debug, $"Biz QueryClientAsset CB:{ret.nRetCode}_{ret.sErrorMsg}");
				}
			})));
			// Runs after the continuation's Invoke has finished, so CanExecute is re-evaluated
			// with IsAssetQuering already false.
			await Application.Current.Dispatcher.BeginInvoke(() =>
			{
				CommandManager.InvalidateRequerySuggested();
			});
		}

		#region 操作命令

		RelayCommand _AdjustLeverCommand;
		public ICommand AdjustLeverCommand
		{
			get
			{
				if (_AdjustLeverCommand == null)
				{
					// Opens the manage dialog modally for the row passed as the command parameter.
					// ShowDialog blocks until the dialog closes, which happens on RequestClose or
					// ExecetePlanSucceed; success here triggers no holdings reload.
					_AdjustLeverCommand = new RelayCommand(param =>
					{
						var clYw = new MinePortfolioManageViewModel(param as ClientHoldingViewModel);
						var window = new DefaultWindow
						{
							Title = "Res_Manage",
							ShowInTaskbar = false,
							ResizeMode = ResizeMode.CanResizeWithGrip,
							WindowStartupLocation = WindowStartupLocation.CenterOwner,
							Owner = Application.Current.MainWindow,
							Width = LocalizationHelper.Singleton.IsZh ? 650 : 650,
							Padding = new Thickness(0, 0, 0, 0),
							Height = 700,
							Content = clYw,

						};
						window.Loaded += (o, e) =>
						{

						};
						clYw.RequestClose += (o, e) =>
						{
							window.Close();
						};
						clYw.ExecetePlanSucceed += (o, e) =>
						{
							window.Close();
						};
						window.ShowDialog();
					});
				}
				return _AdjustLeverCommand;
			}
		}

		RelayCommand _SetExtendCommand;
		public ICommand SetExtendCommand
		{
			get
			{
				if (_SetExtendCommand == null)
				{
					_SetExtendCommand = new RelayCommand(param =>
					{
						var clYw = new DoPorfolioExtendViewModel(param as ClientHoldingViewModel);
						var window = new DefaultWindow
						{
							Title = GetResource("Res_SetExtensionLabel"),
							ShowInTaskbar = false,
							ResizeMode = ResizeMode.NoResize,
							WindowStartupLocation = WindowStartupLocation.CenterOwner,
							Owner = Application.Current.MainWindow,
							Width = LocalizationHelper.Singleton.IsZh ? 380 : 480,
							Height = 180,
							Content = clYw,
						};
						window.Loaded += (o, e) =>
						{

						};
						clYw.RequestClose += (o, e) =>
						{
							window.Close();
						};
						// A successful extension reloads holdings but leaves the window open; only
						// RequestClose closes it.
						clYw.SetExtendSucceed += (o, e) =>
						{
							LoadClientHoldInfo();
						};
						window.ShowDialog();
					});
				}
				return _SetExtendCommand;
			}
		}

		RelayCommand _SetLeverCommand;
		public ICommand SetLeverCommand
		{
			get => _SetLeverCommand ?? (_SetLeverCommand = new RelayCommand(param =>
			{
				var clYw = new SetCustomizedProdLeverViewModel(param as ClientHoldingViewModel);
				var window = new DefaultWindow
				{
					Title = GetResource("Res_ModifyLeverageRatio"),
					ShowInTaskbar = false,
					ResizeMode = ResizeMode.NoResize,
					WindowStartupLocation = WindowStartupLocation.CenterOwner,
					Owner = Application.Current.MainWindow,
					Width = LocalizationHelper.Singleton.IsZh ? 380 : 480,
					Height = 230,
					Content = clYw,
				};
				window.Loaded += (o, e) =>
				{

				};
				clYw.RequestClose += (o, e) =>
				{
					window.Close();
				};
				// Follows the same shape as SetExtendCommand: a successful lever change reloads
				// holdings and leaves the dialog open until it asks to close.
				clYw.SetProdLeverSucceed += (o, e) =>
				{
					LoadClientHoldInfo();
				};
				window.ShowDialog();
			}));
		}

		RelayCommand _ExitPortfolioCommand;
		public ICommand ExitPortfolioCommand
		{
			get => _ExitPortfolioCommand ??
					(_ExitPortfolioCommand = new RelayCommand(param =>
					{
						ClientHoldingViewModel clientHolding = param as ClientHoldingViewModel;

						var Vm = new PortfolioPlanClose(clientHolding);
						var window = new DefaultWindow
						{
							Title = GetResource("Res_SellLeverageIndex"),
							ShowInTaskbar = false,
							ResizeMode = ResizeMode.CanResizeWithGrip,
							WindowStartupLocation = WindowStartupLocation.CenterOwner,
							Owner = Application.Current.MainWindow,
							Width = LocalizationHelper.Singleton.IsZh ? 730 : 730,
							Height = 580,
							Content = Vm,
						};
						window.Loaded += (o, e) =>
						{

						};
						// A successful close plan reloads holdings.
						Vm.ExecetePlanSucceed += (o, e) =>
						{
							LoadClientHoldInfo();
						};
						Vm.RequestClose += (o, e) =>
						{
							window.Close();
							Vm.UnSubMDs();
						};
						// UnSubMDs is hooked to both RequestClose and Closed, so it is reached
						// however the window closes. After RequestClose it runs twice, because
						// Close raises Closed.
						window.Closed += (o, e) =>
						{
							Vm.UnSubMDs();
						};
						window.ShowDialog();
					}));
		}

		/// <summary>
		/// These are the skip flags for the current-mode detail tabs. While auto update is on, a
		/// tab that loads while the selection still has the remembered VacId sets its flag, and
		/// later triggers for that holding skip the query. OnCurrentSelectedChanged clears all of
		/// them when the VacId changes. The flags are not set while auto update is off, and the
		/// asset and job tabs have none.
		/// </summary>
		bool IsNoNeedAutoUpdateHisjob = false;
		bool IsNoNeedAutoUpdatePnl = false;
		bool IsNoNeedAutoUpdatePnlRatio = false;
		bool IsNoNeedAutoUpdateOperateLog = false;
		bool IsNoNeedAutoUpdateContract = false;
		private void SwitchTabChanged(int index)
		{
			switch (index)
			{
				case SelectClientAssetIndex:
					//查询指定客户资产
					if (CurrentSelecteClientHolding != null && IsHisClientHold == false)
					{
						// Assets are queried only for VacStatus "1" or "2"; any other status
						// empties the asset list. The asset tab does nothing in history mode.
						if (CurrentSelecteClientHolding.VacStatus == "1" || CurrentSelecteClientHolding.VacStatus == "2")
						{
							LoadClientAsset(CurrentSelecteClientHolding.AcctType, CurrentSelecteClientHolding.Acct, CurrentSelecteClientHolding.VacId);
						}
						else
						{
							_ClientAssetSource.Clear();
						}
					}
					break;
				case SelectClientJobIndex:
					//客户的委托流水查询
					if (CurrentSelecteClientHolding != null)
					{
						ClientJobVM.LoadClientJob(CurrentSelecteClientHolding.AcctType, CurrentSelecteClientHolding.Acct, "", "",
							CurrentSelecteClientHolding.ProdCode, CurrentSelecteClientHolding.VacId, "", false);
					}
					break;
				case SelectHisClientJobIndex:
					//客户的历史委托流水查询
					if (CurrentSelecteClientHolding != null && !IsNoNeedAutoUpdateHisjob)
					{
						HisClientJobVM.LoadClientJob(CurrentSelecteClientHolding.AcctType, CurrentSelecteClientHolding.Acct, "", "",
							CurrentSelecteClientHolding.ProdCode, CurrentSelecteClientHolding.VacId, "", true);
					}
					if (IsAutoUpdate)
					{
						if (CurrentSelecteClientHolding?.VacId == LatestSelecteClientHolding?.VacId)
						{
							IsNoNeedAutoUpdateHisjob = true;
						}
					}
					break;
				case SelectClientPnlIndex:
					//客户损益
					if (CurrentSelecteClientHolding != null && !IsNoNeedAutoUpdatePnl)
					{
						LoadClientPnl();
					}
					if (IsAutoUpdate)
					{
						if (CurrentSelecteClientHolding?.VacId == LatestSelecteClientHolding?.VacId)
						{
							IsNoNeedAutoUpdatePnl = true;
						}
					}
					break;
				case SelectClientPnlRatioIndex:
					//客户损益
					if (CurrentSelecteClientHolding != null && !IsNoNeedAutoUpdatePnlRatio)
					{
						LoadClientPnl();
					}
					if (IsAutoUpdate)
					{
						if (CurrentSelecteClientHolding?.VacId == LatestSelecteClientHolding?.VacId)
						{
							IsNoNeedAutoUpdatePnlRatio = true;
						}
					}
					break;
				case SelectOperateLogIndex:
					//客户操作流水日志
					if (CurrentSelecteClientHolding != null && !IsNoNeedAutoUpdateOperateLog)
					{
						// If the start date is not before the end date, a message is shown and the
						// method returns before the skip flag is touched, so the next trigger
						// tries again.
						if (DateTime.Compare(StartDate, EndDate) >= 0)
						{
							MessageBoxUtils.WPFMessageBox.Show("开始日期必须小于结束日期", GetResource("Res_Remind"), true);
							return;
						}
						ClientOperateLog.LoadClientOperateLog(CurrentSelecteClientHolding?.AcctType, CurrentSelecteClientHolding?.Acct,
							CurrentSelecteClientHolding?.ProdCode, CurrentSelecteClientHolding?.VacId,
							StartDate.ToString("yyyyMMdd"), EndDate.ToString("yyyyMMdd"));
					}
					if (IsAutoUpdate)
					{
						if (CurrentSelecteClientHolding?.VacId == LatestSelecteClientHolding?.VacId)
						{
							IsNoNeedAutoUpdateOperateLog = true;
						}
					}
					break;
				case SelectContractIndex:
					//客户负债合约
					if (CurrentSelecteClientHolding != null && !IsNoNeedAutoUpdateContract)
					{
						// Current-mode contracts pass "0" for both dates and filter by QueryType
						// instead of the date range.
						CreditContractVm.LoadCreditContract(CurrentSelecteClientHolding?.AcctType, CurrentSelecteClientHolding?.Acct,
							CurrentSelecteClientHolding?.VacId, "0", "0", QueryType, "0", "0");
					}
					if (IsAutoUpdate)
					{
						if (CurrentSelecteClientHolding?.VacId == LatestSelecteClientHolding?.VacId)
						{
							IsNoNeedAutoUpdateContract = true;
						}
					}
					break;
			}
		}

		/// <summary>
		/// History tabs have no skip flags, so every debounced selection or tab switch queries
		/// again. Both profit tabs share LoadClientPnl, which picks the chart by
		/// SelectedHisPortfolioIndex.
		/// </summary>
		private void SwitchHisTabChanged(int index)
		{
			switch (index)
			{
				case SelectHisHoldingClientJobIndex:
					//客户的历史委托流水查询
					if (CurrentSelecteClientHisHolding != null)
					{
						// History job records pass an empty product code, unlike the current-mode
						// call, which passes the holding's ProdCode.
						HisClientJobVM.LoadClientJob(CurrentSelecteClientHisHolding.AcctType, CurrentSelecteClientHisHolding.Acct, "", "",
							"", CurrentSelecteClientHisHolding.VacId, "", true);
					}

					break;
				case SelectHisClientPnlIndex:
				case SelectHisClientPnlRatioIndex:
					//客户损益
					if (CurrentSelecteClientHisHolding != null)
					{
						LoadClientPnl();
					}
					break;
				case SelectHisOperateLogIndex:
					//客户操作流水日志
					if (CurrentSelecteClientHisHolding != null)
					{
						if (DateTime.Compare(StartDate, EndDate) >= 0)
						{
							MessageBoxUtils.WPFMessageBox.Show(GetResource("Res_TheStartDateMustBeBeforeTheEndDate"), GetResource("Res_Remind"), true);
							return;
						}
						HisClientOperateLog.LoadClientOperateLog(CurrentSelecteClientHisHolding?.AcctType, CurrentSelecteClientHisHolding?.Acct,
							"", CurrentSelecteClientHisHolding?.VacId, StartDate.ToString("yyyyMMdd"), EndDate.ToString("yyyyMMdd"));
					}
					break;
				case SelectHisContractIndex:
					//客户负债合约
					if (CurrentSelecteClientHisHolding != null)
					{
						// History contracts are bounded by StartDate and EndDate formatted as
						// yyyyMMdd, so the same date check guards them.
						if (DateTime.Compare(StartDate, EndDate) >= 0)
						{
							MessageBoxUtils.WPFMessageBox.Show(GetResource("Res_TheStartDateMustBeBeforeTheExpirationDate"), GetResource("Res_Remind"), true);
							return;
						}
						HisCreditContractVm.LoadCreditContract(CurrentSelecteClientHisHolding?.AcctType, CurrentSelecteClientHisHolding?.Acct,
							CurrentSelecteClientHisHolding?.VacId, StartDate.ToString("yyyyMMdd"), EndDate.ToString("yyyyMMdd"), "1", "0", "0");
					}
					break;
			}
		}
		#endregion

		#region 损益统计

		/// <summary>
		/// Defaults to one year before construction. Together with EndDate defaulting to
		/// construction time, this range passes both checks in LoadClientPnl.
		/// </summary>
		DateTime _StartDate = DateTime.Now.AddYears(-1);
		public DateTime StartDate
		{
			get => _StartDate;
			set
			{
				UpdateProperty(ref _StartDate, value, nameof(StartDate));
			}
		}
		DateTime _EndDate = DateTime.Now;
		public DateTime EndDate
		{
			get => _EndDate;
			set
			{
				UpdateProperty(ref _EndDate, value, nameof(EndDate));
			}
		}

		/// <summary>
		/// True while the profit query is outstanding. Both profit refresh commands are disabled
		/// meanwhile.
		/// </summary>
		bool _IsClientPnlQuering = false;
		public bool IsClientPnlQuering
		{
			get => _IsClientPnlQuering;
			set
			{
				UpdateProperty(ref _IsClientPnlQuering, value, nameof(IsClientPnlQuering));
			}
		}

		/// <summary>
		/// Current and history modes each have their own profit, ratio, log and contract view
		/// models, so switching modes does not overwrite the other mode's panes.
		/// </summary>
		PortfolioClientPnlViewModel _ClientPnlVM = new PortfolioClientPnlViewModel();
		public PortfolioClientPnlViewModel ClientPnlVM
		{
			get => _ClientPnlVM;
			set
			{
				UpdateProperty(ref _ClientPnlVM, value, nameof(ClientPnlVM));
			}
		}
		PortfolioClientPnlRatioViewModel _ClientPnlRatioVM = new PortfolioClientPnlRatioViewModel();
		public PortfolioClientPnlRatioViewModel ClientPnlRatioVM
		{
			get => _ClientPnlRatioVM;
			set
			{
				UpdateProperty(ref _ClientPnlRatioVM, value, nameof(ClientPnlRatioVM));
			}
		}

		PortfolioClientPnlViewModel _HisClientPnlVM = new PortfolioClientPnlViewModel();
		public PortfolioClientPnlViewModel HisClientPnlVM
		{
			get => _HisClientPnlVM;
			set
			{
				UpdateProperty(ref _HisClientPnlVM, value, nameof(HisClientPnlVM));
			}
		}
		PortfolioClientPnlRatioViewModel _HisClientPnlRatioVM = new PortfolioClientPnlRatioViewModel();
		public PortfolioClientPnlRatioViewModel HisClientPnlRatioVM
		{
			get => _HisClientPnlRatioVM;
			set
			{
				UpdateProperty(ref _HisClientPnlRatioVM, value, nameof(HisClientPnlRatioVM));
			}
		}
		PortfolioClientOperateLogViewModel _ClientOperateLog = new PortfolioClientOperateLogViewModel();
		public PortfolioClientOperateLogViewModel ClientOperateLog
		{
			get => _ClientOperateLog;
			set
			{
				UpdateProperty(ref _ClientOperateLog, value, nameof(ClientOperateLog));
			}
		}

		PortfolioClientOperateLogViewModel _HisClientOperateLog = new PortfolioClientOperateLogViewModel();
		public PortfolioClientOperateLogViewModel HisClientOperateLog
		{
			get => _HisClientOperateLog;
			set
			{
				UpdateProperty(ref _HisClientOperateLog, value, nameof(HisClientOperateLog));
			}
		}

		PortfolioContractViewModel _CreditContractVm = new PortfolioContractViewModel();
		public PortfolioContractViewModel CreditContractVm
		{
			get => _CreditContractVm;
			set
			{
				UpdateProperty(ref _CreditContractVm, value, nameof(CreditContractVm));
			}
		}

		PortfolioContractViewModel _HisCreditContractVm = new PortfolioContractViewModel();
		public PortfolioContractViewModel HisCreditContractVm
		{
			get => _HisCreditContractVm;
			set
			{
				UpdateProperty(ref _HisCreditContractVm, value, nameof(HisCreditContractVm));
			}
		}

		/// <summary>
		/// Loads the daily profit series for the selected holding of the active mode and fills only
		/// the chart of the tab on display. The selected holding is dereferenced without a check,
		/// so callers must make sure it is non-null.
		/// </summary>
		public async void LoadClientPnl()
		{
			if (DateTime.Compare(StartDate, EndDate) >= 0)
			{
				MessageBoxUtils.WPFMessageBox.Show(GetResource("Res_TheStartDateMustBeBeforeTheEndDate"), GetResource("Res_Remind"), true);
				return;
			}
			// The range may span at most one year and one day: StartDate plus one year plus one
			// day must not be earlier than EndDate. A range of one year and two days is rejected.
			if (DateTime.Compare(StartDate.AddYears(1).AddDays(1), EndDate) < 0)
			{
				MessageBoxUtils.WPFMessageBox.Show(GetResource("Res_TheTimePeriodMustBeControlledWithinOneYear"), GetResource("Res_Remind"), true);
				return;
			}
			// The holding comes from IsHisClientHold, while the chart target comes from
			// CheckedOrderText. The two agree once SwitchOrderChanged has run for the current
			// text.
			string acctType = IsHisClientHold ? CurrentSelecteClientHisHolding.AcctType : CurrentSelecteClientHolding.AcctType;
			string acct = IsHisClientHold ? CurrentSelecteClientHisHolding.Acct : CurrentSelecteClientHolding.Acct;
			string vacId = IsHisClientHold ? CurrentSelecteClientHisHolding.VacId : CurrentSelecteClientHolding.VacId;
			// Only the chart of the selected profit tab is hidden during the query. It is shown
			// again only on success, so a failed query leaves it hidden.
			if (string.Equals(CheckedOrderText, _HistoryText))
			{
				if (SelectedHisPortfolioIndex == SelectHisClientPnlRatioIndex)
				{
					HisClientPnlRatioVM.ShowChart = false;
				}
				else
				{
					HisClientPnlVM.ShowChart = false;
				}
			}
			else
			{
				if (SelectedPortfolioIndex == SelectClientPnlRatioIndex)
				{
					ClientPnlRatioVM.ShowChart = false;
				}
				else
				{
					ClientPnlVM.ShowChart = false;
				}
			}
			IsClientPnlQuering = true;
			// The query asks for the "3Y" series, and the StartDate to EndDate window is applied
			// locally below.
			CRetVal<List<ClientPnlItem>> ret = await CATSDLIAwaitAdapter.QueryMargincCientPnl(acctType, acct, vacId, "3Y");
			IsClientPnlQuering = false;
			if (ret != null && ret.nRetCode == 0)
			{
				if (ret?.retVal != null)
				{
					if (string.Equals(CheckedOrderText, _HistoryText))
					{
						if (SelectedHisPortfolioIndex == SelectHisClientPnlRatioIndex)
						{
							HisClientPnlRatioVM.ShowChart = true;
						}
						else
						{
							HisClientPnlVM.ShowChart = true;
						}
					}
					else
					{
						if (SelectedPortfolioIndex == SelectClientPnlRatioIndex)
						{
							ClientPnlRatioVM.ShowChart = true;
						}
						else
						{
							ClientPnlVM.ShowChart = true;
						}
					}
					// One ClientPnlViewModel is reused for every item. Each value is copied into
					// the series right after CopyClientPnlItem, so overwriting it on the next item
					// does not change earlier points.
					ClientPnlViewModel val = new ClientPnlViewModel();
					List<string> xTimeLabels = new List<string>();
					ChartValues<double> yPnlValues = new ChartValues<double>();
					ChartValues<double> YTotalPnlValues = new ChartValues<double>();
					ChartValues<double> yPnlRatioValues = new ChartValues<double>();
					ChartValues<double> yTotalPnlRatioValues = new ChartValues<double>();

					foreach (var item in ret.retVal)
					{
						if (item != null)
						{
							PortfolioServiceUtils.CopyClientPnlItem(val, item);
							//只添加时间范围内的时间数据
							if (item.tradeDate.IsDateTime("yyyyMMdd"))
							{
								DateTime time = DateTime.ParseExact(item.tradeDate, "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture);
								if (DateTime.Compare(time, StartDate) >= 0 && DateTime.Compare(EndDate, time) >= 0)
								{
									xTimeLabels.Add(val.TradeDate);
									yPnlValues.Add(val.Pnl.Value);
									YTotalPnlValues.Add(val.TotalPnl.Value);
									yPnlRatioValues.Add(val.PnlRatio.Value);
									yTotalPnlRatioValues.Add(val.TotalPnlRatio.Value);
								}
							}
						}
					}
					if (string.Equals(CheckedOrderText, _HistoryText))
					{
						if (SelectedHisPortfolioIndex == SelectHisClientPnlRatioIndex)
						{
							HisClientPnlRatioVM.XTimeLabels = xTimeLabels.ToArray();
							HisClientPnlRatioVM.YPnlRatioValues = yPnlRatioValues;
							HisClientPnlRatioVM.YTotalPnlRatioValues = yTotalPnlRatioValues;
							// Ratio values are fractions, so the "P" format turns an axis value of
							// 0.05 into a percentage label.
							HisClientPnlRatioVM.AxisPercentage = val => val.ToString("P");
							// SeparatorXStep is a fifth of the point count with a floor of 1: 12
							// points give a step of 2, while 4 points give 0 and fall back to 1.
							if (xTimeLabels.Count / 5 == 0)
							{
								HisClientPnlRatioVM.SeparatorXStep = 1;
							}
							else
							{
								HisClientPnlRatioVM.SeparatorXStep = xTimeLabels.Count / 5;
							}
						}
						else
						{
							HisClientPnlVM.XTimeLabels = xTimeLabels.ToArray();
							HisClientPnlVM.YPnlValues = yPnlValues;
							HisClientPnlVM.YTotalPnlValues = YTotalPnlValues;
							if (xTimeLabels.Count / 5 == 0)
							{
								HisClientPnlVM.SeparatorXStep = 1;
							}
							else
							{
								HisClientPnlVM.SeparatorXStep = xTimeLabels.Count / 5;
							}
						}
					}
					else
					{
						if (SelectedPortfolioIndex == SelectClientPnlRatioIndex)
						{
							ClientPnlRatioVM.XTimeLabels = xTimeLabels.ToArray();
							ClientPnlRatioVM.YPnlRatioValues = yPnlRatioValues;
							ClientPnlRatioVM.YTotalPnlRatioValues = yTotalPnlRatioValues;
							ClientPnlRatioVM.AxisPercentage = val => val.ToString("P");
							if (xTimeLabels.Count / 5 == 0)
							{
								ClientPnlRatioVM.SeparatorXStep = 1;
							}
							else
							{
								ClientPnlRatioVM.SeparatorXStep = xTimeLabels.Count / 5;
							}
						}
						else
						{
							ClientPnlVM.XTimeLabels = xTimeLabels.ToArray();
							ClientPnlVM.YPnlValues = yPnlValues;
							ClientPnlVM.YTotalPnlValues = YTotalPnlValues;
							if (xTimeLabels.Count / 5 == 0)
							{
								ClientPnlVM.SeparatorXStep = 1;
							}
							else
							{
								ClientPnlVM.SeparatorXStep = xTimeLabels.Count / 5;
							}
						}
					}
				}
			}
			else
			{
				// On failure the chart stays hidden and the return code and message are shown; the
				// lock only serializes this message box.
				lock (_SyncClientPnlLock)
				{
					MessageBoxUtils.WPFMessageBox.Show($"{GetResource("Res_CombinationProfitAndLossQueryFailed")}" + $"[{ret?.nRetCode}]{ret?.sErrorMsg}", GetResource("Res_Remind"), true);
				}
			}
			await Application.Current.Dispatcher.BeginInvoke(() =>
			{
				CommandManager.InvalidateRequerySuggested();
			});
		}

		private static readonly object _SyncClientPnlLock = new object();
		/// <summary>
		/// Registers two LiveCharts mappers for double values through the static Charting class, so
		/// they apply beyond this view model; in both, X is the point index and Y is the value. The
		/// second mapper fills positive points with the _upbrush resource or red, negative ones
		/// with _downbrush or green, and zero with white. It runs again for every new instance.
		/// </summary>
		public void ChartColorAssignment()
		{
			Charting.For<double>(new CartesianMapper<double>().X((value, index) => index).Y((value) => value).Fill((value, index) => Brushes.White), SeriesOrientation.Vertical);
			Charting.For<double>(new CartesianMapper<double>().X((value, index) => index).Y((value) => value).Fill((v, i) =>
			{
				return (v > 0 ? (Application.Current.Resources["_upbrush"] ?? Brushes.Red) : (v < 0 ? (Application.Current.Resources["_downbrush"] ?? Brushes.Green) : Brushes.White));
			}), SeriesOrientation.Vertical);
		}

		#endregion

		#region 自动更新一些数据 添加定时器

		DispatcherTimer _StatisRefreshTimer;
		/// <summary>
		/// Creates the five-second timer on the first start and afterwards only toggles IsEnabled.
		/// Stopping before the timer exists does nothing.
		/// </summary>
		public void StartStopStatisTimer(bool start)
		{
			if (start == true)
			{
				if (null == _StatisRefreshTimer)
				{
					_StatisRefreshTimer = new DispatcherTimer();
					_StatisRefreshTimer.Tick += _Timer_Tick;
					_StatisRefreshTimer.Interval = TimeSpan.FromSeconds(5);
					_StatisRefreshTimer.IsEnabled = true;
					_StatisRefreshTimer.Start();
				}
				else
				{
					_StatisRefreshTimer.IsEnabled = true;
				}
			}
			else
			{
				if (null != _StatisRefreshTimer)
				{
					_StatisRefreshTimer.IsEnabled = false;
				}
			}
		}

		/// <summary>
		/// Each tick reloads current holdings, which restores the remembered selection by VacId. In
		/// history mode the tick skips the reload even if the timer is running.
		/// </summary>
		void _Timer_Tick(object? sender, EventArgs e)
		{
			if (IsHisClientHold == false)
			{
				LoadClientHoldInfo();
			}
		}

		RelayCommand? _HisClientJobRefreshCommand;
		public ICommand HisClientJobRefreshCommand
		{
			get
			{
				// Reloads history job records for the current-mode holding. CanExecute is false
				// while HisClientJobVM is querying and is re-checked when WPF requeries, as after
				// InvalidateRequerySuggested.
				return _HisClientJobRefreshCommand ?? (_HisClientJobRefreshCommand = new RelayCommand(param =>
				{
					//客户的历史委托流水查询
					if (null != CurrentSelecteClientHolding)
					{
						HisClientJobVM.LoadClientJob(CurrentSelecteClientHolding.AcctType, CurrentSelecteClientHolding.Acct,
							"", "", CurrentSelecteClientHolding.ProdCode, CurrentSelecteClientHolding.VacId, "", true);
					}
				}, param => { return !HisClientJobVM.IsQuering; }));
			}
		}

		RelayCommand? _PnlRefreshCommand;
		public ICommand PnlRefreshCommand
		{
			get
			{
				// Forces a profit reload, ignoring the skip flags; LoadClientPnl picks the chart
				// of the active tab.
				return _PnlRefreshCommand ?? (_PnlRefreshCommand = new RelayCommand(param =>
				{
					if (null != CurrentSelecteClientHolding)
					{
						LoadClientPnl();
					}
				}, param => { return !IsClientPnlQuering; }));
			}
		}

		RelayCommand? _ClientOperateLogCommand;
		public ICommand ClientOperateLogCommand
		{
			get
			{
				// Manually reloads the operation log with the same date check as the tab switch,
				// bypassing the skip flag.
				return _ClientOperateLogCommand ?? (_ClientOperateLogCommand = new RelayCommand(param =>
				{
					//客户操作流水日志
					if (CurrentSelecteClientHolding != null)
					{
						if (DateTime.Compare(StartDate, EndDate) >= 0)
						{
							MessageBoxUtils.WPFMessageBox.Show(GetResource("Res_TheStartDateMustBeBeforeTheEndDate"), GetResource("Res_Remind"), true);
							return;
						}
						ClientOperateLog.LoadClientOperateLog(CurrentSelecteClientHolding?.AcctType, CurrentSelecteClientHolding?.Acct,
							CurrentSelecteClientHolding?.ProdCode, CurrentSelecteClientHolding?.VacId,
							StartDate.ToString("yyyyMMdd"), EndDate.ToString("yyyyMMdd"));
					}
				}, param => { return !ClientOperateLog.IsQuerying; }));
			}
		}

		RelayCommand? _CreditContractCommand;
		public ICommand CreditContractCommand
		{
			get
			{
				// Manually reloads contracts with the current QueryType, and is disabled while
				// CreditContractVm is querying.
				return _CreditContractCommand ?? (_CreditContractCommand = new RelayCommand(param =>
				{
					//客户负债合约
					if (CurrentSelecteClientHolding != null)
					{
						CreditContractVm.LoadCreditContract(CurrentSelecteClientHolding?.AcctType, CurrentSelecteClientHolding?.Acct,
							CurrentSelecteClientHolding?.VacId, "0", "0", QueryType, "0", "0");
					}
				}, param => { return !CreditContractVm.IsQuerying; }));
			}
		}
		#endregion

		RelayCommand? _HisClientOperateLogCommand;
		public ICommand HisClientOperateLogCommand
		{
			// Reloads the history operation log with an empty product code, matching
			// SwitchHisTabChanged.
			get => _HisClientOperateLogCommand ?? (_HisClientOperateLogCommand = new RelayCommand(param =>
			{
				//客户操作流水日志
				if (CurrentSelecteClientHisHolding != null)
				{
					if (DateTime.Compare(StartDate, EndDate) >= 0)
					{
						MessageBoxUtils.WPFMessageBox.Show(GetResource("Res_TheStartDateMustBeBeforeTheEndDate"), GetResource("Res_Remind"), true);
						return;
					}
					HisClientOperateLog.LoadClientOperateLog(CurrentSelecteClientHisHolding?.AcctType, CurrentSelecteClientHisHolding?.Acct,
						"", CurrentSelecteClientHisHolding?.VacId, StartDate.ToString("yyyyMMdd"), EndDate.ToString("yyyyMMdd"));
				}
			}, param => { return !HisClientOperateLog.IsQuerying; }));
		}

		RelayCommand? _HisCreditContractCommand;
		public ICommand HisCreditContractCommand
		{
			// Reloads history contracts over the date range, after the same start-before-end
			// check.
			get => _HisCreditContractCommand ??
					(_HisCreditContractCommand = new RelayCommand(param =>
					{
						//客户负债合约
						if (CurrentSelecteClientHisHolding != null)
						{
							if (DateTime.Compare(StartDate, EndDate) >= 0)
							{
								MessageBoxUtils.WPFMessageBox.Show(GetResource("Res_TheStartDateMustBeBeforeTheExpirationDate"), GetResource("Res_Remind"), true);
								return;
							}
							HisCreditContractVm.LoadCreditContract(CurrentSelecteClientHisHolding?.AcctType, CurrentSelecteClientHisHolding?.Acct,
								CurrentSelecteClientHisHolding?.VacId, StartDate.ToString("yyyyMMdd"), EndDate.ToString("yyyyMMdd"), "1", "0", "0");
						}
					}, param => { return !HisCreditContractVm.IsQuerying; }));
		}

		RelayCommand? _HisPnlRefreshCommand;
		public ICommand HisPnlRefreshCommand
		{
			get
			{
				// Refreshes the history profit chart. It shares IsClientPnlQuering with
				// PnlRefreshCommand, so a query in either mode disables both.
				return _HisPnlRefreshCommand ?? (_HisPnlRefreshCommand = new RelayCommand(param =>
				{
					//客户损益
					if (CurrentSelecteClientHisHolding != null)
					{
						LoadClientPnl();
					}
				}, param => { return !IsClientPnlQuering; }));
			}
		}

		#region  选择页签索引
		/// <summary>
		/// These values must match the order of the current-mode tabs, since SelectedPortfolioIndex
		/// is compared against them. They overlap numerically with the history set below, which
		/// SelectedHisPortfolioIndex uses instead.
		/// </summary>
		public const int SelectClientJobIndex = 0;
		public const int SelectClientAssetIndex = 1;
		public const int SelectHisClientJobIndex = 2;
		public const int SelectClientPnlIndex = 3;
		public const int SelectClientPnlRatioIndex = 4;
		public const int SelectOperateLogIndex = 5;
		public const int SelectContractIndex = 6;

		public const int SelectHisHoldingClientJobIndex = 0;
		public const int SelectHisClientPnlIndex = 1;
		public const int SelectHisClientPnlRatioIndex = 2;
		public const int SelectHisOperateLogIndex = 3;
		public const int SelectHisContractIndex = 4;
		#endregion
	}
}
