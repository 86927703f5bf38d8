/*
 * A byte-sized transfer kind: NONE=0, Request=1 or Response=2.
 */
namespace wellavex
{
    public enum TransData : byte
    {
        NONE = 0,
        Request = 1,
        Response = 2,
    }
}
