/*
 * Lists the current manager's product authorizations grouped by CATS account, and lets the user
 * grant or cancel them one group at a time or all at once. The underlying items come from a
 * ManagerAuthorizeViewModel. A default collection view groups those items by Catsacct, and each
 * group is mirrored into Groups. Two filtered views split Groups into authorized and unauthorized
 * with live counts. Updates send copies of the items to the server in batches keyed by account and
 * product, write back the returned statuses, and then refresh the UI on the dispatcher.
 * IsInTransaction blocks re-entry while work runs. Statuses are saved to a local file, and on the
 * first load the user is offered the chance to re-authorize items that were saved as authorized
 * but are now off.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel
{
    public class ManagerAuthorizeViewModelEx : CloseableViewModel, IIconViewModel
    {
        public string IconSource
        {
            get
            {
                return "/WCATSWPF;component/Image/producticon.png";
            }
        }
        public string AccentIconSource
        {
            get
            {
                return "/WCATSWPF;component/Image/producticonaccent.png";
            }
        }

        public ManagerAuthorizeViewModel Authorize { get; private set; }
        public IEnumerable<AuthorizeItemViewModelGroup> Groups { get; private set; }
        private bool _IsInTransaction = false;
        /// <summary>
        /// While true, both commands refuse to run. Invalidating the requery makes WPF re-check
        /// CanExecute, so bound buttons are enabled or disabled as soon as the flag flips.
        /// </summary>
        public bool IsInTransaction
        {
            get { return _IsInTransaction; }
            set
            {
                if (_IsInTransaction != value)
                {
                    _IsInTransaction = value;
                    this.OnPropertyChanged("IsInTransaction");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// Starts true and becomes false only after a load callback finds items, so the empty state
        /// shows until data arrives.
        /// </summary>
        private bool _IsAuthorizeListEmpty = true;
        public bool IsAuthorizeListEmpty
        {
            get { return _IsAuthorizeListEmpty; }
            set
            {
                if (_IsAuthorizeListEmpty != value)
                {
                    _IsAuthorizeListEmpty = value;
                    this.OnPropertyChanged("IsAuthorizeListEmpty");
                }
            }
        }

        private ICommand _GroupAuthorizeCommand = null;
        public ICommand GroupAuthorizeCommand
        {
            get
            {
                if (_GroupAuthorizeCommand == null)
                {
                    _GroupAuthorizeCommand = new RelayCommand(param =>
                    {
                        if (IsInTransaction)
                            return;

                        AuthorizeItemViewModelGroup group = param as AuthorizeItemViewModelGroup;
                        if (group == null)
                            return;

                        // Toggles the group. A null Status, meaning a mix of authorized and
                        // unauthorized items, becomes true, true becomes false, and false becomes
                        // true.
                        Boolean tobeSetStatus = false;
                        if (!group.Status.HasValue)
                            tobeSetStatus = true;
                        else
                            tobeSetStatus = !group.Status.Value;

                        // Copies the group's items into a list, the form UpdateAuthorize takes.
                        // The group is also passed along so that its own status is refreshed
                        // afterwards.
                        var modifiedItems = new List<AuthorizeItemViewModel>();
                        foreach (AuthorizeItemViewModel item in group.Items)
                        {
                            modifiedItems.Add(item);
                        }

                        // not awaited, WPF async
                        UpdateAuthorize(modifiedItems, tobeSetStatus, group);

                    }, param =>
                    {
                        return !IsInTransaction;
                    });
                }
                return _GroupAuthorizeCommand;
            }
        }

        private ICommand _AllGroupAuthorizeCommand = null;
        public ICommand AllGroupAuthorizeCommand
        {
            get
            {
                if (_AllGroupAuthorizeCommand == null)
                {
                    _AllGroupAuthorizeCommand = new RelayCommand(param =>
                    {
                        if (IsInTransaction)
                            return;

                        // Grants by default. Only a string parameter equal to "cancel", compared
                        // ignoring case, turns the action into a cancellation of every item.
                        Boolean tobeSetStatus = true;
                         if (param != null && param is string)
                        {
                            if (string.Compare("cancel", (string)param, true) == 0)
                                tobeSetStatus = false;
                        }
                        // not awaited, WPF async
                        UpdateAuthorize(Authorize.AuthorizeItems.ToList<AuthorizeItemViewModel>(), tobeSetStatus);

                    }, param =>
                    {
                        return !IsInTransaction;
                    });
                }
                return _AllGroupAuthorizeCommand;
            }
        }

        /// <summary>
        /// An async void method that callers fire without awaiting. The awaits resume on the
        /// calling context, so the item updates and the dispatcher block run on the UI thread when
        /// the commands start it.
        /// </summary>
        private async void UpdateAuthorize(List<AuthorizeItemViewModel> originalItems, Boolean tobeSetStatus, AuthorizeItemViewModelGroup group = null)
        {
            if (originalItems == null || originalItems.Count == 0)
                return;
            // note that the collection SHOULD NOT be modified in the background thread
            var modifiedItems = new List<AuthorizeItemViewModel>();
            foreach (var item in originalItems)
            {
                // Sends copies carrying the target status. The originals keep their current Status
                // until the server's answer is written back, so a failed call leaves the list
                // showing the old state.
                AuthorizeItemViewModel newItem = new AuthorizeItemViewModel()
                {
                    Catsacct = item.Catsacct,
                    ProductId = item.ProductId,
                    ProductName = item.ProductName,
                    ManagerId = item.ManagerId,
                    Account = item.Account,
                    Accttype = item.Accttype,
                    ClientName = item.ClientName,
                    Status = tobeSetStatus,
                };
                modifiedItems.Add(newItem);
            }
            // Items whose account type is EQD-special are never sent. If nothing remains, the
            // method returns before IsInTransaction is set, so the UI is not locked.
            var nonEqdItems = modifiedItems.Where(x => !CATSBizBase.IsEQDAcctSpecial(x.Accttype)).ToList();
            if (nonEqdItems == null || nonEqdItems.Count == 0)
                return;
            IsInTransaction = true;

            // very important, grouping
            var groupItems = new Dictionary<String, List<AuthorizeItemViewModel>>();
            foreach (var item in nonEqdItems)
            {
                // Batches by CATS account and product. For example, three trade accounts under
                // Catsacct "A1" for product "P9" share the key "A1_P9" and go in one request.
                string mergeKey = item.Catsacct + "_" + item.ProductId;
                if (!groupItems.TryGetValue(mergeKey, out var tmpItems))
                {
                    tmpItems = new List<AuthorizeItemViewModel>();
                    groupItems[mergeKey] = tmpItems;
                }
                tmpItems.Add(item);
            }

            //The reason for this is that the code that executes after the await operator is scheduled to run in a specific context. If the await operator is called on the UI thread, the code that follows runs on the UI thread.
            //https://learn.microsoft.com/en-us/dotnet/csharp/asynchronous-programming/task-asynchronous-programming-model
            List<String> errMsgs = new List<String>();
            IList<AuthorizeItemViewModel> failedList = new List<AuthorizeItemViewModel>();
            foreach (var key in groupItems.Keys) // it's ok for await in foreach
            {
                var subItems = groupItems[key];
                // Batches are sent one after another, each awaited before the next starts, so
                // there is one server request per key.
                var retVal = await CATSAwaitAdapter.UpdateProductAuthorize(subItems);
                // A nonzero return code records the batch's message. Its items are not written
                // back, and the error path later reloads the whole list.
                if (retVal.nRetCode != 0)
                    errMsgs.Add(retVal.sErrorMsg);
                else if(retVal.retVal != null && retVal.retVal.Count > 0)
                {
                    foreach (var item in retVal.retVal)
                    {
                        // Maps each returned item back to the displayed original using CATS
                        // account, product, account and account type. Returned items with no such
                        // original are ignored.
                        var originalItem = originalItems.FirstOrDefault(x => (x.Catsacct == item.Catsacct) && (x.ProductId == item.ProductId) && (x.Account == item.Account) && (x.Accttype == item.Accttype));
                        if(originalItem != null)
                        {
                            // The returned status is applied even when the item reports an error
                            // code, so the row shows what the server actually holds.
                            originalItem.Status = item.Status; // will refersh UI for this line
                            if (item.ErrorCode != "0")
                            {
                                failedList.Add(item);
                                WHelper.AppendEventLog(LogLevel.Error, $"{item.Catsacct} {item.ProductName}({item.ProductId}) {item.Account}({item.Accttype}): {item.ErrorCode} {item.ErrorMsg}");
                            }
                        }
                    }
                    // sub consultant login account order update
                    foreach (var item in subItems)
                    {
                        // Runs only for batches that succeeded and returned items. It uses the
                        // requested status, not each item's returned status.
                        SubConsultantLoginAcctOrderUpdate(item.Accttype, item.Account, tobeSetStatus);
                    }
                }
            }


            // refresh UI, see: https://stackoverflow.com/questions/70085711/cant-access-wpf-ui-elements-after-task-await
            // see: https://stackoverflow.com/questions/8481745/updating-wpf-ui-using-async-await
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // Released first, because the reload below may set it again.
                IsInTransaction = false;
                group?.RefreshStatus();
                // Every group is refreshed, not just the toggled one, since the all-items command
                // changes items across all groups.
                Groups.ToList<AuthorizeItemViewModelGroup>().ForEach(x => { x.RefreshStatus(); });
                this.NotifyUpdated();
                this.SerializeAuthStatus();

                // Per-item failures are listed under a heading that depends on whether the action
                // was a grant or a cancellation.
                if(failedList.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    if (tobeSetStatus)
                    {
                        sb.Append(String.Format(ResourcesHelper.GetResource("Res_AuthorizationFailed", WordsType.RichText, null)));
                        sb.AppendLine();
                        foreach (var item in failedList)
                        {
                            sb.Append(item.ProductName + "(" + item.Account + "):  " + item.ErrorMsg);
                            sb.AppendLine();
                        }
                    }
                    else
                    {
                        sb.Append(String.Format(ResourcesHelper.GetResource("Res_FailedToCancelAuthorization", WordsType.RichText, null)));
                        sb.AppendLine();
                        foreach (var item in failedList)
                        {
                            sb.Append(item.ProductName + "(" + item.Account + "):  " + item.ErrorMsg);
                            sb.AppendLine();
                        }
                    }
                    MessageBoxUtils.WPFMessageBox.Show(sb.ToString(), ResourcesHelper.GetResource("Res_Remind"), true);
                }

                // refresh data
                if (errMsgs.Count > 0)
                {
                    // When any batch failed at the call level, the messages are shown and the list
                    // is cleared and reloaded from the server so the display matches server state.
                    MessageBoxUtils.WPFMessageBox.Show(string.Join("\r\n", errMsgs), ResourcesHelper.GetResource("Res_Remind"), true);
                    Authorize.AuthorizeItems.Clear();
                    if (Authorize.LoadAuthorize((ret1, msg1) =>
                    {
                        this.IsInTransaction = false;
                        if (!ret1)
                            MessageBoxUtils.WPFMessageBox.Show(msg1, ResourcesHelper.GetResource("Res_Remind"), true);
                        this.NotifyUpdated();
                        this.SerializeAuthStatus();
                    }))
                    {
                        // The flag is raised again for the reload and cleared by the reload
                        // callback.
                        this.IsInTransaction = true;
                    }
                }
            });
        }

        /// <summary>
        /// Raised after loads and updates. Listeners use it to reset the account filter.
        /// </summary>
        public event EventHandler Updated;
        private void NotifyUpdated()
        {
            Updated?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Shows only groups whose Status is true. Live filtering on Status re-runs the filter when
        /// a group's Status changes, without rebuilding the view.
        /// </summary>
        public CollectionViewSource AuthorizedViewSource { get; private set; }
        private int _AuthorizedCount = 0;
        public int AuthorizedCount
        {
            get { return _AuthorizedCount; }
            set
            {
                if (_AuthorizedCount != value)
                {
                    _AuthorizedCount = value;
                    this.OnPropertyChanged("AuthorizedCount");
                }
            }
        }
        public CollectionViewSource UnauthorizedViewSource { get; private set; }
        private int _UnauthorizedCount = 0;
        public int UnauthorizedCount
        {
            get { return _UnauthorizedCount; }
            set
            {
                if (_UnauthorizedCount != value)
                {
                    _UnauthorizedCount = value;
                    this.OnPropertyChanged("UnauthorizedCount");
                }
            }
        }
        public ManagerAuthorizeViewModelEx()
        {
            DisplayName = ResourcesHelper.GetResource("Res_MyProducts");

            Authorize = new ManagerAuthorizeViewModel(CATSAccountInfoAdapter.GetCATSAccountInfo().ManagerID);
            var groups = new ObservableCollection<AuthorizeItemViewModelGroup>();
            Groups = groups;

            AuthorizedViewSource = new CollectionViewSource();
            AuthorizedViewSource.Source = Groups;
            AuthorizedViewSource.IsLiveFilteringRequested = true;
            AuthorizedViewSource.LiveFilteringProperties.Add("Status");
            AuthorizedViewSource.Filter += (sender, arg) =>
            {
                var item = arg.Item as AuthorizeItemViewModelGroup;
                // GetValueOrDefault treats a null (mixed) group status as false, so mixed groups
                // appear on the unauthorized side.
                if (item.Status.GetValueOrDefault() == true)
                {
                    // accept
                    arg.Accepted = true;
                    return;
                }
                else
                {
                    // don't accept
                    arg.Accepted = false;
                    return;
                }
            };
            // The count is recomputed from the filtered view each time its contents change.
            AuthorizedViewSource.View.CollectionChanged += (sender, arg) =>
            {
                AuthorizedCount = AuthorizedViewSource.View.Cast<AuthorizeItemViewModelGroup>().Count();
            };

            UnauthorizedViewSource = new CollectionViewSource();
            UnauthorizedViewSource.Source = Groups;
            UnauthorizedViewSource.IsLiveFilteringRequested = true;
            UnauthorizedViewSource.LiveFilteringProperties.Add("Status");
            UnauthorizedViewSource.Filter += (sender, arg) =>
            {
                // The exact inverse of the authorized filter, so each group appears in exactly one
                // of the two views.
                var item = arg.Item as AuthorizeItemViewModelGroup;
                if (item.Status.GetValueOrDefault() == true)
                {
                    // don't accept
                    arg.Accepted = false;
                    return;
                }
                else
                {
                    // accept
                    arg.Accepted = true;
                    return;
                }
            };
            UnauthorizedViewSource.View.CollectionChanged += (sender, arg) =>
            {
                UnauthorizedCount = UnauthorizedViewSource.View.Cast<AuthorizeItemViewModelGroup>().Count();
            };

            // create grouping by CATS account
            var groupDescription = new PropertyGroupDescription("Catsacct");
            // Grouping is applied to the shared default view of AuthorizeItems, so the grouping
            // comes from the WPF view rather than being built by hand.
            var viewSource = CollectionViewSource.GetDefaultView(Authorize.AuthorizeItems);
            viewSource.GroupDescriptions.Add(groupDescription);
            // bind to groups
            ((INotifyCollectionChanged)viewSource.Groups).CollectionChanged += (sender, arg) =>
            {
                // Any change to the view's groups rebuilds Groups from scratch with new wrapper
                // objects. The filtered views and counts then follow through their
                // collection-changed handlers.
                groups.Clear();
                foreach (CollectionViewGroup group in viewSource.Groups)
                {
                    var newGroup = new AuthorizeItemViewModelGroup(group.Items, "Catsacct");
                    newGroup.GroupName = (string)group.Name;
                    groups.Add(newGroup);
                }
            };

            // The saved statuses are read before the first Refresh so that the first load callback
            // can compare against them.
            SerializedAuthItems = DeserializeAuthStatus();
            Refresh();
        }

        /// <summary>
        /// Ignored while a transaction runs. LoadAuthorize returns true, so the flag is raised
        /// after the call and cleared inside the callback.
        /// </summary>
        public void Refresh()
        {
            if (IsInTransaction)
                return;

            if (Authorize.LoadAuthorize((ret1, msg1) =>
            {
                IsAuthorizeListEmpty = Authorize.AuthorizeItems.Count == 0 ? true : false;

                IsInTransaction = false;
                if (!ret1) MessageBoxUtils.WPFMessageBox.ShowTimeout(msg1, 30000, true);

                // Product details are queried after the items are loaded. Its failures are shown
                // but do not stop the rest of the callback.
                CATSManagerAuthorizeAdapter.QueryProductDetailInfo(Authorize.AuthorizeItems, (ret, msg) =>
                {
                    if (!ret)
                        MessageBoxUtils.WPFMessageBox.ShowTimeout(msg, 30000, true);
                });

                // notify to reset account filter
                this.NotifyUpdated();

                // check whether need to restore authorize status
                if(IsFirstRefresh && (SerializedAuthItems != null && SerializedAuthItems.Count > 0) && Authorize.AuthorizeItems != null && Authorize.AuthorizeItems.Count > 0)
                {
                    // Selects items that are currently unauthorized but were saved as authorized
                    // for the same CATS account, manager, product, account and account type. For
                    // example, a row saved true but loaded false is offered for restoring.
                    var restoreItems = Authorize.AuthorizeItems.Where(x => SerializedAuthItems.FirstOrDefault(y => y.Status && !x.Status && x.Catsacct == y.Catsacct && x.ManagerId == y.ManagerId && x.ProductId == y.ProductId && x.Account == y.Account && x.Accttype == y.Accttype) != null).ToList();
                    if(restoreItems != null && restoreItems.Count > 0)
                    {
                        var dlgret = MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_DoYouWantToContinueToAuthorizeTheProductsInTheAuthorizedState"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true);
                        if (dlgret == MessageBoxResult.No)
                        {
                            // Declining saves the current statuses over the file, so the same
                            // offer is not repeated from the old saved state.
                            IsFirstRefresh = false;
                            this.SerializeAuthStatus();
                            return;
                        }
                        // Runs after IsInTransaction was cleared above, so UpdateAuthorize is free
                        // to lock the UI for the restore.
                        UpdateAuthorize(restoreItems, true);
                    }
                }
                // The restore check happens only on the first load of this instance.
                IsFirstRefresh = false;
            }))
            {
                IsInTransaction = true;
                return;
            }
            IsAuthorizeListEmpty = true;
        }

        private List<AuthorizeItemSerialize> SerializedAuthItems { get; set; }
        private Boolean IsFirstRefresh { get; set; } = true;

        /// <summary>
        /// Writes every current item as its own XML object, one after another, into AuthStatus.txt.
        /// The file is resolved against the working directory and replaced on each call. Errors are
        /// only logged at debug level.
        /// </summary>
        private void SerializeAuthStatus()
        {
            try
            {
                DataContractSerializer contractSerializer = new DataContractSerializer(typeof(AuthorizeItemSerialize));
                using (Stream fStream = new FileStream("AuthStatus.txt", FileMode.Create, FileAccess.Write))
                {
                    Authorize.AuthorizeItems.Select(x => new AuthorizeItemSerialize()
                    {
                        Catsacct = x.Catsacct,
                        ProductId = x.ProductId,
                        ManagerId = x.ManagerId,
                        Accttype = x.Accttype,
                        Account = x.Account,
                        Status = x.Status
                    }).ToList().ForEach(x =>
                    {
                        contractSerializer.WriteObject(fStream, x);
                    });
                }
            }
            catch(Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Debug, $"AuthStatus serialize exception: {ex.Message}");
            }
        }

        /// <summary>
        /// Reads the file written by SerializeAuthStatus. Fragment conformance is required because
        /// the file holds several root elements in a row.
        /// </summary>
        private List<AuthorizeItemSerialize> DeserializeAuthStatus()
        {
            List<AuthorizeItemSerialize> retVal = new List<AuthorizeItemSerialize>();
            try
            {
                DataContractSerializer contractSerializer = new DataContractSerializer(typeof(AuthorizeItemSerialize));
                using (Stream fStream = new FileStream("AuthStatus.txt", FileMode.Open, FileAccess.Read))
                using (XmlReader xReader = XmlReader.Create(fStream, new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment }))
                {
                    // Reads objects until no further element remains. Any exception is logged
                    // and the items read so far are returned, so a missing or truncated
                    // file gives a partial or empty list.
                    while(xReader.IsStartElement())
                    {
                        var item = (AuthorizeItemSerialize)contractSerializer.ReadObject(xReader);
                        if (item == null) break;
                        retVal.Add(item);
                    }
                }
            }
            catch(Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Debug, $"AuthStatus deserialize exception: {ex.Message}");
            }
            return retVal;
        }

        /// <summary>
        /// Acts only for consultant login accounts that resolve to a model account. It raises the
        /// global authorized or unauthorized event so that other parts of the application can react
        /// to the change.
        /// </summary>
        private void SubConsultantLoginAcctOrderUpdate(String acctType, String acct, Boolean tobeSetStatus)
        {
            if (!CATSAccountInfoAdapter.IsConsultantLoginAccount(acctType, acct))
                return;
            ModelAccount account = CATSAccountInfoAdapter.GetModelAccount(acct, acctType);
            if (account == null)
                return;
            if (tobeSetStatus)
            {
                GlobalHelper.GetInstance().RaiseAccountAuthorizedEvent(account);
            }
            else
            {
                GlobalHelper.GetInstance().RaiseAccountUnAuthorizedEvent(account);
            }
        }
    }
}
