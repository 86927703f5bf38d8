/*
 * A value type that pairs an error code with its message, both set together by the constructor.
 */
namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public struct SimpleResponse
    {
        public string errorCode;
        public string errorMsg;

        public SimpleResponse(string errorCode, string errorMsg)
        {
            this.errorCode = errorCode;
            this.errorMsg = errorMsg;
        }

    }
}
