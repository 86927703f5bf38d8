/*
 * Tab header view model that adds three icon paths plus selection and hover state to a headered
 * content view model. Every setter raises a notification only on an actual change. Setting
 * IsSelected or IsMouseOver from false to true also calls DoGenerate, after the notification,
 * while setting either back to false does not. DisableFloat lets a tab refuse float requests by
 * skipping the base handling entirely.
 */
using System.Collections.Concurrent;

namespace WCATSWPF.ViewModel
{
    public class TabHeaderedContentViewModel:HeaderedContentViewModel,IIconViewModel
    {
        private string _IconSource;
        private string _AccentIconSource;
        private string _MouseOverIconSource;
        private bool _IsSelected;
        private bool _IsMouseOver;

        public string IconSource
        {
            get { return _IconSource; }
            set
            {
                if (_IconSource != value)
                {
                    _IconSource = value;
                    OnPropertyChanged("IconSource");
                }
            }
        }

        public string AccentIconSource
        {
            get { return _AccentIconSource; }
            set
            {
                if (_AccentIconSource != value)
                {
                    _AccentIconSource = value;
                    OnPropertyChanged("AccentIconSource");
                }
            }
        }

        public string MouseOverIconSource
        {
            get { return _MouseOverIconSource; }
            set
            {
                if (_MouseOverIconSource != value)
                {
                    _MouseOverIconSource = value;
                    OnPropertyChanged("MouseOverIconSource");
                }
            }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    OnPropertyChanged("IsSelected");
                    // Reached only on a real change, so DoGenerate runs once per false-to-true
                    // transition, not on repeated assignments of true.
                    if (_IsSelected)
                    {
                        DoGenerate();
                    }
                }
            }
        }

        public bool IsMouseOver
        {
            get { return _IsMouseOver; }
            set
            {
                if (_IsMouseOver != value)
                {
                    _IsMouseOver = value;
                    OnPropertyChanged("IsMouseOver");
                    // Hovering triggers the same DoGenerate as selecting, so the content can be
                    // generated before the tab is selected.
                    if (_IsMouseOver)
                    {
                        DoGenerate();
                    }
                }
            }
        }

        public bool DisableFloat { get; set; }

        /// <summary>
        /// With DisableFloat set, the request is dropped silently and the base class never sees it.
        /// </summary>
        public override void OnRequestFloat(string source)
        {
            if (DisableFloat)
            {
                return;
            }
            base.OnRequestFloat(source);
        }
    }

}
