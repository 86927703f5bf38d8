/*
 * Holds the options and bindable state of one splash window: auto-close time, waiting for load,
 * parent and Topmost, double-click closing, and the message and icon shown. SplashScreenContainer
 * uses it as the window's DataContext, reads its options on the splash thread and sets IsClosed
 * when that thread ends. Close and Dispose reach the window only through the Container field, so
 * they do nothing until it is assigned.
 */
using System.Windows;
using WCATSWPF.Common;

namespace WCATSWPF.View.SplashScreen
{
    /// <summary>
    /// 启屏窗口参数
    /// </summary>
    public class SplashScreenParam : ViewModelBase, IDisposable
    {
        /// <summary>
        /// 自动关闭时间(毫秒)
        /// </summary>
        public int? AutoCloseMilliseconds;
        /// <summary>
        /// When true, SplashScreenContainer.Start blocks the caller until the window has loaded.
        /// </summary>
        public bool IsWaitLoaded = false;
        /// <summary>
        /// 是否关闭
        /// </summary>
        public volatile bool IsClosed = false;
        /// <summary>
        /// 容器
        /// </summary>
        public SplashScreenContainer Container;

        private bool disposed = false;

        /// <summary>
        /// 创建参数
        /// </summary>
        /// <param name="parent">启屏窗口的父窗体, 默认居中主屏</param>
        public SplashScreenParam(Window parent = null)
        {
            // The parent can be set only here. Topmost starts as the parent's value, or false when
            // there is no parent.
            this._Parent = parent;
            if (parent != null)
            {
                Topmost = parent.Topmost;
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls are ignored. Only an explicit Dispose shuts the window down, and the
            // finalizer path skips that step.
            if (this.disposed)
                return;

            if (disposing)
            {
                try
                {
                    this.Close(false);
                }
                catch (Exception)
                {
                }
            }

            this.disposed = true;
        }
        ~SplashScreenParam()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// 显示消息
        /// </summary>
        protected object _Message;
        /// <summary>
        /// 显示消息
        /// </summary>
        public object Message
        {
            get => this._Message;
            set
            {
                // This is a reference comparison. Assigning the same object again does nothing,
                // but an equal string held in a different instance still reaches SetMessage.
                if (this._Message != value)
                    this.SetMessage(value);
            }
        }

        /// <summary>
        /// 设置消息, 重写此方法则完全由子类控制, Message属性将不会更新
        /// </summary>
        /// <param name="value"></param>
        protected virtual void SetMessage(object value)
        {
            this._Message = value;
            this.RaiseMessageChanged();
        }

        /// <summary>
        /// 激发一次属性更新
        /// </summary>
        public void RaiseMessageChanged()
        {
            this.OnPropertyChanged(nameof(Message));
        }

        /// <summary>
        /// 消息框类型(null时用不定型状态条)
        /// </summary>
        protected MessageBoxImage? _MessageBoxImage;

        /// <summary>
        /// 消息框类型(null时用不定型状态条)
        /// </summary>
        public MessageBoxImage? MessageBoxImage
        {
            get => this._MessageBoxImage;
            set
            {
                if (this._MessageBoxImage != value)
                {
                    this._MessageBoxImage = value;
                    this.OnPropertyChanged(nameof(MessageBoxImage));
                }
            }
        }

        /// <summary>
        /// 启屏窗口的父窗体, 已在构造函数中设置了默认值, 修改将无效
        /// </summary>
        protected Window _Parent;

        /// <summary>
        /// 启屏窗口的父窗体, 已在构造函数中设置了默认值, 修改将无效
        /// </summary>
        public Window Parent => this._Parent;

        public bool Topmost { get; set; }

        public bool IsDoubleClose { get; set; } = false;

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="isDelay">是否延时关闭</param>
        public void Close(bool isDelay)
        {
            // The field is read once into a local, so the check and the call use the same
            // container. A delayed close restarts the auto-close countdown, and an immediate close
            // shuts the window's dispatcher down.
            var container = this.Container;
            if (container != null)
            {
                if (isDelay)
                {
                    container.DelayClose();
                }
                else
                {
                    container.Shutdown();
                }
            }
        }
    }
}
