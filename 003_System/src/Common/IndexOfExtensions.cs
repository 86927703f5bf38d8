using System;
using System.Collections.Generic;

namespace WCATSWPF.Common
{
    // IndexOfEx, moved here from Helpers of WCATSWPF: LocalizationHelper uses it too.
    public static class IndexOfExtensions
    {
        /// <summary>
        /// 返回序列中某个元素第一次出现的索引
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <param name="source"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static int IndexOfEx<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
        {
            var index = 0;
            foreach (var p in source)
            {
                if (predicate(p))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        public static int IndexOfEx<TSource>(this IEnumerable<TSource> source, TSource obj)
        {
            return source.IndexOfEx(p => Equals(obj, p));
        }
    }
}
