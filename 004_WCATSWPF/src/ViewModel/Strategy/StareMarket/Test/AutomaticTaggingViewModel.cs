/*
 * Captures a WPF window for an automatic tagging run and writes the result to disk. Init must run
 * first: it stores the window, takes the tree and tag entries into Param, snapshots each scroll
 * viewer's content into Bitmaps, and collects the text of selected tabs into Tabs. Save then
 * creates the output folder from Param's name, writes the window image and the scroll snapshots
 * chosen in View's list, opens each menu and combo box to capture its drop-down, and appends an
 * entry for each item whose text passes TestHelper.IsMatchCnText. Finally it writes Param as
 * data.json. RemoveCommand deletes an entry and its adorner, then renumbers the entries that
 * remain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;


namespace WCATSWPF.ViewModel.Strategy.StareMarket.Test
{
    /// <summary>
    /// 自动打标
    /// </summary>
    public class AutomaticTaggingViewModel : Common.ViewModelBase
    {
        #region Param
        /// <summary>
        /// Init, RemoveCommand, Save and GetSubDir all read and change this one object, so
        /// replacing it between Init and Save changes what gets saved.
        /// </summary>
        public Param Param
        {
            get => _Param;
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged("Param");
                }
            }
        }
        #endregion Param

        #region Bitmaps
        /// <summary>
        /// Filled by Init with one snapshot per scroll viewer; SaveScrollItems writes the ones
        /// selected in View.lb, not the whole list.
        /// </summary>
        protected List<System.Windows.Media.Imaging.RenderTargetBitmap> _Bitmaps;
        /// <summary>
        /// Bitmaps
        /// </summary>
        public List<System.Windows.Media.Imaging.RenderTargetBitmap> Bitmaps
        {
            get => _Bitmaps;
            set
            {
                if (_Bitmaps != value)
                {
                    _Bitmaps = value;
                    OnPropertyChanged("Bitmaps");
                }
            }
        }
        #endregion Bitmaps

        #region Tabs
        /// <summary>
        /// Each string is the joined text of a selected tab, first from the tagged window and then
        /// from the application's main window.
        /// </summary>
        protected List<string> _Tabs;
        /// <summary>
        /// Tabs
        /// </summary>
        public List<string> Tabs
        {
            get => _Tabs;
            set
            {
                if (_Tabs != value)
                {
                    _Tabs = value;
                    OnPropertyChanged("Tabs");
                }
            }
        }
        #endregion Tabs

        /// <summary>
        /// Created at construction, so Init and GetSubDir can use it before anything assigns Param.
        /// </summary>
        protected Param _Param = new();
        /// <summary>
        /// Set only by Init; Save snapshots and walks this window, so Save needs Init to have run
        /// first.
        /// </summary>
        System.Windows.Window widow;
        internal void Init(System.Windows.Window window, List<ScreenWordPickingNS.AutomaticTaggingAdorner.AutomaticTaggingEntry> items, List<string> tree)
        {
            widow = window;
            _Param.Tree = tree;
            // Copies the caller's list into a new collection, so later Add and Remove calls on
            // Param.Items leave the caller's list as it was.
            _Param.Items = new(items);
            // Runs before Save, because GetSubDir and SaveParam both build on Param.Name.
            _Param.UpdateName();
            //!刷新Bitmaps
            List<System.Windows.Media.Imaging.RenderTargetBitmap> bs = new();
            foreach (System.Windows.Controls.ScrollViewer scrollViewer in widow.GetChildrenEx<System.Windows.Controls.ScrollViewer>())
            {
                try
                {
                    // A viewer without a ScrollContentPresenter makes First throw; the empty catch
                    // skips that viewer, so Bitmaps can hold fewer images than the window has
                    // scroll viewers.
                    var w = scrollViewer.GetChildrenEx<System.Windows.Controls.ScrollContentPresenter>().First();
                    var bitmap = w.Content as System.Windows.UIElement;
                    var rtb = (System.Windows.Media.Imaging.RenderTargetBitmap)Common.WPFHelper.GetSnapshotBitmap(bitmap);
                    bs.Add(rtb);
                }
                catch (Exception)
                {
                }
            }
            // Assigning a new list rather than filling the old one makes the setter's reference
            // check see a change and notify bindings.
            Bitmaps = bs;

            //!刷新Tabs
            List<string> tabs = new();
            AddWindow(tabs, window);
            System.CommonHelpers.TryInvoke(System.Windows.Application.Current, () =>
            {
                // The main window's tabs are added after the tagged window's, through the
                // TryInvoke helper on the current Application.
                AddWindow(tabs, System.Windows.Application.Current.MainWindow);
            });

            Tabs = tabs;
        }
        /// <summary>
        /// Adds one string for each TabControl in the window that has a selected tab container with
        /// at least one text; controls with neither add nothing.
        /// </summary>
        private static void AddWindow(List<string> tabs, System.Windows.Window w)
        {
            //!刷新Tabs
            foreach (System.Windows.Controls.TabControl item in w.GetChildrenEx<System.Windows.Controls.TabControl>())
            {
                var tbSelected = item.GetSelectedGeneratorItem<System.Windows.Controls.TabItem>();
                if (tbSelected != null)
                {

                    var texts = tbSelected.GetChildrenText(false);
                    if (texts.Count>0)
                    {
                        // The texts are joined with no separator, so texts "Buy" and "List" become
                        // "BuyList".
                        tabs.Add(string.Concat(texts));
                    }
                }
            }

        }

        #region RemoveCommand
        private System.Windows.Input.ICommand _RemoveCommand;
        public System.Windows.Input.ICommand RemoveCommand
        {
            get
            {
                if (_RemoveCommand == null)
                {
                    // The parameter is expected to be the entry to remove. It is taken out of
                    // Param.Items, its adorner is taken off its layer, and any exception is shown
                    // in an error box.
                    _RemoveCommand = new Common.RelayCommand((object param) =>
                    {
                        try
                        {
                            var item = param as ScreenWordPickingNS.AutomaticTaggingAdorner.AutomaticTaggingEntry;
                            Param.Items.Remove(item);
                            item.layer.Remove(item.Adorner);
                            // Renumbers from 1 so the indexes stay continuous: removing the second
                            // of three entries gives the remaining two the indexes 1 and 2.
                            int i = 1;
                            foreach (var it in Param.Items)
                            {
                                it.Update(i++);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBoxUtils.WPFMessageBox.ShowError(ex);
                        }
                    },
                    (object param) =>
                    {
                        return true;
                    });
                }
                return _RemoveCommand;
            }
        }
        #endregion

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns>目录路径</returns>
        internal string Save(bool isDelete = true)
        {
            // With isDelete the folder for Param.Name is emptied and reused; otherwise a new
            // numbered folder is made beside it.
            var subDir = CreateSubDir(isDelete);

            var bg = Path.Combine(subDir.FullName, $"bg.png");
            // bg.png holds the whole window; scroll snapshots use bg0.png, bg1.png and so on, so
            // the names do not clash.
            Common.WPFHelper.SaveVisual2Png(widow, bg);
            SaveScrollItems(subDir);

            //!实现菜单遍历
            foreach (System.Windows.Controls.Menu menu in widow.GetChildrenEx<System.Windows.Controls.Menu>())
            {
                try
                {
                    // A failing top-level item skips only that item, because of the inner try; the
                    // outer try covers failures of the menu itself.
                    for (int i = 0; i < menu.Items.Count; i++)
                    {
                        try
                        {
                            var item = menu.ItemContainerGenerator.ContainerFromIndex(i) as System.Windows.Controls.MenuItem;
                            // Opens the submenu so its items get containers; the snapshot below is
                            // taken from the parent visual of its first container.
                            item.IsSubmenuOpen = true;
                            var rtb = Common.WPFHelper.GetSnapshotBitmap(System.Windows.Media.VisualTreeHelper.GetParent(item.ItemContainerGenerator.ContainerFromIndex(0) as System.Windows.Controls.MenuItem) as System.Windows.Media.Visual);
                            // Named by top-level index, for example mi0.png for the first menu
                            // item; each entry records this name in Bg.
                            string img = $"mi{i}.png";
                            var imgp = Path.Combine(subDir.FullName, img);
                            Common.WPFHelper.SaveBitmapSource2Png(rtb, imgp);

                            //!添加元素
                            foreach (var mi in item.Items)
                            {
                                string text = null;
                                // Plain string items are used as they are; a MenuItem contributes
                                // its child texts joined with commas; any other item type leaves
                                // text null.
                                if (mi is string)
                                {
                                    text = mi as string;
                                }
                                else
                                {
                                    //!WPFTree
                                    var texts = (mi as System.Windows.Controls.MenuItem)?.GetChildrenText(true);
                                    if (texts != null)
                                    {
                                        text = string.Join(",", texts);
                                    }
                                }

                                //!可能不存在
                                if (TestHelper.IsMatchCnText(text))
                                {
                                    // Index continues from the current count, so new entries are
                                    // numbered after the entries already taken from Init.
                                    var el = new ScreenWordPickingNS.AutomaticTaggingAdorner.AutomaticTaggingEntry()
                                    {
                                        Index = Param.Items.Count + 1,
                                        Text = text ?? "",
                                        Bg = img,
                                        Type = ScreenWordPickingNS.AutomaticTaggingAdorner.AutomaticTaggingType.ComboBox
                                    };
                                    Param.Items.Add(el);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (Exception)
                {
                }
            }


            //!实现所有组合框遍历
            int j = 0;
            // j counts only combo boxes that got past opening the drop-down, so image names run
            // cb0, cb1 and so on without gaps when opening fails.
            foreach (System.Windows.Controls.ComboBox cb in widow.GetChildrenEx<System.Windows.Controls.ComboBox>())
            {
                try
                {
                    cb.IsDropDownOpen = true;
                    string img = $"cb{j++}.png";
                    var imgp = Path.Combine(subDir.FullName, img);
                    // Saves the parent visual of the first item container, so a combo box with no
                    // items throws here and the catch skips it after using up its number.
                    Common.WPFHelper.SaveVisual2Png(System.Windows.Media.VisualTreeHelper.GetParent(cb.ItemContainerGenerator.ContainerFromIndex(0)) as System.Windows.Media.Visual, imgp);

                    //!添加元素
                    foreach (var mi in cb.Items)
                    {
                        string text = null;
                        if (mi is string)
                        {
                            text = mi as string;
                        }
                        else
                        {
                            //!WPFTree
                            var texts = (mi as System.Windows.Controls.ComboBoxItem)?.GetChildrenText(true);
                            if (texts != null)
                            {
                                text = string.Join(",", texts);
                            }
                        }

                        //!可能不存在
                        if (TestHelper.IsMatchCnText(text))
                        {
                            var el = new ScreenWordPickingNS.AutomaticTaggingAdorner.AutomaticTaggingEntry()
                            {
                                Index = Param.Items.Count + 1,
                                Text = text ?? "",
                                Bg = img,
                                Type = ScreenWordPickingNS.AutomaticTaggingAdorner.AutomaticTaggingType.ComboBox
                            };
                            Param.Items.Add(el);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            var param = _Param;

            // Written last, so data.json includes the menu and combo box entries appended above.
            SaveParam(subDir, param);
            return subDir.FullName;
        }

        /// <summary>
        /// Static and public, so a caller with a folder and a Param can write data.json without
        /// going through Save.
        /// </summary>
        public static void SaveParam(DirectoryInfo subDir, Param param)
        {
            string file = Path.Combine(subDir.FullName, "data.json");
            // Rebuilds Tree from the dotted name, replacing the tree given to Init: a name of
            // "A.B.C" is saved with Tree ["A","B","C"].
            param.Tree = param.Name.Split(".".ToCharArray()).ToList();
            Common.Helpers.JsonSerializeObject(param, file);
        }

        /// <summary>
        /// 保存滑动标记
        /// </summary>
        /// <param name="subDir"></param>
        public void SaveScrollItems(DirectoryInfo subDir)
        {
            //!保存所有list            
            foreach (System.Windows.Media.Imaging.RenderTargetBitmap item in View.lb.SelectedItems.OfType<System.Windows.Media.Imaging.RenderTargetBitmap>().ToList())
            {
                // Counts up from 0 until the file is missing: with bg0.png and bg1.png present,
                // the next snapshot becomes bg2.png.
                int num = 0;
                while (true)
                {
                    string img = $"bg{num}.png";
                    var imgPath = Path.Combine(subDir.FullName, img);
                    if (!File.Exists(imgPath))
                    {
                        Common.WPFHelper.SaveBitmapSource2Png(item, imgPath);
                        break;
                    }
                    num++;
                }
            }


        }

        /// <summary>
        /// Builds the folder path from Param.Name, then either recreates that folder or finds an
        /// unused numbered name next to it.
        /// </summary>
        public DirectoryInfo CreateSubDir(bool isDelete)
        {
            var subDir = GetSubDir();
            if (isDelete)
            {
                //!清理
                if (subDir.Exists)
                {
                    try
                    {
                        // A failed delete is ignored, so old files can remain in the folder that
                        // is reused below.
                        Common.Helpers.DeleteDirectory(subDir.FullName);
                    }
                    catch (Exception)
                    {
                    }
                }
                // Create does nothing if the folder still exists, so this also covers a delete
                // that failed.
                subDir.Create();
                return subDir;
            }
            else
            {
                //!创建新的
                var path = subDir.FullName;
                // The number is appended with no separator: if "Name" and "Name1" exist, the new
                // folder is "Name2".
                int i = 1;
                while (true)
                {
                    if (!Directory.Exists(path))
                    {
                        var rst = new DirectoryInfo(path);
                        rst.Create();
                        return rst;
                    }
                    path = subDir.FullName + i;
                    i++;
                }
            }

        }
        public DirectoryInfo GetSubDir()
        {
            // Runs Param.Check before Name is used as a path segment.
            _Param.Check();
            return new DirectoryInfo(Path.Combine(GetRootDir().FullName, _Param.Name));
        }
        public static DirectoryInfo GetRootDir()
        {
            // Uses the root of the app file's directory, so on a drive letter the result is an
            // AutomaticTaggingView folder at that drive's top level, created when missing.
            return Common.Helpers.PathService.AppFileInfo.Directory.Root.CreateSubdirectory(nameof(AutomaticTaggingView));
        }

        /// <summary>
        /// Set from outside this class; SaveScrollItems reads its lb control to find the selected
        /// snapshots.
        /// </summary>
        public AutomaticTaggingView View { get; set; }
    }

}
