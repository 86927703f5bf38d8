/*
 * Holds the search behaviour of an AutoCompleteComboBox: a filter factory, a limit on how many
 * suggestions pop up, and the wait before suggestions refresh. Each of these is virtual, so a
 * subclass can change it. One shared instance is exposed through Default, which callers can
 * replace but not set to null.
 */
using System;

namespace WCATSWPF.Controls
{
    /// <summary>
    /// AutoCompleteComboBox 的搜索配置
    /// </summary>
    public class AutoCompleteComboBoxSetting
    {
        /// <summary>
        /// 获取判断某个项是否匹配输入的查询文本的筛选器
        /// </summary>
        /// <param name="query">查询文本</param>
        /// <param name="stringFromItem">将项转换为字符串的方法，用于精细化自定义的搜索函数（如实现忽略大小写的等）</param>
        /// <returns>筛选器</returns>
        public virtual Predicate<object> GetFilter(string query, Func<object, string> stringFromItem)
        {
            // Matches a case-insensitive substring under the invariant culture, so query "ab"
            // accepts an item whose text is "xAbc". An empty query matches every item.
            return item => stringFromItem(item).IndexOf(query, StringComparison.InvariantCultureIgnoreCase) >= 0;
        }

        private int _MaxSuggestionCount = 100;
        /// <summary>
        /// 获取或设置弹出的建议候选数量的上限，若为-1表示不限制全部显示。
        /// </summary>
        public virtual int MaxSuggestionCount
        {
            get { return this._MaxSuggestionCount; }
            set
            {
                if (this._MaxSuggestionCount != value)
                {
                    this._MaxSuggestionCount = value;
                }
            }
        }

        /// <summary>
        /// 获取当文本变化后更新候选集前的等待时间
        /// </summary>
        public virtual TimeSpan Delay => TimeSpan.FromMilliseconds(300);

        /// <summary>
        /// Every reader of Default shares this instance until it is replaced.
        /// </summary>
        private static AutoCompleteComboBoxSetting @default = new AutoCompleteComboBoxSetting();

        /// <summary>
        /// 获取或设置 AutoCompleteComboBox 的默认配置
        /// </summary>
        public static AutoCompleteComboBoxSetting Default
        {
            get
            {
                return @default;
            }

            set
            {
                // Null is rejected so that readers of Default never receive null.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                @default = value;
            }
        }
    }
}
