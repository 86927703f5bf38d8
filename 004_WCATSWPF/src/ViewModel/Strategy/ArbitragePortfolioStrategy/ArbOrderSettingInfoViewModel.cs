/*
 * Connects string-based selection lists to the enum fields of an ArbOrderSettingInfo it owns. Four
 * dictionaries map each enum value to a display string: resource keys for most, comparison symbols
 * for the compare types. Their values feed the collection views, and each Selected...Cn setter
 * maps a chosen string back to its enum by searching the dictionary, then writes it into
 * SettingInfo. In the other direction, SettingInfo_PropertyChanged copies enum changes back into
 * the matching Selected...Cn string and recomputes the IsNeed flags for the current operation type
 * and price level.
 */
using Google.FlatBuffers;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy
{
    public class ArbOrderSettingInfoViewModel : BindableBase
    {
        public ICollectionView ArbOperationTypeView { get; private set; }
        public ICollectionView ArbOrderProtectTypeView { get; private set; }
        public ICollectionView CompareTypeView { get; private set; }
        public ICollectionView OppositeCompareTypeView { get; private set; }
        public ICollectionView BeforeHandOrderPriceLevelView { get; private set; }

        /// <summary>
        /// Each value must be unique within its dictionary, because the reverse lookups return the
        /// first key whose value matches.
        /// </summary>
        private Dictionary<ArbOperationType, string> _ArbOperationTypeToCnDic =
            new Dictionary<ArbOperationType, string>();
        private Dictionary<ArbOrderProtectType, string> _ArbOrderProtectTypeToCnDic =
            new Dictionary<ArbOrderProtectType, string>();
        private Dictionary<ExpressionCompareType, string> _CompareTypeToCnDic =
            new Dictionary<ExpressionCompareType, string>();
        private Dictionary<ArbBeforeHandOrderPriceLevel, string> _BeforeHandOrderPriceLevelToCnDic =
            new Dictionary<ArbBeforeHandOrderPriceLevel, string>();

        private string _SelectedArbOperationTypeCn = string.Empty;
        public string SelectedArbOperationTypeCn
        {
            get { return _SelectedArbOperationTypeCn; }
            set
            {
                if (_SelectedArbOperationTypeCn != value)
                {
                    // The field is stored before SettingInfo is updated, so when SettingInfo's
                    // change event comes back and assigns the same string, the equality check
                    // stops the round trip. Example: choosing the string for ZA sets OperationType
                    // to ZA; the handler looks up ZA's string, finds it equal, and does nothing
                    // more.
                    _SelectedArbOperationTypeCn = value;
                    OnPropertyChanged("SelectedArbOperationTypeCn");
                    SettingInfo.OperationType = CnToArbOperationType(_SelectedArbOperationTypeCn);
                }
            }
        }

        private string _SelectedArbOrderProtectTypeCn = string.Empty;
        public string SelectedArbOrderProtectTypeCn
        {
            get { return _SelectedArbOrderProtectTypeCn; }
            set
            {
                if (_SelectedArbOrderProtectTypeCn != value)
                {
                    _SelectedArbOrderProtectTypeCn = value;
                    OnPropertyChanged("SelectedArbOrderProtectTypeCn");
                    SettingInfo.ProtectType = CnToArbOrderProtectType(_SelectedArbOrderProtectTypeCn);
                }
            }
        }

        private string _SelectedCompareTypeCn = string.Empty;
        public string SelectedCompareTypeCn
        {
            get { return _SelectedCompareTypeCn; }
            set
            {
                if (_SelectedCompareTypeCn != value)
                {
                    // An unmatched string falls back to GE. Example: assigning "=" when
                    // CompareType is already GE raises no event, so the selection stays "="; when
                    // CompareType was GT, the event rewrites the selection to ">=".
                    _SelectedCompareTypeCn = value;
                    OnPropertyChanged("SelectedCompareTypeCn");
                    SettingInfo.CompareType = CnToCompareType(_SelectedCompareTypeCn);
                }
            }
        }

        private string _SelectedOppositeCompareTypeCn = string.Empty;
        public string SelectedOppositeCompareTypeCn
        {
            get { return _SelectedOppositeCompareTypeCn; }
            set
            {
                if (_SelectedOppositeCompareTypeCn != value)
                {
                    _SelectedOppositeCompareTypeCn = value;
                    OnPropertyChanged("SelectedOppositeCompareTypeCn");
                    // Uses the same reverse lookup as the main comparison, so an unmatched string
                    // falls back to GE here too, even though the constructor's default for this
                    // selector is LE.
                    SettingInfo.OppositeCompareType = CnToCompareType(_SelectedOppositeCompareTypeCn);
                }
            }
        }

        private string _SelectedBeforeHandOrderPriceLevelCn = string.Empty;
        public string SelectedBeforeHandOrderPriceLevelCn
        {
            get { return _SelectedBeforeHandOrderPriceLevelCn; }
            set
            {
                if (_SelectedBeforeHandOrderPriceLevelCn != value)
                {
                    _SelectedBeforeHandOrderPriceLevelCn = value;
                    OnPropertyChanged("SelectedBeforeHandOrderPriceLevelCn");
                    SettingInfo.BeforeHandOrderPriceLevel = CnToBeforeHandOrderPriceLevel(_SelectedBeforeHandOrderPriceLevelCn);
                }
            }
        }

        /// <summary>
        /// Created once and assignable only inside this class, which never reassigns it, so the
        /// single subscription made in the constructor keeps covering it.
        /// </summary>
        public ArbOrderSettingInfo SettingInfo { get; private set; } = new ArbOrderSettingInfo();

        /// <summary>
        /// Mirrors IsOpertionTypeNeedCancelSec for the current OperationType and is updated only by
        /// the constructor and by the OperationType branch of the change handler.
        /// </summary>
        private bool _IsNeedFirstOrderCancelSec;
        public bool IsNeedFirstOrderCancelSec
        {
            get { return _IsNeedFirstOrderCancelSec; }
            set
            {
                if (_IsNeedFirstOrderCancelSec != value)
                {
                    _IsNeedFirstOrderCancelSec = value;
                    OnPropertyChanged("IsNeedFirstOrderCancelSec");
                }
            }
        }

        private bool _IsNeedBeforeHandOrderPriceLevel;
        public bool IsNeedBeforeHandOrderPriceLevel
        {
            get { return _IsNeedBeforeHandOrderPriceLevel; }
            set
            {
                if (_IsNeedBeforeHandOrderPriceLevel != value)
                {
                    _IsNeedBeforeHandOrderPriceLevel = value;
                    OnPropertyChanged("IsNeedBeforeHandOrderPriceLevel");
                }
            }
        }

        /// <summary>
        /// Depends on both OperationType and BeforeHandOrderPriceLevel, so it is recomputed when
        /// either one changes.
        /// </summary>
        private bool _IsNeedUseDirectPrice;
        public bool IsNeedUseDirectPrice
        {
            get { return _IsNeedUseDirectPrice; }
            set
            {
                if (_IsNeedUseDirectPrice != value)
                {
                    _IsNeedUseDirectPrice = value;
                    OnPropertyChanged("IsNeedUseDirectPrice");
                }
            }
        }


        public ArbOrderSettingInfoViewModel()
        {
            // The dictionaries are filled first because the views and the default selections below
            // read them.
            InitArbOperationTypeDic(_ArbOperationTypeToCnDic);
            InitArbOrderProtectedTypeDic(_ArbOrderProtectTypeToCnDic);
            InitCompareTypeDic(_CompareTypeToCnDic);
            InitBeforeHandOrderPriceLevelDic(_BeforeHandOrderPriceLevelToCnDic);
            // Subscribed before the default selections are made, so any default that changes a
            // SettingInfo enum is echoed back through the handler.
            SettingInfo.PropertyChanged += SettingInfo_PropertyChanged;
            ArbOperationTypeView = new ListCollectionViewEx(_ArbOperationTypeToCnDic.Values.ToList());
            ArbOrderProtectTypeView = new ListCollectionViewEx(_ArbOrderProtectTypeToCnDic.Values.ToList());
            CompareTypeView = new ListCollectionViewEx(_CompareTypeToCnDic.Values.ToList());
            // Built from its own list copy, so the two compare selectors over the same dictionary
            // do not share a list.
            OppositeCompareTypeView = new ListCollectionViewEx(_CompareTypeToCnDic.Values.ToList());
            BeforeHandOrderPriceLevelView = new ListCollectionViewEx(_BeforeHandOrderPriceLevelToCnDic.Values.ToList());
            // Defaults are NM operation, MS protection, GE comparison, LE opposite comparison and
            // MID price level.
            SelectedArbOperationTypeCn = _ArbOperationTypeToCnDic[ArbOperationType.NM];
            SelectedArbOrderProtectTypeCn = _ArbOrderProtectTypeToCnDic[ArbOrderProtectType.MS];
            SelectedCompareTypeCn = _CompareTypeToCnDic[ExpressionCompareType.GE];
            SelectedOppositeCompareTypeCn = _CompareTypeToCnDic[ExpressionCompareType.LE];
            SelectedBeforeHandOrderPriceLevelCn = _BeforeHandOrderPriceLevelToCnDic[ArbBeforeHandOrderPriceLevel.MID];
            // Computed explicitly because the default OperationType may equal the value
            // SettingInfo already holds, in which case no change event runs the handler that would
            // set these flags.
            IsNeedFirstOrderCancelSec = IsOpertionTypeNeedCancelSec(SettingInfo.OperationType);
            IsNeedBeforeHandOrderPriceLevel = IsBeforeHandOperationType(SettingInfo.OperationType);
            IsNeedUseDirectPrice = IsOpertionTypeUseDirectPrice(SettingInfo.OperationType, SettingInfo.BeforeHandOrderPriceLevel);
        }

        /// <summary>
        /// Example: NM returns false; ZA or XB returns true.
        /// </summary>
        private bool IsOpertionTypeNeedCancelSec(ArbOperationType type)
        {
            return type != ArbOperationType.NM;
        }

        /// <summary>
        /// True only for the four types ZA, ZB, ZC and ZD.
        /// </summary>
        private bool IsBeforeHandOperationType(ArbOperationType type)
        {
            return type == ArbOperationType.ZA || type == ArbOperationType.ZB
                || type == ArbOperationType.ZC || type == ArbOperationType.ZD;
        }

        /// <summary>
        /// True only for ZA to ZD combined with price level NT1. Example: ZB with NT1 gives true;
        /// ZB with MID, or XA with NT1, gives false.
        /// </summary>
        private bool IsOpertionTypeUseDirectPrice(ArbOperationType type, ArbBeforeHandOrderPriceLevel priceLevel)
        {
            return (type == ArbOperationType.ZA || type == ArbOperationType.ZB
                || type == ArbOperationType.ZC || type == ArbOperationType.ZD)
                && priceLevel == ArbBeforeHandOrderPriceLevel.NT1;
        }

        /// <summary>
        /// Keeps the selection strings and IsNeed flags in step when SettingInfo is changed
        /// directly, for example by ArbOrderSettingInfo.CopyTo writing into it.
        /// </summary>
        private void SettingInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each branch indexes a dictionary with the new enum value, so every value assigned to
            // these SettingInfo properties needs an entry, or the lookup throws
            // KeyNotFoundException.
            if (e.PropertyName == "OperationType")
            {
                SelectedArbOperationTypeCn = _ArbOperationTypeToCnDic[SettingInfo.OperationType];
                IsNeedFirstOrderCancelSec = IsOpertionTypeNeedCancelSec(SettingInfo.OperationType);
                IsNeedBeforeHandOrderPriceLevel = IsBeforeHandOperationType(SettingInfo.OperationType);
                IsNeedUseDirectPrice = IsOpertionTypeUseDirectPrice(SettingInfo.OperationType, SettingInfo.BeforeHandOrderPriceLevel);
            }
            else if (e.PropertyName == "ProtectType")
            {
                SelectedArbOrderProtectTypeCn = _ArbOrderProtectTypeToCnDic[SettingInfo.ProtectType];
            }
            else if (e.PropertyName == "CompareType")
            {
                SelectedCompareTypeCn = _CompareTypeToCnDic[SettingInfo.CompareType];
            }
            else if (e.PropertyName == "OppositeCompareType")
            {
                SelectedOppositeCompareTypeCn = _CompareTypeToCnDic[SettingInfo.OppositeCompareType];
            }
            else if (e.PropertyName == "BeforeHandOrderPriceLevel")
            {
                // The price level also affects IsNeedUseDirectPrice, so it is recomputed here as
                // well as on operation-type changes.
                SelectedBeforeHandOrderPriceLevelCn = _BeforeHandOrderPriceLevelToCnDic[SettingInfo.BeforeHandOrderPriceLevel];
                IsNeedUseDirectPrice = IsOpertionTypeUseDirectPrice(SettingInfo.OperationType, SettingInfo.BeforeHandOrderPriceLevel);
            }
        }

        private void InitArbOperationTypeDic(Dictionary<ArbOperationType, string> dic)
        {
            // The views list these exact strings, and a selection must match one of them exactly
            // to map back to an enum.
            dic[ArbOperationType.NM] = "Res_Normal";//普通模式
            dic[ArbOperationType.ZA] = "Res_ActiveLeg";//A腿主动-先A 后B/C/D
            dic[ArbOperationType.ZB] = "Res_ActiveLegB";//B腿主动-先B 后A/C/D
            dic[ArbOperationType.ZC] = "Res_ActiveLegC";//C腿主动-先C 后A/B/D
            dic[ArbOperationType.ZD] = "Res_ActiveLegD";//D腿主动-先D 后A/B/C
            dic[ArbOperationType.XA] = "Res_Pioneer";//A腿先锋模式
            dic[ArbOperationType.XB] = "Res_FirstB";//B腿先锋状态
            dic[ArbOperationType.XC] = "Res_PioneerC";//C腿先锋模式
            dic[ArbOperationType.XD] = "Res_PioneerD";//D腿先锋模式
        }

        private void InitArbOrderProtectedTypeDic(Dictionary<ArbOrderProtectType, string> dic)
        {
            dic[ArbOrderProtectType.NM] = "Res_UnProtect";//不保护
            dic[ArbOrderProtectType.OS] = "Res_OSModel";//OS保护模式
            dic[ArbOrderProtectType.MS] = "Res_MSMode";//MS保护模式
        }

        private void InitCompareTypeDic(Dictionary<ExpressionCompareType, string> dic)
        {
            // Comparison types are shown as plain symbols, and both compare selectors share this
            // dictionary.
            dic[ExpressionCompareType.GT] = ">";
            dic[ExpressionCompareType.GE] = ">=";
            dic[ExpressionCompareType.LS] = "<";
            dic[ExpressionCompareType.LE] = "<=";
        }

        private void InitBeforeHandOrderPriceLevelDic(Dictionary<ArbBeforeHandOrderPriceLevel, string> dic)
        {
            dic[ArbBeforeHandOrderPriceLevel.MID] = "Res_MedianPrice";//中间价
            dic[ArbBeforeHandOrderPriceLevel.NT1] = "Res_OurPankou1";//对方盘口1
            dic[ArbBeforeHandOrderPriceLevel.NT2] = "Res_OurPankou2";//对方盘口2
            dic[ArbBeforeHandOrderPriceLevel.NT3] = "Res_OurPankou3";//对方盘口3
            dic[ArbBeforeHandOrderPriceLevel.NT4] = "Res_OurPankou4";//对方盘口4
            dic[ArbBeforeHandOrderPriceLevel.NT5] = "Res_OurPankou5";//对方盘口5
        }

        private ArbOperationType CnToArbOperationType(string cn)
        {
            // Linear search over at most nine entries; a string with no match yields NM.
            foreach (var pair in _ArbOperationTypeToCnDic)
            {
                if (pair.Value == cn)
                {
                    return pair.Key;
                }
            }
            return ArbOperationType.NM;
        }

        private ArbOrderProtectType CnToArbOrderProtectType(string cn)
        {
            foreach (var pair in _ArbOrderProtectTypeToCnDic)
            {
                if (pair.Value == cn)
                {
                    return pair.Key;
                }
            }
            // No match yields NM, not the MS default chosen by the constructor.
            return ArbOrderProtectType.NM;
        }

        private ExpressionCompareType CnToCompareType(string cn)
        {
            foreach (var pair in _CompareTypeToCnDic)
            {
                if (pair.Value == cn)
                {
                    return pair.Key;
                }
            }
            return ExpressionCompareType.GE;
        }

        private ArbBeforeHandOrderPriceLevel CnToBeforeHandOrderPriceLevel(string cn)
        {
            foreach (var pair in _BeforeHandOrderPriceLevelToCnDic)
            {
                if (pair.Value == cn)
                {
                    return pair.Key;
                }
            }
            // No match yields MID, which is also the constructor's default.
            return ArbBeforeHandOrderPriceLevel.MID;
        }
    }
}
