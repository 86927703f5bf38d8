/*
 * Backs a form for adding one trade risk rule for the accounts chosen in a multi-select account
 * list. Bound properties hold the order type, the notice levels and optional limits for futures
 * variety, price deviation, quantity and amount. AddCommand validates them and then raises
 * AddRiskItemSuccessed. Setting CheckedManualTypeText derives CheckedManualType, and toggling
 * either notice flag recomputes NoticeType. The event carries EventArgs.Empty, so a subscriber
 * must read the chosen values from this view model's properties, and SelectChanged from the
 * account list keeps SelectedAccountCount current.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// 添加一条交易Risk设置
    /// </summary>
    public class AddTradeRiskSettingViewModel : CloseableViewModel
    {
        /// <summary>
        /// Both texts are resource keys rather than display strings, and CheckedManualTypeText is
        /// compared against them by plain string equality to pick the manual type key, so a bound
        /// value must be exactly one of these keys for a type to be chosen.
        /// </summary>
        public static string _ManualOrderForOrdinaryTransactionText { get { return "Res_OrdinaryTrading"; } }
        public static string _ManualOrderForAlgorithmicTransactionText { get { return "Res_AlgorithmicTrading"; } }
        /// <summary>
        /// The defaults pair the ordinary-trading text with ManualTradeKey, the same mapping the
        /// CheckedManualTypeText setter applies, because the setter does not run for field initial
        /// values.
        /// </summary>
        private string _CheckedManualTypeText = _ManualOrderForOrdinaryTransactionText;
        private string _CheckedManualType = RiskSettingAcctParamHelper.ManualTradeKey;
        /// <summary>
        /// Remind starts selected and Refuse cleared, so _NoticeType starts as Remind, the value
        /// OnNoticeTypeChanged would compute for that pair.
        /// </summary>
        private bool _IsSelectRemindNotice = true;
        private bool _IsSelectRefuseNotice;
        private string _NoticeType = RiskSettingAcctParamHelper.NoticeTypeEnum.Remind.ToString();
        private bool _IsSelectSubAccount;
        private bool _IsSelectFutureVariety;
        private string _FutureVariety = string.Empty;
        private bool _IsSelectPriceDeviation;
        /// <summary>
        /// PriceDeviation is bound as a double, so no text parsing is involved and its only
        /// validation is the greater-than-zero check in CheckInputValid.
        /// </summary>
        private double _PriceDeviation;
        private bool _IsSelectQuantity;
        private bool _IsSelectAmount;
        /// <summary>
        /// The limits are kept as raw text and parsed only in CheckInputValid, so an unparsable
        /// entry is accepted by the binding and rejected when Add runs.
        /// </summary>
        private string _LimitAmount = string.Empty;
        private string _LimitQuantity = string.Empty;

        /// <summary>
        /// 创建新的实例
        /// </summary>
        public AddTradeRiskSettingViewModel()
        {
            // The auto-property initializer has already created
            // TradeRiskMultiAccountComprehensiveInfo before this body runs, so subscribing here
            // finds an instance; the count is copied once now and refreshed by the handler on each
            // selection change.
            TradeRiskMultiAccountComprehensiveInfo.SelectChanged += TradeRiskMultiAccountComprehensiveInfo_SelectChanged;
            SelectedAccountCount = TradeRiskMultiAccountComprehensiveInfo.SelectionManager.SelectedCount;
        }

        /// <summary>
        /// 添加Risk设置项成功事件
        /// </summary>
        public event EventHandler AddRiskItemSuccessed;

        /// <summary>
        /// 交易Risk多账户综合信息
        /// </summary>
        public MultiSelectAllValidAccountComprehensiveInfoViewModel TradeRiskMultiAccountComprehensiveInfo { get; private set; }
            = new MultiSelectAllValidAccountComprehensiveInfoViewModel();

        /// <summary>
        /// 手动委托类型文本
        /// 1-普通交易
        /// 2-算法交易
        /// 3-两者皆有
        /// </summary>
        public string CheckedManualTypeText
        {
            get
            {
                return _CheckedManualTypeText;
            }
            set
            {
                if (_CheckedManualTypeText != value)
                {
                    _CheckedManualTypeText = value;
                    // The change is announced before CheckedManualType is updated below, so a
                    // listener reacting to CheckedManualTypeText can still see the previous type
                    // key.
                    OnPropertyChanged(nameof(CheckedManualTypeText));

                    // Maps the text to a key: the ordinary text gives ManualTradeKey, the
                    // algorithmic text gives ManualAlgoKey, and any other value clears the key to
                    // empty, which also makes CheckInputValid skip both type-specific option
                    // checks.
                    if (_CheckedManualTypeText == _ManualOrderForOrdinaryTransactionText)
                    {
                        CheckedManualType = RiskSettingAcctParamHelper.ManualTradeKey;
                    }
                    else if (_CheckedManualTypeText == _ManualOrderForAlgorithmicTransactionText)
                    {
                        CheckedManualType = RiskSettingAcctParamHelper.ManualAlgoKey;
                    }
                    else
                    {
                        CheckedManualType = string.Empty;
                    }
                }
            }
        }


        /// <summary>
        /// 选中委托类型
        /// 1-普通交易
        /// 2-算法交易
        /// 3-两者皆有
        /// </summary>
        public string CheckedManualType
        {
            get { return _CheckedManualType; }
            set
            {
                if (_CheckedManualType != value)
                {
                    _CheckedManualType = value;
                    OnPropertyChanged(nameof(CheckedManualType));
                }
            }
        }

        /// <summary>
        /// 选中的账户数量
        /// </summary>
        public int SelectedAccountCount { get; set; }

        /// <summary>
        /// 是选择Remind通知
        /// </summary>
        public bool IsSelectRemindNotice
        {
            get
            {
                return _IsSelectRemindNotice;
            }
            set
            {
                if (_IsSelectRemindNotice != value)
                {
                    _IsSelectRemindNotice = value;
                    OnPropertyChanged(nameof(IsSelectRemindNotice));
                    // NoticeType depends on both flags, so it is recomputed after every change to
                    // either; the Refuse setter makes the same call.
                    OnNoticeTypeChanged();
                }
            }
        }

        /// <summary>
        /// 是选择Refuse锁定
        /// </summary>
        public bool IsSelectRefuseNotice
        {
            get
            {
                return _IsSelectRefuseNotice;
            }
            set
            {
                if (_IsSelectRefuseNotice != value)
                {
                    _IsSelectRefuseNotice = value;
                    OnPropertyChanged(nameof(IsSelectRefuseNotice));
                    OnNoticeTypeChanged();
                }
            }
        }

        /// <summary>
        /// Notice Type
        /// </summary>
        public string NoticeType
        {
            get
            {
                return _NoticeType;
            }
            set
            {
                if (_NoticeType != value)
                {
                    _NoticeType = value;
                    OnPropertyChanged(nameof(NoticeType));
                }
            }
        }
        /// <summary>
        /// Derives NoticeType from the two flags: both set gives All, one set gives Remind or
        /// Refuse, none gives an empty string. For example, starting from Remind only and ticking
        /// Refuse moves NoticeType from Remind to All. The empty case is stopped at Add time by the
        /// first check in CheckInputValid.
        /// </summary>
        private void OnNoticeTypeChanged()
        {
            if (IsSelectRemindNotice && IsSelectRefuseNotice)
            {
                NoticeType = RiskSettingAcctParamHelper.NoticeTypeEnum.All.ToString();
                return;
            }

            if (IsSelectRemindNotice)
            {
                NoticeType = RiskSettingAcctParamHelper.NoticeTypeEnum.Remind.ToString();
                return;
            }

            if (IsSelectRefuseNotice)
            {
                NoticeType = RiskSettingAcctParamHelper.NoticeTypeEnum.Refuse.ToString();
                return;
            }

            NoticeType = string.Empty;
        }

        /// <summary>
        /// 是否选中子账户
        /// </summary>
        public bool IsSelectSubAccount
        {
            get
            {
                return _IsSelectSubAccount;
            }
            set
            {
                if (_IsSelectSubAccount != value)
                {
                    _IsSelectSubAccount = value;
                    OnPropertyChanged(nameof(IsSelectSubAccount));
                }
            }
        }

        /// <summary>
        /// 是否选中期货品种
        /// </summary>
        public bool IsSelectFutureVariety
        {
            get
            {
                return _IsSelectFutureVariety;
            }
            set
            {
                if (_IsSelectFutureVariety != value)
                {
                    _IsSelectFutureVariety = value;
                    OnPropertyChanged(nameof(IsSelectFutureVariety));
                }
            }
        }

        /// <summary>
        /// 期货品种
        /// </summary>
        public string FutureVariety
        {
            get
            {
                return _FutureVariety;
            }
            set
            {
                if (_FutureVariety != value)
                {
                    _FutureVariety = value;
                    OnPropertyChanged(nameof(FutureVariety));
                }
            }
        }

        /// <summary>
        /// 是否选中价格偏离度
        /// </summary>
        public bool IsSelectPriceDeviation
        {
            get
            {
                return _IsSelectPriceDeviation;
            }
            set
            {
                if (_IsSelectPriceDeviation != value)
                {
                    _IsSelectPriceDeviation = value;
                    OnPropertyChanged(nameof(IsSelectPriceDeviation));
                }
            }
        }

        /// <summary>
        /// 价格偏离度
        /// </summary>
        public double PriceDeviation
        {
            get
            {
                return _PriceDeviation;
            }
            set
            {
                if (_PriceDeviation != value)
                {
                    _PriceDeviation = value;
                    OnPropertyChanged(nameof(PriceDeviation));
                }
            }
        }

        /// <summary>
        /// 是否选中委托数量
        /// </summary>
        public bool IsSelectQuantity
        {
            get
            {
                return _IsSelectQuantity;
            }
            set
            {
                if (_IsSelectQuantity != value)
                {
                    _IsSelectQuantity = value;
                    OnPropertyChanged(nameof(IsSelectQuantity));
                }
            }
        }

        /// <summary>
        /// 是否选中委托金额
        /// </summary>
        public bool IsSelectAmount
        {
            get
            {
                return _IsSelectAmount;
            }
            set
            {
                if (_IsSelectAmount != value)
                {
                    _IsSelectAmount = value;
                    OnPropertyChanged(nameof(IsSelectAmount));
                }
            }
        }

        /// <summary>
        /// 限制金额
        /// </summary>
        public string LimitAmount
        {
            get
            {
                return _LimitAmount;
            }
            set
            {
                if (_LimitAmount != value)
                {
                    _LimitAmount = value;
                    OnPropertyChanged(nameof(LimitAmount));
                }
            }
        }

        /// <summary>
        /// 限制数量
        /// </summary>
        public string LimitQuantity
        {
            get
            {
                return _LimitQuantity;
            }
            set
            {
                if (_LimitQuantity != value)
                {
                    _LimitQuantity = value;
                    OnPropertyChanged(nameof(LimitQuantity));
                }
            }
        }

        private ICommand _AddCommand;
        /// <summary>
        /// 添加新配置
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                if (_AddCommand == null)
                {
                    // The command is built on first access and cached in _AddCommand, and its
                    // parameter is ignored; it only validates and signals, so nothing is stored
                    // here and the event is raised only after every check passes.
                    _AddCommand = new RelayCommand((param) =>
                    {
                        if (!CheckInputValid())
                        {
                            return;
                        }

                        // Handlers get this view model as sender and no event data, so they read
                        // the validated values from its properties.
                        AddRiskItemSuccessed?.Invoke(this, EventArgs.Empty);
                    });
                }
                return _AddCommand;
            }
        }

        /// <summary>
        /// Runs the checks in a fixed order (notice level, futures variety, options required by the
        /// order type, then amount, quantity and price deviation values) and stops at the first
        /// failure, showing a localized message box titled with Res_Remind and returning false;
        /// true is returned only when every applicable check passes.
        /// </summary>
        private bool CheckInputValid()
        {
            if (!IsSelectRemindNotice && !IsSelectRefuseNotice)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SelectAtLeastOneReminderLevel"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }

            // The variety code is checked only when its option is ticked; otherwise FutureVariety
            // is ignored whatever it contains.
            if (IsSelectFutureVariety)
            {
                if (FutureVariety.IsNullOrEmptyOrWhiteSpace())
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseEnterTheFuturesVarietyCode"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }

                // Matches case-insensitively by substring against every commodity code from the
                // market-data manager and keeps only future-type commodities. For example,
                // entering "cu" passes if any future code contains "CU", so a partial code is
                // accepted as long as something matches.
                List<Commodity> commodityList = CATSBizManager.GetInstance()
                        .GetCatsMDManager()
                        .GetCommodity()
                        .Where(x => x.m_strCommodityCode.ToUpper().Contains(FutureVariety.ToUpper()) && WHelper.IsFutureCommodityType(x.m_strCommodityType))
                        .ToList();
                // No match means the entered text occurs in no future commodity code, and the add
                // is blocked.
                if (commodityList == null || commodityList.Count() == 0)
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheEnteredFuturesVarietyDoesNotExist"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
            }

            // Ordinary trading needs at least one of amount, quantity or price deviation, while
            // algorithmic trading needs amount or quantity, so for algorithmic trading a price
            // deviation alone is rejected; any other type text skips this step.
            if (CheckedManualTypeText == _ManualOrderForOrdinaryTransactionText)
            {
                if (!IsSelectAmount && !IsSelectQuantity && !IsSelectPriceDeviation)
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AtLeastOneOptionMustBeSelectedForMaximumTransactionQuantityMaximumTransactionAndPriceOffset"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
            }
            else if (CheckedManualTypeText == _ManualOrderForAlgorithmicTransactionText)
            {
                if (!IsSelectAmount && !IsSelectQuantity)
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AtLeastOneOptionMustBeSelectedForMaximumTransactionQuantityAndMaximumTransactionAmount"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
            }

            if (IsSelectAmount)
            {
                // The amount must pass IsDouble and convert to a value above zero, so entries such
                // as "0" or "-5" are rejected even though they are numbers.
                if (!LimitAmount.IsDouble() || LimitAmount.ToDouble(-1d) <= 0)
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AmountIsNotAValidValue"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
            }

            if (IsSelectQuantity)
            {
                // The quantity must pass IsLong and be above zero, so a zero or negative count is
                // rejected even when it parses.
                if (!LimitQuantity.IsLong() || LimitQuantity.ToLong(-1L) <= 0)
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_QuantityIsNotAvalidValue"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
            }

            if (IsSelectPriceDeviation)
            {
                // Only the lower bound is checked: any positive deviation is accepted, and no
                // upper limit is applied here.
                if (PriceDeviation <= 0)
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PriceDeviationIsNotAValidValue"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies the current selected count from the selection manager each time the account
        /// selection changes.
        /// </summary>
        private void TradeRiskMultiAccountComprehensiveInfo_SelectChanged(object sender, EventArgs e)
        {
            SelectedAccountCount = TradeRiskMultiAccountComprehensiveInfo.SelectionManager.SelectedCount;
        }
    }
}
