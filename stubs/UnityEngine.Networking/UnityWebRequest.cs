// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest, 2017.1 API (engine not available here): a real
// HTTP GET (see WWW.cs for the API-host setting). isError and error report network failures only, not HTTP
// status codes, as in that Unity version.
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        string url;
        internal Task<HttpResult> task;

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }

        public AsyncOperation Send()
        {
            task = Http.Send(url, null, null);
            return new AsyncOperation { task = task };
        }

        public bool isError { get { return task.Result.status == 0; } }
        public string error { get { return isError ? task.Result.error : null; } }
        public DownloadHandler downloadHandler { get { return new DownloadHandler { request = this }; } }

        public void Dispose() { }
    }

    public class DownloadHandler
    {
        internal UnityWebRequest request;

        public string text { get { return Encoding.UTF8.GetString(request.task.Result.bytes); } }
    }
}
