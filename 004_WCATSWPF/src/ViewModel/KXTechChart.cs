/*
 * Turns the indicator values of the visible candles into WPF line geometries for an indicator
 * panel, exposed as five colour-named GeometryGroup properties that a view can bind to. When the
 * shared KXParameter raises Updated, UpdateTechChart reads ChartSize, works out a vertical value
 * range with GetMaxminTech, and hands off to one drawing routine picked by Parameter.TechName:
 * MACD, two-line, one-line, SAR, BOLL, or a three-line default. Each routine builds new groups and
 * assigns them to the properties, which raises change notifications. ChartSize changes travel the
 * other way, with the panel width copied into Parameter.ChartWidth. Nothing is drawn until
 * ChartSize has a positive width and height.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// Each setter below raises PropertyChanged only when the value changes. The geometry
    /// properties compare by reference, so assigning a newly built group always notifies, even when
    /// its contents match the old one.
    /// </summary>
    public class KXTechChart : BindableBase
    {
        
        #region RedTech
        private GeometryGroup _RedTech;
        /// <summary>
        /// Holds MACD bars above the zero line and rising candles (spjg above kpjg) in SAR and
        /// BOLL. It also holds the SAR dots whose value is not above spjg.
        /// </summary>
        public GeometryGroup RedTech
        {
            set
            {
                if (!Object.ReferenceEquals(_RedTech, value))
                {
                    _RedTech = value;
                    OnPropertyChanged("RedTech");
                }
            }
            get { return _RedTech; }
        }
        #endregion

        #region GreenTech
        private GeometryGroup _GreenTech;
        /// <summary>
        /// Holds MACD bars below the zero line, falling candles (spjg below kpjg) in SAR and BOLL,
        /// and the SAR dots whose value is above spjg.
        /// </summary>
        public GeometryGroup GreenTech
        {
            set
            {
                if (!Object.ReferenceEquals(_GreenTech, value))
                {
                    _GreenTech = value;
                    OnPropertyChanged("GreenTech");
                }
            }
            get { return _GreenTech; }
        }
        #endregion

        #region YellowTech
        private GeometryGroup _YellowTech;
        /// <summary>
        /// Holds the tech[1] line in the three-line and BOLL routines, the tech[0] line in the
        /// two-line routine, and the tech[2] line in MACD.
        /// </summary>
        public GeometryGroup YellowTech
        {
            set
            {
                if (!Object.ReferenceEquals(_YellowTech, value))
                {
                    _YellowTech = value;
                    OnPropertyChanged("YellowTech");
                }
            }
            get { return _YellowTech; }
        }
        #endregion

        #region WhiteTech
        private GeometryGroup _WhiteTech;
        /// <summary>
        /// Holds the tech[2] line in the three-line and BOLL routines, tech[1] in the two-line
        /// routine and in MACD, and tech[0] in the one-line routine. It also holds the flat candles
        /// (spjg equal to kpjg) in SAR and BOLL.
        /// </summary>
        public GeometryGroup WhiteTech
        {
            set
            {
                if (!Object.ReferenceEquals(_WhiteTech, value))
                {
                    _WhiteTech = value;
                    OnPropertyChanged("WhiteTech");
                }
            }
            get { return _WhiteTech; }
        }
        #endregion

        #region PurpleTech
        private GeometryGroup _PurpleTech;
        /// <summary>
        /// Holds the tech[0] line in the three-line and BOLL routines. MACD assigns it a group that
        /// nothing was added to.
        /// </summary>
        public GeometryGroup PurpleTech
        {
            set
            {
                if (!Object.ReferenceEquals(_PurpleTech, value))
                {
                    _PurpleTech = value;
                    OnPropertyChanged("PurpleTech");
                }
            }
            get { return _PurpleTech; }
        }
        #endregion

        #region ChartSize
        private Size _ChartSize;
        /// <summary>
        /// Pixel size of the panel. Both dimensions must be positive before UpdateTechChart draws
        /// anything, and Height is the span that values are scaled into.
        /// </summary>
        public Size ChartSize
        {
            set
            {
                if (_ChartSize != value)
                {
                    _ChartSize = value;
                    OnPropertyChanged("ChartSize");
                }
            }
            get { return _ChartSize; }
        }
        #endregion

        /// <summary>
        /// Shared source of ShowingPoints, TechName, ItemWidth and GapWidth. Its Updated event
        /// triggers every redraw.
        /// </summary>
        KXParameter Parameter
        {
            set;
            get;
        }

        /// <summary>
        /// Updated is subscribed without a null check, so a null parameter throws here.
        /// </summary>
        public KXTechChart(KXParameter parameter)
        {
            Parameter = parameter;
            this.PropertyChanged += new PropertyChangedEventHandler(KXTechChart_PropertyChanged);
            Parameter.Updated += new EventHandler(Parameter_Updated);
        }

        /// <summary>
        /// Redraws from Parameter.ShowingPoints each time the shared parameter reports a change.
        /// </summary>
        void Parameter_Updated(object sender, EventArgs e)
        {
            UpdateTechChart(Parameter.ShowingPoints);
        }

        /// <summary>
        /// Only ChartSize changes are handled here. The width goes into Parameter.ChartWidth, and
        /// the height is read only by the drawing routines in this class.
        /// </summary>
        void KXTechChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ChartSize")
            {
                Parameter.ChartWidth = this.ChartSize.Width;
            }
        }

        /// <summary>
        /// Widens max and min over the series that the current indicator actually draws, so its
        /// lines fill the panel height. The caller seeds both with 0, so zero stays inside the
        /// range, except for BOLL and SAR, which are seeded to follow the prices.
        /// </summary>
        void GetMaxminTech(IList<KXPoint> points, ref double max, ref double min)
        {
            // A null or empty list leaves the seeded max and min untouched.
            if (points != null && points.Count > 0)
            {
                for (int i = 0; i < points.Count; i++)
                {
                    KXPoint point = points[i];
                    // tech[0] counts toward the range for every indicator.
                    max = Math.Max(max, point.tech[0]);
                    min = Math.Min(min, point.tech[0]);

                    // CCI and SAR draw a single series, so tech[1] and tech[2] are skipped for
                    // them.
                    if (string.Compare(Parameter.TechName, "cci", StringComparison.OrdinalIgnoreCase) != 0
                       && string.Compare(Parameter.TechName, "sar", StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        max = Math.Max(max, point.tech[1]);
                        min = Math.Min(min, point.tech[1]);

                        // WR and DMA draw two series, so tech[2] is left out for them.
                        if (string.Compare(Parameter.TechName, "wr", StringComparison.OrdinalIgnoreCase) != 0
                            && string.Compare(Parameter.TechName, "dma", StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            max = Math.Max(max, point.tech[2]);
                            min = Math.Min(min, point.tech[2]);
                        }
                    }

                    // BOLL and SAR also draw candles on the same scale. zgjg and zdjg, which the
                    // candle code uses as each bar's top and bottom, therefore widen the range
                    // too.
                    if (string.Compare(Parameter.TechName, "boll", StringComparison.OrdinalIgnoreCase) == 0
                        || string.Compare(Parameter.TechName, "sar", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        max = Math.Max(max, point.zgjg);
                        min = Math.Min(min, point.zdjg);
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for every redraw. It does nothing while the panel has no size, either point
        /// list is null, or no indicator is named.
        /// </summary>
        void UpdateTechChart(IList<KXPoint> points)
        {
            double nWidth = ChartSize.Width;
            double nHeight = ChartSize.Height;
            if (nWidth > 0 && nHeight > 0 && points != null && Parameter.ShowingPoints != null
                 && !string.IsNullOrEmpty(Parameter.TechName))
            {
                // Clearing all five properties first matters because most routines set only some
                // of them; the one-line routine sets only WhiteTech. The rest end up null instead
                // of still showing the previous indicator's lines.
                RedTech = null;
                GreenTech = null;
                YellowTech = null;
                WhiteTech = null;
                PurpleTech = null;

                // Both start at 0 rather than at the first value, so the range includes the zero
                // line. BOLL and SAR are drawn on the price scale, so their range follows the data.
                bool priceScale = string.Compare(Parameter.TechName, "boll", StringComparison.OrdinalIgnoreCase) == 0
                    || string.Compare(Parameter.TechName, "sar", StringComparison.OrdinalIgnoreCase) == 0;
                double max = priceScale ? double.MinValue : 0;
                double min = priceScale ? double.MaxValue : 0;
                GetMaxminTech(points, ref max, ref min);

                // TechName is compared case-insensitively. Any name not matched below is drawn as
                // three lines.
                if (string.Compare(Parameter.TechName, "MACD", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    UpdateTechChart_MACD(nWidth, nHeight, points, max, min);
                }
                else if (string.Compare(Parameter.TechName, "wr", StringComparison.OrdinalIgnoreCase) == 0
                    || string.Compare(Parameter.TechName, "dma", StringComparison.OrdinalIgnoreCase) == 0
                    || string.Compare(Parameter.TechName, "aroon", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    UpdateTechChart_2Tech(nWidth, nHeight, points, max, min);
                }
                else if (string.Compare(Parameter.TechName, "cci", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    UpdateTechChart_1Tech(nWidth, nHeight, points, max, min);
                }
                else if (string.Compare(Parameter.TechName, "sar", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    UpdateTechChart_Sar(nWidth, nHeight, points, max, min);
                }
                else if (string.Compare(Parameter.TechName, "boll", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    UpdateTechChart_Boll(nWidth, nHeight, points, max, min);
                }
                else
                {
                    UpdateTechChart_3Tech(nWidth, nHeight, points, max, min);
                }
            }
        }

        /// <summary>
        /// Draws tech[0] as vertical bars from the zero line, and tech[1] and tech[2] as polylines.
        /// y0 is the zero line's pixel row: with max 2, min -2 and height 100, perHei is 25 and y0
        /// is 100 - 2 * 25 = 50.
        /// </summary>
        void UpdateTechChart_MACD(double nWidth, double nHeight, IList<KXPoint> points, double max, double min)
        {
            GeometryGroup redTechGeometry = new GeometryGroup();
            GeometryGroup greenTechGeometry = new GeometryGroup();
            GeometryGroup yellowTechGeometry = new GeometryGroup();
            GeometryGroup whiteTechGeometry = new GeometryGroup();
            GeometryGroup purpleTechGeometry = new GeometryGroup();

            // Horizontal step per candle, so candle i sits at x = i * nGap.
            int nGap = Parameter.ItemWidth + Parameter.GapWidth;

            double mc = max - min;
            double perHei = nHeight / mc;
            int y0 = (int)(nHeight - ((0 - min) * perHei));

            double lastX = -1;
            double lastY = -1;
            double lastMidX = -1;
            double lastMidY = -1;

            for (int i = 0; i < points.Count; i++)
            {
                int x = nGap * i;
                // Screen y grows downward, so positive values land above y0. With y0 = 50 and
                // perHei = 25, tech[0] = 1 gives y = 25.
                double y = y0 - points[i].tech[0] * perHei;
                double midTech = y0 - points[i].tech[1] * perHei;
                double sigTech = y0 - points[i].tech[2] * perHei;

                LineGeometry lgeoTech0 = new LineGeometry();
                lgeoTech0.StartPoint = new Point(x, y0);
                lgeoTech0.EndPoint = new Point(x, y);
                // Bars below the zero line go green and bars above go red. A zero value gives a
                // bar of no height, which is added to neither group.
                if (y > y0)
                {
                    greenTechGeometry.Children.Add(lgeoTech0);
                }
                else if (y < y0)
                {
                    redTechGeometry.Children.Add(lgeoTech0);
                }

                // -1 marks that there is no previous point yet, so the first candle only sets the
                // start of each line.
                if (lastX > -1 && lastY > -1)
                {
                    LineGeometry lgeoMid = new LineGeometry();
                    lgeoMid.StartPoint = new Point(lastX, lastY);
                    lgeoMid.EndPoint = new Point(x, midTech);
                    purpleTechGeometry.Children.Add(lgeoMid);
                }

                lastX = x;
                lastY = midTech;

                if (lastMidX > -1 && lastMidY > -1)
                {
                    LineGeometry lgeoSig = new LineGeometry();
                    lgeoSig.StartPoint = new Point(lastMidX, lastMidY);
                    lgeoSig.EndPoint = new Point(x, sigTech);
                    yellowTechGeometry.Children.Add(lgeoSig);
                }

                lastMidX = x;
                lastMidY = sigTech;
            }

            // The tech[1] line is published as WhiteTech and the tech[2] line as YellowTech.
            RedTech = redTechGeometry;
            GreenTech = greenTechGeometry;
            WhiteTech = purpleTechGeometry;
            YellowTech = yellowTechGeometry;
            PurpleTech = whiteTechGeometry;
        }

        /// <summary>
        /// Draws tech[0], tech[1] and tech[2] as three polylines. Each value maps to nHeight - (v -
        /// min) * perHei, which puts min on the bottom edge and max on the top. With min 0, max 100
        /// and height 200, perHei is 2 and a value of 30 lands at y = 140.
        /// </summary>
        void UpdateTechChart_3Tech(double nWidth, double nHeight, IList<KXPoint> points, double max, double min)
        {
            GeometryGroup whiteTechGeometry = new GeometryGroup();
            GeometryGroup yellowTechGeometry = new GeometryGroup();
            GeometryGroup purpleTechGeometry = new GeometryGroup();

            int nGap = Parameter.ItemWidth + Parameter.GapWidth;

            double mc = max - min;
            double perHei = nHeight / mc;

            double lastX = -1;
            double lastY = -1;
            double lastMidX = -1;
            double lastMidY = -1;
            double lastSigX = -1;
            double lastSigY = -1;

            for (int i = 0; i < points.Count; i++)
            {
                double x = nGap * i;
                double sigTech = nHeight - (points[i].tech[2] - min) * perHei;
                double midTech = nHeight - (points[i].tech[1] - min) * perHei;
                double y = nHeight - (points[i].tech[0] - min) * perHei;
                // tech[2] goes to white, tech[1] to yellow and tech[0] to purple. Each pair of
                // last-X/Y variables joins the previous candle's point to this one.
                if (lastX > -1 && lastY > -1)
                {
                    LineGeometry lgeoSig = new LineGeometry();
                    lgeoSig.StartPoint = new Point(lastX, lastY);
                    lgeoSig.EndPoint = new Point(x, sigTech);
                    whiteTechGeometry.Children.Add(lgeoSig);
                }

                lastX = x;
                lastY = sigTech;

                if (lastMidX > -1 && lastMidY > -1)
                {
                    LineGeometry lgeoMid = new LineGeometry();
                    lgeoMid.StartPoint = new Point(lastMidX, lastMidY);
                    lgeoMid.EndPoint = new Point(x, midTech);
                    yellowTechGeometry.Children.Add(lgeoMid);
                }

                lastMidX = x;
                lastMidY = midTech;

                if (lastSigX > -1 && lastSigY > -1)
                {
                    LineGeometry lgeoMid = new LineGeometry();
                    lgeoMid.StartPoint = new Point(lastSigX, lastSigY);
                    lgeoMid.EndPoint = new Point(x, y);
                    purpleTechGeometry.Children.Add(lgeoMid);
                }

                lastSigX = x;
                lastSigY = y;
            }

            WhiteTech = whiteTechGeometry;
            YellowTech = yellowTechGeometry;
            PurpleTech = purpleTechGeometry;
        }

        /// <summary>
        /// Uses the same mapping as the three-line routine but draws two polylines, tech[1] in
        /// white and tech[0] in yellow. It serves WR, DMA and Aroon.
        /// </summary>
        void UpdateTechChart_2Tech(double nWidth, double nHeight, IList<KXPoint> points, double max, double min)
        {
            GeometryGroup whiteTechGeometry = new GeometryGroup();
            GeometryGroup yellowTechGeometry = new GeometryGroup();

            int nGap = Parameter.ItemWidth + Parameter.GapWidth;

            double mc = max - min;
            double perHei = nHeight / mc;

            double lastX = -1;
            double lastY = -1;
            double lastMidX = -1;
            double lastMidY = -1;

            for (int i = 0; i < points.Count; i++)
            {
                double x = nGap * i;
                double midTech = nHeight - (points[i].tech[1] - min) * perHei;
                double y = nHeight - (points[i].tech[0] - min) * perHei;
                if (lastX > -1 && lastY > -1)
                {
                    LineGeometry lgeoMid = new LineGeometry();
                    lgeoMid.StartPoint = new Point(lastX, lastY);
                    lgeoMid.EndPoint = new Point(x, midTech);
                    whiteTechGeometry.Children.Add(lgeoMid);
                }

                lastX = x;
                lastY = midTech;

                if (lastMidX > -1 && lastMidY > -1)
                {
                    LineGeometry lgeoSig = new LineGeometry();
                    lgeoSig.StartPoint = new Point(lastMidX, lastMidY);
                    lgeoSig.EndPoint = new Point(x, y);
                    yellowTechGeometry.Children.Add(lgeoSig);
                }

                lastMidX = x;
                lastMidY = y;
            }

            WhiteTech = whiteTechGeometry;
            YellowTech = yellowTechGeometry;
        }

        /// <summary>
        /// Draws a single white polyline of tech[0], used for CCI. n candles produce n - 1
        /// segments, so a single candle produces none.
        /// </summary>
        void UpdateTechChart_1Tech(double nWidth, double nHeight, IList<KXPoint> points, double max, double min)
        {
            GeometryGroup whiteTechGeometry = new GeometryGroup();

            int nGap = Parameter.ItemWidth + Parameter.GapWidth;

            double mc = max - min;
            double perHei = nHeight / mc;

            double lastX = -1;
            double lastY = -1;

            for (int i = 0; i < points.Count; i++)
            {
                double x = nGap * i;
                double y = nHeight - (points[i].tech[0] - min) * perHei;
                if (lastX > -1 && lastY > -1)
                {
                    LineGeometry lgeoTech0 = new LineGeometry();
                    lgeoTech0.StartPoint = new Point(lastX, lastY);
                    lgeoTech0.EndPoint = new Point(x, y);
                    whiteTechGeometry.Children.Add(lgeoTech0);
                }

                lastX = x;
                lastY = y;
            }

            WhiteTech = whiteTechGeometry;
        }

        /// <summary>
        /// Draws a diamond dot at each candle's tech[0] plus a simple price bar. The bar is a
        /// vertical line from zgjg to zdjg and a tick at spjg reaching ItemWidth to the right.
        /// </summary>
        void UpdateTechChart_Sar(double nWidth, double nHeight, IList<KXPoint> points, double max, double min)
        {
            GeometryGroup greenPoints = new GeometryGroup();
            GeometryGroup redPoints = new GeometryGroup();
            GeometryGroup whitelines = new GeometryGroup();

            int nGap = Parameter.ItemWidth + Parameter.GapWidth;

            double mc = max - min;
            double perHei = nHeight / mc;
            Point pt = new Point();
            for (int i = 0; i < points.Count; i++)
            {
                int x = nGap * i;
                // Centres the dot on the candle. ItemWidth / 2 is integer division, so ItemWidth 7
                // gives an offset of 3 + 1 = 4.
                pt.X = x + Parameter.ItemWidth / 2 + 1;
                pt.Y = nHeight - (points[i].tech[0] - min) * perHei;

                // Dots above spjg go green; all others, including equal ones, go red.
                AppendSarDotCircleGeometryToGroup(points[i].tech[0] > points[i].spjg ? greenPoints : redPoints, pt, Parameter.ItemWidth);

                double yHigh = nHeight - (points[i].zgjg - min) * perHei;
                double yLow = nHeight - (points[i].zdjg - min) * perHei;
                double yClose = nHeight - (points[i].spjg - min) * perHei;
                LineGeometry midLine = new LineGeometry();
                midLine.StartPoint = new Point(x, yHigh);
                midLine.EndPoint = new Point(x, yLow);
                LineGeometry closeLine = new LineGeometry();
                closeLine.StartPoint = new Point(x, yClose);
                closeLine.EndPoint = new Point(x + Parameter.ItemWidth, yClose);
                // A bar whose spjg equals kpjg stays in the white group. A higher spjg goes red
                // and a lower one green, in the same groups that hold the dots.
                GeometryGroup lineIndicator=whitelines;
                if (points[i].spjg > points[i].kpjg)
                {
                    lineIndicator = redPoints;
                }
                else if (points[i].spjg < points[i].kpjg)
                {
                    lineIndicator = greenPoints;
                }

                lineIndicator.Children.Add(midLine);
                lineIndicator.Children.Add(closeLine);
            }

            this.GreenTech = greenPoints;
            this.RedTech = redPoints;
            this.WhiteTech = whitelines;
        }

        /// <summary>
        /// Fills a diamond of horizontal lines around pt. Integer division halves nWidth to a
        /// radius r. The first loop draws the rows from r above down to the centre, with
        /// half-widths 0 to r; the second draws rows 1 to r below, shrinking again. ItemWidth 7
        /// gives r = 3 and seven lines with half-widths 0,1,2,3,2,1,0.
        /// </summary>
        void AppendSarDotCircleGeometryToGroup(GeometryGroup group, Point pt, int nWidth)
        {
            // A non-positive width or a null group adds nothing. ItemWidth 1 gives r = 0 and a
            // single zero-length line.
            if (nWidth > 0 && group != null)
            {
                nWidth /= 2;

                for (int i = nWidth; i >= 0; i--)
                {
                    LineGeometry lgeoUp1 = new LineGeometry();
                    lgeoUp1.StartPoint = new Point(pt.X - i, pt.Y - (nWidth - i));
                    lgeoUp1.EndPoint = new Point(pt.X + i, pt.Y - (nWidth - i));

                    group.Children.Add(lgeoUp1);
                }

                // Starts at nWidth - 1 so the centre row is not drawn twice.
                for (int i = nWidth-1; i >= 0; i--)
                {
                    LineGeometry lgeoUp1 = new LineGeometry();
                    lgeoUp1.StartPoint = new Point(pt.X - i, pt.Y + (nWidth - i));
                    lgeoUp1.EndPoint = new Point(pt.X + i, pt.Y + (nWidth - i));

                    group.Children.Add(lgeoUp1);
                }
            }
        }
        /// <summary>
        /// Draws the three bands as polylines (tech[2] white, tech[1] yellow, tech[0] purple). It
        /// overlays the same price bars as the SAR routine.
        /// </summary>
        void UpdateTechChart_Boll(double nWidth, double nHeight, IList<KXPoint> points, double max, double min)
        {
            GeometryGroup whiteTechGeometry = new GeometryGroup();
            GeometryGroup yellowTechGeometry = new GeometryGroup();
            GeometryGroup purpleTechGeometry = new GeometryGroup();
            GeometryGroup greenGeometry=new GeometryGroup();
            GeometryGroup redGeometry=new GeometryGroup();

            int nGap = Parameter.ItemWidth + Parameter.GapWidth;

            double mc = max - min;
            double perHei = nHeight / mc;

            double lastX = -1;
            double lastY = -1;
            double lastMidX = -1;
            double lastMidY = -1;
            double lastSigX = -1;
            double lastSigY = -1;

            for (int i = 0; i < points.Count; i++)
            {
                double x = nGap * i;
                double zsdgtech = nHeight - (points[i].tech[2] - min) * perHei;
                double zzgtech = nHeight - (points[i].tech[1] - min) * perHei;
                double zxdgtech = nHeight - (points[i].tech[0] - min) * perHei;
                if (lastX > -1 && lastY > -1)
                {
                    LineGeometry lgeoTech0 = new LineGeometry();
                    lgeoTech0.StartPoint = new Point(lastX, lastY);
                    lgeoTech0.EndPoint = new Point(x, zsdgtech);
                    whiteTechGeometry.Children.Add(lgeoTech0);
                }

                lastX = x;
                lastY = zsdgtech;

                if (lastMidX > -1 && lastMidY > -1)
                {
                    LineGeometry lgeoMid = new LineGeometry();
                    lgeoMid.StartPoint = new Point(lastMidX, lastMidY);
                    lgeoMid.EndPoint = new Point(x, zzgtech);
                    yellowTechGeometry.Children.Add(lgeoMid);
                }

                lastMidX = x;
                lastMidY = zzgtech;

                if (lastSigX > -1 && lastSigY > -1)
                {
                    LineGeometry lgeoSig = new LineGeometry();
                    lgeoSig.StartPoint = new Point(lastSigX, lastSigY);
                    lgeoSig.EndPoint = new Point(x, zxdgtech);
                    purpleTechGeometry.Children.Add(lgeoSig);
                }

                lastSigX = x;
                lastSigY = zxdgtech;

                // The price bars use the same value scale as the bands, since GetMaxminTech folds
                // zgjg and zdjg into the range for BOLL.
                double yHigh = nHeight - (points[i].zgjg - min) * perHei;
                double yLow = nHeight - (points[i].zdjg - min) * perHei;
                double yClose = nHeight - (points[i].spjg - min) * perHei;

                LineGeometry midLine = new LineGeometry();
                midLine.StartPoint = new Point(x, yHigh);
                midLine.EndPoint = new Point(x, yLow);

                LineGeometry closeLine = new LineGeometry();
                closeLine.StartPoint = new Point(x, yClose);
                closeLine.EndPoint = new Point(x + Parameter.ItemWidth, yClose);


                // Flat bars go into the white group, so they share a brush with the tech[2] band.
                GeometryGroup lineIndicator=whiteTechGeometry;
                if (points[i].spjg > points[i].kpjg)
                {
                   lineIndicator = redGeometry;
                }
                else if (points[i].spjg<points[i].kpjg)
                {
                    lineIndicator = greenGeometry;
                }

                lineIndicator.Children.Add(midLine);
                lineIndicator.Children.Add(closeLine);
            }

            WhiteTech = whiteTechGeometry;
            YellowTech = yellowTechGeometry;
            PurpleTech = purpleTechGeometry;
            GreenTech = greenGeometry;
            RedTech = redGeometry;
        }
    }
}
