/*
 * Holds one strategy entry for binding: whether it is checked, its text and its name. Each setter
 * raises a property change only when the value actually differs.
 */
namespace WCATSWPF.ViewModel
{
    public class StrategyItem : CloseableViewModel
    {
        /// <summary>
        /// Entries start unchecked with empty text; the name stays null until it is set.
        /// </summary>
        private bool _IsStrategyChecked = false;
        private string _StrategyText = "";
        private string _StrategyName;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsStrategyChecked
        {
            get
            {
                return _IsStrategyChecked;
            }
            set
            {
                if (value != _IsStrategyChecked)
                {
                    _IsStrategyChecked = value;
                    OnPropertyChanged(nameof(IsStrategyChecked));
                }

            }
        }

        /// <summary>
        /// 策略提示
        /// </summary>
        public string StrategyText
        {
            get { return _StrategyText; }
            set
            {
                if (_StrategyText != value)
                {
                    _StrategyText = value;
                    OnPropertyChanged(nameof(StrategyText));
                }

            }
        }

        /// <summary>
        ///  策略名称
        /// </summary>
        public string StrategyName
        {
            get
            {
                return _StrategyName;
            }
            set
            {
                // Uses string equality, so assigning a value equal to the current one raises no
                // notification.
                if (_StrategyName != value)
                {
                    _StrategyName = value;
                    OnPropertyChanged(nameof(StrategyName));
                }

            }

        }
    }
}
