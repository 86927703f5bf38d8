// Stands in for PaaSLib.SmartOrderParamUtil and PaaSLib.PaaS_RecordSmartOrderLogAdapter of
// PaaSLib (not served): the smart order's parameters as JSON (each public property of a plain
// value: text, number, flag, date, enum as its number), and the smart-order log, which here goes
// to the trace output since the cloud log service is not rebuilt.
using System.Diagnostics;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace PaaSLib
{
    public static class SmartOrderParamUtil
    {
        public static JObject ConvertCATSSmartOrder(object order)
        {
            var result = new JObject();
            if (order == null)
                return result;
            foreach (PropertyInfo p in order.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanRead || p.GetIndexParameters().Length > 0 || !IsPlain(p.PropertyType))
                    continue;
                object value;
                try
                {
                    value = p.GetValue(order);
                }
                catch (TargetInvocationException)
                {
                    continue;
                }
                if (value is Enum)
                    value = Convert.ToInt64(value);
                result[p.Name] = value == null ? JValue.CreateNull() : new JValue(value);
            }
            return result;
        }

        private static bool IsPlain(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime);
        }
    }

    public class PaaS_RecordSmartOrderLogAdapter
    {
        private static readonly PaaS_RecordSmartOrderLogAdapter Instance = new PaaS_RecordSmartOrderLogAdapter();

        public static PaaS_RecordSmartOrderLogAdapter GetInstance()
        {
            return Instance;
        }

        public void RecordLog(object order, string smartOrderParam, string scene)
        {
            Trace.WriteLine($"smart order [{scene}] {order?.GetType().Name}: {smartOrderParam}");
        }
    }
}
