/*
 * Converts between ZTBGMParam or ZTBGMInstanceViewModel and a flat string dictionary, using the
 * key names defined here. ParamToDic writes the target amount, markVol and only the keys for the
 * condition that ParamFlag selects, turning minutes into seconds and fractions into percent.
 * FillParamFromDic reverses those conversions and leaves a property unchanged when its key is
 * absent. FillInstanceFromDic also takes the symbol and then re-derives ParamFlag from which
 * volume thresholds are positive. InstanceToDic adds account type, account and symbol to
 * ParamToDic's output.
 */
using System;
using System.Collections.Generic;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy.ZTBGM
{
    public class ZTBGMUtils
    {
        #region 常量

        /// <summary>
        /// These keys are shared by both conversion directions, and ZTBGMInstructionReader also
        /// writes the symbol, targetAmt and markVol keys.
        /// </summary>
        public static readonly string _SymbolKey = "symbol";

        public static readonly string _TargetAmtKey = "targetAmt";

        public static readonly string _MinBuy1VolToBuyKey = "minBuy1VolToBuy";

        public static readonly string _UpStopTimeKey = "UpStopTime";

        public static readonly string _MinBuy1VolToAlertPctKey = "minBuy1VolToAlertPct";

        public static readonly string _MinBuy1VolToCancelPctKey = "minBuy1VolToCancelPct";

        public static readonly string _MarkVolKey = "markVol";

        public static readonly string _MinMatchVolToBuyKey = "minMatchVolToBuy";

        public static readonly string _AlertAndCancelFlag = "alertAndCancelFlag";

        public static readonly string _MinSingleMatchVolToBuy = "minSingleMatchVolToBuy";
        #endregion

        /// <summary>
        /// ParamToDic never writes the symbol or account keys; InstanceToDic adds those.
        /// </summary>
        public static Dictionary<string, string> ParamToDic(ZTBGMParam param)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();

            dic[_TargetAmtKey] = param.TargetAmount.ToString();

            // Exactly one condition branch runs: "A" sends filled volume, "C" sends the
            // single-match minimum, and any other flag uses the bid-one branch.
            if (param.ParamFlag == ZTBGMParam._FillFlag)
            {
                dic[_MinMatchVolToBuyKey] = param.MatchFillVolume.ToString();
            }
            else if (param.ParamFlag == ZTBGMParam._MinSingleMatchVolumeFlag)
            {
                dic[_MinSingleMatchVolToBuy] = param.MinSingleMatchVolume.ToString();
            }
            else
            {
                // Only this branch writes the alert-and-cancel flag and its related time and ratio
                // keys.
                dic[_MinBuy1VolToBuyKey] = param.OrderAccQty.ToString();

                if (param.IsAlterAndCancel)
                {
                    dic[_AlertAndCancelFlag] = "true";
                    // Minutes to seconds: 3 becomes "180".
                    dic[_UpStopTimeKey] = (param.ValidMinutes * 60).ToString();
                    // Fraction to percent: 0.8 becomes "80", and 0.6 for cancel becomes "60".
                    dic[_MinBuy1VolToAlertPctKey] = (param.NotifyRatio * 100).ToString();
                    dic[_MinBuy1VolToCancelPctKey] = (param.CancelRatio * 100).ToString();
                }
                else
                {
                    dic[_AlertAndCancelFlag] = "false";
                }
            }

            // Written for every flag, after the branch.
            dic[_MarkVolKey] = param.AddFeatureNumber.ToString();

            return dic;
        }

        /// <summary>
        /// Each key present overwrites its property after converting back, for example "180"
        /// seconds to 3 minutes and "80" to 0.8. An absent key keeps the property's current value.
        /// ParamFlag is not touched here.
        /// </summary>
        public static void FillParamFromDic(Dictionary<string, string> dic, ZTBGMParam param)
        {
            param.TargetAmount = dic.ContainsKey(_TargetAmtKey) ? dic[_TargetAmtKey].ToDouble() : param.TargetAmount;
            param.OrderAccQty = dic.ContainsKey(_MinBuy1VolToBuyKey) ? dic[_MinBuy1VolToBuyKey].ToLong() : param.OrderAccQty;
            param.ValidMinutes = dic.ContainsKey(_UpStopTimeKey) ? dic[_UpStopTimeKey].ToDouble() / 60.0 : param.ValidMinutes;
            param.NotifyRatio = dic.ContainsKey(_MinBuy1VolToAlertPctKey) ? dic[_MinBuy1VolToAlertPctKey].ToDouble() / 100.0 : param.NotifyRatio;
            param.CancelRatio = dic.ContainsKey(_MinBuy1VolToCancelPctKey) ? dic[_MinBuy1VolToCancelPctKey].ToDouble() / 100.0 : param.CancelRatio;
            param.AddFeatureNumber = dic.ContainsKey(_MarkVolKey) ? dic[_MarkVolKey].ToInt() : param.AddFeatureNumber;

            param.MatchFillVolume = dic.ContainsKey(_MinMatchVolToBuyKey) ? dic[_MinMatchVolToBuyKey].ToLong() : param.MatchFillVolume;
            // Any text other than "false", compared case-insensitively, counts as true, so "0" or
            // "no" enable the alert.
            param.IsAlterAndCancel = dic.ContainsKey(_AlertAndCancelFlag) ? dic[_AlertAndCancelFlag].ToLower() != "false" : param.IsAlterAndCancel;
            param.MinSingleMatchVolume = dic.ContainsKey(_MinSingleMatchVolToBuy) ? dic[_MinSingleMatchVolToBuy].ToLong() : param.MinSingleMatchVolume;
        }

        /// <summary>
        /// Null view model, null dictionary or an empty dictionary returns without changing
        /// anything.
        /// </summary>
        public static void FillInstanceFromDic(ZTBGMInstanceViewModel vm, Dictionary<string, string> dic)
        {
            if (vm == null || dic == null || dic.Count == 0)
            {
                return;
            }

            vm.SymbolFull = dic.ContainsKey(_SymbolKey) ? dic[_SymbolKey] : vm.SymbolFull;
            FillParamFromDic(dic, vm.Param);

            // Priority is A, then C, then B. Because absent keys keep old values, a
            // MatchFillVolume already positive before the call still selects "A".
            if (vm.Param.MatchFillVolume > 0)
            {
                vm.Param.ParamFlag = ZTBGMParam._FillFlag;
            }
            else if (vm.Param.MinSingleMatchVolume > 0)
            {
                vm.Param.ParamFlag = ZTBGMParam._MinSingleMatchVolumeFlag;
            }
            else
            {
                vm.Param.ParamFlag = ZTBGMParam._Bid1VolumeFlag;
            }
        }

        /// <summary>
        /// Starts from ParamToDic, so only the keys for the active flag are included.
        /// </summary>
        public static Dictionary<string, string> InstanceToDic(ZTBGMInstanceViewModel vm)
        {
            System.Collections.Generic.Dictionary<string, string> dic = ParamToDic(vm.Param);
            // Account keys come from the adapter base so they match what ZTBGMInstructionReader
            // writes.
            dic[CATSAdapterBase<ZTBGMInstanceViewModel>._AcctTypeParamKey] = vm.AccountType;
            dic[CATSAdapterBase<ZTBGMInstanceViewModel>._AcctParamKey] = vm.Account;
            // The instance's full symbol is written last under the same key FillInstanceFromDic
            // reads.
            dic[_SymbolKey] = vm.SymbolFull;
            return dic;
        }
    }
}
