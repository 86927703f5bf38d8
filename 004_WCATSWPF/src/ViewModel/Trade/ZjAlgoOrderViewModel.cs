/*
 * An order view model that submits an algorithm instance instead of a priced order.
 * SetAlgoTypeParam builds AlgoParam for one algorithm key, filters the default view of available
 * algorithms down to that key and, for ZJTWAP6 and ZJVOL6, limits the input parameters to six
 * named ones. Submit copies the account, symbol, side and amount into a new AlgoInstanceViewModel
 * along with a copy of the parameters, registers it with the strategy factory, starts it through
 * its operation command and reports completion.
 */
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Trade
{
	/// <summary>
	/// 算法订单,类型Key已经写死
	/// </summary>
	public class ZjAlgoOrderViewModel : OrderViewModel
	{
		public AlgoParamViewModel AlgoParam { get; set; }
		/// <summary>
		/// Submit reads AlgoParam, so this must run first. Each call replaces AlgoParam with a
		/// fresh instance.
		/// </summary>
		public void SetAlgoTypeParam(string algokey)
		{
			AlgoParam = new AlgoParamViewModel();
            // The filter is set on the default collection view of AlgoInfoSource, so any binding
            // that uses that default view shows only the chosen algorithm.
            System.Windows.Data.CollectionViewSource.GetDefaultView(AlgoParam.AlgoInfoSource).Filter = delegate (object item)
            {
                ModelAlgoInfo modelAlgoInfo = item as ModelAlgoInfo;
                return modelAlgoInfo.Key == algokey;
            };

			AlgoParam.SelectAlgoByID(algokey, false);
            // Other keys keep every input parameter of the selected algorithm.
            switch (algokey)
			{
				case "ZJTWAP6":
				case "ZJVOL6":
					AlgoParam.FilterInpuParams(algokey, new List<string> {
						"beginTime",
						"endTime",
						"limitPrice",
						"aggressiveLevel",
						"maxRate",
						"minAmount"
					});
					break;
			}
		}

		public override bool IsNeedPriceValue()
		{
			// This returns false, so the order does not ask for a price value.
			return false;
		}

		protected override bool Submit()
		{
			AlgoInstanceViewModel algoInstanceViewModel = new AlgoInstanceViewModel();
			algoInstanceViewModel.Account = base.Account;
			algoInstanceViewModel.AccountType = base.AcctType;
			algoInstanceViewModel.SymbolFull = base.Symbol;
			algoInstanceViewModel.TradeSide = base.TradeSide;
			// The amount is truncated toward zero; for example, 100.9 becomes a target of 100.
			algoInstanceViewModel.TargetQty = (long)base.AmountValue;
			algoInstanceViewModel.AlgoParam = new AlgoParamViewModel();
			CopyAlgoParam(AlgoParam, algoInstanceViewModel.AlgoParam);
			StrategyViewModelFactory.GetInstance().AddStrategy(algoInstanceViewModel);
			// The instance is added to the factory first and then started through its operation
			// command with no parameter.
			algoInstanceViewModel.OperationCommand.Execute(null);
			SubComplete(null, ResourcesHelper.GetResource("Res_TheAlgorithmHasBeenStartedPleaseCheckTheExecutionOfTheAlgorithm"));
			return true;
		}

		/// <summary>
		/// This builds a fresh parameter set for the same algorithm and replaces each default
		/// parameter with the source parameter of the same name. The target then receives copies of
		/// that merged list. Replaced parameters are appended at the end, so defaults [a, b, c]
		/// with source [b] end up as [a, c, b].
		/// </summary>
		private void CopyAlgoParam(AlgoParamViewModel source, AlgoParamViewModel target)
		{
			AlgoParamViewModel algoParamViewModel = new AlgoParamViewModel();
			algoParamViewModel.SelectAlgoByID(source.AlgoId);
			if (source.InputParam != null && source.InputParam.Count > 0)
			{
				foreach (BaseAlgoParam sourceitem in source.InputParam)
				{
					if (algoParamViewModel.InputParam.First((BaseAlgoParam a) => a.ParamName == sourceitem.ParamName) != null)
					{
						algoParamViewModel.InputParam.Remove(algoParamViewModel.InputParam.First((BaseAlgoParam a) => a.ParamName == sourceitem.ParamName));
						algoParamViewModel.InputParam.Add(sourceitem);
					}
				}
			}
			target.SelectAlgoByID(source.AlgoId);
			// The target's own parameters are cleared first, so it ends up with only the merged
			// copies.
			target.InputParam.Clear();
			target.InputParam.AddRange(algoParamViewModel.InputParam.Select((BaseAlgoParam x) => x.Copy()).ToList());
		}
	}
}
