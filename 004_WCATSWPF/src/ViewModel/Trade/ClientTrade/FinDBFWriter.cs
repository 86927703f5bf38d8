/*
 * Keeps two DBF files in step with credit data queried for every valid credit account: compacts in
 * one, enslo security quantities in the other. Each RW class wraps a native DBF handle, fills the
 * record buffer by column position, and then either overwrites a given row or appends a new one.
 * Each TimeDBFWriter owns one RW and a DispatcherTimer whose tick queries all accounts
 * asynchronously and then writes on the captured dispatcher. The writer merges each query into
 * maps of records and row indices, so a key is appended once and overwritten in place on later
 * ticks. StartTimeWrite must run before any tick writes, and Stop closes the handle and forgets
 * all keys.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.NDbfReader;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade.ScanOrder;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    /// <summary>
    /// Reads the column metadata once when constructed and passes it to every field write, so the
    /// field positions used below must match the column order of the opened file.
    /// </summary>
    public class CreditCompactRW
    {
        private readonly IColumn[] _columns;
        /// <summary>
        /// A zero handle means closed; Close resets it to zero, so calling Close twice does nothing
        /// the second time.
        /// </summary>
        private IntPtr libPtr = IntPtr.Zero;
        public CreditCompactRW(string dbfFilePath)
        {
            this._columns = DBFLib.GetDbfColumns(dbfFilePath);
            // Any nonzero return from the open call counts as failure and throws a localized
            // message; the column metadata has already been read by then.
            if (DBFLib.DBF_Open(ref libPtr, dbfFilePath, 10) != 0)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther", null));
            }
        }

        public void Close()
        {
            if (libPtr != IntPtr.Zero)
            {
                DBFLib.DBF_Close(libPtr);
                libPtr = IntPtr.Zero;
            }
        }

        /// <summary>
        /// After an append, the writer uses this count minus one as the new row's index.
        /// </summary>
        public int GetRecordNumber() => DBFLib.DBF_GetRecordNumber(libPtr);

        /// <summary>
        /// Reads from the buffer loaded by the last successful DBF_ReadRecord and trims surrounding
        /// padding from the field text.
        /// </summary>
        private string GetField(uint index)
        {
            var str = "";
            DBFLib.DBF_GetField(libPtr, index, out str);
            return str.Trim();
        }

        /// <summary>
        /// Clearing the buffer first keeps fields left from the previous record out of this one;
        /// null strings are written as empty text, and numbers use fixed decimals, for example
        /// 1234.567 becomes "1234.57" with f2 and "1235" with f0.
        /// </summary>
        public void WriteRecord(int rowIndex, AccountCreditCompactViewModel vm, string timeStamp)
        {
            DBFLib.DBF_ClearRecordBuffer(libPtr);
            DBFLib.DBF_SetField_TrimLength(libPtr, 0, vm.Account ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 1, vm.AccountType ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 2, vm.Open_date.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 3, vm.Compact_id ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 4, vm.Client_id ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 5, vm.Fund_account ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 6, vm.Money_type ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 7, vm.Stock_account ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 8, vm.Stock_code ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 9, vm.Crdt_ratio.ToString("f4"), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 10, vm.Entrust_no.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 11, vm.Entrust_price.ToString("f4"), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 12, vm.Entrust_amount.ToString("f0"), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 13, vm.Business_amount.ToString("f0"), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 14, vm.Business_balance.ToString("f2"), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 15, vm.Business_fare.ToString("f4"), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 16, vm.Compact_type ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 17, vm.Compact_status ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 18, vm.Real_compact_balance.ToString("f2"), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 19, vm.Real_compact_amount.ToString("f0"), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 20, vm.Real_compact_fare.ToString("f4"), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 21, vm.Real_compact_interest.ToString("f4"), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 22, vm.Repaid_interest.ToString("f4"), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 23, vm.Repaid_amount.ToString("f0"), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 24, vm.Repaid_balance.ToString("f2"), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 25, vm.Compact_interest.ToString("f4"), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 26, vm.Used_bail_balance.ToString("f2"), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 27, vm.Year_rate.ToString("f4"), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 28, vm.Ret_end_date.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 29, vm.Date_clear.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 30, timeStamp ?? string.Empty, _columns);
            // A zero or positive rowIndex overwrites that existing row, and a negative one appends
            // the record at the end of the file.
            if (rowIndex >= 0)
            {
                DBFLib.DBF_WriteRecord(libPtr, rowIndex);
            }
            else
            {
                DBFLib.DBF_AppendRecord(libPtr);
            }
        }
        /// <summary>
        /// Returns null when the read fails; only fields 0, 1 and 3 are copied back, so every other
        /// property keeps its default.
        /// </summary>
        public AccountCreditCompactViewModel ReadRecord(int index)
        {
            if (DBFLib.DBF_ReadRecord(libPtr, index) != 0) return null;
            return new AccountCreditCompactViewModel()
            {
                Account = GetField(0),
                AccountType = GetField(1),
                Compact_id = GetField(3)
            };
        }
    }
    /// <summary>
    /// Polls compacts on a timer and mirrors them into one DBF file through a CreditCompactRW, one
    /// row per Compact_id.
    /// </summary>
    public class CreditCompactTimeDBFWriter
    {
        CreditCompactRW compactRW;
        private DispatcherTimer timerCompact;
        private Dispatcher currentDispather;
        /// <summary>
        /// The tick handler awaits network queries, so this flag makes any tick that fires while an
        /// earlier pass is still running return at once instead of overlapping it.
        /// </summary>
        private bool IsInTransaction { set; get; }
        /// <summary>
        /// Maps each key to the row it was written to during this session; rows already in the file
        /// before Start are not known here.
        /// </summary>
        Dictionary<string, int> _KeyToIndex = new Dictionary<string, int>();
        /// <summary>
        /// Keeps the last record seen for each key, so a compact missing from a later query is
        /// still rewritten, with the new timestamp.
        /// </summary>
        Dictionary<string, AccountCreditCompactViewModel> _KeyToVMS = new Dictionary<string, AccountCreditCompactViewModel>();
        public CreditCompactTimeDBFWriter()
        {
        }

        /// <summary>
        /// Example, with an empty file: tick one returns A and B, which are appended as rows 0 and
        /// 1; tick two returns B2 and C, so the merged map holds A, B2 and C, A and B2 overwrite
        /// rows 0 and 1, and C is appended as row 2.
        /// </summary>
        private void WriteCompacts(List<AccountCreditCompactViewModel> compacts)
        {
            if (compactRW == null || compacts == null) return;
            var keyToVMS = new Dictionary<string, AccountCreditCompactViewModel>();
            foreach (var key in _KeyToVMS.Keys)
            {
                var item = _KeyToVMS[key];
                keyToVMS[key] = item;
            }
            foreach (var item in compacts)
            {
                // The key is Compact_id alone; a later item with the same id replaces the earlier
                // one, and a null id makes the Dictionary indexer throw ArgumentNullException.
                var key = item.Compact_id;
                keyToVMS[key] = item;
                _KeyToVMS[key] = item;
            }

            // Every row written in one pass gets this same millisecond timestamp.
            var timeStamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            foreach (var key in _KeyToIndex.Keys)
            {
                if (keyToVMS.ContainsKey(key))
                {
                    compactRW.WriteRecord(_KeyToIndex[key], keyToVMS[key], timeStamp);
                    // Only the local copy is changed, so removing entries here does not disturb
                    // the iteration over _KeyToIndex; whatever remains afterwards are keys that
                    // have no row yet.
                    keyToVMS.Remove(key);
                }
            }

            foreach (var key in keyToVMS.Keys)
            {
                compactRW.WriteRecord(-1, keyToVMS[key], timeStamp);
                // The appended row is the last one, so its index is the record count minus one.
                _KeyToIndex[key] = compactRW.GetRecordNumber() - 1;
            }
        }

        /// <summary>
        /// A second call while a handle is open does nothing, so the path and the interval in
        /// milliseconds come from the first call; if opening the file throws, no timer is created.
        /// </summary>
        public void StartTimeWrite(string filePath,double interval)
        {
            if (compactRW == null)
            {
                compactRW = new CreditCompactRW(filePath);
                currentDispather = Dispatcher.CurrentDispatcher;
                timerCompact = new DispatcherTimer { IsEnabled = true };
                timerCompact.Tick += TimerCompact_Tick;
                timerCompact.Interval = TimeSpan.FromMilliseconds(interval);
                timerCompact.Start();
            }
        }

        /// <summary>
        /// async void, so an exception thrown after an await here is not returned to the timer.
        /// </summary>
        private async void TimerCompact_Tick(object sender, EventArgs e)
        {
            if (IsInTransaction) return;

            IsInTransaction = true;
            // This local hides the field and records the dispatcher before the awaits, so the
            // check below can tell whether the code resumed on a different one.
            var currentDispather = Dispatcher.CurrentDispatcher;
            var compacts = new List<AccountCreditCompactViewModel>();
            // Works on a copy of the account list, keeping only valid accounts whose type counts
            // as credit.
            var allCreditAccounts = CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && CATSBizBase.IsCreditAcct(x.AcctType)).ToList();
            foreach (var account in allCreditAccounts)
            {
                // Accounts are queried one after another; a null or empty result adds nothing.
                var accountCompactsResult = await CATSCreditCompactAdapter.Query(account.AcctType, account.Account, null);
                if (accountCompactsResult != null && accountCompactsResult.Count > 0)
                {
                    compacts.AddRange(accountCompactsResult);
                }
            }
            if (currentDispather != Dispatcher.CurrentDispatcher)
            {
                // Awaiting the operation holds this handler until the write has run on the
                // original dispatcher, and the flag is cleared there too.
                await currentDispather.BeginInvoke(new Action(() =>
                {
                    WriteCompacts(compacts);
                    IsInTransaction = false;
                }));
            }
            else
            {
                WriteCompacts(compacts);
                IsInTransaction = false;
            }
        }

        /// <summary>
        /// Because both maps are cleared, a later StartTimeWrite knows no rows and appends every
        /// record again.
        /// </summary>
        public void Stop()
        {
            if (timerCompact != null)
            {
                timerCompact.Stop();
                timerCompact = null;
            }
            if (compactRW != null)
            {
                compactRW.Close();
                compactRW = null;
            }
            _KeyToIndex.Clear();
            _KeyToVMS.Clear();
        }
    }
    /// <summary>
    /// Same handle pattern as CreditCompactRW with five columns: account, account type, symbol,
    /// quantity and timestamp.
    /// </summary>
    public class CreditEnsloSecuQtyRW
    {
        private readonly IColumn[] _columns;
        private IntPtr libPtr = IntPtr.Zero;
        public CreditEnsloSecuQtyRW(string dbfFilePath)
        {
            this._columns = DBFLib.GetDbfColumns(dbfFilePath);
            if (DBFLib.DBF_Open(ref libPtr, dbfFilePath, 10) != 0)
            {
                throw new Exception(ResourcesHelper.GetResource("Res_FailedToOpenTheDBFFilePleaseConfirmThatTheDBFFileExistsNoOther", null));
            }
        }

        public void Close()
        {
            if (libPtr != IntPtr.Zero)
            {
                DBFLib.DBF_Close(libPtr);
                libPtr = IntPtr.Zero;
            }
        }

        public int GetRecordNumber() => DBFLib.DBF_GetRecordNumber(libPtr);

        private string GetField(uint index)
        {
            var str = "";
            DBFLib.DBF_GetField(libPtr, index, out str);
            return str.Trim();
        }

        public void WriteRecord(int rowIndex, AccountCreditEnsloSecuQtyViewModel vm, string timeStamp)
        {
            DBFLib.DBF_ClearRecordBuffer(libPtr);
            DBFLib.DBF_SetField_TrimLength(libPtr, 0, vm.Account ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 1, vm.AccountType ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 2, vm.SymbolFull ?? string.Empty, _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 3, vm.Qty.ToString(), _columns);
            DBFLib.DBF_SetField_TrimLength(libPtr, 4, timeStamp ?? string.Empty, _columns);
            if (rowIndex >= 0)
            {
                DBFLib.DBF_WriteRecord(libPtr, rowIndex);
            }
            else
            {
                DBFLib.DBF_AppendRecord(libPtr);
            }
        }

        /// <summary>
        /// Returns null when the read fails.
        /// </summary>
        public AccountCreditEnsloSecuQtyViewModel ReadRecord(int index)
        {
            if (DBFLib.DBF_ReadRecord(libPtr, index) != 0) return null;
            var ret = new AccountCreditEnsloSecuQtyViewModel()
            {
                Account = GetField(0),
                AccountType = GetField(1),
                SymbolFull = GetField(2),
            };
            var qty = GetField(3);
            // An empty or non-integer quantity becomes 0; otherwise the text is converted with
            // ToInt(-1).
            ret.Qty = !string.IsNullOrEmpty(qty)&&qty.IsInt() ? qty.ToInt(-1) : 0;
            return ret;
        }
    }
    /// <summary>
    /// Polls enslo security quantities on a timer into one DBF file, one row per account type,
    /// account and symbol; the IsSpcash flag given to the constructor is passed to every query.
    /// </summary>
    public class CreditEnsloSecuQtyTimeDBFWriter
    {
        CreditEnsloSecuQtyRW qtyRW;
        private DispatcherTimer timerQty;
        private Dispatcher currentDispather;
        private bool IsInTransaction { set; get; }
        bool IsSpcash { set; get; } = true;
        Dictionary<string, int> _KeyToIndex = new Dictionary<string, int>();
        Dictionary<string, AccountCreditEnsloSecuQtyViewModel> _KeyToVMS = new Dictionary<string, AccountCreditEnsloSecuQtyViewModel>();
        public CreditEnsloSecuQtyTimeDBFWriter(bool isSpcash)
        {
            this.IsSpcash = isSpcash;
        }

        private void WriteQtys(List<AccountCreditEnsloSecuQtyViewModel> qtys)
        {
            if (qtyRW == null || qtys == null) return;
            var keyToVMS = new Dictionary<string, AccountCreditEnsloSecuQtyViewModel>();
            foreach (var key in _KeyToVMS.Keys)
            {
                var item = _KeyToVMS[key];
                keyToVMS[key] = item;
            }
            foreach (var item in qtys)
            {
                // The composite key joins the three parts with underscores, so type A, account 1
                // and symbol S give "A_1_S".
                var key = $"{item.AccountType}_{item.Account}_{item.SymbolFull}";
                keyToVMS[key] = item;
                _KeyToVMS[key] = item;
            }

            var timeStamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            foreach (var key in _KeyToIndex.Keys)
            {
                if (keyToVMS.ContainsKey(key))
                {
                    qtyRW.WriteRecord(_KeyToIndex[key], keyToVMS[key], timeStamp);
                    keyToVMS.Remove(key);
                }
            }

            foreach (var key in keyToVMS.Keys)
            {
                qtyRW.WriteRecord(-1, keyToVMS[key], timeStamp);
                // The appended row is the last one, so its index is the record count minus one.
                _KeyToIndex[key] = qtyRW.GetRecordNumber() - 1;
            }
        }

        public void StartTimeWrite(string filePath, double interval)
        {
            if (qtyRW == null)
            {
                qtyRW = new CreditEnsloSecuQtyRW(filePath);
                currentDispather = Dispatcher.CurrentDispatcher;
                timerQty = new DispatcherTimer { IsEnabled = true };
                timerQty.Tick += TimerQty_Tick;
                timerQty.Interval = TimeSpan.FromMilliseconds(interval);
                timerQty.Start();
            }
        }

        private async void TimerQty_Tick(object sender, EventArgs e)
        {
            if (IsInTransaction) return;

            IsInTransaction = true;
            // Unlike the compact writer, this assigns the field itself, and the check after the
            // awaits compares against that field.
            currentDispather = Dispatcher.CurrentDispatcher;
            var qtys = new List<AccountCreditEnsloSecuQtyViewModel>();
            var allCreditAccounts = CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && CATSBizBase.IsCreditAcct(x.AcctType)).ToList();
            foreach (var account in allCreditAccounts) 
            {
                // Queries run one account at a time, and each call passes IsSpcash.
                qtys.AddRange(await CATSCreditEnsloSecuQtyAdapter.Query(account.AcctType, account.Account, string.Empty, IsSpcash));
            }
            if (currentDispather != Dispatcher.CurrentDispatcher)
            {
                await currentDispather.BeginInvoke(new Action(() =>
                {
                    WriteQtys(qtys);
                    IsInTransaction = false;
                }));
            }
            else
            {
                WriteQtys(qtys);
                IsInTransaction = false;
            }
        }

        /// <summary>
        /// Stops the timer, closes the file and forgets all keys, so a later StartTimeWrite appends
        /// every record again.
        /// </summary>
        public void Stop()
        {
            if (timerQty != null)
            {
                timerQty.Stop();
                timerQty = null;
            }
            if (qtyRW != null)
            {
                qtyRW.Close();
                qtyRW = null;
            }
            _KeyToIndex.Clear();
            _KeyToVMS.Clear();
        }
    }
}
