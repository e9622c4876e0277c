// Stands in for UnityEngine.WWW (URL escaping, and a real HTTP GET through .NET's HttpClient,
// cancelled by Dispose).
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// The response body is dropped and only completion and error are kept, while Unity's WWW also
    /// gives the downloaded text and bytes.
    /// </summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient s_client = new HttpClient();

        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        readonly Task m_task;
        string m_error;

        public WWW(string url) { m_task = Fetch(url); }

        async Task Fetch(string url)
        {
            try
            {
                using (var r = await s_client.GetAsync(url, m_cancel.Token).ConfigureAwait(false))
                {
                    if (!r.IsSuccessStatusCode) m_error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e) { m_error = e.Message; }
        }

        public void Dispose() { m_cancel.Cancel(); }

        public bool isDone => m_task.IsCompleted;
        public string error => isDone ? m_error : null;

        public static string EscapeURL(string s) => System.Web.HttpUtility.UrlEncode(s, Encoding.UTF8);
    }
}
