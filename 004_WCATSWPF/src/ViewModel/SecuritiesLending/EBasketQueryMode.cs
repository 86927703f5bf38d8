namespace WCATSWPF.ViewModel.SecuritiesLending
{
	/// <summary>
	/// 篮子查询模式
	/// </summary>
	public class EBasketQueryMode
	{
		/// <summary>
		/// 所有篮子
		/// </summary>
		public const string AllBasket = "0";
		/// <summary>
		/// 指定单一篮子
		/// </summary>
		public const string SingleBasket = "1";
	}
}
