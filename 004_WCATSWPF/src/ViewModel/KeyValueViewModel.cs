/*
 * A bindable key/value pair: each assignment to Key or Value stores the field and then raises
 * PropertyChanged for that property, even when the new value equals the old one.
 */
using System;
using System.ComponentModel;

namespace WCATSWPF.ViewModel;

public class KeyValueViewModel<TKey, TValue> : INotifyPropertyChanged {
  public KeyValueViewModel() {}
  
  public KeyValueViewModel(TKey key, TValue value) {
    Key = key;
    Value = value;
  }

  protected TKey _Key;
  protected TValue _Value;

  /// <summary>
  /// The attribute applies to the generated backing field, so attached handlers are left out if the
  /// object is binary-serialized.
  /// </summary>
  [field: NonSerialized]
  public event PropertyChangedEventHandler? PropertyChanged;

  protected void RaisePropertyChanged(string propertyName) {
    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
  }

  /// <summary>
  /// A null array is rejected, an empty array raises nothing, and each name is raised in order.
  /// </summary>
  protected void RaisePropertyChanged(params string[] propertyNames) {
    if (propertyNames == null) {
      throw new ArgumentNullException("propertyNames");
    }

    foreach (string name in propertyNames) {
      RaisePropertyChanged(name);
    }
  }

  public TKey Key {
    get => _Key;
    set {
      _Key = value;
      RaisePropertyChanged(nameof(Key));
    }
  }

  public TValue Value {
    get => _Value;
    set {
      _Value = value;
      RaisePropertyChanged(nameof(Value));
    }
  }
}
