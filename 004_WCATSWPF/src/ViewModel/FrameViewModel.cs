/*
 * Hosts a list of docked extension view models and a map of those moved out into their own
 * windows. AddExtendModel keeps a model out of the list while it is in the map, and brings its
 * window forward instead of docking it. Event subscriptions follow the list: joining it wires
 * RequestClosing and FloatRequest, and leaving it unwires them. Floating removes the model from
 * the list and opens a window wired for UnfloatRequest and in-window closing. Unfloating or
 * closing tears that wiring down and then either redocks the model or tells an observing model
 * that it was removed.
 */
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using DordeRo;
using DordeRo.Controls;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel
{
    public class FrameViewModel : BaseViewModel
    {
        #region extend area
        /// <summary>
        /// Exposed read-only as IEnumerable, so changes go through this class and the
        /// CollectionChanged handler sees each one.
        /// </summary>
        private ObservableCollection<BaseViewModel> _ExtendDockedModels;
        public IEnumerable<BaseViewModel> ExtendDockedModels
        {
            get
            {
                return this._ExtendDockedModels;
            }
        }

        /// <summary>
        /// Returns WPF's default view for the collection, which is shared, so current-item moves
        /// made here reach controls bound to the same collection.
        /// </summary>
        public ICollectionView ExtendView
        {
            get
            {
                return CollectionViewSource.GetDefaultView(this.ExtendDockedModels);
            }
        }

        private ICommand _StopThumbCommand;
        public ICommand StopThumbCommand
        {
            get
            {
                if (this._StopThumbCommand == null)
                {
                    this._StopThumbCommand = new RelayCommand((o) =>
                    {
                        HorizontalStackCanvas sp = o as HorizontalStackCanvas;
                        if (sp != null)
                        {
                            // Example: indexes [2,0,1] rewrite the list as old items 2, 0 and 1.
                            // The tmpList snapshot is needed because writing slot 0 first would
                            // overwrite an item that a later index still has to read. Each
                            // assignment raises a Replace change, so the handler subscribes the
                            // incoming item and unsubscribes the outgoing one. When the indexes
                            // form a permutation, each item ends up subscribed once.
                            IList<int> removedSequence = sp.GetReArrangeIndexs();
                            if (removedSequence != null)
                            {
                                // The current item is captured so it can be selected again after
                                // the slots are rewritten.
                                object currentVM = CollectionViewSource.GetDefaultView(this._ExtendDockedModels).CurrentItem;

                                List<BaseViewModel> tmpList = new List<BaseViewModel>();
                                tmpList.AddRange(removedSequence.Select(x => _ExtendDockedModels[x]));
                                for (int i = 0; i < tmpList.Count; i++)
                                {
                                    this._ExtendDockedModels[i] = tmpList[i];
                                }

                                if (currentVM != null)
                                {
                                    CollectionViewSource.GetDefaultView(this._ExtendDockedModels).MoveCurrentTo(currentVM);
                                }
                            }
                        }
                    });
                }

                return this._StopThumbCommand;
            }
        }
        #endregion
        /// <summary>
        /// Keys are floated view models and values are the windows showing them. A key here means
        /// the model is not in the docked list.
        /// </summary>
        private IDictionary<BaseViewModel, Window> _FloatingWindowMap = new Dictionary<BaseViewModel, Window>();

        public FrameViewModel()
        {
            this._ExtendDockedModels = new ObservableCollection<BaseViewModel>();
            this._ExtendDockedModels.CollectionChanged += new NotifyCollectionChangedEventHandler(ExtendDockedModels_CollectionChanged);
        }

        /// <summary>
        /// Requests the observer notice; unfloating calls the private overload with false instead.
        /// </summary>
        public void AddExtendModel(BaseViewModel vm)
        {
            this.AddExtendModel(vm, true);
        }

        public void ClearExtendModel()
        {
            this._ExtendDockedModels.Clear();
        }

        /// <summary>
        /// Compares by reference against the docked list only, so a floating view model returns
        /// false.
        /// </summary>
        public bool Contains(BaseViewModel vm)
        {
            if (vm == null)
                return false;
            return this.ExtendDockedModels?.FirstOrDefault(x => x == vm) != null;
        }

        /// <summary>
        /// Handles three cases. An already docked model just becomes current. A floating model has
        /// its window restored from minimized and activated. Any other model is appended and made
        /// current. The observer notice is sent in the last two cases, so a floating model is told
        /// again that it was added.
        /// </summary>
        private void AddExtendModel(BaseViewModel vm, bool needNotifyObserver)
        {
            if (vm == null) return;

            if (!this.ExtendDockedModels.Contains(vm))
            {
                if (!_FloatingWindowMap.ContainsKey(vm))
                {
                    this._ExtendDockedModels.Add(vm);
                    this.ExtendView.MoveCurrentTo(vm);
                }
                else
                {
                    Window w = _FloatingWindowMap[vm];
                    if (w.WindowState == WindowState.Minimized)
                    {
                        w.WindowState = WindowState.Normal;
                    }
                    w.Activate();
                }

                if (needNotifyObserver && vm is IFrameViewModelObserver)
                {
                    (vm as IFrameViewModelObserver).AddedToFrame();
                }
            }
            else
            {
                this.ExtendView.MoveCurrentTo(vm);
            }
        }

        /// <summary>
        /// A Replace change fills both NewItems and OldItems, so both blocks run for it. Removing
        /// with -= and a new delegate works because delegates compare equal by target and method.
        /// </summary>
        private void ExtendDockedModels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                foreach (var obj in e.NewItems)
                {
                    if (obj is ICloseable)
                    {
                        (obj as ICloseable).RequestClosing += new EventHandler(ExtendModel_PrevRequestClose);
                    }

                    if (obj is IFloatable)
                    {
                        (obj as IFloatable).FloatRequest += new FloatEventHandler(ExtendModel_FloatRequest);
                    }
                }
            }

            if (e.OldItems != null && e.OldItems.Count > 0)
            {
                foreach (var obj in e.OldItems)
                {
                    if (obj is ICloseable)
                    {
                        (obj as ICloseable).RequestClosing -= new EventHandler(ExtendModel_PrevRequestClose);
                    }

                    if (obj is IFloatable)
                    {
                        (obj as IFloatable).FloatRequest -= new FloatEventHandler(ExtendModel_FloatRequest);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the model from the list before opening its window, so it is never docked and
        /// floating at once. A sender that is not in the list is ignored.
        /// </summary>
        private void ExtendModel_FloatRequest(object sender, FloatEventArgs e)
        {
            BaseViewModel oldVM = sender as BaseViewModel;
            if (this._ExtendDockedModels.Contains(oldVM))
            {
                this._ExtendDockedModels.Remove(oldVM);
                this.ShowInFloatWindow(oldVM, e.Source);
            }
        }

        /// <summary>
        /// Handles docked models only. The observer is told after the removal, and that removal's
        /// CollectionChanged has already unwired this handler.
        /// </summary>
        private void ExtendModel_PrevRequestClose(object sender, EventArgs e)
        {
            BaseViewModel ov = sender as BaseViewModel;
            if (this._ExtendDockedModels.Contains(ov))
            {
                this._ExtendDockedModels.Remove(ov);
                if (ov is IFrameViewModelObserver)
                {
                    (ov as IFrameViewModelObserver).RemovedFromeFrame();
                }
            }
        }

        /// <summary>
        /// The map entry is removed before Close, so the window's Closed handler finds no match and
        /// does not treat unfloating as a close. The model is then redocked without a second added
        /// notice.
        /// </summary>
        private void ExtendModel_UnfloatRequest(object sender, EventArgs e)
        {
            BaseViewModel vm = sender as BaseViewModel;
            if (sender is IFloatable)
            {
                (sender as IFloatable).UnfloatRequest -= new EventHandler(ExtendModel_UnfloatRequest);
            }

            if (sender is ICloseable)
            {
                (sender as ICloseable).RequestClosing -= new EventHandler(ExtendModel_PreRequestClose_InWindow);
            }

            Window w = _FloatingWindowMap[vm];
            _FloatingWindowMap.Remove(vm);
            if (w != null)
            {
                w.Close();
            }

            AddExtendModel(vm, false);
        }

        /// <summary>
        /// Reached from the model's RequestClosing or from the window's Closed handler. In the
        /// Closed case the entry is already gone, so TryGetValue fails and the window is not closed
        /// twice. In both cases the observer is told it was removed.
        /// </summary>
        private void ExtendModel_PreRequestClose_InWindow(object sender, EventArgs e)
        {
            BaseViewModel vm = sender as BaseViewModel;
            if (sender is IFloatable)
            {
                (sender as IFloatable).UnfloatRequest -= new EventHandler(ExtendModel_UnfloatRequest);
            }

            if (sender is ICloseable)
            {
                (sender as ICloseable).RequestClosing -= new EventHandler(ExtendModel_PreRequestClose_InWindow);
            }

            Window w;
            if (_FloatingWindowMap.TryGetValue(vm, out w))
            {
                _FloatingWindowMap.Remove(vm);
                if (w != null)
                {
                    w.Close();
                }
            }
            if (vm is IFrameViewModelObserver)
            {
                (vm as IFrameViewModelObserver).RemovedFromeFrame();
            }
        }

        /// <summary>
        /// With source "double" the window is centered on its owner. Any other source places the
        /// window after Show, centered horizontally on the mouse with its top 8 units above the
        /// pointer. Example: a mouse at (500, 300) and an ActualWidth of 400 give Left 300 and Top
        /// 292.
        /// </summary>
        private void ShowInFloatWindow(BaseViewModel vm, string source)
        {
            Window w = new DefaultWindow()
            {
                Padding = new Thickness(0, 0, 0, 0),
                Title = vm.DisplayName,
                ShowInTaskbar = true,
                ShowActivated = true,
                WindowStartupLocation = source == "double" ? WindowStartupLocation.CenterOwner : WindowStartupLocation.Manual,
                Content = vm
            };

            w.Loaded += (a, b) =>
            {
                w.Activate();
            };
            // Covers the user closing the window directly: the model is found by its window,
            // dropped from the map and passed through the in-window close cleanup.
            w.Closed += (a, b) =>
            {
                foreach (var pair in this._FloatingWindowMap)
                {
                    if (pair.Value == w)
                    {
                        BaseViewModel key = pair.Key;
                        this._FloatingWindowMap.Remove(key);
                        this.ExtendModel_PreRequestClose_InWindow(key, new System.EventArgs());
                        break;
                    }
                }
            };
            this._FloatingWindowMap[vm] = w;
            if (vm is IFloatable)
            {
                (vm as IFloatable).UnfloatRequest += new EventHandler(ExtendModel_UnfloatRequest);
            }

            if (vm is ICloseable)
            {
                (vm as ICloseable).RequestClosing += new EventHandler(ExtendModel_PreRequestClose_InWindow);
            }
            // ActualWidth stays zero until the window is laid out, so placement by mouse position
            // comes after Show.
            w.Show();
            if (source != "double")
            {
                System.Drawing.Point mp = WHelper.GetMousePosition();
                w.Left = mp.X - w.ActualWidth / 2;
                w.Top = mp.Y - 8;
            }
        }


    }
}
