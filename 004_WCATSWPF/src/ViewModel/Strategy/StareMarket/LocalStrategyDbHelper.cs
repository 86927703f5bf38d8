using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    /// <summary>
    /// The local stare-market database (PathService.StrategyDbFileName): one Instance table holds
    /// the buy tasks (Level0), their rules (Level1) and the per-account orders of each rule
    /// (Level2), linked by ParentInstanceId, and the sell records. Rows of the logged-in CATS
    /// account only are read; removing marks rows IsDelete. One connection, used under a lock.
    /// </summary>
    public class LocalStrategyDbHelper
    {
        public const string BuyInstanceType = "StareMarketBuy";
        public const string SellInstanceType = "StareMarketSell";

        private static readonly Lazy<LocalStrategyDbHelper> _Singleton = new Lazy<LocalStrategyDbHelper>(() => new LocalStrategyDbHelper(Helpers.PathService.StrategyDbFileName));
        public static LocalStrategyDbHelper Singleton => _Singleton.Value;

        private readonly object _Lock = new object();
        private readonly string _FileName;
        private SqliteConnection _Connection;

        public LocalStrategyDbHelper(string fileName)
        {
            _FileName = fileName;
        }

        /// <summary>
        /// The plain copy that Decryption writes beside the database.
        /// </summary>
        public string DecryptionFileName => Path.Combine(Path.GetDirectoryName(_FileName) ?? "", Path.GetFileNameWithoutExtension(_FileName) + "_decryption" + Path.GetExtension(_FileName));

        private SqliteConnection Connection
        {
            get
            {
                if (_Connection == null)
                {
                    SqliteHelper.CreateFile(_FileName);
                    var c = SqliteHelper.Open(_FileName);
                    if (!c.IsTableExists<StareMarketInstanceDbBuyEntry>())
                    {
                        c.CreateTable<StareMarketInstanceDbBuyEntry>();
                    }
                    _Connection = c;
                }
                return _Connection;
            }
        }

        private static string CatsAccount => CATSAdapter.CATSAccountInfoAdapter.GetCATSAccountInfo()?.CatsAccount ?? string.Empty;

        #region 读取

        /// <summary>
        /// The undeleted rows of one instance type of the logged-in account, oldest first.
        /// </summary>
        private List<T> Load<T>(string instanceType) where T : InstanceEntry, new()
        {
            var e = new T { InstanceType = instanceType, CatsAccount = CatsAccount, IsDelete = false };
            var exp = SqliteHelper.From<T>(SqlExp.New()).Where(() => e.InstanceType, () => e.CatsAccount, () => e.IsDelete).OrderBy(() => e.Id);
            lock (_Lock)
            {
                return Connection.Map<T>(exp).ToList();
            }
        }

        /// <summary>
        /// Rebuilds the buy tasks: each Level0 row with its rules and their orders becomes a
        /// BuyInstance with its children, added to the view model's list in that order.
        /// </summary>
        public void LoadStareMarketStrategy(BuyViewModel vm)
        {
            var entries = Load<StareMarketInstanceDbBuyEntry>(BuyInstanceType);
            var byParent = entries.Where(p => !string.IsNullOrEmpty(p.ParentInstanceId)).ToLookup(p => p.ParentInstanceId);
            foreach (var entry in entries)
            {
                entry.Children = byParent[entry.InstanceId].ToList();
            }
            foreach (var entry in entries.Where(p => (InstanceLevel)p.InstanceSubType == InstanceLevel.Level0))
            {
                try
                {
                    var instance = new BuyInstance
                    {
                        InstanceId = entry.InstanceId,
                        DbEntry = entry,
                    };
                    instance.Param = ((BuyDataEntry)entry.UpdateObj()).Param;
                    instance.AddChildrenByDb(entry);
                    instance.UpdateParentProgress();
                    vm.Items.Add(instance);
                    foreach (var item in instance.Children)
                    {
                        vm.Items.Add(item);
                    }
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(Const.LogLevel.Error, $"LoadStareMarketStrategy {entry.InstanceId}: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Gives each account and symbol its sell instance with its records, latest first.
        /// </summary>
        public void LoadStareMarketSellStrategy(SellViewModel vm)
        {
            var entries = Load<StareMarketInstanceDbSellEntry>(SellInstanceType);
            foreach (var group in entries.GroupBy(p => p, InstanceEntry.AccountSymbolComparer))
            {
                var list = group.Reverse().ToList();
                vm.AddInstance(list[0], list);
            }
        }

        /// <summary>
        /// The amount of the buy orders sent today (quantity times price of the submitted and
        /// filled orders), for the opening-ratio check.
        /// </summary>
        public double GetOrderAmountToday()
        {
            lock (_Lock)
            {
                using var cmd = Connection.CreateCommand();
                cmd.CommandText = $"select sum(Qty * Price) from {InstanceEntry.TabName} where InstanceType = @type and CatsAccount = @cats and IsDelete = 0 and OrderTime >= @today and State in (@submitted, @succeed)";
                cmd.Parameters.AddWithValue("@type", BuyInstanceType);
                cmd.Parameters.AddWithValue("@cats", CatsAccount);
                cmd.Parameters.AddWithValue("@today", DateTime.Today);
                cmd.Parameters.AddWithValue("@submitted", (int)StrategyDbStatus.Submitted);
                cmd.Parameters.AddWithValue("@succeed", (int)StrategyDbStatus.Succeed);
                var v = cmd.ExecuteScalar();
                return v == null || v == DBNull.Value ? 0 : Convert.ToDouble(v);
            }
        }

        #endregion

        #region 新建

        /// <summary>
        /// The rows of a new buy task: the task, one rule row per cost-dilution rule, and under each
        /// rule one order row per account, whose amount is the rule's amount shared by the
        /// accounts' assets.
        /// </summary>
        public static StareMarketInstanceDbBuyEntry GetDbEntry(BuyInstance instance)
        {
            var param = instance.Param;
            var entry = new StareMarketInstanceDbBuyEntry();
            entry.Init();
            entry.InstanceSubType = (int)InstanceLevel.Level0;
            entry.InstanceId = instance.InstanceId;
            entry.Symbol = param.Symbol;
            entry.Amount = param.PrePurchaseAmount;
            entry.InstanceData = new BuyDataEntry { Param = param };
            entry.UpdateDb();

            var assets = param.Assets ?? new List<AccountEntry>();
            var total = assets.Sum(p => p.AccountAsset);
            foreach (var rule in param.CostDilutionEntry.Rules)
            {
                var entry1 = new StareMarketInstanceDbBuyEntry();
                entry1.Init();
                entry1.InstanceSubType = (int)InstanceLevel.Level1;
                entry1.InstanceId = rule.InstanceID;
                entry1.ParentInstanceId = entry.InstanceId;
                entry1.Symbol = param.Symbol;
                entry1.Amount = rule.PrePurchaseAmount;
                foreach (var asset in assets)
                {
                    var entry2 = new StareMarketInstanceDbBuyEntry();
                    entry2.Init();
                    entry2.InstanceSubType = (int)InstanceLevel.Level2;
                    entry2.InstanceId = Helpers.GetGuidn();
                    entry2.ParentInstanceId = entry1.InstanceId;
                    entry2.Symbol = param.Symbol;
                    entry2.Account = asset.Account;
                    entry2.AccountType = asset.AccountType;
                    entry2.Amount = total > 0 ? rule.PrePurchaseAmount * asset.AccountAsset / total : 0;
                    entry1.Children.Add(entry2);
                }
                entry.Children.Add(entry1);
            }
            return entry;
        }

        /// <summary>
        /// Saves a buy task with its rules and orders (a row with the same InstanceId is replaced).
        /// </summary>
        public void TryAdd(BuyInstance instance)
        {
            var entries = new List<InstanceEntry>();
            void Walk(StareMarketInstanceDbBuyEntry e)
            {
                entries.Add(e);
                foreach (var c in e.Children)
                {
                    Walk(c);
                }
            }
            Walk(instance.DbEntry);
            TryAdd(entries.ToArray());
        }

        /// <summary>
        /// Saves the current record of each sell instance.
        /// </summary>
        public void TryAdd(params SellInstance[] instances)
        {
            TryAdd(instances.Select(p => p.DbEntry).Where(p => p != null).ToArray());
        }

        /// <summary>
        /// Inserts the rows, or replaces the row with the same InstanceId; each entry gets the id
        /// of its row.
        /// </summary>
        public void TryAdd(params InstanceEntry[] entries)
        {
            lock (_Lock)
            {
                Connection.SaveTransaction(c =>
                {
                    foreach (var entry in entries)
                    {
                        c.Insert<InstanceEntry>(entry, InstanceEntry.TabName);
                    }
                });
            }
        }

        #endregion

        #region 修改

        public void Update(params SqlExp[] exps)
        {
            lock (_Lock)
            {
                Connection.SaveTransaction(c =>
                {
                    foreach (var exp in exps.Where(p => p != null))
                    {
                        c.UpdateEx(exp);
                    }
                });
            }
        }

        /// <summary>
        /// Sets a task and the given rules of it to state (starting a task).
        /// </summary>
        public void UpdateLeve0(StareMarketInstanceDbBuyEntry entry, StrategyDbStatus state, List<string> instanceIds)
        {
            var now = DateTime.Now;
            entry.StateProxy = state;
            entry.UpdateTime = now;
            var exps = new List<SqlExp>
            {
                SqliteHelper.From<StareMarketInstanceDbBuyEntry>(SqlExp.New()).Set(() => entry.State, () => entry.UpdateTime).Where(() => entry.Id)
            };
            foreach (var child in entry.Children.Where(p => instanceIds.Contains(p.InstanceId)))
            {
                child.StateProxy = state;
                child.UpdateTime = now;
                exps.Add(SqliteHelper.From<StareMarketInstanceDbBuyEntry>(SqlExp.New()).Set(() => child.State, () => child.UpdateTime).Where(() => child.Id));
            }
            Update(exps.ToArray());
        }

        /// <summary>
        /// Saves rules after an order round, with their order rows.
        /// </summary>
        public void UpdateLevel1(IEnumerable<StareMarketInstanceDbBuyEntry> entries)
        {
            var list = new List<InstanceEntry>();
            foreach (var entry in entries.Where(p => p != null))
            {
                entry.UpdateDb();
                list.Add(entry);
                foreach (var child in entry.Children)
                {
                    child.UpdateDb();
                    list.Add(child);
                }
            }
            TryAdd(list.ToArray());
        }

        /// <summary>
        /// Marks the rows and the rows under them deleted.
        /// </summary>
        public void Remove(params StareMarketInstanceDbBuyEntry[] entries)
        {
            var exps = new List<SqlExp>();
            void Walk(StareMarketInstanceDbBuyEntry e)
            {
                e.IsDelete = true;
                e.UpdateTime = DateTime.Now;
                exps.Add(SqliteHelper.From<StareMarketInstanceDbBuyEntry>(SqlExp.New()).Set(() => e.IsDelete, () => e.UpdateTime).Where(() => e.Id));
                foreach (var c in e.Children)
                {
                    Walk(c);
                }
            }
            foreach (var entry in entries.Where(p => p != null))
            {
                Walk(entry);
            }
            Update(exps.ToArray());
        }

        #endregion

        #region 测试

        /// <summary>
        /// Writes a plain copy of the database beside it (DecryptionFileName). The database is
        /// opened without a password: the program names no key for it.
        /// </summary>
        public void Decryption()
        {
            lock (_Lock)
            {
                var target = DecryptionFileName;
                if (File.Exists(target))
                {
                    File.Delete(target);
                }
                using var cmd = Connection.CreateCommand();
                cmd.CommandText = "VACUUM INTO @file";
                cmd.Parameters.AddWithValue("@file", target);
                cmd.ExecuteNonQuery();
            }
        }

        public void DeleteDecryption()
        {
            var target = DecryptionFileName;
            if (File.Exists(target))
            {
                SqliteConnection.ClearAllPools();
                File.Delete(target);
            }
        }

        #endregion
    }
}
