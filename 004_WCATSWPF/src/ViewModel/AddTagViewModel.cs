/*
 * Applies one tag name to a list of items in a category. AddCommand is enabled while the trimmed
 * tag is non-blank. When run, it validates on a worker thread, calls CATSTagAdapter.AddTag once
 * per item behind a mask and busy indicator, reports each failure in a message box and then closes
 * the dialog. Message boxes and the close are posted to the application dispatcher because the
 * loop runs off the UI thread.
 */
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common.Commands;
using WCATSWPF.Common;
using System.Windows;
using System.Windows.Input;

namespace WCATSWPF.ViewModel
{
    public class AddTagViewModel : CloseableViewModel
    {
        private string _Tag = string.Empty;
        /// <summary>
        ///TagName
        /// </summary>
        public string Tag
        {
            get
            {
                return _Tag;
            }
            set
            {
                if (_Tag != value)
                {
                    _Tag = value;
                    OnPropertyChanged(nameof(Tag));
                }
            }
        }

        /// <summary>
        /// The constructor sets this to an empty list, and ItemsCount still treats null as zero.
        /// </summary>
        private List<string> _ItemList;
        /// <summary>
        /// Item
        /// </summary>
        public List<string> ItemList
        {
            get
            {
                return _ItemList;
            }
            set
            {
                if (_ItemList != value)
                {
                    _ItemList = value;
                    OnPropertyChanged(nameof(ItemList));
                }
            }
        }
        /// <summary>
        /// Item总数
        /// </summary>
        public int ItemsCount
        {
            get
            {
                if (this.ItemList == null)
                {
                    return 0;
                }
                else
                {
                    return this.ItemList.Count;
                }
            }
        }
        /// <summary>
        /// 显示统计笔数
        /// </summary>
        public bool ShowStatisticCount
        {
            get
            {
                return ItemsCount > 1;
            }
        }


        private BusyViewModel _BusyViewModel = new BusyViewModel();
        public BusyViewModel BusyViewModel
        {
            get => _BusyViewModel; set
            {
                this.UpdateProperty(ref _BusyViewModel, value);
            }
        }



        private bool _MaskLayerVisible;
        public bool MaskLayerVisible
        {
            get
            {
                return _MaskLayerVisible;
            }
            set
            {
                if (_MaskLayerVisible != value)
                {
                    _MaskLayerVisible = value;
                    OnPropertyChanged(nameof(MaskLayerVisible));
                }
            }
        }

        private string _category = string.Empty;
        public AddTagViewModel(string category)
        {
            this.ItemList = new List<string>();
            this._category = category;
        }
        private ICommand _AddCommand;
        public ICommand AddCommand
        {
            get
            {
                if (_AddCommand == null)
                {
                    _AddCommand = new AsyncCommand<object>(
                    async (param) =>
                    {
                        // The body runs on a thread-pool thread, and the awaited task ends only
                        // after the loop and cleanup have run.
                        await Task.Run(() =>
                        {
                            // Checks run in order and stop at the first failure: an empty list,
                            // then a trimmed tag over 128 characters, then more than 2000 items.
                            // Each posts a reminder and returns before the mask is shown.
                            if (ItemList.Count == 0)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() => { MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectTheItemToBeTagged"), ResourcesHelper.GetResource("Res_Remind"), true); }));
                                return;
                            }
                            // The local shadows the property, so every item gets the same trimmed
                            // value captured once.
                            var Tag = this.Tag.Trim();
                            if (Tag.Length > 128)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() => { MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TagNameIsTooLong"), ResourcesHelper.GetResource("Res_Remind"), true); }));
                                return;
                            }
                            if (ItemList.Count > 2000)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() => { MessageBoxUtils.WPFMessageBox.Show("单次添加标签数量不能超过2000", ResourcesHelper.GetResource("Res_Remind"), true); }));
                                return;
                            }
                            this.MaskLayerVisible = true;

                            this.BusyViewModel.Reset();
                            for (int i = 0; i < ItemList.Count; i++)
                            {
                                // A new event per item lets the loop wait for that item's
                                // callback, but for at most 20 ms, and not at all after the last
                                // item. With 3 items the loop waits at most 2 x 20 = 40 ms.
                                var autoEvent = new AutoResetEvent(false);
                                var item = ItemList[i];
                                CATSTagAdapter.AddTag(this._category, item, Tag, (bool ret, string msg) =>
                                {
                                    // The event is signalled before the result is checked, so the
                                    // loop resumes whether the add succeeded or not. A failure
                                    // message names the item and the adapter's text.
                                    autoEvent.Set();
                                    if (!ret)
                                    {
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToAddTag") + ":" + item + "," + msg, ResourcesHelper.GetResource("Res_Remind"), true);
                                        }));
                                    }
                                });
                                if (i < ItemList.Count - 1)
                                {
                                    autoEvent.WaitOne(20);
                                }
                            }
                            // The close is only posted, and the busy state and mask are cleared
                            // right after. Callbacks that arrive later can still show failure
                            // boxes.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.CloseCommand.Execute(null);
                            }));
                            this.BusyViewModel.Close();
                            this.MaskLayerVisible = false;
                        });
                    },
                    (param) =>
                    {
                        // Enabled only when the trimmed tag is non-blank. The item list is checked
                        // when the command runs instead.
                        return !Tag.Trim().IsNullOrEmptyOrWhiteSpace();
                    });
                }
                return _AddCommand;
            }
        }



    }
}
