/*
 * Code-behind for a dialog window built on DefaultWindow: the constructor loads the XAML-defined
 * layout through InitializeComponent, and the click handler closes the window without setting any
 * result.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using WCATSWPF.Const;
using WCATSWPF.ViewModel;

namespace WCATSWPF.View
{
    /// <summary>
    /// Interaction logic for ColumnVisibilityDialog.xaml
    /// </summary>
    public partial class ColumnVisibilityDialog : DefaultWindow
    {
        public ColumnVisibilityDialog()
        {
            InitializeComponent();
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
