namespace WCATSWPF.ViewModel.Strategy.GridTrade
{
	/// <summary>
	/// Only Account has an explicit value. The others follow from it, so the column order is fixed
	/// by declaration order.
	/// </summary>
	public enum GridTradeCSVLineFields
	{
		Account = 0, //账号
		Symbol, //标的证券代码
		BenchmarkPrice, //基准价格
		UpSpreadPrice, //上挂单距离
		DownSpreadPrice, //下挂单距离
		UpLimtePrice, //上限价格
		DownLimitePrice, //下限价格
		SingleQty, //单次报单数量
		MaxBuyQty, // 买入数量上限
		MaxSellQty, //卖出数量上限
		MaxNetQty, // 净持仓上限数量
		IsPostOrderFirst, //网格后置
		IsAcrossDay //跨日持续运行
	}
}
