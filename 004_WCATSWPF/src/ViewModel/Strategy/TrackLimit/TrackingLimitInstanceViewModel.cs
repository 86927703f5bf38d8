/*
 * Backs one tracking-limit strategy instance in the WPF UI. SetInputParam uses InstanceType to
 * pick which per-type parameter view model becomes InputParam. Start, stop, pause and resume are
 * passed to CATSTrackingLimitAdapter, but only DoStartEx starts the instance, because the DoStart
 * override is empty. A change to Message is turned into MsgLevel on the UI dispatcher. The change
 * and view actions open a modal DefaultWindow around a TrackingLimitOpenViewModel, which is given
 * the parameter view model and resource title that match InstanceType.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy.TrackLimit
{
	public class TrackingLimitInstanceViewModel : StrategyInstanceViewModel, IPausableStrategyViewModel
	{
		private int markVol;
		public int MarkVol
		{
			get
			{
				return markVol;
			}
			set
			{
				if (markVol != value)
				{
					markVol = value;
					OnPropertyChanged("MarkVol");
				}
			}
		}

		public BidAskBookViewModel BidAskBookViewModel
		{
			get
			{
				// Every read calls SubBidAsk again with the current SymbolFull and stores the
				// result in the field, so a changed symbol takes effect on the next read.
				_BidAskBookViewModel = CATSCommonMDAdapter.SubBidAsk(SymbolFull);
				return _BidAskBookViewModel;
			}
		}

		private BidAskBookViewModel _BidAskBookViewModel;

		private BaseViewModel _InputParam;

		public BaseViewModel InputParam
		{
			get
			{
				return _InputParam;
			}
			set
			{
				// The first assignment is stored as given. After that, a value is replaced only
				// when the stored object's Equals reports it as different, so assigning the same
				// view model again raises no second notification.
				if (_InputParam == null)
				{
					_InputParam = value;
					OnPropertyChanged("InputParam");
				}

				//If viewmodel is differnet with the initial (instancetype diff), set a new one.
				if (_InputParam != null && !_InputParam.Equals(value))
				{
					_InputParam = value;
					OnPropertyChanged("InputParam");
				}
			}
		}

		private TrackingLimitBLBasicViewModel blBasicViewModel;
		public TrackingLimitBLBasicViewModel BlBasicViewModel
		{
			get
			{
				return blBasicViewModel;
			}
			set
			{
				if (blBasicViewModel != value)
				{
					blBasicViewModel = value;
					OnPropertyChanged("BlBasicViewModel");
				}
			}
		}

		private TrackingLimitZSSLBasicViewModel zsslBasicViewModel;
		public TrackingLimitZSSLBasicViewModel ZSSLBasicViewModel
		{
			get
			{
				return zsslBasicViewModel;
			}
			set
			{
				if (zsslBasicViewModel != value)
				{
					zsslBasicViewModel = value;
					OnPropertyChanged("ZSSLBasicViewModel");
				}
			}
		}

		private TrackingLimitMRBasicViewModel mrBasicViewModel;
		public TrackingLimitMRBasicViewModel MRBasicViewModel
		{
			get
			{
				return mrBasicViewModel;
			}
			set
			{
				if (mrBasicViewModel != value)
				{
					mrBasicViewModel = value;
					OnPropertyChanged("MRBasicViewModel");
				}
			}
		}
		/// <summary>
		/// MR and CBMR instances both use MRBasicViewModel. ZMLMR and ZTMR each have their own
		/// type.
		/// </summary>
		private TrackingLimitZMLMRBasicViewModel zmlmrBasicViewModel;
		public TrackingLimitZMLMRBasicViewModel ZMLMRBasicViewModel
		{
			get
			{
				return zmlmrBasicViewModel;
			}
			set
			{
				if (zmlmrBasicViewModel != value)
				{
					zmlmrBasicViewModel = value;
					OnPropertyChanged("ZMLMRBasicViewModel");
				}
			}
		}
		private TrackingLimitZTMRBasicViewModel ztmrBasicViewModel;
		public TrackingLimitZTMRBasicViewModel ZTMRBasicViewModel
		{
			get
			{
				return ztmrBasicViewModel;
			}
			set
			{
				if (ztmrBasicViewModel != value)
				{
					ztmrBasicViewModel = value;
					OnPropertyChanged("ZTMRBasicViewModel");
				}
			}
		}

		public TrackingLimitInstanceType InstanceType { get; set; }

		private AlgoInstanceExtraViewModel instanceExtraViewModel;
		public AlgoInstanceExtraViewModel InstanceExtraViewModel
		{
			get
			{
				return instanceExtraViewModel;
			}
			set
			{
				if (instanceExtraViewModel != value)
				{
					instanceExtraViewModel = value;
					OnPropertyChanged("InstanceExtraViewModel");
				}
			}
		}

		/// <summary>
		/// Starts false, so no extra view model is built until statistics are first shown.
		/// </summary>
		private bool _IsShowingStat = false;
		public bool IsShowingStat
		{
			get
			{
				return _IsShowingStat;
			}
			set
			{
				if (_IsShowingStat != value)
				{
					_IsShowingStat = value;
					OnPropertyChanged("IsShowingStat");

					//if true and ExtraVM not exist, new one
					if (_IsShowingStat == true && InstanceExtraViewModel == null)
					{
						InstanceExtraViewModel = new AlgoInstanceExtraViewModel(SymbolFull, InstanceID, true, false, true);
						// The output parameters are cleared right after construction, so the view
						// starts with none.
						InstanceExtraViewModel.AlgoOutputParam = null;
					}
				}
			}
		}

		public TrackingLimitInstanceViewModel() : base(StrategyType.Track_Limit)
		{
			// The instance listens to its own PropertyChanged. MsgLevel has a private setter, so
			// this handler is the only place where it changes.
			PropertyChanged += (sender, arg) =>
			{
				if (arg.PropertyName == "Message")
				{
					// The conversion is queued on the application dispatcher, so Message may be
					// raised from a non-UI thread, and MsgLevel is updated later on the UI thread.
					Application.Current.Dispatcher.BeginInvoke(() =>
					{
						StrategyMessageToIndicatorConverter convert = new StrategyMessageToIndicatorConverter();
						this.MsgLevel = (MessageLevel)convert.Convert(Message, null, null, null);
					});
				}
			};
		}

		/// <summary>
		/// If the matching per-type view model is already set, it is reused. Otherwise a fresh one
		/// is created and stored only in InputParam, not in the per-type property. An unlisted type
		/// still updates InstanceType but leaves InputParam unchanged.
		/// </summary>
		public void SetInputParam(TrackingLimitInstanceType type)
		{
			InstanceType = type;
			switch (type)
			{
				case TrackingLimitInstanceType.BL:
					InputParam = BlBasicViewModel ?? new TrackingLimitBLBasicViewModel();
					break;
				case TrackingLimitInstanceType.ZSSL:
					InputParam = ZSSLBasicViewModel ?? new TrackingLimitZSSLBasicViewModel();
					break;
				case TrackingLimitInstanceType.MR:
				case TrackingLimitInstanceType.CBMR:
					InputParam = MRBasicViewModel ?? new TrackingLimitMRBasicViewModel();
					break;
				case TrackingLimitInstanceType.ZMLMR:
					InputParam = ZMLMRBasicViewModel ?? new TrackingLimitZMLMRBasicViewModel();
					break;
				case TrackingLimitInstanceType.ZTMR:
					InputParam = ZTMRBasicViewModel ?? new TrackingLimitZTMRBasicViewModel();
					break;
				default:
					break;
			}
		}

		private MessageLevel _MsgLevel;
		public MessageLevel MsgLevel
		{
			get
			{
				return _MsgLevel;
			}
			private set
			{
				if (_MsgLevel != value)
				{
					_MsgLevel = value;
					OnPropertyChanged("MsgLevel");
				}
			}
		}

		public override void DoStart(Action<bool, string> callback)
		{
			//DoesNothing.
		}
		protected override void DoStop(Action<bool, string> callback)
		{
			CATSTrackingLimitAdapter.DoStop(this, callback);
		}

		/// <summary>
		/// Call this to start the instance, because the DoStart override does nothing.
		/// </summary>
		public void DoStartEx(Action<bool, string> callback)
		{
			CATSTrackingLimitAdapter.DoStart(this, callback);
		}

		#region Pause and Resume
		private bool _IsPaused;
		public bool IsPaused
		{
			get
			{
				return _IsPaused;
			}
			set
			{
				if (_IsPaused != value)
				{
					_IsPaused = value;
					OnPropertyChanged("IsPaused");
					// Queues InvalidateRequerySuggested on the dispatcher, so WPF asks
					// PauseResumeCommand's CanExecute again and the button reflects the new paused
					// state.
					Application.Current.Dispatcher.BeginInvoke(() =>
					{
						CommandManager.InvalidateRequerySuggested();
					});
				}
			}
		}

		private ICommand _pauseresumecommand;
		public ICommand PauseResumeCommand
		{
			get
			{
				if (_pauseresumecommand == null)
				{
					// The Executing check is repeated at execution time because status may change
					// between CanExecute and the click. IsPaused picks the direction: a paused
					// instance is resumed and a running one is paused.
					_pauseresumecommand = new RelayCommand(param =>
					{
						if (Status == StrategyStatus.Executing)
						{
							if (IsPaused)
							{
								DoResume();
							}
							else
							{
								DoPause();
							}
						}
					},
						param => !IsOperating && CanPauseResume(param));
				}
				return _pauseresumecommand;
			}
		}

		/// <summary>
		/// Pausing or resuming is only allowed while the instance is Executing; the command
		/// additionally blocks it while IsOperating.
		/// </summary>
		public bool CanPauseResume(object param)
		{
			if (Status != StrategyStatus.Executing)
				return false;
			else
				return true;
		}

		void DoResume()
		{
			CATSTrackingLimitAdapter.DoResume(this);
		}

		void DoPause()
		{
			CATSTrackingLimitAdapter.DoPause(this);
		}

		#endregion

		#region ChangeInstanceParam

		/// <summary>
		/// Parameters can be changed only while Status is Ready. In any other status this does
		/// nothing and opens no dialog.
		/// </summary>
		protected override void DoChangeInstanceParam(object param)
		{
			if (Status == StrategyStatus.Ready)
			{
				var vm = new TrackingLimitOpenViewModel(InstanceType, markVol);
				vm.SetAccount(Account, AccountType);
				vm.SymbolFull = SymbolFull;
				var title = string.Empty;

				// The dialog is 480 high for BL, ZSSL and unlisted types. MR, ZMLMR, CBMR and ZTMR
				// lower it to 320. Width is 400 when the Chinese UI is active and 600 otherwise.
				double height = 480;

				switch (InstanceType)
				{
					case TrackingLimitInstanceType.BL:
						vm.ParamViewModel = BlBasicViewModel;
						title = ResourcesHelper.GetResource("Res_SalesOfReducedProportionOfSealedOrders");
						break;
					case TrackingLimitInstanceType.MR:
						vm.ParamViewModel = MRBasicViewModel;
						height = 320;
						title = ResourcesHelper.GetResource("Res_PurchaseOfSealingPlate");
						break;
					case TrackingLimitInstanceType.ZSSL:
						vm.ParamViewModel = ZSSLBasicViewModel;
						title = ResourcesHelper.GetResource("Res_MinimumNumberOfSealedOrdersSold");
						break;
					case TrackingLimitInstanceType.ZMLMR:
						vm.ParamViewModel = ZMLMRBasicViewModel;
						title = ResourcesHelper.GetResource("Res_TotalVolumeBuying");
						height = 320;
						break;
					case TrackingLimitInstanceType.CBMR:
						vm.ParamViewModel = MRBasicViewModel;
						title = ResourcesHelper.GetResource("Res_TouchpadBuying");
						height = 320;
						break;
					case TrackingLimitInstanceType.ZTMR:
						vm.ParamViewModel = ZTMRBasicViewModel;
						title = ResourcesHelper.GetResource("Res_LimitUpBuy");
						height = 320;
						break;
					default:
						break;
				}
				// These flags open the dialog in edit mode instead of read-only mode.
				vm.IsForChangeParam = true;
				vm.IsJustViewing = false;
				// The title is built from three resource strings: the amend word, the type title
				// and the parameters word. An unlisted type leaves the middle part empty.
				var dlg = new DefaultWindow
				{
					Title = ResourcesHelper.GetResource("Res_Amend") + title + ResourcesHelper.GetResource("Res_Parameters"),
					ShowInTaskbar = false,
					ResizeMode = ResizeMode.NoResize,
					WindowStartupLocation = WindowStartupLocation.CenterOwner,
					Owner = Application.Current.MainWindow,
					Width = LocalizationHelper.Singleton.IsZh ? 400 : 600,
					Height = height,
					Content = vm
				};

				// Both handlers are attached before ShowDialog, because ShowDialog blocks until
				// the window closes.
				vm.RequestClose += (sender, e) => dlg.Close();

				// When the dialog reports a change, the account, account type and symbol are
				// copied back onto this instance. If no current account is selected, Account and
				// AccountType become empty strings.
				vm.ChangeParamEvent += (sender, e) =>
				{
					Account = vm.AccountComprehensiveInfo.CurrentAccount != null
					? vm.AccountComprehensiveInfo.CurrentAccount.Account
					: string.Empty;
					AccountType = vm.AccountComprehensiveInfo.CurrentAccount != null
					? vm.AccountComprehensiveInfo.CurrentAccount.AcctType
					: string.Empty;
					SymbolFull = vm.SymbolFull;
				};

				dlg.ShowDialog();
			}
		}

		#endregion

		#region ViewInstanceParam

		/// <summary>
		/// This opens a read-only view and is allowed in any status. It uses a fixed height of 500
		/// and attaches no ChangeParamEvent handler, so nothing flows back to the instance.
		/// </summary>
		protected override void DoViewInstanceParam(object param)
		{
			var vm = new TrackingLimitOpenViewModel(InstanceType, markVol);
			vm.SetAccount(Account, AccountType);
			vm.SymbolFull = SymbolFull;
			vm.IsForChangeParam = false;
			vm.IsJustViewing = true;
			var title = string.Empty;

			switch (InstanceType)
			{
				case TrackingLimitInstanceType.BL:
					vm.ParamViewModel = BlBasicViewModel;
					title = ResourcesHelper.GetResource("Res_SalesOfReducedProportionOfSealedOrders");
					break;
				case TrackingLimitInstanceType.MR:
					vm.ParamViewModel = MRBasicViewModel;
					title = ResourcesHelper.GetResource("Res_PurchaseOfSealingPlate");
					break;
				case TrackingLimitInstanceType.ZSSL:
					vm.ParamViewModel = ZSSLBasicViewModel;
					title = ResourcesHelper.GetResource("Res_MinimumNumberOfSealedOrdersSold");
					break;
				case TrackingLimitInstanceType.ZMLMR:
					vm.ParamViewModel = ZMLMRBasicViewModel;
					title = ResourcesHelper.GetResource("Res_TotalVolumeBuying");
					break;
				case TrackingLimitInstanceType.CBMR:
					vm.ParamViewModel = MRBasicViewModel;
					title = ResourcesHelper.GetResource("Res_TouchpadBuying");
					break;
				case TrackingLimitInstanceType.ZTMR:
					vm.ParamViewModel = ZTMRBasicViewModel;
					title = ResourcesHelper.GetResource("Res_LimitUpBuy");
					break;
				default:
					break;
			}
			var dlg = new DefaultWindow
			{
				Title = ResourcesHelper.GetResource("Res_Check", WordsType.Res_Check) + title + ResourcesHelper.GetResource("Res_Parameters", WordsType.Res_Parameters),
				ShowInTaskbar = false,
				ResizeMode = ResizeMode.NoResize,
				WindowStartupLocation = WindowStartupLocation.CenterOwner,
				Owner = Application.Current.MainWindow,
				Width = LocalizationHelper.Singleton.IsZh ? 400 : 600,
				Height = 500,
				Content = vm
			};

			vm.RequestClose += (sender, e) => dlg.Close();

			dlg.ShowDialog();
		}

		#endregion
	}
}
