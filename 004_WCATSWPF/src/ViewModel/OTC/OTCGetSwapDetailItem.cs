namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// One column of a swap position reply (OTCGetSwapPosition): its name and value.
    /// </summary>
    public class OTCGetSwapDetailItem
    {
        public string ColName { get; set; } = string.Empty;

        public string ColValue { get; set; } = string.Empty;

        public OTCGetSwapDetailItem(EQDColVal colVal)
        {
            ColName = colVal.ColName ?? string.Empty;
            ColValue = colVal.ColValue ?? string.Empty;
        }
    }
}
