/*
 * Extends the combination exercise screen with one list of all long option positions and a list of
 * already-sent exercise orders for the current account. Order update managers are cached per
 * account key, so returning to an account reuses its manager. Each account change rebuilds the
 * long view, wraps the manager's sub-orders and lock in an ExerciseOrderUpdateCollectionViewModel,
 * and refreshes it. A successful exercise in the base class raises ExerciseEvent, which refreshes
 * the same manager. A separate command re-requests the exercisable quantity for the selected legs.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Mine;
using static WCATSWPF.Helper.WHelper;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class ExerciseOptionCombinationViewModelEx : ExerciseOptionCombinationViewModel
    {
        #region 已委托
        private ExerciseOrderUpdateCollectionViewModel oUCollection;

        private AccountOptionPositionView longPositionView;

        /// <summary>
        /// 可撤Long仓位
        /// </summary>
        public AccountOptionPositionView LongPositionView
        {
            get
            {
                return this.longPositionView;
            }
            set
            {
                this.UpdateProperty<AccountOptionPositionView>(ref this.longPositionView, value, "LongPositionView");
            }
        }

        public ExerciseOrderUpdateCollectionViewModel OUCollection
        {
            get
            {
                return this.oUCollection;
            }
            set
            {
                this.UpdateProperty<ExerciseOrderUpdateCollectionViewModel>(ref this.oUCollection, value, "OUCollection");
            }
        }

        private ICommand _RefreshOrderUpdateCommand;

        /// <summary>
        /// Keyed by CurrentKey; an entry is added the first time an account is current and is not
        /// removed in this class.
        /// </summary>
        private Dictionary<string, ExerciseOptionCombinationOrderUpdateMng> OrderUpdateMngDic { get; set; } = new Dictionary<string, ExerciseOptionCombinationOrderUpdateMng>();

        private bool _IsQuerying;
        private ICommand _RefreshEnalbeQtyCommand;

        public ICommand RefreshOrderUpdateCommand
        {
            get
            {
                if (_RefreshOrderUpdateCommand == null)
                {
                    _RefreshOrderUpdateCommand =
                        new RelayCommand(param =>
                        {
                            // Nothing is refreshed when the current key has no manager;
                            // OnAccountChanged creates one before it calls this.
                            if (OrderUpdateMngDic.ContainsKey(this.CurrentKey))
                            {
                                OrderUpdateMngDic[this.CurrentKey].Refresh();
                            }
                        });
                }
                return _RefreshOrderUpdateCommand;
            }
        }


        public bool IsQuerying
        {
            get
            {
                return this._IsQuerying;
            }
            set
            {
                this.UpdateProperty<bool>(ref this._IsQuerying, value, "IsQuerying");
            }
        }


        public ICommand RefreshEnalbeQtyCommand
        {
            get
            {
                if (_RefreshEnalbeQtyCommand == null)
                {
                    _RefreshEnalbeQtyCommand =
                        new RelayCommand(param =>
                        {
                            UpdateEnableQty();
                        });
                }
                return _RefreshEnalbeQtyCommand;
            }
        }

        /// <summary>
        /// Unlike the base class handler, this sends whatever legs are selected, with null codes
        /// when a leg is missing, and applies the reply with no local checks first. IsQuerying is
        /// true only while the request is pending.
        /// </summary>
        private async void UpdateEnableQty()
        {
            this.IsQuerying = true;
            var retVal = await CATSAwaitAdapter.ConfirmExerciseOptionCombinationInfo(new ExerciseOptionCombinationConfirmReq()
            {
                acctType = this.CurrentAcctType,
                acct = this.CurrentAcct,
                firstOptionCode = this.SelectedCallPosition?.SymbolFull,
                secondOptionCode = this.SelectedPutPosition?.SymbolFull
            });

            this.IsQuerying = false;

            if (retVal != null && retVal.nRetCode == 0)
            {
                this.WarnMessage = String.Empty;
                this.IsDisplayEnableQty = true;
                this.EnableQty = retVal.retVal.enableAmount;
            }
            else
            {
                this.WarnMessage = ResourcesHelper.GetResource("Res_Combinationquerytryagain"); //"组合查询出错，请重试";
                this.IsDisplayEnableQty = false;
                MessageBoxUtils.WPFMessageBox.Show(retVal.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true, false);
            }

            return;
        }

        #endregion

        public override int LayoutRegionCount
        {
            get
            {
                // 重载：表头和表体
                return 3;
            }
        }

        public ExerciseOptionCombinationViewModelEx()
        {
            this.ExerciseEvent += ExerciseOptionCombinationViewModelEx_ExerciseEvent;

            // The base class keeps its own AccountChanged handler for the call and put views; this
            // one adds the long view and order list, and both run on each change.
            this.AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            // Run once at construction so the current account has a manager and list before any
            // change event.
            OnAccountChanged();
        }

        private void ExerciseOptionCombinationViewModelEx_ExerciseEvent(object sender, EventArgs e)
        {
            this.RefreshOrderUpdateCommand.Execute(null);
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            OnAccountChanged();
        }

        private void OnAccountChanged()
        {
            // Flag 0 keeps both long calls and long puts.
            this.LongPositionView = CreateLongPositionView(0);
            ExerciseOptionCombinationOrderUpdateMng exerciseOptionCombinationOrderUpdateMng = null;
            if (!OrderUpdateMngDic.TryGetValue(this.CurrentKey, out exerciseOptionCombinationOrderUpdateMng))
            {
                exerciseOptionCombinationOrderUpdateMng = new ExerciseOptionCombinationOrderUpdateMng(this.CurrentAcctType, this.CurrentAcct);
                OrderUpdateMngDic[this.CurrentKey] = exerciseOptionCombinationOrderUpdateMng;
            }
            // A new wrapper is built on every change over the cached manager's collection and its
            // synchronisation lock.
            this.OUCollection = new ExerciseOrderUpdateCollectionViewModel(exerciseOptionCombinationOrderUpdateMng.SubOrders(), exerciseOptionCombinationOrderUpdateMng.GetCollectionSynchronizationLock());

            //直接委托
            this.RefreshOrderUpdateCommand.Execute(null);
        }
    }
}
