using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition;

namespace WCATS.Tests.Strategy
{
    // The pledge close-out's manual ticket draws a random round-lot amount from the interval the
    // user picks ("min-max", max left out). The constructor builds WPF views and logs accounts in,
    // so the draw is called on an unconstructed object.
    public class PledgeCloseTests
    {
        private static int Draw(int min, int max)
        {
            var vm = RuntimeHelpers.GetUninitializedObject(typeof(PledgeAlgoClosePositionViewModel));
            var draw = typeof(PledgeAlgoClosePositionViewModel).GetMethod("GetRandomNumber", BindingFlags.NonPublic | BindingFlags.Instance);
            var task = Task.Run(() => (int)draw.Invoke(vm, new object[] { min, max }));
            Assert.True(task.Wait(5000), $"no amount drawn from {min}-{max}");
            return task.Result;
        }

        // An interval holding no multiple of 100 gives its lower bound instead of looping forever
        // on the UI thread; one that holds some gives one of them.
        [Fact]
        public void RandomAmountIsARoundLotOrTheLowerBoundWhenNoneFits()
        {
            Assert.Equal(150, Draw(150, 199));
            Assert.Equal(150, Draw(150, 150));
            Assert.Equal(0, Draw(0, 50));
            var amount = Draw(100, 1000);
            Assert.True(amount % 100 == 0 && amount >= 100 && amount < 1000, amount.ToString());
        }
    }
}
