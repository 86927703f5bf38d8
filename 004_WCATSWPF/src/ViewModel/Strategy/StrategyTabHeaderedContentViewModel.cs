/*
 * Adds a bindable thumbnail source string to a closable tab page. It starts empty and raises a
 * change notification only when a different value is assigned.
 */
namespace WCATSWPF.ViewModel.Strategy
{
	/// <summary>主界面选项卡上的页（策略实例）</summary>
	public class StrategyTabHeaderedContentViewModel : ClosableTabHeaderedContentViewModel
	{
        #region property changed

        private string _ThumbnailSource = System.String.Empty;

        public string ThumbnailSource
        {
            get { return _ThumbnailSource; }
            set
            {
                if (_ThumbnailSource != value)
                {
                    _ThumbnailSource = value;
                    this.OnPropertyChanged("ThumbnailSource");
                }

            }
        }
        #endregion
    }
}
