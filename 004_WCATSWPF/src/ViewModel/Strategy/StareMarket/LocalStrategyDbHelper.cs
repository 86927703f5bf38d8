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
    /// The stare-market strategies' local store: one SQLite table (InstanceEntry.TabName) in
    /// PathService.StrategyDbFileName holds the buy tasks (Level0), their rules (Level1) and the
    /// per-account orders of each rule (Level2), and the sell entries, each row tied to its parent
    /// by ParentInstanceId and to the signed-in CATS account. Rows are never deleted: a removed task
    /// is marked IsDelete.
    /// </summary>
    public class LocalStrategyDbHelper
    {
        public static LocalStrategyDbHelper Singleton { get; } = new LocalStrategyDbHelper();

        private const string BuyType = "StareMarketBuy";
        private const string SellType = "StareMarketSell";

        private readonly object _lock = new object();

        private static string DbFile => Helpers.PathService.StrategyDbFileName;

        /// <summary>The plain copy Decryption writes beside the database.</summary>
        private static string DecryptionFile => Path.ChangeExtension(DbFile, ".decryption.db");

        private SqliteConnection Open()
        {
            SqliteHelper.CreateFile(DbFile);
            var connection = SqliteHelper.Open(DbFile);
            if (!connection.IsTableExists<StareMarketInstanceDbBuyEntry>())
            {
                connection.CreateTable<StareMarketInstanceDbBuyEntry>();
            }
            return connection;
        }

        /// <summary>
        /// The buy entry of a new task (Level0, its parameters as data) with one Level1 entry per
        /// cost-dilution rule and, under each rule, one Level2 entry per account of the task holding
        /// the rule's pre-purchase amount. Nothing is saved here (TryAdd does).
        /// </summary>
        public static StareMarketInstanceDbBuyEntry GetDbEntry(BuyInstance instance)
        {
            var param = instance.Param;
            var level0 = NewBuyEntry(InstanceLevel.Level0, instance.InstanceId, null, param.Symbol, instance.AccountType, instance.Account);
            level0.InstanceData = new BuyDataEntry { Param = param };
            foreach (var rule in param.CostDilutionEntry.Rules)
            {
                var level1 = NewBuyEntry(InstanceLevel.Level1, rule.InstanceID, level0.InstanceId, param.Symbol, instance.AccountType, instance.Account);
                foreach (var asset in param.Assets)
                {
                    var level2 = NewBuyEntry(InstanceLevel.Level2, Helpers.GetGuidn(), level1.InstanceId, param.Symbol, asset.AccountType, asset.Account);
                    level2.Amount = rule.PrePurchaseAmount;
                    level1.Children.Add(level2);
                }
                level0.Children.Add(level1);
            }
            return level0;
        }

        private static StareMarketInstanceDbBuyEntry NewBuyEntry(InstanceLevel level, string instanceId, string parentId, string symbol, string accountType, string account)
        {
            var entry = new StareMarketInstanceDbBuyEntry();
            entry.Init();
            entry.InstanceSubType = (int)level;
            entry.InstanceId = instanceId;
            entry.ParentInstanceId = parentId;
            entry.Symbol = symbol;
            entry.AccountType = accountType ?? string.Empty;
            entry.Account = account ?? string.Empty;
            entry.StateProxy = StrategyDbStatus.Ready;
            return entry;
        }

        /// <summary>Saves a new buy task with its rules and their orders.</summary>
        public void TryAdd(BuyInstance instance)
        {
            TryAdd(Flatten(instance.DbEntry).ToArray());
        }

        /// <summary>Saves the current entry of each sell instance.</summary>
        public void TryAdd(params SellInstance[] instances)
        {
            TryAdd(instances.Select(p => p.DbEntry).Where(p => p != null).ToArray());
        }

        /// <summary>
        /// Inserts the entries not saved yet (Id still SqliteHelper.InvalidateId); saved ones are
        /// left as they are. Each insert gives the entry its row id.
        /// </summary>
        public void TryAdd(params InstanceEntry[] entries)
        {
            lock (_lock)
            {
                using var connection = Open();
                connection.SaveTransaction(db =>
                {
                    foreach (var entry in entries.Where(p => p != null && p.Id == SqliteHelper.InvalidateId))
                    {
                        entry.UpdateDb();
                        if (entry is StareMarketInstanceDbSellEntry sell)
                        {
                            db.Insert(sell, InstanceEntry.TabName);
                        }
                        else
                        {
                            db.Insert((StareMarketInstanceDbBuyEntry)entry, InstanceEntry.TabName);
                        }
                    }
                });
            }
        }

        /// <summary>Runs the updates (SqliteHelper.From(...).Set(...).Where(...)) in one transaction.</summary>
        public void Update(params SqlExp[] updates)
        {
            lock (_lock)
            {
                using var connection = Open();
                connection.SaveTransaction(db =>
                {
                    foreach (var update in updates.Where(p => p != null))
                    {
                        db.UpdateEx(update);
                    }
                });
            }
        }

        /// <summary>Marks the tasks or rules, with everything under them, as deleted.</summary>
        public void Remove(params StareMarketInstanceDbBuyEntry[] entries)
        {
            var updates = new List<SqlExp>();
            foreach (var entry in entries.Where(p => p != null).SelectMany(Flatten))
            {
                entry.IsDelete = true;
                entry.UpdateTime = DateTime.Now;
                updates.Add(SqliteHelper.From<StareMarketInstanceDbBuyEntry>(SqlExp.New()).Set(() => entry.IsDelete, () => entry.UpdateTime).Where(() => entry.Id));
            }
            Update(updates.ToArray());
        }

        /// <summary>
        /// A task starts: the task entry and the rules with the given instance IDs take the state.
        /// </summary>
        public void UpdateLeve0(StareMarketInstanceDbBuyEntry level0, StrategyDbStatus state, List<string> instanceIds)
        {
            var changed = new List<StareMarketInstanceDbBuyEntry> { level0 };
            changed.AddRange(level0.Children.Where(p => instanceIds.Contains(p.InstanceId)));
            var updates = new List<SqlExp>();
            foreach (var entry in changed)
            {
                entry.StateProxy = state;
                entry.UpdateTime = DateTime.Now;
                updates.Add(SqliteHelper.From<StareMarketInstanceDbBuyEntry>(SqlExp.New()).Set(() => entry.State, () => entry.UpdateTime).Where(() => entry.Id));
            }
            Update(updates.ToArray());
        }

        /// <summary>
        /// Rules that have just been ordered: the state and error of each rule and of its orders
        /// (quantity, state, error, order time) are written.
        /// </summary>
        public void UpdateLevel1(IEnumerable<StareMarketInstanceDbBuyEntry> level1Entries)
        {
            var updates = new List<SqlExp>();
            DateTime now = DateTime.Now;
            foreach (var entry in level1Entries.Where(p => p != null))
            {
                entry.UpdateTime = now;
                updates.Add(SqliteHelper.From<StareMarketInstanceDbBuyEntry>(SqlExp.New()).Set(() => entry.State, () => entry.ErrorMsg, () => entry.UpdateTime).Where(() => entry.Id));
                foreach (var order in entry.Children)
                {
                    order.UpdateTime = now;
                    order.OrderTime ??= now;
                    updates.Add(SqliteHelper.From<StareMarketInstanceDbBuyEntry>(SqlExp.New()).Set(() => order.Qty, () => order.State, () => order.ErrorMsg, () => order.OrderTime, () => order.UpdateTime).Where(() => order.Id));
                }
            }
            Update(updates.ToArray());
        }

        /// <summary>
        /// Today's ordered amount of the buy strategy: the amounts of the orders placed today that
        /// went out (submitted or later, failed ones aside).
        /// </summary>
        public double GetOrderAmountToday()
        {
            DateTime today = DateTime.Today;
            return Load<StareMarketInstanceDbBuyEntry>(BuyType)
                .Where(p => p.InstanceSubType == (int)InstanceLevel.Level2 && p.OrderTime >= today)
                .Where(p => p.StateProxy.IsDbTrigger() && p.StateProxy != StrategyDbStatus.Failed)
                .Sum(p => p.Amount);
        }

        /// <summary>The saved buy tasks with their rules, as the view shows them.</summary>
        public void LoadStareMarketStrategy(BuyViewModel viewModel)
        {
            var entries = Load<StareMarketInstanceDbBuyEntry>(BuyType);
            Link(entries, (parent, child) => parent.Children.Add(child));
            lock (viewModel.ViewLock)
            {
                foreach (var level0 in entries.Where(p => p.InstanceSubType == (int)InstanceLevel.Level0).OrderBy(p => p.CreateTime))
                {
                    var instance = new BuyInstance { InstanceId = level0.InstanceId, DbEntry = level0 };
                    instance.Param = (level0.UpdateObj() as BuyDataEntry)?.Param;
                    instance.AddChildrenByDb(level0);
                    instance.UpdateParentProgress();
                    viewModel.Items.Add(instance);
                    foreach (var child in instance.Children)
                    {
                        viewModel.Items.Add(child);
                    }
                }
            }
        }

        /// <summary>Today's sell entries, one sell instance per account and symbol.</summary>
        public void LoadStareMarketSellStrategy(SellViewModel viewModel)
        {
            DateTime today = DateTime.Today;
            var entries = Load<StareMarketInstanceDbSellEntry>(SellType).Where(p => p.CreateTime >= today).ToList();
            foreach (var group in entries.GroupBy(p => p, InstanceEntry.AccountSymbolComparer))
            {
                viewModel.AddInstance((StareMarketInstanceDbSellEntry)group.Key, group.OrderBy(p => p.CreateTime).ToList());
            }
        }

        /// <summary>Writes a plain copy of the database beside it (for inspection).</summary>
        public void Decryption()
        {
            lock (_lock)
            {
                DeleteDecryption();
                using var connection = Open();
                using var copy = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = DecryptionFile }.ToString());
                copy.Open();
                connection.BackupDatabase(copy);
            }
        }

        public void DeleteDecryption()
        {
            SqliteConnection.ClearAllPools();
            if (File.Exists(DecryptionFile))
            {
                File.Delete(DecryptionFile);
            }
        }

        /// <summary>The entries of the type for the signed-in CATS account that are not deleted.</summary>
        private List<T> Load<T>(string instanceType) where T : InstanceEntry, new()
        {
            var key = new T
            {
                InstanceType = instanceType,
                CatsAccount = CATSAdapter.CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount,
                IsDelete = false
            };
            lock (_lock)
            {
                using var connection = Open();
                var select = SqliteHelper.From<T>(SqlExp.New()).Where(() => key.InstanceType, () => key.CatsAccount, () => key.IsDelete);
                return connection.Map<T>(select).ToList();
            }
        }

        private static void Link<T>(List<T> entries, Action<T, T> addChild) where T : InstanceEntry
        {
            var byId = entries.GroupBy(p => p.InstanceId).ToDictionary(p => p.Key, p => p.First());
            foreach (var entry in entries.Where(p => p.ParentInstanceId != null))
            {
                if (byId.TryGetValue(entry.ParentInstanceId, out var parent))
                {
                    addChild(parent, entry);
                }
            }
        }

        private static IEnumerable<StareMarketInstanceDbBuyEntry> Flatten(StareMarketInstanceDbBuyEntry entry)
        {
            yield return entry;
            foreach (var child in entry.Children.SelectMany(Flatten))
            {
                yield return child;
            }
        }
    }
}
