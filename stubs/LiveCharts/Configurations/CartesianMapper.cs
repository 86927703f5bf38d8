// Stands in for LiveCharts.Configurations.CartesianMapper<T> of LiveCharts 0.9 (not served here):
// how a value of T becomes a point (its X and Y) and which brush fills it.
using System;

namespace LiveCharts.Configurations
{
    public class CartesianMapper<T>
    {
        private Func<T, int, double> _x;
        private Func<T, int, double> _y;
        private Func<T, int, object> _fill;

        public CartesianMapper<T> X(Func<T, int, double> predicate)
        {
            _x = predicate;
            return this;
        }

        public CartesianMapper<T> Y(Func<T, double> predicate)
        {
            _y = (value, index) => predicate(value);
            return this;
        }

        public CartesianMapper<T> Fill(Func<T, int, object> predicate)
        {
            _fill = predicate;
            return this;
        }
    }
}
