// Stand-in for Unity's UnityEngine.WWW (engine not available here): a real HTTP GET or POST on a background
// task; a coroutine that yields it resumes on a frame after it finished. Also the HTTP helper that
// UnityWebRequest shares, with the API-host setting: when the environment variable DRESSUP_API_HOST is set
// (e.g. "127.0.0.1:54321"), a URL whose host is app.dressup-api.example goes to that host:port instead.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        readonly Task<HttpResult> task;

        public WWW(string url) { task = Http.Send(url, null, null); }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) { task = Http.Send(url, postData ?? new byte[0], headers); }

        public bool isDone { get { return task.IsCompleted; } }

        // These wait for the request if it has not finished yet.
        public byte[] bytes { get { return task.Result.bytes; } }
        public string text { get { return Encoding.UTF8.GetString(task.Result.bytes); } }

        // Null on success; a network failure or a status other than 2xx is an error.
        public string error { get { return task.Result.error; } }

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture) { texture.LoadImage(bytes); }

        public void Dispose() { }
    }

    internal sealed class HttpResult
    {
        public int status;
        public byte[] bytes = new byte[0];
        public string error;
    }

    internal static class Http
    {
        const string ApiHost = "app.dressup-api.example";
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        // A POST when body is not null; headers go on the request or, like Content-Type, on its body.
        internal static Task<HttpResult> Send(string url, byte[] body, Dictionary<string, string> headers)
        {
            Task<HttpResult> task = Task.Run(async () =>
            {
                var result = new HttpResult();
                try
                {
                    var request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url));
                    if (body != null)
                    {
                        request.Content = new ByteArrayContent(body);
                        request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    }
                    if (headers != null)
                        foreach (KeyValuePair<string, string> h in headers)
                            if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                            {
                                request.Content.Headers.Remove(h.Key);
                                request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                    using (HttpResponseMessage response = await client.SendAsync(request))
                    {
                        result.status = (int)response.StatusCode;
                        result.bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode) result.error = result.status + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    result.status = 0;
                    result.error = e.Message;
                }
                return result;
            });
            Engine.TrackHttp(task);
            return task;
        }

        static Uri Redirect(string url)
        {
            var uri = new Uri(url);
            string target = Environment.GetEnvironmentVariable("DRESSUP_API_HOST");
            if (string.IsNullOrEmpty(target) || !string.Equals(uri.Host, ApiHost, StringComparison.OrdinalIgnoreCase)) return uri;
            var to = new Uri("http://" + target);
            return new UriBuilder(uri) { Host = to.Host, Port = to.Port }.Uri;
        }
    }
}
