namespace WCATSWPF.ViewModel.SecuritiesLending
{
	/// <summary>
	/// 券商资格
	/// </summary>
	public class QualificationType
	{
		/// <summary>
		/// 未获得
		/// </summary>
		public const string No = "0";
		/// <summary>
		/// 已获得
		/// </summary>
		public const string Yes = "1";
	}
}
