/*
 * Stand-in for the Unity engine: UnityWebRequest over real HTTP (HttpClient), with WWWForm form
 * posts, request headers and timeout. The player loop waits for the answers of requests in flight
 * at the start of the next frame, so a coroutine yielding SendWebRequest resumes once it is in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        public string text { get; internal set; } = "";
        public byte[] data { get; internal set; } = new byte[0];
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest request;
        public UnityWebRequest webRequest { get { return request; } }
        public override bool isDone { get { return request.isDone; } }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        static readonly List<Task> inFlight = new List<Task>();

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        readonly WWWForm form;
        Task task;

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        UnityWebRequest(string url, string method, WWWForm form) : this(url, method) { this.form = form; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }
        public static UnityWebRequest Post(string uri, WWWForm formData) { return new UnityWebRequest(uri, "POST", formData); }

        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            task = Send();
            lock (inFlight) inFlight.Add(task);
            return new UnityWebRequestAsyncOperation { request = this };
        }

        async Task Send()
        {
            try
            {
                var message = new HttpRequestMessage(new HttpMethod(method), url);
                foreach (KeyValuePair<string, string> h in headers) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                if (form != null) message.Content = new FormUrlEncodedContent(form.fields);
                using (var cancel = new System.Threading.CancellationTokenSource())
                {
                    if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
                    HttpResponseMessage response = await client.SendAsync(message, cancel.Token).ConfigureAwait(false);
                    byte[] body = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                    responseCode = (long)response.StatusCode;
                    downloadHandler.data = body;
                    downloadHandler.text = System.Text.Encoding.UTF8.GetString(body);
                    if (isHttpError) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                }
            }
            catch (OperationCanceledException) { isNetworkError = true; error = "Request timeout"; }
            catch (Exception e) when (e is HttpRequestException || e is InvalidOperationException || e is UriFormatException)
            {
                isNetworkError = true;
                error = e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
            }
            finally { isDone = true; }
        }

        /// <summary>Called by the player loop at the start of each frame: the answers in flight come in.</summary>
        internal static void WaitForPending()
        {
            Task[] pending;
            lock (inFlight) { pending = inFlight.ToArray(); inFlight.Clear(); }
            // Blocks the calling frame until every request sent since the last call has its
            // answer, so each response arrives within one frame. In Unity the request runs in the
            // background, and a slow server does not stall the main thread.
            if (pending.Length > 0) Task.WaitAll(pending);
        }

        /// <summary>
        /// Abort does nothing in this stub, so the request keeps running and still fills in its
        /// response code, body and error. In Unity, Abort ends the request in flight as soon as
        /// possible.
        /// </summary>
        public void Abort() { }
        public void Dispose() { }
    }
}
