// Stand-in for Unity's UnityEngine.Video.VideoPlayer (the engine is not here; nothing is decoded or shown).
//
// Prepare() fetches the file at url (HTTP through HttpClient, which takes the proxy from http_proxy)
// and reads its MP4 header: length is the movie header's (mvhd) duration over its timescale, and the
// texture is sized from the first video track's header (tkhd). prepareCompleted is raised on the next
// frame; a file that can't be had or read gives an error in the log and no prepareCompleted.
using System;
using System.Net.Http;
using StandIn;

namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        private static readonly HttpClient sm_client = new HttpClient();

        public event EventHandler prepareCompleted;

        public string url { get; set; }
        public bool playOnAwake { get; set; } = true;

        // Seconds; 0 until prepared.
        public double length { get; private set; }

        // What the video is drawn into; null until prepared.
        public Texture texture { get; private set; }

        public void Prepare()
        {
            byte[] file;
            try
            {
                using (HttpResponseMessage response = sm_client.Send(new HttpRequestMessage(HttpMethod.Get, url)))
                {
                    response.EnsureSuccessStatusCode();
                    file = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("VideoPlayer cannot read " + url + " : " + e.Message);
                return;
            }
            double seconds = 0.0;
            int width = 0;
            int height = 0;
            if (!ReadMp4(file, 0, file.Length, ref seconds, ref width, ref height))
            {
                Debug.LogError("VideoPlayer cannot read " + url + " : no MP4 movie header");
                return;
            }
            Host.Later(() =>
            {
                if (this == null)
                {
                    return;
                }
                length = seconds;
                texture = width > 0 && height > 0 ? new Texture2D(width, height) : null;
                if (prepareCompleted != null)
                {
                    prepareCompleted(this);
                }
            });
        }

        public void Play()
        {
            Debug.Log("VideoPlayer plays " + url);
        }

        public void Stop()
        {
            Debug.Log("VideoPlayer stops " + url);
        }

        // Walks the boxes (32-bit sizes, version 0 headers) in [start, end), going into moov and trak; true once mvhd was read.
        private static bool ReadMp4(byte[] f, int start, int end, ref double seconds, ref int width, ref int height)
        {
            bool found = false;
            int pos = start;
            while (pos + 8 <= end)
            {
                long size = ReadUInt(f, pos);
                string type = System.Text.Encoding.ASCII.GetString(f, pos + 4, 4);
                if (size < 8 || pos + size > end)
                {
                    break;
                }
                int boxEnd = (int)(pos + size);
                if (type == "moov" || type == "trak")
                {
                    found |= ReadMp4(f, pos + 8, boxEnd, ref seconds, ref width, ref height);
                }
                else if (type == "mvhd" && boxEnd >= pos + 28)
                {
                    long timescale = ReadUInt(f, pos + 20);
                    if (timescale > 0)
                    {
                        seconds = (double)ReadUInt(f, pos + 24) / timescale;
                        found = true;
                    }
                }
                else if (type == "tkhd" && width == 0 && boxEnd >= pos + 92)
                {
                    // Width and height are 16.16 fixed point; audio tracks have 0.
                    width = (int)(ReadUInt(f, pos + 84) >> 16);
                    height = (int)(ReadUInt(f, pos + 88) >> 16);
                }
                pos = boxEnd;
            }
            return found;
        }

        private static long ReadUInt(byte[] f, int at)
        {
            return ((long)f[at] << 24) | ((long)f[at + 1] << 16) | ((long)f[at + 2] << 8) | f[at + 3];
        }
    }
}
