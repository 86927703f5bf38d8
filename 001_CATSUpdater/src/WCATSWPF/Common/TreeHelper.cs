/*
 * Walks the WPF element tree both up and down. GetParent is the single upward step for every
 * search: a popup with a placement target jumps to that target; otherwise it tries the visual
 * parent, then the logical Parent, then TemplatedParent. FindParent and IsDescendantOf repeat that
 * step until they find a match or reach null. FindChild searches downward through visual children
 * only. The optional additionalCheck lets a caller pass over elements of the right type that fail
 * a predicate.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace WCATSWPF.Common
{
    internal static class TreeHelper
    {
        public static DependencyObject GetParent(DependencyObject element)
        {
            return GetParent(element, true);
        }
        private static DependencyObject GetParent(DependencyObject element, bool recurseIntoPopup)
        {
            // If the element is a popup get the parent in the popups visual tree, not its logical parent.
            if (recurseIntoPopup)
            {
                Popup popup = element as Popup;
                // A popup without a PlacementTarget falls through to the normal visual and logical
                // lookup.
                if (popup != null && popup.PlacementTarget != null)
                {
                    return popup.PlacementTarget;
                }
            }

            // Try to get get the parent using the visual tree.
            Visual visual = element as Visual;
            // A FrameworkContentElement such as a Run is not a Visual, so it skips the visual tree
            // and goes to its logical parent.
            DependencyObject parent = (visual == null) ? null : VisualTreeHelper.GetParent(visual);

            if (parent == null)
            {
                // If we failed to get the parent from the visual tree try the logical tree.
                var frameworkElement = element as FrameworkElement;
                if (frameworkElement != null)
                {
                    parent = frameworkElement.Parent;
                    if (parent == null)
                    {
                        // When neither tree gives a parent, TemplatedParent lets the walk leave a
                        // template and reach the control that applied it.
                        parent = frameworkElement.TemplatedParent;
                    }
                }
                else
                {
                    var frameworkContentElement = element as FrameworkContentElement;
                    if (frameworkContentElement != null)
                    {
                        parent = frameworkContentElement.Parent;
                        if (parent == null)
                        {
                            parent = frameworkContentElement.TemplatedParent;
                        }
                    }
                }
            }

            // Null for a root element, and for any object that is neither a Visual with a parent
            // nor a FrameworkElement or FrameworkContentElement with one.
            return parent;
        }
        public static T FindParent<T>(DependencyObject startingObject) where T : DependencyObject
        {
            return FindParent<T>(startingObject, false, null);
        }
        public static T FindParent<T>(DependencyObject startingObject, bool checkStartingObject) where T : DependencyObject
        {
            return FindParent<T>(startingObject, checkStartingObject, null);
        }
        public static T FindParent<T>(DependencyObject startingObject, bool checkStartingObject, Func<T, bool> additionalCheck) where T : DependencyObject
        {
            // By default the start object is not tested. With checkStartingObject true, a start
            // object of type T that passes the check is returned at once. A null start returns
            // null in both cases.
            DependencyObject element = checkStartingObject ? startingObject : GetParent(startingObject);
            while (element != null)
            {
                var typedElement = element as T;
                if (typedElement != null)
                {
                    if (additionalCheck == null)
                    {
                        return typedElement;
                    }

                    // A typed element that fails the predicate does not end the search; the walk
                    // goes on to its ancestors, so the nearest passing ancestor is returned.
                    var checkPassed = additionalCheck(typedElement);
                    if (checkPassed)
                    {
                        return typedElement;
                    }
                }

                element = GetParent(element);
            }

            return null;
        }
        public static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            return FindChild<T>(parent, null);
        }
        public static T FindChild<T>(DependencyObject parent, Func<T, bool> additionalCheck) where T : DependencyObject
        {
            // Only visual children are counted, so logical-only content and popup contents are not
            // reached.
            var childCount = VisualTreeHelper.GetChildrenCount(parent);

            for (var i = 0; i < childCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i) as T;
                if (child != null)
                {
                    if (additionalCheck == null)
                    {
                        return child;
                    }

                    var checkPassed = additionalCheck(child);
                    if (checkPassed)
                    {
                        return child;
                    }
                }
            }

            // Recursion starts only after every direct child has failed, so a direct-child match
            // wins. Deeper levels are searched depth-first, so a depth-3 match under the first
            // child is returned before a depth-2 match under the second.
            for (var i = 0; i < childCount; i++)
            {
                var retVal = FindChild<T>(VisualTreeHelper.GetChild(parent, i), additionalCheck);
                if (retVal != null)
                {
                    return retVal;
                }
            }

            return null;
        }
        public static bool IsDescendantOf(DependencyObject element, DependencyObject parent)
        {
            return IsDescendantOf(element, parent, true);
        }
        /// <summary>
        /// An element equal to parent counts as its own descendant, so IsDescendantOf(x, x) is
        /// true. With recurseIntoPopup true, a popup's contents count as descendants of its
        /// placement target.
        /// </summary>
        public static bool IsDescendantOf(DependencyObject element, DependencyObject parent, bool recurseIntoPopup)
        {
            while (element != null)
            {
                if (element == parent)
                {
                    return true;
                }

                element = GetParent(element, recurseIntoPopup);
            }

            return false;
        }
    }
}
