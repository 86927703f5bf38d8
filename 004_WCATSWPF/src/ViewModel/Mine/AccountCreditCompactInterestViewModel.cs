/*
 * A credit compact item type for interest views that adds nothing to its base.
 */
namespace WCATSWPF.ViewModel.Mine
{
    public class AccountCreditCompactInterestViewModel : AccountCreditCompactViewModel
    {
        public AccountCreditCompactInterestViewModel() : base()
        {

        }
    }
}
