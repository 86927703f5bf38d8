/*
 * Backs a dialog that lists imported white-list rows and closes on confirm. The constructor stores
 * the given rows in a static property, so all instances share one list and the most recently
 * constructed dialog decides its contents.
 */
using System.Collections.Generic;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.ViewModel.Strategy.GYT0
{
    public class GYT0ImportWhiteListViewModel : CloseableViewModel
    {
        public static List<GYT0ImportWhiteListItem> ImportWhiteList { get; private set; } = new List<GYT0ImportWhiteListItem>();

        ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    // Confirm does nothing but close the dialog, and its can-execute check always
                    // returns true.
                    _ConfirmCommand = new RelayCommand((param) =>
                    {
                        this.CloseCommand.Execute(null);
                    }, param =>
                    {
                        return true;
                    });
                }
                return _ConfirmCommand;
            }
        }

        public GYT0ImportWhiteListViewModel(List<GYT0ImportWhiteListItem> itemList)
        {
            ImportWhiteList = itemList;
        }
    }
}
