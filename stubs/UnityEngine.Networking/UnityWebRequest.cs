// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest (the engine is not here): real HTTP through HttpClient.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    // One HTTP request. SendWebRequest runs it on a task; the operation it returns is done when the
    // answer (or the failure) is in. HttpClient takes the proxy from the http_proxy environment variable.
    public class UnityWebRequest
    {
        private static readonly HttpClient sm_client = new HttpClient();

        // Guards the results, which the task writes and the frame loop reads.
        private readonly object m_lock = new object();
        private readonly List<KeyValuePair<string, string>> m_headers = new List<KeyValuePair<string, string>>();
        private byte[] m_body;
        private string m_contentType;
        private long m_responseCode;
        private string m_error;
        private bool m_isNetworkError;

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public UnityWebRequest(string url)
        {
            this.url = url;
            method = "GET";
        }

        public static UnityWebRequest Get(string uri)
        {
            UnityWebRequest req = new UnityWebRequest(uri);
            req.downloadHandler = new DownloadHandler();
            return req;
        }

        // As in Unity, the data is escaped and sent as a form body.
        public static UnityWebRequest Post(string uri, string postData)
        {
            UnityWebRequest req = new UnityWebRequest(uri);
            req.method = "POST";
            req.downloadHandler = new DownloadHandler();
            req.m_body = Encoding.UTF8.GetBytes(WebUtility.UrlEncode(postData));
            req.m_contentType = "application/x-www-form-urlencoded";
            return req;
        }

        public void SetRequestHeader(string name, string value)
        {
            if (string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase))
            {
                m_contentType = value;
            }
            else
            {
                m_headers.Add(new KeyValuePair<string, string>(name, value));
            }
        }

        // null while all is well; the failure, or the status line of an HTTP error answer.
        public string error
        {
            get { lock (m_lock) { return m_error; } }
        }

        public long responseCode
        {
            get { lock (m_lock) { return m_responseCode; } }
        }

        public bool isNetworkError
        {
            get { lock (m_lock) { return m_isNetworkError; } }
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
            foreach (KeyValuePair<string, string> header in m_headers)
            {
                message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            if (m_body != null)
            {
                message.Content = new ByteArrayContent(m_body);
                if (m_contentType != null)
                {
                    message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(m_contentType);
                }
            }
            Task.Run(() => Run(message, op));
            return op;
        }

        private async Task Run(HttpRequestMessage message, UnityWebRequestAsyncOperation op)
        {
            long code = 0;
            string err = null;
            bool netError = false;
            byte[] data = null;
            try
            {
                using (HttpResponseMessage response = await sm_client.SendAsync(message))
                {
                    code = (long)response.StatusCode;
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (code >= 400)
                    {
                        err = "HTTP/" + response.Version.ToString(2) + " " + code + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                err = e.Message;
                netError = true;
            }
            lock (m_lock)
            {
                m_responseCode = code;
                m_error = err;
                m_isNetworkError = netError;
                if (data != null && downloadHandler != null)
                {
                    downloadHandler.SetData(data);
                }
                op.isDone = true;
            }
        }
    }

    // What SendWebRequest hands back: done when the answer is in.
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }
}
