/*
 * Decides whether one strategy type's entry is visible and enabled. Types in the Special list
 * always pass; every other type is mapped to a function id, and FuncPrivilegeConst checks that
 * id's privilege.
 */
using CATSBizManager_CSharp;
using System.Linq;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy
{
	/// <summary> 复杂交易模块的权限。</summary>
	public class StrategyPrivileges : IPrivileges

	{
		private static readonly StrategyType[] Special = new StrategyType[]
		{
		};

		public StrategyType StrategyType { get; set; }

		public StrategyPrivileges(StrategyType type)
		{
			this.StrategyType = type;
		}

		public string FunctionId
		{
			get
			{
				try
				{
					return StrategyInstanceViewModel.GetStrategyTypePrivilegesFunctionID(StrategyType);
				}
				catch (System.ArgumentException)
				{
				}
				// A type the lookup rejects with an ArgumentException yields an empty id here
				// instead of letting the exception escape to the caller.
				return "";
			}
		}

		public bool IsVisible
		{
			get
			{
				if (IsSpecialStrategy)
					return true;
				return FuncPrivilegeConst.IsVisible(FunctionId);
			}
		}


		private bool IsSpecialStrategy
		{
			get
			{
				return Special.Contains(StrategyType);
			}
		}

		public bool IsEnable
		{
			get
			{
				if (IsSpecialStrategy)
					return true;
				return FuncPrivilegeConst.IsEnabled(FunctionId);
			}
		}
	}
}
