/*
 * A WPF control that keeps the current page of a paged list between 1 and PageCount, and offers
 * Previous and Next commands for its template to bind. Every write to CurrentPage, whether from a
 * binding, a command or code, goes through CoerceCurrentPage first. Only a change in the coerced
 * value reaches OnCurrentPageChanged, which raises the bubbling IndexChanged event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// Page switcher of the OTC lists (OTCSwapOrderSumViewModel.IndexChanged reads CurrentPage):
    /// CurrentPage runs from 1 to PageCount; each change raises IndexChanged.
    /// </summary>
    public class Pagination : Control
    {
        /// <summary>
        /// Two-way by default, so the page picked here is written back to a bound view model
        /// property without Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty CurrentPageProperty = DependencyProperty.Register(
            nameof(CurrentPage), typeof(int), typeof(Pagination),
            new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnCurrentPageChanged, CoerceCurrentPage));

        public static readonly DependencyProperty PageCountProperty = DependencyProperty.Register(
            nameof(PageCount), typeof(int), typeof(Pagination), new PropertyMetadata(1));

        public static readonly RoutedEvent IndexChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(IndexChanged), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Pagination));

        public int CurrentPage
        {
            get { return (int)GetValue(CurrentPageProperty); }
            set { SetValue(CurrentPageProperty, value); }
        }

        public int PageCount
        {
            get { return (int)GetValue(PageCountProperty); }
            set { SetValue(PageCountProperty, value); }
        }

        public event RoutedEventHandler IndexChanged
        {
            add { AddHandler(IndexChangedEvent, value); }
            remove { RemoveHandler(IndexChangedEvent, value); }
        }

        public ICommand PreviousCommand { get; }

        public ICommand NextCommand { get; }

        public Pagination()
        {
            PreviousCommand = new RelayCommand(_ => CurrentPage--, _ => CurrentPage > 1);
            NextCommand = new RelayCommand(_ => CurrentPage++, _ => CurrentPage < PageCount);
        }

        /// <summary>
        /// Examples: 0 becomes 1; 7 with PageCount 5 becomes 5; 7 with PageCount 0 stays 7, because
        /// a count of 0 or less sets no upper bound.
        /// </summary>
        private static object CoerceCurrentPage(DependencyObject d, object value)
        {
            int page = (int)value;
            int count = ((Pagination)d).PageCount;
            return page < 1 ? 1 : page > count && count > 0 ? count : page;
        }

        private static void OnCurrentPageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Pagination pagination = (Pagination)d;
            // Setting 9 while on page 5 of 5 is coerced back to 5. The value does not change, so
            // no event is raised.
            pagination.RaiseEvent(new RoutedEventArgs(IndexChangedEvent, pagination));
        }
    }
}
