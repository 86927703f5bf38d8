/*
 * View model for the position-reduction strategy page, built on UniversalStrategyViewModel with
 * the given source channel and two false flags. A one-second timer started in the constructor
 * snapshots InstanceView and sums the merged fill amounts of its instances into TotalReduceAmount,
 * setting HasItems to match. When there are no instances, the total reverts to NaN.
 * AddReduceCommand opens a modal window hosting a new PositionReduceAddViewModel, which closes
 * that window by raising RequestClose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

namespace WCATSWPF.ViewModel.Strategy.PositionReduce
{
    public class PositionReduceStrategyViewModel : UniversalStrategyViewModel
    {
        // 添加按钮
        private ICommand _addreducecommand;
        public ICommand AddReduceCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
                if (_addreducecommand == null)
                {
                    _addreducecommand = new RelayCommand((o) =>
                    {
                        OpenReduceDialog();
                    });
                }
                return _addreducecommand;
            }
        }

        // 计时器
        private System.Windows.Threading.DispatcherTimer _Timer = new System.Windows.Threading.DispatcherTimer();

        // 调整总金额
        private double _TotalReduceAmount = double.NaN;
        public double TotalReduceAmount
        {
            get { return _TotalReduceAmount; }
            set
            {
                if (_TotalReduceAmount != value)
                {
                    _TotalReduceAmount = value;
                    OnPropertyChanged("TotalReduceAmount");
                }
            }
        }

        // 实例队列是否有数据
        private bool _HasItems;
        public bool HasItems
        {
            get { return _HasItems; }
            set
            {
                if (_HasItems != value)
                {
                    _HasItems = value;
                    OnPropertyChanged("HasItems");
                }
            }
        }

        public PositionReduceStrategyViewModel(string sourceChannel)
            :base(sourceChannel,false,false)
        {
            _Timer.Tick += _Timer_Tick;
            _Timer.Interval = TimeSpan.FromSeconds(1);
            _Timer.IsEnabled = true;
            _Timer.Start();
        }

        private void _Timer_Tick(object sender, EventArgs e)
        {
            // The tick does nothing while InstanceView is null, leaving the previous values in
            // place.
            if (InstanceView != null)
            {
                // The copy is taken under InstanceView.SyncObject so it is consistent with other
                // code that locks the same object.
                lock (InstanceView.SyncObject)
                {
                    // Iterating this copied list, rather than the view, keeps the loop independent
                    // of later changes to the collection.
                    List<StrategyInstanceViewModel> instances = InstanceView.Cast<StrategyInstanceViewModel>().ToList();
                    if (instances.Count() > 0)
                    {
                        HasItems = true;
                        double totalAmount = 0;
                        foreach (StrategyInstanceViewModel item in instances)
                        {
                            // Instances that do not implement IUniversalInstance add nothing; e.g.
                            // fills of 1000 and 2500 plus one such instance total 3500.
                            IUniversalInstance universalInstance = item as IUniversalInstance;
                            if (universalInstance != null)
                            {
                                totalAmount += universalInstance.MergeFillAmount;
                            }
                        }

                        // If no instance implements the interface, the total is 0, not NaN,
                        // because the list was non-empty.
                        TotalReduceAmount = totalAmount;
                    }
                    else
                    {
                        HasItems = false;
                        TotalReduceAmount = double.NaN;
                    }
                }
            }
        }

        private void OpenReduceDialog()
        {
            PositionReduceAddViewModel vm = new PositionReduceAddViewModel();
            // A fixed 640 by 670 window, not resizable, centred and owned by the main window.
            DefaultWindow win = new DefaultWindow
            {
                Title = Res.GetResource("Res_PositionReduction"),
                ShowInTaskbar = false,
                ResizeMode = System.Windows.ResizeMode.NoResize,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                Owner = System.Windows.Application.Current.MainWindow,
                Padding = new System.Windows.Thickness(0, 0, 0, 0),
                Width = 640,
                Height = 670,
                Content = vm
            };
            // The handler captures win, so the add view model can close its own window.
            vm.RequestClose += (o, e) =>
            {
                win.Close();
            };
            // ShowDialog blocks until the window closes, so the command returns only after the
            // dialog is dismissed.
            win.ShowDialog();
        }
    }
}
