/*
 * Holds the user's application options and moves ten of them between this object and the server's
 * system parameters. SaveParas packs those ten values into name/value entries and sends them in
 * one call. RestoreParas reads them back from the parameter dictionary held by GlobalHelper's
 * shared instance and puts a fixed default in any value whose key is absent. Booleans are written
 * by ToIntString and read by ToBooleanFromIntStr, so the two methods must keep using matching
 * conversions. The question, answer, mobile and SafeLogin properties are plain values that neither
 * method touches.
 */
using System.Collections.Generic;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;

namespace WCATSWPF.DataModel
{
    /// <summary>
    /// 系统参数集合
    /// </summary>
    public class ModelAppSetting
    {
        /// <summary>
        /// These parameter names are shared by SaveParas and RestoreParas. A key renamed in only
        /// one of the two places would make RestoreParas miss the saved value and fall back to its
        /// default.
        /// </summary>
        private const string KEY_AUTOLOCK_APP = "system.autolock_app";
        private const string KEY_AUTOLOCK_TIMEOUT = "system.autolock_timeout";
        private const string KEY_INITIAL_LAYOUT = "system.initial_layout";
        private const string KEY_SP_REPORT_FONT_SIZE = "system.sp_report_fontsize";
        private const string KEY_SP_SOUND_ENABLE = "system.sp_sound_enable";
        private const string KEY_TRADE_SOUND_ENABLE = "system.trade_sound_enable";
        private const string KEY_SELL_BUY_COLOR = "system.sell_buy_color";
        private const string KEY_FONTSIZE_LARGE = "system.fontsize_large";
        private const string KEY_FONTSIZE_NORMAL = "system.fontsize_normal";
        private const string KEY_FONTSIZE_SMALL = "system.fontsize_small";

        /// <summary>
        /// 安全登录
        /// </summary>
        public bool SafeLogin { get; set; }
        /// <summary>
        /// 是否启动自动锁屏
        /// </summary>
        public bool AutoLockApp { get; set; }
        /// <summary>
        /// 自动锁屏限制时间（单位：分钟）
        /// </summary>
        public int AutoLockTimeout { get; set; }
        /// <summary>
        /// 选项窗口本地-初始机构
        /// </summary>
        public int OptionsInitialLayout { get; set; } 
        /// <summary>
        /// 选项窗口本地-交易回报字体大小
        /// </summary>
        public int OptionsFontSize { get; set; }
        /// <summary>
        /// 选项窗口本地-是否打开声音提示
        /// </summary>
        public bool SPSoundEnabled { get; set; }
        /// <summary>
        /// 选项窗口本地-是否打开声音提示
        /// </summary>
        public bool TradeSoundEnabled { get; set; }
        /// <summary>
        /// 买卖颜色类型 0:卖绿 买红，1:卖红 买绿
        /// </summary>
        public int SellBuyColorType { get; set; }
        /// <summary>
        /// 锁屏密码找回 问题1答案
        /// </summary>
        public string Answer1 { get; set; }
        /// <summary>
        /// 锁屏密码找回 问题2答案
        /// </summary>
        public string Answer2 { get; set; }
        /// <summary>
        /// 锁屏密码找回 问题3答案
        /// </summary>
        public string Answer3 { get; set; }
        /// <summary>
        /// 锁屏密码找回 问题1
        /// </summary>
        public string Question1 { get; set; }
        /// <summary>
        /// 锁屏密码找回 问题2
        /// </summary>
        public string Question2 { get; set; }
        /// <summary>
        /// 锁屏密码找回 问题3
        /// </summary>
        public string Question3 { get; set; }
        /// <summary>
        /// 字体大小，大
        /// </summary>
        public float FontSizeLarge { get; set; }
        /// <summary>
        /// 字体大小，中
        /// </summary>
        public float FontSizeNormal { get; set; }
        /// <summary>
        /// 字体大小，小
        /// </summary>
        public float FontSizeSmall { get; set; }

        /// <summary>
        /// 本地记录的手机号
        /// </summary>
        public string Mobile { get; set; }
        

        /// <summary>
        /// 保存参数到服务器
        /// </summary>
        public void SaveParas()
        {
            // Each AddToSaveSystemParamValueField call appends one entry to this list, and all ten
            // calls pass the same trailing arguments.
            List<SystemParamValueField> p = new List<SystemParamValueField>();
            WHelper.AddToSaveSystemParamValueField(p, KEY_AUTOLOCK_APP, AutoLockApp.ToIntString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(p, KEY_AUTOLOCK_TIMEOUT, AutoLockTimeout.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(p, KEY_INITIAL_LAYOUT, OptionsInitialLayout.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(p, KEY_SP_REPORT_FONT_SIZE, OptionsFontSize.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(p, KEY_SP_SOUND_ENABLE, SPSoundEnabled.ToIntString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(p, KEY_TRADE_SOUND_ENABLE, TradeSoundEnabled.ToIntString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(p, KEY_SELL_BUY_COLOR, SellBuyColorType.ToString(), "", "WCATS");
            // The font sizes are written with float.ToString and read back in RestoreParas with
            // float.Parse, and both of these use the current culture's number format.
            WHelper.AddToSaveSystemParamValueField(p, KEY_FONTSIZE_LARGE, FontSizeLarge.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(p, KEY_FONTSIZE_NORMAL, FontSizeNormal.ToString(), "", "WCATS");
            WHelper.AddToSaveSystemParamValueField(p, KEY_FONTSIZE_SMALL, FontSizeSmall.ToString(), "", "WCATS");
            // All ten entries are sent together in a single call once the list is complete.
            WHelper.SaveSystemParamValueField(p, false, false, 5000, true, null);
        }

        /// <summary>
        /// 恢复参数
        /// </summary>
        public void RestoreParas()
        {
            // The values restored are whatever the shared dictionary holds at the moment of this
            // call.
            var paras = GlobalHelper.GetInstance().GlobalSystemParam;
            AutoLockApp = paras.ContainsKey(KEY_AUTOLOCK_APP) ? paras[KEY_AUTOLOCK_APP].ToBooleanFromIntStr() : false;
            // A missing key takes the literal after the colon, which is 5 for the timeout. A
            // present key goes through ToInt(-1) instead, so a stored value and a missing one
            // follow different paths.
            AutoLockTimeout = paras.ContainsKey(KEY_AUTOLOCK_TIMEOUT) ? paras[KEY_AUTOLOCK_TIMEOUT].ToInt(-1) : 5;
            OptionsInitialLayout = paras.ContainsKey(KEY_INITIAL_LAYOUT) ? paras[KEY_INITIAL_LAYOUT].ToInt(-1) : 0;
            OptionsFontSize = paras.ContainsKey(KEY_SP_REPORT_FONT_SIZE) ? paras[KEY_SP_REPORT_FONT_SIZE].ToInt(-1) : 1;
            SPSoundEnabled = paras.ContainsKey(KEY_SP_SOUND_ENABLE) ? paras[KEY_SP_SOUND_ENABLE].ToBooleanFromIntStr() : false;
            TradeSoundEnabled = paras.ContainsKey(KEY_TRADE_SOUND_ENABLE) ? paras[KEY_TRADE_SOUND_ENABLE].ToBooleanFromIntStr() : false;
            SellBuyColorType = paras.ContainsKey(KEY_SELL_BUY_COLOR) ? paras[KEY_SELL_BUY_COLOR].ToInt(-1) : 0;
            // The font sizes use float.Parse rather than a defaulting helper. A stored value that
            // is not a number therefore throws here instead of falling back to 12, 10 or 8. By
            // then the properties assigned above already hold their restored values.
            FontSizeLarge = paras.ContainsKey(KEY_FONTSIZE_LARGE) ? float.Parse(paras[KEY_FONTSIZE_LARGE]) : 12.0F;
            FontSizeNormal = paras.ContainsKey(KEY_FONTSIZE_NORMAL) ? float.Parse(paras[KEY_FONTSIZE_NORMAL]) : 10.0F;
            FontSizeSmall = paras.ContainsKey(KEY_FONTSIZE_SMALL) ? float.Parse(paras[KEY_FONTSIZE_SMALL]) : 8.0F; 
        }
    }
}
