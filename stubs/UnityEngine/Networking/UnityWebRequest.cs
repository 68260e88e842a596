// Stand-in for Unity's UnityEngine.Networking web requests: real HTTP through one HttpClient on a worker task;
// the reply is handed to the host thread with EngineHost.Post, so isDone turns true inside a frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbPOST = "POST";
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        CancellationTokenSource cancel;
        bool disposed;
        volatile float progress;

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public long responseCode { get; private set; }
        public float downloadProgress => isDone ? 1f : progress;

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);

        public static UnityWebRequest Post(string uri, WWWForm formData) =>
            new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(),
                new UploadHandlerRaw(formData.data) { contentType = formData.headers["Content-Type"] });

        public static UnityWebRequest PostWwwForm(string uri, string form) =>
            new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(),
                new UploadHandlerRaw(Encoding.UTF8.GetBytes(form)) { contentType = "application/x-www-form-urlencoded" });

        /// <summary>
        /// Accepts any name at any time, while Unity throws for an empty name or once the request
        /// has been sent.
        /// </summary>
        public void SetRequestHeader(string name, string value) => headers[name] = value;

        /// <summary>
        /// Can be called more than once, with each call sending a new request, while Unity throws
        /// when a request that was already sent is sent again.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            var message = new HttpRequestMessage(new HttpMethod(method), EngineHost.MapUrl(url));
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
                message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(uploadHandler.contentType ?? "application/octet-stream");
            }
            foreach (var h in headers)
            {
                if (message.Content != null && h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                else
                    message.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            cancel = new CancellationTokenSource();
            if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            var token = cancel.Token;
            Task.Run(async () =>
            {
                long code = 0;
                byte[] body = null;
                string failure = null, status = null;
                try
                {
                    using (var response = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token))
                    {
                        code = (int)response.StatusCode;
                        if (code >= 400) status = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
                        long length = response.Content.Headers.ContentLength ?? -1;
                        using (var stream = await response.Content.ReadAsStreamAsync(token))
                        using (var buffer = new MemoryStream())
                        {
                            var chunk = new byte[81920];
                            int n;
                            while ((n = await stream.ReadAsync(chunk, 0, chunk.Length, token)) > 0)
                            {
                                buffer.Write(chunk, 0, n);
                                if (length > 0) progress = (float)buffer.Length / length;
                            }
                            body = buffer.ToArray();
                        }
                    }
                }
                catch (OperationCanceledException) { failure = disposed ? "Request aborted" : "Request timeout"; }
                catch (Exception e) { failure = e.Message; }
                EngineHost.Post(() =>
                {
                    responseCode = failure == null ? code : 0;
                    isNetworkError = failure != null;
                    isHttpError = failure == null && code >= 400;
                    error = failure ?? status;
                    if (failure == null) downloadHandler?.Receive(body);
                    isDone = true;
                    op.Finish();
                });
            });
            return op;
        }

        public void Dispose()
        {
            disposed = true;
            cancel?.Cancel();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal void Finish()
        {
            progress = 1f;
            isDone = true;
        }
    }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        public byte[] data { get; private set; }
        /// <summary>
        /// Always decodes as UTF-8, while Unity uses the charset named in the response's
        /// Content-Type header when there is one.
        /// </summary>
        public string text => data == null ? "" : Encoding.UTF8.GetString(data);

        internal virtual void Receive(byte[] bytes) => data = bytes;
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        internal override void Receive(byte[] bytes)
        {
            base.Receive(bytes);
            texture = new Texture2D(2, 2);
            texture.LoadImage(bytes);
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerTexture(), null);
    }
}
