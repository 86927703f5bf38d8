/*
 * Drives a login security-check dialog that may require an answer to the account's security
 * question, a requested verification code, or both, depending on the login type given to the
 * constructor. Requesting a code starts a 30-second countdown on a DispatcherTimer. The remaining
 * seconds set the fetch button's caption and keep the fetch command disabled until they reach
 * zero. A failed request ends the countdown early. The check command runs the required remote
 * checks one at a time, stops at the first non-zero result, and on success sets IsCheckSuccess and
 * closes through CloseCommand.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.View;
using static WCATSWPF.CATSAdapter.CATSAwaitAdapter;

namespace WCATSWPF.ViewModel;

public class LoginSafeCheckViewModel : CloseableViewModel {

  private static readonly int _FreezeSeconds = 30;

  private string _Question;

  public string Question {
    get => _Question;
    set {
      if (_Question != value) {
        _Question = value;
        OnPropertyChanged(nameof(Question));
      }
    }
  }

  private string _Answer;

  public string Answer {
    get {
      return _Answer;
    }
    set {
      if (_Answer != value) {
        _Answer = value;
        OnPropertyChanged(nameof(Answer));
      }
    }
  }

  private string _VerifyCode;

  public string VerifyCode {
    get => _VerifyCode;
    set {
      if (_VerifyCode != value) {
        _VerifyCode = value;
        OnPropertyChanged(nameof(VerifyCode));
      }
    }
  }

  private int _RemainFreezeSeconds;
  public int RemainFreezeSeconds {
    get => _RemainFreezeSeconds;
    set {
      if (_RemainFreezeSeconds != value) {
        var preValue = _RemainFreezeSeconds;
        _RemainFreezeSeconds = value;
        OnPropertyChanged(nameof(RemainFreezeSeconds));
        UpdateButtonContent();

        // Commands are re-queried only when the value crosses zero, for example 0→30 on start or
        // 1→0 at the end, so that the fetch button enables or disables; the per-second steps
        // 30→29… skip this.
        if ((preValue <= 0 && _RemainFreezeSeconds > 0) || (preValue > 0 && _RemainFreezeSeconds <= 0)) {
          CommandManager.InvalidateRequerySuggested();
        }
      }
    }
  }

  private void UpdateButtonContent() {
    if (_RemainFreezeSeconds > 0) {
      // While frozen, the caption is a fullwidth parenthesis, the remaining seconds and a
      // localized suffix; at zero or below, it shows the localized fetch caption.
      FetchVerifyCodeButtonContent = "（" + _RemainFreezeSeconds + ResourcesHelper.GetResource("Res_TryAgainInSeconds"); }
    else {
      FetchVerifyCodeButtonContent = ResourcesHelper.GetResource("Res_GetCaptcha");
    }
  }

  private string _FetchVerifyCodeButtonContent;

  public string FetchVerifyCodeButtonContent {
    get => _FetchVerifyCodeButtonContent;
    set {
      if (_FetchVerifyCodeButtonContent != value) {
        _FetchVerifyCodeButtonContent = value;
        OnPropertyChanged(nameof(FetchVerifyCodeButtonContent));
      }
    }
  }

  /// <summary>
  /// The timer is created and started only once and is re-enabled afterwards, so the Tick handler
  /// is attached a single time; setting RemainFreezeSeconds first updates the caption and disables
  /// the fetch command.
  /// </summary>
  private void StartCountingDown() {
    RemainFreezeSeconds = _FreezeSeconds;

    if (_FreezeTimer == null) {
      _FreezeTimer = new DispatcherTimer();
      _FreezeTimer.Interval = TimeSpan.FromSeconds(1);
      _FreezeTimer.Tick += (sender, arg) => {
        // DispatcherTimer ticks run on the dispatcher thread, so the property can change here
        // directly; counting 30 down to 0 takes about 30 ticks before the timer is disabled.
        RemainFreezeSeconds--;
        if (RemainFreezeSeconds <= 0) {
          StopCountingDown();
        }
      };
      _FreezeTimer.Start();
    }
    else {
      _FreezeTimer.IsEnabled = true;
    }
  }

  private void StopCountingDown() {
    RemainFreezeSeconds = 0;
    if (_FreezeTimer != null) {
      _FreezeTimer.IsEnabled = false;
    }
  }


  private ICommand _FetchVerifyCodeCommand = null;

  public ICommand FetchVerifyCodeCommand {
    get {
      if (_FetchVerifyCodeCommand == null) {
        _FetchVerifyCodeCommand = new RelayCommand(async param => {
          // The countdown starts before the request is awaited, so repeated clicks are blocked
          // while the call is in flight.
          StartCountingDown();
          
          //异步获取验证码：
          CRetVal<int> ret = await GetCatsRandomCode();

          // A non-zero return code cancels the freeze so the user can request again at once, and
          // the error is shown on the application dispatcher.
          CommonHelpers.TryBeginInvoke(Application.Current, () => {
            if (ret.nRetCode != 0) {
              StopCountingDown();
              MessageBoxUtils.WPFMessageBox.Show(ret.sErrorMsg, true);
            }
          });
        }, param => {
          return RemainFreezeSeconds <= 0;
        });
      }

      return _FetchVerifyCodeCommand;
    }
  }

  private ICommand _SafeCheckCommand = null;

  public ICommand SafeCheckCommand {
    get {
      if (_SafeCheckCommand == null) {
        _SafeCheckCommand = new RelayCommand(async (param) => {
          // The checks are collected as deferred calls so they run in order, question first, and a
          // later check never starts after a failure.
          var lstFuncs = new List<Func<Task<CRetVal<int>>>>();
          if (IsAnswerQuestion) {
            lstFuncs.Add(() => CheckCatsSecurityQuestion(Answer));
          }

          if (IsCheckVerifyCode) {
            lstFuncs.Add(() => CheckCatsRandomCode(VerifyCode));
          }

          // When neither check is required, the command does nothing and the dialog stays open.
          if (lstFuncs.Count > 0) {
            bool failed = false;
            foreach (var f in lstFuncs) {
              CRetVal<int> ret = await f();
              if (ret.nRetCode != 0) {
                CommonHelpers.TryBeginInvoke(Application.Current, () => {
                  MessageBoxUtils.WPFMessageBox.Show(ret.sErrorMsg, true);
                });
                failed = true;
                break;
              }
            }

            if (!failed) {
              CommonHelpers.TryBeginInvoke(Application.Current, () => {
                IsCheckSuccess = true;
                CloseCommand.Execute(null);
              });
            }
          }
        }, (param) => {
          // The check can run only when every required input holds non-whitespace text.
          if (IsAnswerQuestion && string.IsNullOrWhiteSpace(Answer)) {
            return false;
          }
          else if (IsCheckVerifyCode && string.IsNullOrWhiteSpace(VerifyCode)) {
            return false;
          }
          return true;
        });
      }

      return _SafeCheckCommand;
    }
  }


  private bool _IsAnswerQuestion = false;

  public bool IsAnswerQuestion {
    get => _IsAnswerQuestion;
    set {
      if (_IsAnswerQuestion != value) {
        _IsAnswerQuestion = value;
        OnPropertyChanged(nameof(IsAnswerQuestion));
      }
    }
  }

  private bool _IsCheckVerifyCode = false;

  public bool IsCheckVerifyCode {
    get => _IsCheckVerifyCode;
    set {
      if (_IsCheckVerifyCode != value) {
        _IsCheckVerifyCode = value;
        OnPropertyChanged(nameof(IsCheckVerifyCode));
      }
    }
  }

  private DispatcherTimer _FreezeTimer;
  
  private bool _IsCheckSuccess = false;

  public bool IsCheckSuccess {
    get => _IsCheckSuccess;
    private set {
      if (_IsCheckSuccess != value) {
        _IsCheckSuccess = value;
        OnPropertyChanged(nameof(IsCheckSuccess));
      }
    }
  }

  public LoginSafeCheckViewModel(string loginType) {
    Question = CATSBizManager.GetInstance().GetCatsAcctManager().GetCatsAcct().m_sQuestion;
    UpdateButtonContent();
    // Login type "1" requires the question, "2" requires the code and "3" requires both; any other
    // value, including null, requires neither.
    if (loginType == "1") {
      IsAnswerQuestion = true;
      IsCheckVerifyCode = false;
    }
    else if (loginType == "2") {
      IsAnswerQuestion = false;
      IsCheckVerifyCode = true;
    }
    else if (loginType == "3") {
      IsAnswerQuestion = true;
      IsCheckVerifyCode = true;
    }
    else {
      IsAnswerQuestion = false;
      IsCheckVerifyCode = false;
    }
  }
}
