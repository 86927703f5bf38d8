/*
 * A window whose view model lives in its DataContext. The constructor loads the XAML layout, then
 * creates a SelectCommodityViewModel and passes it the window itself, so that bindings resolve
 * against that view model.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using WCATSWPF.Const;

namespace WCATSWPF.View
{
    /// <summary>
    /// Interaction logic for SelectCommodityView.xaml
    /// </summary>
    public partial class SelectCommodityView : Window
    {

        public SelectCommodityView()
        {
            InitializeComponent();

            this.ViewModel = new SelectCommodityViewModel(this);
        }
        public SelectCommodityViewModel ViewModel
        {
            // The getter casts DataContext, so setting DataContext to another type makes it throw.
            get => (SelectCommodityViewModel)DataContext;
            set
            {
                DataContext = value;
            }
        }
    }
}
