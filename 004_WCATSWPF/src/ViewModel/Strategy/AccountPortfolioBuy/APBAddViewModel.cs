/*
 * Backs the dialog that creates an account-portfolio-buy strategy instance, and is reused to view
 * or change the parameters of an existing one. The user picks an account through
 * AccountComprehensiveInfo, a trade side from TradeSideList and a parameter text file. LoadFile
 * reads that file through APBParamReader into Param. The add and change commands are enabled only
 * while IsInputCompleted holds, meaning an account, a trade side and a loaded Param are all
 * present. AddStrategy turns the inputs into an APBInstanceViewModel through CreateInstance,
 * registers it with the strategy factory and keeps the account in static fields, so the next new
 * dialog starts on it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

using CATSBizManager_CSharp;

using MessageBoxUtils;

using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.AccountPortfolioBuy
{
    public class APBAddViewModel : CloseableViewModel, IStrategyAddViewModel
    {
        /// <summary>
        /// Forwards to the account picker; APBInstanceViewModel calls this when it opens the dialog
        /// for an existing strategy.
        /// </summary>
        public void SetAccount(string account, string acctType)
        {
            AccountComprehensiveInfo.SetAccount(account, acctType);
        }

        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }

        /// <summary>
        /// Defaults to "1". TradeSideList offers "1" and "A", and CheckValide accepts "A" only for
        /// account types that CATSBizBase.IsCreditAcct accepts.
        /// </summary>
        private string mTradeSide = "1";
        public string TradeSide
        {
            get { return mTradeSide; }
            set
            {
                mTradeSide = value;
                OnPropertyChanged(nameof(TradeSide));
            }
        }

        private IEnumerable<string> _TradeSideList;
        public IEnumerable<string> TradeSideList
        {
            get { return _TradeSideList; }
            private set
            {
                if (_TradeSideList != value)
                {
                    _TradeSideList = value;
                    OnPropertyChanged(nameof(TradeSideList));
                }
            }
        }

        /// <summary>
        /// Stays null until a file loads without invalid codes; while it is null, the add and
        /// change commands stay disabled.
        /// </summary>
        private APBParam _Param;
        public APBParam Param
        {
            get { return _Param; }
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged(nameof(Param));
                    // CanExecute of AddCommand and ChangeParamCommand depends on Param, so WPF is
                    // asked to re-query command states as soon as a file is loaded or rejected.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }


        /// <summary>
        /// Set to true by APBInstanceViewModel when the dialog only shows an existing instance's
        /// parameters.
        /// </summary>
        private bool _IsJustViewing;
        public bool IsJustViewing
        {
            get { return _IsJustViewing; }
            set
            {
                if (_IsJustViewing != value)
                {
                    _IsJustViewing = value;
                    OnPropertyChanged(nameof(IsJustViewing));
                }
            }
        }

        /// <summary>
        /// Set to true by APBInstanceViewModel when the dialog edits an existing instance's
        /// parameters.
        /// </summary>
        private bool _IsForChangeParam;
        public bool IsForChangeParam
        {
            get { return _IsForChangeParam; }
            set
            {
                if (_IsForChangeParam != value)
                {
                    _IsForChangeParam = value;
                    OnPropertyChanged(nameof(IsForChangeParam));
                }
            }
        }

        /// <summary>
        /// Defaults to true; the change dialog sets it from whether the instance status is Ready.
        /// </summary>
        private bool _IsForChangeBeforeRun = true;
        public bool IsForChangeBeforeRun
        {
            get { return _IsForChangeBeforeRun; }
            set
            {
                if (_IsForChangeBeforeRun != value)
                {
                    _IsForChangeBeforeRun = value;
                    OnPropertyChanged(nameof(IsForChangeBeforeRun));
                }
            }
        }

        /// <summary>
        /// Path of the parameter file; CreateInstance also copies it to the instance as
        /// ParamFileName, so the view and change dialogs can show it again.
        /// </summary>
        private string _FileName;
        public string FileName
        {
            get { return _FileName; }
            set
            {
                if (_FileName != value)
                {
                    _FileName = value;
                    OnPropertyChanged(nameof(FileName));
                }
            }
        }

        private ICommand _LoadFileCommand;
        public ICommand LoadFileCommand
        {
            get
            {
                if (_LoadFileCommand == null)
                {
                    // Re-reads the current file, so edits made to it on disk since the last load
                    // are picked up.
                    _LoadFileCommand = new RelayCommand(
                                           param =>
                                           {
                                               LoadFile();
                                           },
                                           param =>
                                           {
                                               return !string.IsNullOrEmpty(FileName);
                                           });
                }

                return _LoadFileCommand;
            }
        }

        private ICommand _OpenFileCommand;
        public ICommand OpenFileCommand
        {
            get
            {
                if (_OpenFileCommand == null)
                {
                    _OpenFileCommand = new RelayCommand(
                                           param =>
                                           {
                                               if (!string.IsNullOrEmpty(FileName))
                                               {
                                                   try
                                                   {
                                                       // UseShellExecute hands the path to the operating
                                                       // system shell, which opens the file with its
                                                       // associated program. Any failure, such as a deleted
                                                       // file, is shown in an error box instead of
                                                       // propagating.
                                                       System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(FileName) { UseShellExecute = true });
                                                   }
                                                   catch (Exception ex)
                                                   {
                                                       WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_AbnormalInformation"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error, true, false);
                                                   }
                                               }
                                           },
                                           param =>
                                           {
                                               return !string.IsNullOrEmpty(FileName);
                                           });
                }

                return _OpenFileCommand;
            }
        }

        private ICommand _SwitchFileCommand;
        public ICommand SwitchFileCommand
        {
            get
            {
                if (_SwitchFileCommand == null)
                {
                    _SwitchFileCommand = new RelayCommand(
                                             param =>
                                             {
                                                 // Lets the user choose a new file, with the .txt
                                                 // filter preselected. Cancelling leaves FileName and
                                                 // Param unchanged, while OK loads the chosen file at
                                                 // once.
                                                 System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
                                                 ofd.Filter = "TXT Files (.txt)|*.txt|All Files (*.*)|*.*";
                                                 ofd.FilterIndex = 1;
                                                 ofd.Multiselect = false;
                                                 if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                                 {
                                                     FileName = ofd.FileName;
                                                     LoadFile();
                                                 }
                                             });
                }

                return _SwitchFileCommand;
            }
        }

        private ICommand _addcommand;
        public ICommand AddCommand
        {
            get
            {
                if (_addcommand == null)
                {
                    _addcommand = new RelayCommand(
                                      o =>
                                      {
                                          // The command parameter decides whether the new instance
                                          // starts: only the string "true" starts it, and any
                                          // other string or null just adds it. The dialog closes
                                          // only when AddStrategy succeeds, so a failed
                                          // CheckValide leaves it open for correction.
                                          if (AddStrategy(((string)o == "true") ? true : false))
                                          {
                                              CloseCommand.Execute("");
                                          }
                                      },
                                      o =>
                                      {
                                          return IsInputCompleted();
                                      });
                }

                return _addcommand;
            }
        }

        /// <summary>
        /// Raised by ChangeParamCommand just before the dialog closes; APBInstanceViewModel handles
        /// it to copy the edited values back into the instance.
        /// </summary>
        public event EventHandler ChangeParamEvent;

        private ICommand _ChangeParamCommand;
        public ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                {
                    _ChangeParamCommand = new RelayCommand(
                                              param =>
                                              {
                                                  // Handlers run before CloseCommand, so they can
                                                  // still read the dialog's account, trade side and
                                                  // Param.
                                                  if (ChangeParamEvent != null)
                                                  {
                                                      ChangeParamEvent(this, new EventArgs());
                                                  }

                                                  CloseCommand.Execute(null);
                                              },
                                              param =>
                                              {
                                                  return IsInputCompleted();
                                              });
                }

                return _ChangeParamCommand;
            }
        }

        /// <summary>
        /// Static, so shared by every APBAddViewModel. AddStrategy records the account of the last
        /// added strategy here, and the constructor preselects it.
        /// </summary>
        private static string _LastestAccount = string.Empty;
        private static string _LastestAccountType = string.Empty;

        public APBAddViewModel() : base()
        {
            // The account picker is created first because the account restore below and SetAccount
            // both go through it.
            AccountComprehensiveInfo = new StockAccountWithoutHKComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;

            TradeSideList = new List<string> { "1", "A" };

            // Restores the last used account only when both account and type are known, so the
            // first dialog in the process starts with no preselected account.
            if (!string.IsNullOrEmpty(_LastestAccount) && !string.IsNullOrEmpty(_LastestAccountType))
            {
                AccountComprehensiveInfo.SetAccount(_LastestAccount, _LastestAccountType);
            }
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Builds a new instance from the current inputs. It relies on IsInputCompleted having
        /// held, since CurrentAccount and Param are dereferenced without checks. Param is copied
        /// into the instance's own APBParam, so later edits in this dialog do not reach the
        /// instance.
        /// </summary>
        public StrategyInstanceViewModel CreateInstance()
        {
            APBInstanceViewModel instance = new APBInstanceViewModel();
            instance.Account = AccountComprehensiveInfo.CurrentAccount.Account;
            instance.AccountType = AccountComprehensiveInfo.CurrentAccount.AcctType;
            instance.TradeSide = TradeSide;
            instance.ParamFileName = FileName;
            Param.CopyTo(instance.Param);

            return instance;
        }

        private void LoadFile()
        {
            try
            {
                List<string> invalidCodes;
                // ReadFile returns null for an empty path or a missing file, which leaves Param
                // null and the add commands disabled.
                APBParam param = APBParamReader.ReadFile(FileName, out invalidCodes);
                // Any invalid code rejects the whole file. The codes are listed comma-separated in
                // a reminder box, and Param is cleared even if it had been loaded from an earlier
                // file.
                if (invalidCodes != null && invalidCodes.Count > 0)
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheFollowingCodeIsWrongPleaseCheck", WordsType.Uppercase) + "\r\n" + string.Join(",", invalidCodes), ResourcesHelper.GetResource("Res_Remind"), true);
                    Param = null;
                }
                else
                {
                    Param = param;
                }
            }
            catch (Exception ex)
            {
                // Read errors, for example a file another process holds open (the reader asks for
                // exclusive access), are reported with their message; Param then keeps its
                // previous value.
                WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
            }
        }

        public event Action<StrategyInstanceViewModel> AddInstanceEvent;

        /// <summary>
        /// Order matters. CheckValide may veto with a message, then the instance is created, passed
        /// to AddInstanceEvent subscribers, registered with the strategy factory and optionally
        /// started through its OperationCommand. Finally its account is remembered for the next
        /// dialog. Returns false only when CheckValide fails.
        /// </summary>
        protected virtual bool AddStrategy(bool start)
        {
            if (!CheckValide())
            {
                return false;
            }

            StrategyInstanceViewModel strategyViewModel = CreateInstance();
            AddInstanceEvent?.Invoke(strategyViewModel);
            StrategyViewModelFactory.GetInstance().AddStrategy(strategyViewModel);

            if (start)
            {
                strategyViewModel.OperationCommand.Execute(null);
            }

            // 将最新的账户保存
            _LastestAccount = AccountComprehensiveInfo.CurrentAccount.Account;
            _LastestAccountType = AccountComprehensiveInfo.CurrentAccount.AcctType;

            return true;
        }

        private bool CheckValide()
        {
            // Trade side "A" with an account type that IsCreditAcct rejects is refused with a
            // reminder box; every other combination passes.
            if (this.TradeSide == "A" && !CATSBizBase.IsCreditAcct(this.AccountComprehensiveInfo.CurrentAccount.AcctType))
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_YourAccountIsNotMarginAccountMarginTadeIsNotAllowed"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Backs CanExecute of AddCommand and ChangeParamCommand. It checks only that values are
        /// present; the contents of Param are not validated here.
        /// </summary>
        protected virtual bool IsInputCompleted()
        {
            if (AccountComprehensiveInfo.CurrentAccount == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(TradeSide))
            {
                return false;
            }

            if (Param == null)
            {
                return false;
            }

            return true;
        }
    }
}
