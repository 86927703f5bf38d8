using System.Reflection;
using System.Runtime.CompilerServices;
using DynamicData;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Trade;

namespace WCATS.Tests.Trade
{
    /// <summary>
    /// The order statistics: an order update that comes in while they are being rebuilt marks
    /// them stale again, so the next read rebuilds them.
    /// </summary>
    public class OrderUpdateMngTests
    {
        [Fact]
        public void UpdateDuringRebuildIsNotLost()
        {
            const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
            // No server here: the adapter is told its subscriptions are made.
            typeof(CATSOrderUpdateExAdapter).GetField("_HasDoSub", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            var source = (ISourceCache<OrderUpdateViewModel, string>)typeof(CATSOrderUpdateExAdapter)
                .GetField("_OrdersSource", Private).GetValue(CATSOrderUpdateExAdapter.Singleton);
            // The row's constructor builds WPF types, so it is made without one.
            var row = (OrderUpdateViewModel)RuntimeHelpers.GetUninitializedObject(typeof(OrderUpdateViewModel));
            GC.SuppressFinalize(row);
            row.OrderNo = "MNG-T1";
            source.AddOrUpdate(row);

            using var mng = new OrderUpdateMng();
            var onUpdate = typeof(OrderUpdateMng).GetMethod("OrderUpdateEventHandler", Private);
            int rebuilds = 0;
            // The first rebuild gets an update while it reads the orders.
            mng.Start(o =>
            {
                if (o.OrderNo == "MNG-T1" && rebuilds++ == 0)
                {
                    onUpdate.Invoke(mng, new object[] { null, EventArgs.Empty });
                }
                return false;
            });

            mng.GetStatisDatas(null);
            source.RemoveKey("MNG-T1");
            Assert.Equal(2, rebuilds);
        }
    }
}
