/*
 * Maps classes marked with DbTableAttribute and DbColumnAttribute onto SQLite tables, and opens
 * the connections they use. GetDbColumns collects the attributed properties of a type, attaches a
 * PropertyAccessor to each and caches the list. CreateTable(Type), Insert and Map build their
 * column lists, parameters and property writes from that list, and GetTabName supplies the table
 * name. Map turns reader rows into new objects and converts values whose types differ; Insert
 * writes the generated row id back into the primary property. The SqlExp-based select, update and
 * delete take their SQL from the SqlExp and bind its values as parameters.
 */
using System.Collections.ObjectModel;
using System.Data.Common;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.Data.Sqlite;
using SQLitePCL;
using WCATSWPF.Common;
using DbType = System.Data.DbType;

namespace WCATSWPF.Helper;

public static class SqliteHelper
{
    public const long InvalidateId = -1;

    /// <summary>
    /// Lookup is by exact type after Nullable&lt;T&gt; is unwrapped, so enums and other unlisted
    /// types make CreateTable throw. SQLite derives column affinity from these names: for example,
    /// int32 and int16 get INTEGER affinity, while datetime and guid get NUMERIC.
    /// </summary>
    public static readonly Dictionary<Type, string> DotNetType2SqliteTypeDic =
        new[]
            {
                new KeyValuePair<Type, string>(typeof(bool), "boolean"),
                new KeyValuePair<Type, string>(typeof(byte), "tinyint"),
                new KeyValuePair<Type, string>(typeof(byte[]), "BLOB"),
                new KeyValuePair<Type, string>(typeof(DateTime), "datetime"),
                new KeyValuePair<Type, string>(typeof(DateTimeOffset), "datetimeoffset"),
                new KeyValuePair<Type, string>(typeof(decimal), "NUMERIC"),
                new KeyValuePair<Type, string>(typeof(double), "REAL"),
                new KeyValuePair<Type, string>(typeof(Guid), "guid"),
                new KeyValuePair<Type, string>(typeof(short), "int16"),
                new KeyValuePair<Type, string>(typeof(int), "int32"),
                new KeyValuePair<Type, string>(typeof(long), "INTEGER"),
                new KeyValuePair<Type, string>(typeof(sbyte), "tinyint"),
                new KeyValuePair<Type, string>(typeof(float), "REAL"),
                new KeyValuePair<Type, string>(typeof(string), "TEXT"),
                new KeyValuePair<Type, string>(typeof(TimeSpan), "TEXT"),
            }
            .ToDictionary(p => p.Key, p => p.Value);

    /// <summary>
    /// Holds the column list for each type weakly, so an unused list can be collected; GetDbColumns
    /// rebuilds it on demand.
    /// </summary>
    private static readonly Dictionary<Type, WeakReference<ReadOnlyCollection<DbColumnAttribute>>> _dic = [];

    /// <summary>
    /// Acts only when the file is missing: the directory is created, then opening in
    /// ReadWriteCreate mode creates an empty database file, and the connection is closed at once.
    /// An existing file is left as it is.
    /// </summary>
    public static void CreateFile(string file, string password = "")
    {
        // 创建数据库文件
        if (!File.Exists(file))
        {
            WHelper.EnsureDirectory(file);
            using var connection = new SqliteConnection(BuildConnectionString(file,password));
            connection.Open();
        }
    }

    private static string BuildConnectionString(string file, string password)
    {
        var connectionStringBuilder = new SqliteConnectionStringBuilder
        {
            DataSource = file,
            Mode = SqliteOpenMode.ReadWriteCreate,
            Password = password
        };
        return connectionStringBuilder.ConnectionString;
    }

    public static SqliteConnection? OpenFile(string sqliteFile, string password)
    {
        // 创建或打开数据库连接
        Batteries.Init();

        var sqliteConStrBuilder = new SqliteConnectionStringBuilder
        {
            DataSource = sqliteFile
        };
        if (!string.IsNullOrEmpty(password))
        {
            sqliteConStrBuilder.Password = password;
        }

        try
        {
            var sqliteCon = new SqliteConnection(sqliteConStrBuilder.ConnectionString);
            sqliteCon.Open();
            // 查询所有的表
            var sql = "SELECT name FROM sqlite_master WHERE type='table'";
            using (var cmd = sqliteCon.CreateCommand())
            {
                cmd.CommandText = sql;
                using var reader = cmd.ExecuteReader();
                reader.Read();
            }

            return sqliteCon;
        }
        catch (Exception)
        {
        }

        return null;
    }

    /// <summary>
    /// An in-memory database lives only as long as this connection; disposing the connection
    /// discards every table.
    /// </summary>
    public static SqliteConnection? CreateMemoryConnection()
    {
        var dbConnectionString = "Data Source=:memory:;";

        try
        {
            // 创建或打开数据库连接
            var sqliteConnection = new SqliteConnection(dbConnectionString);
            sqliteConnection.Open();

            // 查询所有的表
            using (var cmd = sqliteConnection.CreateCommand())
            {
                cmd.CommandText = "SELECT name FROM sqlite_master WHERE type='table'";
                using var reader = cmd.ExecuteReader();
                reader.Read();
            }

            return sqliteConnection;
        }
        catch (Exception)
        {
        }

        return null;
    }

    /// <summary>
    /// colNames and colTypes pair by index. Example: table Log, names {Id, Msg}, types {INTEGER,
    /// TEXT} and key Id give CREATE TABLE IF NOT EXISTS Log( Id INTEGER, Msg TEXT, primary
    /// key(Id)). An empty colNames throws at colNames[0].
    /// </summary>
    public static void CreateTable(string file, string tableName, string password, string[] colNames, string[] colTypes, string primaryKey = null)
    {
        // 创建表
        var sqlString = "CREATE TABLE IF NOT EXISTS " + tableName + "( " + colNames[0] + " " + colTypes[0];
        for (var ii = 1; ii < colNames.Length; ii++)
        {
            sqlString += ", " + colNames[ii] + " " + colTypes[ii];
        }

        if (!string.IsNullOrEmpty(primaryKey))
        {
            sqlString += ", primary key(" + primaryKey + "))";
        }
        else
        {
            sqlString += ")";
        }

        // Each call opens and disposes its own connection to the file.
        using var sqliteCon = OpenFile(file, password);
        try
        {
            using var cmd = sqliteCon.CreateCommand(); // 新建一个SQLiteCommand对象
            // 初始化查询字符串
            cmd.CommandText = sqlString; // 查询字符串赋值
            cmd.ExecuteNonQuery();
        }
        catch (Exception)
        {
        }
    }

    public static void CreateTableInMemory(SqliteConnection conn, string tableName, string[] colNames, string[] colTypes, string primaryKey, string[] indexKey)
    {
        if (conn == null)
        {
            return;
        }

        var sqlString = "CREATE TABLE IF NOT EXISTS " + tableName + "( " + colNames[0] + " " + colTypes[0];
        for (var ii = 1; ii < colNames.Length; ii++)
        {
            sqlString += ", " + colNames[ii] + " " + colTypes[ii];
        }

        if (!string.IsNullOrEmpty(primaryKey))
        {
            sqlString += ", primary key(" + primaryKey + "))";
        }
        else
        {
            sqlString += ")";
        }

        using (var cmd = conn.CreateCommand())
        {
            // 新建一个SQLiteCommand对象
            // 初始化查询字符串
            cmd.CommandText = sqlString; // 查询字符串赋值
            cmd.ExecuteNonQuery();
        }

        // Creates one index per entry, named as the table plus the column; for example, Log and
        // Time give LogTime. Without IF NOT EXISTS this step throws when the index already exists,
        // so the method fits one call per table.
        if (indexKey.Length > 0)
        {
            foreach (var str in indexKey)
            {
                using var cmd = conn.CreateCommand();
                sqlString = $@"CREATE INDEX {tableName}{str} ON {tableName}({str});";
                cmd.CommandText = sqlString;
                cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
        }
    }

    /// <summary>
    /// Runs the text as a non-query, so any statement works, not only DELETE.
    /// </summary>
    public static void Delete(this SqliteConnection connection, string sql)
    {
        using var cmd = connection.CreateCommand();
        cmd.CommandText = sql;
        cmd.ExecuteNonQuery();
        cmd.Dispose();
    }

    /// <summary>
    /// Map reads all rows into the list before the reader is disposed.
    /// </summary>
    public static IList<T> Map<T>(this SqliteConnection connection, string sql) where T : class, new()
    {
        using var cmd = connection.CreateCommand();
        cmd.CommandText = sql;
        using var reader = cmd.ExecuteReader();
        return Map<T>(reader);
    }

    public static IList<T> Map<T>(this SqliteConnection connection, SqlExp sqlExp = null) where T : class, new()
    {
        // With no SqlExp, every row of T's table is selected.
        sqlExp ??= From<T>(SqlExp.New());
        using var cmd = connection.CreateCommand();
        cmd.CommandText = sqlExp.GetSelectSql();
        cmd.AddParameters(sqlExp);
        using var reader = cmd.ExecuteReader();
        return Map<T>(reader);
    }

    public static IList<T> Map<T>(this SqliteDataReader reader) where T : class, new()
    {
        var list = new List<T>();

        // Keys are GetName() values compared case-sensitively, so a result column must match a
        // Name or property name exactly. Two columns mapping to the same name make ToDictionary
        // throw.
        var propertyNameToDbColumnDictionary = GetDbColumns(typeof(T)).ToDictionary(p => p.GetName()!);

        while (reader.Read())
        {
            var instance = new T();
            for (var i = 0; i < reader.FieldCount; i++)
            {
                try
                {
                    var value = reader.GetValue(i);
                    // NULL values are skipped before the name lookup, so the property keeps its
                    // default from new T(). A result column with no mapped property throws only on
                    // rows where its value is not NULL.
                    if (value == DBNull.Value)
                    {
                        continue;
                    }

                    var fieldType = reader.GetFieldType(i);

                    var name = reader.GetName(i);
                    if (!propertyNameToDbColumnDictionary.TryGetValue(name, out var column))
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_ThereIsNoCorrespondingProperty", WordsType.UITips) + name);
                    }

                    var pi = column.PropertyAccessor.Property.PropertyType;

                    // Direct assignment needs the property type to accept the value type SQLite
                    // reports for that value: long, double, string or byte[]. Example: an INTEGER
                    // 5 bound for an int? property is not assignable from long, so it goes to the
                    // else branch; int? is unwrapped to int, and Convert.ChangeType(5L,
                    // typeof(int)) gives 5.
                    if (!column.Convert && pi.IsAssignableFrom(fieldType))
                    {
                        column.PropertyAccessor.Set(instance, value);
                    }
                    else
                    {
                        var t = pi.GetNullableGenericType();
                        if (t != null)
                        {
                            pi = t;
                        }

                        // When these types arrive as strings they are parsed; a malformed string
                        // throws FormatException out of Map.
                        if (pi == typeof(DateTimeOffset) && fieldType == typeof(string))
                        {
                            var dateTimeOffset = DateTimeOffset.Parse((string)value);
                            column.PropertyAccessor.Set(instance, dateTimeOffset);
                        }
                        else if (pi == typeof(TimeSpan) && fieldType == typeof(string))
                        {
                            var ts = TimeSpan.Parse((string)value);
                            column.PropertyAccessor.Set(instance, ts);
                        }
                        else if (pi == typeof(Guid) && fieldType == typeof(string))
                        {
                            var guid = Guid.Parse((string)value);
                            column.PropertyAccessor.Set(instance, guid);
                        }
                        else
                        {
                            column.PropertyAccessor.Set(instance, Convert.ChangeType(value, pi));
                        }
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            list.Add(instance);
        }

        return list;
    }

    /// <summary>
    ///     插入
    /// </summary>
    /// <param name="isSetLastInsertRowId">设置obj的标识为 insert的标识。防止重复次insert会出错</param>
    public static void Insert<T>(this SqliteConnection connection, T obj, string? tabName = null, bool isSetLastInsertRowId = true)
    {
        var type = typeof(T);
        var columns = GetDbColumns(type);
        // Primary-key columns are left out so that SQLite assigns the id. REPLACE removes any
        // existing row that conflicts on a UNIQUE column before inserting.
        var columns2 = columns.Where(p => !p.IsPrimary).ToList();
        using var cmd = connection.CreateCommand();
        var columnsJoinComma = string.Join(",", columns2.Select(p => p.GetName().ToSqlName()));
        var questionMarkJoinComma = string.Join(",", columns2.Select(p => "@" + p.GetName()));

        tabName ??= type.GetTabName();

        cmd.CommandText = $"replace into {tabName} ({columnsJoinComma}) values ({questionMarkJoinComma});";

        foreach (var col in columns2)
        {
            cmd.Parameters.AddWithValue("@" + col.GetName()!, col.PropertyAccessor.Get(obj));
        }

        cmd.ExecuteNonQuery();

        cmd.Dispose();

        // last_insert_rowid is tracked per connection, so it is read on the same connection right
        // after the write and stored in the IsPrimary property. Single throws when the type has no
        // primary column or more than one, and Set needs a property that accepts a boxed long.
        if (isSetLastInsertRowId)
        {
            using (var cmd2 = connection.CreateCommand())
            {
                cmd2.CommandText = "SELECT last_insert_rowid();";
                var id = (long)cmd2.ExecuteScalar();
                columns.Single(p => p.IsPrimary).PropertyAccessor.Set(obj, id);
            }
        }
    }

    public static void CreateTable<T>(this SqliteConnection connection, bool dropTableIfExists = false)
    {
        var type = typeof(T);
        CreateTable(connection, type, dropTableIfExists);
    }

    public static void CreateTable(this SqliteConnection connection, Type type, bool dropTableIfExists = false)
    {
        var columns = GetDbColumns(type);

        var s = new StringBuilder();
        foreach (var col in columns)
        {
            // A primary column is always INTEGER AUTOINCREMENT, whatever the property type, which
            // matches the long id that Insert writes back.
            if (col.IsPrimary)
            {
                s.AppendLine($"\"{col.GetName()}\"  INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT UNIQUE,");
                continue;
            }

            var isRequired = false;

            var type2 = col.PropertyAccessor.Property.PropertyType;

            // A Nullable<T> property is unwrapped to T and cannot be marked IsRequired = true.
            // With IsRequired unset, a non-nullable value type becomes NOT NULL, while string and
            // byte[] stay nullable. Example: int? Count gives "Count" int32; int Age gives "Age"
            // int32 NOT NULL; an explicit IsRequired = false on int Age drops the NOT NULL.
            var t = type2.GetNullableGenericType();
            if (t != null)
            {
                // 可空的时候不应指定为必须有值
                if (col.IsRequired == true)
                {
                    throw new Exception(col.PropertyAccessor.Property.Name + " is not required");
                }
            }

            if (col.IsRequired != null)
            {
                isRequired = col.IsRequired.Value;
                if (t != null)
                {
                    type2 = t;
                }
            }
            else if (t != null)
            {
                type2 = t;
            }
            else if (type2.IsValueType)
            {
                isRequired = true;
            }

            // UNIQUE is allowed only on NOT NULL columns; for example, a string property needs
            // IsRequired = true plus IsUnique to get TEXT NOT NULL UNIQUE.
            if (col.IsUnique && !isRequired)
            {
                throw new Exception(col.PropertyAccessor.Property.Name + " column.IsUnique && column.IsRequired != true");
            }

            var isNullAttribute = isRequired ? " NOT NULL" : null;

            // 使用映射字典中的SQL类型名称
            if (!DotNetType2SqliteTypeDic.TryGetValue(type2, out var sqlTypeName2))
            {
                throw new Exception($"{type2} is not support");
            }

            if (col.IsUnique)
            {
                isNullAttribute += " UNIQUE";
            }

            s.AppendLine($"\"{col.GetName()}\"  {sqlTypeName2}{isNullAttribute},");
        }

        var sql = s.TrimEnd("\r\n ,".ToCharArray());


        using var cmd = connection.CreateCommand();
        var tabName = GetTabName(type);
        // Without dropTableIfExists, the plain CREATE TABLE throws when the table already exists.
        // With it, the drop and the create run as one command text, and the old rows are lost.
        var drop = dropTableIfExists ? $"drop table if exists \"{tabName}\";\n" : null;
        cmd.CommandText = $"{drop}CREATE TABLE \"{tabName}\" ({sql});";
        cmd.ExecuteNonQuery();
    }

    public static string GetTabName(this Type type)
    {
        var tableAttribute = type.GetTableAttribute();
        // GetTableAttribute uses First, so a type without DbTableAttribute throws. An attribute
        // with an empty Name falls back to the type name; for example, class Person maps to table
        // Person.
        if (!string.IsNullOrEmpty(tableAttribute.Name))
        {
            return tableAttribute.Name;
        }

        return type.Name;
    }

    public static SqlExp From<T>(this SqlExp obj)
    {
        var tabName = typeof(T).GetTabName();
        return obj.From(tabName);
    }

    public static bool IsTableExists<T>(this SqliteConnection connection)
    {
        var sql = "SELECT count(*) FROM sqlite_master WHERE type='table' AND name=@name;";
        using var cmd = connection.CreateCommand();
        cmd.CommandText = sql;
        cmd.Parameters.AddWithValue("@name", typeof(T).GetTabName());
        // count(*) comes back as a long; the name is matched against sqlite_master with an exact,
        // case-sensitive text compare.
        return (long)cmd.ExecuteScalar() == 1;
    }

    public static DbTableAttribute GetTableAttribute(this Type type)
    {
        return (DbTableAttribute)type.GetCustomAttributes(typeof(DbTableAttribute), true).First();
    }

    public static ReadOnlyCollection<DbColumnAttribute> GetDbColumns(this Type type)
    {
        lock (_dic)
        {
            // Either a missing entry or a collected list causes a rebuild. The lock serializes
            // every read and write of the shared dictionary.
            if (!_dic.TryGetValue(type, out var weakReference) || !weakReference.TryGetTarget(out var ieo))
            {
                var columns = new List<DbColumnAttribute>();
                foreach (var p in type.GetProperties())
                {
                    if (p.GetCustomAttributes(typeof(DbColumnAttribute), true).FirstOrDefault() is DbColumnAttribute column)
                    {
                        column.PropertyAccessor = new PropertyAccessor(p);
                        columns.Add(column);
                    }
                }

                ieo = new ReadOnlyCollection<DbColumnAttribute>(columns);
                weakReference = new WeakReference<ReadOnlyCollection<DbColumnAttribute>>(ieo);
                _dic[type] = weakReference;
            }

            return ieo;
        }
    }

    public static void SaveTransaction(this SqliteConnection db, Action<SqliteConnection>? action = null, bool isThrowInnerException = true)
    {
        // Commits only if the action returns; any exception rolls the transaction back and is
        // rethrown. Commands created on the connection inside the action join the active
        // transaction.
        using var cmd = db.BeginTransaction();
        try
        {
            action?.Invoke(db);
            cmd.Commit();
        }
        catch (Exception)
        {
            cmd.Rollback();
            throw;
        }
    }

    public static SqliteConnection Open(string fileName, string? password = null)
    {
        var b = new SqliteConnectionStringBuilder();
        if (!string.IsNullOrEmpty(password))
        {
            b.Password = password;
        }

        // Unlike OpenFile, this enforces foreign keys, and exceptions from Open reach the caller
        // instead of becoming null.
        b.ForeignKeys = true;
        b.DataSource = fileName;
        var c = new SqliteConnection(b.ToString());
        c.Open();

        return c;
    }

    public static void UpdateEx(this SqliteConnection connection, SqlExp sqlExp)
    {
        using var cmd = connection.CreateCommand();
        cmd.CommandText = sqlExp.GetUpdateSql();
        cmd.AddParameters(sqlExp);
        cmd.ExecuteNonQuery();
    }

    public static void Delete(this SqliteConnection connection, SqlExp sqlExp)
    {
        using var cmd = connection.CreateCommand();
        cmd.CommandText = sqlExp.GetDeleteSql();
        cmd.AddParameters(sqlExp);
        cmd.ExecuteNonQuery();
        cmd.Dispose();
    }

    private static void AddParameters(this SqliteCommand cmd, SqlExp sqlExp)
    {
        // Each SqlExp value becomes a parameter named "@" plus its ValueName, which must match the
        // placeholders in the SQL the SqlExp produced.
        foreach (var item in sqlExp.SqlNameOpValue)
        {
            cmd.Parameters.AddWithValue("@" + item.ValueName, item.Value);
        }
    }

    public static long Get_user_version(this SqliteConnection connection)
    {
        using var cmd = connection.CreateCommand();
        // user_version is an integer kept in the database header, 0 in a new file, and it reads
        // back as a long.
        cmd.CommandText = "PRAGMA user_version";
        return (long)cmd.ExecuteScalar();
    }

    public static void Set_user_version(this SqliteConnection connection, long userVersion)
    {
        using var cmd = connection.CreateCommand();
        cmd.CommandText = $"PRAGMA user_version = {userVersion}";
        cmd.ExecuteScalar();
    }
}

public class DbTableAttribute : Attribute
{
    /// <summary>
    /// Overrides the type name in GetTabName when it is not empty.
    /// </summary>
    public string? Name { get; set; }

    public int Version { get; set; }
}

public class DbColumnAttribute : Attribute
{
    public string? Name { get; set; }
    /// <summary>
    /// When true, every value goes through Map's conversion branch even when it could be assigned
    /// directly.
    /// </summary>
    public bool Convert { get; set; } = false;
    /// <summary>
    /// Left null, CreateTable infers NOT NULL from the property type; IsRequired_ reads this value
    /// but throws when none was set.
    /// </summary>
    public bool? IsRequired { get; set; } = null!;

    public bool IsRequired_
    {
        get
        {
            if (IsRequired == null)
            {
                throw new ArgumentException("IsRequired");
            }

            return IsRequired.Value;
        }
        set => IsRequired = value;
    }

    public bool IsPrimary { get; set; }

    public bool IsUnique { get; set; }

    private PropertyInfo PropertyInfo => PropertyAccessor.Property;

    public PropertyAccessor PropertyAccessor { get; set; }

    /// <summary>
    /// An explicit Name wins; otherwise the property name is used, which needs PropertyAccessor to
    /// be set, as GetDbColumns does.
    /// </summary>
    public string? GetName()
    {
        if (!string.IsNullOrEmpty(Name))
        {
            return Name;
        }

        return PropertyInfo?.Name;
    }
}

/// <summary>
/// Reads and writes one property of a mapped row object (the accessor DbColumnAttribute keeps).
/// </summary>
public class PropertyAccessor
{
    public PropertyAccessor(PropertyInfo property)
    {
        Property = property;
    }

    public PropertyInfo Property { get; }

    public object? Get(object obj) => Property.GetValue(obj);

    /// <summary>
    /// PropertyInfo.SetValue throws ArgumentException when the value's type does not fit the
    /// property.
    /// </summary>
    public void Set(object obj, object? value) => Property.SetValue(obj, value);
}
