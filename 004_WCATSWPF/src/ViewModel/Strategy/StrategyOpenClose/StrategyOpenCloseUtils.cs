/*
 * Converts the close strategy's default parameters between typed condition objects and the flat
 * strings kept in the global system parameters. Load methods read keys through GetParam and
 * rebuild conditions with CreateCondition. Save methods write the matching text forms with
 * WHelper.SaveSystemParamValueField. Times are stored as HHmmss text. Strategy parameter strings
 * are stored with '=' and ';' swapped for '$' and '#', and the swap is reversed on load.
 */
using CATSBizManager_CSharp;
using System;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.StrategyOpenClose
{

    public static class StrategyOpenCloseUtils
    {
        /// <summary>
        /// Returns null when either string is empty or the profit text is not a number. The time
        /// text is "begin" or "begin-end", and each part is left-padded to six digits and parsed as
        /// HHmmss, so "93000-113000" gives 09:30:00 to 11:30:00. With no '-', the end is
        /// DateTime.MaxValue.
        /// </summary>
        public static PositionCloseCondition CreateCondition(string dateString, string profitString)
        {
            if (String.IsNullOrEmpty(dateString) || String.IsNullOrEmpty(profitString))
            {
                return null;
            }
            var times = dateString.Split('-');
            DateTime beginTime = times[0].PadLeft(6, '0').ToDateTime("HHmmss");
            DateTime endTime = DateTime.MaxValue;
            if (times.Length > 1)
            {
                endTime = times[1].PadLeft(6, '0').ToDateTime("HHmmss");
            }
            if (!profitString.IsDouble())
            {
                return null;
            }
            double profit = profitString.ToDouble(-1);
            return new PositionCloseCondition(beginTime, endTime, profit);
        }
        /// <summary>
        /// Inverse of CreateCondition's time text. An end of DateTime.MaxValue writes only the
        /// begin time, for example "143000", so a single-time condition round-trips unchanged. A
        /// null condition gives an empty string.
        /// </summary>
        public static String GetConditionTimeText(PositionCloseCondition condition)
        {
            if (condition == null)
                return String.Empty;

            if (condition.EndTime != DateTime.MaxValue)
            {
                return GetTimeText(condition.BeginTime, condition.EndTime);
            }
            else
            {
                return GetTimeText(condition.BeginTime);
            }
        }
        public static String GetTimeText(DateTime beginTime)
        {
            return beginTime.ToString("HHmmss");
        }
        public static String GetTimeText(DateTime beginTime, DateTime endTime)
        {
            return beginTime.ToString("HHmmss") + "-" + endTime.ToString("HHmmss");
        }

        /// <summary>
        /// A missing key yields an empty string, which makes CreateCondition return null, so an
        /// unset condition loads as null.
        /// </summary>
        public static void LoadCloseParamFromDefault(StrategyCloseParam param)
        {
            if (param == null) return;
            param.StrategyType = GetParam(Const.SettingConst.StrategyOpenClose_CloseParam_StrategyType);
            param.StrategyParam = BackReplaceStrategyParamSplitChar(GetParam(Const.SettingConst.StrategyOpenClose_CloseParam_StrategyParam));
            param.ProfitCondition1 = CreateCondition(GetParam(Const.SettingConst.StrategyOpenClose_CloseParam_ProfitTime1), GetParam(Const.SettingConst.StrategyOpenClose_CloseParam_ProfitRate1));
            param.ProfitCondition2 = CreateCondition(GetParam(Const.SettingConst.StrategyOpenClose_CloseParam_ProfitTime2), GetParam(Const.SettingConst.StrategyOpenClose_CloseParam_ProfitRate2));
            param.LossCondition = CreateCondition(GetParam(Const.SettingConst.StrategyOpenClose_CloseParam_LossTime1), GetParam(Const.SettingConst.StrategyOpenClose_CloseParam_LossRate1));
        }
        /// <summary>
        /// Null conditions and NaN rates are saved as empty strings, and an empty rate makes the
        /// condition load back as null.
        /// </summary>
        public static void SaveCloseParamToDefault(StrategyCloseParam param)
        {
            if (param == null) return;
            {
                var list = new System.Collections.Generic.List<SystemParamValueField>();
                WHelper.AddToSaveSystemParamValueField(list, Const.SettingConst.StrategyOpenClose_CloseParam_StrategyType, !String.IsNullOrEmpty(param.StrategyType) ? param.StrategyType : string.Empty);
                WHelper.AddToSaveSystemParamValueField(list, Const.SettingConst.StrategyOpenClose_CloseParam_StrategyParam, !String.IsNullOrEmpty(param.StrategyParam) ? ReplaceStrategyParamSplitChar(param.StrategyParam) : String.Empty);
                WHelper.AddToSaveSystemParamValueField(list, Const.SettingConst.StrategyOpenClose_CloseParam_ProfitTime1, GetConditionTimeText(param.ProfitCondition1));
                WHelper.AddToSaveSystemParamValueField(list, Const.SettingConst.StrategyOpenClose_CloseParam_ProfitRate1, (param.ProfitCondition1 != null && !double.IsNaN(param.ProfitCondition1.ProfitRate)) ? param.ProfitCondition1.ProfitRate.ToString() : String.Empty);
                WHelper.AddToSaveSystemParamValueField(list, Const.SettingConst.StrategyOpenClose_CloseParam_ProfitTime2, GetConditionTimeText(param.ProfitCondition2));
                WHelper.AddToSaveSystemParamValueField(list, Const.SettingConst.StrategyOpenClose_CloseParam_ProfitRate2, (param.ProfitCondition2 != null && !double.IsNaN(param.ProfitCondition2.ProfitRate)) ? param.ProfitCondition2.ProfitRate.ToString() : String.Empty);
                WHelper.AddToSaveSystemParamValueField(list, Const.SettingConst.StrategyOpenClose_CloseParam_LossTime1, GetConditionTimeText(param.LossCondition));
                WHelper.AddToSaveSystemParamValueField(list, Const.SettingConst.StrategyOpenClose_CloseParam_LossRate1, (param.LossCondition != null && !double.IsNaN(param.LossCondition.ProfitRate)) ? param.LossCondition.ProfitRate.ToString() : String.Empty);
                WHelper.SaveSystemParamValueField(list);
            }
        }


        /// <summary>
        /// HHmmssTime is copied as stored text. Each rate is overwritten only when its stored text
        /// is a number, so an unset rate keeps whatever value the condition already had.
        /// </summary>
        public static void LoadTotalCloseParamFromDefault(PositionTotalCloseCondition condition)
        {
            if (condition == null) return;
            condition.HHmmssTime = GetParam(Const.SettingConst.StrategyOpenClose_CloseParam_CloseTime);
            {
                var tmp = GetParam(Const.SettingConst.StrategyOpenClose_CloseParam_CloseProfitRate);
                var tmp2 = GetParam(Const.SettingConst.StrategyOpenClose_CloseParam_CloseLossRate);
                if (tmp.IsDouble())
                {
                    condition.ProfitRate = tmp.ToDouble(-1);
                }
                if (tmp2.IsDouble())
                {
                    condition.LossRate = tmp2.ToDouble(-1);
                }
            }
        }
        public static void SaveTotalCloseParamToDefault(PositionTotalCloseCondition condition)
        {
            if (condition == null) return;
            {
                var list = new System.Collections.Generic.List<SystemParamValueField>();
                WHelper.AddToSaveSystemParamValueField(list, Const.SettingConst.StrategyOpenClose_CloseParam_CloseTime, !String.IsNullOrEmpty(condition.HHmmssTime) ? condition.HHmmssTime : String.Empty);
                WHelper.AddToSaveSystemParamValueField(list, Const.SettingConst.StrategyOpenClose_CloseParam_CloseProfitRate, !double.IsNaN(condition.ProfitRate) ? condition.ProfitRate.ToString() : String.Empty);
                WHelper.AddToSaveSystemParamValueField(list, Const.SettingConst.StrategyOpenClose_CloseParam_CloseLossRate, !double.IsNaN(condition.LossRate) ? condition.LossRate.ToString() : String.Empty);
                WHelper.SaveSystemParamValueField(list);
            }
        }

        /// <summary>
        /// Returns the stored value for key, or defaultValue when the key is absent.
        /// </summary>
        private static String GetParam(string key, String defaultValue = "")
        {
            var sysParams = GlobalHelper.GetInstance().GlobalSystemParam;
            return sysParams.ContainsKey(key) ? sysParams[key] : defaultValue;
        }

        /// <summary>
        /// For example, "a=1;b=2" is saved as "a$1#b$2".
        /// </summary>
        private static string ReplaceStrategyParamSplitChar(string strategyParam)
        {
            if (String.IsNullOrEmpty(strategyParam))
            {
                return String.Empty;
            }
            //特定的字符替换，作用期初类似字符串替换
            return strategyParam.Replace('=', '$').Replace(';', '#');
        }


        /// <summary>
        /// Reverses the swap on load: "a$1#b$2" comes back as "a=1;b=2".
        /// </summary>
        private static string BackReplaceStrategyParamSplitChar(string saveParam)
        {
            if (String.IsNullOrEmpty(saveParam))
            {
                return String.Empty;
            }

            //特定的字符替换，作用期初类似字符串替换
            return saveParam.Replace('$', '=').Replace('#', ';');
        }

    }
}
