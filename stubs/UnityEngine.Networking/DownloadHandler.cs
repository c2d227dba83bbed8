// Stand-in for Unity's UnityEngine.Networking.DownloadHandler and its kinds (the engine is not here).
using System;
using System.Text;

namespace UnityEngine.Networking
{
    // Keeps the body of the answer.
    public class DownloadHandler
    {
        private readonly object m_lock = new object();
        private byte[] m_data;

        // Set from the request's task when the answer arrives.
        internal void SetData(byte[] data)
        {
            lock (m_lock)
            {
                m_data = data;
            }
        }

        internal byte[] data
        {
            get { lock (m_lock) { return m_data; } }
        }

        public string text
        {
            get
            {
                byte[] bytes = data;
                return bytes == null ? null : Encoding.UTF8.GetString(bytes);
            }
        }
    }

    // The body read as an image: a Texture2D sized from the PNG header (null when the body is not a PNG).
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D m_texture;

        // Every texture here can be read, so readable changes nothing.
        public DownloadHandlerTexture(bool readable)
        {
        }

        public Texture2D texture
        {
            get
            {
                if (m_texture == null)
                {
                    m_texture = FromPng(data);
                }
                return m_texture;
            }
        }

        private static Texture2D FromPng(byte[] bytes)
        {
            Texture2D tex = new Texture2D(2, 2);
            return tex.LoadImage(bytes) ? tex : null;
        }
    }
}
