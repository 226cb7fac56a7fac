// Stand-in for UnityEngine.WWW and CustomYieldInstruction (the Unity engine is not here): a WWW makes its HTTP
// request in the background (a GET, or a POST when it is given data) and a coroutine that yields it waits until the
// answer is in. Its texture, as Unity's, has the image's size for PNG or JPEG data and is Unity's 8x8 stand-in
// picture for anything else.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient s_client = new HttpClient();

        readonly Task m_task;
        byte[] m_bytes;
        string m_error;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
                request.Content = new ByteArrayContent(postData);
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            m_task = Fetch(request);
        }

        async Task Fetch(HttpRequestMessage request)
        {
            try
            {
                HttpResponseMessage response = await s_client.SendAsync(request).ConfigureAwait(false);
                m_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                m_error = e.Message;
            }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public bool isDone
        {
            get { return m_task.IsCompleted; }
        }

        public string error
        {
            get { return isDone ? m_error : null; }
        }

        public byte[] bytes
        {
            get { return isDone ? m_bytes : null; }
        }

        public string text
        {
            get { return bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            get
            {
                if (bytes == null)
                    return null;
                int width = 8, height = 8;
                ReadImageSize(bytes, ref width, ref height);
                return new Texture2D(width, height) { name = string.Empty };
            }
        }

        static void ReadImageSize(byte[] data, ref int width, ref int height)
        {
            // PNG: the IHDR chunk follows the 8-byte signature; width and height are big-endian ints.
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return;
            }
            // JPEG: walk the segments up to a start-of-frame marker, which holds height then width.
            if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
                return;
            int i = 2;
            while (i + 9 < data.Length && data[i] == 0xFF)
            {
                byte marker = data[i + 1];
                int length = (data[i + 2] << 8) | data[i + 3];
                if (marker >= 0xC0 && marker <= 0xC3)
                {
                    height = (data[i + 5] << 8) | data[i + 6];
                    width = (data[i + 7] << 8) | data[i + 8];
                    return;
                }
                i += 2 + length;
            }
        }
    }
}
