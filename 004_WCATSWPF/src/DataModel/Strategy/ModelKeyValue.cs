namespace WCATSWPF.DataModel.Strategy
{
    /// <summary>
    /// Key-Value对象
    /// </summary>
    public class ModelKeyValue
    {
        /// <summary>
        /// Key
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// Value
        /// </summary>
        public string Value { get; set; }
    }
}
