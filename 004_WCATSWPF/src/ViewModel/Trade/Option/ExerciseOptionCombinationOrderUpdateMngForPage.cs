/*
 * Pages through exercise option combination order updates for one account using cursor strings
 * returned by the server, and exposes the rows through a synchronised collection view with
 * refresh, previous and next commands. PositionStrList is the page stack: its first entry is the
 * empty start cursor, and each successful query appends the cursor the server returns. So the last
 * entry is where the next page begins, and an empty last entry means there is no further page.
 * Each fetch picks a cursor from the stack, queries, replaces the rows under the view's lock,
 * trims or extends the stack, then recomputes the enable flags and asks WPF to requery the
 * commands. Next and previous stay disabled until a refresh succeeds, because the stack starts
 * with one entry.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.Option
{
    /// <summary>
    /// 分页管理查询
    /// </summary>
    public class ExerciseOptionCombinationOrderUpdateMngForPage : BaseViewModel
    {
        #region ICommand

        public string AcctType { get; set; }//账户类型，目前暂不考虑子账户
        public string Acct { get; set; }//账户，目前暂不考虑子账户

        /// <summary>
        /// Passed as the page size of every query.
        /// </summary>
        public int RequestNum { get; set; } = 20;//请求撤单数量

        /// <summary>
        /// Cursor stack: entry i is the start cursor of page i+1, and the last entry is the cursor
        /// for the following page. Example with page 2 on screen: ["", A, B], where A started page
        /// 2 and B starts page 3.
        /// </summary>
        private List<string> PositionStrList { get; set; } = new List<string>();

        /// <summary>
        /// Rows of the page on screen; they are only cleared and filled inside a lock on
        /// OrderUpdateSyncObject, the same object the view is created with.
        /// </summary>
        private ObservableCollection<ExerciseOptionCombinationOrderUpdateViewModel> OrderUpdates { get; set; } = new ObservableCollection<ExerciseOptionCombinationOrderUpdateViewModel>();
        private object OrderUpdateSyncObject { get; set; } = new object();

        /// <summary>
        /// 撤单用的View
        /// </summary>
        public SyncNeedListCollecitonView OrderUpdateView { get; set; }

        public ExerciseOptionCombinationOrderUpdateMngForPage(string acctType, string acct)
        {
            this.AcctType = acctType;
            this.Acct = acct;
            // The view is given OrderUpdateSyncObject so it and the fetch methods use one lock for
            // OrderUpdates.
            OrderUpdateView = SyncNeedListCollecitonView.SafeCreateView(OrderUpdates, OrderUpdateSyncObject);

            // Seeds the stack with the empty cursor, which asks for the first page.
            this.PositionStrList.Add(String.Empty);
        }


        #region Request
        /// <summary>
        /// Set before each query and cleared after it; while it is set every fetch returns without
        /// querying and every command's CanExecute is false.
        /// </summary>
        private bool IsQuerying { get; set; }

        /// <summary>
        /// Re-reads the page currently on screen without changing the page count.
        /// </summary>
        private async void RefreshCurrentPage()
        {
            if (this.PositionStrList.Count < 1)
            {
                return;
            }
            if (IsQuerying)
            {
                return;
            }
            IsQuerying = true;

            // With two or more entries the shown page starts at the second to last entry; with
            // only the seed it starts at the empty cursor. Example: ["", A, B] queries from A, and
            // on success B is dropped and the newly returned cursor appended.
            var postionStr = this.PositionStrList.Count > 1 ? this.PositionStrList[this.PositionStrList.Count - 2] : this.PositionStrList[this.PositionStrList.Count - 1];
            var retVal = await CATSAwaitAdapter.QueryExerciseOptionCombinationOrderUpdatesVM(AcctType, Acct, postionStr, RequestNum);

            lock (OrderUpdateSyncObject)
            {
                // Rows are cleared even when the query fails, so a failed fetch leaves an empty
                // grid while the stack keeps its previous entries.
                OrderUpdates.Clear();

                if (retVal.nRetCode == 0)
                {
                    // On the first refresh the stack holds only the empty seed, which must stay,
                    // so nothing is removed before the cursor is appended.
                    if (this.PositionStrList.Count > 1)
                    {
                        this.PositionStrList.RemoveAt(PositionStrList.Count - 1);
                    }
                    this.PositionStrList.Add(retVal.retVal.Item1);
                    OrderUpdates.AddRange(retVal.retVal.Item2);
                }
            }

            IsQuerying = false;
            // Flags are recomputed from the updated stack, and InvalidateRequerySuggested is
            // posted to the dispatcher so bound buttons re-run CanExecute with the new IsQuerying
            // and flags.
            UpdateEnableFlag();
            await (App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            })));
        }

        /// <summary>
        /// Goes back one page, which starts at the third to last entry. Example: ["", A, B] with
        /// page 2 shown queries from the empty cursor, and on success becomes ["", X], X being the
        /// returned next cursor of page 1.
        /// </summary>
        private async void FetchPrevPage()
        {
            // Fewer than three entries means page 1 is on screen and there is nothing before it.
            if (this.PositionStrList.Count < 3)
            {
                return;
            }
            if (IsQuerying)
            {
                return;
            }
            IsQuerying = true;

            var postionStr = this.PositionStrList[this.PositionStrList.Count - 3];
            var retVal = await CATSAwaitAdapter.QueryExerciseOptionCombinationOrderUpdatesVM(AcctType, Acct, postionStr, RequestNum);

            lock (OrderUpdateSyncObject)
            {
                OrderUpdates.Clear();

                if (retVal.nRetCode == 0)
                {
                    // Both the shown page's next cursor and its start cursor are dropped before
                    // the new next cursor is pushed.
                    this.PositionStrList.RemoveAt(PositionStrList.Count - 1);
                    this.PositionStrList.RemoveAt(PositionStrList.Count - 1);
                    this.PositionStrList.Add(retVal.retVal.Item1);

                    OrderUpdates.AddRange(retVal.retVal.Item2);
                }
            }

            IsQuerying = false;
            UpdateEnableFlag();
            await (App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            })));
        }

        /// <summary>
        /// Advances one page from the last cursor; on success the returned cursor is pushed, so
        /// ["", A] becomes ["", A, B].
        /// </summary>
        private async void FetchNextPage()
        {
            if (this.PositionStrList.Count < 2)
            {
                return;
            }
            if (IsQuerying)
            {
                return;
            }
            IsQuerying = true;

            var postionStr = this.PositionStrList[this.PositionStrList.Count - 1];
            // An empty last cursor marks the final page.
            if (String.IsNullOrEmpty(postionStr))
            {
                // IsQuerying is cleared before this early return so later requests are not refused.
                IsQuerying = false;
                return;
            }

            var retVal = await CATSAwaitAdapter.QueryExerciseOptionCombinationOrderUpdatesVM(AcctType, Acct, postionStr, RequestNum);

            lock (OrderUpdateSyncObject)
            {
                OrderUpdates.Clear();

                if (retVal.nRetCode == 0)
                {
                    // Nothing is removed here, unlike refresh and previous, because the cursor
                    // just used becomes the start of the new page.
                    this.PositionStrList.Add(retVal.retVal.Item1);
                    OrderUpdates.AddRange(retVal.retVal.Item2);
                }
            }

            IsQuerying = false;
            UpdateEnableFlag();
            await (App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            })));
        }

        /// <summary>
        /// 既定得开始摆第一页，因此必须存在两页，否则为末页
        /// </summary>
        private void UpdateEnableFlag()
        {
            // Previous needs at least three entries (start of page 1, start of the shown page,
            // next cursor); next needs a non-empty cursor after the seed. Example: ["", A] gives
            // previous false and next true; ["", A, ""] gives previous true and next false.
            this.IsPrevEnable = this.PositionStrList.Count >= 3;
            this.IsNextEnable = this.PositionStrList.Count >= 2 && !String.IsNullOrEmpty(this.PositionStrList[this.PositionStrList.Count - 1]);
        }
        #endregion
        #region RefreshCurrentPage

        private ICommand _RefreshCurrentPageCommand;

        /// <summary>
        /// 刷新
        /// </summary>
        public ICommand RefreshCurrentPageCommand
        {
            get
            {
                // Commands are created on first access and cached, so every binding gets the same
                // instance.
                if (_RefreshCurrentPageCommand == null)
                {
                    _RefreshCurrentPageCommand =
                        new RelayCommand(param =>
                        {
                            RefreshCurrentPage();
                        }
                        , param =>
                        {
                            // Refresh is allowed whenever no query is pending, including the first
                            // load.
                            return !IsQuerying;
                        });
                }
                return _RefreshCurrentPageCommand;
            }
        }
        #endregion


        #region FetchPrevPage

        /// <summary>
        /// 是否允许请求上一页
        /// </summary>
        private bool IsPrevEnable { get; set; }

        private ICommand _FetchPrevPageCommand;

        /// <summary>
        /// 请求上一页
        /// </summary>
        public ICommand FetchPrevPageCommand
        {
            get
            {
                if (_FetchPrevPageCommand == null)
                {
                    _FetchPrevPageCommand =
                        new RelayCommand(param =>
                        {
                            FetchPrevPage();
                        }
                        , param =>
                        {
                            // Both conditions come from state set at the end of each fetch, which
                            // then forces a requery.
                            return !IsQuerying && IsPrevEnable;
                        });
                }
                return _FetchPrevPageCommand;
            }
        }
        #endregion
        #region FetchNextPage

        /// <summary>
        /// 是否允许请求下一页
        /// </summary>
        private bool IsNextEnable { get; set; }

        private ICommand _FetchNextPageCommand;

        /// <summary>
        /// 请求下一页
        /// </summary>
        public ICommand FetchNextPageCommand
        {
            get
            {
                if (_FetchNextPageCommand == null)
                {
                    _FetchNextPageCommand =
                        new RelayCommand(param =>
                        {
                            FetchNextPage();
                        }
                        , param =>
                        {
                            return !IsQuerying && IsNextEnable;
                        });
                }
                return _FetchNextPageCommand;
            }
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// 期权测试用的委托查询VM
    /// </summary>
    class ExerciseOptionCombinationOrderUpdateViewModel : OrderUpdateViewModel
    {
        #region 两个期权code
        /// <summary>
        /// Leg fields of a combination order row; each setter goes through UpdateProperty with the
        /// property name so bindings see the change.
        /// </summary>
        private string firstOptionCode;
        public string FirstOptionCode
        {
            get
            {
                return firstOptionCode;

            }
            set
            {
                this.UpdateProperty<string>(ref firstOptionCode, value, "FirstOptionCode");

            }
        }
        #endregion

        #region 两个期权名称
        private string firstOptionName;
        public string FirstOptionName
        {
            get
            {
                return firstOptionName;

            }
            set
            {
                this.UpdateProperty<string>(ref firstOptionName, value, "FirstOptionName");

            }
        }
        #endregion

        #region 两个期权 type
        private string firstOptionType;
        public string FirstOptionType
        {
            get
            {
                return firstOptionType;

            }
            set
            {
                this.UpdateProperty<string>(ref firstOptionType, value, "FirstOptionType");

            }
        }
        #endregion
        #region 两个期权 amount
        private int firstOptionAmount;
        public int FirstOptionAmount
        {
            get
            {
                return firstOptionAmount;

            }
            set
            {
                this.UpdateProperty<int>(ref firstOptionAmount, value, "FirstOptionAmount");

            }
        }
        #endregion


        #region 两个期权 Code
        /// <summary>
        /// The second leg mirrors the first with its own fields.
        /// </summary>
        private string secondOptionCode;
        public string SecondOptionCode
        {
            get
            {
                return secondOptionCode;

            }
            set
            {
                this.UpdateProperty<string>(ref secondOptionCode, value, "SecondOptionCode");

            }
        }
        #endregion

        #region 两个期权名称
        private string secondOptionName;
        public string SecondOptionName
        {
            get
            {
                return secondOptionName;

            }
            set
            {
                this.UpdateProperty<string>(ref secondOptionName, value, "SecondOptionName");

            }
        }
        #endregion

        #region 两个期权 type
        private string secondOptionType;
        public string SecondOptionType
        {
            get
            {
                return secondOptionType;

            }
            set
            {
                this.UpdateProperty<string>(ref secondOptionType, value, "SecondOptionType");

            }
        }
        #endregion
        #region 两个期权 amount
        private int secondOptionAmount;
        public int SecondOptionAmount
        {
            get
            {
                return secondOptionAmount;

            }
            set
            {
                this.UpdateProperty<int>(ref secondOptionAmount, value, "SecondOptionAmount");

            }
        }
        #endregion

    }

}
