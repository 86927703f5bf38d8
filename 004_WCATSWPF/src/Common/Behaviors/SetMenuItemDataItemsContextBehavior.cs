/*
 * Same row-bound menu item behavior under another name, adding nothing.
 */
using Microsoft.Xaml.Behaviors;

namespace WCATSWPF.Common.Behaviors {
    public class SetMenuItemDataItemsContextBehavior : SetMenuItemDataContextBehavior {
    }

}
