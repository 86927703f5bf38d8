/*
 * Tab view model for a back-test editor. It tracks whether a run is executing, and it passes
 * saving on to the tab's content view model.
 */
using System.Collections.Concurrent;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    /// <summary>
    /// 策略编辑头部和编辑内容视图模型
    /// </summary>
    public class BackTestTabHeaderedContentViewModel : FileEditTabHeaderedContentViewModel
    {
        private bool _IsExecuting;

        public bool IsExecuting
        {
            get { return _IsExecuting; }

            set
            {
                // Change notification fires only on a real change, so assigning the current value
                // again raises nothing.
                if (_IsExecuting != value)
                {
                    _IsExecuting = value;
                    OnPropertyChanged(nameof(IsExecuting));
                }
            }
        }


        public BackTestTabHeaderedContentViewModel()
            : base()
        {
	
        }

        public override void SaveContent(object content)
        {
            // Content that is null or not a PythonBackTestViewModel is ignored, and nothing is
            // saved.
            PythonBackTestViewModel viewModel = content as PythonBackTestViewModel;
            if (viewModel != null)
            {
                viewModel.SaveContent();
            }
        }

    }
}
