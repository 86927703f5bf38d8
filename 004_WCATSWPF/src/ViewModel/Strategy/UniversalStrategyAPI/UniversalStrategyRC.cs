/*
 * Reads the account's auto-scan setting once, at construction. IsAutoScanEnable is true only when
 * the setting value is exactly "1", and null or empty gives false.
 */
using WCATSWPF.Helper;
using WCATSWPF.Const;
namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
	public class UniversalStrategyRC
	{
		public bool IsAutoScanEnable { get; private set; }

		public UniversalStrategyRC(string acctType, string acct)
		{
			IsAutoScanEnable = GetIsAutoScanEnable(acctType, acct);
		}

		private bool GetIsAutoScanEnable(string acctType, string acct)
		{
			return AcctParamHelper.GetInstance().GetParam(x =>
			{
				return !string.IsNullOrEmpty(x) ? x == "1" : false;
			}, SettingConst.UniversalStrategy_AutoScanOrderEnable, acctType, acct);
		}
	}
}
