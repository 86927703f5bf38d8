/*
 * Keeps one configuration service per configuration class, created on first request and reused for
 * the rest of the process, and saves changes under a lock on that service. GetConfigAttribute
 * reads the ConfigAttribute a configuration class must carry exactly once.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using WCATSCS.Utils;

namespace WCATSWPF.Common
{
    public static class ConfigHelper
    {
        /// <summary>
        /// Throws when the type has no ConfigAttribute or more than one; otherwise returns that
        /// single attribute.
        /// </summary>
        public static ConfigAttribute GetConfigAttribute(this Type type)
        {
            var att = typeof(ConfigAttribute);
            var arr = type.GetCustomAttributes(att).Cast<ConfigAttribute>().ToList();
            if (arr.Count == 0)
            {
                throw new Exception($"{ResourcesHelper.GetResource("Res_ItDidnTComeTrue")}{att}");
            }
            if (arr.Count > 1)
            {
                throw new Exception($"{ResourcesHelper.GetResource("Res_MultipleDefinitions")}{att}");
            }
            return arr.First();
        }
        /// <summary>
        /// Process-wide cache shared by every configuration type.
        /// </summary>
        private static readonly Container _container = new Container();
        /// <summary>
        /// isSaveNew matters only on the first call for each T, when the service is created; later
        /// calls return the cached service and ignore it.
        /// </summary>
        public static ConifgService<T> GetConfigService<T>(bool isSaveNew = false) where T : class, new()
        {
            return _container.GetService(() => new T(), isSaveNew);
        }
        public static T GetConfig<T>(bool isSaveNew = false) where T : class, new()
        {
            // Returns the service as T, which relies on a conversion from ConifgService<T> to T.
            return GetConfigService<T>(isSaveNew);
        }
        public static void SaveConfig<T>(Action<ConifgService<T>> action = null) where T : class, new()
        {
            GetConfigService<T>().SaveConfigService(action);
        }
        public static void SaveConfig<T>(this T obj, Action<ConifgService<T>> action = null) where T : class, new()
        {
            // Replaces the service's Value with obj, then runs the optional extra action and
            // saves.
            SaveConfig<T>(new Action<ConifgService<T>>(p =>
            {
                p.Value = obj;
                action?.Invoke(p);
            }));
        }
        public static void SaveConfigService<T>(this ConifgService<T> config, Action<ConifgService<T>> action)
        {
            try
            {
                // Locking on the service makes concurrent saves of the same type run one at a
                // time; an exception from the action or Save is swallowed, so the caller gets no
                // sign that saving failed.
                lock (config)
                {
                    action?.Invoke(config);
                    config.Save();
                }
            }
            catch (Exception)
            {

            }
        }
        private class Container
        {
            private readonly Dictionary<Type, object> _dic = new Dictionary<Type, object>();
            public ConifgService<T> GetService<T>(Func<T> creater, bool isSaveNew)
            {
                // The lock makes lookup and insertion one step, so two threads asking for the same
                // type get the same instance.
                lock (_dic)
                {
                    object obj;
                    var key = typeof(T);
                    if (!_dic.TryGetValue(key, out obj))
                    {
                        obj = new ConifgService<T>(creater, isSaveNew);
                        _dic.Add(key, obj);
                    }
                    return (ConifgService<T>)obj;
                }
            }
        }
    }
}
