
/*
 * Session data with an integer Time and a Clone that returns the interface type.
 */
namespace WCATSWPF.ViewModel.TCA
{
    public interface ITradingSessionData
    {
        /// <summary>
        /// "OpenTime"
        /// </summary>
        public int Time { get; set; }

        ITradingSessionData Clone();
    }
}
