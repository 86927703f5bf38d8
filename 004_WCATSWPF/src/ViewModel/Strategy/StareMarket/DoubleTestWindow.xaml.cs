/*
 * Code-behind for a test dialog whose DataContext is a new DoubleTestViewModel. ViewModel is only
 * a typed view of DataContext, so it returns whatever DataContext currently holds.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    public partial class DoubleTestWindow : Window
    {
        public DoubleTestWindow()
        {
            InitializeComponent();
            ViewModel = new DoubleTestViewModel();
        }

        public DoubleTestViewModel ViewModel
        {
            get
            {
                return ((DoubleTestViewModel)(DataContext));
            }
            set
            {
                DataContext = value;
            }
        }

        /// <summary>
        /// Setting DialogResult closes a window opened with ShowDialog. It throws
        /// InvalidOperationException for a non-modal window, and the empty catch turns that click
        /// into a no-op.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = true;
            }
            catch (Exception)
            {
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = false;
            }
            catch (Exception)
            {
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
            }
            catch (Exception)
            {
            }
        }
    }
}
