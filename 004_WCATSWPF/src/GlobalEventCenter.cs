/*
 * Keeps a single static WeakReferenceEventWrapper for setting changes: callers register or
 * unregister an EventHandler, and NotifySettingEvent hands sender and args to the wrapper to
 * invoke them.
 */
using System;

namespace WCATSWPF
{
    public static class GlobalEventCenter
    {
        public static void RegisterSettingEvent(EventHandler handler)
        {
            _SettingChangeEventWrapper.RegisterHandler(handler);
        }

        public static void UnRegisterSettingEvent(EventHandler handler)
        {
            _SettingChangeEventWrapper.UnRegisterHandler(handler);
        }

        public static void NotifySettingEvent(object sender, EventArgs args)
        {
            _SettingChangeEventWrapper.DoHandler(sender, args);
        }

        private static WeakReferenceEventWrapper _SettingChangeEventWrapper = new WeakReferenceEventWrapper();
    }
}
