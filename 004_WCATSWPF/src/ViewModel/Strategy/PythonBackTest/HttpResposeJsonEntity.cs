/*
 * Plain data holders for HTTP JSON responses: a generic envelope with code, message and a typed
 * payload, plus payload shapes for a saved task and for a task's status.
 */
namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    class HttpResponseJson<T>
    {
        public string code;

        public string msg;

        public T data;

        public string toString()
        {
            // data is formatted through its ToString, so a payload class such as
            // HttpResponseDataTask prints its type name, not its lowercase toString.
            return $"code={code},msg={msg},data={data}";
        }
    }



    class HttpResponseDataSaveTask
    {
        public string podName;
        public string taskId;


        public string toString()
        {
            return "podName=" + podName + ",taskId=" + taskId;
        }

    }

    public class HttpResponseDataTask
    {
        public string taskId;
        public string submitTime;
        public string status;
        public string podName;


        public string toString()
        {
            return $"taskId={taskId},submitTime={submitTime},status={status},podName={podName}";
        }


    }
}
