using System;

namespace WCATSWPF.Common
{
    /// <summary>
    /// 序列代理别名
    /// 使用： 
    /// var asaq = new SerialDisposable();  //新建
    /// asaq.Content = null // 释放
    /// ...在离开view用using释放
    /// </summary>
    internal sealed class SerialDisposable : IDisposable
    {
        /// <summary>
        /// The current disposable. Assigning a new one always disposes the previous one first.
        /// </summary>
        IDisposable content;

        public IDisposable Content
        {
            get
            {
                return content;
            }
            set
            {
                if (content != null)
                {
                    content.Dispose();
                }
                content = value;
            }
        }

        /// <summary>
        /// Disposes the held content. The object can still be reused afterwards by assigning
        /// Content again.
        /// </summary>
        public void Dispose()
        {
            Content = null;
        }
    }
}
