/*
 * Computes the geometry of a circular progress arc from a fraction between 0 and 1. Setting
 * Percent turns the fraction into an angle. The Angle setter then moves EndPoint around the circle
 * and decides IsLargeArc, while StartPoint stays at the top of the circle. Each step raises its
 * own change notification. The circle has the given radius and is centered at (boundRadius,
 * boundRadius), inside a square whose side is twice boundRadius.
 */
using System;
using System.Linq;
using System.Windows;

namespace WCATSWPF.ViewModel
{
    public class ArcProgressViewModel:BaseViewModel
    {
        private Point _StartPoint;
        /// <summary>
        /// Starts as NaN so that the first assignment, whatever its value, differs from it and runs
        /// the setter's side effects.
        /// </summary>
        private double _Angle = double.NaN;
        private Point _EndPoint;
        private bool _IsLargeArc;
        private double _Percent = double.NaN;

        public ArcProgressViewModel(double radius, double boundRadius)
        {
            this.Radius = radius;
            this.BoundRaius = boundRadius;
            this.CenterPoint = new Point(BoundRaius, BoundRaius);
            StartPoint = GetPointOnCir(CenterPoint, Radius, 0);
            // Because _Percent is NaN here, this assignment passes the change check and computes
            // Angle, EndPoint and IsLargeArc for an empty arc.
            this.Percent = 0;
        }

        /// <summary>
        /// Angles are in degrees, measured clockwise from straight up. X uses sine and Y subtracts
        /// cosine because screen Y grows downward. With center (50,50) and r 40, angle 90 gives
        /// (90,50) and 180 gives (50,90).
        /// </summary>
        private Point GetPointOnCir(Point CenterPoint, double r, double angel)
        {
            return new Point()
            {
                X = Math.Sin((angel) * Math.PI / 180.0) * r + CenterPoint.X,
                Y = CenterPoint.Y - Math.Cos((angel) * Math.PI / 180.0) * r
            };
        }

        private double BoundRaius { get; set; }

        public double Radius { get; private set; }

        public Point CenterPoint { get; set; }

        public double Angle
        {
            get
            {
                return _Angle;
            }
            private set
            {
                if (_Angle != value)
                {
                    _Angle = value;
                    OnPropertyChanged(nameof(Angle));
                    EndPoint = GetPointOnCir(CenterPoint, Radius, _Angle);
                    // Only angles past 180 degrees take the long way round; exactly 180 counts as
                    // a small arc.
                    if (_Angle > 180)
                    {
                        IsLargeArc = true;
                    }
                    else
                    {
                        IsLargeArc = false;
                    }
                }
            }
        }

        public double Percent
        {
            get
            {
                return _Percent;
            }
            set
            {
                if (_Percent != value)
                {
                    _Percent = value;
                    OnPropertyChanged(nameof(Percent));
                    Angle = GetPercentAngle(_Percent);
                }
            }
        }

        private double GetPercentAngle(double percent)
        {
            // A full circle is capped just below 360 so EndPoint never lands exactly on
            // StartPoint. In between, 0.25 gives 90 and 0.75 gives 270, and Math.Min(359, ...)
            // only applies above about 0.997.
            if (percent >= 1)
            {
                return 359.99;
            }
            else if (percent <= 0)
            {
                return 0;
            }
            else
            {
                return Math.Min(359, percent * 360);
            }
        }

        public Point StartPoint
        {
            get
            {
                return _StartPoint;
            }
            set
            {
                if (_StartPoint != value)
                {
                    _StartPoint = value;
                    OnPropertyChanged(nameof(StartPoint));
                }
            }
        }

        public Point EndPoint
        {
            get
            {
                return _EndPoint;
            }
            set
            {
                if (_EndPoint != value)
                {
                    _EndPoint = value;
                    OnPropertyChanged(nameof(EndPoint));
                }
            }
        }

        public bool IsLargeArc
        {
            get
            {
                return _IsLargeArc;
            }
            set
            {
                _IsLargeArc = value;
                OnPropertyChanged(nameof(IsLargeArc));
            }
        }
    }
}
