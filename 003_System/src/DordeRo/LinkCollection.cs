using System.Collections.ObjectModel;

namespace DordeRo
{
    /// <summary>
    /// The links a list shows, raising its changes to the binding.
    /// </summary>
    public class LinkCollection : ObservableCollection<Link>
    {
    }
}
