/*
 * Holds values that are only built the first time they are asked for, using a factory registered
 * per key, with one lock guarding both the built values and the factories still waiting. Register
 * stores a factory. Get returns a built value, or else takes out the key's factory and builds the
 * value through TryAdd. TryAdd can also be called directly to build a value from a caller-given
 * factory when the key has none yet.
 */
using System;
using System.Collections.Generic;

namespace WCATSWPF.Common {
/// <summary>
/// 延时创建的字典类型。
/// </summary>
public class DelayCreatorDictionary<TKey, TValue> {
    protected readonly object SyncObject = new object();
    private readonly Dictionary<TKey, TValue> _dictionary = new Dictionary<TKey, TValue>();
    private readonly Dictionary<TKey, Func<TValue>> _creatorDic = new Dictionary<TKey, Func<TValue>>();

    public void Register(TKey key, Func<TValue> creator) {
        lock (SyncObject) {
            // Only keys that already hold a value are rejected here; registering a still-pending
            // key twice fails instead inside Dictionary.Add with a duplicate-key exception.
            if (_dictionary.ContainsKey(key))
                throw new Exception($"已创建：{key}");
            _creatorDic.Add(key, creator);
        }
    }

    /// <returns>已存在的,或重新创建的实例</returns>
    public TValue TryAdd(TKey key, Func<TValue> creator) {
        lock (SyncObject) {
            TValue info;
            if (!_dictionary.TryGetValue(key, out info)) {
                info = creator();
                _dictionary.Add(key, info);
            }
            return info;
        }
    }

    public TValue Get(TKey key) {
        lock (SyncObject) {
            TValue info;
            if (!_dictionary.TryGetValue(key, out info)) {
                Func<TValue> creator;
                if (!_creatorDic.TryGetValue(key, out creator))
                    throw new Exception($"not register creator:{key}");
                // The factory is removed before it runs, so if it throws, the key keeps neither a
                // value nor a factory, and later Gets throw the not-registered exception.
                _creatorDic.Remove(key);
                // TryAdd takes the same lock again; Monitor-based lock is reentrant on one thread,
                // so this does not block.
                info = TryAdd(key, creator);
            }
            return info;
        }
    }
}
}
