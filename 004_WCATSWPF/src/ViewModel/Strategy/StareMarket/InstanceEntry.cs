/*
 * Abstract base for strategy instance rows stored in the shared Instance table, carrying account,
 * symbol, order figures, state and a JSON Data column. Subclasses turn Data into a typed
 * InstanceData object through UpdateObj. UpdateDb serializes InstanceData back into Data and
 * stamps UpdateTime before saving. Init fills CatsAccount from the current CATS account info, and
 * a nested comparer treats two rows as the same position when account, account type and symbol
 * match.
 */
using System;
using System.Collections.Generic;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    /// <summary>
    /// 实例化条目(基类)
    /// </summary>
    public abstract class InstanceEntry : Contracts.IDbEntry
    {
        /// <summary>
        /// Subclasses pass this table name to their DbTable attributes, so buy and sell rows share
        /// one table and are told apart by InstanceType.
        /// </summary>
        public const string TabName = "Instance";

        public abstract object UpdateObj();

        #region KVP
        public InstanceEntry()
        {
            this.CreateTime = System.DateTime.Now;
            this.UpdateTime = System.DateTime.Now;
        }

        [Helper.DbColumn(IsPrimary = true)]
        public long Id { get; set; } = -1;
        [Helper.DbColumn(IsRequired_ = true)]
        public string CatsAccount { get; set; }//账户Id
        /// <summary> 账户 (CATS账户) </summary>
        [Helper.DbColumn]
        public string Account { get; set; } = System.String.Empty;
        /// <summary> 账户类型 (CATS账户对应券商账户的类型) </summary>
        [Helper.DbColumn]
        public string AccountType { get; set; } = System.String.Empty;

        [Helper.DbColumn]
        public string Symbol { get; set; }
        [Helper.DbColumn]
        public double Amount { get; set; }
        [Helper.DbColumn]
        public double Qty { get; set; }
        [Helper.DbColumn]
        public double Price { get; set; }

        [Helper.DbColumn]
        public int State { get; set; }
        /// <summary>
        /// Typed view over State; it has no DbColumn attribute, so only the integer State is
        /// stored.
        /// </summary>
        public StrategyDbStatus StateProxy { get => (StrategyDbStatus)State; set => State = (int)value; }

        [Helper.DbColumn]
        public string ErrorMsg { get; set; }

        [Helper.DbColumn(IsRequired_ = true)]
        public string InstanceType { get; set; }

        [Helper.DbColumn]
        public int InstanceSubType { get; set; }

        [Helper.DbColumn]
        public string Name { get; set; } = null;
        /// <summary>
        /// InstanceId is marked both unique and required.
        /// </summary>
        [Helper.DbColumn(IsUnique = true, IsRequired_ = true)]
        public string InstanceId { get; set; } = null;
        /// <summary> 父级实例Id </summary>
        [Helper.DbColumn]
        public string ParentInstanceId { get; set; } = null;
        [Helper.DbColumn]
        public bool IsDelete { get; set; } = false;
        [Helper.DbColumn]
        public string Data { get; set; } = null;
        [Helper.DbColumn]
        public DateTime CreateTime { get; set; }

        [Helper.DbColumn]
        public DateTime? OrderTime { get; set; }

        [Helper.DbColumn]
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// Not a column: it is the deserialized form of Data and reaches the database only through
        /// UpdateDb.
        /// </summary>
        public object InstanceData { get; set; }

        #endregion

        /// <summary>
        /// 更新数据库
        /// </summary>
        public virtual void UpdateDb()
        {
            // A null InstanceData leaves Data as it was rather than clearing it.
            if (InstanceData != null)
            {
                Data = Common.Helpers.JsonSerializeObject(InstanceData);
            }
            this.UpdateTime = System.DateTime.Now;
        }
        /// <summary>
        /// 解析成帐户和类型
        /// </summary>
        /// <returns></returns>
        internal string GetAccountSymbolString()
        {
            // For example, Account A1, AccountType T and Symbol S give "Account: A1, AccountType:
            // T, Symbol: S".
            return $"{nameof(Account)}: {Account}, {nameof(AccountType)}: {AccountType}, {nameof(Symbol)}: {Symbol}";
        }


        public virtual void Init()
        {
            Mine.CATSAccountInfoViewModel cats = CATSAdapter.CATSAccountInfoAdapter.GetCATSAccountInfo();
            CatsAccount = cats.CatsAccount;
            // Init resets CreateTime to now, replacing the constructor's stamp, but leaves
            // UpdateTime alone.
            this.CreateTime = System.DateTime.Now;
        }

        public override string ToString()
        {
            return $"{StateProxy.GetCustomAttributeDescriptionEx()}:[{Account},{AccountType}] Symbol={Symbol},Price={Price},Amount={Amount},Qty={Qty},OrderTime={OrderTime},Data={Data},ErrorMsg={ErrorMsg}";
        }
        /// <summary> (账户和类型 & Symbol ) (通过账户代码,账户类型和Symbol判断是否相同) </summary>
        public static System.Collections.Generic.IEqualityComparer<InstanceEntry> AccountSymbolComparer { get; } = new InstanceEntryEqualityComparer();
        /// <summary> 账户和类型 & Symbol ) (通过账户代码,账户类型和Symbol判断是否相同) </summary>
        sealed class InstanceEntryEqualityComparer : System.Collections.Generic.IEqualityComparer<InstanceEntry>
        {
            /// <summary>
            /// Two rows match by symbol, account and account type only when both are non-null and
            /// of the same runtime type. Otherwise reference equality decides, so two nulls match
            /// and a buy row never equals a sell row.
            /// </summary>
            public bool Equals(InstanceEntry x, InstanceEntry y) => !(x is null) && !(y is null) && x.GetType() == y.GetType() ? x.Symbol == y.Symbol && x.Account == y.Account && x.AccountType == y.AccountType : ReferenceEquals(x, y);

            /// <summary>
            /// Multiplication binds tighter than XOR, so the hash is ((Symbol*397 ^ Account)*397) ^
            /// AccountType, built from the same three fields as Equals.
            /// </summary>
            public int GetHashCode(InstanceEntry obj) => ((obj.Symbol.GetHashCode() * 397) ^ obj.Account.GetHashCode()) * 397 ^ obj.AccountType.GetHashCode();
        }

    }
}
