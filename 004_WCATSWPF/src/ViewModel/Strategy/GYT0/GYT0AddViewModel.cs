/*
 * Backs the dialog that adds or edits a strategy instance for one of the StrategyType values
 * handled here: it picks a trading account, holds the GYT0Param being edited and turns both into a
 * GYT0InstanceViewModel. The constructor sets one display flag per strategy type. Those flags
 * drive DialogHeight and decide whether account changes refill the buy and sell trade-side lists.
 * Changes to Param come back through Param_PropertyChanged, which resizes the dialog or loads
 * interest rates. A whitelist can be imported from a two-column CSV, where every row is checked
 * before any row is stored, and then viewed in separate windows. Adding runs the base input check,
 * then the whitelist check, then CreateInstance.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using WCATSWPF.Common;
using WCATSCS.Utils;
using System.Windows.Input;
using WCATSWPF.DataModel;
using WCATSCS.Utils.CSVFile;
using MessageBoxUtils;
using System.Windows;
using System.Windows.Forms;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Trade;
using CATSBizManager_CSharp;
using System.Data.SqlTypes;
using WCATSWPF.ViewModel.Strategy.QUADAVIK;

namespace WCATSWPF.ViewModel.Strategy.GYT0
{
    public class GYT0AddViewModel : StrategyAddViewModel
    {
        /// <summary>
        /// Param_PropertyChanged is attached only to the GYT0Param created in the constructor, so a
        /// GYT0Param assigned later through this setter is not listened to.
        /// </summary>
        private GYT0Param _Param;
        public GYT0Param Param
        {
            get { return _Param; }
            set
            {
                UpdateProperty(ref _Param, value); ;
            }
        }

        /// <summary>
        /// Neither this flag nor IsForChangeParam is read inside this class; they only notify the
        /// view.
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
                    OnPropertyChanged("IsJustViewing");
                }
            }
        }

        private bool _IsForChangeParam;
        public bool IsForChangeParam
        {
            get { return _IsForChangeParam; }
            set
            {
                if (_IsForChangeParam != value)
                {
                    _IsForChangeParam = value;
                    OnPropertyChanged("IsForChangeParam");
                }
            }
        }

        /// <summary>
        /// Defaults to true and is never changed here, so any restriction on switching accounts
        /// comes from outside.
        /// </summary>
        private bool _IsCanChangeAccount = true;
        public bool IsCanChangeAccount
        {
            get { return _IsCanChangeAccount; }
            set
            {
                if (_IsCanChangeAccount != value)
                {
                    _IsCanChangeAccount = value;
                    OnPropertyChanged("IsCanChangeAccount");
                }
            }
        }

        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }
        public StrategyType Type { get; private set; }

        /// <summary>
        /// This flag and the other Is...T0 flags below are set once in the constructor from the
        /// StrategyType; IsKFGYT0 covers two types. They choose the DialogHeight branch and whether
        /// account changes are tracked. Their setters do not raise DialogHeight.
        /// </summary>
        private bool _IsHaoXingT0;
        public bool IsHaoXingT0
        {
            get { return _IsHaoXingT0; }
            set
            {
                if (_IsHaoXingT0 != value)
                {
                    _IsHaoXingT0 = value;
                    OnPropertyChanged("IsHaoXingT0");
                }
            }
        }

        private bool _IsZCETFT0;
        /// <summary>
        /// 是否显示指数ETF T0
        /// </summary>
        public bool IsZCETFT0
        {
            get { return _IsZCETFT0; }
            set
            {
                if (_IsZCETFT0 != value)
                {
                    _IsZCETFT0 = value;
                    OnPropertyChanged("IsZCETFT0");
                }
            }
        }

        private bool _IsKFT0;
        public bool IsKFT0
        {
            get { return _IsKFT0; }
            set
            {
                if (_IsKFT0 != value)
                {
                    _IsKFT0 = value;
                    OnPropertyChanged("IsKFT0");
                }
            }
        }

        private bool _IsKFPlusT0;
        public bool IsKFPlusT0
        {
            get { return _IsKFPlusT0; }
            set
            {
                if (_IsKFPlusT0 != value)
                {
                    _IsKFPlusT0 = value;
                    OnPropertyChanged("IsKFPlusT0");
                }
            }
        }


        private bool _IsQNDT0;
        /// <summary>
        /// 是否显示QND T0
        /// </summary>
        public bool IsQNDT0
        {
            get { return _IsQNDT0; }
            set
            {
                if (_IsQNDT0 != value)
                {
                    _IsQNDT0 = value;
                    OnPropertyChanged("IsQNDT0");
                }
            }
        }

        private bool _IsFTT0;
        public bool IsFTT0
        {
            get { return _IsFTT0; }
            set
            {
                if (_IsFTT0 != value)
                {
                    _IsFTT0 = value;
                    OnPropertyChanged("IsFTT0");
                }
            }
        }

        private bool _IsHXSTableT0;
        public bool IsHXSTableT0
        {
            get { return _IsHXSTableT0; }
            set
            {
                if (_IsHXSTableT0 != value)
                {
                    _IsHXSTableT0 = value;
                    OnPropertyChanged("IsHXSTableT0");
                }
            }
        }

        private bool _IsTLT0;
        public bool IsTLT0
        {
            get { return _IsTLT0; }
            set
            {
                if (_IsTLT0 != value)
                {
                    _IsTLT0 = value;
                    OnPropertyChanged("IsTLT0");
                }
            }
        }

        private bool _IsXHT0;
        public bool IsXHT0
        {
            get { return _IsXHT0; }
            set
            {
                if (_IsXHT0 != value)
                {
                    _IsXHT0 = value;
                    OnPropertyChanged("IsXHT0");
                }
            }
        }

        private bool _IsJGT0;
        public bool IsJGT0
        {
            get { return _IsJGT0; }
            set
            {
                if (_IsJGT0 != value)
                {
                    _IsJGT0 = value;
                    OnPropertyChanged("IsJGT0");
                }
            }
        }

        private bool _IsKFGYT0;

        public bool IsKFGYT0
        {
            get { return _IsKFGYT0; }
            set
            {
                if (_IsKFGYT0 != value)
                {
                    _IsKFGYT0 = value;
                    OnPropertyChanged("IsKFGYT0");
                }
            }
        }

        private bool _IsSYWT0;
        public bool IsSYWT0
        {
            get { return _IsSYWT0; }
            set
            {
                if (_IsSYWT0 != value)
                {
                    _IsSYWT0 = value;
                    OnPropertyChanged("IsSYWT0");
                }
            }
        }

        /// <summary>
        /// Filled only by OnAccountChanged from the account type, so it stays null for types the
        /// constructor does not hook, such as ZCETFT0 and TLT0.
        /// </summary>
        public IList<String> _BuyTradeSideList;
        public IList<String> BuyTradeSideList
        {
            get { return _BuyTradeSideList; }
            set
            {
                if (_BuyTradeSideList != value)
                {
                    _BuyTradeSideList = value;
                    OnPropertyChanged("BuyTradeSideList");
                }
            }
        }

        public IList<String> _SellTradeSideList;
        public IList<String> SellTradeSideList
        {
            get { return _SellTradeSideList; }
            set
            {
                if (_SellTradeSideList != value)
                {
                    _SellTradeSideList = value;
                    OnPropertyChanged("SellTradeSideList");
                }
            }
        }

        /// <summary>
        /// Filled only for credit accounts; stock and EQD accounts leave any earlier value in
        /// place.
        /// </summary>
        public IList<String> _BuyTradeSide2List;
        public IList<String> BuyTradeSide2List
        {
            get { return _BuyTradeSide2List; }
            set
            {
                if (_BuyTradeSide2List != value)
                {
                    _BuyTradeSide2List = value;
                    OnPropertyChanged("BuyTradeSide2List");
                }
            }
        }

        /// <summary>
        /// Also notifies DialogHeight, because switching between credit and non-credit accounts is
        /// one of the few events that makes the view read the height again.
        /// </summary>
        private bool _IsCreditAcct;
        public bool IsCreditAcct
        {
            get { return _IsCreditAcct; }
            set
            {
                if (_IsCreditAcct != value)
                {
                    _IsCreditAcct = value;
                    OnPropertyChanged("IsCreditAcct");
                    OnPropertyChanged("DialogHeight");
                }
            }
        }

        /// <summary>
        /// The base height comes from the first matching flag group, then 170 is added, plus 38
        /// when the sub-account chooser is shown. Example: HXT0 with the chooser gives 460 + 170 +
        /// 38 = 668; TLT0 without it gives 212 + 170 = 382; a type with no flag gives 320 + 170 =
        /// 490.
        /// </summary>
        public int DialogHeight
        {
            get
            {
                var defaultHeight = 320;
                if (IsHaoXingT0 || IsHXSTableT0 || IsFTT0 || IsXHT0 || IsJGT0 || IsKFGYT0)
                {
                    defaultHeight = 460;
                }
                else if (IsZCETFT0)
                {
                    defaultHeight = 360 ;
                }
                else if (IsKFT0 || IsKFPlusT0 || IsSYWT0)
                {
                    defaultHeight = 405;
                }
                else if (IsQNDT0)
                {
                    defaultHeight = 520;
                }
                else if (IsTLT0)
                {
                    defaultHeight = 212;
                }
                defaultHeight = defaultHeight + 170 ;
                defaultHeight = defaultHeight + (IsShowChooseASubAccount ? 38 : 0 );
                return defaultHeight;
            }
        }

        /// <summary>
        /// When true, ViewWhiteListCommand shows the instance lists even if an imported whitelist
        /// exists.
        /// </summary>
        private bool _IsWhiteInstancesListVisible;
        public bool IsWhiteInstancesListVisible
        {
            get => _IsWhiteInstancesListVisible;
            set
            {
                if (_IsWhiteInstancesListVisible != value)
                {
                    _IsWhiteInstancesListVisible = value;
                    OnPropertyChanged("IsWhiteInstancesListVisible");
                }
            }
        }

        private ICommand _ChangeParamCommand;
        /// <summary>
        /// Raised before the whitelist check below, so listeners run even when an empty whitelist
        /// keeps the dialog open.
        /// </summary>
        public event EventHandler ChangeParamEvent;
        public ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                {
                    // Can execute only while PrevCheckInputValide returns true. The handler closes
                    // the dialog through CloseCommand only after the whitelist check passes.
                    _ChangeParamCommand = new RelayCommand((param) =>
                    {
                        if (ChangeParamEvent != null)
                        {
                            ChangeParamEvent(this, new EventArgs());
                        }
                        // Importing is switched on but nothing was imported, which is the same
                        // rule AddStrategy applies.
                        if(Param.IsCheckedImportWhiteList && Param.ImportWhiteList.Count < 1)
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Thewhitelistcannotbeempty"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        CloseCommand.Execute(null);
                    }, (param) => PrevCheckInputValide());
                }
                return _ChangeParamCommand;
            }
        }

        private bool _IsWhiteListVisible;
        public bool IsWhiteListVisible {
            get => _IsWhiteListVisible; 
            set 
            {
                if(_IsWhiteListVisible != value)
                {
                    _IsWhiteListVisible = value; 
                    OnPropertyChanged("IsWhiteListVisible");
                } 
            }
        }

        /// <summary>
        /// Fixed at construction. When true it adds 38 to DialogHeight.
        /// </summary>
        private bool _IsShowASubAccount;
        public bool IsShowChooseASubAccount {
            get => _IsShowASubAccount; 
            set 
            {
                if (_IsShowASubAccount != value)
                {
                    _IsShowASubAccount = value;
                    OnPropertyChanged("IsShowChooseASubAccount");
                }
            }
        }


        private ICommand _ImportCSVCommand;
        public ICommand ImportCSVCommand
        {
            get
            {
                if (_ImportCSVCommand == null)
                {
                    _ImportCSVCommand = new RelayCommand((param) =>
                    {
                        OpenFileDialog openFileDialog = new OpenFileDialog();
                        openFileDialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                        openFileDialog.FilterIndex = 1;
                        openFileDialog.Multiselect = false;
                        // Cancelling the dialog leaves the current whitelist untouched; only OK
                        // starts an import.
                        var result = openFileDialog.ShowDialog();
                        if (result == DialogResult.OK)
                        {
                            ImportWhiteListCSV(openFileDialog.FileName);
                        }                      
                    });
                }
                return _ImportCSVCommand;
            }
        }

        private ICommand _ViewWhiteListCommand;
        public ICommand ViewWhiteListCommand
        {
            get
            {
                if (_ViewWhiteListCommand == null)
                {
                    _ViewWhiteListCommand = new RelayCommand((param) =>
                    {
                        // Shows the imported whitelist when one exists and the instance view is
                        // off. In every other case, including an empty imported list, it shows the
                        // instance's custom and failed lists.
                        if (Param.ImportWhiteList != null && Param.ImportWhiteList.Count != 0 && !this.IsWhiteInstancesListVisible)
                        {
                            GYT0ImportWhiteListViewModel viewModel = new GYT0ImportWhiteListViewModel(Param.ImportWhiteList);
                            var win = new DefaultWindow()
                            {
                                Title = $"{ResourcesHelper.GetResource("Res_WhiteList1")}({this.AccountComprehensiveInfo?.CurrentAccount?.AcctType}_{this.AccountComprehensiveInfo?.CurrentAccount?.Account})",
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = System.Windows.Application.Current.MainWindow,
                                Width = 600,
                                Height = 400,
                                Content = viewModel
                            };
                            viewModel.RequestClose += (o, e) =>
                            {
                                win.Close();
                            };
                            win.ShowDialog();
                        }
                        else
                        {
                            GYT0InstancesWhiteListViewModel viewModel = new GYT0InstancesWhiteListViewModel(Param.CustomWhiteList, Param.FailWhiteList);
                            // The window is 800 wide only when both the custom and failed lists
                            // have entries, and 600 otherwise. Both lists are dereferenced here,
                            // so they must not be null.
                            var win = new DefaultWindow()
                            {
                                Title = $"{ResourcesHelper.GetResource("Res_InstanceWhitelistList")}({this.AccountComprehensiveInfo?.CurrentAccount?.AcctType}_{this.AccountComprehensiveInfo?.CurrentAccount?.Account})",
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.CanResizeWithGrip,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = System.Windows.Application.Current.MainWindow,
                                Width = (Param.CustomWhiteList.Count == 0 || Param.FailWhiteList.Count == 0 ? 600 : 800),
                                Height = 400,
                                Content = viewModel
                            };
                            viewModel.RequestClose += (o, e) =>
                            {
                                win.Close();
                            };
                            win.ShowDialog();
                        }

                    });
                }
                return _ViewWhiteListCommand;
            }
        }

        public FocusManagerLogicBox FocusLogicBox { get; set; }


        /// <summary>
        /// The order matters: AccountComprehensiveInfo and Param must exist before OnAccountChanged
        /// runs, because that method reads the current account and writes
        /// Param.IsCheckedBuyTradeSide2.
        /// </summary>
        public GYT0AddViewModel(StrategyType type)
        {
            this.Type = type;
            // Both TLT0 variants get an account list without EQD accounts; every other type
            // accepts stock, credit and EQD accounts.
            if(type == StrategyType.TLT0 ||type == StrategyType.TLT0_ZY)
            {
                this.AccountComprehensiveInfo = new TLT0AccountComprehensiveInfoViewModel();
                IsTLT0 = true;
            }
            else
            {
                this.AccountComprehensiveInfo = new T0AccountComprehensiveInfoViewModel();
            }
            
            this.Param = new GYT0Param();
            this.Param.PropertyChanged += Param_PropertyChanged;
            IsZCETFT0 = this.Type == StrategyType.ZCETFT0;
            IsHaoXingT0 = this.Type == StrategyType.HXT0;
            IsKFT0 = this.Type == StrategyType.KFT0;
            IsQNDT0 = this.Type == StrategyType.QNDT0;
            IsFTT0 = this.Type == StrategyType.FTT0;
            IsHXSTableT0 = type == StrategyType.HXSTableT0;
            IsKFPlusT0 = type == StrategyType.KFPlusT0;
            IsXHT0 = type == StrategyType.XHT0;
            IsJGT0 = type == StrategyType.JGT0;
            IsKFGYT0 = type == StrategyType.KFGYT0 || type == StrategyType.KFGYPlusT0;
            IsSYWT0 = type == StrategyType.SYWT0;

            // Only these types track account changes. OnAccountChanged is called once right away
            // so the trade-side lists match an account that is already selected.
            if (IsHaoXingT0 || IsKFT0|| IsQNDT0 || IsFTT0 || IsHXSTableT0 || IsKFPlusT0 || IsXHT0 || IsJGT0 || IsKFGYT0 || IsSYWT0)
            {
                this.AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
                OnAccountChanged();
            }
            FocusLogicBox = new Common.FocusManagerLogicBox();
            FocusLogicBox = FocusLogicBox;

            // Computed on the freshly created Param; it is refreshed again after a CSV import.
            IsWhiteListVisible = Param.ImportWhiteList != null && Param.ImportWhiteList.Count != 0;
            // Shown only when the user setting is on and the CATS account info reports a debug
            // version.
            IsShowChooseASubAccount = BasicSettingViewModel.GetChooseASubAccountWhenPlacingAnOrderCheck() && CATSAdapter.CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion();
        }

        /// <summary>
        /// Relays only two Param properties: the second buy side changes the layout, and the
        /// interest-rate toggle loads or clears the three rate fields.
        /// </summary>
        private void Param_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsCheckedBuyTradeSide2")
            {
                OnPropertyChanged("DialogHeight");
            }
            else if (e.PropertyName == "IsShowInterestRate")
            {
                if (Param.IsShowInterestRate)
                {
                    LoadInterestRateData();
                }
                else
                {
                    // Hiding the rates resets them to "--", the same placeholder used when the
                    // query fails.
                    this.Param.IntradayFinancingRate = "--";
                    this.Param.OvernightFinancingRate = "--";
                    this.Param.PenaltyRate = "--";
                }
            }
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            OnAccountChanged();
        }

        /// <summary>
        /// Does nothing until an account with a non-blank account type is selected. An account type
        /// that is neither stock, EQD nor credit leaves every list as it was.
        /// </summary>
        private void OnAccountChanged()
        {
            if (AccountComprehensiveInfo == null ||
                AccountComprehensiveInfo.CurrentAccount == null ||
                AccountComprehensiveInfo.CurrentAccount.AcctType.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            // Stock and EQD accounts get single-entry side lists, and the second buy side is
            // unchecked so it cannot stay active for a non-credit account.
            if (CATSBizBase.IsStockAcct(this.AccountComprehensiveInfo.CurrentAccount.AcctType) ||
                CATSBizBase.IsEQDAcct(this.AccountComprehensiveInfo.CurrentAccount.AcctType))
            {
                IsCreditAcct = false;
                Param.IsCheckedBuyTradeSide2 = false;
                BuyTradeSideList = new List<string>() { "1" };
                SellTradeSideList = new List<string>() { "2" };
            }
            else if (CATSBizBase.IsCreditAcct(this.AccountComprehensiveInfo.CurrentAccount.AcctType))
            {
                // Credit accounts always get the two-entry second buy list. JGT0 additionally
                // widens both main lists to three entries.
                IsCreditAcct = true;
                BuyTradeSide2List = new List<string>() { "1", "A" };
                if (!IsJGT0)
                {
                    BuyTradeSideList = new List<string>() { "1", "A" };
                    SellTradeSideList = new List<string>() { "2" };
                }
                else
                {
                    BuyTradeSideList = new List<string>() { "1", "A", "C" };
                    SellTradeSideList = new List<string>() {  "2", "D", "B" };
                }
            }
        }

        /// <summary>
        /// Copies the chosen account into the new instance, using empty strings when no account is
        /// selected, then copies every parameter through Param.CopyTo.
        /// </summary>
        public override StrategyInstanceViewModel CreateInstance()
        {
            GYT0InstanceViewModel instanceViewModel = new GYT0InstanceViewModel(Type);
            instanceViewModel.AccountType = this.AccountComprehensiveInfo.CurrentAccount?.AcctType ?? string.Empty;
            instanceViewModel.Account = this.AccountComprehensiveInfo.CurrentAccount?.Account ?? string.Empty;
            this.Param.CopyTo(instanceViewModel.Param);
            return instanceViewModel;
        }

        /// <summary>
        /// Returns the first failing check in order: 1 no account, 2 start time unset, 3 end time
        /// unset. DateTime.MinValue counts as unset, and 0 means the input is complete. Example:
        /// with no account and no times the result is 1.
        /// </summary>
        public override int GetInputCode()
        {
            if (this.AccountComprehensiveInfo.CurrentAccount == null)
            {
                return 1;
            }
            if (Param.StartTime == DateTime.MinValue)
            {
                return 2;
            }
            if (Param.EndTime == DateTime.MinValue)
            {
                return 3;
            }
            return 0;
        }
        /// <summary>
        /// Maps each non-zero code from GetInputCode to the resource key of its message, so a new
        /// code needs an entry in both places.
        /// </summary>
        protected override Dictionary<int, String> InitCodeToMsgDic()
        {
            return new Dictionary<int, string>
            {
                {1, "Res_PleaseSelectTradingAccount" },
                {2, "Res_PleaseEnterTheStartTime" },
                {3, "Res_PleaseEnterTheEndTime" },
            };
        }

        /// <summary>
        /// Reads a CSV of symbol and maximum quantity pairs, collects every row error, and throws
        /// one exception that the catch at the end shows in a message box. The whitelist is filled
        /// and displayed only when there are no errors.
        /// </summary>
        private void ImportWhiteListCSV(string fileName)
        {
            try
            {
                // Comma separator and double-quote quoting. The last argument is passed straight
                // to CSVReader.
                using (var reader = new CSVReader(fileName, ',', '\"', false))
                {
                    // The stored whitelist is replaced by an empty list before parsing, so a file
                    // that fails validation leaves Param.ImportWhiteList empty.
                    Param.ImportWhiteList = new List<GYT0ImportWhiteListItem>();
                    var newWhiteList = new List<GYT0ImportWhiteListItem>();

                    ///空白行不导入
                    var previewList = reader.Lines().Where(x => x.Length != 0 && !(x.Length == 1 && string.IsNullOrEmpty(x[0].Trim()))).ToList();
                    // The blank-row filter above drops only rows with no fields or a single
                    // whitespace field. A row such as "," has two empty fields, so it stays and
                    // fails the checks further down.
                    var errorMsgs = new List<string>();
                    // The column check stops at the first row that does not have exactly two
                    // fields and aborts the import right away, before any value is checked.
                    for (var i = 0; i < previewList.Count; i++)
                    {
                        if (previewList[i].Length != 2)
                        {
                            errorMsgs.Add(ResourcesHelper.GetResource("Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe", WordsType.行) + 2 +
            ResourcesHelper.GetResource("Res_ColumnData", WordsType.列 | WordsType.句尾));
                            break;
                        }
                    }
                    if (errorMsgs.Count > 0)
                    {
                        throw new Exception(String.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.行 | WordsType.句首) + "\r\n" + "{0}", string.Join("\r\n", errorMsgs)));
                    }
                    // Row numbers in the messages come from IndexOf in the filtered list, so they
                    // count non-blank rows only and can differ from file line numbers.
                    foreach (var arr in previewList)
                    {
                        GYT0ImportWhiteListItem item = new GYT0ImportWhiteListItem();
                        item.Symbol = arr[0].Trim();
                        var 查看逐单报补偿值 = arr[1].Trim();
                        // A value must parse as a long, fit in an int and be greater than zero.
                        // Example: "3000000000" passes IsLong but exceeds 2147483647 and is
                        // reported as out of range.
                        if (!查看逐单报补偿值.IsLong())
                        {
                            errorMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.行) + "{0}" + ResourcesHelper.GetResource("Res_LineMaximumCommissionQuantity", WordsType.行) + "({1})" + ResourcesHelper.GetResource("Res_MustBeAnInteger", WordsType.行 | WordsType.句尾),
                                previewList.IndexOf(arr) + 1, 查看逐单报补偿值));

                            continue;
                        }
                        if (Convert.ToInt64(查看逐单报补偿值) > int.MaxValue)
                        {
                            errorMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.行) + "{0}" + ResourcesHelper.GetResource("Res_LineMaximumCommissionQuantity", WordsType.行) + "({1})" + "超出范围，不能大于" + int.MaxValue.ToString(),
                                previewList.IndexOf(arr) + 1, 查看逐单报补偿值));

                            continue;
                        }

                        // A row with a value of zero or less is still added to newWhiteList, but
                        // its recorded error aborts the import at the final check, so it is never
                        // stored.
                        if (查看逐单报补偿值.ToInt(-1) <= 0)
                        {
                            errorMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.行) + "{0}" + ResourcesHelper.GetResource("Res_LineMaximumCommissionQuantity", WordsType.行) + "({1})" + "必须大于0",
             previewList.IndexOf(arr) + 1, 查看逐单报补偿值));
                        }
                        item.LongLimitQty = 查看逐单报补偿值.ToInt(-1);
                        newWhiteList.Add(item);
                    }
                    // Symbols are compared after trimming and with exact case. Each repeated
                    // symbol is listed once in the error.
                    var duplicatedSymbols = newWhiteList.GroupBy(x => x.Symbol).Where(y => y.Count() > 1).Select(g => g.Key).ToList();
                    if(duplicatedSymbols != null && duplicatedSymbols.Count > 0)
                    {
                        var info = string.Join(",", duplicatedSymbols);
                        errorMsgs.Add("股票代码重复：" + info);
                    }
                    if (errorMsgs.Count > 0)
                    {
                        throw new Exception(String.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.行 | WordsType.句首) + "\r\n" + "{0}", string.Join("\r\n", errorMsgs)));
                    }

                    // Reached only when every row passed, so the stored list never holds a partial
                    // import.
                    Param.ImportWhiteList.Clear();
                    Param.ImportWhiteList.AddRange(newWhiteList);

                    Dispose();
                    // The visibility flag is updated before the modal viewer opens, so it is
                    // already correct when the viewer closes.
                    IsWhiteListVisible = Param.ImportWhiteList != null && Param.ImportWhiteList.Count != 0;
                    GYT0ImportWhiteListViewModel viewModel = new GYT0ImportWhiteListViewModel(Param.ImportWhiteList);
                    // The viewer is wider under the English locale, 800 instead of 600.
                    var win = new DefaultWindow()
                    {
                        Title = ResourcesHelper.GetResource("Res_WhiteList"),
                        ShowInTaskbar = false,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = System.Windows.Application.Current.MainWindow,
                        Width = LocalizationHelper.Singleton.IsEn ? 800 : 600,
                        Height = 400,
                        Content = viewModel
                    };
                    viewModel.RequestClose += (o, e) =>
                    {
                        win.Close();
                    };
                    win.ShowDialog();
                }
            }
            catch (Exception e)
            {
                // Shows file-open failures, CSV reader failures and validation messages in one
                // reminder box.
                WPFMessageBox.Show(e.Message, ResourcesHelper.GetResource("Res_Remind"), true);
            }
        }

        /// <summary>
        /// Fails without creating anything if the base input check fails or importing is switched
        /// on with an empty whitelist. On success it hands the new instance to the base AddStrategy
        /// overload and returns it.
        /// </summary>
        protected override bool AddStrategy(bool start, out StrategyInstanceViewModel outInstance)
        {
            outInstance = null;
            if (!CheckInputValide())
            {
                return false;
            }
            if(Param.IsCheckedImportWhiteList && Param.ImportWhiteList.Count < 1)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Thewhitelistcannotbeempty"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            var ins = CreateInstance();
            if (ins == null)
            {
                return false;
            }
            AddStrategy(start, ins);

            outInstance = ins;
            return true;
        }

        /// <summary>
        /// async void, so callers cannot await it and an exception is not returned to them. Nothing
        /// changes when no account is selected.
        /// </summary>
        public async void LoadInterestRateData()
        {
            if (AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null)
            {
                CRetVal<InterestRateQueryResponseRsp> res = await CATSAwaitAdapter.InterestRateQuery(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account);
                if (res != null && res.nRetCode == 0)
                {
                    // Rates are formatted with five decimals. A null retVal turns all three fields
                    // into null rather than "--".
                    Param.IntradayFinancingRate = res.retVal?.preintr_repay_rate.ToString("N5");
                    Param.OvernightFinancingRate = res.retVal?.compact_rate.ToString("N5");
                    Param.PenaltyRate = res.retVal?.fine_intr_rate.ToString("N5");
                }
                else
                {
                    // A null response or a non-zero nRetCode shows the placeholder in all three
                    // fields.
                    this.Param.IntradayFinancingRate = "--";
                    this.Param.OvernightFinancingRate = "--";
                    this.Param.PenaltyRate = "--";
                }
            }
        }

        /// <summary>
        /// Account list for every type except TLT0: only valid stock, credit or EQD accounts.
        /// </summary>
        public class T0AccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
        {
            protected override bool AccountFilter(ModelAccount account)
            {
                return account.IsAccountValide &&
                    (CATSBizBase.IsStockAcct(account.AcctType) || CATSBizBase.IsCreditAcct(account.AcctType) || CATSBizBase.IsEQDAcct(account.AcctType));
            }
        }

        /// <summary>
        /// Account list for the TLT0 variants: only valid stock or credit accounts.
        /// </summary>
        public class TLT0AccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
        {
            protected override bool AccountFilter(ModelAccount account)
            {
                return account.IsAccountValide &&
                    (CATSBizBase.IsStockAcct(account.AcctType) || CATSBizBase.IsCreditAcct(account.AcctType));
            }
        }

    }
}
