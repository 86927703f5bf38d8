/*
 * Backs the dialog for setting up or cancelling second verification: three security questions with
 * answers, plus a mobile number. The public constructor queries the current settings into a
 * separate instance, copies them into the bound properties and keeps that instance as OldInfo to
 * compare against later. SetCommand sends the edited values with UpdateSecondCheckInfo. If that
 * succeeds it awaits SetMobileSecondCheck, and on return code 0 it sets the account's LoginType to
 * "2" and closes. CancelCommand awaits CancelSecondCheck and, on return code 0, sets LoginType to
 * "0" and closes. IsInTransaction disables Set and Cancel while the query or the update call is
 * outstanding.
 */
using System;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 二次验证设置
    /// </summary>
    public class SecondCheckInfoSettingViewModel : CloseableViewModel
    {
        /// <summary>
        /// Snapshot of the values returned by the initial query. It is compared only in
        /// SetCommand's can-execute check, and stays null if the query failed.
        /// </summary>
        private SecondCheckInfoSettingViewModel _OldInfo;
        private string _Question1;
        private string _Answer1;
        private string _Question2;
        private string _Answer2;
        private string _Question3;
        private string _Answer3;
        private string _MobileNumber;
        /// <summary>
        /// Starts as true but is overwritten in the constructor with the account's IsSafeLogin.
        /// </summary>
        private bool _HasSetSecondCheckInfo = true;
        /// <summary>
        /// True from the start of a query or update call until its callback runs; both command
        /// enable checks read it.
        /// </summary>
        private bool _IsInTransaction;

        private ICommand _SetCommand;
        private ICommand _EnterCommand;
        private ICommand _CancelCommand;

        public SecondCheckInfoSettingViewModel OldInfo
        {
            get
            {
                return _OldInfo;
            }
            set
            {
                if (_OldInfo != value)
                {
                    _OldInfo = value;
                    OnPropertyChanged("OldInfo");
                }
            }
        }

        public string Question1
        {
            get
            {
                return _Question1;
            }
            set
            {
                if (_Question1 != value)
                {
                    _Question1 = value;
                    OnPropertyChanged("Question1");
                }
            }
        }         

        public string Answer1
        {
            get
            {
                return _Answer1;
            }
            set
            {
                if (_Answer1 != value)
                {
                    _Answer1 = value;
                    OnPropertyChanged("Answer1");
                }
            }
        }

        public string Question2
        {
            get
            {
                return _Question2;
            }
            set
            {
                if (_Question2 != value)
                {
                    _Question2 = value;
                    OnPropertyChanged("Question2");
                }
            }
        }         

        public string Answer2
        {
            get
            {
                return _Answer2;
            }
            set
            {
                if (_Answer2 != value)
                {
                    _Answer2 = value;
                    OnPropertyChanged("Answer2");
                }
            }
        }

        public string Question3
        {
            get
            {
                return _Question3;
            }
            set
            {
                if (_Question3 != value)
                {
                    _Question3 = value;
                    OnPropertyChanged("Question3");
                }
            }
        }         

        public string Answer3
        {
            get
            {
                return _Answer3;
            }
            set
            {
                if (_Answer3 != value)
                {
                    _Answer3 = value;
                    OnPropertyChanged("Answer3");
                }
            }
        }

        public string MobileNumber
        {
            get
            {
                return _MobileNumber;
            }
            set
            {
                if (_MobileNumber != value)
                {
                    _MobileNumber = value;
                    OnPropertyChanged("MobileNumber");
                }
            }
        }   
     
        public bool HasSetSecondCheckInfo
        {
            get
            {
                return _HasSetSecondCheckInfo;
            }
            set
            {
                if (_HasSetSecondCheckInfo != value)
                {
                    _HasSetSecondCheckInfo = value;
                    OnPropertyChanged("HasSetSecondCheckInfo");
                }
            }
        }

        public bool IsInTransaction
        {
            get
            {
                return _IsInTransaction;
            }
            set
            {
                if (_IsInTransaction != value)
                {
                    _IsInTransaction = value;
                    OnPropertyChanged("IsInTransaction");
                }
            }
        }

        public ICommand SetCommand
        {
            get
            {
                if (_SetCommand == null)
                {
                    // Created on first access and then cached. Its enable check requires no call
                    // in progress, a non-empty Question1, and non-blank values for all three
                    // answers and the mobile number. Questions 2 and 3 are not checked.
                    _SetCommand = new RelayCommand((param) =>
                    {
                        // Set before the call so the enable check turns Set and Cancel off. The
                        // callback clears it first, whatever the result.
                        IsInTransaction = true;
                        CATSSecondCheckInfoAdapter.UpdateSecondCheckInfo(this, async (ret, msg) =>
                            {                              
                                IsInTransaction = false;
                                // When ret is false, the adapter's msg is shown and
                                // SetMobileSecondCheck is never called.
                                if (ret)
                                {
                                    // 更新二次验证信息到服务器
                                    var result = await CATSSecondCheckInfoAdapter.SetMobileSecondCheck();
                                    // The handling is posted to the application dispatcher,
                                    // because code after the await may not be running on the UI
                                    // thread, and the message box and close must run there.
                                    CommonHelpers.TryBeginInvoke(System.Windows.Application.Current, () =>
                                    {
                                        if (result.nRetCode == 0)
                                        {
                                            CATSAccountInfoViewModel info = CATSAccountInfoAdapter.GetCATSAccountInfo();
                                            // The account info's LoginType is set to "2" before
                                            // the dialog closes.
                                            info.LoginType = "2";
                                            CloseCommand.Execute(null);
                                        }
                                        else
                                        {
                                            // A non-zero code shows the server's error text under
                                            // the "Res_Remind" title and leaves the dialog open so
                                            // the user can retry.
                                            MessageBoxUtils.WPFMessageBox.Show(result.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"));
                                        }
                                    });
                                }
                                else
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(msg);
                                }
                            }
                        );
                    }, (param) => !IsInTransaction && !string.IsNullOrEmpty(Question1) && !string.IsNullOrWhiteSpace(Answer1) && !string.IsNullOrWhiteSpace(Answer2) && !string.IsNullOrWhiteSpace(Answer3) && !string.IsNullOrWhiteSpace(MobileNumber)
                        && (!HasSetSecondCheckInfo || OldInfo == null || (Answer1 != OldInfo.Answer1 || Answer2 != OldInfo.Answer2 || Answer3 != OldInfo.Answer3 || MobileNumber != OldInfo.MobileNumber))
                    );
                }
                // When verification is already set, Set stays disabled until an answer or the
                // mobile number differs from the loaded values; if the query did not fill OldInfo,
                // there is nothing to compare against and this condition does not block Set.
                return _SetCommand;
            }
        }

        /// <summary>
        /// Moves keyboard focus to the next element in tab order. If nothing is focused, or the
        /// focused element is not a UIElement, it does nothing.
        /// </summary>
        private static void MoveToNextUI()
        {
            var ele = System.Windows.Input.Keyboard.FocusedElement as System.Windows.UIElement;
            if (ele != null)
            {
                ele.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
            }
        }

        public ICommand EnterCommand
        {
            get
            {
                if (_EnterCommand == null)
                {
                    // Always enabled, so pressing Enter advances focus field by field instead of
                    // submitting.
                    _EnterCommand = new RelayCommand((param) =>
                        {
                            MoveToNextUI();
                        }, (param) => true
                    );
                }
                return _EnterCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    // Enabled whenever no query or update is in progress. The await lets the UI
                    // stay responsive while the cancel request runs.
                    _CancelCommand = new RelayCommand(async (param) =>
                        {
                            var ret = await CATSSecondCheckInfoAdapter.CancelSecondCheck();
                            CommonHelpers.TryBeginInvoke(System.Windows.Application.Current, () =>
                            {
                                if (ret.nRetCode == 0)
                                {
                                    CATSAccountInfoViewModel info = CATSAccountInfoAdapter.GetCATSAccountInfo();
                                    // After a successful cancel the account's LoginType is set to
                                    // "0", and the dialog closes.
                                    info.LoginType = "0";
                                    CloseCommand.Execute(null);
                                }
                                else
                                {
                                    // The error is shown without a title, and the dialog stays
                                    // open.
                                    MessageBoxUtils.WPFMessageBox.Show(ret.sErrorMsg);
                                }
                            });
                        }, (param) => !IsInTransaction
                       );
                }
                return _CancelCommand;
            }
        }

        /// <summary>
        /// The query result goes into a separate instance, so the bound fields stay unchanged until
        /// the query succeeds. That instance then becomes OldInfo for change detection.
        /// </summary>
        public SecondCheckInfoSettingViewModel()
        {
            // Decides whether SetCommand requires an edit before enabling. If verification is not
            // set yet, loaded values can be submitted unchanged.
            HasSetSecondCheckInfo = CATSAccountInfoAdapter.GetCATSAccountInfo().IsSafeLogin;
            // 先获取二次验证信息
            var info = new SecondCheckInfoSettingViewModel(false);
            // Marked busy before the query starts, so Set and Cancel stay disabled until the
            // callback runs.
            IsInTransaction = true;
            CATSSecondCheckInfoAdapter.QuerySecondCheckInfo(info, (ret, msg) =>
                {
                    IsInTransaction = false;
                    if (ret)
                    {
                        // OldInfo keeps the queried instance, and its values are copied into this
                        // one. Later edits change only this instance, so OldInfo still holds what
                        // was loaded.
                        OldInfo = info;
                        MobileNumber = OldInfo.MobileNumber;
                        Question1 = OldInfo.Question1;
                        Question2 = OldInfo.Question2;
                        Question3 = OldInfo.Question3;
                        Answer1 = OldInfo.Answer1;
                        Answer2 = OldInfo.Answer2;
                        Answer3 = OldInfo.Answer3;
                        // These assignments did not come from user input, so WPF is told to
                        // re-evaluate CanExecute now instead of waiting for the next input event.
                        CommandManager.InvalidateRequerySuggested();
                    }
                    else
                    {
                        // On failure the fields stay empty and OldInfo stays null, so the edit
                        // comparison in the Set check never blocks.
                        MessageBoxUtils.WPFMessageBox.Show(msg);
                } }
            );
        }
        /// <summary>
        /// Creates an instance without the query in the public constructor. That constructor builds
        /// one of these, so using the public one there would recurse without end. The bool exists
        /// only to give a distinct signature.
        /// </summary>
        private SecondCheckInfoSettingViewModel(bool binit) { }
    }
}
