/*
 * Builds the state behind a dialog where the user picks option contracts on one underlying, with
 * calls and puts in separate lists. The constructor loads expiry dates and option pairs and wraps
 * each side in a synchronized view. It then marks the contracts the caller already chose, fills
 * direction and quantity from the account's current positions, and sorts both sides.
 * ConfirmCommand reads the selections from the views and requires a direction on each. It copies
 * the chosen contract infos into SelectedOptionContract and raises SelectCompleted. OptionDirction
 * and DateWrapper supply display text for direction and expiry choices.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    public class OptionHedgeContractFilterViewModel : CloseableViewModel
    {
        private string _AllDate = ResourcesHelper.GetResource("Res_AllMonths");
        public string Title { get; set; }

        private List<DateWrapper> _Dates;
        public List<DateWrapper> Dates
        {
            get => _Dates;
            set
            {
                if (_Dates != value)
                {
                    _Dates = value;
                    OnPropertyChanged(nameof(Dates));
                }
            }
        }

        /// <summary>
        /// Each lock object is passed both to the view factory and to
        /// EnableCollectionSynchronization. WPF binding and the view then take the same lock when a
        /// collection changes off the UI thread.
        /// </summary>
        private object _CallPairInfosSync = new object();
        private object _PutPairInfosSync = new object();

        /// <summary>
        /// Both collections are filled from the same option-pair source. The constructor sets each
        /// row's DisplayInfo to CallInfo on this side and to PutInfo on the put side.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<OptionPairInfo> _CallPairInfos { get; set; } = new System.Collections.ObjectModel.ObservableCollection<OptionPairInfo>();
        private System.Collections.ObjectModel.ObservableCollection<OptionPairInfo> _PutPairInfos { get; set; } = new System.Collections.ObjectModel.ObservableCollection<OptionPairInfo>();

        private SyncNeedListCollecitonView _CallPairInfosView;
        public SyncNeedListCollecitonView CallPairInfosView
        {
            get => _CallPairInfosView;
            set
            {
                if (_CallPairInfosView != value)
                {
                    _CallPairInfosView = value;
                    OnPropertyChanged(nameof(CallPairInfosView));
                }
            }
        }

        private SyncNeedListCollecitonView _PutPairInfosView;
        public SyncNeedListCollecitonView PutPairInfosView
        {
            get => _PutPairInfosView;
            set
            {
                if (_PutPairInfosView != value)
                {
                    _PutPairInfosView = value;
                    OnPropertyChanged(nameof(PutPairInfosView));
                }
            }
        }

        /// <summary>
        /// Each read builds a new list of the direction codes "0", "1" and "2". Their positions
        /// line up with the CurrentSelectedIndex values the constructor parses from a code, so code
        /// "2" picks the third entry.
        /// </summary>
        public static List<OptionDirction> OptionDirectionList
        {
            get
            {
                return new List<OptionDirction>()
                {
                    new OptionDirction(){Direction = "0"},
                    new OptionDirction(){Direction = "1"},
                    new OptionDirction(){Direction = "2"}
                };
            }
        }
        public ObservableCollection<OptionBaseInfo> SelectedOptionContract = new ObservableCollection<OptionBaseInfo>();

        public OptionHedgeContractFilterViewModel(string underlying, ObservableCollection<OptionBaseInfo> selectedContracts, string acctType = "", string acct = "")
        {
            // The list is filled in place after this assignment, so the added entries raise no
            // further Dates change notification.
            Dates = new List<DateWrapper>();
            List<string> dates = OptionHedgeUtils.GetOptionDates(underlying);
            if (dates != null)
            {
                foreach (string date in dates)
                {
                    Dates.Add(new DateWrapper(date));
                }
            }
            if (Dates != null)
            {
                // The empty wrapper at index 0 is the entry whose DateDesc shows the all-months
                // text.
                Dates.Insert(0, new DateWrapper(""));
            }
            try
            {
                // Each side takes its own Copy of the fetched info, because the two sides then set
                // DisplayInfo on their rows to different members.
                _CallPairInfos.AddRange(OptionHedgeUtils.GetOptionInfo(underlying).Copy());
                _PutPairInfos.AddRange(OptionHedgeUtils.GetOptionInfo(underlying).Copy());

                // Views are built only when both sides have rows. Otherwise both views stay null
                // and the rest of the setup is skipped. ConfirmCommand then finds no selections
                // and raises SelectCompleted with an empty SelectedOptionContract.
                if (_CallPairInfos.Count > 0 && _PutPairInfos.Count > 0)
                {
                    CallPairInfosView = OptionContractInfoView.CreateContractInfoView(_CallPairInfos, _CallPairInfosSync);
                    BindingOperations.EnableCollectionSynchronization(_CallPairInfos, _CallPairInfosSync);
                    (CallPairInfosView as OptionContractInfoView)?.InitSelectionManager();

                    PutPairInfosView = OptionContractInfoView.CreateContractInfoView(_PutPairInfos, _PutPairInfosSync);
                    BindingOperations.EnableCollectionSynchronization(_PutPairInfos, _PutPairInfosSync);
                    (PutPairInfosView as OptionContractInfoView)?.InitSelectionManager();

                    _CallPairInfos.ToList().ForEach(x =>
                    {
                        x.DisplayInfo = x.CallInfo;
                    });
                    _PutPairInfos.ToList().ForEach(x =>
                    {
                        x.DisplayInfo = x.PutInfo;
                    });
                    // Rows are matched to the caller's contracts by ContractID. A matched row is
                    // flagged selected and its DisplayInfo is replaced by the caller's own object.
                    // CurrentSelectedIndex is parsed from that object's direction code, so "1"
                    // gives index 1.
                    if (selectedContracts?.Count > 0)
                    {
                        List<OptionPairInfo> call = _CallPairInfos.Where(a => selectedContracts.ToList().Exists(t => a.DisplayInfo.ContractID.Equals(t.ContractID))).ToList();
                        if (call != null)
                        {
                            call.ForEach(x => { x.IsSelected = true; });
                            call.ForEach(x =>
                            {
                                // First cannot fail here, because the Where above kept only rows
                                // whose ContractID appears in selectedContracts.
                                if (x.DisplayInfo != null)
                                    x.DisplayInfo = selectedContracts.First(t => t.ContractID == x.DisplayInfo.ContractID);
                            });
                            call.ForEach(x =>
                            {
                                if(x.DisplayInfo != null && x.DisplayInfo.Direction != null)
                                {
                                    x.DisplayInfo.CurrentSelectedIndex=x.DisplayInfo.Direction.Direction.ToInt();
                                }
                            });
                        }
                        List<OptionPairInfo> put = _PutPairInfos.Where(a => selectedContracts.ToList().Exists(t => a.DisplayInfo.ContractID.Equals(t.ContractID))).ToList();
                        if (put != null)
                        {
                            put.ForEach(x =>
                            {
                                x.IsSelected = true;
                            });
                            put.ForEach(x =>
                            {
                                if (x.DisplayInfo != null)
                                    x.DisplayInfo = selectedContracts.First(t => t.ContractID == x.DisplayInfo.ContractID);
                            });
                            put.ForEach(x =>
                            {
                                if (x.DisplayInfo != null && x.DisplayInfo.Direction != null)
                                {
                                    x.DisplayInfo.CurrentSelectedIndex = x.DisplayInfo.Direction.Direction.ToInt();
                                }
                            });
                        }
                    }
                    // Positions come from the account manager for acctType and acct, both empty by
                    // default. A null result skips this step.
                    List<CATSBizTradeAcctPosition> posList = CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(acctType, acct);
                    if (posList != null)
                    {
                        foreach (CATSBizTradeAcctPosition pos in posList)
                        {
                            OptionPairInfo opcall = _CallPairInfos.FirstOrDefault(x => x.DisplayInfo.ContractID == pos.m_strSymbol);
                            if (opcall != null)
                            {
                                // A row the caller did not preselect takes its direction, list
                                // index and Qty from the position. CurrentQty is set to the held
                                // quantity either way.
                                if (!opcall.IsSelected)
                                {
                                    opcall.DisplayInfo.Direction = new OptionDirction();
                                    opcall.DisplayInfo.Direction.Direction = pos.m_strDirection;
                                    opcall.DisplayInfo.CurrentSelectedIndex = pos.m_strDirection.ToInt();
                                    opcall.DisplayInfo.Qty = pos.m_nCurrentQty;
                                }
                                opcall.DisplayInfo.CurrentQty = pos.m_nCurrentQty;
                            }
                            // This lookup leaves out selected put rows from the start, so a
                            // preselected put gets no CurrentQty from the position, unlike the
                            // call side.
                            OptionPairInfo opput = _PutPairInfos.FirstOrDefault(x => x.DisplayInfo.ContractID == pos.m_strSymbol && !x.IsSelected);
                            if (opput != null)
                            {
                                if (!opput.IsSelected)
                                {
                                    opput.DisplayInfo.Direction = new OptionDirction();
                                    opput.DisplayInfo.Direction.Direction = pos.m_strDirection;
                                    opput.DisplayInfo.CurrentSelectedIndex = pos.m_strDirection.ToInt();
                                    opput.DisplayInfo.Qty = pos.m_nCurrentQty;
                                }
                                opput.DisplayInfo.CurrentQty = pos.m_nCurrentQty;
                            }
                        }
                    }
                    // Sorting uses OptionPairInfo's default comparer. Clear and AddRange keep the
                    // same collection instances the views wrap, so the views show the new order
                    // without being rebuilt.
                    List<OptionPairInfo> resultCall = _CallPairInfos.ToList();
                    resultCall.Sort();
                    _CallPairInfos.Clear();
                    _CallPairInfos.AddRange(resultCall);
                    List<OptionPairInfo> resultPut = _PutPairInfos.ToList();
                    resultPut.Sort();
                    _PutPairInfos.Clear();
                    _PutPairInfos.AddRange(resultPut);
                }
            }
            catch (Exception ex)
            {
                // A failure anywhere in loading is only logged at Debug level with its message.
                // The view model keeps whatever was built before it, which can include null views.
                WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Debug, "OptionHedgeContractFilterViewModel exception : " + ex.Message);
            }
        }

        public event EventHandler SelectCompleted;
        ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    // The command is built once on first read and then reused.
                    _ConfirmCommand = new RelayCommand(
                param =>
                {
                    SelectedOptionContract.Clear();
                    // The selection is read from the view's selection manager, not from the rows'
                    // IsSelected flags. When the view is null, the null-conditional gives null and
                    // this side is skipped.
                    var call = (CallPairInfosView as OptionContractInfoView)?.SelectionManager.GetSelectedItems<OptionPairInfo>().ToList();
                    if (call != null)
                    {
                        // The first selected row without a direction blocks confirmation. The
                        // message naming that contract is posted through the dispatcher, so it
                        // appears after the command has already returned.
                        OptionPairInfo validCall = call.FirstOrDefault(x => x.DisplayInfo.Direction == null);
                        if (validCall != null)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                WPFMessageBox.Show("请选择合约" + validCall.DisplayInfo.ContractName + "的持仓方向");
                            }));
                            // Returning here leaves SelectedOptionContract empty, because it
                            // is cleared first and calls are added only after the check passes.
                            return;
                        }
                        SelectedOptionContract.AddRange(call.Select(x => { return x.DisplayInfo; }));
                    }

                    var put = (PutPairInfosView as OptionContractInfoView)?.SelectionManager.GetSelectedItems<OptionPairInfo>().ToList();
                    if (put != null)
                    {
                        OptionPairInfo validPut = put.FirstOrDefault(x => x.DisplayInfo.Direction == null);
                        if (validPut != null)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                WPFMessageBox.Show("请选择合约" + validPut.DisplayInfo.ContractName + "的持仓方向");
                            }));
                            // By this point the valid calls have already been added to
                            // SelectedOptionContract. An invalid put stops confirm; those call
                            // entries stay until the next confirm clears the collection.
                            return;
                        }
                        SelectedOptionContract.AddRange(put.Select(x => { return x.DisplayInfo; }));
                    }
                    // This is reached only when no selected row on either side lacked a direction.
                    // SelectedOptionContract then holds the call infos first, followed by the put
                    // infos.
                    SelectCompleted?.Invoke(this, new EventArgs());
                });
                }
                return _ConfirmCommand;
            }
        }
    }

    public class OptionDirction
    {
        public string Direction { get; set; }
        public string DirectionDesc
        {
            get
            {
                // The direction code is mapped to a resource key and looked up on every read. The
                // class raises no change notification, so bound text does not refresh when
                // Direction changes.
                return ResourcesHelper.GetResource(WHelper.OptionDirectionToUIKey(Direction));
            }
        }
    }
    public class DateWrapper
    {
        public string Date { get; set; } = string.Empty;
        public DateWrapper(string date)
        {
            Date = date;
        }

        public string DateDesc
        {
            get
            {
                if (string.IsNullOrEmpty(Date))
                {
                    return ResourcesHelper.GetResource("Res_AllMonths");
                }
                // A date that does not parse as yyyyMMdd falls back to DateTime.MinValue, which
                // yields 0 days and year 1 in the text.
                var dt = Date.ToDateTime("yyyyMMdd", DateTime.MinValue);
                // TimeSpan.Days truncates toward zero. An expiry 10 days and some hours ahead
                // shows 11, one half a day past shows 1, and anything a full day or more past
                // shows 0.
                var num = Math.Max(0, (dt - DateTime.Now).Days + 1);
                return LocalizationHelper.Singleton.IsZh
                    ? $"{dt.Year}{ResourcesHelper.GetResource("Res_Year", WordsType.Lowercase | WordsType.Singular)}{dt.Month}{ResourcesHelper.GetResource("Res_Month", WordsType.Lowercase)}({num}{ResourcesHelper.GetResource("Res_Day", WordsType.Lowercase)})"
                    : $"{dt.ToString("yyyy/MM")} ({num} {ResourcesHelper.GetResource("Res_Day")})";
            }
        }
    }
}
