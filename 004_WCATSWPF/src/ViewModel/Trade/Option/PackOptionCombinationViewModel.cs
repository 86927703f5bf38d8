/*
 * Drives a dialog that packs, unpacks or converts an option combination from one or two held
 * option positions. The constructors copy the combination type's per-leg settings into two leg
 * view models, and Init loads matching positions and subscribes to selection changes. Picking a
 * first-leg position narrows the second leg's choices. Any selection change calls ConfirmPackInfo,
 * which asks the back end for the declarable quantity and stores it in EnableQty. PackCommand
 * checks the order against that quantity and sends the request; on success it raises
 * PackSuccessEvent and closes, and IsPacking blocks a second submission while a request is
 * pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using MessageBoxUtils;
using System.Windows.Input;
using WCATSWPF.Const;
using WCATSWPF.Common;
using Newtonsoft.Json.Linq;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.CATSAdapter;
using System.Windows;
using System.Runtime.ConstrainedExecution;
using System.Reactive.Subjects;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class PackOptionCombinationViewModel : CloseableViewModel
    {
        /// <summary>
        /// Account type and account are fixed at construction and copied into every request; the
        /// account type also picks the strike-order convention and the mode codes.
        /// </summary>
        private string AcctType { get; set; }
        private string Acct {  get; set; }
        public OptionCombinationTypeViewModel CombinationType { get; private set; }
        /// <summary>
        /// Both legs always exist; when NeedSecondLeg is false, Init loads no second-leg positions,
        /// validation ignores that leg and requests send empty second-leg fields.
        /// </summary>
        public PackOptionCombinationLegInfoViewModel FirstLeg { get; private set; } = new PackOptionCombinationLegInfoViewModel();
        public PackOptionCombinationLegInfoViewModel SecondLeg { get; private set; } = new PackOptionCombinationLegInfoViewModel();

        /// <summary>
        /// Quantity the back end reports as declarable for the current leg selection; it is reset
        /// to 0 whenever a required leg is unselected.
        /// </summary>
        private int enableQty;
        private bool needSecondLeg = true;
        private int orderQty;
        #region DataBinging
        public int OrderQty
        {
            get { return orderQty; }
            set { UpdateProperty(ref orderQty, value, nameof(OrderQty)); }
        }
        /// <summary>
        /// Set once validation passes and the request is about to go out; it is cleared only on a
        /// failed reply, since success closes the view model.
        /// </summary>
        private bool IsPacking = false;
        private ICommand _PackCommand;
        public ICommand PackCommand
        {
            get
            {
                if (_PackCommand == null)
                {
                    // The execute body re-checks IsPacking as well as the can-execute predicate,
                    // so a call that bypasses CanExecute still cannot start a second request.
                    _PackCommand = new RelayCommand(param =>
                    {
                        if (!IsPacking)
                        {
                            DoPack();
                        }
                    }, param => !IsPacking);
                }
                return _PackCommand;
            }
        }
        private ICommand _ShowInfoCommand;
        public ICommand ShowInfoCommand
        {
            get
            {
                if (_ShowInfoCommand == null)
                {
                    _ShowInfoCommand = new RelayCommand(param =>
                    {
                        // Shows the combination type's remark text; nothing happens when no type
                        // is set.
                        if (CombinationType != null)
                        {
                            WPFMessageBox.Show(CombinationType.Remark, ResourcesHelper.GetResource("Res_DepositCollection", null));
                        }
                    });
                }
                return _ShowInfoCommand;
            }
        }
        public int EnableQty
        {
            get { return enableQty; }
            set { UpdateProperty(ref enableQty, value, nameof(EnableQty)); }
        }
        public bool NeedSecondLeg
        {
            get { return needSecondLeg; }
            set { UpdateProperty(ref needSecondLeg, value, nameof(NeedSecondLeg)); }
        }
        #endregion
        #region CoveredTransfer
        public OptionOperateMode CurrentMode { get; private set; }
        public PackOptionCombinationViewModel(string acctType, string acct, OptionCombinationTypeViewModel ocType, OptionOperateMode mode)
        {
            AcctType = acctType;
            Acct = acct;
            CombinationType = ocType;
            CurrentMode = mode;
            // NeedSecondLeg is assigned before Init because Init reads it to decide whether to
            // load second-leg positions; a ComponentCount of 1 gives a single-leg combination.
            NeedSecondLeg = CombinationType.ComponentCount > 1;
            Init(AcctType);
        }
        /// <summary>
        /// Builds the view model around an existing combination position: each leg is given the
        /// position recorded in cp, and EnableQty starts at the position's enable amount instead of
        /// coming from a confirm request.
        /// </summary>
        public PackOptionCombinationViewModel(OptionCombinationTypeViewModel ocType, OptionCombinationPositionViewModel cp, OptionOperateMode mode)
        {
            AcctType = cp.AcctType;
            Acct = cp.Acct;
            CombinationType = ocType;
            NeedSecondLeg = CombinationType.ComponentCount > 1;
            Init(AcctType);
            CurrentMode = mode;
            var position= new AccountOptionPositionViewModel() { SymbolFull = cp.FirstOptionCode,Direction=cp.FirstOptionHoldType };
            var firstPosition = new AccountOptionPositionViewModel() { SymbolFull = cp.SecondOptionCode,Direction=cp.SecondOptionHoldType };
            FirstLeg.Positions.Add(position);
            SecondLeg.Positions.Add(firstPosition);
            EnableQty = cp.EnableAmount;
        }
        #endregion
        /// <summary>
        /// Copies each leg's hold type, call/put and per-option amount from the combination type
        /// and derives each leg's StrikePriceCompare. It also loads candidate positions when
        /// packing or converting to covered, and hooks both legs' selection events. Each call adds
        /// another subscription, so it runs once per constructor.
        /// </summary>
        private void Init(string acctType)
        {
            FirstLeg.Direction = CombinationType.FirstOptionHoldType;
            FirstLeg.CallOrPut = CombinationType.FirstOptionType;
            FirstLeg.OptionAmount = CombinationType.FirstPerOptionAmount;

            SecondLeg.Direction = CombinationType.SecondOptionHoldType;
            SecondLeg.CallOrPut = CombinationType.SecondOptionType;
            SecondLeg.OptionAmount = CombinationType.SecondPerOptionAmount;

            // The second-leg filter compares against StrikePriceCompare: 1 on the second leg means
            // a candidate's strike must be above the selected first leg's strike, -1 means below
            // and 0 means equal. For accounts where IsA5OPTIONAcct is true, a smaller
            // FirstExepriceNum (e.g. 1 vs 2) gives the second leg 1; the else branch maps the same
            // numbers the other way and gives the second leg -1.
            if (CATSBizManager_CSharp.CATSBizBase.IsA5OPTIONAcct(acctType))
            {
                if (CombinationType.FirstExepriceNum < CombinationType.SecondExepriceNum)
                {
                    FirstLeg.StrikePriceCompare = -1;
                    SecondLeg.StrikePriceCompare = 1;
                }
                else if (CombinationType.FirstExepriceNum == CombinationType.SecondExepriceNum)
                {
                    FirstLeg.StrikePriceCompare = 0;
                    SecondLeg.StrikePriceCompare = 0;
                }
                else if (CombinationType.FirstExepriceNum > CombinationType.SecondExepriceNum)
                {
                    FirstLeg.StrikePriceCompare = 1;
                    SecondLeg.StrikePriceCompare = -1;
                }
            }
            else
            {
                if (CombinationType.FirstExepriceNum > CombinationType.SecondExepriceNum)
                {
                    FirstLeg.StrikePriceCompare = -1;
                    SecondLeg.StrikePriceCompare = 1;
                }
                else if (CombinationType.FirstExepriceNum == CombinationType.SecondExepriceNum)
                {
                    FirstLeg.StrikePriceCompare = 0;
                    SecondLeg.StrikePriceCompare = 0;
                }
                else if (CombinationType.FirstExepriceNum < CombinationType.SecondExepriceNum)
                {
                    FirstLeg.StrikePriceCompare = 1;
                    SecondLeg.StrikePriceCompare = -1;
                }
            }
            // Positions come from the account's position view, filtered to the combination's
            // exchange; a null view yields an empty list. A leg accepts a position when
            // IsCallOptionSymbol agrees with whether the leg's option type is "C" and the
            // direction equals the leg's hold type.
            if (CurrentMode == OptionOperateMode.Pack || CurrentMode == OptionOperateMode.NormalToCovered)
            {
                AccountOptionPositionView viewFilterPositionList = CATSAssetAdapter.Singleton.CreatePositionView(this.Acct, this.AcctType, null) as AccountOptionPositionView;
                var positionList = viewFilterPositionList?.Cast<AccountOptionPositionViewModel>().Where(x => x.Exchange == CombinationType.Exchange).ToList() ?? new List<AccountOptionPositionViewModel>();
                FirstLeg.Positions.AddRange(positionList.Where(x => WHelper.IsCallOptionSymbol(x.SymbolFull) == (CombinationType.FirstOptionType == "C") && x.Direction == CombinationType.FirstOptionHoldType).ToList());
                if (NeedSecondLeg)
                {
                    SecondLeg.Positions.AddRange(positionList.Where(x => WHelper.IsCallOptionSymbol(x.SymbolFull) == (CombinationType.SecondOptionType == "C") && x.Direction == CombinationType.SecondOptionHoldType).ToList());
                }
            }
            FirstLeg.PositionSelectChangeEvent += FirstLeg_PositionSelectChangeEvent;
            SecondLeg.PositionSelectChangeEvent += SecondLeg_PositionSelectChangeEvent;
        }
        /// <summary>
        /// Evaluates as sameFlag == "2" || ((sameFlag == "1") == isSame): flag "2" accepts either
        /// outcome, flag "1" requires the attributes to match, and any other flag requires them to
        /// differ. Example: flag "0" with equal end dates gives (false == true), so the result is
        /// false and the candidate is rejected.
        /// </summary>
        private bool CheckFalg(string sameFlag, bool isSame)
        {
            return sameFlag == "2" || sameFlag == "1" == isSame;
        }
        /// <summary>
        /// When a first-leg position is picked in a two-leg combination, the second leg is filtered
        /// to positions that fit it; clearing the first leg restores an accept-all filter. Either
        /// way, ConfirmPackInfo then refreshes EnableQty.
        /// </summary>
        private void FirstLeg_PositionSelectChangeEvent(object? sender, EventArgs e)
        {
            if (FirstLeg.SelectedPosition != null)
            {
                if (NeedSecondLeg)
                {
                    // The first leg's commodity is looked up once here and captured by the filter,
                    // so the filter reflects the first leg chosen at this moment.
                    var fisrtCommodity = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(FirstLeg.SelectedPosition.SymbolFull);
                    SecondLeg.SetPositionFilter(x =>
                    {
                        var currentLeg = x as AccountOptionPositionViewModel;
                        var currentCommodity = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(currentLeg.SymbolFull);
                        // A candidate is excluded when its contract data cannot be found, or when
                        // the first leg has none.
                        if (currentCommodity == null || fisrtCommodity == null)
                            return false;
                        // compare is 1 when the candidate's strike is above the first leg's, -1
                        // when below and 0 when equal. For example, first 2.5 and candidate 2.6
                        // gives 1, which passes only if SecondLeg.StrikePriceCompare is 1.
                        int compare = 0;
                        if (fisrtCommodity.m_dblStrikePrice < currentCommodity.m_dblStrikePrice)
                        {
                            compare = 1;
                        }
                        else if (fisrtCommodity.m_dblStrikePrice > currentCommodity.m_dblStrikePrice)
                        {
                            compare = -1;
                        }
                        if (compare != SecondLeg.StrikePriceCompare)
                        {
                            return false;
                        }
                        // End date, underlying and contract multiplier are each checked against
                        // the combination type's same-flags through CheckFalg; any mismatch
                        // rejects the candidate.
                        if (!CheckFalg(CombinationType.EndDateSameFlag, fisrtCommodity.m_sEndDate == currentCommodity.m_sEndDate))
                        {
                            return false;
                        }
                        if (!CheckFalg(CombinationType.UnderlySameFlag, fisrtCommodity.m_sUnderlying == currentCommodity.m_sUnderlying))
                        {
                            return false;
                        }
                        if (!CheckFalg(CombinationType.UnitSameFlag, fisrtCommodity.m_dblMultiplier == currentCommodity.m_dblMultiplier))
                        {
                            return false;
                        }
                        return true;
                    });
                }
            }
            else
            {
                if (NeedSecondLeg)
                {
                    SecondLeg.SetPositionFilter(x =>
                    {
                        return true;
                    });
                }
            }
            ConfirmPackInfo();
        }
        /// <summary>
        /// Only the first leg drives the second leg's filter; a second-leg change just refreshes
        /// the declarable quantity.
        /// </summary>
        private void SecondLeg_PositionSelectChangeEvent(object? sender, EventArgs e)
        {
            ConfirmPackInfo();
        }
        /// <summary>
        /// Runs the checks in order and stops at the first failure with a reminder box. Both
        /// required legs must be selected, OrderQty and EnableQty must each be above 0, and
        /// OrderQty must not exceed EnableQty; for example, 5 ordered with 3 declarable is refused.
        /// </summary>
        private bool CheckValide()
        {
            if (FirstLeg.SelectedPosition == null)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectContract1", null), ResourcesHelper.GetResource("Res_Remind", null));
                return false;
            }
            if (NeedSecondLeg && SecondLeg.SelectedPosition == null)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectContract2", null), ResourcesHelper.GetResource("Res_Remind", null));
                return false;
            }
            if (OrderQty <= 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_CombinationQuantityMustBeGreaterThan0", null), ResourcesHelper.GetResource("Res_Remind", null));
                return false;
            }
            if (EnableQty <= 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheDeclaredQuantityIs0", null), ResourcesHelper.GetResource("Res_Remind", null));
                return false;
            }
            if (OrderQty > EnableQty)
            {
                WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_DeclaredQuantity", WordsType.SuffixSpace, null)}{OrderQty}{ResourcesHelper.GetResource("Res_ItCannotBeGreaterThanTheQuantityThatCanBeDeclared", WordsType.PrefixSpace | WordsType.SuffixSpace, null)}{EnableQty}", ResourcesHelper.GetResource("Res_Remind", null));
                return false;
            }
            return true;
        }
        /// <summary>
        /// Raised on the UI dispatcher after a successful pack request, just before the close
        /// command runs.
        /// </summary>
        public event EventHandler PackSuccessEvent;
        /// <summary>
        /// Validates, builds the request from the selected legs and mode, awaits the adapter call,
        /// then handles the reply on the UI dispatcher. A single-leg combination sends empty
        /// strings for the second option code and hold type, and the combination ID is always empty
        /// here.
        /// </summary>
        private async void DoPack()
        {
            if (!CheckValide())
                return;
            IsPacking = true;
            CATSBizManager_CSharp.PackOrUnPackOptionCombinationReq req = new CATSBizManager_CSharp.PackOrUnPackOptionCombinationReq();
            req.acctType = AcctType;
            req.acct = Acct;
            req.optionCombinationCode = CombinationType.OptionCombinationCode;
            req.optionCombinationID = string.Empty;
            req.firstOptionCode = FirstLeg.SelectedPosition.SymbolFull;
            req.firstOptionHoldType = FirstLeg.SelectedPosition.Direction;
            if (NeedSecondLeg)
            {
                req.secondOptionCode = SecondLeg.SelectedPosition.SymbolFull;
                req.secondOptionHoldType = SecondLeg.SelectedPosition.Direction;
            }
            else
            {
                req.secondOptionCode = string.Empty;
                req.secondOptionHoldType = string.Empty;
            }
            // For A5OPTION accounts each of the four modes has its own code; for other accounts
            // NormalToCovered is sent as "OCM" like Pack and CoveredToNormal as "OCS" like UnPack.
            // Any other mode sends an empty code. DoConfirmPackInfo repeats this mapping, so the
            // two must change together.
            if (CATSBizManager_CSharp.CATSBizBase.IsA5OPTIONAcct(this.AcctType))
            {
                switch (this.CurrentMode)
                {
                    case OptionOperateMode.Pack:
                        req.optionCombinationBS = "OCM";
                        break;
                    case OptionOperateMode.UnPack:
                        req.optionCombinationBS = "OCS";
                        break;
                    case OptionOperateMode.NormalToCovered:
                        req.optionCombinationBS = "ONC";
                        break;
                    case OptionOperateMode.CoveredToNormal:
                        req.optionCombinationBS = "OCN";
                        break;
                    default:
                        req.optionCombinationBS = string.Empty;
                        break;
                }
            }
            else
            {
                switch (this.CurrentMode)
                {
                    case OptionOperateMode.Pack:
                    case OptionOperateMode.NormalToCovered:
                        req.optionCombinationBS = "OCM";
                        break;
                    case OptionOperateMode.UnPack:
                    case OptionOperateMode.CoveredToNormal:
                        req.optionCombinationBS = "OCS";
                        break;
                    default:
                        req.optionCombinationBS = string.Empty;
                        break;
                }
            }
            req.orderQty = OrderQty;
            var ret = await CATSAwaitAdapter.PackOrUnPackOptionCombination(req);
            // The reply is handled through the dispatcher so the message box, the IsPacking reset,
            // the event and the close all run on the UI thread; a non-zero nRetCode shows
            // sErrorMsg and re-enables packing.
            await App.Current.Dispatcher.BeginInvoke(() =>
            {
                if (ret.nRetCode != 0)
                {
                    WPFMessageBox.Show(ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind", null), MessageBoxButton.OK, MessageBoxImage.Error);
                    IsPacking = false;
                    return;
                }
                PackSuccessEvent?.Invoke(this, new EventArgs());
                CloseCommand.Execute(null);
            });
        }
        /// <summary>
        /// Setting EnableQty to 0 when a required leg is missing makes CheckValide refuse to pack
        /// until a full selection has been confirmed.
        /// </summary>
        private void ConfirmPackInfo()
        {
            if (FirstLeg.SelectedPosition == null || NeedSecondLeg && SecondLeg.SelectedPosition == null)
            {
                EnableQty = 0;
                return;
            }
            DoConfirmPackInfo();
        }
        /// <summary>
        /// Repeats the selection check because it is async void and can be called on its own. It
        /// builds a confirm request with the same fields and mode code as DoPack, but without a
        /// quantity.
        /// </summary>
        private async void DoConfirmPackInfo()
        {
            if (FirstLeg.SelectedPosition == null || NeedSecondLeg && SecondLeg.SelectedPosition == null)
            {
                return;
            }
            CATSBizManager_CSharp.ConfirmOptionCombinationInfoReq req = new CATSBizManager_CSharp.ConfirmOptionCombinationInfoReq();
            req.acctType = AcctType;
            req.acct = Acct;
            req.optionCombinationCode = CombinationType.OptionCombinationCode;
            req.optionCombinationID = string.Empty;
            if (CATSBizManager_CSharp.CATSBizBase.IsA5OPTIONAcct(this.AcctType))
            {
                switch (this.CurrentMode)
                {
                    case OptionOperateMode.Pack:
                        req.optionCombinationBS = "OCM";
                        break;
                    case OptionOperateMode.UnPack:
                        req.optionCombinationBS = "OCS";
                        break;
                    case OptionOperateMode.NormalToCovered:
                        req.optionCombinationBS = "ONC";
                        break;
                    case OptionOperateMode.CoveredToNormal:
                        req.optionCombinationBS = "OCN";
                        break;
                    default:
                        req.optionCombinationBS = string.Empty;
                        break;
                }
            }
            else
            {
                switch (this.CurrentMode)
                {
                    case OptionOperateMode.Pack:
                    case OptionOperateMode.NormalToCovered:
                        req.optionCombinationBS = "OCM";
                        break;
                    case OptionOperateMode.UnPack:
                    case OptionOperateMode.CoveredToNormal:
                        req.optionCombinationBS = "OCS";
                        break;
                    default:
                        req.optionCombinationBS = string.Empty;
                        break;
                }
            }
            req.firstOptionCode = FirstLeg.SelectedPosition.SymbolFull;
            req.firstOptionHoldType = FirstLeg.SelectedPosition.Direction;
            if (NeedSecondLeg)
            {
                req.secondOptionCode = SecondLeg.SelectedPosition.SymbolFull;
                req.secondOptionHoldType = SecondLeg.SelectedPosition.Direction;
            }
            else
            {
                req.secondOptionCode = string.Empty;
                req.secondOptionHoldType = string.Empty;
            }
            var ret = await CATSAwaitAdapter.ConfirmOptionCombinationInfo(req);
            // On failure the error is shown and EnableQty keeps its previous value; on success it
            // takes retVal.enableAmount.
            if (ret.nRetCode != 0)
            {
                WPFMessageBox.Show(ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind", null), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                EnableQty = ret.retVal.enableAmount;
            }
        }
    }
}
