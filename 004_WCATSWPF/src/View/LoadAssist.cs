using System.Windows;
using System.Windows.Input;

namespace WCATSWPF.View
{
    /// <summary>
    /// Runs a command each time the element is loaded, with the element as parameter: the views bind
    /// it to BaseViewModel.LoadCommand, which runs OnFirstLoad once and OnLoad every time.
    /// </summary>
    public static class LoadAssist
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(LoadAssist),
                new PropertyMetadata(null, OnCommandChanged));

        public static ICommand GetCommand(DependencyObject d) => (ICommand)d.GetValue(CommandProperty);

        public static void SetCommand(DependencyObject d, ICommand value) => d.SetValue(CommandProperty, value);

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not FrameworkElement element)
            {
                return;
            }
            element.Loaded -= Element_Loaded;
            if (e.NewValue != null)
            {
                element.Loaded += Element_Loaded;
                // bound after the element was loaded (a template applied late): run it now
                if (element.IsLoaded)
                {
                    Element_Loaded(element, null);
                }
            }
        }

        private static void Element_Loaded(object sender, RoutedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            ICommand command = GetCommand(element);
            if (command != null && command.CanExecute(element))
            {
                command.Execute(element);
            }
        }
    }
}
