/*
 * Builds a labelled overlay that shows the best ask and bid prices beside the last point of the
 * price series held by an FSParameter. The overlay is rebuilt into BidAskPrice1Drawing whenever
 * BidPrice1, AskPrice1 or ChartSize changes, and whenever the parameter raises Updated. The anchor
 * comes from the time and cjjg of the last point, mapped through Parameter.GetTimeMinutesX and
 * GetPriceY. The ask label is placed above that anchor and the bid label below it, and each is a
 * boxed text built by GetPriceDrawing.
 */
namespace WCATSWPF.ViewModel.Analysis
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.ComponentModel;
    using WCATSWPF.Common;

    public class FSExtraPriceChart : BindableBase, IChart
    {
        #region Left Value Chart

        /// <summary>
        /// 图表的大小
        /// </summary>
        private Size _chartsize;
        public Size ChartSize
        {
            get { return _chartsize; }
            set
            {
                if (_chartsize != value)
                {
                    _chartsize = value;
                    OnPropertyChanged("ChartSize");
                }
            }
        }

        #endregion

        #region 买卖一 Price

        private UIPrice _BidPrice1;
        public UIPrice BidPrice1
        {
            get { return _BidPrice1; }
            set
            {
                if (_BidPrice1 != value)
                {
                    _BidPrice1 = value;
                    OnPropertyChanged("BidPrice1");
                }
            }
        }

        private UIPrice _AskPrice1;
        public UIPrice AskPrice1
        {
            get { return _AskPrice1; }
            set
            {
                if (_AskPrice1 != value)
                {
                    _AskPrice1 = value;
                    OnPropertyChanged("AskPrice1");
                }
            }
        }
            
        #endregion

        #region BidAskPrice1Drawing

        private Drawing _BidAskPrice1Drawing;
        public Drawing BidAskPrice1Drawing
        {
            get { return _BidAskPrice1Drawing; }
            set
            {
                if (_BidAskPrice1Drawing != value)
                {
                    _BidAskPrice1Drawing = value;
                    OnPropertyChanged("BidAskPrice1Drawing");
                }
            }
        }

        #endregion

        #region Constructor

        public FSParameter Parameter { get; set; }
        /// <summary>
        /// Subscribes to the given parameter's Updated event at construction, so a null argument
        /// throws here. Assigning Parameter later does not move that subscription.
        /// </summary>
        public FSExtraPriceChart(FSParameter parameter)
        {
            Parameter = parameter;

            Parameter.Updated += new EventHandler(Parameter_Updated);

            // The class listens to its own PropertyChanged so the plain setters above trigger a
            // redraw. BidAskPrice1Drawing is not in the filter, so storing the result does not
            // start another rebuild.
            PropertyChanged += new PropertyChangedEventHandler(FSExtraPriceChart_PropertyChanged);
        }

        private void Parameter_Updated(object sender, EventArgs e)
        {
            UpdateBidAskPrice1Drawing();
        }

        void FSExtraPriceChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BidPrice1" || e.PropertyName == "AskPrice1" || e.PropertyName == "ChartSize")
            {
                UpdateBidAskPrice1Drawing();
            }
        }

        #endregion

        #region GetPriceDrawing

        /// <summary>
        /// Returns an empty DrawingGroup unless the price is non-null, not NaN and above -1.
        /// Otherwise it measures the text in Arial at size 12 and adds 4 to each side of its size
        /// as padding. The box's left edge is clamped so it fits inside the chart: with width 300,
        /// box width 50 and x 280, left becomes min(280, 250) = 250 and right becomes min(330, 299)
        /// = 299.
        /// </summary>
        protected virtual Drawing GetPriceDrawing(UIPrice uiPrice, double x, double y, Pen pen, Brush brush, bool isUp)
        {
            DrawingGroup drawing = new DrawingGroup();
            GuidelineSet gs = new GuidelineSet();
            drawing.GuidelineSet = gs;
            if (uiPrice != null && (!uiPrice.IsNaN) && uiPrice.Value > -1)
            {
                FormattedText ft = new FormattedText(uiPrice.ToString(), System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 12, uiPrice.Brush);
                double factHeight = ft.Height + 4;
                double factWidth = ft.Width + 4;
                double factLeft = Math.Min(x, ChartSize.Width - factWidth);
                double factRight = Math.Min(x + factWidth, ChartSize.Width - 1);
                // Places the box so its bottom sits 6 pixels above y when isUp is true; otherwise
                // its top sits 6 pixels below y.
                double factTop = isUp ? (y - factHeight - 6) : y + 6;
                double factBottom = factTop + factHeight;
                // Guidelines at each edge plus 0.5 snap the box border to device pixels so the
                // one-pixel pen stays sharp.
                gs.GuidelinesY.Add(factTop + 0.5);
                gs.GuidelinesY.Add(factBottom + 0.5);
                gs.GuidelinesX.Add(factLeft + 0.5);
                gs.GuidelinesX.Add(factRight + 0.5);
                // Starts the text 2 pixels inside the top-left corner, which centres it in the
                // 4-pixel padding.
                Geometry geoRIGHT = ft.BuildGeometry(new Point(factLeft + 2, factTop + 2));
                RectangleGeometry geoRect = new RectangleGeometry(new Rect(new Point(factLeft, factTop), new Point(factRight, factBottom)));
                // The rectangle is added before the text so the text is painted on top of the
                // filled box.
                drawing.Children.Add(new GeometryDrawing(brush, pen, geoRect));
                drawing.Children.Add(new GeometryDrawing(uiPrice.Brush, null, geoRIGHT));
            }

            return drawing;
        }
        
        #endregion

        #region UpdateBidAskPrice1Drawing

        /// <summary>
        /// Produces an empty group when Parameter.Points is null or empty. Otherwise both labels
        /// share the anchor at the last point, and the brushes are looked up by resource key on
        /// every rebuild.
        /// </summary>
        private void UpdateBidAskPrice1Drawing()
        {
            DrawingGroup drawing = new DrawingGroup();
            if (Parameter.Points != null && Parameter.Points.Count > 0)
            {
                double x = Parameter.GetTimeMinutesX(Parameter.Points[Parameter.Points.Count - 1].time, ChartSize.Width);
                double y = Parameter.GetPriceY(Parameter.Points[Parameter.Points.Count -1].cjjg, ChartSize.Height);
                // The ask price is drawn above the anchor (isUp true) and the bid price below it,
                // so the two boxes do not overlap.
                if (AskPrice1 != null && (!AskPrice1.IsNaN))
                {
                    drawing.Children.Add(GetPriceDrawing(AskPrice1, x, y, new Pen((Brush)Application.Current.Resources["_hqcursorpriceborderbrush"], 1), (Brush)Application.Current.Resources["_hqcursordatabgbrush"], true));
                }

                if (BidPrice1 != null && (!BidPrice1.IsNaN))
                {
                    drawing.Children.Add(GetPriceDrawing(BidPrice1, x, y, new Pen((Brush)Application.Current.Resources["_hqcursorpriceborderbrush"], 1), (Brush)Application.Current.Resources["_hqcursordatabgbrush"], false));
                }
            }

            // A new DrawingGroup is assigned on every call, so the reference always differs and
            // PropertyChanged is always raised for BidAskPrice1Drawing.
            BidAskPrice1Drawing = drawing;
        }

        #endregion
    }
}
