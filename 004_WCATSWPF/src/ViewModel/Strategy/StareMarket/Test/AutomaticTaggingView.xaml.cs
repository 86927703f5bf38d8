/*
 * Drives a window that composes a dot-separated name for a Param from segments the user
 * double-clicks in a grid of entries or a list of strings. Each segment is inserted at the text
 * box caret. Two static fields keep the caret position and the last picked entry from one window
 * instance to the next, and Window_Loaded restores them. The buttons save the view model and
 * reveal the result in Explorer. One of them exports the loaded algorithms as a Param under an
 * "Algo" folder. Param holds the entries, the selection, the name and the Tree segments, and
 * raises change notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Strategy.StareMarket.ScreenWordPickingNS;

namespace WCATSWPF.ViewModel.Strategy.StareMarket.Test
{
    public partial class AutomaticTaggingView : Window
    {
        public AutomaticTaggingView()
        {
            InitializeComponent();
            // Assigning through the property also sets the DataContext and the view model's
            // back-reference.
            ViewModel = new AutomaticTaggingViewModel();
        }
        /// <summary>
        /// The view model is the DataContext itself, so bindings and code-behind always see the
        /// same instance.
        /// </summary>
        public AutomaticTaggingViewModel ViewModel
        {
            get { return (AutomaticTaggingViewModel)this.DataContext; }
            set
            {
                this.DataContext = value;
                if (value != null)
                {
                    value.View = this;
                }
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.ShowError(ex);
            }
        }
        /// <summary>
        /// Save(true) returns the saved file's path; the window closes only when saving and
        /// revealing succeed, otherwise the error is shown and the window stays open.
        /// </summary>
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var file = ViewModel.Save(true);
                WCATSWPF.Common.Helpers.ExplorerSelectFile(file);
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.ShowError(ex);
            }
        }
        private void _grid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            void f()
            {
                if (sender is System.Windows.Controls.DataGrid view)
                {
                    // Hit-testing finds the row under the mouse. The caret and entry are recorded
                    // before AddTab, so a later window can restore them.
                    if (Helpers.GetElemByHitTestSimple<DataGrid, DataGridRow>(view).DataContext is AutomaticTaggingAdorner.AutomaticTaggingEntry item)
                    {
                        _CaretIndex = tb.CaretIndex;
                        _SelectedItem = item;
                        AddTab(item.Text);
                    }
                }
            }
            try
            {
                f();
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.ShowError(ex);
            }
        }
        /// <summary>
        /// Static, so these values survive closing the window and are applied by the next
        /// instance's Window_Loaded.
        /// </summary>
        private static AutomaticTaggingAdorner.AutomaticTaggingEntry _SelectedItem = null;
        private static int _CaretIndex = 0;

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Rebuilds Name from the Tree segments, discarding manual edits.
                ViewModel.Param.UpdateName();
            }
            catch (Exception ex)
            {

                MessageBoxUtils.WPFMessageBox.ShowError(ex);
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                var d = ViewModel.GetSubDir();
                // DirectoryInfo.Create does nothing if the folder exists, so repeated saves reuse
                // it.
                d.Create();
                ViewModel.SaveScrollItems(d);
                Helpers.ExplorerSelectFile(d.FullName);
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.ShowError(ex);
            }
        }
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var d = AutomaticTaggingViewModel.GetRootDir();
                var name = "Algo";
                d = d.CreateSubdirectory(name);
                var list = AlgoHelper.GetInstance().LoadAlgos();
                // Tree starts with the folder name, so UpdateName on this Param yields "Algo".
                var param = new Param() { Items = new System.Collections.ObjectModel.ObservableCollection<AutomaticTaggingAdorner.AutomaticTaggingEntry>(), Name = name, Tree = new List<string>() };
                param.Tree.Add(param.Name);
                foreach (var algo in list)
                {

                    // Entries are numbered from 1 in load order, and null names or descriptions
                    // become empty strings; these entries carry no adorner.
                    var item = new AutomaticTaggingAdorner.AutomaticTaggingEntry()
                    {
                        Index = param.Items.Count + 1,
                        Text = algo.Name ?? "",
                        Description = algo.Description ?? ""
                    };

                    param.Items.Add(item);
                }
                AutomaticTaggingViewModel.SaveParam(d, param);
                Helpers.ExplorerSelectFile(d.FullName);
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.ShowError(ex);
            }
        }
        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            void f()
            {
                if (sender is System.Windows.Controls.ListBox view)
                {
                    if (Helpers.GetElemByHitTestSimple<ListBox, ListBoxItem>(view).DataContext is string item)
                    {
                        AddTab(item);
                    }
                }
            }
            try
            {
                f();
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.ShowError(ex);
            }
        }
        /// <summary>
        /// Inserts s at the caret as a new segment: with Name "A.B", caret 3 gives "A.B.s", caret 0
        /// gives "s.A.B", and caret 1 gives "A" + ".s" + ".B" = "A.s.B"; an empty Name simply
        /// becomes s.
        /// </summary>
        private void AddTab(string s)
        {
            if (s != null)
            {
                var name = this.ViewModel.Param.Name;
                if (string.IsNullOrEmpty(name))
                {
                    this.ViewModel.Param.Name = s;
                }
                else if (tb.CaretIndex == name.Length)
                {
                    this.ViewModel.Param.Name += "." + s;
                }
                else
                if (tb.CaretIndex == 0)
                {
                    this.ViewModel.Param.Name = s + "." + name;
                }
                else
                {
                    this.ViewModel.Param.Name = name.Substring(0, tb.CaretIndex) + "." + s + name.Substring(tb.CaretIndex, name.Length - tb.CaretIndex);
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Restoring the caret may fail against the current text, so failures are ignored.
                tb.CaretIndex = _CaretIndex;
            }
            catch (Exception)
            {

            }
            try
            {
                // The new view model holds different instances, so the earlier entry is matched by
                // Text and the first match is selected.
                var name = _SelectedItem?.Text;
                if (!string.IsNullOrEmpty(name))
                {
                    ViewModel.Param.SelectedItem = ViewModel.Param.Items.FirstOrDefault(p=>p.Text == name);
                }
                if (ViewModel.Param.SelectedItem != null)
                {
                    _grid.ScrollIntoView(ViewModel.Param.SelectedItem);
                }
            }
            catch (Exception)
            {

            }
        }
    }
    /// <summary>
    /// A change-notifying model of a named set of tagging entries; the attributes keep SelectedItem
    /// out of XML and script serialization.
    /// </summary>
    public class Param : WCATSWPF.Common.ViewModelBase
    {
        protected AutomaticTaggingAdorner.AutomaticTaggingEntry _SelectedItem;
        public System.Collections.ObjectModel.ObservableCollection<AutomaticTaggingAdorner.AutomaticTaggingEntry> Items
        {
            get
            {
                return _Items;
            }
            set
            {
                if (_Items != value)
                {
                    _Items = value;
                    this.OnPropertyChanged("Items");
                }
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        [WCATSWPF.Common.ScriptIgnore]
        public AutomaticTaggingAdorner.AutomaticTaggingEntry SelectedItem
        {
            get
            {
                return _SelectedItem;
            }
            set
            {
                if (_SelectedItem != value)
                {
                    _SelectedItem = value;
                    this.OnPropertyChanged("SelectedItem");
                }
            }
        }
        protected string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    this.OnPropertyChanged("Name");
                }
            }
        }
        protected System.Collections.Generic.List<string> _Tree;
        public System.Collections.Generic.List<string> Tree
        {
            get { return _Tree; }
            set
            {
                if (_Tree != value)
                {
                    _Tree = value;
                    base.OnPropertyChanged("Tree");
                }
            }
        }

        /// <summary>
        /// Throws with a localized message when Name is null or empty.
        /// </summary>
        public void Check()
        {
            if (string.IsNullOrEmpty(Name))
            {
                throw new Exception("Name" + ResourcesHelper.GetResource("Res_CannotBeEmpty"));
            }
        }
        public void UpdateName()
        {
            try
            {
                // Joins the segments with dots, null ones as empty, e.g. ["Algo", "X"] gives
                // "Algo.X"; a null Tree throws, the exception is swallowed and Name keeps its old
                // value.
                Name = string.Join(".", Tree.Select(p => p ?? "")) ?? "";
            }
            catch (Exception)
            {

            }


        }

        /// <summary>
        /// Starts as an empty collection, so Items is not null until it is replaced.
        /// </summary>
        protected System.Collections.ObjectModel.ObservableCollection<AutomaticTaggingAdorner.AutomaticTaggingEntry> _Items = new System.Collections.ObjectModel.ObservableCollection<AutomaticTaggingAdorner.AutomaticTaggingEntry>();
    }
}
