/*
 * Draws dashed horizontal guide lines between pending grid orders on the intraday chart, on top of
 * the inherited order drawing. Each time the order drawing is refreshed, the grid-line drawing is
 * rebuilt from scratch. Orders that are filled, cancel-pending or cancelled are left out, and the
 * rest are sorted by order time. Each accepted order gets a line at its own price height that
 * reaches across to the next order's X position. The finished DrawingGroup is published through
 * GridLineDrawing, so a bound view picks up the new lines.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.GridTrade
{
    public class GridTradeFSTradeOrderChart : AlgoFSTradeOrderChart
    {
        #region Property

        private System.Windows.Media.Drawing _GridLineDrawing;
        /// <summary>
        /// Every rebuild assigns a freshly created DrawingGroup, so this notifies once per refresh
        /// even when the lines look the same.
        /// </summary>
        public System.Windows.Media.Drawing GridLineDrawing
        {
            get { return _GridLineDrawing; }
            set
            {
                if (_GridLineDrawing != value)
                {
                    _GridLineDrawing = value;
                    OnPropertyChanged("GridLineDrawing");
                }
            }
        }

        #endregion


        public GridTradeFSTradeOrderChart(FSParameter parameter) : base(parameter)
        {
        }

        #region Implement


        protected override void UpdateOrderDrawing()
        {
            // The base update runs first, so every base order-drawing refresh is followed by a
            // grid-line rebuild.
            base.UpdateOrderDrawing();

            UpdateGridLineDrawing();
        }

        private void UpdateGridLineDrawing()
        {
            // The group is published even when it stays empty (no parameter, no collection or too
            // few orders), which clears any lines drawn before.
            DrawingGroup drawing = new DrawingGroup();
            GuidelineSet guidelineSet = new GuidelineSet();
            drawing.GuidelineSet = guidelineSet;
            if (Parameter!=null && OrderCollection!=null && OrderCollection.View!=null)
            {

                List<OrderUpdateViewModel> activeOrders = OrderCollection.View.Cast<OrderUpdateViewModel>()
                    .Where(x => x.Status != (int)CATSBizManager_CSharp.Const.Const.enumOrderStatus.eFillled
                    && x.Status != (int)CATSBizManager_CSharp.Const.Const.enumOrderStatus.eCNPending
                    && x.Status != (int)CATSBizManager_CSharp.Const.Const.enumOrderStatus.eCanceled
                    ) //不显示“已成交”、“撤单中”、“已撤单”状态的委托
                    .OrderBy(x => x.OrderTime).ToList();  //按委托时间正序
                // At least three remaining orders are needed; with exactly two nothing is drawn.
                // With three, the loop looks at the pairs (0,1) and (1,2).
                if (activeOrders.Count > 2)  //须超过2个订单
                {
                    GeometryGroup geometryGroup = new GeometryGroup();
                    // Stops one short of the end, because the newest order has no successor to
                    // draw a line towards.
                    for (int i = 0; i < activeOrders.Count - 1; i++)
                    {
                        var from = activeOrders[i];
                        var to = activeOrders[i + 1];
                        // Only an accepted order starts a line; other statuses still count as the
                        // target end for the order before them.
                        if (from.Status == (int)CATSBizManager_CSharp.Const.Const.enumOrderStatus.eAccept)
                        {
                            // Both order numbers must be keys in OrderPointMap; the indexer throws
                            // if either is missing.
                            System.Windows.Point start = OrderPointMap[from.OrderNo].Item2.Position; //取委托坐标
                            System.Windows.Point end = OrderPointMap[to.OrderNo].Item2.Position; //取下一个委托的坐标
                            guidelineSet.GuidelinesY.Add(start.Y + 0.5); // 加0.5是为了对准整数坐标，不加的话有色差
                            // The end keeps the start's Y, so the line is flat. For example, start
                            // (10,50) and next order (40,30) give a line from (10,50) to (40,50).
                            geometryGroup.Children.Add(new LineGeometry(start, new System.Windows.Point(end.X, start.Y)));
                        }
                    }

                    GeometryDrawing geometryDrawing = new GeometryDrawing();
                    geometryDrawing.Geometry = geometryGroup;
                    // The pen is a shared application resource looked up by key, and the cast
                    // requires that resource to be a Pen.
                    geometryDrawing.Pen = (System.Windows.Media.Pen)System.Windows.Application.Current.Resources["_BenchmarkPriceHorizontalDashPen"];
                    drawing.Children.Add(geometryDrawing);
                }

            }

            GridLineDrawing = drawing;
        }


        #endregion
    }
}
