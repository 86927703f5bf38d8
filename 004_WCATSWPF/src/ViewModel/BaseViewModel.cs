/*
 * Base for view models, adding load handling and a list of per-region visibility flags.
 * LayoutInvisible clears every flag. RecoverLayoutVisible then starts a 10 ms DispatcherTimer that
 * turns the flags back on one per tick until none is off, and the timer then disables itself.
 * LoadCommand counts executions, calls OnFirstLoad on the first one only and OnLoad every time;
 * the default OnLoad restores visibility. The flags are guarded by one lock and the timer by
 * another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using WCATSWPF.Common;
using System.Windows.Threading;
using System.Collections.ObjectModel;

namespace WCATSWPF.ViewModel
{
    public class BaseViewModel : BindableBase
    {
        #region Load Content

        private ObservableCollection<bool> _LayoutRegionVisibleCollection;
        private DispatcherTimer _VisibleTimer;

        private object _VisibleFlagLock = new object();
        private object _VisibleTimerLock = new object();

        /// <summary>
        /// The timer is created at most once; later calls only switch IsEnabled. Disabling before
        /// it exists does nothing.
        /// </summary>
        private void OperateVisibleTimer(bool bEnable)
        {
            lock (_VisibleTimerLock)
            {
                if (_VisibleTimer == null)
                {
                    if (bEnable)
                    {
                        _VisibleTimer = new DispatcherTimer();
                        _VisibleTimer.Interval = TimeSpan.FromMilliseconds(10);
                        _VisibleTimer.Tick += delegate (object sender, EventArgs arg)
                        {
                            //很有可能存在布局区域集合变更和定时器触发刷新同时执行的情况，此时在循环中访问集合可能会导致关键数据丢失，当前解决办法就是加锁
                            //下面的做法是判断是否全部都已经或需要触发可视设置，决定是否结束定时器刷新
                            lock (_VisibleFlagLock)
                            {
                                // Reveals only the first hidden region per tick and returns; with
                                // three hidden regions, three ticks reveal them and the fourth
                                // finds none and stops the timer.
                                for (int index = 0; index < _LayoutRegionVisibleCollection.Count; index++)
                                {
                                    if (!_LayoutRegionVisibleCollection[index])
                                    {
                                        _LayoutRegionVisibleCollection[index] = true;
                                        return;
                                    }
                                }
                            }
                            OperateVisibleTimer(false);
                        };
                        _VisibleTimer.Start();
                    }
                }
                else
                {
                    _VisibleTimer.IsEnabled = bEnable;
                }
            }
        }

        public void RecoverLayoutVisible()
        {
            bool needRefresh = false;

            //很有可能存在布局区域集合变更和定时器触发刷新同时执行的情况，此时在循环中访问集合可能会导致关键数据丢失，当前解决办法就是加锁
            lock (_VisibleFlagLock)
            {
                // The timer starts only if some region is hidden, so a load with every region
                // visible does nothing here.
                needRefresh = LayoutRegionVisibleCollection.Any(x => !x);
            }

            if (needRefresh)
            {
                OperateVisibleTimer(true);
            }
        }

        /// <summary>
        /// 让所有的布局区域不可见
        /// </summary>
        public void LayoutInvisible()
        {
            lock (_VisibleFlagLock)
            {
                for (int index = 0; index < _LayoutRegionVisibleCollection.Count; index++)
                {
                    _LayoutRegionVisibleCollection[index] = false;
                }
            }
        }

        private void SetLayoutVisible(int index, bool visible)
        {
            //很有可能存在布局区域集合变更和定时器触发刷新同时执行的情况，此时在循环中访问集合可能会导致关键数据丢失，当前解决办法就是加锁
            lock (_VisibleFlagLock)
            {
                // Out-of-range indexes are ignored.
                if (index >= 0 && index < _LayoutRegionVisibleCollection.Count)
                {
                    _LayoutRegionVisibleCollection[index] = visible;
                }
            }
        }

        /// <summary>
        /// Derived classes override this to size the flag list; the base reports no regions.
        /// </summary>
        public virtual int LayoutRegionCount
        {
            get
            {
                return 0;
            }
        }

        public IEnumerable<bool> LayoutRegionVisibleCollection
        {
            get
            {
                return _LayoutRegionVisibleCollection;
            }
        }

        #endregion

        #region Command
        private ICommand _LoadCommand;

        public int LoadedTimes { get; set; }
        public ICommand LoadCommand
        {
            get
            {
                if (_LoadCommand == null)
                {
                    _LoadCommand = new RelayCommand(new Action<object>(param =>
                    {
                        // LoadedTimes counts every execution, so OnFirstLoad runs once per
                        // instance, before the first OnLoad.
                        ++LoadedTimes;
                        if (LoadedTimes == 1)
                        {
                            OnFirstLoad(param);
                        }
                        OnLoad(param);
                    }
                      )
                    );
                }
                return _LoadCommand;
            }
        }

        protected virtual void OnFirstLoad(object param)
        {
        }

        /// <summary>
        /// An override that skips this base call leaves hidden regions hidden.
        /// </summary>
        protected virtual void OnLoad(object param)
        {
            this.RecoverLayoutVisible();
        }
        #endregion

        public BaseViewModel()
        {
            _LayoutRegionVisibleCollection = new ObservableCollection<bool>();
            // LayoutRegionCount is read during base construction, so an override runs before the
            // derived constructor body. Every region starts visible.
            for (int index = 0; index < LayoutRegionCount; index++)
            {
                _LayoutRegionVisibleCollection.Add(true);
            }
        }
    }
}
