/*
 * Backs an operator login dialog: it holds the operator number and password, enables login only
 * when both are non-blank and no request is pending, and sends the trimmed values to
 * CATSAccountInfoAdapter.OperatorLogin. A zero return code sets LoginResult to 0, which raises
 * LoginResultChanged for the dialog's owner. Any other code shows the server's error text through
 * the application dispatcher. LoginInprogress is set for the duration of the call, so neither
 * command starts a second request.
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
	public class OperatorLoginViewModel : CloseableViewModel
	{
		private string _OperatorNo = string.Empty;
		private string _OpPassword = string.Empty;
		/// <summary>
		/// Starts at -1 so the first successful login is a change and raises LoginResultChanged;
		/// the setter stays silent when the value does not change.
		/// </summary>
		private int _LoginResult = -1;

		public OperatorLoginViewModel() { }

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
						DoLogin(OperatorNo.Trim(), OpPassword.Trim());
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
					// Enter logs in when both fields are filled; otherwise it moves keyboard focus
					// to the next element in traversal order.
					_EnterCommand = new RelayCommand(param =>
					{
						if (LoginInprogress)
						{
							return;
						}
						if (CanOperate())
						{
							DoLogin(OperatorNo.Trim(), OpPassword.Trim());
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

		/// <summary>
		/// Returns true while a login is pending, so callers that must exclude that case check
		/// LoginInprogress themselves, as LoginCommand does.
		/// </summary>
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

		private async void DoLogin(string operatorNo, string opPassword)
		{
			LoginInprogress = true;

			var ret = await CATSAccountInfoAdapter.OperatorLogin(operatorNo, opPassword);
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


		/// <summary>
		/// Returns the message to show, or null; CanOperate only tests for null.
		/// </summary>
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
			if(string.IsNullOrWhiteSpace(OpPassword))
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
