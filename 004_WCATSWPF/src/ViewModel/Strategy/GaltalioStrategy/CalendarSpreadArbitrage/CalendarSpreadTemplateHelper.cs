/*
 * Saves and restores the near, far and other parameters of a calendar-spread instance as named
 * templates in the system parameter store. SaveTemplate turns each field of EmptyFutureParam,
 * LongFutureParam and OtherParam into a string under a key built from templatePrefix, the template
 * name, a section (Near, Far or Other) and the field name. It adds one title entry and hands the
 * whole list to WHelper in a single call. LoadTemplate reads the same keys back from
 * GlobalHelper's GlobalSystemParam dictionary and parses them into an instance. LoadTemplates
 * lists the names found under the title prefix.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.CalendarSpreadArbitrage
{
    public class CalendarSpreadTemplateHelper
    {
        /// <summary>
        /// Prefix of the title entries. Each template has one key, TPL_TITLEPrefix plus the name,
        /// whose value is the name itself. LoadTemplates finds templates only through these keys,
        /// so a template without a title entry is not listed even if its field keys exist.
        /// </summary>
        const string TPL_TITLEPrefix = "GaltalioPopUpAddInstanceCalendarSpread_TPL.";
        /// <summary>
        /// Prefix of every field key. For a template named "A", the near price type is stored under
        /// templatePrefix + "A.Near.PriceType". SaveTemplate and LoadTemplate must build identical
        /// keys for a value to round-trip.
        /// </summary>
        const string templatePrefix = "WCATSCS.GUI.Strategy.Strategy.PB.GaltalioPopUpAddInstanceCalendarSpread.";
        #region 模板
        /// <summary>
        /// Created on the first read of Instance and reused for every later call. The helper keeps
        /// no other per-object state; all its data lives in the global parameter store.
        /// </summary>
        private static CalendarSpreadTemplateHelper instance;
        public static CalendarSpreadTemplateHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CalendarSpreadTemplateHelper();
                }
                return instance;
            }
        }

        /// <summary>
        /// 保存模板
        /// </summary>
        /// <param name="templateName"></param>
        /// <param name="instanceViewModel"></param>
        public bool SaveTemplate(string templateName, CalendarSpreadArbitrageInstanceViewModel instanceViewModel)
        {
            // A blank or whitespace-only name writes nothing and returns false, which callers
            // treat as a failed save. A null instanceViewModel is not checked and throws on the
            // first field access below.
            if (string.IsNullOrWhiteSpace(templateName))
            {
                return false;
            }

            // Every field is collected into this one list first, so the store receives the whole
            // template in a single SaveSystemParamValueField call.
            List<CATSBizManager_CSharp.SystemParamValueField> SPlist = new List<CATSBizManager_CSharp.SystemParamValueField>();

            // Near-leg values come from EmptyFutureParam. Each call appends one entry: the key,
            // the value as text, an empty third argument and the "WCATS" tag. Numeric fields are
            // converted with ToString so that LoadTemplate can parse them back.
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Near.PriceType", instanceViewModel.EmptyFutureParam.PriceType, "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Near.PriceTypeBD", instanceViewModel.EmptyFutureParam.PriceTypeBD, "", "WCATS");
            // Integers are written in their default ToString form, for example 2 or -1, which
            // int.TryParse reads back exactly.
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Near.PriceOffsetTicks", instanceViewModel.EmptyFutureParam.PriceOffsetTicks.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Near.ReplacePriceOffsetTicks", instanceViewModel.EmptyFutureParam.ReplacePriceOffsetTicks.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Near.AutoCancelSec", instanceViewModel.EmptyFutureParam.AutoCancelSec.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Near.NumReplace", instanceViewModel.EmptyFutureParam.NumReplace.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Near.Symbol", instanceViewModel.EmptyFutureParam.Symbol, "", "WCATS");
            // bool.ToString stores booleans as "True" or "False", and bool.TryParse in
            // LoadTemplate accepts those forms, so CloseToday round-trips.
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Near.CloseToday", instanceViewModel.EmptyFutureParam.CloseToday.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Near.TradeSide", instanceViewModel.EmptyFutureParam.TradeSide, "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Near.ShortContractVol", instanceViewModel.EmptyFutureParam.ShortContractVol.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Near.ShortContractOrderNum", instanceViewModel.EmptyFutureParam.ShortContractOrderNum.ToString(), "", "WCATS");

            // Far-leg values come from LongFutureParam. This leg carries LongContractVol and
            // LongContractOrderNum where the near leg carries the Short fields.
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Far.Symbol", instanceViewModel.LongFutureParam.Symbol, "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Far.PriceType", instanceViewModel.LongFutureParam.PriceType, "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Far.CloseToday", instanceViewModel.LongFutureParam.CloseToday.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Far.PriceTypeBD", instanceViewModel.LongFutureParam.PriceTypeBD, "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Far.PriceOffsetTicks", instanceViewModel.LongFutureParam.PriceOffsetTicks.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Far.ReplacePriceOffsetTicks", instanceViewModel.LongFutureParam.ReplacePriceOffsetTicks.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Far.AutoCancelSec", instanceViewModel.LongFutureParam.AutoCancelSec.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Far.NumReplace", instanceViewModel.LongFutureParam.NumReplace.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Far.TradeSide", instanceViewModel.LongFutureParam.TradeSide, "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Far.LongContractVol", instanceViewModel.LongFutureParam.LongContractVol.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Far.LongContractOrderNum", instanceViewModel.LongFutureParam.LongContractOrderNum.ToString(), "", "WCATS");

            // Strategy-wide values come from OtherParam, including the TriggerBasis, TLTimes and
            // SingleOrderCount that the change dialog edits.
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Other.HedgeFlag", instanceViewModel.OtherParam.HedgeFlag, "", "WCATS");
            // The double is written with the current culture's ToString and read back by
            // double.TryParse under the current culture. A value such as 1.5 round-trips as long
            // as both steps run under the same culture.
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Other.TriggerBasis", instanceViewModel.OtherParam.TriggerBasis.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Other.OrderSequence", instanceViewModel.OtherParam.OrderSequence, "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Other.OrderInterval", instanceViewModel.OtherParam.OrderInterval.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Other.SingleOrderCount", instanceViewModel.OtherParam.SingleOrderCount.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Other.TLTimes", instanceViewModel.OtherParam.TLTimes.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(SPlist, templatePrefix + templateName + ".Other.ContinueIfFirstLegOrderFailed", instanceViewModel.OtherParam.ContinueIfFirstLegOrderFailed.ToString(), "", "WCATS");
            // The title entry stores the raw template name as its value, and LoadTemplates returns
            // it from there. Saving again under the same name produces exactly the same keys as
            // the earlier save.
            WHelper.AddToSaveSystemParamValueField(SPlist, TPL_TITLEPrefix + templateName, templateName, "", "WCATS");
            // Everything is handed to the store here in one call; nothing before this line writes
            // to the store.
            WHelper.SaveSystemParamValueField(SPlist);
            // True is returned whenever the name passed the blank check above; the result of the
            // save call is not inspected.
            return true;
        }

        /// <summary>
        /// 加载模板
        /// </summary>
        /// <param name="templateName"></param>
        /// <param name="instanceViewModel"></param>
        public void LoadTemplate(string templateName, CalendarSpreadArbitrageInstanceViewModel instanceViewModel)
        {
            // A blank name leaves the instance untouched.
            if (string.IsNullOrWhiteSpace(templateName))
            {
                return;
            }
            // All reads use GlobalHelper's shared dictionary. A field is applied only when its key
            // is present, so a field missing from a template keeps the instance's current value.
            ConcurrentDictionary<string, string> GlobalSystemParam = GlobalHelper.GetInstance().GlobalSystemParam;

            // near future
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Near.PriceType"))
                instanceViewModel.EmptyFutureParam.PriceType = GlobalSystemParam[templatePrefix + templateName + ".Near.PriceType"];
            // String fields such as PriceTypeBD, Symbol, TradeSide, HedgeFlag and OrderSequence
            // are copied exactly as stored.
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Near.PriceTypeBD"))
                instanceViewModel.EmptyFutureParam.PriceTypeBD = GlobalSystemParam[templatePrefix + templateName + ".Near.PriceTypeBD"];
            // Every integer field follows one pattern. Blank text gives 0, text that int.TryParse
            // accepts gives its value, and anything else gives 0. For example, "3" sets 3, while
            // "" and "abc" both set 0, so an unreadable entry resets the field instead of keeping
            // the old value.
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Near.PriceOffsetTicks"))
            {
                int tmpValue = 0;
                // Negative text such as "-2" parses to -2; this code enforces no range.
                instanceViewModel.EmptyFutureParam.PriceOffsetTicks = string.IsNullOrWhiteSpace(GlobalSystemParam[templatePrefix + templateName + ".Near.PriceOffsetTicks"]) ? 0 : (int.TryParse(GlobalSystemParam[templatePrefix + templateName + ".Near.PriceOffsetTicks"], out tmpValue) ? tmpValue : 0);
            }
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Near.ReplacePriceOffsetTicks"))
            {
                int tmpValue = 0;
                instanceViewModel.EmptyFutureParam.ReplacePriceOffsetTicks = string.IsNullOrWhiteSpace(GlobalSystemParam[templatePrefix + templateName + ".Near.ReplacePriceOffsetTicks"]) ? 0 : (int.TryParse(GlobalSystemParam[templatePrefix + templateName + ".Near.ReplacePriceOffsetTicks"], out tmpValue) ? tmpValue : 0);
            }
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Near.AutoCancelSec"))
            {
                int tmpValue = 0;
                instanceViewModel.EmptyFutureParam.AutoCancelSec = string.IsNullOrWhiteSpace(GlobalSystemParam[templatePrefix + templateName + ".Near.AutoCancelSec"]) ? 0 : (int.TryParse(GlobalSystemParam[templatePrefix + templateName + ".Near.AutoCancelSec"], out tmpValue) ? tmpValue : 0);
            }
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Near.NumReplace"))
            {
                int tmpValue = 0;
                instanceViewModel.EmptyFutureParam.NumReplace = string.IsNullOrWhiteSpace(GlobalSystemParam[templatePrefix + templateName + ".Near.NumReplace"]) ? 0 : (int.TryParse(GlobalSystemParam[templatePrefix + templateName + ".Near.NumReplace"], out tmpValue) ? tmpValue : 0);
            }
            // The near symbol is set from the template, replacing whatever symbol the instance had
            // selected.
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Near.Symbol"))
                instanceViewModel.EmptyFutureParam.Symbol = GlobalSystemParam[templatePrefix + templateName + ".Near.Symbol"];
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Near.CloseToday"))
            {
                bool tmpValue = false;
                // Booleans follow the same pattern with false as the fallback. "True" or "true"
                // sets true; blank or unrecognised text sets false.
                instanceViewModel.EmptyFutureParam.CloseToday = string.IsNullOrWhiteSpace(GlobalSystemParam[templatePrefix + templateName + ".Near.CloseToday"]) ? false : (bool.TryParse(GlobalSystemParam[templatePrefix + templateName + ".Near.CloseToday"], out tmpValue) ? tmpValue : false);
            }
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Near.TradeSide"))
                instanceViewModel.EmptyFutureParam.TradeSide = GlobalSystemParam[templatePrefix + templateName + ".Near.TradeSide"];
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Near.ShortContractVol"))
            {
                int tmpValue = 0;
                instanceViewModel.EmptyFutureParam.ShortContractVol = string.IsNullOrWhiteSpace(GlobalSystemParam[templatePrefix + templateName + ".Near.ShortContractVol"]) ? 0 : (int.TryParse(GlobalSystemParam[templatePrefix + templateName + ".Near.ShortContractVol"], out tmpValue) ? tmpValue : 0);
            }
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Near.ShortContractOrderNum"))
            {
                int tmpValue = 0;
                instanceViewModel.EmptyFutureParam.ShortContractOrderNum = string.IsNullOrWhiteSpace(GlobalSystemParam[templatePrefix + templateName + ".Near.ShortContractOrderNum"]) ? 0 : (int.TryParse(GlobalSystemParam[templatePrefix + templateName + ".Near.ShortContractOrderNum"], out tmpValue) ? tmpValue : 0);
            }

            // far future
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Far.Symbol"))
                instanceViewModel.LongFutureParam.Symbol = GlobalSystemParam[templatePrefix + templateName + ".Far.Symbol"];
            // Far-leg keys are read into LongFutureParam with the same presence checks and parse
            // fallbacks as the near leg.
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Far.PriceType"))
                instanceViewModel.LongFutureParam.PriceType = GlobalSystemParam[templatePrefix + templateName + ".Far.PriceType"];
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Far.CloseToday"))
            {
                bool tmpValue = false;
                instanceViewModel.LongFutureParam.CloseToday = string.IsNullOrWhiteSpace(GlobalSystemParam[templatePrefix + templateName + ".Far.CloseToday"]) ? false : (bool.TryParse(GlobalSystemParam[templatePrefix + templateName + ".Far.CloseToday"], out tmpValue) ? tmpValue : false);
            }
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Far.PriceTypeBD"))
                instanceViewModel.LongFutureParam.PriceTypeBD = GlobalSystemParam[templatePrefix + templateName + ".Far.PriceTypeBD"];
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Far.PriceOffsetTicks"))
            {
                int tmpValue = 0;
                instanceViewModel.LongFutureParam.PriceOffsetTicks = string.IsNullOrWhiteSpace(GlobalSystemParam[templatePrefix + templateName + ".Far.PriceOffsetTicks"]) ? 0 : (int.TryParse(GlobalSystemParam[templatePrefix + templateName + ".Far.PriceOffsetTicks"], out tmpValue) ? tmpValue : 0);
            }
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Far.ReplacePriceOffsetTicks"))
            {
                int tmpValue = 0;
                instanceViewModel.LongFutureParam.ReplacePriceOffsetTicks = string.IsNullOrWhiteSpace(GlobalSystemParam[templatePrefix + templateName + ".Far.ReplacePriceOffsetTicks"]) ? 0 : (int.TryParse(GlobalSystemParam[templatePrefix + templateName + ".Far.ReplacePriceOffsetTicks"], out tmpValue) ? tmpValue : 0);
            }
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Far.AutoCancelSec"))
            {
                int tmpValue = 0;
                instanceViewModel.LongFutureParam.AutoCancelSec = string.IsNullOrWhiteSpace(GlobalSystemParam[templatePrefix + templateName + ".Far.AutoCancelSec"]) ? 0 : (int.TryParse(GlobalSystemParam[templatePrefix + templateName + ".Far.AutoCancelSec"], out tmpValue) ? tmpValue : 0);
            }
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Far.NumReplace"))
            {
                int tmpValue = 0;
                instanceViewModel.LongFutureParam.NumReplace = string.IsNullOrWhiteSpace(GlobalSystemParam[templatePrefix + templateName + ".Far.NumReplace"]) ? 0 : (int.TryParse(GlobalSystemParam[templatePrefix + templateName + ".Far.NumReplace"], out tmpValue) ? tmpValue : 0);
            }
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Far.TradeSide"))
                instanceViewModel.LongFutureParam.TradeSide = GlobalSystemParam[templatePrefix + templateName + ".Far.TradeSide"];
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Far.LongContractVol"))
            {
                int tmpValue = 0;
                // The far leg's volume and order count are read from the Long keys that
                // SaveTemplate wrote for LongFutureParam.
                instanceViewModel.LongFutureParam.LongContractVol = string.IsNullOrWhiteSpace(GlobalSystemParam[templatePrefix + templateName + ".Far.LongContractVol"]) ? 0 : (int.TryParse(GlobalSystemParam[templatePrefix + templateName + ".Far.LongContractVol"], out tmpValue) ? tmpValue : 0);
            }
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Far.LongContractOrderNum"))
            {
                int tmpValue = 0;
                instanceViewModel.LongFutureParam.LongContractOrderNum = string.IsNullOrWhiteSpace(GlobalSystemParam[templatePrefix + templateName + ".Far.LongContractOrderNum"]) ? 0 : (int.TryParse(GlobalSystemParam[templatePrefix + templateName + ".Far.LongContractOrderNum"], out tmpValue) ? tmpValue : 0);
            }

            // 系统参数
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Other.HedgeFlag"))
                instanceViewModel.OtherParam.HedgeFlag = GlobalSystemParam[templatePrefix + templateName + ".Other.HedgeFlag"];

            // TriggerBasis is the only double field. Blank text, or text that double.TryParse
            // rejects under the current culture, falls back to 0.0.
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Other.TriggerBasis"))
            {
                double tmpValue = 0.0;
                instanceViewModel.OtherParam.TriggerBasis = string.IsNullOrWhiteSpace(GlobalSystemParam[templatePrefix + templateName + ".Other.TriggerBasis"]) ? 0.0 : (double.TryParse(GlobalSystemParam[templatePrefix + templateName + ".Other.TriggerBasis"], out tmpValue) ? tmpValue : 0.0);
            }
            // OrderSequence is assigned as raw text, with no fallback and no check against the
            // choices GetOrderSequenceList offers.
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Other.OrderSequence"))
            {
                instanceViewModel.OtherParam.OrderSequence = GlobalSystemParam[templatePrefix + templateName + ".Other.OrderSequence"];
            }
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Other.OrderInterval"))
            {
                int tmpValue = 0;
                instanceViewModel.OtherParam.OrderInterval = string.IsNullOrWhiteSpace(GlobalSystemParam[templatePrefix + templateName + ".Other.OrderInterval"]) ? 0 : (int.TryParse(GlobalSystemParam[templatePrefix + templateName + ".Other.OrderInterval"], out tmpValue) ? tmpValue : 0);
            }
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Other.SingleOrderCount"))
            {
                int tmpValue = 0;
                instanceViewModel.OtherParam.SingleOrderCount = string.IsNullOrWhiteSpace(GlobalSystemParam[templatePrefix + templateName + ".Other.SingleOrderCount"]) ? 0 : (int.TryParse(GlobalSystemParam[templatePrefix + templateName + ".Other.SingleOrderCount"], out tmpValue) ? tmpValue : 0);
            }
            // TLTimes and SingleOrderCount use the integer fallback, so an unreadable entry here
            // sets 0 in the fields the change dialog later compares against.
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Other.TLTimes"))
            {
                int tmpValue = 0;
                instanceViewModel.OtherParam.TLTimes = string.IsNullOrWhiteSpace(GlobalSystemParam[templatePrefix + templateName + ".Other.TLTimes"]) ? 0 : (int.TryParse(GlobalSystemParam[templatePrefix + templateName + ".Other.TLTimes"], out tmpValue) ? tmpValue : 0);
            }
            // If this key is present but blank or not a boolean, ContinueIfFirstLegOrderFailed
            // becomes false; if the key is absent, the current value stays.
            if (GlobalSystemParam.ContainsKey(templatePrefix + templateName + ".Other.ContinueIfFirstLegOrderFailed"))
            {
                bool tmpValue = false;
                instanceViewModel.OtherParam.ContinueIfFirstLegOrderFailed = string.IsNullOrWhiteSpace(GlobalSystemParam[templatePrefix + templateName + ".Other.ContinueIfFirstLegOrderFailed"]) ? false : (bool.TryParse(GlobalSystemParam[templatePrefix + templateName + ".Other.ContinueIfFirstLegOrderFailed"], out tmpValue) ? tmpValue : false);
            }
        }

        /// <summary>
        /// 加载所有模板
        /// </summary>
        /// <returns></returns>
        public List<string> LoadTemplates()
        {
            // Names are gathered from title entries only, never from field keys.
            List<string> TemplateNameList = new List<string>();
            ConcurrentDictionary<string, string> GlobalSystemParam = GlobalHelper.GetInstance().GlobalSystemParam;
            // Keys are filtered by TPL_TITLEPrefix, and the stored value is returned as the name.
            // Because SaveTemplate stores the name itself as that value, the two agree.
            // ConcurrentDictionary defines no enumeration order, so the list is not sorted.
            foreach (var item in GlobalSystemParam.Keys.Where(x => x.StartsWith(TPL_TITLEPrefix)))
            {
                TemplateNameList.Add(GlobalSystemParam[item]);
            }
            // An empty list means no title entries exist in the dictionary.
            return TemplateNameList;
        }
        #endregion
    }
}
