// Stands in for CefSharp.WinForms.ChromiumWebBrowser (not served here): a plain WinForms control
// that loads no browser. It shows the address it was given; there is no page, so no title comes,
// and back/forward/reload only report an idle page with no history.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        public ChromiumWebBrowser(string address)
        {
            Address = address ?? string.Empty;
            Text = Address;
            BackColor = SystemColors.Window;
            ForeColor = SystemColors.GrayText;
        }

        public string Address { get; }

        public bool CanGoBack => false;

        public bool CanGoForward => false;

        public IKeyboardHandler KeyboardHandler { get; set; }

        public IDownloadHandler DownloadHandler { get; set; }

        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

        public event EventHandler<TitleChangedEventArgs> TitleChanged;

        public void Back()
        {
            OnLoadingStateChanged();
        }

        public void Forward()
        {
            OnLoadingStateChanged();
        }

        public void Reload()
        {
            OnLoadingStateChanged();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            OnLoadingStateChanged();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Address, Font, ClientRectangle, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }

        private void OnLoadingStateChanged()
        {
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(CanGoForward, CanGoBack, false));
        }
    }
}
