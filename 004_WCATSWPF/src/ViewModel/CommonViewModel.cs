namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// State shared by the screens for the whole session, one instance.
    /// </summary>
    public class CommonViewModel
    {
        public static CommonViewModel Instance { get; } = new CommonViewModel();

        /// <summary>
        /// Agreed-margin split switch: the bid adapter flips it each time the bidding service
        /// answers -2 (session expired) before it logs in again.
        /// </summary>
        public bool AgreeMarginSplitSwicth { get; set; }
    }
}
