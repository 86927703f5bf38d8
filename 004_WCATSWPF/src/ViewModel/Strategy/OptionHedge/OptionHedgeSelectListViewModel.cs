/*
 * Shows the option contracts chosen for one account and opens a modal dialog to edit that choice.
 * The IsGroupHedge flag, fixed at construction, picks which dialog opens: the contract filter for
 * group hedging, or the held-position picker otherwise. Both dialogs receive the underlying, the
 * current selection and the account passed as the command parameter. When a dialog raises
 * SelectCompleted, a non-empty result replaces SelectedContractList and an empty result clears it,
 * and the window closes. The window also closes on the dialog's RequestClose.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.DataModel;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    /// <summary>
    /// 显示分账户，兼容多账户
    /// </summary>
    public class OptionHedgeSelectListViewModel : BaseViewModel
    {
        /// <summary>
        /// Option account type and account default to an empty string, not null.
        /// </summary>
        private string _OptionAcctType = string.Empty;
        public string OptionAcctType
        {
            get { return _OptionAcctType; }
            set
            {
                if (_OptionAcctType != value)
                {
                    _OptionAcctType = value;
                    OnPropertyChanged("OptionAcctType");
                }
            }
        }

        private string _OptionAcct = string.Empty;
        public string OptionAcct
        {
            get { return _OptionAcct; }
            set
            {
                if (_OptionAcct != value)
                {
                    _OptionAcct = value;
                    OnPropertyChanged("OptionAcct");
                }
            }
        }

        /// <summary>
        /// Created empty in the constructor. EditCommand may later swap it for the dialog's own
        /// collection, which raises a change because the reference differs.
        /// </summary>
        private ObservableCollection<OptionBaseInfo> _SelectedContractList;
        public ObservableCollection<OptionBaseInfo> SelectedContractList
        {
            get { return _SelectedContractList; }
            set
            {
                if (_SelectedContractList != value)
                {
                    _SelectedContractList = value;
                    OnPropertyChanged("SelectedContractList");
                }
            }
        }

        /// <summary>
        /// Used as the caption of whichever dialog EditCommand opens.
        /// </summary>
        private string _Title = string.Empty;
        public string Title
        {
            get { return _Title; }
            set
            {
                if (_Title != value)
                {
                    _Title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// Passed unchanged to both dialogs as the underlying for building their rows.
        /// </summary>
        private string _Underlying = string.Empty;
        public string Underlying
        {
            get { return _Underlying; }
            set
            {
                if (_Underlying != value)
                {
                    _Underlying = value;
                    OnPropertyChanged("Underlying");
                }
            }
        }

        private bool _IsShowUsedForContract;
        public bool IsShowUsedForContract
        {
            get { return _IsShowUsedForContract; }
            set
            {
                if (_IsShowUsedForContract != value)
                {
                    _IsShowUsedForContract = value;
                    OnPropertyChanged("IsShowUsedForContract");
                }
            }
        }
        /// <summary>
        /// Set once by the constructor and not notified; it chooses the dialog type on every edit.
        /// </summary>
        public bool IsGroupHedge
        {
            get; set;
        }


        public OptionHedgeSelectListViewModel(bool isGroupHedge)

        {
            this.SelectedContractList = new ObservableCollection<OptionBaseInfo>();
            this.IsGroupHedge = isGroupHedge;
        }



        private ICommand _EditCommand;
        public ICommand EditCommand
        {
            get
            {
                if (_EditCommand == null)
                {
                    _EditCommand = new RelayCommand(param =>
                    {
                        // The command parameter must be a ModelAccount; anything else, including
                        // null, makes the command do nothing.
                        if (param == null || !(param is ModelAccount))
                        {
                            return;
                        }
                        ModelAccount acctInfo = param as ModelAccount;
                        if (acctInfo == null)
                            return;


                        // Group hedging opens a resizable 1125x700 filter window; otherwise a
                        // fixed-size 570x550 picker for held positions opens. Both are owned by
                        // the main window.
                        if (IsGroupHedge)
                        {
                            // The current selection is passed in so the dialog can preselect what
                            // was chosen before.
                            OptionHedgeContractFilterViewModel vm = new OptionHedgeContractFilterViewModel(Underlying, SelectedContractList, acctInfo.AcctType, acctInfo.Account);
                            Window filterWindow = new DefaultWindow
                            {
                                Title = Title,
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.CanResizeWithGrip,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Width = 1125,
                                Height = 700,
                                Content = vm,
                            };
                            vm.RequestClose += (o, e) =>
                            {
                                filterWindow.Close();
                            };
            
                            // A non-empty result makes this view model hold the dialog's
                            // collection itself. An empty or null result clears the existing
                            // collection in place, so any other holder of that collection sees it
                            // emptied too.
                            vm.SelectCompleted += (o, e) =>
                            {
                                OptionHedgeContractFilterViewModel tvm = o as OptionHedgeContractFilterViewModel;
                                if (tvm != null)
                                {
                                    if (tvm.SelectedOptionContract != null &&
                                        tvm.SelectedOptionContract.Count > 0)
                                    {
                                        SelectedContractList = tvm.SelectedOptionContract;
                                    }
                                    else
                                    {
                                        SelectedContractList.Clear();
                                    }

                                }
                                filterWindow.Close();
                            };
                            // ShowDialog blocks until either the RequestClose or SelectCompleted
                            // handler closes the window.
                            filterWindow.ShowDialog();
                        }
                        else //非参与单合约过滤
                        {
                            // This picker raises SelectCompleted only once every selected row has
                            // a direction, so a list set here never contains a row without one.
                            OptionHedgeNotParticipateContractViewModel vm = new OptionHedgeNotParticipateContractViewModel(Underlying, SelectedContractList
                                , acctInfo.AcctType, acctInfo.Account);
                            Window filterWindow = new DefaultWindow
                            {
                                Title = Title,
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Width = 570,
                                Height = 550,
                                Content = vm,
                            };
                            vm.RequestClose += (o, e) =>
                            {
                                filterWindow.Close();
                            };
                            // Handled the same way as the group case: replace with a non-empty
                            // result, clear on an empty one, then close.
                            vm.SelectCompleted += (o, e) =>
                            {
                                OptionHedgeNotParticipateContractViewModel tvm = o as OptionHedgeNotParticipateContractViewModel;
                                if (tvm != null)
                                {
                                    if (tvm.SelectedOptionContract != null &&
                                        tvm.SelectedOptionContract.Count > 0)
                                    {
                                        SelectedContractList = tvm.SelectedOptionContract;
                                    }
                                    else
                                    {
                                        SelectedContractList.Clear();
                                    }

                                }
                                filterWindow.Close();
                            };
                            filterWindow.ShowDialog();
                        }
                    });
                }
                return _EditCommand;
            }

        }
    }

   
}
