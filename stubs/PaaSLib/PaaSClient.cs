// Stands in for PaaSLib.PaaSClient of PaaSLib (not served), the client of the maker's cloud
// platform. That sign-in service is not rebuilt: every sign-in is refused (code 401), and a cloud
// run only reports that there is no cloud and ends.
using PaaSLib.Entity;

namespace PaaSLib
{
    public delegate void MessageSenderHandler(object sender, EventArgs e, string msg);

    public class PaaSClient
    {
        private const int CodeUnauthorized = 401;
        private const string NoCloud = "The cloud platform is not available in this build.";

        private readonly string _url;
        private readonly string _user;

        public PaaSClient(string url, string certPath, string user, string password, string localPath, string aiPaasDir, string hubDir)
        {
            _url = url;
            _user = user;
        }

        public event MessageSenderHandler MessageSender;

        public ResponeBean login()
        {
            return new ResponeBean { Code = CodeUnauthorized, Message = NoCloud + " Sign-in refused for " + _user + " at " + _url + "." };
        }

        public void aiRun(string command, string podName, string workPath, string outPath, string image, out bool isEnd)
        {
            MessageSender?.Invoke(this, EventArgs.Empty, NoCloud);
            isEnd = true;
        }

        public void aiRun(string command, string podName, string workPath, string instancePath, string image, int cpu, int memory, ref bool isEnd)
        {
            MessageSender?.Invoke(this, EventArgs.Empty, NoCloud);
            isEnd = true;
        }
    }
}
