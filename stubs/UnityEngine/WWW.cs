// Stands in for Unity's WWW: http(s) fetched for real in the background; file:// and
// jar:file://<dataPath>!/assets/x read from the unpacked package folder.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : YieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        byte[] data = new byte[0];
        long received;
        long length = -1;
        volatile bool done;

        public WWW(string url)
        {
            Task.Run(() => Fetch(url));
        }

        void Fetch(string url)
        {
            try
            {
                if (url.StartsWith("http://") || url.StartsWith("https://"))
                {
                    using (HttpResponseMessage response = client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).Result)
                    {
                        response.EnsureSuccessStatusCode();
                        length = response.Content.Headers.ContentLength ?? -1;
                        using (Stream stream = response.Content.ReadAsStream())
                        {
                            MemoryStream ms = new MemoryStream();
                            byte[] buffer = new byte[16384];
                            int n;
                            while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                ms.Write(buffer, 0, n);
                                received += n;
                            }
                            data = ms.ToArray();
                        }
                    }
                }
                else
                {
                    string path = url.StartsWith("jar:file://") ? url.Substring(11).Replace("!/", "/") : url.Substring(7);
                    data = File.ReadAllBytes(path);
                    received = data.Length;
                }
            }
            catch (Exception)
            {
                // Any failure, such as an error status or a missing file, leaves empty bytes and
                // still ends done; unlike Unity's WWW there is no error text to tell it from an
                // empty response.
                data = new byte[0];
            }
            done = true;
        }

        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : length > 0 ? (float)received / length : 0f; } }
        public int bytesDownloaded { get { return (int)received; } }
        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data); } }

        internal override bool Ready { get { return done; } }

        public void Dispose()
        {
        }
    }
}
