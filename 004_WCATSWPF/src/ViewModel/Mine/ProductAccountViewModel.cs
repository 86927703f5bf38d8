/*
 * A plain data holder for one product account's id, short name, account type and account, with no
 * change notification on these properties.
 */
using System;

using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Mine
{
	/// <summary>
	/// 产品账户明细模型
	/// </summary>
	public class ProductAccountViewModel : BaseViewModel
	{

		public ProductAccountViewModel()
		{
		}
		#region Properties
		public String ProductId
		{
			get;
			set;
		}
		public String ProductShortName
		{
			get;
			set;
		}
		public String AcctType
		{
			get;
			set;
		}
		public String Acct
		{
			get;
			set;
		}
		#endregion
	}
}
