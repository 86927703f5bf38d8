/*
 * Internal T0TS window kinds for serialization, numbered from Unknown=0 to OrderUpdate=7.
 */
namespace WCATSWPF.ViewModel.Trade.T0TS
{
    enum T0TSWindowSerializeType
    {
        Unknown,
        Main,
        Trade,
        Position,
        AccountStatis,
        OrderUpdateContainer,
        FilledOrderUpdate,
        OrderUpdate
    }
}
