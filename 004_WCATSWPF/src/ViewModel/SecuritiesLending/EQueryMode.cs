namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 查询方式
	/// A：全部
	/// 1：证券
	/// 3：篮子
    /// </summary>
    public class EQueryMode
    {
		/// <summary>
		/// "A" means all, unlike the empty-string "all" key used by the filter helpers.
		/// </summary>
		public const string All = "A";
        public const string Stock = "1";
        public const string Basket = "3";
    }
}
