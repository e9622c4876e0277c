// Stands in for UnityEngine.WWW (URL escaping, and a real HTTP GET through .NET's HttpClient).
using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IEnumerator, IDisposable
    {
        static readonly HttpClient s_client = new HttpClient();

        readonly Task m_task;
        string m_error;
        byte[] m_bytes;

        public WWW(string url) { m_task = Fetch(url); }

        async Task Fetch(string url)
        {
            try
            {
                using (var r = await s_client.GetAsync(url).ConfigureAwait(false))
                {
                    m_bytes = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!r.IsSuccessStatusCode) m_error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e) { m_error = e.Message; }
        }

        public bool isDone => m_task.IsCompleted;
        public string error => isDone ? m_error : null;
        public byte[] bytes => isDone ? m_bytes ?? new byte[0] : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);

        public static string EscapeURL(string s) => System.Web.HttpUtility.UrlEncode(s, Encoding.UTF8);

        // Usable as a coroutine yield: waits until the download is done.
        public object Current => null;
        public bool MoveNext() => !isDone;
        public void Reset() { }
        public void Dispose() { }
    }
}
