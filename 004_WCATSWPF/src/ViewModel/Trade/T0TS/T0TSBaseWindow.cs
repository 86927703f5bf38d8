/*
 * Base class for windows that share a static registry: each window adds itself to T0TSWindows on
 * construction and leaves it only when a close is not cancelled. That registry drives two group
 * behaviours. When a pinned T0TSMainWindow moves, every other listed window shifts by the same
 * offset. Any other moved window snaps to the first non-minimized listed window with an edge
 * within 20 units. Preview key handlers, registered once for the type, turn a Ctrl press followed
 * by a digit into static start and end events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    public class T0TSBaseWindow : Window
    {

        /// <summary>
        /// The move logic walks this list to find windows to drag or snap to, and CloseAll and
        /// GetAllWindows read it.
        /// </summary>
        public static List<T0TSBaseWindow> T0TSWindows { get; set; } = new List<T0TSBaseWindow>();

        /// <summary>
        /// When true, OnClosing asks for confirmation and cancels the close unless the answer is
        /// Yes.
        /// </summary>
        public bool IsClosingPrompt { get; set; } = false;
        public static void CloseAll()
        {
            // Iterates a copy because each Close runs OnClosing, which removes the window from
            // T0TSWindows, and changing a list while enumerating it fails.
            T0TSWindows.ToList().ForEach(x => { x.Close(); });
            T0TSWindows.Clear();
        }

        public static List<T0TSBaseWindow> GetAllWindows()
        {
            // Returns a snapshot copy, so callers can iterate it while windows close and leave the
            // list.
            return T0TSWindows.ToList();
        }


        /// <summary>
        /// Position seen at the last LocationChanged, or at Loaded. The pinned main window measures
        /// its drag offset from it.
        /// </summary>
        private double LastLeft { get; set; }
        private double LastTop { get; set; }

        /// <summary>
        /// 当前Ctrl+Key键选择过程是否已经开始
        /// </summary>
        private static bool IsCtrlSelectStarted { get; set; }=false;

        /// <summary>
        /// Whether the class key handlers have been registered
        /// </summary>
        private static bool IsClassHandlerRegistered = false;

        public T0TSBaseWindow()
        {
            Style = (Style)Application.Current.Resources["_DefaultWindow"];

            // Class handlers apply to every instance of the type, so they are registered only on
            // the first construction; registering again would run each key handler twice. The
            // final true delivers key events even when they are already marked handled.
            if (!IsClassHandlerRegistered)
            {
                IsClassHandlerRegistered = true;
                EventManager.RegisterClassHandler(typeof(T0TSBaseWindow), Keyboard.PreviewKeyDownEvent, new KeyEventHandler(T0TSBaseWindow_PreviewKeyDown), true);

                EventManager.RegisterClassHandler(typeof(T0TSBaseWindow), Keyboard.PreviewKeyUpEvent, new KeyEventHandler(T0TSBaseWindow_PreviewKeyUp), true);
            }

            Loaded += T0TSBaseWindow_Loaded;
            LocationChanged += T0TSBaseWindow_LocationChanged;
            StateChanged += T0TSBaseWindow_StateChanged;

            T0TSWindows.Add(this);
        }

        private void T0TSBaseWindow_StateChanged(object sender, EventArgs e)
        {
        }




        private void T0TSBaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Copies the starting position so the first move yields a correct offset. WPF leaves
            // Left and Top as NaN until the window is positioned, and the move handler skips
            // dragging while either saved value is NaN.
            LastLeft = Left;
            LastTop = Top;
        }

        /// <summary>
        /// 是否正在切换吸附状态
        /// </summary>
        private bool IsDocking { get; set; } = false;

        /// <summary>
        /// 是否跟随移动
        /// </summary>
        private bool IsFollowing { get; set; } = false;
        private void T0TSBaseWindow_LocationChanged(object sender, EventArgs e)
        {
            // Moves made by this code, whether snapping or being dragged by a pinned window, set
            // IsDocking or IsFollowing. The nested LocationChanged they raise then skips all logic
            // and only refreshes LastLeft and LastTop.
            if (IsDocking == false && IsFollowing == false)
            {
                // A pinned main window drags the group: moving it from Left 100 to 130 adds 30 to
                // every other listed window's Left.
                if (this is T0TSMainWindow && ((T0TSMainWindow)this).IsPin == true)
                {
                    if (double.IsNaN(LastLeft) == false && double.IsNaN(LastTop) == false)
                    {
                        var offsetX = Left - LastLeft;
                        var offsetY = Top - LastTop;

                        foreach (var item in T0TSWindows)
                        {
                            if (item != this)
                            {
                                // Flagging the follower keeps its own LocationChanged from
                                // dragging or snapping in turn. Setting Left and Top separately
                                // raises two such events on it.
                                item.IsFollowing = true;
                                item.Left += offsetX;
                                item.Top += offsetY;
                                item.IsFollowing = false;
                            }
                        }
                    }
                }
                else
                {
                    //检测吸附
                    foreach (var item in T0TSWindows)
                    {
                        // Snaps to the first window in list order that yields a non-zero offset,
                        // then stops. Minimized windows are skipped because they are not on
                        // screen.
                        if (item != this && item != null)
                        {
                            if (item.WindowState == WindowState.Minimized)
                                continue;

                            var offset = DockMove(RestoreBounds, item.RestoreBounds);
                            if (offset.X != 0 || offset.Y != 0)
                            {
                                IsDocking = true;
                                Left += offset.X;
                                Top += offset.Y;
                                IsDocking = false;
                                break;
                            }
                        }
                    }
                }
            }
            // Updated on every move, including skipped and nested ones, so the next offset is
            // measured from the current position.
            LastLeft = Left;
            LastTop = Top;
        }

        /// <summary>
        /// Returns how far rc must move to touch rcBase, or (0,0) when no edge pair is within 20
        /// units. Left/right pairs are tested before top/bottom, and the first pair in range
        /// decides the result even if its overlap test fails. Example: rc Left 105, Top 212 against
        /// rcBase Right 100, Top 200, with overlapping vertical spans, gives (-5, -12). That puts
        /// rc flush against rcBase's right side with tops aligned.
        /// </summary>
        private Point DockMove(Rect rc, Rect rcBase)
        {
            int intDockThreshold1 = 20;
            int intDockThreshold2 = 20;
            Point ptDockMove = new Point(0, 0);
            if (Math.Abs(rc.Left - rcBase.Right) <= intDockThreshold1)
            {
                //左右
                if (rc.Bottom > rcBase.Top && rc.Top < rcBase.Bottom)
                {
                    // Reached only when the vertical spans overlap, so windows that are merely
                    // diagonal are not pulled together. Tops, or failing that bottoms, are also
                    // aligned when within 20.
                    ptDockMove.X = rcBase.Right - rc.Left;
                    if (Math.Abs(rc.Top - rcBase.Top) <= intDockThreshold2)
                    {
                        ptDockMove.Y = rcBase.Top - rc.Top;
                    }
                    else if (Math.Abs(rcBase.Bottom - rc.Bottom) <= intDockThreshold2)
                    {
                        ptDockMove.Y = rcBase.Bottom - rc.Bottom;
                    }
                }
            }
            else if (Math.Abs(rcBase.Left - rc.Right) <= intDockThreshold1)
            {
                //左右
                if (rc.Bottom > rcBase.Top && rc.Top < rcBase.Bottom)
                {
                    // Mirror case: rc's right edge is moved onto rcBase's left edge.
                    ptDockMove.X = rcBase.Left - rc.Right;
                    if (Math.Abs(rc.Top - rcBase.Top) <= intDockThreshold2)
                    {
                        ptDockMove.Y = rcBase.Top - rc.Top;
                    }
                    else if (Math.Abs(rcBase.Bottom - rc.Bottom) <= intDockThreshold2)
                    {
                        ptDockMove.Y = rcBase.Bottom - rc.Bottom;
                    }
                }
            }
            else if (Math.Abs(rcBase.Top - rc.Bottom) <= intDockThreshold2)
            {
                //上下
                if (rc.Right > rcBase.Left && rc.Left < rcBase.Right)
                {
                    // Stacked case, taken only when the horizontal spans overlap: rc's bottom
                    // moves onto rcBase's top. Left, or failing that right, edges are aligned when
                    // within 20.
                    ptDockMove.Y = rcBase.Top - rc.Bottom;
                    if (Math.Abs(rc.Left - rcBase.Left) <= intDockThreshold1)
                    {
                        ptDockMove.X = rcBase.Left - rc.Left;
                    }
                    else if (Math.Abs(rcBase.Right - rc.Right) <= intDockThreshold1)
                    {
                        ptDockMove.X = rcBase.Right - rc.Right;
                    }
                }
            }
            else if (Math.Abs(rc.Top - rcBase.Bottom) <= intDockThreshold2)
            {
                //上下
                if (rc.Right > rcBase.Left && rc.Left < rcBase.Right)
                {
                    // rc's top moves onto rcBase's bottom.
                    ptDockMove.Y = rcBase.Bottom - rc.Top;
                    if (Math.Abs(rc.Left - rcBase.Left) <= intDockThreshold1)
                    {
                        ptDockMove.X = rcBase.Left - rc.Left;
                    }
                    else if (Math.Abs(rcBase.Right - rc.Right) <= intDockThreshold1)
                    {
                        ptDockMove.X = rcBase.Right - rc.Right;
                    }
                }
            }
            return ptDockMove;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The prompt text comes from ResourcesHelper, and only an explicit Yes lets the close
            // continue.
            if (IsClosingPrompt)
            {
                var result = MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToCloseTheTransactionQuickly"),
                ResourcesHelper.GetResource("Res_Remind"),
                MessageBoxButton.YesNo);
                e.Cancel = result != MessageBoxResult.Yes;
            }

            // base.OnClosing runs after Cancel is decided, so Closing subscribers see the prompt's
            // result and can still cancel. The window leaves T0TSWindows only if the close finally
            // goes through.
            base.OnClosing(e);
            if (e.Cancel == false)
            {
                T0TSWindows.Remove(this);
            }
        }


        #region Ctrl+...+数字键选择

        /// <summary>
        /// Ctrl选择启动事件
        /// </summary>
        public static event EventHandler CtrlSelectStartEvent;
        /// <summary>
        /// Ctrl选择结束事件
        /// </summary>
        public static event CtrlSelectEndEventHandler CtrlSelectEndEvent;

        /// <summary>
        /// Handles key presses in any T0TSBaseWindow. A Ctrl press starts a selection. A digit
        /// pressed while one is active ends it with that digit's number and marks the key handled,
        /// so the focused control does not receive it. Digits pressed with no active selection pass
        /// through untouched.
        /// </summary>
        private static void T0TSBaseWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                IsCtrlSelectStarted = true;
                CtrlSelectStartEvent?.Invoke(sender, e);
            }
            else if (e.Key.IsDigitalKey() && IsCtrlSelectStarted == true)
            {
                IsCtrlSelectStarted = false;
                // The key is turned into a one-character string and parsed to an int, giving -1 if
                // parsing fails.
                CtrlSelectEndEvent?.Invoke(sender, new CtrlSelectEndEventArgs(new string(e.Key.KeyToChar(), 1).ToInt(-1)));
                e.Handled = true;
            }
        }

        /// <summary>
        /// Releasing Ctrl before any digit ends the selection with -1, so subscribers can tell an
        /// abandoned selection from a chosen number. A digit clears IsCtrlSelectStarted first, so
        /// the later Ctrl release raises no second end event.
        /// </summary>
        private static void T0TSBaseWindow_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (IsCtrlSelectStarted == true)
            {
                if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                {
                    IsCtrlSelectStarted = false;
                    CtrlSelectEndEvent?.Invoke(sender, new CtrlSelectEndEventArgs(-1));
                }
            }
        }

        /// <summary>
        /// Ctrl选择结束事件参数
        /// </summary>
        public class CtrlSelectEndEventArgs : EventArgs
        {
            /// <summary>
            /// -1 means no number was chosen, as when Ctrl is released without a digit.
            /// </summary>
            public int SelectedNum { get; private set; } = -1;
            public CtrlSelectEndEventArgs(int selectedNum) { SelectedNum = selectedNum; }
        }
        /// <summary>
        /// Ctrl选择结束事件定义
        /// </summary>
        public delegate void CtrlSelectEndEventHandler(object sender, CtrlSelectEndEventArgs e);
        #endregion
    }
}
