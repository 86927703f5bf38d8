/*
 * Drives a password-change form. The user's entries live in bindable properties, and
 * CheckOldPwdCommand compares the old password with the one given to the constructor. EnterCommand
 * or ChangePwdCommand start the change once every field is filled and the strength message is
 * empty. DoChange runs PreCheck, sets IsInTransaction and passes both passwords to the overridable
 * DoChangePwd, whose callback clears the flag and raises ChangeEvent. Subclasses supply the real
 * change by overriding DoChangePwd and may add rules by overriding CheckPwdStrength.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;

using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Mine
{
	public class PasswodChangeViewModel : CloseableViewModel
	{
		#region 公开属性
		private string _OldPwd;
		public string OldPwd
		{
			get { return _OldPwd; }
			set
			{
				if (_OldPwd != value)
				{
					_OldPwd = value;
					OnPropertyChanged("OldPwd");
				}
			}
		}
		private string _NewPwd;
		public string NewPwd
		{
			get { return _NewPwd; }
			set
			{
				if (_NewPwd != value)
				{
					_NewPwd = value;
					OnPropertyChanged("NewPwd");
					// Each edit of the new password reruns CheckPwdStrength. A non-empty message
					// makes IsValide false, so the change commands stay disabled until the message
					// clears.
					PwdStrengthText = CheckPwdStrength(_NewPwd);
				}
			}
		}
		private string _ConfirmPwd;
		public string ConfirmPwd
		{
			get { return _ConfirmPwd; }
			set
			{
				if (_ConfirmPwd != value)
				{
					_ConfirmPwd = value;
					OnPropertyChanged("ConfirmPwd");
				}
			}
		}
		private bool _OldPwdChecked;
		public bool OldPwdChecked
		{
			get { return _OldPwdChecked; }
			set
			{
				if (_OldPwdChecked != value)
				{
					_OldPwdChecked = value;
					OnPropertyChanged("OldPwdChecked");
				}
			}
		}
		private string _PwdStrengthText;
		public string PwdStrengthText
		{
			get { return _PwdStrengthText; }
			set
			{
				if (_PwdStrengthText != value)
				{
					_PwdStrengthText = value;
					OnPropertyChanged("PwdStrengthText");
				}
			}
		}
		private bool _IsInTransaction;
		public bool IsInTransaction
		{
			get { return _IsInTransaction; }
			set
			{
				if (_IsInTransaction != value)
				{
					_IsInTransaction = value;
					OnPropertyChanged("IsInTransaction");
				}
			}
		}
		#endregion
		#region Properties
		/// <summary>
		/// True only when all three fields hold non-whitespace text and PwdStrengthText is null or
		/// empty. PwdStrengthText is set only when NewPwd changes, so before the first edit it is
		/// null and does not block.
		/// </summary>
		public bool IsValide
		{
			get
			{
				return !OldPwd.IsNullOrEmptyOrWhiteSpace() &&
						!NewPwd.IsNullOrEmptyOrWhiteSpace() &&
						!ConfirmPwd.IsNullOrEmptyOrWhiteSpace() &&
						string.IsNullOrEmpty(PwdStrengthText);
			}
		}
		#endregion
		#region Commands
		private ICommand _CheckOldPwdCommand;
		public ICommand CheckOldPwdCommand
		{
			get
			{
				if (_CheckOldPwdCommand == null)
				{
					_CheckOldPwdCommand = new RelayCommand(param =>
					{
						// Plain string comparison with the constructor's password. On a match
						// OldPwdChecked becomes true; otherwise a reminder box is shown and the
						// flag keeps its value.
						if (OldPwd != OriginPwd)
						{
							MessageBoxUtils.WPFMessageBox.Show(
								ResourcesHelper.GetResource("Res_PasswordIsIncorrect", null),
								ResourcesHelper.GetResource("Res_Remind", null),
								true);
						}
						else OldPwdChecked = true;
					}, param =>
					{
						return !(OldPwd.IsNullOrEmptyOrWhiteSpace());
					});
				}
				return _CheckOldPwdCommand;
			}
		}
		private ICommand _EnterCommand;
		public ICommand EnterCommand
		{
			get
			{
				if (_EnterCommand == null)
				{
					_EnterCommand = new RelayCommand(param =>
					{
						// When a change cannot start, Enter acts like Tab and moves keyboard focus
						// to the next element, so the user can step through the fields.
						if (!IsInTransaction && IsValide)
						{
							DoChange();
						}
						else
						{
							(Keyboard.FocusedElement as UIElement)?
								.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
						}
					});
				}
				return _EnterCommand;
			}
		}
		private ICommand _ChangePwdCommand;
		public ICommand ChangePwdCommand
		{
			get
			{
				if (_ChangePwdCommand == null)
				{
					_ChangePwdCommand = new RelayCommand(param =>
					{
						if (!IsInTransaction && IsValide)
						{
							DoChange();
						}
					}, param =>
					{
						// Uses the same condition as the execute guard, so a bound control is
						// disabled while a change is running or the form is incomplete.
						return !IsInTransaction && IsValide;
					});
				}
				return _ChangePwdCommand;
			}
		}
		#endregion
		private string OriginPwd = string.Empty;
		public PasswodChangeViewModel(string originPwd)
		{
			OriginPwd = originPwd;
		}
		#region 虚方法
		/// <summary>
		/// Returns an empty string for an acceptable password and a message otherwise. The base
		/// rule rejects only null or empty input.
		/// </summary>
		protected virtual string CheckPwdStrength(string pwd)
		{
			string msg = string.Empty;
			if (string.IsNullOrEmpty(pwd))
			{
				msg = ResourcesHelper.GetResource("Res_PasswordCannotBeEmpty", null);
			}
			return msg;
		}
		/// <summary>
		/// 虚方法，修改密码
		/// </summary>
		protected virtual void DoChangePwd(string oldPwd, string newPwd, Action<bool, string> callback)
		{
		}
		#endregion
		/// <summary>
		/// The checks run in order and stop at the first failure, each showing its own message box:
		/// the old password equals the original, the confirmation equals the new one, the new one
		/// differs from the old one, and the strength message is empty. Example: with original "a1"
		/// and old, new and confirm all "a1", the first two checks pass and the third fails.
		/// </summary>
		protected virtual bool PreCheck()
		{
			if (OldPwd != OriginPwd)
			{
				MessageBoxUtils.WPFMessageBox.Show(
					ResourcesHelper.GetResource("Res_OldPasswordIsWrong", null),
					ResourcesHelper.GetResource("Res_Remind", null),
					true);
				return false;
			}
			else if (NewPwd != ConfirmPwd)
			{
				MessageBoxUtils.WPFMessageBox.Show(
					ResourcesHelper.GetResource("Res_ConfirmPasswordAndNewPasswordAreNotSame", null),
					ResourcesHelper.GetResource("Res_Remind", null),
					true);
				return false;
			}
			else if (OldPwd == NewPwd)
			{
				MessageBoxUtils.WPFMessageBox.Show(
					ResourcesHelper.GetResource("Res_TheNewPasswordCanTBeTheSameAsTheOldPassword", null),
					ResourcesHelper.GetResource("Res_Remind", null),
					true);
				return false;
			}
			else
			{
				string result = CheckPwdStrength(NewPwd);
				if (!string.IsNullOrEmpty(result))
				{
					MessageBoxUtils.WPFMessageBox.Show(
						result,
						ResourcesHelper.GetResource("Res_Remind", null),
						true);
					return false;
				}
			}
			return true;
		}
		#region 修改密码事件
		public event Action<bool, string> ChangeEvent;
		private void DoChange()
		{

			if (!PreCheck()) return;
			// Set before the call so both commands refuse a second start. It is cleared only
			// inside the callback, so an override must invoke the callback for the form to become
			// usable again.
			IsInTransaction = true;
			DoChangePwd(OldPwd, NewPwd, (ret, msg) =>
			{
				IsInTransaction = false;
				// ChangeEvent is raised through Application.Current.TryBeginInvoke instead of
				// directly on the thread that ran the callback.
				System.Windows.Application.Current.TryBeginInvoke(() =>
				{
					ChangeEvent?.Invoke(ret, msg);
				});
			});
		}
		#endregion
	}
}
