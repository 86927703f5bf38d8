/*
 * A strategy editor tab that shows whether its strategy is running and hands saving to its
 * CSViewModel content.
 */
using CATSBizManager_CSharp;
using WCATSWPF.DataService;

namespace WCATSWPF.ViewModel.ClientStrategy
{
    /// <summary>
    /// CS策略页签
    /// </summary>
    public class CSTabHeaderedContentViewModel : FileEditTabHeaderedContentViewModel
    {
        /// <summary>
        /// Mirrored from the content's ExecutingEvent by the frame.
        /// </summary>
        private bool _IsExecuting;
        public bool IsExecuting
        {
            get { return _IsExecuting; }
            set
            {
                if(_IsExecuting!=value)
                {
                    _IsExecuting = value;
                    OnPropertyChanged("IsExecuting");
                }
            }
        }

        /// <summary>
        /// Saving is delegated to CSViewModel.SaveContent, and any other kind of content is
        /// ignored.
        /// </summary>
        public override void SaveContent(object content)
        {            
            if (content is CSViewModel)
            {
                // 执行cs的保存文件函数
                var css = (content as CSViewModel);
                css.SaveContent();
            }
        }
    }   
}
