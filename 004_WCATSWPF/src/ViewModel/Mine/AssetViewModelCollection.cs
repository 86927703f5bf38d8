/*
 * Hosts the asset page's tabs, in the order mainland, Hong Kong, then overseas. The first run of
 * LoadCommand starts loading every child that implements IAssetViewModel, deferred through a
 * one-shot timer. Every run restores the children's layout and reselects the last tab if none is
 * selected. SelectedTab remembers its most recent non-null value in LastSelectedTab, which is what
 * lets a tab cleared while the page was hidden be restored.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows;
using WCATSWPF.Common;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.Mine
{
    public class AssetViewModelCollection : ObservableCollection<BaseViewModel>, IIconViewModel, INotifyPropertyChanged
    {
        public string IconSource => "/WCATSWPF;component/Image/asseticon.png";
        public string AccentIconSource => "/WCATSWPF;component/Image/asseticonaccent.png";
        public string DisplayName { get; set; }

        /// <summary>
        /// Only the first execution schedules loading; the timer lets the command return before the
        /// children start their adapter calls. Every execution, first or later, restores child
        /// layouts and the previous tab.
        /// </summary>
        public ICommand LoadCommand => this._LoadCommand ?? (this._LoadCommand = new RelayCommand(
            param =>
            {
                if (!this._HasLoaded)
                {
                    this._HasLoaded = true;
                    DispatcherTimer t = new DispatcherTimer();
                    t.Interval = TimeSpan.FromMilliseconds(10);
                    t.Tick += (o, e) =>
                    {
                        // Stopping inside the tick makes the 10 ms timer fire exactly once.
                        t.Stop();
                        this.LoadData();
                    };
                    t.Start();
                }

                foreach (BaseViewModel childvm in this)
                {
                    childvm.RecoverLayoutVisible();
                }

                if (SelectedTab == null && LastSelectedTab != null)
                {
                    SelectedTab = LastSelectedTab;
                }
            }));

        private bool _HasLoaded = false;
        private ICommand _LoadCommand;


        /// <summary>
        /// Children that do not implement IAssetViewModel are skipped, and each AssetViewModel
        /// further defers its own work to an idle dispatcher callback.
        /// </summary>
        private void LoadData()
        {
            foreach (BaseViewModel childvm in this)
            {
                if (childvm is IAssetViewModel)
                {
                    (childvm as IAssetViewModel).LoadData();
                }
            }
        }

        /// <summary>
        /// Hides the layout of every child; RecoverLayoutVisible and LoadCommand bring it back.
        /// </summary>
        public void SetLayoutVisible(bool bottomVisible)
        {
            foreach (BaseViewModel childvm in this)
            {
                childvm.LayoutInvisible();
            }
        }

        public void RecoverLayoutVisible()
        {
            foreach (BaseViewModel childvm in this)
            {
                childvm.RecoverLayoutVisible();
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;

            if (handler != null)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }
        #endregion

        #region 
        /// <summary>
        /// Setting null clears the current tab but leaves LastSelectedTab untouched, which is what
        /// LoadCommand later restores.
        /// </summary>
        public IAssetViewModel SelectedTab
        {
            get { return this._SelectedTab; }
            set
            {
                if (this._SelectedTab != value)
                {
                    this._SelectedTab = value;
                    this.OnPropertyChanged("SelectedTab");
                    if (value != null)
                    {
                        this.LastSelectedTab = value;
                    }
                }
            }
        }

        private IAssetViewModel _SelectedTab;

        public IAssetViewModel LastSelectedTab
        {
            get { return this._LastSelectedTab; }
            set
            {
                if (this._LastSelectedTab != value)
                {
                    this._LastSelectedTab = value;
                    this.OnPropertyChanged("LastSelectedTab");
                }
            }
        }
        private IAssetViewModel _LastSelectedTab;
        #endregion

        /// <summary>
        /// The children are created immediately, but no data is loaded until LoadCommand runs.
        /// </summary>
        public AssetViewModelCollection()
        {
            this.DisplayName = ResourcesHelper.GetResource("Res_MyAsset");

            this.Add(new AssetViewModel("0"));
            this.Add(new AssetViewModel("2"));
            this.Add(new OverseaAssetViewModel());
        }
    }
}
