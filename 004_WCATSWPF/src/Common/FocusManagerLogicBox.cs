/*
 * Turns the Enter key in single-line TextBoxes into focus movement within groups. A group is a
 * FocusManagerLogicBox instance, and elements join it through the FocusBox attached property. List
 * order is the order in which elements were assigned. The static constructor installs one
 * class-level KeyDown handler for every TextBox. On Enter it walks up the visual tree to the
 * nearest element carrying a group, and that group focuses the next visible, enabled element,
 * wrapping at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;


namespace WCATSWPF.Common
{
    /// <summary>
    /// CtrlBox
    /// </summary>
    public class FocusManagerLogicBox : DependencyObject
    {
        public static readonly DependencyProperty FocusBoxProperty =
          DependencyProperty.RegisterAttached("FocusBox", typeof(FocusManagerLogicBox), typeof(FocusManagerLogicBox), new PropertyMetadata(null, new PropertyChangedCallback(FocusBoxCallback)));

        public static FocusManagerLogicBox GetFocusBox(DependencyObject d)
        {
            return (FocusManagerLogicBox)d.GetValue(FocusBoxProperty);
        }

        public static void SetFocusBox(DependencyObject d, FocusManagerLogicBox box)
        {
            d.SetValue(FocusBoxProperty, box);
        }

        /// <summary>
        /// Runs on every change of the attached value. Reassigning an element to another group
        /// removes it from the old list before adding it to the new one, and clearing the value
        /// only removes it.
        /// </summary>
        public static void FocusBoxCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FocusManagerLogicBox oldValue = e.OldValue as FocusManagerLogicBox;
            FocusManagerLogicBox newValue = e.NewValue as FocusManagerLogicBox;

            if (oldValue != null)
            {
                // Elements that are not IInputElement arrive as null, which RemoveElement and
                // AddElement ignore.
                oldValue.RemoveElement(d as IInputElement);
            }

            if (newValue != null)
            {
                newValue.AddElement(d as IInputElement);
            }
        }

        /// <summary>
        /// Process-wide flags shared by every group. EventManager offers no way to remove a class
        /// handler, so the first flag ensures it is installed once. While the second is true, the
        /// handler returns immediately.
        /// </summary>
        private static bool _hasRegisterTextBoxEnter = false;
        private static bool _hasCancelRegisterTextBoxEnter = false;

        static FocusManagerLogicBox()
        {
            RegisterTextBoxEnterToTab();
        }

        public static void RegisterTextBoxEnterToTab()
        {
            // Calling this again re-enables the existing handler rather than adding a second one.
            _hasCancelRegisterTextBoxEnter = false;
            if (!_hasRegisterTextBoxEnter)
            {
                _hasRegisterTextBoxEnter = true;

                EventManager.RegisterClassHandler(typeof(TextBox), UIElement.KeyDownEvent,
                   new KeyEventHandler(
                   (o, e) =>
                   {
                       if (_hasCancelRegisterTextBoxEnter)
                       {
                           return;
                       }
                       var inputBox = o as TextBox;
                       if (inputBox == null)
                       {
                           return;
                       }


                       // Multi-line boxes that accept Return keep Enter as a newline.
                       if (e.Key == Key.Enter && !inputBox.AcceptsReturn)
                       {
                           DependencyObject exact;

                           // The walk starts at the TextBox itself, so exact is either the TextBox
                           // or the nearest ancestor carrying the group, and MoveNext starts from
                           // that element.
                           var box = TraversalUpForFocusBox(inputBox, out exact);
                           if (box != null)
                           {
                               box.MoveNext(exact as IInputElement);
                               // Enter is marked handled whenever a group is found, even if
                               // MoveNext ends up not moving focus.
                               e.Handled = true;

                           }
                       }
                   }
                   ));
            }
        }

        /// <summary>
        /// Returns the first group found from element upward, or null after passing the root.
        /// </summary>
        private static FocusManagerLogicBox TraversalUpForFocusBox(DependencyObject element, out DependencyObject exact)
        {
            exact = null;
            do
            {
                FocusManagerLogicBox fb = FocusManagerLogicBox.GetFocusBox(element);
                if (fb != null)
                {
                    exact = element;
                    return fb;
                }

                element = VisualTreeHelper.GetParent(element);
            }
            while (element != null);

            return null;
        }

        /// <summary>
        /// Focus order list; AddElement skips duplicates, so each element appears at most once.
        /// </summary>
        private IList<IInputElement> ElementList { get; set; }


        public FocusManagerLogicBox()
        {
            this.ElementList = new List<IInputElement>();
        }

        public void AddElement(IInputElement element)
        {
            if (element == null)
            {
                return;
            }
            if (!this.ElementList.Contains(element))
            {
                this.ElementList.Add(element);
            }
        }
        public void RemoveElement(IInputElement element)
        {
            if (element == null)
            {
                return;
            }

            if (this.ElementList.Contains(element))
            {
                this.ElementList.Remove(element);
            }
        }

        public void MoveNext(IInputElement current)
        {
            // With fewer than two elements there is nowhere to move. If current is not in the
            // list, no index matches and focus stays unchanged.
            if (this.ElementList.Count < 2)
            {
                return;
            }

            for (var i = 0; i < this.ElementList.Count; i++)
            {
                if (this.ElementList[i] == current)
                {
                    IInputElement inputElement;

                    do
                    {
                        // Wraps around and skips elements that are not shown (hidden, collapsed or
                        // under a collapsed parent) or are disabled, stopping once it comes back to
                        // current. With 3 elements and current at 2, it tries index 0.
                        i = (i + 1) % this.ElementList.Count;
                        inputElement = this.ElementList[i];
                        if (inputElement == current)
                        {
                            return;//是自己
                        }
                    } while (inputElement is FrameworkElement fe && (!fe.IsVisible || !fe.IsEnabled));//最多循环到自己

                    // Elements that are not FrameworkElement are focused without the visibility
                    // and enabled checks.
                    Keyboard.Focus(inputElement);

                    break;
                }
            }
        }

        public void MovePrev(IInputElement current)
        {
            if (this.ElementList.Count < 2)
            {
                return;
            }

            for (var i = 0; i < this.ElementList.Count; i++)
            {
                if (this.ElementList[i] == current)
                {
                    IInputElement inputElement;

                    // Skips only elements whose own Visibility is not Visible; IsEnabled and
                    // IsVisible are not consulted here.
                    do
                    {
                        // Steps backward with wrap-around: with 3 elements and current at 0, the
                        // index becomes (0 - 1 + 3) % 3 = 2.
                        i = (i - 1 + this.ElementList.Count) % this.ElementList.Count;
                        inputElement = this.ElementList[i];
                        if (inputElement == current)
                        {
                            return;//是自己
                        }
                    } while (inputElement is FrameworkElement fe && fe.Visibility != Visibility.Visible);//最多循环到自己

                    Keyboard.Focus(inputElement);

                    break;
                }
            }
        }
    }
}
