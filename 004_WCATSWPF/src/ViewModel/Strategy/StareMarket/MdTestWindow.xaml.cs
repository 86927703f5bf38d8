/*
 * Code-behind for a test dialog whose DataContext is a new MdTestViewModel. ViewModel only casts
 * DataContext, so replacing DataContext changes what it returns.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    public partial class MdTestWindow : Window
    {
        public MdTestWindow()
        {
            InitializeComponent();
            ViewModel = new MdTestViewModel();
        }

        public MdTestViewModel ViewModel
        {
            get
            {
                return ((MdTestViewModel)(DataContext));
            }
            set
            {
                DataContext = value;
            }
        }

        /// <summary>
        /// DialogResult can be set only on a window shown with ShowDialog. Otherwise the empty
        /// catch ignores the resulting InvalidOperationException and nothing happens.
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
