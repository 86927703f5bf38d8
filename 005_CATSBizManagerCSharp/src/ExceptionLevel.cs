/*
 * Three exception levels, System, Normal and Business, valued 0, 1, 2.
 */
namespace CATSBizManager_CSharp
{
    public enum ExceptionLevel
    {
        System,
        Normal,
        Business
    }
}
