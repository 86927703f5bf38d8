/*
 * Lets the user edit a strategy's whitelist of account and symbol rows, each with a long and a
 * short quantity limit, where Type picks the column label, the validation rules and the server
 * reload call. LoadWhiteList fills WhiteList from GYT0Utils for Type. ImportCSV and
 * ImportPositions each replace the whole list and set HasChange. GetCSVData streams the list back
 * out in the same column layout. PrevConfirm checks each row's account and asks the user to
 * confirm. When ConfirmEvent fires, DoUpdateWhiteList uploads the changes, asks the server to
 * reload the list, reports the result and closes the window.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Threading.Tasks;
using MessageBoxUtils;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Utils;
using static CATSBizManager_CSharp.CATSBizManager;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.GYT0
{
    /// <summary>
    /// Whitelist editor shared by many T0 strategy types; StrategyType passed to the constructor
    /// chooses the behaviour.
    /// </summary>
    public class GYT0WhiteListSetViewModel : WhiteListSetViewModel
    {
        /// <summary>
        /// True only while LoadWhiteList is awaiting DoLoadWhiteList. A change notification is
        /// raised only when the value actually changes.
        /// </summary>
        public bool IsQueryingWhiteList
        {
            get => _IsQueryingWhiteList;
            set
            {
                if (_IsQueryingWhiteList != value)
                {
                    _IsQueryingWhiteList = value;
                    OnPropertyChanged("IsQueryingWhiteList");
                }
            }
        }
        private bool _IsQueryingWhiteList;
        /// <summary>
        /// Set once in the constructor. It drives NeedShortLimitQty, the column label, the CSV
        /// error wording and which reload call DoUpdateWhiteList makes.
        /// </summary>
        public StrategyType Type { get; private set; }

        /// <summary>
        /// The RelayCommand is created on first access and then cached in the backing field.
        /// </summary>
        public ICommand ImportPositionCommand => _ImportPositionCommand ?? (_ImportPositionCommand = new RelayCommand(param => ImportPositions()));
        private ICommand _ImportPositionCommand;

        /// <summary>
        /// 是否需要做空最大实际可操作量， 常做的T+0 不需要做空最大实际可操作量
        /// </summary>
        public bool NeedShortLimitQty { get; set; } = true;

        /// <summary>
        /// Header text for the short-quantity column. The constructor sets it to the financing-buy
        /// quantity label for GYT0Plus and LLT0Plus, and to the maximum trade netting label
        /// otherwise.
        /// </summary>
        public string MaximumTradeNettingColumnName
        {
            get
            {
                return _MaximumTradeNettingColumnName;
            }
            set
            {
                if (_MaximumTradeNettingColumnName != value)
                {
                    _MaximumTradeNettingColumnName = value;
                    OnPropertyChanged("MaximumTradeNettingColumnName");
                }
            }
        }
        private string _MaximumTradeNettingColumnName = string.Empty;
        /// <summary>
        /// Set to true when ConfirmEvent starts an update. Every path through DoUpdateWhiteList
        /// sets it back to false.
        /// </summary>
        public bool MaskLayerVisible
        {
            get
            {
                return _MaskLayerVisible;
            }
            set
            {
                if (_MaskLayerVisible != value)
                {
                    _MaskLayerVisible = value;
                    OnPropertyChanged("MaskLayerVisible");
                }
            }
        }
        /// <summary>
        /// Reset when the update starts and closed on every completion path of DoUpdateWhiteList.
        /// </summary>
        private BusyViewModel _BusyViewModel = new BusyViewModel();
        public BusyViewModel BusyViewModel { get => _BusyViewModel; set => this.UpdateProperty(ref _BusyViewModel, value); }

        bool _MaskLayerVisible;
        /// <summary>
        /// NeedShortLimitQty stays true only for GYT0, GYT0Plus and LLT0Plus and is set to false
        /// for every other type. This decides whether 4-column CSV rows are accepted and whether
        /// the short column is exported.
        /// </summary>
        public GYT0WhiteListSetViewModel(StrategyType type) : base()
        {
            this.Type = type;
            NeedShortLimitQty = (Type == StrategyType.GYT0 || Type == StrategyType.GYT0Plus|| Type == StrategyType.LLT0Plus);

            this.ConfirmEvent += GYT0WhiteListSetViewModel_ConfirmEvent;
            if (Type == StrategyType.GYT0Plus || Type == StrategyType.LLT0Plus)
            {
                MaximumTradeNettingColumnName = ResourcesHelper.GetResource("Res_QuantityOfSecuritiesAvailableForFinancing");//融资可买数量
            }
            else
            {
                MaximumTradeNettingColumnName = ResourcesHelper.GetResource("Res_MaximumTradeNetting");
            }
        }
        protected override bool PrevConfirm()
        {
            List<string> errorStr = new List<string>();
            int line = 0;
            foreach (WhiteItemEx item in WhiteList)
            {
                line += 1;
                
                if (CATSAccountInfoAdapter.GetAccountListCopy().FirstOrDefault(p => p.Account == item.SubAcct && p.AcctType == item.SubAcctType) == null)
                {
                    errorStr.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.All_, null) + "{0}行：账户或账户类型不存在", line, item.SubAcct));
                }
            }
            if (errorStr.Count > 0)
            {
                WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.MessageBox, null) + "\r\n{0}", string.Join("\r\n", errorStr)), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            return WPFMessageBox.Show(ResourcesHelper.GetResource("Res_UpdateTheWhitelistListOfThePolicyAndTheNewWhitelistListWillBe"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK;
        }

        /// <summary>
        /// Shows the busy mask before starting the update; the update itself is responsible for
        /// hiding it again.
        /// </summary>
        private void GYT0WhiteListSetViewModel_ConfirmEvent(object sender, EventArgs e)
        {
            MaskLayerVisible = true;
            _BusyViewModel.Reset();
            DoUpdateWhiteList();

        }
        /// <summary>
        /// The upload runs only when HasChange is set; the reload runs in every case. If the upload
        /// returns a nonzero code, the busy view and mask are cleared on the dispatcher and an
        /// error is shown. The method then returns early: no reload happens and the window stays
        /// open.
        /// </summary>
        protected virtual async void DoUpdateWhiteList()
        {

            if (HasChange)
            {
                // Each WhiteItemEx is cast to WhiteItem before sending, so only the base-type view
                // of each row is passed to GYT0Utils.UpdateWhiteList.
                var ret = await GYT0Utils.UpdateWhiteList(WhiteList.Select(x => (WhiteItem)x).ToList(), Type);
                if (ret.nRetCode != 0)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _BusyViewModel.Close();
                        MaskLayerVisible = false;
                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToUpdateWhitelistListToServer", WordsType.MessageBox, null) + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                    }));
                    return;
                }
            }

            // Stays null when Type matches none of the branches below, which leads to the generic
            // failure message further down.
            CRetVal<int> retReload = null;
            if (Type == StrategyType.GYT0)
            {
                // GYT0 has its own reload call. GYT0Plus and LLT0Plus share
                // ReloadGYT0PlusWhiteList with different BlackWhiteListMng selectors, and every
                // remaining type uses ReloadExternalT0WhiteList with its own selector.
                retReload = await CATSAwaitAdapter.ReloadGYT0WhiteList();
            }
            else if (Type == StrategyType.GYT0Plus)
            {
                retReload = await CATSAwaitAdapter.ReloadGYT0PlusWhiteList(BlackWhiteListMng.GYT0PlusWhiteBlackListFor);
            }
            else if (Type == StrategyType.LLT0Plus)
            {
                retReload = await CATSAwaitAdapter.ReloadGYT0PlusWhiteList(BlackWhiteListMng.LLT0PlusWhiteBlackListFor);
            }
            else if (Type == StrategyType.LHHJT0)
            {
                retReload = await CATSAwaitAdapter.ReloadExternalT0WhiteList(BlackWhiteListMng.LHHJWhiteBlackListFor);
            }
            else if (Type == StrategyType.TLT0)
            {
                retReload = await CATSAwaitAdapter.ReloadExternalT0WhiteList(BlackWhiteListMng.TLT0WhiteBlackListFor);
            }
            else if (Type == StrategyType.TLT0_ZY)
            {
                retReload = await CATSAwaitAdapter.ReloadExternalT0WhiteList(BlackWhiteListMng.TLT0ZYWhiteBlackListFor);
            }
            else if (Type == StrategyType.HXT0)
            {
                retReload = await CATSAwaitAdapter.ReloadExternalT0WhiteList(BlackWhiteListMng.HXT0WhiteBlackListFor);
            }
            else if (Type == StrategyType.YLT0)
            {
                retReload = await CATSAwaitAdapter.ReloadExternalT0WhiteList(BlackWhiteListMng.YLT0WhiteBlackListFor);
            }
            else if (Type == StrategyType.ZCETFT0)
            {
                retReload = await CATSAwaitAdapter.ReloadExternalT0WhiteList(BlackWhiteListMng.ZCETFT0WhiteBlackListFor);
            }
            else if (Type == StrategyType.ZCT0)
            {
                retReload = await CATSAwaitAdapter.ReloadExternalT0WhiteList(BlackWhiteListMng.ZCT0WhiteBlackListFor);
            }
            else if (Type == StrategyType.KFT0)
            {
                retReload = await CATSAwaitAdapter.ReloadExternalT0WhiteList(BlackWhiteListMng.KFT0WhiteBlackListFor);
            }
            else if (Type == StrategyType.QNDT0)
            {
                retReload = await CATSAwaitAdapter.ReloadExternalT0WhiteList(BlackWhiteListMng.QNDT0WhiteBlackListFor);
            }
            else if (Type == StrategyType.XTT0)
            {
                retReload = await CATSAwaitAdapter.ReloadExternalT0WhiteList(BlackWhiteListMng.XTT0WhiteBlackListFor);
            }
            else if (Type == StrategyType.FTT0)
            {
                retReload = await CATSAwaitAdapter.ReloadExternalT0WhiteList(BlackWhiteListMng.FTT0WhiteBlackListFor);
            }
            else if (Type == StrategyType.HXSTableT0)
            {
                retReload = await CATSAwaitAdapter.ReloadExternalT0WhiteList(BlackWhiteListMng.HXSTableT0WhiteBlackListFor);
            }
            else if (Type == StrategyType.KFPlusT0)
            {
                retReload = await CATSAwaitAdapter.ReloadExternalT0WhiteList(BlackWhiteListMng.KFPlusT0WhiteBlackListFor);
            }
            else if (Type == StrategyType.XHT0)
            {
                retReload = await CATSAwaitAdapter.ReloadExternalT0WhiteList(BlackWhiteListMng.XHT0WhiteBlackListFor);
            }
            else if (Type == StrategyType.JGT0)
            {
                retReload = await CATSAwaitAdapter.ReloadExternalT0WhiteList(BlackWhiteListMng.JGT0WhiteBlackListFor);
            }
            else if (Type == StrategyType.KFGYT0)
            {
                retReload = await CATSAwaitAdapter.ReloadExternalT0WhiteList(BlackWhiteListMng.KFGYT0WhiteBlackListFor);
            }
            else if (Type == StrategyType.KFGYPlusT0)
            {
                retReload = await CATSAwaitAdapter.ReloadExternalT0WhiteList(BlackWhiteListMng.KFGYPlusT0WhiteBlackListFor);
            }
            else if (Type == StrategyType.SYWT0)
            {
                retReload = await CATSAwaitAdapter.ReloadExternalT0WhiteList(BlackWhiteListMng.SYWT0WhiteBlackListFor); 
            }

            if (retReload != null)
            {
                // The busy view, the mask and the message box are updated through the application
                // dispatcher. A nonzero reload code shows the error text with an error icon; zero
                // shows the success text with no icon.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    _BusyViewModel.Close();
                    MaskLayerVisible = false;
                    WPFMessageBox.Show(retReload.nRetCode == 0 ? ResourcesHelper.GetResource("Res_WhiteListListUpdatedSuccessfully") :
                    ResourcesHelper.GetResource("Res_WhiteListUpdateFailed", WordsType.MessageBox, null) + retReload.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK,
                    retReload.nRetCode == 0 ? MessageBoxImage.None : MessageBoxImage.Error);
                }));
            }
            else
            {
                // This branch runs only when Type has no reload mapping. It updates the UI
                // directly, without going through the dispatcher.
                _BusyViewModel.Close();
                MaskLayerVisible = false;
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_WhiteListUpdateFailed", WordsType.MessageBox, null) + "后台返回错误", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Reached after both a successful and a failed reload, but not after a failed upload,
            // which returned earlier.
            CloseCommand.Execute(null);
        }

        /// <summary>
        /// Always answers false to the base class for this view model.
        /// </summary>
        protected override bool DirectCloseWindow()
        {
            return false;
        }

        /// <summary>
        /// async void, so callers cannot await it. They can watch IsQueryingWhiteList to know when
        /// loading has finished.
        /// </summary>
        public async void LoadWhiteList()
        {
            IsQueryingWhiteList = true;
            await DoLoadWhiteList();
            IsQueryingWhiteList = false;
        }
        /// <summary>
        /// The fetched rows are appended to whatever WhiteList already holds; the list is not
        /// cleared first. A null result from GetWhiteList adds nothing. Each row is copied into a
        /// WhiteItemEx, and its forbidden trade side is restored from the stored text.
        /// </summary>
        protected virtual async Task DoLoadWhiteList()
        {
            await GYT0Utils.LoadWhiteList(Type);
            WhiteList.AddRange(GYT0Utils.GetWhiteList(Type) != null ?
                GYT0Utils.GetWhiteList(Type).Select(x =>
                {
                    var item = new WhiteItemEx()
                    {
                        SubAcctType = x.SubAcctType,
                        SubAcct = x.SubAcct,
                        Symbol = x.Symbol,
                        LongLimitQty = x.LongLimitQty,
                        ShortLimitQty = x.ShortLimitQty
                    };
                    item.SetForbiddenTradeSide(x.ForbiddenTradeSideText);
                    return item;
                }).ToList() : new List<WhiteItemEx>());
        }

        /// <summary>
        /// Validates in two passes, and WhiteList is replaced only if both passes produce no
        /// errors. Any error is thrown as one combined message and shown in the catch block,
        /// leaving the current list untouched.
        /// </summary>
        protected override void ImportCSV(string fileName)
        {
            try
            {
                using (CSVReader reader = new CSVReader(fileName, ',', '"', false))
                {
                    List<WhiteItemEx> whiteItems = new List<WhiteItemEx>();
                    // Drops rows with no cells, or with a single cell that is empty after
                    // trimming, so blank lines in the file are skipped. Because of this, reported
                    // row numbers count only the rows that remain.
                    List<string[]> lines = reader.Lines().Where(x => x.Length > 0 && !(x.Length == 1 && string.IsNullOrEmpty(x[0].Trim()))).ToList();
                    List<string> errorStr = new List<string>();
                    for (int i = 0; i < lines.Count; i++)
                    {
                        var arr = lines[i];
                        // A row is valid with 5 columns, or with 4 columns when NeedShortLimitQty
                        // is false. The first row that breaks this stops the scan with a single
                        // error.
                        if (arr.Length != 5)
                        {
                            if (NeedShortLimitQty || arr.Length != 4)
                            {
                                errorStr.Add($"{ResourcesHelper.GetResource("Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe", WordsType.All_, null)}{5}{ResourcesHelper.GetResource("Res_ColumnData", WordsType.Begin_ | WordsType.End_, null)}");
                                break;
                            }
                        }
                    }
                    if (errorStr.Count > 0)
                    {
                        throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.MessageBox, null) + "\r\n{0}", string.Join("\r\n", errorStr)));
                    }
                    HashSet<string> uniqueItem = new HashSet<string>();
                    foreach (var arr in lines)
                    {
                        WhiteItemEx line = new WhiteItemEx();
                        line.SubAcctType = arr[0].Trim();
                        line.SubAcct = arr[1].Trim();
                        line.Symbol = arr[2].Trim();
                        string longV = arr[3].Trim();
                        // A 4-column row keeps shortV at "0". For example, the row
                        // A,123,600000,100 gives ShortLimitQty 0, and the "greater than 0" check
                        // below is skipped because that check also requires a fifth column.
                        string shortV = "0";
                        if (arr.Length >= 5)
                        {
                            shortV = arr[4].Trim();
                        }
                        // The checks run in this order: long is an integer, short is an integer,
                        // then account type and account are either both filled or both empty. Only
                        // the first failing check is reported for a row. The remaining checks run
                        // only when all three pass.
                        if (!longV.IsLong())
                        {
                            // lines.IndexOf(arr) finds this same array by reference, so adding 1
                            // gives its 1-based position among the filtered rows.
                            errorStr.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.All_, null) + "{0}" + ResourcesHelper.GetResource("Res_LineMaximumCommissionQuantity", WordsType.All_, null) + "({1})" + ResourcesHelper.GetResource("Res_MustBeAnInteger", WordsType.All_ | WordsType.End_, null), lines.IndexOf(arr) + 1, longV));
                        }
                        else if (!shortV.IsLong())
                        {
                            errorStr.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.All_) + "{0}" + ResourcesHelper.GetResource("Res_LineMaximumCommissionOffsetQuantity", WordsType.All_, null) + "({1})" + ResourcesHelper.GetResource("Res_MustBeAnInteger", WordsType.All_ | WordsType.End_, null), lines.IndexOf(arr) + 1, shortV));
                        }
                        else if ((string.IsNullOrEmpty(line.SubAcctType) && !string.IsNullOrEmpty(line.SubAcct)) || (!string.IsNullOrEmpty(line.SubAcctType) && string.IsNullOrEmpty(line.SubAcct)))
                        {
                            errorStr.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.All_) + "{0}" + ResourcesHelper.GetResource("Res_LinePleaseEnterTheCompleteAccountTypeAndAccountInformationOrIf", WordsType.All_ | WordsType.End_, null), lines.IndexOf(arr) + 1));
                        }
                        else
                        {
                            // Account existence, long greater than 0 and short greater than 0 are
                            // each checked separately. One row can therefore add several messages
                            // here.
                            if (CATSAccountInfoAdapter.GetAccountListCopy().FirstOrDefault(p => p.Account == line.SubAcct && p.AcctType == line.SubAcctType) == null)
                            {
                                errorStr.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.All_, null) + "{0}行：账户或账户类型不存在", lines.IndexOf(arr) + 1, line.SubAcct));
                            }

                            if (longV.ToInt() <= 0)
                            {
                                errorStr.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.All_, null) + "{0}" + ResourcesHelper.GetResource("Res_LineMaximumCommissionQuantity", WordsType.All_, null) + "({1})必须大于0", lines.IndexOf(arr) + 1, longV));
                            }
                            if (arr.Length >= 5 && shortV.ToLong() <= 0)
                            {
                                // Only the wording of the message depends on Type: the
                                // financing-buy quantity label for GYT0Plus and LLT0Plus, and the
                                // maximum trade netting label otherwise.
                                if (Type == StrategyType.GYT0Plus || Type == StrategyType.LLT0Plus)
                                {
                                    errorStr.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.All_, null) + "{0}行：" + ResourcesHelper.GetResource("Res_QuantityOfSecuritiesAvailableForFinancing", WordsType.All_, null) + "({1})必须大于0", lines.IndexOf(arr) + 1, shortV));
                                }
                                else
                                {
                                    errorStr.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.All_, null) + "{0}行：" + ResourcesHelper.GetResource("Res_MaximumTradeNetting", WordsType.All_, null) + "({1})必须大于0", lines.IndexOf(arr) + 1, shortV));
                                }

                            }
                            line.LongLimitQty = longV.ToInt();
                            line.ShortLimitQty = shortV.ToInt();

                            // Uniqueness is checked on account type, account and symbol joined
                            // with underscores. The first occurrence is kept, and every later
                            // repeat is reported and skipped.
                            string key = $"{line.SubAcctType}_{line.SubAcct}_{line.Symbol}";
                            if (uniqueItem.Contains(key))
                            {
                                errorStr.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.All_) + "{0}" + ResourcesHelper.GetResource("Res_TheInformationOfTheLineIsRepeatedThereCannotBeALineWithTheSame", WordsType.All_, null), lines.IndexOf(arr) + 1));
                                continue;
                            }
                            uniqueItem.Add(key);
                            whiteItems.Add(line);
                        }
                    }

                    if (errorStr.Count > 0)
                    {
                        throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.MessageBox, null) + "\r\n{0}", string.Join("\r\n", errorStr)));
                    }

                    // Reached only when no errors were collected. The whole list is swapped out
                    // and HasChange is set, so DoUpdateWhiteList will upload it.
                    WhiteList.Clear();
                    WhiteList.AddRange(whiteItems);
                    HasChange = true;
                }
            }
            catch (Exception ex)
            {
                WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"));
            }
        }

        /// <summary>
        /// A lazy iterator that writes rows in the same column order ImportCSV reads. The short
        /// column is written only when NeedShortLimitQty is true, so an exported file can be
        /// imported again under the same Type. Text is yielded whenever ExportData.TryFlushBuff
        /// hands back a chunk.
        /// </summary>
        protected override IEnumerable<string> GetCSVData()
        {
            var sb = new StringBuilder();
            if (WhiteList != null && WhiteList.Count > 0)
            {
                foreach (WhiteItem item in WhiteList)
                {
                    sb.Append($"{item.SubAcctType},{item.SubAcct},{item.Symbol},{item.LongLimitQty}");
                    if (NeedShortLimitQty)
                    {
                        sb.Append($",{item.ShortLimitQty}");
                    }
                    sb.Append($"\n");

                    // A chunk may be yielded partway through the list. Whatever is still buffered
                    // is handled by the final forced flush.
                    if (ExportData.TryFlushBuff(sb, out var result))
                    {
                        yield return result;
                    }
                }
                // 去除最后一个换行符
                if (sb.Length > 0)
                    sb.Remove(sb.Length - 1, 1);
            }

            // The final flush is forced with true, so any remaining buffered text is returned.
            // This call is still made when the list is empty, in which case the buffer is empty.
            if (ExportData.TryFlushBuff(sb, out var result2, true))
            {
                yield return result2;
            }
        }

        /// <summary>
        /// Builds a fresh list from current holdings. For each account returned by
        /// T0AccountComprehensiveInfoViewModel, it keeps positions that WHelper.IsMainStockPos
        /// accepts and that have a blank m_strExtAcct. Both the long and short limits are set to
        /// the position's enabled quantity, cast to int.
        /// </summary>
        private void ImportPositions()
        {
            try
            {
                List<WhiteItemEx> whiteItems = new List<WhiteItemEx>();
                List<ModelAccount> accts = new GYT0AddViewModel.T0AccountComprehensiveInfoViewModel().GetAccountList();
                accts.ForEach(x =>
                {
                    var accStocks = WHelper.GetStockAccts(x.AcctType, x.Account);
                    var accPositions = CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(x.AcctType, x.Account)
                    .Where(pos => WHelper.IsMainStockPos(accStocks, pos) && pos.m_strExtAcct.IsNullOrEmptyOrWhiteSpace());
                    whiteItems.AddRange(accPositions.Select(pos => new WhiteItemEx
                    {
                        SubAcctType = x.AcctType,
                        SubAcct = x.Account,
                        Symbol = pos.m_strSymbol,
                        LongLimitQty = (int)pos.m_nEnabledQty,
                        ShortLimitQty = (int)pos.m_nEnabledQty
                    }).ToList());
                });

                // Replaces the list and sets HasChange only after every account has been
                // processed. If an exception occurs, it is shown and the current list is kept.
                WhiteList.Clear();
                WhiteList.AddRange(whiteItems);
                HasChange = true;
            }
            catch (Exception ex)
            {
                WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"));
            }
        }
    }
}
