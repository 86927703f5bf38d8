/*
 * Plain generic containers that pair a key with a value, and optionally a third tag value; unlike
 * KeyValueViewModel, they raise no change notifications.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel;

  public class KeyValue<TKey, TValue> {
      public KeyValue() {}
  
      public KeyValue(TKey key, TValue value) {
        Key = key;
        Value = value;
      }

      public virtual TKey Key { get; set; }
      public virtual TValue Value { get; set; }
  }
  
  public class KeyValueTag<TKey, TValue, TTag> : KeyValue<TKey, TValue> {
    public KeyValueTag() {}

    public KeyValueTag(TKey key, TValue value, TTag tag) : base(key, value) {
      Tag = tag;
    }

    public TTag Tag { get; set; }
  }
