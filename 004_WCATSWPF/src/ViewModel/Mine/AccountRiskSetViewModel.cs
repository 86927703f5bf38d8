/*
 * Backs the dialog for one account's risk settings. The constructor fills Risks with a trade-side
 * group, whose item keys depend on the account type and all start at "1", and a buy-quantity
 * group. On first load it asks the account manager for the stored settings and, on the UI thread,
 * hands each returned entry to the group with the same key. Confirm serializes each group, drops
 * empty strings, sends the rest and closes the dialog without waiting for the reply; a failed
 * reply is shown in a message box.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using MessageBoxUtils;
using System.Collections.ObjectModel;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountRiskSetViewModel : CloseableViewModel
    {
        public string Account { get; set; }
        public string AcctType { get; set; }

        /// <summary>
        /// Account and AcctType must be assigned before Init, since CreateTradeSideRisk picks its
        /// keys from AcctType.
        /// </summary>
        public AccountRiskSetViewModel(string account, string acctType)
        {
            Account = account;
            AcctType = acctType;

            Init();
        }

        /// <summary>
        /// Trade-side item keys per account type; the lists are shared static data and are only
        /// read here.
        /// </summary>
        private static readonly List<string> _StockTradeSideList = new List<string> { "1", "2", "F", "G" };
        private static readonly List<string> _CreditTradeSideList = new List<string> { "1", "2", "F", "G", "A", "B", "C", "D", "E" };
        private static readonly List<string> _FutureTradeSideList = new List<string> { "FA", "FB", "FC", "FD", "FG", "FH" };
        private static readonly List<string> _OptionTradeSideList = new List<string> { "FA", "FB", "FC", "FD", "OA", "OB" };


        /// <summary>
        /// Checks run in the order stock, credit, future, option, and the first match decides the
        /// keys. For an account type matching none of them, no items are added here.
        /// </summary>
        private AccountTradeSideRisk CreateTradeSideRisk()
        {
            AccountTradeSideRisk info = new AccountTradeSideRisk();

            List<string> itemKeys = null;
            if (CATSBizBase.IsStockAcct(AcctType))
            {
                itemKeys = _StockTradeSideList;
            }
            else if (CATSBizBase.IsCreditAcct(AcctType))
            {
                itemKeys = _CreditTradeSideList;
            }
            else if (CATSBizBase.IsFutureAcct(AcctType))
            {
                itemKeys = _FutureTradeSideList;
            }
            else if (CATSBizBase.IsOptionAcct(AcctType))
            {
                itemKeys = _OptionTradeSideList;
            }
            if (itemKeys != null)
            {
                foreach (string key in itemKeys)
                {
                    //根据优化需求，取消所有类型的交易方向控制的界面设置，默认允许
                    info.RiskItems.Add(new AccountRiskItem(key) { Value = "1" });
                }
            }
            return info;
        }

        /// <summary>
        /// The buy-quantity group gets no preset items here; its contents come from its own type or
        /// from a later SetRiskItems call.
        /// </summary>
        private AccountBuyQuantityRisk CreateBuyQuantityRisk()
        {
            return new AccountBuyQuantityRisk();
        }

        /// <summary>
        /// The order here is the order of Risks, and therefore the order of the entries
        /// UpdateRiskInfo sends.
        /// </summary>
        private void Init()
        {
            Risks.Add(CreateTradeSideRisk());
            Risks.Add(CreateBuyQuantityRisk());
        }

        /// <summary>
        /// The manager reports through a callback, whose body is posted to the UI dispatcher
        /// because it changes bound risk items and shows message boxes. A nonzero nRetCode is shown
        /// as a reminder, and a successful but empty result leaves the defaults from Init.
        /// </summary>
        private void QueryRiskInfo()
        {
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().QueryAccountRisk(AcctType, Account, (ret =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (ret.nRetCode == 0)
                        {
                            WHelper.AppendEventLog(LogLevel.Info, "query account risk success:{0}-{1}", Account, AcctType);
                            if (ret.retVal != null && ret.retVal.Count > 0)
                            {
                                WHelper.AppendEventLog(LogLevel.Info, "AccountRiskSetViewModel.QueryRiskInfo:{0}-{1},Params:{2}", Account, AcctType, string.Join(",", (from x in ret.retVal select x.Key + "=" + x.Value).ToArray()));
                                InitRiskInfo(ret.retVal);
                            }
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Info, "query account risk failed:{0}-{1},{2}", Account, AcctType, ret.sErrorMsg);
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToQueryAccountRiskControlInformation", WordsType.SysUIWord)
                                + "[" + ret.sErrorMsg + "]",
                                ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                    }));

                }));
            }
            catch (CATSBizException e)
            {
                // Only a CATSBizException thrown while issuing the call lands here; errors
                // delivered later arrive through nRetCode instead.
                WHelper.AppendEventLog(LogLevel.Debug, "Failed to query account risk control information![{0}]", e.ErrorMsg);//查询账户风控信息失败
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToQueryAccountRiskControlInformation", WordsType.SysUIWord)
                    + "[" + e.ErrorMsg + "]",
                    ResourcesHelper.GetResource("Res_Abnormal"), true);
            }
        }


        /// <summary>
        /// Builds one setting per group with the group's key, its serialized items and an empty
        /// remark. Example for a stock account with untouched defaults: the trade-side group
        /// contributes 1:1|2:1|F:1|G:1, while a group whose string is empty is left out.
        /// </summary>
        private void UpdateRiskInfo()
        {

            List<CATSAcctRiskSetting> riskInfos = new List<CATSAcctRiskSetting>();
            foreach (AccountRiskGroup group in Risks)
            {
                CATSAcctRiskSetting riskInfo = new CATSAcctRiskSetting() { Key = group.GroupKey, Value = group.GetRiskItemsString(), Remark = string.Empty };
                if (!string.IsNullOrEmpty(riskInfo.Value)) //Value==""有可能是恢复初始或账户风控传空, 前者会覆盖正确结果,所以需要赋空串,后者需求是保留正确结果,所以不需要设置账户风控
                {
                    riskInfos.Add(riskInfo);
                }

            }


            try
            {
                WHelper.AppendEventLog(LogLevel.Info, "AccountRiskSetViewModel.UpdateRiskInfo:{0}-{1},Params:{2}", Account, AcctType, string.Join(",", (from x in riskInfos select x.Key + "=" + x.Value).ToArray()));
                // Sends the list, which may be empty. The callback, run on the UI thread, only
                // logs success or shows a message on failure; it does not reload the settings.
                CATSBizManager.GetInstance().GetCatsAcctManager().SetAccountRisk(AcctType, Account, riskInfos, (ret =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (ret.nRetCode == 0)
                        {
                            WHelper.AppendEventLog(LogLevel.Info, "set account risk success:{0}-{1}", Account, AcctType);
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Info, "set account risk failed:{0}-{1},{2}", Account, AcctType, ret.sErrorMsg);
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToSetAccountRiskControlInformation", WordsType.SysUIWord)
                                                + "[" + ret.sErrorMsg + "]",
                                        ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                    }));

                }));
            }
            catch (CATSBizException e)
            {
                WHelper.AppendEventLog(LogLevel.Info, "set account risk exception:{0}-{1},{2}", Account, AcctType, e.ErrorMsg);
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToSetAccountRiskControlInformation", WordsType.SysUIWord)
                    + "[" + e.ErrorMsg + "]",
                    ResourcesHelper.GetResource("Res_Abnormal"), true);
            }
        }


        /// <summary>
        /// A null or empty list changes nothing, and entries whose Key matches no group are
        /// ignored. Because of FirstOrDefault, only the first group with a given key is updated.
        /// </summary>
        private void InitRiskInfo(List<CATSAcctRiskSetting> riskInfos)
        {
            if (riskInfos == null || riskInfos.Count == 0)
            {
                return;
            }
            foreach (CATSAcctRiskSetting info in riskInfos)
            {
                AccountRiskGroup group = Risks.FirstOrDefault(x => x.GroupKey == info.Key);
                if (group != null)
                {
                    group.SetRiskItems(info.Value);
                }
            }
        }

        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    // UpdateRiskInfo returns once the request is issued, so the dialog closes
                    // before the reply arrives; any failure message appears afterwards from the
                    // callback.
                    _ConfirmCommand = new RelayCommand((o) =>
                    {
                        UpdateRiskInfo();
                        CloseCommand.Execute(null);
                    });
                }
                return _ConfirmCommand;
            }
        }
        public ObservableCollection<AccountRiskGroup> Risks
        {
            get { return _Risks; }
        }
        private ObservableCollection<AccountRiskGroup> _Risks = new ObservableCollection<AccountRiskGroup>();

        /// <summary>
        /// The query runs on the first load, before the base handling.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            QueryRiskInfo();
            base.OnFirstLoad(param);
        }
    }
}
