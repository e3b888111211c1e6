// Stand-in for the Unity engine's web requests (WWW, UnityEngine.Networking): a real HTTP GET (or a
// file:// read) that a coroutine can wait on.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task<byte[]> task;
        public string url { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("file://")) task = Task.Run(() => File.ReadAllBytes(new Uri(url).LocalPath));
            else task = client.GetByteArrayAsync(url);
        }

        public bool isDone { get { return task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error
        {
            get
            {
                if (!isDone) return null;
                if (task.IsFaulted) return task.Exception.GetBaseException().Message;
                return task.IsCanceled ? "canceled" : null;
            }
        }
        public byte[] bytes { get { return isDone && error == null ? task.Result : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { Texture2D t = new Texture2D(1, 1); t.LoadImage(bytes); return t; } }
        public void Dispose() { }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
    }
}

namespace UnityEngine.Networking
{
    public partial class UnityWebRequest : IDisposable
    {
        WWW www;
        public string url { get; set; }
        public string method { get; set; } = "GET";
        public long responseCode { get { return www != null && www.isDone && www.error == null ? 200 : 0; } }
        public bool isDone { get { return www != null && www.isDone; } }
        public bool isNetworkError { get { return isDone && www.error != null; } }
        public bool isHttpError { get { return false; } }
        public string error { get { return www == null ? null : www.error; } }
        public DownloadHandler downloadHandler { get; set; }
        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            www = new WWW(url);
            downloadHandler = new DownloadHandler(www);
            return new UnityWebRequestAsyncOperation(this);
        }
        public void Dispose() { }
    }

    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly UnityWebRequest request;
        internal UnityWebRequestAsyncOperation(UnityWebRequest r) { request = r; }
        public override bool isDone { get { return request.isDone; } }
        public UnityWebRequest webRequest { get { return request; } }
    }

    public partial class DownloadHandler
    {
        readonly WWW www;
        internal DownloadHandler(WWW www) { this.www = www; }
        public byte[] data { get { return www.bytes; } }
        public string text { get { return www.text; } }
    }
}
