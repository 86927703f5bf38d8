/*
 * Backs an operator login dialog that also takes a branch number, passed as the third argument to
 * CATSAccountInfoAdapter.OperatorLogin. Login is enabled when the operator number and password are
 * non-blank and no request is pending; a blank BranchNo does not disable it. A zero return code
 * sets LoginResult to 0 and raises LoginResultChanged; otherwise the server's error text is shown
 * through the application dispatcher. LoginInprogress covers the call, so neither command starts a
 * second request.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Model;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition
{
	public class OperatorLoginViewModelEx : CloseableViewModel
	{
		private string _BranchNo = string.Empty;
		private string _OperatorNo = string.Empty;
		private string _OpPassword = string.Empty;
		/// <summary>
		/// Stays -1 until a login succeeds, so the change to 0 raises LoginResultChanged once.
		/// </summary>
		private int _LoginResult = -1;

		public OperatorLoginViewModelEx() { }

		public string BranchNo
		{
			get { return _BranchNo; }
			set
			{
				if (_BranchNo != value)
				{
					_BranchNo = value;
					OnPropertyChanged(nameof(BranchNo));
				}
			}
		}
		public string OperatorNo
		{
			get { return _OperatorNo; }
			set
			{
				if (_OperatorNo != value)
				{
					_OperatorNo = value;
					OnPropertyChanged(nameof(OperatorNo));
				}
			}
		}
		public string OpPassword
		{
			get { return _OpPassword; }
			set
			{
				if (_OpPassword != value)
				{
					_OpPassword = value;
					OnPropertyChanged(nameof(OpPassword));
				}
			}
		}

		private bool _LoginInprogress;
		public bool LoginInprogress
		{
			get { return _LoginInprogress; }
			set
			{
				if (_LoginInprogress != value)
				{
					_LoginInprogress = value;
					OnPropertyChanged("LoginInprogress");
				}
			}
		}

		private ICommand _LoginCommand;
		public ICommand LoginCommand
		{
			get
			{
				if (_LoginCommand == null)
				{
					_LoginCommand = new RelayCommand(param =>
					{
						// The button path trims the operator number and password at both ends but
						// trims the branch number only at the end, so a branch entered as " 001 "
						// is sent as " 001".
						DoLogin(OperatorNo.Trim(), OpPassword.Trim(), BranchNo.TrimEnd());
					}, param => !LoginInprogress && CanOperate());
				}

				return _LoginCommand;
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
						if (LoginInprogress)
						{
							return;
						}
						if (CanOperate())
						{
							// The Enter path trims only trailing whitespace from all three values,
							// so a leading space in the operator number or password is kept here.
							DoLogin(OperatorNo.TrimEnd(), OpPassword.TrimEnd(), BranchNo.TrimEnd());
						}
						else
						{
							if (Keyboard.FocusedElement is UIElement elementWithFocus)
							{
								elementWithFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
							}
						}

					});
				}

				return _EnterCommand;
			}
		}

		public bool CanOperate()
		{
			return LoginInprogress || (ValidateAccount() == null && ValidatePassword() == null);
		}
		public int LoginResult
		{
			get { return _LoginResult; }
			set
			{
				if (_LoginResult != value)
				{
					_LoginResult = value;
					OnPropertyChanged(nameof(LoginResult));
					if (LoginResultChanged != null)
					{
						LoginResultChanged(this, new EventArgs());
					}
				}
			}
		}

		public event EventHandler LoginResultChanged;

		/// <summary>
		/// Sets LoginInprogress before awaiting the adapter and clears it after either outcome, so
		/// both commands stay blocked while the request is out.
		/// </summary>
		private async void DoLogin(string operatorNo, string opPassword, string branchNo)
		{
			LoginInprogress = true;

			var ret = await CATSAccountInfoAdapter.OperatorLogin(operatorNo, opPassword, branchNo);
			if (ret.nRetCode == 0)
			{
				this.LoginResult = 0;
			}
			else
			{
				await Application.Current.Dispatcher.BeginInvoke(() =>
				{
					MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_LoginError", WordsType.FO) + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
				});
			}

			LoginInprogress = false;
		}

		private string ValidateBranch()
		{
			if (string.IsNullOrWhiteSpace(BranchNo))
			{
				return "请输入营业部代码";
			}
			else
			{
				return null;
			}
		}
		private string ValidateAccount()
		{
			if (string.IsNullOrWhiteSpace(OperatorNo))
			{
				return ResourcesHelper.GetResource("Res_PleaseEnterTheAccountNumber");
			}
			else
			{
				return null;
			}
		}
		private string ValidatePassword()
		{
			if (string.IsNullOrWhiteSpace(OpPassword))
			{
				return ResourcesHelper.GetResource("Res_PleaseEnterPassword");
			}
			else
			{
				return null;
			}
		}
	}
}
