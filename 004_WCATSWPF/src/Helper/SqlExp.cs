/*
 * Builds parameterized SQL select, update and delete statements from a fluent chain of calls. Each
 * call records one clause as a part in a container that every SqlExp in the chain shares.
 * Condition and Set methods turn member expressions into name, operator and value entries,
 * evaluate each value at the moment of the call, and register it under a unique parameter name so
 * the value can be bound later. The Get…Sql methods then read the shared parts in the order they
 * were added: conditions follow a where 1=1 prefix, then ordering, LIMIT and OFFSET. From must be
 * called before any statement is rendered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using WCATSWPF.Common;

namespace WCATSWPF.Helper
{
    public class SqlExp
    {
        private const string SelectAll = "*";
        /// <summary>
        /// Shared by every SqlExp derived from one New() call, so parts and parameter names build
        /// up across the whole chain, whichever instance later calls a method.
        /// </summary>
        private readonly SqlContainer Container;
        /// <summary>
        /// Holds the part added by the call that created this instance, and is null for the
        /// instance returned by New.
        /// </summary>
        private readonly SqlPart Current;

        /// <summary>
        /// Gives the connector placed before each condition part in the where clause. Parts whose
        /// type is absent here (select, from, set, ordering, paging) are left out of that clause.
        /// </summary>
        private static readonly Dictionary<SqlExpType, string> WhereDic = new Dictionary<SqlExpType, string>
        {
            { SqlExpType.where, "and" },
            { SqlExpType.and, "and" },
            { SqlExpType.or, "or" },
            { SqlExpType.orAnd, "or" },
            { SqlExpType.@in, "and" }
        };

        public string Sql => Current.Sql;
        public IEnumerable<SqlNameOpValue> SqlNameOpValue => Container.Container.Values;

        /// <summary>
        /// Passing an existing SqlExp reuses its container, while passing null starts a new chain
        /// whose container records this instance as First.
        /// </summary>
        private SqlExp(SqlPart current, SqlExp sqlExp = null)
        {
            this.Current = current;
            if (sqlExp == null)
            {
                Container = new SqlContainer() { First = this };
            }
            else
            {
                this.Container = sqlExp.Container;
            }
        }

        public static SqlExp New()
        {
            return new SqlExp(null, null);
        }

        /// <summary>
        /// Where and And produce the same part, and the where clause prefixes it with and.
        /// </summary>
        public SqlExp Where(params Expression<Func<object>>[] whereExpression)
        {
            return And(whereExpression);
        }
        public SqlExp And(params Expression<Func<object>>[] whereExpression)
        {
            // With two expressions naming Id and Name, the part's Sql becomes ("Id"=@Id and
            // "Name"=@Name), and the where clause adds it after and.
            SqlPart container = Add(whereExpression, SqlExpType.and);
            container.Sql = "(" + string.Join(" and ", container.Items.Select(p => p.ToSql())) + ")";
            return new SqlExp(container, this);
        }

        public SqlExp Or(params Expression<Func<object>>[] whereExpression)
        {
            // Items inside the group are joined with or, and the group is joined to earlier
            // conditions with or as well.
            SqlPart container = Add(whereExpression, SqlExpType.or);
            container.Sql = "(" + string.Join(" or ", container.Items.Select(p => p.ToSql())) + ")";
            return new SqlExp(container, this);
        }
        public SqlExp OrAnd(params Expression<Func<object>>[] whereExpression)
        {
            // Items are joined with and, but the group is joined to earlier conditions with or,
            // giving for example … or ("A"=@A and "B"=@B).
            SqlPart container = Add(whereExpression, SqlExpType.orAnd);
            container.Sql = "(" + string.Join(" and ", container.Items.Select(p => p.ToSql())) + ")";
            return new SqlExp(container, this);
        }

        public SqlExp In<T>(string name, IEnumerable<T> values)
        {
            // Each value is captured in its own lambda so that it gets its own parameter. Through
            // AddTo, three values under one free name become that name, then name0, then name1.
            List<SqlNameOpValue> letName = new List<SqlNameOpValue>();
            foreach (var item in values)
            {
                SqlNameOpValue exp = Container.AddTo(SqlExpHelper.GetWhereValueExp(() => item));
                letName.Add(exp);
            }
            var strName = string.Join(",", letName.Select(p => "@" + p.ValueName));
            // The part is registered with no items and its Sql is filled in below. An empty values
            // sequence produces in ().
            SqlPart part = Add(new Expression<Func<object>>[] { }, SqlExpType.@in);
            part.Sql = $"({SqlExpHelper.ToSqlName(name)} in ({strName}))";
            return new SqlExp(part, this);
        }

        public SqlExp In<T>(Expression<Func<object>> expression, IEnumerable<T> values)
        {
            return In(Common.Helpers.GetPropertyNameFast(expression), values);
        }

        public SqlExp Select(params string[] columns)
        {
            SqlPart container = new SqlPart() { Type = SqlExpType.select };
            // With no columns the part is *. GetSelectSql joins every select part with commas, so
            // calling Select twice lists both column sets.
            container.Sql = columns.Length == 0 ? SelectAll : string.Join(",", columns.Select(p => SqlExpHelper.ToSqlName(p)));
            Container.Parts.Add(container);
            return new SqlExp(container, this);
        }

        public SqlExp Set(params Expression<Func<object>>[] expression)
        {
            SqlPart container = new SqlPart() { Type = SqlExpType.set };
            // Set values are registered in the same dictionary as conditions. A column used in
            // both set and where therefore gets a renamed second parameter, for example Id and
            // Id0.
            container.Items = ToSqlNameOpValues(expression);
            container.Sql = string.Join(",", container.Items.Select(p => p.ToSql())) ?? "";
            Container.Parts.Add(container);
            return new SqlExp(container, this);
        }
        public SqlExp Skip(int value)
        {
            // Only the number is stored here; GetSelectSql writes it as OFFSET and allows at most
            // one Skip part.
            SqlPart container = new SqlPart() { Type = SqlExpType.Skip, Value = value };
            Container.Parts.Add(container);
            return new SqlExp(container, this);
        }
        public SqlExp Take(int value)
        {
            // Only the number is stored here; GetSelectSql writes it as LIMIT and allows at most
            // one Take part.
            SqlPart container = new SqlPart() { Type = SqlExpType.Take, Value = value };
            Container.Parts.Add(container);
            return new SqlExp(container, this);
        }

        public SqlExp Select(params Expression<Func<object>>[] expression)
        {
            return Select(expression.Select(p => Common.Helpers.GetPropertyNameFast(p)).ToArray());
        }

        public SqlExp From(string tableName)
        {
            // The table name is used as given, without the double quotes that ToSqlName adds to
            // columns.
            SqlPart container = new SqlPart() { Type = SqlExpType.from, Sql = tableName };
            Container.Parts.Add(container);
            return new SqlExp(container, this);
        }

        public SqlExp OrderByDescending(params Expression<Func<object>>[] expression)
        {
            string[] letName = expression.Select(p => Common.Helpers.GetPropertyNameFast(p)).ToArray();
            return OrderByDescending(letName);
        }
        public SqlExp OrderByDescending(params string[] names)
        {
            return OrderBy(SqlExpType.OrderByDescending, names);
        }
        public SqlExp OrderBy(params Expression<Func<object>>[] expression)
        {
            string[] letName = expression.Select(p => Common.Helpers.GetPropertyNameFast(p)).ToArray();
            return OrderBy(letName);
        }

        public SqlExp OrderBy(params string[] names)
        {
            return OrderBy(SqlExpType.OrderBy, names);
        }

        private SqlExp OrderBy(SqlExpType type, params string[] names)
        {
            // Names stay unquoted here, and GetOrders quotes them when the statement is rendered.
            SqlPart container = new SqlPart() { Type = type, Names = names.ToList() };
            Container.Parts.Add(container);
            return new SqlExp(container, this);
        }

        private SqlPart Add(Expression<Func<object>>[] whereExpression, SqlExpType type)
        {
            // The part can be added before its Sql is set, because parts are only read when a
            // statement is rendered.
            SqlPart container = new SqlPart() { Type = type, Items = ToSqlNameOpValues(whereExpression) };
            Container.Parts.Add(container);
            return container;
        }

        private List<SqlNameOpValue> ToSqlNameOpValues(Expression<Func<object>>[] whereExpression)
        {
            // Each expression is evaluated now, so the parameter holds the value at this call, not
            // at rendering time.
            return whereExpression.Select(p => Container.AddTo(SqlExpHelper.GetWhereExp(p))).ToList();
        }

        private class SqlContainer
        {
            public SqlExp First;
            public readonly IDictionary<string, SqlNameOpValue> Container = new Dictionary<string, SqlNameOpValue>();
            public readonly List<SqlPart> Parts = new List<SqlPart>();
            /// <summary>
            /// Keeps parameter names unique: if Id is already taken, the loop tries Id0, then Id1,
            /// and so on, and stores the item under the first free name it finds.
            /// </summary>
            public SqlNameOpValue AddTo(SqlNameOpValue item)
            {
                string valueName = item.ValueName;
                int index = 0;
                while (Container.ContainsKey(valueName))
                {
                    valueName = $"{item.Name}{index}";
                    index++;
                }
                item.ValueName = valueName;
                Container.Add(valueName, item);
                return item;
            }
        }

        class SqlPart
        {
            public SqlExpType Type;
            public string Sql;
            public List<SqlNameOpValue> Items;
            public List<string> Names;

            /// <summary>
            /// Holds the row count for Skip or Take and is ignored for other part types.
            /// </summary>
            public int Value;
        }

        public string GetWhereSql()
        {
            // Parts keep their call order, so conditions appear in the order their methods were
            // called.
            var q = Container.Parts.Where(p => WhereDic.ContainsKey(p.Type)).Select(p => $" {WhereDic[p.Type]} {p.Sql}");
            var str = string.Concat(q);
            // Returns null when there are no conditions, and callers that interpolate the result
            // then get an empty string.
            if (string.IsNullOrEmpty(str))
                return null;
            // The 1=1 lets every part start with its connector, for example where 1=1  and (…) or
            // (…).
            return $"where 1=1 {str}";
        }

        public string GetSelectSql()
        {
            // Grouping by type lets each clause be looked up. The indexer below throws
            // KeyNotFoundException when From was never called, and Single throws when From was
            // called more than once.
            Dictionary<SqlExpType, IGrouping<SqlExpType, SqlPart>> dic = Container.Parts.GroupBy(p => p.Type).ToDictionary(p => p.Key);
            StringBuilder sqlStr = new StringBuilder();

            string SelectStr = dic.TryGetValue(SqlExpType.select, out var sel) ? string.Join(",", sel.Select(p => p.Sql)) : SelectAll;
            sqlStr.Append($"select {SelectStr}");

            IGrouping<SqlExpType, SqlPart> frompart = dic[SqlExpType.from];
            // Key prints the enum name from, which matches the SQL keyword.
            sqlStr.Append($" {frompart.Key} {frompart.Single().Sql}");

            sqlStr.Append($" {GetWhereSql()}");

            // Order parts of both directions are merged in call order, so OrderBy(A) then
            // OrderByDescending(B) gives "A","B" DESC.
            var orders = string.Join(",", GetOrders(Container.Parts));
            if (!string.IsNullOrEmpty(orders))
            {
                sqlStr.Append($"  ORDER BY {orders}");
            }

            // LIMIT is appended before OFFSET, matching the LIMIT … OFFSET clause order.
            if (dic.TryGetValue(SqlExpType.Take, out var takeValue))
            {
                sqlStr.Append($" LIMIT {takeValue.Single().Value}");
            }

            if (dic.TryGetValue(SqlExpType.Skip, out var skipValue))
            {
                sqlStr.Append($" OFFSET {skipValue.Single().Value}");
            }
            return sqlStr.ToString();
        }

        public string GetUpdateSql()
        {
            Dictionary<SqlExpType, IGrouping<SqlExpType, SqlPart>> dic = Container.Parts.GroupBy(p => p.Type).ToDictionary(p => p.Key);
            StringBuilder sqlStr = new StringBuilder();

            IGrouping<SqlExpType, SqlPart> frompart = dic[SqlExpType.from];
            sqlStr.Append($"update {frompart.Single().Sql}");
            // Exactly one Set part is required, and its Key prints as the keyword set.
            IGrouping<SqlExpType, SqlPart> setpart = dic[SqlExpType.set];
            sqlStr.Append($" {setpart.Key} {setpart.Single().Sql}");

            // Without conditions the update applies to every row of the table.
            sqlStr.Append($" {GetWhereSql()}");

            return sqlStr.ToString();
        }

        internal string GetDeleteSql()
        {
            Dictionary<SqlExpType, IGrouping<SqlExpType, SqlPart>> dic = Container.Parts.GroupBy(p => p.Type).ToDictionary(p => p.Key);
            StringBuilder sqlStr = new StringBuilder();

            IGrouping<SqlExpType, SqlPart> frompart = dic[SqlExpType.from];
            sqlStr.Append($"delete from {frompart.Single().Sql}");

            // Without conditions the delete removes every row of the table.
            sqlStr.Append($" {GetWhereSql()}");
            return sqlStr.ToString();
        }

        /// <summary>
        /// Yields each column quoted, appending DESC for descending parts and skipping all other
        /// part types.
        /// </summary>
        private static IEnumerable<string> GetOrders(List<SqlPart> items)
        {
            foreach (var item in items)
            {
                if (item.Type == SqlExpType.OrderByDescending)
                {
                    foreach (var name in item.Names)
                    {
                        yield return SqlExpHelper.ToSqlName(name) + " DESC";
                    }
                }
                else if (item.Type == SqlExpType.OrderBy)
                {
                    foreach (var name in item.Names)
                    {
                        yield return SqlExpHelper.ToSqlName(name) ?? "";
                    }
                }
            }
        }

        private enum SqlExpType
        {
            select,
            from,
            where,
            and,
            or,
            orAnd,
            @in,
            update,
            set,
            OrderBy,
            OrderByDescending,
            Skip,
            Take
        }
    }

    /// <summary>
    /// Represents one condition or assignment: a column name, an operator, and the parameter name
    /// and value bound to it.
    /// </summary>
    public class SqlNameOpValue
    {
        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                this._name = value;
                // ValueName takes the first non-empty Name, so setting Name also names the
                // parameter unless ValueName was already set.
                if (string.IsNullOrEmpty(ValueName))
                {
                    ValueName = value;
                }
            }
        }
        public string ValueName { get; set; }
        public string Op { get; set; }
        public object Value { get; set; }

        public string ToSql()
        {
            // For Name Id and Op = this yields "Id"=@Id, or "Id"=@Id0 after AddTo renamed the
            // parameter.
            return SqlExpHelper.ToSqlName(Name) + Op + "@" + ValueName;
        }
    }

    /// <summary>
    /// Column names and parameters of the statements SqlExp builds: a column name is quoted the way
    /// SqliteHelper creates it ("Name"), and a member expression such as () => entry.Id gives the
    /// condition Id = the member's current value.
    /// </summary>
    public static class SqlExpHelper
    {
        public static string ToSqlName(this string name)
        {
            // Null passes through unchanged; any other name is wrapped in double quotes.
            return name == null ? null : "\"" + name + "\"";
        }

        public static SqlNameOpValue GetWhereExp(Expression<Func<object>> expression)
        {
            // Compiling and invoking the expression reads the member's value at this moment, and
            // the operator is always equality.
            return new SqlNameOpValue { Name = Common.Helpers.GetPropertyNameFast(expression), Op = "=", Value = expression.Compile()() };
        }

        /// <summary>A value for an "in" list; its parameter is named after the captured variable.</summary>
        public static SqlNameOpValue GetWhereValueExp(Expression<Func<object>> expression)
        {
            return GetWhereExp(expression);
        }
    }
}
