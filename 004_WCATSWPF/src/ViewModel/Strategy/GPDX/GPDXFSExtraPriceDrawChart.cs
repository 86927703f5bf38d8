/*
 * Draws a GPDX instance's two benchmark lines over an FS price chart by overriding
 * UpdatePriceDrawing, which rebuilds PriceDrawing from PriceList and maps each price to a y
 * coordinate through Parameter.GetPriceY.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Media;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.ViewModel.Strategy.GPDX
{
    public class GPDXFSExtraPriceDrawChart : FSExtraPriceDrawChart
    {
        public GPDXFSExtraPriceDrawChart(FSParameter parameter)
            : base(parameter)
        { }

        /// <summary>
        /// A new DrawingGroup is built and assigned whole, so lines from earlier calls disappear;
        /// any list count other than two yields an empty drawing.
        /// </summary>
        protected override void UpdatePriceDrawing()
        {
            DrawingGroup newDrawing = new DrawingGroup();
            GuidelineSet guidelineSet = new GuidelineSet();
            newDrawing.GuidelineSet = guidelineSet;

            if (PriceList != null &&
                PriceList.Count() > 0 &&
                PriceList.Count() == 2)
            {
                List<UIPrice> priceLines = PriceList.ToList();

                for (int index = 0; index < priceLines.Count; index++)
                {
                    var priceInfo = priceLines[index];

                    double priceY = Parameter.GetPriceY(priceInfo.Value, ChartSize.Height);

                    // Values above -1 are rounded to the nearest pixel. Because (int) truncates
                    // toward zero, -0.6 becomes 0 and 37.6 becomes 38. Lines that land outside 0
                    // to ChartSize.Height are skipped.
                    if (priceY > -1)
                    {
                        priceY = (int)(priceY + 0.5);

                        if (priceY >= 0)
                        {
                            if (priceY <= ChartSize.Height)
                            {
                                // A guideline at the pixel centre, e.g. 38.5 for y 38, snaps the
                                // line onto the device pixel grid.
                                guidelineSet.GuidelinesY.Add(priceY + 0.5);

                                // 创建分界线, 涨跌停分别使用不同的画笔.
                                var geometryDraw = new GeometryDrawing();
                                geometryDraw.Geometry = new LineGeometry(new Point(0, priceY), new Point(ChartSize.Width, priceY));

                                // Index 0 gets the down pen and index 1 the up pen, so the order
                                // in which the caller supplies the two prices decides the colours.
                                if (index == 0)
                                {
                                    geometryDraw.Pen = (Pen)Application.Current.Resources["_DownDashPen"];
                                }
                                else
                                {
                                    geometryDraw.Pen = (Pen)Application.Current.Resources["_UpDashPen"];
                                }
                                

                                newDrawing.Children.Add(geometryDraw);
                            }
                        }
                    }
                }
            }

            PriceDrawing = newDrawing;
        }
    }
}
