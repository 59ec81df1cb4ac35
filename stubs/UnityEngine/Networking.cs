// Stand-in for the Unity engine: UnityEngine.Networking (UnityWebRequest over one shared HttpClient).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Runs each request as a background HttpClient call on one client shared by every request,
    /// then stores the body in the download handler, sets the error flags and error text, and marks
    /// the operation done.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient Http = new HttpClient();

        readonly List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();
        readonly string _method;
        readonly string _url;
        UnityWebRequestAsyncOperation _operation;

        public UnityWebRequest(string url, string method)
        {
            _url = url;
            _method = method;
        }

        public UploadHandler uploadHandler { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public bool isNetworkError { get; private set; }

        public bool isHttpError { get; private set; }

        public string error { get; private set; }

        public bool isDone => _operation != null && _operation.isDone;

        public static UnityWebRequest Get(string uri) =>
            new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        /// <summary>
        /// Nothing native to release: the response is disposed once read.
        /// </summary>
        public void Dispose()
        {
        }

        public void SetRequestHeader(string name, string value) =>
            _headers.Add(new KeyValuePair<string, string>(name, value));

        /// <summary>
        /// The operation is done when the HTTP call completes, on whichever thread that happens.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            _operation = new UnityWebRequestAsyncOperation();
            _ = SendAsync(_operation);
            return _operation;
        }

        async Task SendAsync(UnityWebRequestAsyncOperation operation)
        {
            try
            {
                using (var request = new HttpRequestMessage(new HttpMethod(_method), _url))
                {
                    if (uploadHandler != null)
                        request.Content = new ByteArrayContent(uploadHandler._data);
                    // Content-Type and the like belong to the content's headers.
                    foreach (var header in _headers)
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    using (var response = await Http.SendAsync(request).ConfigureAwait(false))
                    {
                        var body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (downloadHandler != null)
                            downloadHandler._data = body;
                        // An HTTP error status is not a network error, as in Unity.
                        isHttpError = !response.IsSuccessStatusCode;
                        if (isHttpError)
                            error = string.Format("HTTP/1.1 {0} {1}", (int)response.StatusCode, response.ReasonPhrase);
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
            finally
            {
                // This can run on a thread-pool thread, so isDone can turn true in the middle of a
                // frame, whereas Unity updates a request's state on the main thread.
                operation.Complete();
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UploadHandler
    {
        internal byte[] _data;
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            _data = data;
        }
    }

    public class DownloadHandler
    {
        internal byte[] _data;

        public byte[] data => _data;
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
