using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// The order states offered by the order list filter of AlgoInstanceExtraViewModel. The filter
    /// compares their text with the text of OrderUpdateViewModel.Status, so each one is the number of
    /// its OrderStatus.
    /// </summary>
    public static class EGSMINEOrderState
    {
        public const int ConString = (int)OrderStatus.New;
        public const int ExeString = (int)OrderStatus.PartialFilled;
        public const int CanString = (int)OrderStatus.Canceled;
        public const int PartCanString = (int)OrderStatus.PartialCanceled;
        public const int FilledString = (int)OrderStatus.Filled;
        public const int RejString = (int)OrderStatus.Reject;
    }
}
