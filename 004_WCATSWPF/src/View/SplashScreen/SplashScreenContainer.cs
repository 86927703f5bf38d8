/*
 * Runs each splash window on its own STA thread with its own dispatcher, and centres it over a
 * parent window or over the screen that holds the main window. The constructor captures the target
 * rectangle and registers the instance in a static list. Start launches the thread and can block
 * until the window has loaded. The thread builds the window, hooks Loaded and SizeChanged to
 * recentre it, can arm a one-shot auto-close timer, and shows it modally. When the dialog returns,
 * it releases any waiter, unregisters the instance and marks the param closed. A static handler on
 * the application's unhandled-exception event closes every registered window, and it is detached
 * once the list is empty.
 */
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;

namespace WCATSWPF.View.SplashScreen
{
    /// <summary>
    /// 启动屏幕容器
    /// </summary>
    public class SplashScreenContainer
    {
        /// <summary>
        /// Read and written only under the instances lock, so the application-wide handler is
        /// attached at most once, however many containers exist.
        /// </summary>
        private static bool hasUnhandledExceptionSubscriver = false;
        private static readonly List<SplashScreenContainer> instances = new List<SplashScreenContainer>();

        private Thread InternalThread;
        private SplashScreenParam param;
        private Rect nextParentPos;

        public SplashScreenWindow Window { get; internal set; }
        public Timer Timer { get; private set; }

        /// <summary>
        /// Copies the list under the lock and closes outside it, so Release calls that remove
        /// entries from other threads never change the collection being iterated. A failure on one
        /// container is swallowed so the rest still close.
        /// </summary>
        private static void OnAppUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            SplashScreenContainer[] containers;
            lock (instances)
            {
                if (instances.Count == 0) return;

                containers = new SplashScreenContainer[instances.Count];
                instances.CopyTo(containers, 0);
            }

            foreach (SplashScreenContainer container in containers)
            {
                try
                {
                    container.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Set when the window loads, and again in the finally block, so a caller blocked in Start
        /// with IsWaitLoaded is released even when the window never opens.
        /// </summary>
        protected readonly ManualResetEvent _mre = new ManualResetEvent(false);

        /// <summary>
        /// 启动屏幕容器
        /// </summary>
        /// <param name="param">创建参数</param>
        public SplashScreenContainer(SplashScreenParam param)
        {
            this.param = param;

            // The target rectangle is read here on the caller's side through the parent's or the
            // application's dispatcher, because those windows belong to other threads than the
            // splash thread.
            this.UpdateParentLocation(param);

            lock (instances)
            {
                instances.Add(this);

                if (!hasUnhandledExceptionSubscriver)
                {
                    hasUnhandledExceptionSubscriver = true;
                    Application.Current.DispatcherUnhandledException += OnAppUnhandledException;
                }
            }
        }

        internal void Start()
        {
            // A WPF window needs an STA thread. Without IsWaitLoaded, Start returns at once and
            // Window may still be null.
            this.InternalThread = new Thread(this.InternalThreadEntryPoint);
            this.InternalThread.SetApartmentState(ApartmentState.STA);
            this.InternalThread.Start(this.param);

            if(param.IsWaitLoaded)
            {
                _mre.WaitOne();
            }
        }

        /// <summary>
        /// 关闭所有
        /// </summary>
        public static void ShutdownAll()
        {
            SplashScreenContainer[] containers;
            lock (instances)
            {
                if (instances.Count == 0) return;

                containers = new SplashScreenContainer[instances.Count];
                instances.CopyTo(containers, 0);
            }

            foreach (SplashScreenContainer container in containers)
            {
                try
                {
                    container.Shutdown();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// 强行关闭
        /// </summary>
        public void Shutdown()
        {
            try
            {
                // FromThread gives null if the splash thread has no dispatcher yet, and then
                // nothing happens. Otherwise the shutdown is queued at Background priority and
                // this call returns without waiting.
                Dispatcher dispatcher = Dispatcher.FromThread(InternalThread);
                dispatcher?.BeginInvokeShutdown(DispatcherPriority.Background);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        internal void Close()
        {
            try
            {
                Dispatcher dispatcher = Dispatcher.FromThread(InternalThread);
                if (dispatcher != null)
                {
                    dispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
                }      
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs entirely on the splash thread. Each event handler swallows its own exceptions so
        /// none escapes into the modal loop.
        /// </summary>
        private void InternalThreadEntryPoint(object obj)
        {
            try
            {
                this.Window = new SplashScreenWindow();
                this.Window.DataContext = this.param;

                if(param.IsDoubleClose)
                {
                    this.Window.MouseDoubleClick += (sender, e) =>
                    {
                        try
                        {
                            (sender as Window).Close();
                        } catch(Exception) { }
                    };
                }
                this.Window.Loaded += (sender, e) =>
                {
                    try
                    {
                        Window w = sender as Window;
                        this.UpdateChildLocation(w);
                        this._mre.Set();

                        // The Timer null check keeps a repeated Loaded event from arming a second
                        // timer. With AutoCloseMilliseconds of 3000, it fires once after 3 s
                        // (period -1 means no repeat), marshals Close onto the window's thread and
                        // then disposes itself.
                        if (this.param.AutoCloseMilliseconds != null && this.Timer == null)
                        {
                            this.Timer = new Timer(p =>
                            {
                                try
                                {
                                    w.TryInvoke(() => { try { w.Close(); } catch (Exception) { } });

                                }
                                catch (Exception)
                                {
                                }
                                this.Timer?.Dispose();
                            }, null, (int)this.param.AutoCloseMilliseconds, -1);
                        }
                    }
                    catch (Exception)
                    {
                    }
                };
                // Recentres on every size change, using the rectangle captured in the constructor,
                // which is not read again.
                this.Window.SizeChanged += (sender, e) =>
                {
                    try
                    {
                        Window w = sender as Window;
                        this.UpdateChildLocation(w);
                    }
                    catch (Exception)
                    {
                    }
                };
                Window.ShowDialog();
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs after success or failure. IsClosed is volatile, so other threads polling it
                // see the update.
                this._mre.Set();
                this.Release(this);

                param.IsClosed = true;
            }
        }

        private void Release(SplashScreenContainer splashScreenContainer)
        {
            this.Timer?.Dispose();

            lock (instances)
            {
                instances.Remove(this);

                // When the last instance leaves, unsubscribing is posted to the application
                // dispatcher. UnsubscribeUnhandledException checks the count again, so a container
                // registered in between keeps the handler attached.
                if (instances.Count == 0 && hasUnhandledExceptionSubscriver)
                {
                    try
                    {
                        Application.Current.TryBeginInvoke(this.UnsubscribeUnhandledException);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        private void UnsubscribeUnhandledException()
        {
            lock (instances)
            {
                if (instances.Count == 0 && hasUnhandledExceptionSubscriver)
                {
                    try
                    {
                        Application.Current.DispatcherUnhandledException -= OnAppUnhandledException;
                        hasUnhandledExceptionSubscriver = false;
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// With no parent, the target is the working area of the screen holding the main window.
        /// Otherwise it is the parent's real rectangle. Any failure leaves nextParentPos at its
        /// all-zero default.
        /// </summary>
        private void UpdateParentLocation(SplashScreenParam param)
        {
            if (param.Parent == null)
            {
                Application.Current.TryInvoke(() =>
                {
                    try
                    {
                        var screen = System.Windows.Forms.Screen.FromHandle(Common.WPFHelper.GetHandle(Application.Current.MainWindow));
                        this.nextParentPos = new Rect(new Point(screen.WorkingArea.X, screen.WorkingArea.Y), new Size(screen.WorkingArea.Width, screen.WorkingArea.Height));
                    }
                    catch (Exception)
                    {
                    }
                });
            }
            else
            {
                param.Parent.TryInvoke(() =>
                {
                    try
                    {
                        this.nextParentPos = param.Parent.GetRealRect();
                    }
                    catch (Exception)
                    {
                    }
                });
            }
        }
        /// <summary>
        /// Centres the window on the target. A parent at X=0 with width 1920 and a window 400 wide
        /// gives Left = 0 + (1920 - 400) * 0.5 = 760. A zero or NaN size before layout skips the
        /// move. Without a parent, the screen bounds first go through GetDpiBasedBounds with this
        /// window.
        /// </summary>
        private void UpdateChildLocation(Window window)
        {
            Rect nextParentPos = this.nextParentPos;
            if (IsZero(window.ActualWidth) || IsZero(window.ActualHeight))
            {
                return;
            }
            if (this.param.Parent == null)
            {
                nextParentPos = Common.WPFHelper.GetDpiBasedBounds(window, nextParentPos);
            }
            Point point = new Point(nextParentPos.X + (nextParentPos.Width - window.ActualWidth) * 0.5, nextParentPos.Y + (nextParentPos.Height - window.ActualHeight) * 0.5);
            int left = (int)Math.Round(point.X);
            int top = (int)Math.Round(point.Y);
            window.Left = left;
            window.Top = top;
            if (this.param.Topmost)
            {
                window.Activate();
            }
        }

        private static bool IsZero(double value)
        {
            return value == 0 || double.IsNaN(value);
        }

        /// <summary>
        /// Restarts the pending countdown from the full AutoCloseMilliseconds counted from now, so
        /// 3000 means 3 s from this call. It does nothing before Loaded has armed a timer.
        /// </summary>
        internal void DelayClose()
        {
            Timer timer = this.Timer;
            if (timer == null || param.AutoCloseMilliseconds == null)
            {
                return;
            }
            timer?.Change(param.AutoCloseMilliseconds.Value, -1);
        }
    }
}
