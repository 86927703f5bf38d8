using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class AboutViewModel : CloseableViewModel
    {
        private ICommand _WebNavigateCommand;
        private ICommand _EmailCommand;

        public ICommand WebNavigateCommand
        {
            get
            {
                if (this._WebNavigateCommand == null)
                {
                    // UseShellExecute makes the shell open the URI with its registered handler
                    // instead of treating it as an executable path.
                    this._WebNavigateCommand = new RelayCommand((param) =>
                    {
                        var uri = new Uri("http://support.vendor.example:22000/supportsite/");
                        Process.Start(new ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true });
                    });
                }
                return _WebNavigateCommand;
            }
        }
        public ICommand EmailCommand
        {
            get
            {
                if (_EmailCommand == null)
                {
                    _EmailCommand = new RelayCommand((param) =>
                    {
                        // Clipboard access can throw while another process holds it. The catch
                        // drops that error, and the confirmation box is then not shown.
                        try
                        {
                            Clipboard.SetText("team@vendor.example", TextDataFormat.UnicodeText);
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_EmailAddressIsCopiedToClipboard"), ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                        catch (Exception)
                        {

                        }
                    });
                }
                return _EmailCommand;
            }
        }
        public string Version => Assembly.GetExecutingAssembly().GetName().Version.ToString();
        public string CopyrightOwner => ResourcesHelper.GetResource("Res_AllRightsReservedByTORRORENSecurities");
    }
}
