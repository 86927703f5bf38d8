using System.Windows;

namespace WCATSWPF.Common
{
    /// <summary>
    /// Indicates the isolation level for configurations
    /// </summary>
    public enum ConfigIsolationLevel
    {
        /// <summary>
        /// No isolation at all
        /// </summary>
        None,
        /// <summary>
        /// Isolated by current machine name
        /// </summary>
        MachineName,
        /// <summary>
        /// Isolated by Cats account id
        /// </summary>
        CatsAccount
    }
}
