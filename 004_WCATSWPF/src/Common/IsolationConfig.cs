/*
 * Keeps one value of T per key, such as the machine name or the CATS account, in a serializable
 * list of name/value entries. This lets a single config file hold separate settings per machine or
 * per account. Value finds the entry for GetName(), adding it on first access, under a lock on
 * List. The subclasses only choose the key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.Common;

/// <summary>
/// 隔离配置
/// </summary>
public abstract class IsolationConfig<T> : IValue<T>
{
    public static implicit operator T(IsolationConfig<T> obj)
    {
        return obj.Value;
    }


    public List<Entry> List { get; set; } = new List<Entry>();

    [ScriptIgnore]//排除json序列化
    public T Value
    {
        get
        {
            lock (List)
            {
                var entry = GetOrAddEntry(GetName(), out var isNew);
                //此时仍为null，尝试创建对象
                if (isNew)
                {
                    var type = typeof(T);
                    if (type != typeof(string) && type.IsClass)
                    {
                        entry.Value = (T)Activator.CreateInstance(type);
                    }                    
                }
                return entry.Value;
            }
        }
        set
        {
            lock (List)
            {
                // Setting a value also creates the entry when the key is new.
                GetOrAddEntry(GetName(), out var _).Value = value;//隔离配置，需要隔离处理
            }
        }
    }

    protected abstract string GetName();

    private Entry GetOrAddEntry(string name, out bool isNew)
    {
        isNew = false;
        // The Monitor lock is re-entrant, so taking it again from inside Value's lock does not
        // block.
        lock (List)//隔离配置，需要隔离处理
        {
            // Names match by exact, case-sensitive equality; if a loaded list holds duplicates,
            // the first one wins.
            var res = (from p in List where p.Name == name select p).FirstOrDefault();
            if (res == null)
            {
                res = new Entry() { Name = name };
                List.Add(res);
                isNew = true;
            }
            return res;
        }
    }
    public class Entry
    {
        /// <summary>
        /// 配置名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 配置值
        /// </summary>
        public T Value { get; set; }
    }


}

/// <summary>
/// 机器名隔离配置
/// </summary>
public class MachineNameIsolationConfig<T> : IsolationConfig<T>
{
    protected override string GetName()
    {
        return Environment.MachineName;
    }
}
/// <summary>
/// CATS账号隔离配置
/// </summary>
public class CatsAccountIsolationConfig<T> : IsolationConfig<T>
{
    protected override string GetName()
    {
        return CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount;
    }
}
