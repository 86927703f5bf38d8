// Stands in for Xceed.Wpf.AvalonDock.Layout.LayoutDocument of AvalonDock (not served here): one
// document of a docking layout and the content (a view model) it shows.
using System.ComponentModel;

namespace Xceed.Wpf.AvalonDock.Layout
{
    public class LayoutDocument : INotifyPropertyChanged
    {
        private object _content;

        public object Content
        {
            get => _content;
            set
            {
                if (!ReferenceEquals(_content, value))
                {
                    _content = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Content)));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
