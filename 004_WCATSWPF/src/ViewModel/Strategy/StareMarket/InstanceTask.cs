/*
 * Groups SellInstance objects that share one market-data subscription and forwards their quotes to
 * the owning SellViewModel. Sub subscribes using the first instance's symbol and ties
 * unsubscription to cancellation of the session. OnHandle reads the quote from the sender and runs
 * SellViewModel.OnMarket on a thread-pool task, so the quote callback does not wait for the sell
 * logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    public class InstanceTask : Contracts.IBasicMDViewModel
    {
        private List<SellInstance> _instances;

        private SellViewModel _sellViewModel;
        public List<SellInstance> Instances
        {
            get { return _instances; }
        }

        public readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);

        public InstanceTask(SellViewModel sellViewModel, List<SellInstance> instances)
        {
            Handler = OnHandle;
            _sellViewModel = sellViewModel;
            _instances = instances;
        }

        public bool IsCallDirect { get; set; }
        public EventHandler Handler { get; set; }
        public ViewModel.Analysis.BasicMDViewModel MDViewModel { get; set; }

        internal void OnHandle(object sender, EventArgs e)
        {
            try
            {
                // After the session is cancelled, each late quote throws here and the catch
                // ignores it.
                _sellViewModel.Session.CancellationTokenSource.Token.ThrowIfCancellationRequested();
                var mD = (ViewModel.Analysis.BasicMDViewModel)sender;
                var jjj = mD?.Cjjj?.Value;
                var price = mD?.Zjcj?.Value;
                // price.Value is read only after Helpers.IsNatural accepts the nullable price.
                if (!Helpers.IsNatural(price))
                {
                    return;
                }
                double priceVal = price.Value;
                Task.Run(() =>
                {
                    _sellViewModel.OnMarket(this, priceVal, jjj);
                });
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
            }
        }

        internal void Sub()
        {
            // First throws on an empty list, so Sub needs at least one instance.
            var stock = _instances.First().DbEntry.Symbol;
            Handler = OnHandle;
            _sellViewModel.Session.CancellationTokenSource.Token.Register(() =>
            {
                MDViewModel.UnRegisterWeakRefreshEvent(OnHandle);
            }
            );
            Helpers.Subscript(this, stock, true);
        }
    }
}
