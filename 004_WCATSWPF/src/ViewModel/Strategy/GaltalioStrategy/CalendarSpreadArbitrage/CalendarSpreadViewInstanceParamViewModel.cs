/*
 * Holds the near, far and other parameter view models of a calendar-spread instance for display.
 * They are set once in the constructor, without null checks, and cannot be replaced from outside
 * afterwards.
 */
namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.CalendarSpreadArbitrage
{
    public class CalendarSpreadViewInstanceParamViewModel : CloseableViewModel
    {
        public CalendarSpreadArbEmptyParamViewModel EmptyFutureParam { get; private set; }
        public CalendarSpreadArbLongParamViewModel LongFutureParam { get; private set; }
        public CalendarSpreadArbitrageOtherParamViewModel OtherParam { get; private set; }

        /// <summary>
        /// 日历价差实例显示参数构造
        /// </summary>
        /// <param name="nearFuture">近月期货构造</param>
        /// <param name="farFuture">远月期货构造</param>
        /// <param name="otherParam">其他参数构造</param>
        public CalendarSpreadViewInstanceParamViewModel(CalendarSpreadArbEmptyParamViewModel nearFuture, CalendarSpreadArbLongParamViewModel farFuture, CalendarSpreadArbitrageOtherParamViewModel otherParam)
        {
            // Unlike the basket version, no symbol synchronisation runs between the legs; the
            // three objects are stored exactly as passed.
            EmptyFutureParam = nearFuture;
            LongFutureParam = farFuture;
            OtherParam = otherParam;
        }
    }
}
