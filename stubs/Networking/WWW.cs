// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through .NET's HttpClient (which honours http_proxy); offline, a request ends with an error, as on a device.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        static readonly HashSet<WWW> s_InFlight = new HashSet<WWW>();

        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        volatile bool m_Done;
        string m_Error;
        byte[] m_Bytes;

        /// <summary>Starts a GET request; the answer arrives on a worker thread and shows through isDone, error and texture.</summary>
        public WWW(string url)
        {
            this.url = url;
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                Finish(null, "<url> malformed");
                return;
            }
            lock (s_InFlight) s_InFlight.Add(this);
            Task.Run(() => Fetch(uri));
        }

        /// <summary>A request takes real time, as on a device: while one is in flight, a frame lasts up to its step in
        /// real time (less when the answer comes sooner), so simulated time doesn't outrun the network.</summary>
        internal static void PaceFrame(float step)
        {
            lock (s_InFlight) if (s_InFlight.Count > 0) Monitor.Wait(s_InFlight, TimeSpan.FromSeconds(step));
        }

        async Task Fetch(Uri uri)
        {
            try
            {
                using (HttpResponseMessage response = await s_Client.GetAsync(uri, m_Cancel.Token))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    Finish(body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (HttpRequestException ex) { Finish(null, Describe(ex)); }
            catch (OperationCanceledException) { Finish(null, m_Cancel.IsCancellationRequested ? "Request aborted" : "Request timeout"); }
            catch (Exception ex) { Finish(null, ex.Message); }
        }

        static string Describe(HttpRequestException ex)
        {
            switch ((ex.InnerException as SocketException)?.SocketErrorCode)
            {
                case SocketError.HostNotFound:
                case SocketError.TryAgain:
                case SocketError.NoData: return "Cannot resolve destination host";
                case SocketError.ConnectionRefused:
                case SocketError.NetworkUnreachable:
                case SocketError.HostUnreachable: return "Cannot connect to destination host";
                default: return ex.Message;
            }
        }

        void Finish(byte[] bytes, string error)
        {
            m_Bytes = bytes;
            m_Error = error;
            lock (s_InFlight) if (s_InFlight.Remove(this)) Monitor.PulseAll(s_InFlight);
            m_Done = true;
        }

        public string url { get; private set; }
        public bool isDone { get { return m_Done; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public override bool keepWaiting { get { return !m_Done; } }

        /// <summary>A new texture of the downloaded image (an 8x8 one when the data is no image), as Unity gives.</summary>
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2);
                LoadImageIntoTexture(tex);
                return tex;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(m_Done ? m_Bytes : null); }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

        public void Dispose() { if (!m_Done) m_Cancel.Cancel(); }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, object>> m_Fields = new List<KeyValuePair<string, object>>();

        internal IEnumerable<string> FieldNames { get { foreach (var f in m_Fields) yield return f.Key; } }

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, object>(fieldName, value)); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_Fields.Add(new KeyValuePair<string, object>(fieldName, contents));
        }
    }
}
