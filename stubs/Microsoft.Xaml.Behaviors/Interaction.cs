// Stands in for Microsoft.Xaml.Behaviors.Interaction and BehaviorCollection of the package
// Microsoft.Xaml.Behaviors.Wpf (not served here): the attached Interaction.Behaviors list of an
// element, which attaches each behavior put in it to that element and detaches each one taken out.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public static class Interaction
    {
        private static readonly DependencyProperty ShadowBehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new FrameworkPropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(ShadowBehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(ShadowBehaviorsProperty, behaviors);
                behaviors.Attach(obj);
            }
            return behaviors;
        }
    }

    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        private readonly List<Behavior> _attached = new List<Behavior>();

        internal BehaviorCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        private DependencyObject AssociatedObject { get; set; }

        internal void Attach(DependencyObject obj)
        {
            AssociatedObject = obj;
            foreach (var behavior in this)
                AttachItem(behavior);
        }

        private void AttachItem(Behavior behavior)
        {
            // A behavior listed twice is attached once and its second entry is skipped, and taking
            // either entry out detaches it; the package's collection instead throws when an item
            // it already holds is added.
            if (AssociatedObject == null || _attached.Contains(behavior))
                return;
            behavior.Attach(AssociatedObject);
            _attached.Add(behavior);
        }

        private void DetachItem(Behavior behavior)
        {
            if (_attached.Remove(behavior))
                behavior.Detach();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var behavior in _attached.ToArray())
                    DetachItem(behavior);
                foreach (var behavior in this)
                    AttachItem(behavior);
                return;
            }
            if (e.OldItems != null)
                foreach (Behavior behavior in e.OldItems)
                    DetachItem(behavior);
            if (e.NewItems != null)
                foreach (Behavior behavior in e.NewItems)
                    AttachItem(behavior);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection();
        }
    }
}
