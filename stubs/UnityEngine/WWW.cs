// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm, doing real HTTP with HttpClient.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private static int s_Pending;
        private volatile bool m_Done;
        private byte[] m_Bytes = new byte[0];
        private string m_Error;

        /// <summary>Requests that have not finished yet.</summary>
        public static int PendingRequests { get { return s_Pending; } }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Hashtable headers)
        {
            this.url = url;
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            string contentType = "application/x-www-form-urlencoded";
            if (headers != null)
                foreach (DictionaryEntry h in headers)
                {
                    if (string.Equals((string)h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = (string)h.Value;
                    else request.Headers.TryAddWithoutValidation((string)h.Key, (string)h.Value);
                }
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            Interlocked.Increment(ref s_Pending);
            s_Client.SendAsync(request).ContinueWith(t =>
            {
                try
                {
                    var response = t.Result;
                    m_Bytes = response.Content.ReadAsByteArrayAsync().Result;
                    if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e) { m_Error = (e.InnerException ?? e).Message; }
                finally { m_Done = true; Interlocked.Decrement(ref s_Pending); }
            });
        }

        public string url { get; private set; }
        public bool isDone { get { return m_Done; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
        public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Bytes) : string.Empty; } }
        /// <summary>
        /// Does nothing in this stub; Unity's Dispose aborts a download still in progress, while
        /// here the request keeps running and is counted in PendingRequests until it ends.
        /// </summary>
        public void Dispose() { }

        /// <summary>Escapes as Unity does: a space becomes '+'.</summary>
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
    }

    public class WWWForm
    {
        private readonly List<KeyValuePair<string, byte[]>> m_Fields = new List<KeyValuePair<string, byte[]>>();
        private readonly List<Tuple<string, byte[], string, string>> m_Files = new List<Tuple<string, byte[], string, string>>();
        private readonly string m_Boundary = "----StandIn" + Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e) { m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? string.Empty))); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_Files.Add(Tuple.Create(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        /// <summary>The fields as text, by name (the stand-ins that take a form read them so).</summary>
        internal string GetField(string fieldName)
        {
            foreach (var f in m_Fields) if (f.Key == fieldName) return Encoding.UTF8.GetString(f.Value);
            return null;
        }
        /// <summary>The bytes of a binary field, by name.</summary>
        internal byte[] GetBinaryData(string fieldName)
        {
            foreach (var f in m_Files) if (f.Item1 == fieldName) return f.Item2;
            return null;
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string> { { "Content-Type", m_Files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=\"" + m_Boundary + "\"" } };
            }
        }

        public byte[] data
        {
            get
            {
                if (m_Files.Count == 0)
                    return Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(f.Value))).ToArray()));
                var ms = new MemoryStream();
                Action<string> write = s => { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
                foreach (var f in m_Fields)
                {
                    write("--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n");
                    ms.Write(f.Value, 0, f.Value.Length); write("\r\n");
                }
                foreach (var f in m_Files)
                {
                    write("--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Item1 + "\"; filename=\"" + f.Item3 + "\"\r\nContent-Type: " + f.Item4 + "\r\n\r\n");
                    ms.Write(f.Item2, 0, f.Item2.Length); write("\r\n");
                }
                write("--" + m_Boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }
}
