namespace WCATSWPF.ViewModel.SecuritiesLending
{
	/// <summary>
	/// 状态
	/// </summary>
	public class EAppStatus
	{
		/// <summary>
		/// 全部
		/// </summary>
		public const string All = "A";
		/// <summary>
		/// 等待确认
		/// </summary>
		public const string WaitConfirm = "W";
		/// <summary>
		/// 处理中
		/// </summary>
		public const string Processing = "P";
		/// <summary>
		/// 已确认
		/// </summary>
		public const string Confirmed = "V";
		/// <summary>
		/// 已撤单
		/// </summary>
		public const string Canceled = "6";
		/// <summary>
		/// 拒绝
		/// </summary>
		public const string Rejected = "2";
		/// <summary>
		/// 部分成功部分撤单
		/// </summary>
		public const string PartSucceedPartCanceled = "8";
		/// <summary>
		/// 撤单审核
		/// </summary>
		public const string ReCancel = "C";
	}
}
