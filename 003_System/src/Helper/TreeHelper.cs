/*
 * Walks WPF element trees up and down. GetParent takes one upward step, trying sources in order: a
 * popup's placement target, the visual parent, the logical Parent, then the TemplatedParent.
 * FindParent and IsDescendantOf repeat that step until they reach a match or null. FindChild
 * searches downward through the visual tree only. The class holds no state, so its methods can be
 * called in any order.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace WCATSWPF.Helper;

/// <summary>
///     Enumerate the logical and the visual tree.
/// </summary>
public static class TreeHelper
{
    #region Public Methods

    /// <summary>
    ///     Get the (first) parent element, regardless the logical or the visual tree
    /// </summary>
    /// <param name="element">The child element</param>
    public static DependencyObject GetParent(DependencyObject element)
    {
        // Popup content reports its Popup as an ancestor; passing true lets upward walks continue
        // to the element the popup is anchored to.
        return GetParent(element, true);
    }

    /// <summary>
    ///     Get the (first) parent element, regardless the logical or the visual tree
    /// </summary>
    /// <param name="element">The child element</param>
    /// <param name="recurseIntoPopup">True if the parent of a popup is its placement target</param>
    private static DependencyObject GetParent(DependencyObject element, bool recurseIntoPopup)
    {
        if (recurseIntoPopup)
        {
            #region Popup objects

            // A Popup with a placement target returns that target even if it also has a visual or
            // logical parent; with no target it falls through to the checks below.
            var popup = element as Popup;
            if (popup != null && popup.PlacementTarget != null)
            {
                return popup.PlacementTarget;
            }

            #endregion
        }

        var visual = element as Visual;
        // Only Visual objects are asked for a visual parent; content elements such as a Run drop
        // straight to the logical checks.
        var parent = visual == null ? null : VisualTreeHelper.GetParent(visual);
        if (parent == null)
        {
            // When there is no visual parent, the logical Parent is tried first and then
            // TemplatedParent; any other kind of object yields null, which ends the callers'
            // loops.
            if (element is FrameworkElement)
            {
                var fe = (FrameworkElement)element;
                parent = fe.Parent;
                if (parent == null)
                {
                    parent = fe.TemplatedParent;
                }
            }
            else if (element is FrameworkContentElement)
            {
                var fe = (FrameworkContentElement)element;
                parent = fe.Parent;
                if (parent == null)
                {
                    parent = fe.TemplatedParent;
                }
            }
        }

        return parent;
    }

    public static T? FindParent<T>(DependencyObject startingObject) where T : DependencyObject
    {
        return FindParent<T>(startingObject, false);
    }

    public static T? FindParent<T>(DependencyObject? startingObject, bool checkStartingObject) where T : DependencyObject
    {
        return FindParent<T>(startingObject, checkStartingObject, null);
    }

    public static T? FindParent<T>(DependencyObject? startingObject, bool checkStartingObject, Func<T, bool>? additionalCheck) where T : DependencyObject
    {
        // With checkStartingObject false the walk begins one step up, so the starting object is
        // never returned even when it is a T. A null start returns null either way, because
        // GetParent yields null for null.
        var parent = checkStartingObject ? startingObject : GetParent(startingObject, true);
        while (parent != null)
        {
            if (parent is T tParent)
            {
                if (additionalCheck == null)
                {
                    return tParent;
                }

                // A T that fails additionalCheck does not stop the search; the walk keeps climbing
                // to higher ancestors.
                if (additionalCheck(tParent))
                {
                    return tParent;
                }
            }

            parent = GetParent(parent, true);
        }

        return null;
    }

    /// <summary>
    ///     查找子 简单类型的 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static T? FindChild<T>(DependencyObject parent) where T : DependencyObject
    {
        return FindChild<T>(parent, null);
    }

    /// <summary>
    /// Checks every direct child before descending, then recurses into the children in index order.
    /// Example: a parent has child A, a Border holding TextBlock C, and child B, a TextBlock;
    /// FindChild&lt;TextBlock&gt; returns B, not C. Only visual children count, so an element whose
    /// template has not been applied has nothing to search.
    /// </summary>
    public static T? FindChild<T>(DependencyObject parent, Func<T, bool>? additionalCheck) where T : DependencyObject
    {
        // 先查找浅层的
        var childNum = VisualTreeHelper.GetChildrenCount(parent);
        T? childElement;
        for (var i = 0; i < childNum; i++)
        {
            childElement = VisualTreeHelper.GetChild(parent, i) as T;
            if (childElement != null)
            {
                if (additionalCheck == null)
                {
                    return childElement;
                }

                if (additionalCheck(childElement))
                {
                    return childElement;
                }
            }
        }

        // 深度优先再查
        for (var i = 0; i < childNum; i++)
        {
            childElement = FindChild(VisualTreeHelper.GetChild(parent, i), additionalCheck);
            if (childElement != null)
            {
                return childElement;
            }
        }

        return null;
    }

    /// <summary>
    ///     判断调用者是否在指定的父类下
    /// </summary>
    /// <param name="element"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static bool IsDescendantOf(DependencyObject? element, DependencyObject parent)
    {
        return IsDescendantOf(element, parent, true);
    }

    /// <summary>
    ///     判断调用者是否在指定的父类下
    /// </summary>
    /// <param name="element"></param>
    /// <param name="parent"></param>
    /// <param name="recurseIntoPopup"></param>
    /// <returns></returns>
    public static bool IsDescendantOf(DependencyObject? element, DependencyObject parent, bool recurseIntoPopup)
    {
        while (element != null)
        {
            // This is a reference comparison, so an element counts as its own descendant, and a
            // null element returns false.
            if (element == parent)
            {
                return true;
            }

            element = GetParent(element, recurseIntoPopup);
        }

        return false;
    }

    #endregion
}
