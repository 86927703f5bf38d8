/*
 * Edits the list of manual-order risk-control items for the logged-in account and saves them as
 * account parameters. The constructor copies each stored item from RiskSettingAcctParamHelper into
 * TradeRiskSettingItemList; the add command opens a modal dialog whose success event adds or
 * overwrites items and sets HasChange; Save then, when HasChange is set, converts the whole list
 * into AcctParamItem records, syncs them and reloads the helper's risk settings.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.ViewModel
{
    public class TradeRiskSettingViewModel : WCATSWPF.ViewModel.Base.TradeRiskSettingItemSetViewModel
    {
        public TradeRiskSettingViewModel()
        {
            // Each stored setting is copied field by field into a new TradeRiskSettingItemEx, so
            // edits here change only this view's items.
            RiskSettingAcctParamHelper.GetInstance().GetTradeRiskSettingList().ForEach(x => 
            {
                TradeRiskSettingItemList.Add(new TradeRiskSettingItemEx()
                {
                    ManualType = x.ManualType,
                    SubAcctType = x.SubAcctType,
                    SubAcct = x.SubAcct,
                    FutureVariety = x.FutureVariety,
                    PriceDeviation = x.PriceDeviation,
                    Qty = x.Qty,
                    Amt = x.Amt,
                    NoticeType = x.NoticeType
                });
            });
        }

        /// <summary>
        /// 保存通知方式设置
        /// </summary>
        /// <returns></returns>
        public async Task<bool> Save()
        {
            bool ret = true;
            // With no pending change nothing is sent and true is returned.
            if (HasChange)
            {
                List<AcctParamItem> paramList = new List<AcctParamItem>();
                // Every item in the list is sent, not only the edited ones, each tagged with the
                // current CATS account and the helper's category key.
                foreach (TradeRiskSettingItemEx item in TradeRiskSettingItemList)
                {
                    // paramKey is ManualType alone when FutureVariety is blank, otherwise
                    // ManualType, the helper's KeyDelimiter and FutureVariety joined, so the same
                    // manual type can have a general entry and variety-specific entries;
                    // paramValue packs quantity, amount, price deviation and notice type through
                    // the helper.
                    paramList.Add(new AcctParamItem()
                    {
                        catsAcct = CATSBizManager.GetInstance().g_CatsAcct,
                        acctType = item.SubAcctType,
                        acct = item.SubAcct,
                        category = RiskSettingAcctParamHelper.CategoryKey,
                        paramKey = item.FutureVariety.IsNullOrEmptyOrWhiteSpace() ? item.ManualType : $"{item.ManualType}{RiskSettingAcctParamHelper.KeyDelimiter}{item.FutureVariety}",
                        paramValue = RiskSettingAcctParamHelper.GetInstance().GetParamValue(item.Qty, item.Amt, item.PriceDeviation, item.NoticeType),
                    });
                }
                ret = await RiskSettingAcctParamHelper.GetInstance().SyncAcctParams(paramList);
                // The helper's settings are reloaded whether or not the sync succeeded.
                await RiskSettingAcctParamHelper.GetInstance().LoadRiskSetting();
                if (!ret)
                {
                    // Awaiting the dispatcher operation makes Save finish only after the delegate
                    // showing the failure message has run on the UI thread.
                    await Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToSetRiskControlParameters"), ResourcesHelper.GetResource("Res_Remind"));
                    });
                }
                return ret;
            }
            return ret;
        }

        #region AddTradeRiskSettingItemCommand

        private ICommand _AddTradeRiskSettingItemCommand;

        public ICommand AddTradeRiskSettingItemCommand
        {
            get
            {
                // Created on first read and cached, so every binding shares one command instance.
                if (_AddTradeRiskSettingItemCommand == null)
                {
                    _AddTradeRiskSettingItemCommand = new RelayCommand(param =>
                    {
                        var vm = new AddTradeRiskSettingViewModel();
                        // Modal, top-most, unowned fixed-size window hosting the add dialog's view
                        // model; ShowDialog below blocks the command until the window closes.
                        var window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_AddManualOrderPlacementRiskControlSettings"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                            Owner = null,
                            Topmost = true,
                            Width = 550,
                            Height = 490,
                            Content = vm
                        };
                        // Success handler: o is expected to be the dialog view model; when it is,
                        // the chosen settings become one item per selected sub-account, or a
                        // single general item when sub-accounts are not chosen or none is
                        // selected.
                        vm.AddRiskItemSuccessed += (o, e) =>
                        {
                            if (o != null)
                            {
                                var svm = o as AddTradeRiskSettingViewModel;
                                if (svm != null)
                                {
                                    //所选账户
                                    if (svm.IsSelectSubAccount && svm.SelectedAccountCount > 0)
                                    {
                                        foreach (ModelAccount subAcct in svm.TradeRiskMultiAccountComprehensiveInfo.GetSelectedAccount())
                                        {
                                            #region AddOrModify Selected Account Item
                                            // Price deviation is kept only when selected and the
                                            // manual type equals ManualTradeKey; it is divided by
                                            // 100 and rounded to two places, so for a decimal or
                                            // double input 150 becomes 1.5 and 12.345 becomes
                                            // 0.12. Unselected quantity, amount and variety are
                                            // stored as empty strings.
                                            var tmpRiskSettingItem = new TradeRiskSettingItemEx()
                                            {
                                                ManualType = svm.CheckedManualType,
                                                SubAcctType = subAcct.AcctType,
                                                SubAcct = subAcct.Account,
                                                FutureVariety = svm.IsSelectFutureVariety ? svm.FutureVariety : string.Empty,
                                                PriceDeviation = svm.IsSelectPriceDeviation && svm.CheckedManualType == RiskSettingAcctParamHelper.ManualTradeKey ? Math.Round(svm.PriceDeviation / 100, 2).ToString() : string.Empty,
                                                Qty = svm.IsSelectQuantity ? svm.LimitQuantity : string.Empty,
                                                Amt = svm.IsSelectAmount ? svm.LimitAmount : string.Empty,
                                                NoticeType = svm.NoticeType
                                            };
                                            // An existing item with the same Key is overwritten in
                                            // place through CopyFrom; otherwise the new item is
                                            // appended, so re-adding the same Key does not add a
                                            // second entry.
                                            var tmpOriRiskSettingItem = TradeRiskSettingItemList.FirstOrDefault(x => x.Key == tmpRiskSettingItem.Key);
                                            if (tmpOriRiskSettingItem != null)
                                            {
                                                tmpOriRiskSettingItem.CopyFrom(tmpRiskSettingItem);
                                            }
                                            else
                                            {
                                                TradeRiskSettingItemList.Add(tmpRiskSettingItem);
                                            }
                                            #endregion
                                        }
                                    }
                                    else
                                    {
                                        #region 无具体账户，统一设置——子账户类型:""，子账户:""
                                        // Same fields as the per-account item, with empty account
                                        // type and account.
                                        var tmpRiskSettingItem = new TradeRiskSettingItemEx()
                                        {
                                            ManualType = svm.CheckedManualType,
                                            SubAcctType = string.Empty,
                                            SubAcct = string.Empty,
                                            FutureVariety = svm.IsSelectFutureVariety ? svm.FutureVariety : string.Empty,
                                            PriceDeviation = svm.IsSelectPriceDeviation && svm.CheckedManualType == RiskSettingAcctParamHelper.ManualTradeKey ? Math.Round(svm.PriceDeviation / 100, 2).ToString() : string.Empty,
                                            Qty = svm.IsSelectQuantity ? svm.LimitQuantity : string.Empty,
                                            Amt = svm.IsSelectAmount ? svm.LimitAmount : string.Empty,
                                            NoticeType = svm.NoticeType
                                        };
                                        var tmpOriRiskSettingItem = TradeRiskSettingItemList.FirstOrDefault(x => x.Key == tmpRiskSettingItem.Key);
                                        if (tmpOriRiskSettingItem != null)
                                        {
                                            tmpOriRiskSettingItem.CopyFrom(tmpRiskSettingItem);
                                        }
                                        else
                                        {
                                            TradeRiskSettingItemList.Add(tmpRiskSettingItem);
                                        }
                                        #endregion
                                    }
                                }
                                // HasChange is set for any non-null sender, even one that is not
                                // the dialog view model.
                                HasChange = true;
                            }
                            // The dialog is closed after every success event; its RequestClose
                            // handler below closes the window.
                            vm.CloseCommand.Execute(null);
                        };
                        vm.RequestClose += (a, b) => window.Close();
                        window.ShowDialog();
                    });
                }
                return _AddTradeRiskSettingItemCommand;
            }
        }
        #endregion
    }
}
