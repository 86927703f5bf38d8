/*
 * Asks the import view model to pick a file and, only when SwitchFile returns true, shows that
 * view model as the content of a fixed-size modal window owned by the main window. The window
 * closes when the view model raises RequestClose.
 */
using CATSBizManager_CSharp;
using System.Windows;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    public class ToPriceOrderHelper
    {
        public static void DoImportCSVFile(ToPriceOrderStrategyCategoryCore toPriceOrderStrategyCategoryBase)
        {
            ToPriceOrderCSVImportViewModel toPriceOrderViewModel = new(toPriceOrderStrategyCategoryBase);

            // A false result returns before any window is built.
            if (!toPriceOrderViewModel.SwitchFile())
            {
                return;
            }

            DefaultWindow window = new()
            {
                Title = System.ResourcesHelper.GetResource("Res_ImportFile"),
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false,
                Owner = Application.Current.MainWindow,
                Width = 680,
                Height = 600,
                Content = toPriceOrderViewModel,
                ResizeMode = ResizeMode.NoResize
            };

            // The handler is attached before ShowDialog because that call blocks until the window
            // closes.
            toPriceOrderViewModel.RequestClose += delegate
            {
                window.Close();
            };

            window.ShowDialog();
        }
    }
}
