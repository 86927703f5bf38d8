/*
 * Keeps a list of custom group names in the base class's CustomList, in step with the
 * "ETFCustomList" configuration entry, which stores them as one comma-separated string.
 * LoadCustomList fills the list from that entry. AddCustomCommand opens a modal dialog, and each
 * completed add appends a name and sets HasChange. ConfirmCommand runs PrevConfirm, which refuses
 * more than five groups and otherwise writes the list back. It then raises ConfirmEvent and
 * closes. IsQueryingCustomList is true only while LoadCustomList runs.
 */
using System;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFSetCustomListViewModel : Base.SetCustomListViewModel
    {
        bool _IsQueryingCustomList;
        bool _HasChange;
        public bool IsQueryingCustomList
        {
            get
            {
                return _IsQueryingCustomList;
            }
            set
            {
                if (_IsQueryingCustomList != value)
                {
                    _IsQueryingCustomList = value;
                    OnPropertyChanged("IsQueryingCustomList");
                }
            }
        }
        public bool HasChange
        {
            get
            {
                return _HasChange;
            }
            protected set
            {
                if (_HasChange != value)
                {
                    _HasChange = value;
                    OnPropertyChanged("HasChange");
                    // Makes WPF re-evaluate CanExecute on every command, so controls bound to
                    // commands refresh once HasChange flips.
                    System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                }
            }
        }
        System.Windows.Input.ICommand _AddCustomCommand;
        public System.Windows.Input.ICommand AddCustomCommand
        {
            get
            {
                if (_AddCustomCommand == null)
                {
                    // Created once on first access and cached. CanExecute always returns true.
                    _AddCustomCommand = new Common.RelayCommand((param) =>
                    {
                        ETFCustomListAddViewModel customListAddViewModel = new ETFCustomListAddViewModel();
                        // The sender is the add view model. Any other sender, including null, adds
                        // nothing, but the dialog is still closed below.
                        customListAddViewModel.AddCompleted += (o, e) =>
                        {
                            if (o != null)
                            {
                                ETFCustomListAddViewModel vm = o as ETFCustomListAddViewModel;
                                if (vm != null)
                                {
                                    if (CustomList != null)
                                    {
                                        CustomList.Add(new Base.SetCustomListViewModel.CustomItemEx { CustomName = vm.CustomName });
                                    }
                                    // HasChange is set even when CustomList is null and nothing
                                    // was added.
                                    HasChange = true;
                                }
                            }
                            // Runs after every completion, so one completed add always ends the
                            // dialog.
                            customListAddViewModel.CloseCommand.Execute(null);
                        };

                        DefaultWindow window = new DefaultWindow
                        {
                            Title = "添加自选股分组",
                            ShowInTaskbar = false,
                            ResizeMode = System.Windows.ResizeMode.NoResize,
                            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                            Owner = System.Windows.Application.Current.MainWindow,
                            Width = 250,
                            Height = 160,
                            Content = customListAddViewModel
                        };
                        // Subscribed before ShowDialog because ShowDialog blocks until the window
                        // closes; a handler attached afterwards would never close this window.
                        customListAddViewModel.RequestClose += (o, e) =>
                        {
                            window.Close();
                        };
                        window.ShowDialog();

                    }, (param) => true);
                }
                return _AddCustomCommand;
            }
        }


        /// <summary>
        /// 确认前预备动作，returnfalse则不执行后续动作
        /// </summary>
        /// <returns></returns>
        protected virtual bool PrevConfirm()
        {
            string str = "";
            // The limit is checked before anything is saved. With 6 groups it returns false and
            // the configuration is untouched; with 5 it saves.
            if (CustomList.Count > 0)
            {
                if (CustomList.Count > 5)
                {
                    return false;
                }
                foreach (var item in CustomList)
                {
                    // Every name gets a trailing comma, so groups A and B build "A,B,", which
                    // TrimEnd turns into "A,B".
                    str += item.CustomName + ",";
                }
                Helper.WHelper.ModifyConfiguration("ETFCustomList", str.TrimEnd(','));
            }
            else
            {
                // An empty list is stored as an empty string, which LoadCustomList reads as having
                // no groups.
                Helper.WHelper.ModifyConfiguration("ETFCustomList", "");
            }
            return true;

        }
        System.Windows.Input.ICommand _ConfirmCommand;
        public event EventHandler ConfirmEvent;
        public System.Windows.Input.ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new Common.RelayCommand((param) =>
                    {
                        // On false the window stays open, so the user can remove groups and
                        // confirm again.
                        if (PrevConfirm())
                        {
                            // Raised before the close, so subscribers run while the view model is
                            // still open.
                            ConfirmEvent?.Invoke(this, new EventArgs());
                            CloseCommand.Execute(null);
                        }
                        else
                        {
                            MessageBoxUtils.WPFMessageBox.Show("分组不能超过5个", ResourcesHelper.GetResource("Res_Remind"));
                        }
                    }, (param) => true);
                }
                return _ConfirmCommand;
            }
        }

        public ETFSetCustomListViewModel() : base()
        {

            this.ConfirmEvent += ETFSetCustomListViewModel_ConfirmEvent;

        }

        private async void ETFSetCustomListViewModel_ConfirmEvent(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Appends to CustomList without clearing it, so calling this twice lists the same groups
        /// twice. IsQueryingCustomList is set here while loading and reset when loading ends.
        /// </summary>
        public async void LoadCustomList()
        {
            IsQueryingCustomList = true;

            // A missing, empty or whitespace-only entry yields no items. Otherwise "A,B" gives two
            // items, and "A,,B" gives three, the middle one with an empty name.
            string[] configCustomList = string.IsNullOrWhiteSpace(Helper.WHelper.GetConfigByKey("ETFCustomList")) ? null : Helper.WHelper.GetConfigByKey("ETFCustomList").Split(',');
            if (configCustomList != null)
            {
                for (int i = 0; i < configCustomList.Length; i++)
                {
                    CustomList.Add(new Base.SetCustomListViewModel.CustomItemEx { CustomName = configCustomList[i] });
                }

            }
            IsQueryingCustomList = false;

        }

    }
}
