/*
 * Represents one authorization row: account, product and manager fields, a Status flag, and a
 * command that opens a product rule window. Only Status and ProductInfo raise change
 * notifications. Later changes to the other properties raise none.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class AuthorizeItemViewModel : BaseViewModel
    {
        private bool _Status = false;
        private ICommand _CheckRuleCommand;
        private ProductInfo _ProductInfo;

        public string Catsacct { get; set; }
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        public string ManagerId { get; set; }
        public string Accttype { get; set; }
        public string Account { get; set; }
        public string ClientName { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMsg { get; set; }
        public bool Status
        {
            get
            {
                return _Status;
            }
            set
            {
                if (_Status != value)
                {
                    _Status = value;
                    OnPropertyChanged(nameof(Status));
                }
            }
        }

        public ICommand CheckRuleCommand
        {
            get
            {
                if (_CheckRuleCommand == null)
                {
                    // Built once and cached. Each execution opens a new, non-modal window owned by
                    // the application's main window and centered on it. The window shows a
                    // ProductRuleViewModel for this row's ProductId, and its title joins the
                    // product name with a localized suffix.
                    _CheckRuleCommand = new RelayCommand(new Action<object>(param =>
                    {
                        ProductRuleViewModel vm = new ProductRuleViewModel(this.ProductId);
                        Window window = new DefaultWindow()
                        {
                            Title = this.ProductName + "  " + ResourcesHelper.GetResource("Res_RiskControlIndexOf", null),
                            ShowInTaskbar = true,
                            ResizeMode = ResizeMode.CanResizeWithGrip,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Padding = new Thickness(8, 8, 8, 9),
                            Width = 760,
                            Height = 600,
                            Content = vm,
                        };
                        // The rule data is refreshed only after the window has loaded, so the
                        // first fetch runs once the view is in place.
                        window.Loaded += delegate (object o, RoutedEventArgs e)
                        {
                            vm.RefreshCommand.Execute(null);
                        };

                        // Lets the rule view model close its own host window through its
                        // RequestClose event.
                        vm.RequestClose += delegate (object o, EventArgs e)
                        {
                            window.Close();
                        };
                        window.Show();
                    })
                    );
                }
                return _CheckRuleCommand;
            }
        }

        public ProductInfo ProductInfo
        {
            get
            {
                return _ProductInfo;
            }
            set
            {
                if (_ProductInfo != value)
                {
                    _ProductInfo = value;
                    OnPropertyChanged(nameof(ProductInfo));
                }
            }
        }
    }
}
