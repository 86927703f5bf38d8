/*
 * Represents one symbol running under a parent strategy instance as a selectable row, with a
 * selection manager that lets rows stay selected only while they can be stopped. Stopping looks up
 * the parent by ParentInstanceId, marks the row IsOperating, and asks the adapter to send a
 * stopSymbol update. Failures clear IsOperating and are either shown or logged. StopCommand wraps
 * the single stop and is disabled while an operation runs or while the status is neither Pending
 * nor Running.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using WCATSWPF.Const;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Strategy.GYT0;

namespace WCATSWPF.ViewModel.Strategy.QUADAVIK;

public class GYT0SubInstancesSelectionManager : ItemsSelectionManager
{
	public GYT0SubInstancesSelectionManager(System.Windows.Data.CollectionView itemsView, object syncLock)
		: base(itemsView, syncLock)
	{
	}

	/// <summary>
	/// Rows of any other type are left untouched. A row whose status is not Pending or Running
	/// becomes non-editable and is unselected, so a batch action cannot include it.
	/// </summary>
	protected override void UpdateInstanceEditable(ISelectableItem item, string currentEditType)
	{
		GYT0SubInstanceViewModel instVM = item as GYT0SubInstanceViewModel;
		if (instVM == null)
		{
			return;
		}

		item.IsCurrentEditable = instVM.CanStop();
		if (!item.IsCurrentEditable)
		{
			item.IsSelected = false;
		}
	}
}

// 只有操作比较简单，所以在这里可以完成各种操作，而不需要专门的Mgr类
public class GYT0SubInstanceViewModel : BaseViewModel, ISelectableItem
{
	/// <summary>
	/// These public setters back ISelectableItem; the selection manager writes both IsSelected and
	/// IsCurrentEditable.
	/// </summary>
	private bool _IsSelected = false;
	public bool IsSelected
	{
		get
		{
			return this._IsSelected;
		}
		set
		{
			this.UpdateProperty(ref _IsSelected, value, nameof(IsSelected));
		}
	}

	// 在多选编辑状态下，配置满足指定条件才会打勾
	private bool _IsCurrentEditable = true;
	public bool IsCurrentEditable
	{
		get
		{
			return this._IsCurrentEditable;
		}
		set
		{
			this.UpdateProperty(ref _IsCurrentEditable, value, nameof(IsCurrentEditable));
		}
	}

	// 操作中，不允许选中，也不允许运行操作
	private bool _IsOperating = false;
	public bool IsOperating
	{
		get
		{
			return this._IsOperating;
		}
		set
		{
			this.UpdateProperty(ref _IsOperating, value, nameof(IsOperating));
		}
	}


	private string _ParentInstanceId = string.Empty;
	public string ParentInstanceId
	{
		get
		{
			return _ParentInstanceId;
		}

		set
		{
			this.UpdateProperty(ref _ParentInstanceId, value, nameof(ParentInstanceId));
		}
	}

	private string _SymbolFull = string.Empty;
	public string SymbolFull
	{
		get
		{
			return this._SymbolFull;
		}

		set
		{
			this.UpdateProperty(ref _SymbolFull, value, nameof(SymbolFull));
		}
	}

	private GYT0SubInstanceStatus _SubInstanceStatus;
	public GYT0SubInstanceStatus SubInstanceStatus
	{
		get
		{
			return _SubInstanceStatus;
		}
		set
		{
			if (_SubInstanceStatus != value)
			{
				_SubInstanceStatus = value;
				OnPropertyChanged(nameof(SubInstanceStatus));
			}
		}
	}
	/// <summary>
	/// Pending and Running are the only stoppable states. Both UpdateInstanceEditable and
	/// StopCommand's CanExecute rely on this test.
	/// </summary>
	public bool CanStop()
	{
		return (SubInstanceStatus == GYT0SubInstanceStatus.Pending ||
			SubInstanceStatus == GYT0SubInstanceStatus.Running);
	}

	/// <summary>
	/// Sends a stopSymbol update for this symbol to the parent instance. It returns silently if the
	/// parent is missing or is not a QUADAVIK instance.
	/// </summary>
	public void DoStop(bool showErrMsg = false)
	{
		StrategyInstanceViewModel tempParentInst = StrategyViewModelFactory.GetInstance().GetInstanceByID(ParentInstanceId);
		if (!(tempParentInst is GYT0InstanceViewModel))
		{
			return;
		}

		GYT0InstanceViewModel parentInst = tempParentInst as GYT0InstanceViewModel;
		if (parentInst == null)
		{
			return;
		}

		// Set before the request so StopCommand's CanExecute turns false at once. Only a failed
		// reply with showErrMsg clears it in this method.
		this.IsOperating = true;
		Dictionary<string, string> kwargs = new Dictionary<string, string>();
		kwargs["type"] = "stopSymbol";
		kwargs["symbol"] = SymbolFull;

		CATSGYT0Adapter.DoUpdate(parentInst, kwargs, (bool ret, string msg) =>
		{
			if (!ret && showErrMsg)
			{
				this.IsOperating = false;
				// The message box is queued through the application dispatcher with BeginInvoke,
				// so it opens on the UI thread whatever thread the reply arrives on.
				Application.Current.Dispatcher.BeginInvoke(() => MessageBoxUtils.WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind", null), true));
			}
		});
	}


	/// <summary>
	/// Does the same lookup and builds the same request as DoStop, but sends it through
	/// DoBatchUpdate. Any failure clears IsOperating and writes an error to the event log instead
	/// of showing a message.
	/// </summary>
	public void DoBatchStop()
	{
		StrategyInstanceViewModel tempParentInst = StrategyViewModelFactory.GetInstance().GetInstanceByID(ParentInstanceId);
		if (!(tempParentInst is GYT0InstanceViewModel))
		{
			return;
		}

		GYT0InstanceViewModel parentInst = tempParentInst as GYT0InstanceViewModel;
		if (parentInst == null)
		{
			return;
		}

		this.IsOperating = true;
		Dictionary<string, string> kwargs = new Dictionary<string, string>();
		kwargs["type"] = "stopSymbol";
		kwargs["symbol"] = SymbolFull;

		CATSGYT0Adapter.DoBatchUpdate(parentInst, kwargs, (bool ret, string msg) =>
		{
			if (!ret)
			{
				this.IsOperating = false;
				WHelper.AppendEventLog(LogLevel.Error, $"GYT0SubInstance DoBathcStop {msg}");
			}
		});
	}

	private ICommand _StopCommand = null;
	public ICommand StopCommand
	{
		get
		{
			if (_StopCommand == null)
			{
				// Created on first access and cached for every later read.
				_StopCommand = new RelayCommand((param) =>
				{
					// Rechecks the status when the command runs, since it may have changed after
					// CanExecute was last evaluated.
					if (this.SubInstanceStatus == GYT0SubInstanceStatus.Pending ||
						this.SubInstanceStatus == GYT0SubInstanceStatus.Running)
					{
						DoStop(showErrMsg: true);

						// Raised once DoStop returns and regardless of the reply's success flag,
						// so it marks the attempt rather than its outcome.
						if (SingleStopComandEvent != null)
						{
							SingleStopComandEvent(this, new EventArgs());
						}
					}
				}, (param) =>
				{
					if (this.IsOperating)
					{
						return false;
					}

					return this.CanStop();
				});
			}

			return _StopCommand;
		}
	}

	/// <summary>
	/// Public delegate field that StopCommand invokes with this row as sender; it stays null until
	/// something subscribes.
	/// </summary>
	public EventHandler? SingleStopComandEvent = null;
}
