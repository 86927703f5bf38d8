/*
 * Backs a closeable window that lists wrapped client instructions with checkboxes and passes the
 * checked items to ExecuteOrders subscribers. It keeps a selected count and a three-state
 * select-all flag in step: the select-all command cycles the checkboxes, the per-row command
 * recounts the selection, and the SelectedCount setter derives IsAllSelected from the count. A
 * separate command, after the user confirms, overwrites the instruction file with an empty
 * template, empties the list and raises ClearInstructionFileEvent. Both execute and clear close
 * the window afterwards.
 */
using WCATSWPF.Common;
using WCATSWPF.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
	public class ClientInstructionSelectToExecuteViewModel : CloseableViewModel
	{
		private IList<IClientInstructionWrapper> _OrderList;

		/// <summary>
		/// Set through the SelectedCount property so that IsAllSelected follows it.
		/// </summary>
		private int _SelectedCount;

		private ICommand _SelectAllCommand;

		private ICommand _SelectCheckBoxSourceUpdatedCommand;

		private ICommand _ExecuteSelectedOrders;

		private ICommand _ClearInstructionFileCommand;

		#region 数据属性
		/// <summary>
		/// 合约列表
		/// </summary>
		public IList<IClientInstructionWrapper> OrderList
		{
			get { return _OrderList; }
			set
			{
				if (_OrderList != value)
				{
					_OrderList = value;
					OnPropertyChanged("OrderList");
				}
			}
		}

		/// <summary>
		/// 被选中的合约（可用于批量下单）
		/// </summary>
		public int SelectedCount
		{
			get { return _SelectedCount; }
			set
			{
				if (_SelectedCount != value)
				{
					_SelectedCount = value;
					OnPropertyChanged("SelectedCount");
					// IsAllSelected is recomputed only when the count changes: 0 gives false, a
					// count equal to the list size gives true, anything else gives null; 3 of 5
					// selected gives null.
					if (_SelectedCount == 0)
					{
						IsAllSelected = false;
					}
					else if (OrderList != null && _SelectedCount == OrderList.Count())
					{
						IsAllSelected = true;
					}
					else
					{
						IsAllSelected = null;
					}
				}
			}
		}

		/// <summary>
		/// 全是如果是全部，则为全选
		/// 如果为None，则为全部都是false，则为全不选
		/// 如果为Null，则有被选中又有没被选中的，则为多选
		/// </summary>
		public bool? IsAllSelected
		{
			get { return _IsAllSelected; }
			set
			{
				if (_IsAllSelected != value)
				{
					_IsAllSelected = value;
					OnPropertyChanged("IsAllSelected");
				}
			}
		}
		private bool? _IsAllSelected = false;
		#endregion

		#region 命令
		/// <summary>
		/// 全选框命令
		/// </summary>
		public ICommand SelectAllCommand
		{
			get
			{
				if (_SelectAllCommand == null)
				{
					_SelectAllCommand = new RelayCommand(param =>
					{
						if (OrderList == null)
							return;
						// The mixed state and the all-selected state both clear every checkbox;
						// only the none-selected state checks them all.
						if (IsAllSelected == null)
						{ //被选中又没被选中，则全不选
							OrderList.ToList().ForEach(x => x.IsSelected = false);
							SelectedCount = 0;
						}
						else if (IsAllSelected.Value == true)
						{//全选，则全不选
							OrderList.ToList().ForEach(x => x.IsSelected = false);
							SelectedCount = 0;
						}
						else
						{//全不选，则全选
							OrderList.ToList().ForEach(x => x.IsSelected = true);
							SelectedCount = OrderList.Count();
						}
					});
				}
				return _SelectAllCommand;
			}
		}

		/// <summary>
		/// 合约列表的选择框绑定被修改后的触发命令
		/// </summary>
		public ICommand SelectCheckBoxSourceUpdatedCommand
		{
			get
			{
				if (_SelectCheckBoxSourceUpdatedCommand == null)
				{
					_SelectCheckBoxSourceUpdatedCommand = new RelayCommand(param =>
					{
						// Recounts from the items instead of adding or subtracting one, so the
						// count stays right if OrderList was replaced while the window was open.
						SelectedCount = CalculateSelectedCount();
					});
				}
				return _SelectCheckBoxSourceUpdatedCommand;
			}
		}

		public event Action<IList<IClientInstructionWrapper>> ExecuteOrders;
		public event EventHandler ClearInstructionFileEvent;
		/// <summary>
		/// 批量执行被选中的指令
		/// </summary>
		public ICommand ExecuteSelectedOrders
		{
			get
			{
				if (_ExecuteSelectedOrders == null)
				{
					_ExecuteSelectedOrders = new RelayCommand(
					param =>
					{
						// Only checked items are passed on, and the window closes whether or not
						// anything was executed.
						if (OrderList != null && OrderList.Count() > 0)
						{
							var selectedList = OrderList.Where(x => x.IsSelected).ToList();
							if (selectedList != null && selectedList.Count > 0)
							{
								ExecuteOrders?.Invoke(selectedList);
							}
						}
						CloseCommand.Execute(null);
					},
					param => SelectedCount > 0);
				}
				return _ExecuteSelectedOrders;
			}
		}

		public bool CanFileClear
		{
			get { return _CanFileClear; }
			private set
			{
				if (_CanFileClear != value)
				{
					_CanFileClear = value;
					OnPropertyChanged(nameof(CanFileClear));
				}
			}
		}
		private bool _CanFileClear = true;
		/// <summary>
		/// 命令文件立即清空
		/// </summary>
		public ICommand ClearInstructionFileCommand
		{
			get
			{
				if (_ClearInstructionFileCommand == null)
				{
					_ClearInstructionFileCommand = new RelayCommand(
						param =>
						{
							WHelper.AppendEventLog(Const.LogLevel.Debug, "want to clear instruction file {0}", InstructionFileName);
							// The list and count are reset only when the file was actually
							// overwritten; a No answer or an error leaves the window open and its
							// state unchanged.
							if (CleareInstructionFile())
							{
								OrderList = new List<IClientInstructionWrapper>();
								SelectedCount = 0;
								// Makes WPF requery CanExecute, so the execute button disables now
								// that SelectedCount is zero.
								CommandManager.InvalidateRequerySuggested();
								ClearInstructionFileEvent?.Invoke(this, new EventArgs());
								CloseCommand.Execute(null);
							}
						},
						param => CanFileClear);
				}
				return _ClearInstructionFileCommand;
			}
		}

		/// <summary>
		/// 清空命令文件
		/// </summary>
		/// <returns></returns>
		bool CleareInstructionFile()
		{
			try
			{
				// If the file does not exist, the user is not asked and false is returned.
				if (System.IO.File.Exists(InstructionFileName))
				{
					if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToEmptyTheCommandFile"), ResourcesHelper.GetResource("Res_Remind"),
					MessageBoxButton.YesNo) == MessageBoxResult.Yes)
					{
						WHelper.EnsureDirectory(InstructionFileName);
						// The long-account setting chooses the template. The path is relative, so
						// File.Copy resolves it against the process's current directory.
						var source = ClientInstructionUtils.IsUseLongAcctInstruction() ? @"scan_order\empty_files\instructions_LongAcct.dbf" : @"scan_order\empty_files\instructions.dbf";
						// Copying with overwrite replaces the file's contents with the empty
						// template instead of deleting the file.
						File.Copy(source, InstructionFileName, true);
						WHelper.AppendEventLog(Const.LogLevel.Debug, "instruction file {0} cleared", InstructionFileName);
						return true;
					}
				}
			}
			catch (Exception exp)
			{
				// Any exception, whether from the directory step or the copy, is shown to the
				// user, and the method returns false.
				MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToEmptyCommandFile", WordsType.WORDS_TYPE_EXCEPTION) + "{0}", exp.Message),
					   ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
			}
			return false;
		}
		#endregion

		private string InstructionFileName { get; set; }

		public ClientInstructionSelectToExecuteViewModel(IList<IClientInstructionWrapper> orderList, string instructionFileName)
		{
			OrderList = orderList;
			InstructionFileName = instructionFileName;
		}

		/// <summary>
		/// 勾选操作之后，计算当前被选中的对象。在这里过滤出来这些指令的原因是，当原指令集发
		/// 生变化时（如原来的含超挂指令的命令文件发生变化，变成不含超挂指令，或者反过来），
		/// 不重新打开本窗口的情况下，可能出现不一致的情况。因此重新计算。
		/// </summary>
		/// <returns></returns>
		int CalculateSelectedCount()
		{
			int count = 0;
			if (OrderList != null && OrderList.Count() > 0)
			{
				foreach (var item in OrderList)
				{
					if (item.IsSelected)
						count++;
				}
			}
			return count;
		}

		/// <summary>
		/// 禁用清空命令文件按钮
		/// </summary>
		public void DisableFileClear() {
			// Requeries at once so the clear button disables without waiting for WPF's next
			// requery.
			CanFileClear = false;
			CommandManager.InvalidateRequerySuggested();
		}
	}
}
