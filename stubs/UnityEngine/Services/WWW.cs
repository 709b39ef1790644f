// Stand-in for Unity's WWW (UnityEngine.WWW), not the engine itself: a real HTTP GET on a background
// task; a coroutine that yields it resumes once it is done.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        volatile bool done;
        byte[] data = new byte[0];
        string err;
        Texture2D tex;

        public WWW(string url)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (var response = await client.GetAsync(url))
                    {
                        data = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode) err = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    err = e.Message;
                }
                done = true;
            });
        }

        public override bool keepWaiting { get { return !done; } }
        public bool isDone { get { return done; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done ? data : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        // Lets go of what was downloaded.
        public void Dispose() { data = new byte[0]; tex = null; }

        // A blank texture of the image's size (read from a PNG or JPEG header, else 2x2); the pixels
        // are not decoded.
        public Texture2D texture
        {
            get
            {
                if (!done || err != null) return null;
                if (tex == null)
                {
                    int w = 2, h = 2;
                    ReadSize(data, ref w, ref h);
                    tex = new Texture2D(w, h);
                }
                return tex;
            }
        }

        static void ReadSize(byte[] b, ref int w, ref int h)
        {
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
                h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
                return;
            }
            if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return;
            // JPEG: walk the segments to the first start-of-frame marker.
            for (int i = 2; i + 8 < b.Length && b[i] == 0xFF; i += 2 + (b[i + 2] << 8 | b[i + 3]))
            {
                int m = b[i + 1];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                {
                    h = b[i + 5] << 8 | b[i + 6];
                    w = b[i + 7] << 8 | b[i + 8];
                    return;
                }
            }
        }
    }
}
