/*
 * Writes client order updates one at a time; Close ends output.
 */
namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public interface IClientOrderUpdateWriter
    {
        void WriteOrderUpdate(ClientOrderUpdate update);

        void Close();
    }
}
