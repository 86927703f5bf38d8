// Stands in for LiveCharts.Charting and SeriesOrientation of LiveCharts 0.9 (not served here):
// the global register of mappers, one for each value type and orientation; a later For<T>
// replaces the earlier one.
using System;
using System.Collections.Generic;

namespace LiveCharts
{
    public enum SeriesOrientation
    {
        All,
        Horizontal,
        Vertical,
    }

    public static class Charting
    {
        private static readonly Dictionary<(Type, SeriesOrientation), object> Configurations = new Dictionary<(Type, SeriesOrientation), object>();

        public static void For<T>(object config, SeriesOrientation orientation = SeriesOrientation.All)
        {
            lock (Configurations)
            {
                Configurations[(typeof(T), orientation)] = config;
            }
        }
    }
}
