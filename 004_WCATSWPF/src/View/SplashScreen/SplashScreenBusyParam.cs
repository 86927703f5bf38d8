/*
 * Turns the splash message into a busy indicator. The first message creates one BusyViewModel
 * under a lock, and every later value only updates that indicator's text before the base setter
 * stores and announces it.
 */
using WCATSWPF.ViewModel;

namespace WCATSWPF.View.SplashScreen
{
    /// <summary>
    /// 繁忙窗口参数
    /// </summary>
    public class SplashScreenBusyParam : SplashScreenParam
    {
        protected readonly object LockParam = new object();
        protected override void SetMessage(object value)
        {
            lock (this.LockParam)
            {
                if (this._Message == null)
                {
                    this.busy = new BusyViewModel() { IsBusy = true };
                    this._Message = busy;
                }
            }
            this.busy.Text = value?.ToString();
            base.SetMessage(this.busy);
        }

        private BusyViewModel busy;

        public SplashScreenBusyParam() : base(null)
        {
        }
    }
}
