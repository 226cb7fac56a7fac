// Stand-in for UnityEngine.WWW and CustomYieldInstruction (the Unity engine is not here). There is no network,
// so the stand-in reaches none: a file:// URL is read from disk, any other URL ends at once with the error an
// offline device gives. Its texture, as Unity's, is an 8x8 picture with an empty name for data that is
// not an image, else the image's size (PNG).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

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

    public class WWW : CustomYieldInstruction, IDisposable
    {
        byte[] m_bytes;
        string m_error;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile && File.Exists(uri.LocalPath))
                m_bytes = File.ReadAllBytes(uri.LocalPath);
            else if (uri != null && uri.IsFile)
                m_error = "Couldn't open file " + url;
            else
                m_error = "Cannot resolve destination host";
        }

        public override bool keepWaiting
        {
            get { return false; }
        }

        public void Dispose()
        {
            m_bytes = null;
        }

        public string error
        {
            get { return m_error; }
        }

        public string text
        {
            get { return m_bytes == null ? null : System.Text.Encoding.UTF8.GetString(m_bytes); }
        }

        public Texture2D texture
        {
            get
            {
                if (m_bytes == null)
                    return null;
                // PNG: the IHDR chunk follows the 8-byte signature; width and height are big-endian ints.
                bool png = m_bytes.Length >= 24 && m_bytes[0] == 0x89 && m_bytes[1] == 'P' && m_bytes[2] == 'N' && m_bytes[3] == 'G';
                if (!png)
                    return new Texture2D(8, 8) { name = string.Empty };
                return new Texture2D((m_bytes[16] << 24) | (m_bytes[17] << 16) | (m_bytes[18] << 8) | m_bytes[19],
                    (m_bytes[20] << 24) | (m_bytes[21] << 16) | (m_bytes[22] << 8) | m_bytes[23]) { name = "picture" };
            }
        }
    }
}
