/*
 * A floatable view model with a header, content and an optional generator that defers building the
 * content. Content is produced by calling Generator only after DoGenerate has run once. After
 * that, assigning a new Generator regenerates at once. DetachContent clears the content and resets
 * the flag, so the next DoGenerate builds it again. One lock guards the flag and generation
 * together.
 */
namespace WCATSWPF.ViewModel
{
    public class HeaderedContentViewModel : FloatableViewModel
    {
        /// <summary>
        /// 头部区域的数据
        /// </summary>
        public object Header
        {
            get => _Header;
            // A string header is also copied into DisplayName, which the floating window title is
            // bound to; other header objects leave DisplayName unchanged.
            set
            {
                if (_Header != value)
                {
                    _Header = value;
                    OnPropertyChanged("Header");

                    if (_Header is string)
                    {
                        DisplayName = _Header as string;
                        OnPropertyChanged("DisplayName");
                    }
                }
            }
        }

        /// <summary>
        /// 内容区域的数据
        /// </summary>
        public object Content
        {
            get => _Content;
            set
            {
                if (_Content != value)
                {
                    _Content = value;
                    OnPropertyChanged("Content");
                }
            }
        }

        /// <summary>
        /// 内容区域的数据，可延迟的
        /// </summary>
        public ContentGenerator Generator
        {
            get => _Generator;
            set
            {
                if (_Generator != value)
                {
                    _Generator = value;
                    OnPropertyChanged("Generator");

                    lock (_GeneratorLock)
                    {
                        if (_HasGenerate)
                        {
                            DoGenerateInternal();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first call generates; repeated calls do nothing until DetachContent resets the
        /// flag.
        /// </summary>
        public void DoGenerate()
        {
            lock (_GeneratorLock)
            {
                if (!_HasGenerate)
                {
                    _HasGenerate = true;

                    DoGenerateInternal();
                }
            }
        }

        public void DetachContent()
        {
            lock (_GeneratorLock)
            {
                Content = null;
                _HasGenerate = false;
            }
        }

        private void DoGenerateInternal()
        {
            // With no generator, Content keeps whatever it held.
            if (Generator != null)
            {
                var p = Generator();
                Content = p;
            }
        }

        public object SimpleSpell
        {
            get => _SimpleSpell;
            set
            {
                if (_SimpleSpell != value)
                {
                    _SimpleSpell = value;
                    OnPropertyChanged("SimpleSpell");
                }
            }
        }

        object _Header;
        object _Content;
        object _GeneratorLock = new object();
        bool _HasGenerate = false;
        ContentGenerator _Generator = null;
        object _SimpleSpell;
    }
}
