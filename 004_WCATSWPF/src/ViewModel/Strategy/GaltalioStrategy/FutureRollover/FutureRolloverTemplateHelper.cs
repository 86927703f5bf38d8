/*
 * Saves and restores named parameter templates for a Future Rollover instance as flat
 * system-parameter entries. SaveTemplate turns the near-month, far-month and other parameters of a
 * FutureRolloverInstanceViewModel into string key/value fields. It adds a title entry for the name
 * and hands the whole list to WHelper.SaveSystemParamValueField in one call. LoadTemplate reads
 * the same keys back from GlobalHelper's GlobalSystemParam map and parses the numeric ones, and
 * LoadTemplates lists saved names by scanning that map for title keys. All three methods are
 * reached through the single lazily created Instance and agree only through the key formats built
 * from the two prefix constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.FutureRollover
{
    public class FutureRolloverTemplateHelper
    {
        /// <summary>
        /// Backing field for Instance; it is null until the first read.
        /// </summary>
        private static FutureRolloverTemplateHelper instance;

        /// <summary>
        /// Prefix of title keys. Each saved template adds TPL_TITLEPrefix + name with the name as
        /// its value, and LoadTemplates collects these.
        /// </summary>
        private const string TPL_TITLEPrefix = "GaltalioPopUpAddInstanceFutureRollover_TPL.";

        //Future Rollover CS数据库系统参数保存位置的前缀
        private const string templatePrefix = "WCATSCS.GUI.Strategy.Strategy.PB.GaltalioPopUpAddInstanceFutureRollover.";

        /// <summary>
        /// Created on first read and reused afterwards; the class holds no other state, so every
        /// caller shares the same behaviour.
        /// </summary>
        public static FutureRolloverTemplateHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FutureRolloverTemplateHelper();
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns false without writing anything when templateName is null, empty or whitespace.
        /// Otherwise it writes 24 parameter fields plus one title field and returns true. The three
        /// parameter objects are read directly, so instanceViewModel and its NearFutureParam,
        /// FarFutureParam and OtherParam must be non-null.
        /// </summary>
        public bool SaveTemplate(string templateName,FutureRolloverInstanceViewModel instanceViewModel)
        {
            if (string.IsNullOrWhiteSpace(templateName))
            {
                return false;
            }

            // Keys follow templatePrefix + name + section + field, so for a template named A the
            // near price type goes under templatePrefix + "A.Near.PriceType". Numeric fields are
            // stored with ToString() and parsed back by LoadTemplate.
            var saveFields = new List<CATSBizManager_CSharp.SystemParamValueField>();

            #region 事先保存一遍
            //近月期货
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Near.PriceType", instanceViewModel.NearFutureParam.PriceType);
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Near.PriceTypeBD", instanceViewModel.NearFutureParam.PriceTypeBD);
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Near.PriceOffsetTicks", instanceViewModel.NearFutureParam.PriceOffsetTicks.ToString());
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Near.ReplacePriceOffsetTicks", instanceViewModel.NearFutureParam.ReplacePriceOffsetTicks.ToString());
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Near.AutoCancelSec", instanceViewModel.NearFutureParam.AutoCancelSec.ToString());
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Near.NumReplace", instanceViewModel.NearFutureParam.NumReplace.ToString());
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Near.Symbol", instanceViewModel.NearFutureParam.Symbol);
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Near.TradeSide", instanceViewModel.NearFutureParam.TradeSide);
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Near.HedgeFlag", instanceViewModel.NearFutureParam.HedgeFlag);

            //远月期货
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Far.Symbol", instanceViewModel.FarFutureParam.Symbol);
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Far.PriceType", instanceViewModel.FarFutureParam.PriceType);
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Far.PriceTypeBD", instanceViewModel.FarFutureParam.PriceTypeBD);
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Far.PriceOffsetTicks", instanceViewModel.FarFutureParam.PriceOffsetTicks.ToString());
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Far.ReplacePriceOffsetTicks", instanceViewModel.FarFutureParam.ReplacePriceOffsetTicks.ToString());
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Far.AutoCancelSec", instanceViewModel.FarFutureParam.AutoCancelSec.ToString());
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Far.NumReplace", instanceViewModel.FarFutureParam.NumReplace.ToString());
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Far.TradeSide", instanceViewModel.FarFutureParam.TradeSide);
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Far.HedgeFlag", instanceViewModel.FarFutureParam.HedgeFlag);

            //其它
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Other.HedgeFlag", instanceViewModel.OtherParam.HedgeFlag);
            // TriggerBasis is written with ToString() and read back with double.TryParse; both use
            // the current culture.
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Other.TriggerBasis", instanceViewModel.OtherParam.TriggerBasis.ToString());
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Other.OrderSequence", instanceViewModel.OtherParam.OrderSequence);
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Other.OrderInterval", instanceViewModel.OtherParam.OrderInterval.ToString());
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Other.SingleOrderCount", instanceViewModel.OtherParam.SingleOrderCount.ToString());
            WHelper.AddToSaveSystemParamValueField(saveFields, templatePrefix + templateName + ".Other.TLTimes", instanceViewModel.OtherParam.TLTimes.ToString());
            #endregion

            // Written after the parameter fields, with the template name as its value. Without
            // this entry LoadTemplates would not list the template, even though its parameters are
            // saved.
            WHelper.AddToSaveSystemParamValueField(saveFields, TPL_TITLEPrefix + templateName, templateName);
            // All 25 fields are passed to the store in this single call.
            WHelper.SaveSystemParamValueField(saveFields);
            // True here means the name was non-blank and the fields were passed on; no result from
            // the save call is examined.
            return true;
        }
        /// <summary>
        /// Copies values for templateName from the global parameter map onto instanceViewModel, one
        /// key at a time. An absent key leaves that property unchanged, so a template with missing
        /// entries keeps the instance's current values for them. Every key written by SaveTemplate
        /// is read here.
        /// </summary>
        public void LoadTemplate(string templateName, FutureRolloverInstanceViewModel instanceViewModel)
        {
            // A name that IsNullOrEmptyOrWhiteSpace reports as blank returns before anything is
            // read or changed.
            if (templateName.IsNullOrEmptyOrWhiteSpace())
                return;
            //获取全局系统参数
            var globalSysParams = GlobalHelper.GetInstance().GlobalSystemParam;
            // String fields are assigned exactly as stored, including empty strings, through the
            // instance's property setters.
            if (globalSysParams.ContainsKey(templatePrefix + templateName + ".Near.PriceType"))
            {
                instanceViewModel.NearFutureParam.PriceType = globalSysParams[templatePrefix + templateName + ".Near.PriceType"];

            }
            if (globalSysParams.ContainsKey(templatePrefix + templateName + ".Near.HedgeFlag"))
            {
                instanceViewModel.NearFutureParam.HedgeFlag = globalSysParams[templatePrefix + templateName + ".Near.HedgeFlag"];
    
            }
            if (globalSysParams.ContainsKey(templatePrefix + templateName + ".Near.PriceTypeBD"))
            {
                instanceViewModel.NearFutureParam.PriceTypeBD = globalSysParams[templatePrefix + templateName + ".Near.PriceTypeBD"];
            }
            if (globalSysParams.ContainsKey(templatePrefix + templateName + ".Near.PriceOffsetTicks"))
            {
                int _PriceOffsetTicks = 0;
                // A numeric field becomes 0 when its stored text is blank or not a valid integer,
                // instead of keeping the old value. For example, "5" gives 5, while "" and "abc"
                // give 0. Every int field below follows the same rule.
                instanceViewModel.NearFutureParam.PriceOffsetTicks = globalSysParams[templatePrefix + templateName + ".Near.PriceOffsetTicks"].IsNullOrEmptyOrWhiteSpace()
                    ? 0
                    : (int.TryParse(globalSysParams[templatePrefix + templateName + ".Near.PriceOffsetTicks"], out _PriceOffsetTicks) ? _PriceOffsetTicks : 0);

            }
            if (globalSysParams.ContainsKey(templatePrefix + templateName + ".Near.ReplacePriceOffsetTicks"))
            {
                int _ReplacePriceOffsetTicks = 0;
                instanceViewModel.NearFutureParam.ReplacePriceOffsetTicks = globalSysParams[templatePrefix + templateName + ".Near.ReplacePriceOffsetTicks"].IsNullOrEmptyOrWhiteSpace()
                    ? 0
                    : (int.TryParse(globalSysParams[templatePrefix + templateName + ".Near.ReplacePriceOffsetTicks"], out _ReplacePriceOffsetTicks) ? _ReplacePriceOffsetTicks : 0);


            }
            if (globalSysParams.ContainsKey(templatePrefix + templateName + ".Near.AutoCancelSec"))
            {
                int _AutoCancelSec = 0;
                instanceViewModel.NearFutureParam.AutoCancelSec = globalSysParams[templatePrefix + templateName + ".Near.AutoCancelSec"].IsNullOrEmptyOrWhiteSpace()
                    ? 0
                    : (int.TryParse(globalSysParams[templatePrefix + templateName + ".Near.AutoCancelSec"], out _AutoCancelSec) ? _AutoCancelSec : 0);


            }
            if (globalSysParams.ContainsKey(templatePrefix + templateName + ".Near.NumReplace"))
            {
                int _NumReplace = 0;
                instanceViewModel.NearFutureParam.NumReplace = globalSysParams[templatePrefix + templateName + ".Near.NumReplace"].IsNullOrEmptyOrWhiteSpace()
                    ? 0
                    : (int.TryParse(globalSysParams[templatePrefix + templateName + ".Near.NumReplace"], out _NumReplace) ? _NumReplace : 0);


            }

            if (globalSysParams.ContainsKey(templatePrefix + templateName + ".Near.Symbol"))
            {
                instanceViewModel.NearFutureParam.Symbol = globalSysParams[templatePrefix + templateName + ".Near.Symbol"];
            }

            if(globalSysParams.ContainsKey(templatePrefix + templateName + ".Near.TradeSide")){
                instanceViewModel.NearFutureParam.TradeSide = globalSysParams[templatePrefix + templateName + ".Near.TradeSide"];
            }


            // The far fields are read in a different order from the near fields. The order has no
            // effect, because each key is checked and assigned on its own.
            if (globalSysParams.ContainsKey(templatePrefix + templateName + ".Far.Symbol"))
            {
                instanceViewModel.FarFutureParam.Symbol = globalSysParams[templatePrefix + templateName + ".Far.Symbol"];

            }
            if (globalSysParams.ContainsKey(templatePrefix + templateName + ".Far.PriceType"))
            {
                instanceViewModel.FarFutureParam.PriceType = globalSysParams[templatePrefix + templateName + ".Far.PriceType"];
            }
            if (globalSysParams.ContainsKey(templatePrefix + templateName + ".Far.PriceTypeBD"))
            {
                instanceViewModel.FarFutureParam.PriceTypeBD = globalSysParams[templatePrefix + templateName + ".Far.PriceTypeBD"];
            }
            if (globalSysParams.ContainsKey(templatePrefix + templateName + ".Far.HedgeFlag"))
            {
                instanceViewModel.FarFutureParam.HedgeFlag = globalSysParams[templatePrefix + templateName + ".Far.HedgeFlag"];
            }
            if (globalSysParams.ContainsKey(templatePrefix + templateName + ".Far.PriceOffsetTicks"))
            {
                int _PriceOffsetTicks = 0;
                instanceViewModel.FarFutureParam.PriceOffsetTicks = globalSysParams[templatePrefix + templateName + ".Far.PriceOffsetTicks"].IsNullOrEmptyOrWhiteSpace()
                    ? 0
                    : (int.TryParse(globalSysParams[templatePrefix + templateName + ".Far.PriceOffsetTicks"], out _PriceOffsetTicks) ? _PriceOffsetTicks : 0);

            }
            if (globalSysParams.ContainsKey(templatePrefix + templateName + ".Far.ReplacePriceOffsetTicks"))
            {
                int _ReplacePriceOffsetTicks = 0;
                instanceViewModel.FarFutureParam.ReplacePriceOffsetTicks = globalSysParams[templatePrefix + templateName + ".Far.ReplacePriceOffsetTicks"].IsNullOrEmptyOrWhiteSpace()
                    ? 0
                    : (int.TryParse(globalSysParams[templatePrefix + templateName + ".Far.ReplacePriceOffsetTicks"], out _ReplacePriceOffsetTicks) ? _ReplacePriceOffsetTicks : 0);


            }
            if (globalSysParams.ContainsKey(templatePrefix + templateName + ".Far.AutoCancelSec"))
            {
                int _AutoCancelSec = 0;
                instanceViewModel.FarFutureParam.AutoCancelSec = globalSysParams[templatePrefix + templateName + ".Far.AutoCancelSec"].IsNullOrEmptyOrWhiteSpace()
                    ? 0
                    : (int.TryParse(globalSysParams[templatePrefix + templateName + ".Far.AutoCancelSec"], out _AutoCancelSec) ? _AutoCancelSec : 0);


            }
            if (globalSysParams.ContainsKey(templatePrefix + templateName + ".Far.NumReplace"))
            {
                int _NumReplace = 0;
                instanceViewModel.FarFutureParam.NumReplace = globalSysParams[templatePrefix + templateName + ".Far.NumReplace"].IsNullOrEmptyOrWhiteSpace()
                    ? 0
                    : (int.TryParse(globalSysParams[templatePrefix + templateName + ".Far.NumReplace"], out _NumReplace) ? _NumReplace : 0);

            }

            if (globalSysParams.ContainsKey(templatePrefix + templateName + ".Far.TradeSide"))
            {
                instanceViewModel.FarFutureParam.TradeSide = globalSysParams[templatePrefix + templateName + ".Far.TradeSide"];
            }

            if (globalSysParams.ContainsKey(templatePrefix + templateName + ".Other.HedgeFlag"))
            {
                instanceViewModel.OtherParam.HedgeFlag = globalSysParams[templatePrefix + templateName + ".Other.HedgeFlag"];
            }
                if (globalSysParams.ContainsKey(templatePrefix + templateName + ".Other.TriggerBasis"))
                {
                double _TriggerBasis =0;
                // TriggerBasis follows the same rule using double.TryParse. Under a culture with
                // '.' as the decimal separator, "1.5" gives 1.5; blank or unparsable text gives 0.
                instanceViewModel.OtherParam.TriggerBasis = globalSysParams[templatePrefix + templateName + ".Other.TriggerBasis"].IsNullOrEmptyOrWhiteSpace()
                   ? 0
                   : (double.TryParse(globalSysParams[templatePrefix + templateName + ".Other.TriggerBasis"], out _TriggerBasis) ? _TriggerBasis : 0);

            }

            if (globalSysParams.ContainsKey(templatePrefix + templateName + ".Other.OrderSequence"))
            {
                instanceViewModel.OtherParam.OrderSequence = globalSysParams[templatePrefix + templateName + ".Other.OrderSequence"];
            }
            if(globalSysParams.ContainsKey(templatePrefix + templateName + ".Other.OrderInterval"))
            {
                int _OrderInterval = 0;
                instanceViewModel.OtherParam.OrderInterval = globalSysParams[templatePrefix + templateName + ".Other.OrderInterval"].IsNullOrEmptyOrWhiteSpace()
                   ? 0
                   : (int.TryParse(globalSysParams[templatePrefix + templateName + ".Other.OrderInterval"], out _OrderInterval) ? _OrderInterval : 0);
            }
            if(globalSysParams.ContainsKey(templatePrefix + templateName + ".Other.SingleOrderCount"))
            {
                int _SingleOrderCount = 0;
                instanceViewModel.OtherParam.SingleOrderCount = globalSysParams[templatePrefix + templateName + ".Other.SingleOrderCount"].IsNullOrEmptyOrWhiteSpace()
                   ? 0
                   : (int.TryParse(globalSysParams[templatePrefix + templateName + ".Other.SingleOrderCount"], out _SingleOrderCount) ? _SingleOrderCount : 0);

            }
            if(globalSysParams.ContainsKey(templatePrefix + templateName + ".Other.TLTimes"))
            {
                int _TLTimes = 0;
                instanceViewModel.OtherParam.TLTimes = globalSysParams[templatePrefix + templateName + ".Other.TLTimes"].IsNullOrEmptyOrWhiteSpace()
                   ? 0
                   : (int.TryParse(globalSysParams[templatePrefix + templateName + ".Other.TLTimes"], out _TLTimes) ? _TLTimes : 0);

            }
        }

        /// <summary>
        /// Returns the name stored in each title entry, one per title key. The list is empty when
        /// no key has the prefix, and its order follows the map's key enumeration.
        /// </summary>
        public List<string> LoadTemplates()
        {
            var result = new List<string>();
            var globalSysParams = GlobalHelper.GetInstance().GlobalSystemParam;
            // Parameter keys begin with templatePrefix rather than the title prefix, so this
            // filter does not pick them up.
            foreach (var key in globalSysParams.Keys.Where(x => x.StartsWith(TPL_TITLEPrefix)))
            {
                // The value is added, not the key; SaveTemplate stores the template name as that
                // value.
                result.Add(globalSysParams[key]);
            }
            return result;

        }



    }
}
