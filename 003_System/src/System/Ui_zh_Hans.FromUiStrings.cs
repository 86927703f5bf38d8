// The keys of Ui.resx that the other designer classes (UiStrings) hold and WCATSWPF reads
// from Ui_zh_Hans (under the names Res, Ui, Resources...): the same texts, through its ResourceManager.
namespace System {
    public partial class Ui_zh_Hans {
        /// <summary>
        /// Each property asks ResourceManager for its key under resourceCulture on every read. A
        /// null resourceCulture makes ResourceManager use the current UI culture, and it returns
        /// null when no resource set, including the fallback, holds the key.
        /// </summary>
        public static string Res_AbnormalInformation => ResourceManager.GetString("Res_AbnormalInformation", resourceCulture);
        public static string Res_AbnormalSituationOccurredOnTheFlowOfHandlingClientTrade => ResourceManager.GetString("Res_AbnormalSituationOccurredOnTheFlowOfHandlingClientTrade", resourceCulture);
        public static string Res_AbsoluteValue1OffsetScale2 => ResourceManager.GetString("Res_AbsoluteValue1OffsetScale2", resourceCulture);
        public static string Res_Account => ResourceManager.GetString("Res_Account", resourceCulture);
        public static string Res_AccountNo => ResourceManager.GetString("Res_AccountNo", resourceCulture);
        public static string Res_AccountNotLoggedIn => ResourceManager.GetString("Res_AccountNotLoggedIn", resourceCulture);
        public static string Res_Add => ResourceManager.GetString("Res_Add", resourceCulture);
        /// <summary>
        /// The key passed is always the property's own name, so adding a key here means adding a
        /// property with the same name and literal.
        /// </summary>
        public static string Res_LocalTickBacktesting => ResourceManager.GetString("Res_LocalTickBacktesting", resourceCulture);
        public static string Res_LocalTickLiveTrading => ResourceManager.GetString("Res_LocalTickLiveTrading", resourceCulture);
        public static string Res_LoginError => ResourceManager.GetString("Res_LoginError", resourceCulture);
        public static string Res_LongHeadKaiping => ResourceManager.GetString("Res_LongHeadKaiping", resourceCulture);
        public static string Res_MarginBuy => ResourceManager.GetString("Res_MarginBuy", resourceCulture);
        public static string Res_MarginTransferFailed => ResourceManager.GetString("Res_MarginTransferFailed", resourceCulture);
        public static string Res_MarginTransferSuccessful => ResourceManager.GetString("Res_MarginTransferSuccessful", resourceCulture);
        /// <summary>
        /// The suffix is part of the key string; the lookup uses the whole literal.
        /// </summary>
        public static string Res_MaximumCallback_ZuiDaHuiDiao => ResourceManager.GetString("Res_MaximumCallback_ZuiDaHuiDiao", resourceCulture);
    }
}
