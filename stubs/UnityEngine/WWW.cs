// Stand-in for UnityEngine.WWW: a real HTTP GET (or a file:// read), done when it is created,
// so `yield return www` resumes on the next frame. Header keys are upper case, as Unity gives them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        /// <summary>
        /// Requests fail after ten seconds here; Unity's WWW sets no timeout of its own.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        byte[] data = new byte[0];

        public WWW(string url)
        {
            this.url = url;
            responseHeaders = new Dictionary<string, string>();
            try
            {
                if (url.StartsWith("file://"))
                {
                    data = File.ReadAllBytes(new Uri(url).LocalPath);
                    return;
                }
                using (HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult())
                {
                    // No STATUS entry holding the status line is added, which Unity's WWW puts
                    // among the response headers.
                    foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
                    {
                        responseHeaders[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                    }
                    foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
                    {
                        responseHeaders[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                    }
                    data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode)
                    {
                        error = string.Format("{0} {1}", (int)response.StatusCode, response.ReasonPhrase);
                    }
                }
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; }
        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data); } }

        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(0, 0);
                tex.LoadImage(data);
                return tex;
            }
        }

        public void Dispose()
        {
        }
    }
}
