/*
 * Draws a verification-code picture as two WPF drawings. One is a white background crossed by ten
 * random silver lines; the other is the code text, spaced out and centered. The class listens to
 * its own PropertyChanged, so setting Code or ChartSize rebuilds both drawings in turn, and other
 * property changes are ignored. Both drawings become null while the size lacks a positive width
 * and height.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class ValidateCodeChart : BindableBase, IChart
    {
        private Size _chartsize;
        private string _code = string.Empty;
        private Drawing _backgrounddrawing;
        private Drawing _codedrawing;

        public Size ChartSize
        {
            get
            {
                return _chartsize;
            }
            set
            {
                if (_chartsize != value)
                {
                    _chartsize = value;
                    OnPropertyChanged(nameof(ChartSize));
                }
            }
        }

        public Drawing BackgroundDrawing
        {
            get
            {
                return _backgrounddrawing;
            }
            set
            {
                if (_backgrounddrawing != value)
                {
                    _backgrounddrawing = value;
                    OnPropertyChanged(nameof(BackgroundDrawing));
                }
            }
        }

        public Drawing CodeDrawing
        {
            get
            {
                return _codedrawing;
            }
            set
            {
                if (_codedrawing != value)
                {
                    _codedrawing = value;
                    OnPropertyChanged(nameof(CodeDrawing));
                }
            }
        }

        public string Code
        {
            get
            {
                return _code;
            }
            set
            {
                if (_code != value)
                {
                    _code = value;
                    OnPropertyChanged(nameof(Code));
                }
            }
        }

        public ValidateCodeChart()
        {
            // Setters drive redraws through this subscription; their equality checks keep an
            // unchanged value from redrawing.
            this.PropertyChanged += ValidateCodeChart_PropertyChanged;
        }

        private void ValidateCodeChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(Code)||e.PropertyName == nameof(ChartSize))
            {
                // Each redraw also regenerates the background, so its lines change every time Code
                // or ChartSize changes.
                var newCode = appendTrim(Code);
                updateCodeDrawing(newCode);
                updateBackgroundDrawing();
            }
        }

        private void updateCodeDrawing(string code)
        {
            if(ChartSize.Width > 0 && ChartSize.Height > 0)
            {
                // The gradient runs from blue to dark red at 45 degrees and serves as the fill of
                // the text geometry.
                Brush brush = new LinearGradientBrush(Colors.Blue,Colors.DarkRed, 45);

                FormattedText formattedText = new FormattedText(code, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 13, brush);
                formattedText.SetFontWeight(FontWeights.Bold);
                formattedText.SetFontStyle(FontStyles.Italic);
                // The origin centers the measured, spaced text: with chart width 100 and text
                // width 40 the left edge is at 30. The text becomes geometry filled with the
                // gradient, with no outline pen.
                var geometry = formattedText.BuildGeometry(new Point((ChartSize.Width - formattedText.Width) / 2, (ChartSize.Height - formattedText.Height) / 2));

                CodeDrawing = new GeometryDrawing(brush, null, geometry);
            }
            else
            {
                CodeDrawing = null;
            }
        }

        private void updateBackgroundDrawing()
        {
            if (ChartSize.Width > 0 && ChartSize.Height > 0)
            {
                DrawingGroup dg = new DrawingGroup();

                //创建一个GuidelineSet类的对象，并将这个对象赋值到DrawingGroup类的GuidelineSet属性
                GuidelineSet gs = new GuidelineSet();
                dg.GuidelineSet = gs;

                RectangleGeometry rectGeometry = new RectangleGeometry(new Rect(ChartSize));

                GeometryGroup lineGeometryGroup = new GeometryGroup();

                // A new Random per redraw. Coordinates are truncated and drawn below the width or
                // height: width 80.6 gives X from 0 to 79, and a size under 1 gives Next(0), which
                // returns 0.
                var randam = new Random();
                int lineCount = 10;
                for (int i = 0; i < lineCount; i++)
                {
                    var x1 = randam.Next((int)this.ChartSize.Width);
                    var x2 = randam.Next((int)this.ChartSize.Width);
                    var y1 = randam.Next((int)this.ChartSize.Height);
                    var y2 = randam.Next((int)this.ChartSize.Height);
                    lineGeometryGroup.Children.Add(new LineGeometry(new Point(x1, y1), new Point(x2, y2)));
                }

                var bgBrush = new SolidColorBrush(Colors.White);
                //定义绘制图案
                GeometryDrawing backgroundDrawing = new GeometryDrawing(bgBrush, null, rectGeometry);

                SolidColorBrush redBrush = new SolidColorBrush(Colors.Silver);
                // The pen draws the one-pixel lines; line geometry encloses no area, so the fill
                // brush adds nothing.
                GeometryDrawing lineDrawing = new GeometryDrawing(redBrush, new Pen(redBrush, 1), lineGeometryGroup);
                //将所定义的图案添加到DrawingGroup中
                dg.Children.Add(backgroundDrawing);
                // Added after the background so the lines are drawn on top of it.
                dg.Children.Add(lineDrawing);
                BackgroundDrawing = dg;
            }
            else
            {
                BackgroundDrawing = null;
            }
        }

        /// <summary>
        /// Inserts a space after every character and trims the last one, so "AB3" becomes "A B 3".
        /// Null, empty or whitespace-only text gives an empty string.
        /// </summary>
        private string appendTrim(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return string.Empty;
            }

            var content = string.Empty;
            for (int index = 0; index < text.Length; index++)
            {
                content = $"{content}{text[index]} ";
            }

            return content.TrimEnd();
        }
    }
}
