/*
 * Lets a WPF PasswordBox or TextBox take typed input from PasswordShieldHook instead of its own
 * key handling, and edits the control directly. Attach registers one controller per element, and
 * the element's focus and load events plus its window's activation events drive Activate and
 * Deactivate. These install or remove the hook and publish the focused controller in the static
 * _active slot. The Apply methods rebuild the text and caret from the control's current selection,
 * which for PasswordBox is read and written through cached reflection and recorded in a capped
 * probe log. Shared counters of swallowed keys, installs and failed installs are logged when a
 * running controller deactivates.
 */
namespace WCATSWPF.Helper;

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;

internal sealed class KeyboardShieldController
{
    /// <summary>
    /// Length cap used by both insert paths when the control's MaxLength is 0, which WPF treats as
    /// no limit; an edit that would exceed the cap is dropped whole, not truncated.
    /// </summary>
    private const Int32 FallbackMaxLength = 128;

    // Cross-check target: the foreground-window probe forms the second independent condition of the gate.
    [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
    private static extern IntPtr GetForegroundWindow();

    /// <summary>
    /// Set only by Activate and cleared only by Deactivate of the same instance; every Apply method
    /// is a no-op on any controller that does not hold this slot.
    /// </summary>
    private static KeyboardShieldController _active;
    /// <summary>
    /// Null until the first IsEnabledByConfig call, so the setting is read at most once per
    /// process.
    /// </summary>
    private static Boolean?                 _configEnabled;
    private static Boolean                  _initLogged;
    /// <summary>
    /// Static, so counts add up across all controllers; each _lastLogged field keeps the value
    /// printed last, letting LogDiagnostics skip writing when nothing changed.
    /// </summary>
    private static Int32                    _swallowedCount;
    private static Int32                    _lastLoggedSwallowed;
    private static Int32                    _reinstallCount;
    private static Int32                    _lastLoggedReinstalls;
    private static Int32                    _installFailedCount;
    private static Int32                    _lastLoggedInstallFailed;

    private readonly FrameworkElement          _owner;
    /// <summary>
    /// Keyed weakly by element, so a registered controller does not keep a discarded control alive;
    /// Attach also uses it to allow one controller per element.
    /// </summary>
    private static readonly ConditionalWeakTable<FrameworkElement, KeyboardShieldController> _controllers = 
        new();

    private Window  _window;
    /// <summary>
    /// True from Activate until the next Deactivate of this instance; it decides whether Deactivate
    /// calls Uninstall.
    /// </summary>
    private Boolean _running;

    // Ends of the last Shift selection, kept because Select(start, length) always puts the anchor at the lower end.
    private Int32 _shiftAnchor = -1;
    /// <summary>
    /// -1 means no remembered Shift selection; ApplyNavigation reuses the pair only when its span
    /// equals the control's current selection, so a click or edit that changes the selection drops
    /// the remembered direction.
    /// </summary>
    private Int32 _shiftMoving = -1;

    // ---- PasswordBox selection / mutation reflection cache ----
    // PasswordBox does not expose its selection publicly, so it is read and written through reflection
    private static PropertyInfo _passwordBoxSelectionProperty;
    private static PropertyInfo _selectionAnchorProperty;
    private static PropertyInfo _selectionMovingProperty;
    private static PropertyInfo _pointerOffsetProperty;
    /// <summary>
    /// Set before resolution runs, so a failed lookup is not retried; afterwards any null member
    /// makes the selection reads fall back to their defaults.
    /// </summary>
    private static Boolean      _selectionPropertiesResolved;

    // ---- 探针日志：记录选区反射各步骤的结果与异常 ----
    private const  Int32 ProbeLogLimit = 40;
    /// <summary>
    /// Never reset, so after ProbeLogLimit entries ProbeLog writes nothing more for the rest of the
    /// process.
    /// </summary>
    private static Int32  _probeLogCount;
    private static String _probeLogPath;

    /// <summary>
    /// Unlike the properties above, this lookup is repeated on every SelectPasswordBox call while
    /// it is still null.
    /// </summary>
    private static MethodInfo _passwordBoxSelectMethod;

    /// <summary>
    /// Private, so Attach is the only way a controller comes into being and gets its event
    /// subscriptions.
    /// </summary>
    private KeyboardShieldController(FrameworkElement owner) => _owner = owner;

    // ------------------------------------------------------------ 主线程编辑入口
    // 所有编辑均发生在主线程；WndProc / 低级钩子线程只做转发 + VK→Char 词法解析，不直碰控件

    internal static KeyboardShieldController ActiveController => _active;

    /// <summary>
    /// The Apply methods touch the control, and WPF controls belong to the thread of their
    /// Dispatcher, so code on another thread must marshal those calls through this.
    /// </summary>
    internal Dispatcher Dispatcher => _owner.Dispatcher;

    // ------------------------------------------------------------ 自身校验判定
    // IsKeyboardFocused 判定焦点仍在本控件；
    // IsActive 并用 GetForegroundWindow 交叉校验窗口确实在前台（钩子是全局的，全靠这里拦截）
    internal Boolean IsStillFocused()
    {
        try
        {
            // Missing window, focus gone from the element, or an inactive window each fails the
            // check before the native call is made.
            if (_window == null || !_owner.IsKeyboardFocused || !_window.IsActive)
            {
                return false;
            }

            var foreground = GetForegroundWindow();
            var own        = new WindowInteropHelper(_window).Handle;
            // WindowInteropHelper.Handle is zero when the window has no HWND yet, so rejecting a
            // zero foreground handle keeps two zeros from matching; otherwise the HWNDs must be
            // equal.
            return foreground != IntPtr.Zero && foreground == own;
        }
        catch
        {
            // Any exception, such as WPF refusing property access from a thread other than the
            // owner's, counts as not focused.
            return false;
        }
    }

    // 供低级钩子调用：熄灭本实例
    internal void DeactivateFromHook()
    {
        // Clears _active if this instance holds it and uninstalls the hook only when this instance
        // is running.
        Deactivate();
    }

    internal Boolean IsPasswordBoxOwner => _owner is PasswordBox;

    // ------------------------------------------------------------ 附加 / 解绑

    public static void Attach(FrameworkElement element)
    {
        try
        {
            if (DesignerProperties.GetIsInDesignMode(element))
            {
                return;
            }

            // A disabled setting means no controller is created, so no hook is ever installed for
            // this element.
            if (!IsEnabledByConfig())
            {
                return;
            }

            // A repeated Attach on the same element returns here, so its handlers are not
            // subscribed twice.
            if (_controllers.TryGetValue(element, out _))
            {
                return; // 同一控件只挂一套钩子
            }

            var controller = new KeyboardShieldController(element);
            _controllers.Add(element, controller);

            element.GotKeyboardFocus  += controller.OnGotKeyboardFocus;
            element.LostKeyboardFocus += controller.OnLostKeyboardFocus;
            element.Loaded            += controller.OnLoaded;
            element.Unloaded          += controller.OnUnloaded;

            // An element that is already loaded raises no Loaded event until it is reloaded, so
            // its window is resolved immediately.
            if (element.IsLoaded)
            {
                controller.ResolveWindow();
            }

            // Logged once per process however many elements attach.
            if (!_initLogged)
            {
                _initLogged = true;
                WHelper.AppendEventLog(Const.LogLevel.Info, "Login keyboard shield enabled. Owner={0}",
                    element.GetType().Name);
            }
        }
        catch
        {
            // 自绘输入盾失败 ≠ 登录流程失败
        }
    }

    public static void Detach(FrameworkElement element)
    {
        // Removing the entry first means a later Attach on the same element builds a fresh
        // controller; Unbind then deactivates and drops every subscription.
        if (_controllers.TryGetValue(element, out var controller))
        {
            _controllers.Remove(element);
            controller.Unbind();
        }
    }

    private static Boolean IsEnabledByConfig()
    {
        // Later calls return the cached answer without reading the config again.
        if (_configEnabled.HasValue)
        {
            return _configEnabled.Value;
        }

        try
        {
            var raw = WHelper.GetConfigByKey("LoginKeyboardShield", "");
            // Only "0" or "false" in any letter case disables; every other value enables.
            _configEnabled = raw != "0" && !String.Equals(raw, "false", StringComparison.OrdinalIgnoreCase);
        }
        catch
        {
            // A failing config read enables the shield, and that answer is cached too.
            _configEnabled = true;
        }

        return _configEnabled.Value;
    }

    private void OnLoaded(Object sender, RoutedEventArgs e) => ResolveWindow();

    private void OnUnloaded(Object sender, RoutedEventArgs e)
    {
        // Element subscriptions are kept, so a later Loaded resolves the window again and focus
        // can reactivate the controller.
        Deactivate();
        var window = _window;
        _window = null;
        if (window != null)
        {
            window.Activated   -= OnWindowActivated;
            window.Deactivated -= OnWindowDeactivated;
        }
    }

    private void OnGotKeyboardFocus(Object sender, KeyboardFocusChangedEventArgs e)
    {
        // Focus arriving while the window is inactive is ignored; OnWindowActivated activates
        // later if focus is still here. A null _window falls through to Activate, which resolves
        // it.
        if (_window != null && !_window.IsActive)
        {
            return;
        }

        Activate();
    }

    private void OnLostKeyboardFocus(Object sender, KeyboardFocusChangedEventArgs e) => Deactivate();

    private void OnWindowActivated(Object sender, EventArgs e)
    {
        // Window activation alone does not arm the hook; the element must still hold keyboard
        // focus.
        if (_owner.IsKeyboardFocused)
        {
            Activate();
        }
    }

    private void OnWindowDeactivated(Object sender, EventArgs e) => Deactivate();

    private void ResolveWindow()
    {
        // Window.GetWindow returns null when the element is not hosted in a Window, leaving
        // _window null so Activate refuses to run.
        var window = Window.GetWindow(_owner);
        // Same window means its Activated and Deactivated handlers are already attached.
        if (ReferenceEquals(window, _window))
        {
            return;
        }

        UnbindWindow();
        _window = window;
        if (_window != null)
        {
            _window.Activated   += OnWindowActivated;
            _window.Deactivated += OnWindowDeactivated;
        }
    }

    private void UnbindWindow()
    {
        if (_window != null)
        {
            _window.Activated   -= OnWindowActivated;
            _window.Deactivated -= OnWindowDeactivated;
            _window             =  null;
        }
    }

    private void Unbind()
    {
        Deactivate();
        _owner.GotKeyboardFocus  -= OnGotKeyboardFocus;
        _owner.LostKeyboardFocus -= OnLostKeyboardFocus;
        _owner.Loaded                        -= OnLoaded;
        _owner.Unloaded                      -= OnUnloaded;
        UnbindWindow();
    }

    // ------------------------------------------------------------ 钩子生命周期

    private void Activate()
    {
        // Resolved on every activation so an element moved to another window is picked up.
        ResolveWindow();
        if (_window == null || !_window.IsActive)
        {
            return;
        }

        // Claiming the slot moves ownership away from any previously active controller; that
        // controller's Deactivate then leaves this one's claim alone because of its
        // ReferenceEquals check.
        _active = this;
        if (_running)
        {
            // 同一控件重新获得焦点：重装钩子以刷新钩子链顺序
            PasswordShieldHook.Reinstall();
            // Every refocus adds to hookInstalls in the stats.
            _reinstallCount++;
            return;
        }

        _running = true;
        // The Boolean result only feeds the failure counter; _running stays true either way, so
        // Deactivate still calls Uninstall.
        if (!PasswordShieldHook.Reinstall())
        {
            _installFailedCount++;
        }

        _reinstallCount++;
    }

    private void Deactivate()
    {
        // The slot is released even when this instance is not running, so a stale claim cannot
        // outlive the loss of focus.
        if (ReferenceEquals(_active, this))
        {
            _active = null;
        }

        if (!_running)
        {
            return;
        }

        _running = false;
        // Stats are written only on the transition out of running, right after the hook is
        // removed.
        PasswordShieldHook.Uninstall();
        LogDiagnostics();
    }

    private static void LogDiagnostics()
    {
        try
        {
            // Example: last logged 5, 2, 0; if only swallowed reaches 7, the line prints 7, 2, 0
            // and those become the new last-logged values.
            if (_swallowedCount != _lastLoggedSwallowed || _reinstallCount != _lastLoggedReinstalls ||
                _installFailedCount != _lastLoggedInstallFailed)
            {
                _lastLoggedSwallowed    = _swallowedCount;
                _lastLoggedReinstalls   = _reinstallCount;
                _lastLoggedInstallFailed = _installFailedCount;
                WHelper.AppendEventLog(Const.LogLevel.Info,
                    "Login keyboard shield stats: swallowed={0}, hookInstalls={1}, installFailed={2}",
                    _lastLoggedSwallowed, _lastLoggedReinstalls, _lastLoggedInstallFailed);
            }
        }
        catch
        {
            // 诊断统计失败不影响主流程
        }
    }

    /// <summary>
    /// Static so hook code can count a key without holding a controller; LogDiagnostics reports the
    /// total.
    /// </summary>
    internal static void CountSwallowed() => _swallowedCount++;

    // ------------------------------------------------------------ 编辑变更路由

    internal void ApplyChars(String text)
    {
        // Empty text is dropped, and so is input aimed at a controller that no longer holds
        // _active.
        if (String.IsNullOrEmpty(text) || !ReferenceEquals(_active, this))
        {
            return;
        }

        // Holding _active is not enough: if keyboard focus has left the element, the input becomes
        // a deactivation instead of an edit.
        if (!_owner.IsKeyboardFocused)
        {
            Deactivate(); // 焦点已离开：陈旧激活态就地熄灭
            return;
        }

        try
        {
            if (_owner is PasswordBox passwordBox)
            {
                InsertIntoPasswordBox(passwordBox, text);
            }
            else if (_owner is TextBox textBox)
            {
                InsertIntoTextBox(textBox, text);
            }
        }
        catch
        {
            // 任何编辑面外状态（控件只读/禁用等）一律丢弃，绝不让异常击穿预览钩子 → 系统键盘漏进来
        }
    }

    /// <summary>
    /// Backspace reuses the insert routines, which read null text as delete backwards.
    /// </summary>
    internal void ApplyBackspace()
    {
        if (!ReferenceEquals(_active, this))
        {
            return;
        }

        if (!_owner.IsKeyboardFocused)
        {
            Deactivate();
            return;
        }

        try
        {
            if (_owner is PasswordBox passwordBox)
            {
                InsertIntoPasswordBox(passwordBox, null);
            }
            else if (_owner is TextBox textBox)
            {
                InsertIntoTextBox(textBox, null);
            }
        }
        catch
        {
        }
    }

    internal void ApplyDelete()
    {
        if (!ReferenceEquals(_active, this))
        {
            return;
        }

        if (!_owner.IsKeyboardFocused)
        {
            Deactivate();
            return;
        }

        // Delete：删除选区，或删除光标后一个字符
        try
        {
            // Only a PasswordBox owner handles Delete; a TextBox owner is left unchanged.
            if (_owner is PasswordBox passwordBox)
            {
                var current = passwordBox.Password ?? String.Empty;
                // Example on "abcd": caret 2 with no selection gives "abd" with the caret at 2;
                // start 1 with length 2 gives "ad" with the caret at 1; caret 4 changes nothing.
                GetPasswordBoxSelection(passwordBox, current.Length, out var start, out var selection);
                String next;
                if (selection > 0)
                {
                    next = current.Remove(start, selection);
                }
                else if (start < current.Length)
                {
                    next = current.Remove(start, 1);
                }
                else
                {
                    return;
                }

                passwordBox.Password = next;
                MovePasswordBoxCaret(passwordBox, start);
            }
        }
        catch
        {
        }
    }

    // 方向键 / Home / End：移动光标或扩缩选区
    internal void ApplyNavigation(UInt32 vk, Boolean shift)
    {
        if (!ReferenceEquals(_active, this))
        {
            return;
        }

        if (!_owner.IsKeyboardFocused)
        {
            Deactivate();
            return;
        }

        try
        {
            if (_owner is not PasswordBox passwordBox)
            {
                return;
            }

            var  textLength = (passwordBox.Password ?? String.Empty).Length;
            // Unlike GetPasswordBoxSelection, this returns both ends of the selection, so its
            // direction survives.
            if (!TryGetSelectionOffsets(passwordBox, textLength, out var anchor, out var moving))
            {
                return; // 反射不可用则宁可不动，也不要写乱光标
            }

            var selectionStart = Math.Min(anchor, moving);
            var selectionLength = Math.Abs(moving - anchor);
            if (shift)
            {
                // Select puts the anchor at the lower end, so after Shift+Left the control reports
                // the ends swapped. Example on "abcdef": caret 4, Shift+Left twice keeps 4 and 2
                // and calls Select(2,2); the control then reports anchor 2 and moving 4, the span
                // matches, 4 and 2 are restored, and Shift+Right gives Select(3,1).
                if (Math.Min(_shiftAnchor, _shiftMoving) == selectionStart && Math.Abs(_shiftMoving - _shiftAnchor) == selectionLength)
                {
                    anchor = _shiftAnchor;
                    moving = _shiftMoving;
                }

                // 扩/缩选区：锚点固定，移动端走动
                switch (vk)
                {
                    case NativeMethods.VK_LEFT:
                        moving = Math.Max(0, moving - 1);
                        break;
                    case NativeMethods.VK_RIGHT:
                        moving = Math.Min(textLength, moving + 1);
                        break;
                    case NativeMethods.VK_HOME:
                    case NativeMethods.VK_UP:
                        // Home and Up both go to the start, as Down and End go to the end, since
                        // the password is a single line.
                        moving = 0;
                        break;
                    case NativeMethods.VK_END:
                    case NativeMethods.VK_DOWN:
                        moving = textLength;
                        break;
                    default:
                        return;
                }

                _shiftAnchor = anchor;
                _shiftMoving = moving;
                SelectPasswordBox(passwordBox, Math.Min(anchor, moving), Math.Abs(moving - anchor));
                return;
            }

            Int32 caret;
            switch (vk)
            {
                case NativeMethods.VK_LEFT:
                    // 控件的"光标"等于选区起点：有选区则先折叠到起点，否则左移一格
                    caret = selectionLength > 0 ? selectionStart : Math.Max(0, selectionStart - 1);
                    break;
                case NativeMethods.VK_RIGHT:
                    // With a selection, Right collapses to its end, so start 1 with length 3 puts
                    // the caret at 4; otherwise the caret moves one step, capped at the text
                    // length.
                    caret = selectionLength > 0 ? selectionStart + selectionLength : Math.Min(textLength, selectionStart + 1);
                    break;
                case NativeMethods.VK_HOME:
                case NativeMethods.VK_UP:
                    caret = 0;
                    break;
                case NativeMethods.VK_END:
                case NativeMethods.VK_DOWN:
                    caret = textLength;
                    break;
                default:
                    return;
            }

            // Collapses the selection to a caret of length zero.
            SelectPasswordBox(passwordBox, caret, 0);
        }
        catch
        {
            // 丢弃编辑面外状态，同 ApplyChars；绝不让异常击穿预览钩子 → 系统键盘漏进来
        }
    }

    // PasswordBox：密码串整体替换，随后恢复光标
    private static void InsertIntoPasswordBox(PasswordBox box, String text)
    {
        var current = box.Password ?? String.Empty;
        // If reflection fails, start is the text length and selection 0, so typing appends and
        // Backspace removes the last character.
        GetPasswordBoxSelection(box, current.Length, out var start, out var selection);

        String next;
        Int32 caret;
        if (text == null)
        {
            if (selection > 0)
            {
                next  = current.Remove(start, selection);
                caret = start;
            }
            else if (start > 0)
            {
                // Example: "abc" with the caret at 3 becomes "ab" with the caret at 2.
                next  = current.Remove(start - 1, 1);
                caret = start - 1;
            }
            else
            {
                return;
            }
        }
        else
        {
            // Example: MaxLength 0 gives a cap of 128, so pasting 2 characters into 127 would make
            // 129 and the whole paste is dropped.
            var maxLength = box.MaxLength > 0 ? box.MaxLength : FallbackMaxLength;
            next = ReplaceRange(current, start, selection, text);
            if (next.Length > maxLength)
            {
                return;
            }

            caret = start + text.Length;
        }

        // The whole password string is replaced, not edited in place.
        box.Password = next;
        // 设置 Password 后光标位置须紧随其后单独恢复
        MovePasswordBoxCaret(box, caret);
    }

    // ------------------------------------------------------------ 探针日志
    // 记录选区反射在当前运行时下的解析结果与异常，写入临时目录，条数有上限
    private static void ProbeLog(String message)
    {
        // Checked before incrementing, so exactly ProbeLogLimit entries can be written.
        if (_probeLogCount >= ProbeLogLimit)
        {
            return;
        }

        _probeLogCount++;
        try
        {
            // The path is computed once; write errors are swallowed so probe logging never
            // interrupts an edit.
            _probeLogPath ??= System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cats_shield_probe.log");
            System.IO.File.AppendAllText(_probeLogPath,
                DateTime.Now.ToString("HH:mm:ss.fff") + " " + message + Environment.NewLine);
        }
        catch
        {
        }
    }

    private static String DescribeException(Exception ex)
    {
        var sb = new StringBuilder();
        // Exception chain from outermost to innermost, each as type name and message, joined by
        // "<--".
        for (var walk = ex; walk != null; walk = walk.InnerException)
        {
            if (sb.Length > 0)
            {
                sb.Append(" <-- ");
            }

            sb.Append(walk.GetType().Name).Append(": ").Append(walk.Message);
        }

        var root = ex;
        while (root.InnerException != null)
        {
            root = root.InnerException;
        }

        // The trace of the innermost exception is used; Split with a count of 3 yields at most
        // three pieces, the last holding the rest of the trace.
        var stack = root.StackTrace;
        if (!String.IsNullOrEmpty(stack))
        {
            var lines = stack.Split('\n', 3);
            for (var i = 0; i < Math.Min(3, lines.Length); i++)
            {
                sb.Append(" | at ").Append(lines[i].Trim());
            }
        }

        return sb.ToString();
    }

    // ------------------------------------------------------------ PasswordBox 选区反射（PasswordBox 不公开选区，只能经反射读写）
    private static void GetPasswordBoxSelection(PasswordBox box, Int32 textLength, out Int32 start, out Int32 selection)
    {
        // Defaults mean caret at the end with no selection, which is what callers get when any
        // read fails.
        start     = textLength;
        selection = 0;
        // Names the read in progress so the probe log shows where an exception came from.
        var step = "begin";
        try
        {
            if (!_selectionPropertiesResolved)
            {
                // Flag set first, so resolution is tried once even if it throws.
                _selectionPropertiesResolved = true;
                ResolveSelectionMembers();
            }

            if (_passwordBoxSelectionProperty == null || _selectionAnchorProperty == null ||
                _selectionMovingProperty == null || _pointerOffsetProperty == null)
            {
                return;
            }

            step = "get Selection value";
            var textSelection = _passwordBoxSelectionProperty.GetValue(box, null);
            if (textSelection == null)
            {
                ProbeLog("null textSelection");
                return;
            }

            step = "get AnchorPosition value";
            var anchor = _selectionAnchorProperty.GetValue(textSelection, null);
            step = "get MovingPosition value";
            var moving = _selectionMovingProperty.GetValue(textSelection, null);
            if (anchor == null || moving == null)
            {
                ProbeLog($"null pointers: anchor={anchor != null}, moving={moving != null}");
                return;
            }

            step = "read anchor offset";
            // Unboxing to Int32 throws if the offset property has another type; the catch turns
            // that into the defaults.
            var anchorOff = (Int32) _pointerOffsetProperty.GetValue(anchor, null);
            step = "read moving offset";
            var movingOff = (Int32) _pointerOffsetProperty.GetValue(moving, null);
            // Example on a 4-character text: anchor 5 and moving 2 give start 2, and a length of 3
            // would pass the end, so selection becomes 2.
            start     = ClampStart(Math.Min(anchorOff, movingOff), textLength);
            selection = ClampSelection(Math.Abs(movingOff - anchorOff), start, textLength);
            ProbeLog($"selection: textLen={textLength}, anchor={anchorOff}, moving={movingOff}"
                     + $" => start={start}, len={selection}");
        }
        catch (Exception ex)
        {
            ProbeLog($"exception at [{step}]: " + DescribeException(ex));
            // Reset because an exception can come after start or selection has been assigned.
            start     = textLength;
            selection = 0;
        }
    }

    private static void ResolveSelectionMembers()
    {
        // Public and non-public instance members are both searched, so the lookup works whichever
        // visibility the runtime uses.
        _passwordBoxSelectionProperty = typeof(PasswordBox).GetProperty("Selection",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (_passwordBoxSelectionProperty == null)
        {
            ProbeLog("resolve: PasswordBox.Selection missing, runtime=" + Environment.Version);
            return;
        }

        var selectionType = _passwordBoxSelectionProperty.PropertyType;
        _selectionAnchorProperty = selectionType.GetProperty("AnchorPosition",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        _selectionMovingProperty = selectionType.GetProperty("MovingPosition",
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        // 偏移属性名先找 CharOffset，再退回 Offset
        if (_selectionAnchorProperty != null)
        {
            var pointerType = _selectionAnchorProperty.PropertyType;
            // CharOffset is tried first and Offset second; both anchor and moving offsets are then
            // read through whichever property was found.
            _pointerOffsetProperty = pointerType.GetProperty("CharOffset",
                                         BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ??
                                     pointerType.GetProperty("Offset",
                                         BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        // One line summarising which members were found on this runtime.
        ProbeLog($"resolve: contract={selectionType.FullName}, Anchor={_selectionAnchorProperty != null}"
                 + $", Moving={_selectionMovingProperty != null}, offsetProp="
                 + $"{(_pointerOffsetProperty != null ? _pointerOffsetProperty.Name : "<none>")}"
                 + $", runtime={Environment.Version}");
    }

    private static Boolean TryGetSelectionOffsets(PasswordBox box, Int32 textLength,
                                                  out Int32 anchor, out Int32 moving)
    {
        anchor = textLength;
        moving = textLength;
        try
        {
            if (!_selectionPropertiesResolved)
            {
                _selectionPropertiesResolved = true;
                ResolveSelectionMembers();
            }

            if (_passwordBoxSelectionProperty == null || _selectionAnchorProperty == null ||
                _selectionMovingProperty == null || _pointerOffsetProperty == null)
            {
                return false;
            }

            var textSelection = _passwordBoxSelectionProperty.GetValue(box, null);
            if (textSelection == null)
            {
                return false;
            }

            var anchorPointer = _selectionAnchorProperty.GetValue(textSelection, null);
            var movingPointer = _selectionMovingProperty.GetValue(textSelection, null);
            if (anchorPointer == null || movingPointer == null)
            {
                return false;
            }

            var anchorOff = (Int32) _pointerOffsetProperty.GetValue(anchorPointer, null);
            var movingOff = (Int32) _pointerOffsetProperty.GetValue(movingPointer, null);
            // Each end is clamped separately: negative or past-end offsets become the text length.
            anchor = ClampStart(anchorOff, textLength);
            moving = ClampStart(movingOff, textLength);
            return true;
        }
        catch
        {
            return false;
        }
    }

    private static void SelectPasswordBox(PasswordBox box, Int32 start, Int32 length)
    {
        try
        {
            ResolvePasswordBoxSelectMethod();
            // A missing method or a failing invoke leaves the caret wherever the preceding
            // Password assignment put it.
            _passwordBoxSelectMethod?.Invoke(box, new Object[] { start, length });
        }
        catch
        {
            // 非关键路径：光标恢复失败绝不丢字符
        }
    }

    private static void ResolvePasswordBoxSelectMethod()
    {
        // Matches only a non-public instance Select with exactly the parameters (Int32, Int32).
        _passwordBoxSelectMethod ??= typeof(PasswordBox).GetMethod("Select",
            BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(Int32), typeof(Int32) }, null);
    }

    private static void MovePasswordBoxCaret(PasswordBox box, Int32 caret) => SelectPasswordBox(box, caret, 0);

    private static void InsertIntoTextBox(TextBox box, String text)
    {
        // A read-only TextBox gets no edits, so swallowed keys change nothing in it.
        if (box.IsReadOnly)
        {
            return;
        }

        var current   = box.Text ?? String.Empty;
        // Out-of-range values from the control are clamped, e.g. start 9 on a 5-character text
        // becomes 5.
        var start     = ClampStart(box.SelectionStart, current.Length);
        var selection = ClampSelection(box.SelectionLength, start, current.Length);

        var next  = text == null
            ? DeleteRange(current, start, selection)
            : ReplaceRange(current, start, selection, text);
        // Null comes from DeleteRange when Backspace is pressed at position 0 with no selection.
        if (next == null)
        {
            return;
        }

        var maxLength = box.MaxLength > 0 ? box.MaxLength : FallbackMaxLength;
        if (next.Length > maxLength)
        {
            return;
        }

        box.Text      = next;
        // After Backspace the caret stays at the deletion point; after typing it sits just past
        // the inserted text.
        box.CaretIndex = text == null ? start : start + text.Length;
    }

    /// <summary>
    /// Negative and past-end starts both map to the length, i.e. caret at the end: (-1, 5) gives 5,
    /// (7, 5) gives 5, (3, 5) gives 3.
    /// </summary>
    private static Int32 ClampStart(Int32 start, Int32 length)
    {
        if (start < 0)
            return length;
        else return start <= length ? start : length;
    }

    private static Int32 ClampSelection(Int32 selection, Int32 start, Int32 length)
    {
        // Example: start 3, selection 4, length 5 passes the end, so 2 is returned.
        if (selection < 0 || start + selection > length)
        {
            return length - start; // 越界选区按选到末尾处理
        }

        return selection;
    }

    private static String DeleteRange(String current, Int32 start, Int32 selection)
    {
        if (selection > 0)
        {
            return current.Remove(start, selection);
        }

        // Without a selection the character before start is removed; at position 0 there is
        // nothing to remove, so null is returned.
        return start > 0 ? current.Remove(start - 1, 1) : null;
    }

    /// <summary>
    /// Example: "abcd" with start 1, selection 2 and text "X" gives "aXd".
    /// </summary>
    private static String ReplaceRange(String current, Int32 start, Int32 selection, String text)
        => current.Substring(0, start) + text + current.Substring(start + selection);

    /// <summary>
    /// Standard Windows virtual-key codes that ApplyNavigation compares against.
    /// </summary>
    private sealed class NativeMethods
    {
        public const Int32 VK_LEFT = 0x25;
        public const Int32 VK_UP = 0x26;
        public const Int32 VK_RIGHT = 0x27;
        public const Int32 VK_DOWN = 0x28;
        public const Int32 VK_HOME = 0x24;
        public const Int32 VK_END = 0x23;
    }
}
