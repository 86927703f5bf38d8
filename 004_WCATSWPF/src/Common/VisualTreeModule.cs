/*
 * Searches the visual tree below an element for the first FrameworkElement with a given Name.
 */
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WCATSWPF.Common
{
    internal static class VisualTreeModule
    {
        /// <summary>
        /// The search is breadth-first, so the match with the fewest levels below obj wins. The
        /// starting element itself is never tested, and null input or no match returns null.
        /// </summary>
        public static FrameworkElement FindChild(DependencyObject obj, string childName)
        {
            if (obj == null)
                return null;
            Queue<DependencyObject> queue =
                new Queue<DependencyObject>();
            queue.Enqueue(obj);
            while (queue.Count > 0)
            {
                obj = queue.Dequeue();
                int count = VisualTreeHelper.GetChildrenCount(obj);
                for (int i = 0; i < count; i++)
                {
                    var child = VisualTreeHelper.GetChild(obj, i);
                    var result = child as FrameworkElement;
                    if (result != null && result.Name == childName)
                        return result;
                    queue.Enqueue(child);
                }
            }
            return null;
        }
    }
}
