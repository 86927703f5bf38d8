/*
 * Keeps market-value totals for groups of positions shown in WPF. PositionGroup wraps a read-only
 * observable list and registers it for cross-thread binding with a shared lock. It recalculates
 * MarketValue and HasItems whenever the list changes or CATSAssetAdapter reports an asset update.
 * PositionGroupGroup adds a collection view over the same list and, after SetGroupPropertyName,
 * mirrors that view's groups into child PositionGroup objects that share the parent's lock. The
 * children follow the view's group notifications.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Mine
{
	/// <summary>
	/// 分组基类
	/// </summary>
	public class PositionGroup : BaseViewModel
	{
		#region property
		/// <summary>
		/// 市值
		/// </summary>
		private double _MarketValue;
		public double MarketValue
		{
			get { return _MarketValue; }
			set
			{
				if (_MarketValue != value)
				{
					_MarketValue = value;
					OnPropertyChanged("MarketValue");
				}
			}
		}
		private bool _IsSelected;
		public bool IsSelected
		{
			get { return _IsSelected; }
			set
			{
				if (_IsSelected != value)
				{
					_IsSelected = value;
					OnPropertyChanged("IsSelected");
				}
			}
		}
		private bool _HasItems;
		public bool HasItems
		{
			get { return _HasItems; }
			set
			{
				if (_HasItems != value)
				{
					_HasItems = value;
					OnPropertyChanged("HasItems");
				}
			}
		}
		#endregion
		#region private
		/// <summary>
		/// Passed to BindingOperations.EnableCollectionSynchronization and taken in Update and
		/// SetGroupPropertyName. Child groups receive the same object.
		/// </summary>
		protected object _CollectionSynchronizationLock;
		private EventHandler _MarketValueHandler;

		private void EnableCollectionSynchronization(IEnumerable collection)
		{
			if (collection != null)
			{
				// Registration is done on the application dispatcher. From another thread it is
				// marshalled there with a blocking Invoke.
				if (Dispatcher.CurrentDispatcher != Application.Current.Dispatcher)
				{
					Application.Current.Dispatcher.Invoke(new Action(() =>
					{
						BindingOperations.EnableCollectionSynchronization(collection, _CollectionSynchronizationLock);
					}));
					return;
				}
				BindingOperations.EnableCollectionSynchronization(collection, _CollectionSynchronizationLock);
			}
		}
		public object GetCollectionSyncLock()
		{
			return _CollectionSynchronizationLock;
		}
		#endregion
		public ReadOnlyObservableCollection<object> Positions
		{
			get;
			private set;
		}

		#region ExtMethords
		private bool _NeedUpdateMarketValue = true;
		/// <summary>
		/// Stores the list as given, so a group built from a view group's Items keeps that exact
		/// instance. PositionGroupGroup relies on this when it removes children by reference.
		/// </summary>
		public PositionGroup(ReadOnlyObservableCollection<object> items, object synchronizationLock)
		{
			Positions = items;
			_CollectionSynchronizationLock = synchronizationLock;
			EnableCollectionSynchronization(Positions);
			Init();
		}
		/// <summary>
		/// Wraps the writable list in a new read-only wrapper, so later changes to items still
		/// reach Positions.
		/// </summary>
		public PositionGroup(ObservableCollection<object> items, object synchronizationLock)
		{
			Positions = new ReadOnlyObservableCollection<object>(items);
			_CollectionSynchronizationLock = synchronizationLock;
			EnableCollectionSynchronization(Positions);
			Init();
		}
		protected bool NeedUpdateMarketValue
		{
			get { return _NeedUpdateMarketValue; }
			set
			{
				if (_NeedUpdateMarketValue != value)
				{
					_NeedUpdateMarketValue = value;
					OnPropertyChanged("NeedUpdateMarketValue");
				}
			}
		}
		/// <summary>
		/// With no list, nothing is subscribed, and Update sets MarketValue to 0 and HasItems to
		/// false. The asset handler is kept in a field so one delegate instance is registered.
		/// </summary>
		private void Init()
		{
			if (Positions != null)
			{
				if (_MarketValueHandler == null)
				{
					_MarketValueHandler = MarketValueUpdate;
				}
				CATSAssetAdapter.Singleton.RegisterAssetUpdate(_MarketValueHandler);
				(Positions as INotifyCollectionChanged).CollectionChanged += (a, b) =>
				{
					Update();
				};
			}
			Update();
		}
		private void MarketValueUpdate(Object sender, EventArgs arg)
		{
			Update();
		}
		private void Update()
		{
			// When a subclass turns this off, MarketValue keeps its value, but HasItems is still
			// refreshed.
			if (NeedUpdateMarketValue)
			{
				lock (_CollectionSynchronizationLock)
				{
					// The first item's currency is used for the whole group, and a list that does
					// not start with a BasePositionViewModel totals 0. The calculation runs under
					// the shared lock, so it is serialised with other holders of that lock.
					if (Positions != null && Positions.Count > 0 && Positions[0] is BasePositionViewModel)
					{
						var summaryAsset = new AssetSummary((Positions[0] as BasePositionViewModel).Currency);
						CATSAssetAdapter.Singleton.UpdateSummaryAssetPositionCalculation(summaryAsset, Positions);
						MarketValue = summaryAsset.MarketValue;
					}
					else MarketValue = 0;
				}
			}
			HasItems = Positions != null && Positions.Count > 0;
		}
		#endregion
	}

	/// <summary>
	/// 持仓分组的集合
	/// </summary>
	public class PositionGroupGroup : PositionGroup, IPositionGroupGroup
	{
		#region property
		/// <summary>
		/// 分组
		/// </summary>
		public IEnumerable<PositionGroup> Groups
		{
			get { return _Groups; }
		}
		/// <summary>
		/// 已选择的分组
		/// </summary>
		public ObservableCollection<PositionGroup> SelectedGroups
		{
			get { return _SelectedGroups; }
		}
		/// <summary>
		/// 持仓分类视图
		/// </summary>
		public ICollectionView View
		{
			get; set;
		}
		#endregion
		#region Private
		/// <summary>
		/// Holds one child per group of View. SetGroupPropertyName clears and rebuilds it, and
		/// GroupCollectionChangedEventHandler keeps it current.
		/// </summary>
		public ObservableCollection<PositionGroup> _Groups = new ObservableCollection<PositionGroup>();
		private ObservableCollection<PositionGroup> _SelectedGroups = new ObservableCollection<PositionGroup>();
		private string GroupPropertyName = String.Empty;
		#endregion

		#region ExtMethords
		public PositionGroupGroup(ReadOnlyObservableCollection<object> items, object synchronizationLock)
			: base(items, synchronizationLock)
		{
			// A view over the same positions, with no grouping until SetGroupPropertyName adds a
			// description.
			this.View = new ListCollectionViewEx(Positions);
		}
		public PositionGroupGroup(ObservableCollection<object> items, object synchronizationLock)
			: base(items, synchronizationLock)
		{
			this.View = new ListCollectionViewEx(Positions);
		}
		/// <summary>
		/// 分类
		/// </summary>
		private void GroupCollectionChangedEventHandler(Object sender, NotifyCollectionChangedEventArgs arg)
		{
			// Reset rebuilds all children from View.Groups. Otherwise, added view groups get new
			// children and removed ones are dropped.
			if (arg.Action == NotifyCollectionChangedAction.Reset)
			{
				this._Groups.Clear();
				foreach (CollectionViewGroup i in this.View.Groups)
				{
					var group = CreatePositionGroup(i);
					if (group != null)
					{
						this._Groups.Add(group);
					}
				}
			}
			else
			{
				if (arg.NewItems != null && arg.NewItems.Count > 0)
				{
					foreach (CollectionViewGroup i in arg.NewItems)
					{
						var group = CreatePositionGroup(i);
						if (group != null)
						{
							this._Groups.Add(group);
						}
					}
				}
				if (arg.OldItems != null && arg.OldItems.Count > 0)
				{
					foreach (CollectionViewGroup group in arg.OldItems)
					{
						// Matches by reference. Each child's Positions is the very Items instance
						// it was created from, so this removes the children built for the removed
						// view group.
						this._Groups.RemoveAll(x => x.Positions == group.Items);
					}
				}
			}
		}
		/// <summary>
		/// 设置分组条件
		/// </summary>
		public void SetGroupPropertyName(string groupPropertyName, IValueConverter descriptionConverter)
		{
			// A null or empty name removes all grouping and leaves no children.
			this.GroupPropertyName = groupPropertyName;
			lock (GetCollectionSyncLock())
			{
				if (this.View.Groups != null)
				{
					((INotifyCollectionChanged)this.View.Groups).CollectionChanged -= GroupCollectionChangedEventHandler;
				}
				// DeferRefresh batches clearing and adding the description into one refresh when
				// the block ends. The handler is detached during it, so that refresh does not feed
				// _Groups.
				using (this.View.DeferRefresh())
				{
					this.View.GroupDescriptions.Clear();
					_Groups.Clear();
					if (!String.IsNullOrEmpty(groupPropertyName))
					{
						this.View.GroupDescriptions.Add(new PropertyGroupDescription(groupPropertyName)
						{
							Converter = descriptionConverter
						});
					}
				}
				if (this.View.Groups != null)
				{
					((INotifyCollectionChanged)this.View.Groups).CollectionChanged -= GroupCollectionChangedEventHandler;
					((INotifyCollectionChanged)this.View.Groups).CollectionChanged += GroupCollectionChangedEventHandler;
					if (this.View.Groups.Count > 0)
					{
						// Children for groups that already exist are created here, because the
						// handler only sees later changes.
						foreach (CollectionViewGroup i in this.View.Groups)
						{
							var group = CreatePositionGroup(i);
							if (group != null)
							{
								this._Groups.Add(group);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Override to build a subclass per group; returning null skips that group. The view
		/// group's Name is cast to string, so the description's converter must yield a string or
		/// null.
		/// </summary>
		protected virtual PositionGroup CreatePositionGroup(CollectionViewGroup viewGroup)
		{
			return new PositionGroup(viewGroup.Items, this._CollectionSynchronizationLock)
			{
				DisplayName = (string)viewGroup.Name
			};
		}
		#endregion
	}
}
