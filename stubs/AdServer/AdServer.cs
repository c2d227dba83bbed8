// Stand-in for the ad SDK's servers (the IP look-up and the ad server that FenroVioAdvSystem asks).
//
// A loopback HTTP server used as the HTTP proxy: the code's own URLs stay as they are and reach it
// through the proxy setting, so it answers by the path of the absolute URI it is sent:
//   GET  /api/ip.php        the caller's address, as text.
//   POST the path of adv_cfg's m_reqUrl   an ad request (the JSON escaped as a form body, as
//        UnityWebRequest.Post sends it): one ad of the requested slot's kind. The slot kind is the
//        slot id's place in adv_cfg's m_typeStrList (Resources/adv_cfg.json beside the program):
//        places 1 to 4 (open, banner, insert, infostream) get an image ad, place 5 (video) a video ad.
//   GET  /assets/ad.png     the placeholder image (white, ImageWidth x ImageHeight).
//   GET  /assets/ad.mp4     the placeholder video: an MP4 header only (no frames), VideoSeconds long,
//        VideoWidth x VideoHeight.
// The ad's URLs are on the host the request was sent to.
//
// The host (example, tests) starts it and points HttpClient at it before the first request:
//   using AdServer server = new AdServer(); int port = server.Start();
//   Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
// HttpClient reads the proxy setting once in a process, so a process keeps one server (or starts the
// next one on the same port with Start(port)). Mode makes the answers fail in the ways the SDK checks.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public sealed class AdServer : IDisposable
    {
        // How the ad requests are answered.
        public enum AnswerMode
        {
            Normal,         // one ad
            ServerError,    // status 500
            NotJson,        // a body that is not JSON
            NoAd,           // success with an empty ad list
            Broken,         // the connection is closed with no answer
            NoIp,           // the IP look-up is not found (status 404), before any ad request
        }

        public const int ImageWidth = 320;
        public const int ImageHeight = 480;
        public const int VideoWidth = 720;
        public const int VideoHeight = 1280;
        public const int VideoSeconds = 3;

        private const int VideoSlotPlace = 5;

        private TcpListener m_listener;
        private List<string> m_slots = new List<string>();
        private string m_adPath = "";
        private volatile AnswerMode m_mode = AnswerMode.Normal;

        // Applies to every ad request (NoIp to the IP look-up) until it is set again.
        public AnswerMode Mode
        {
            get { return m_mode; }
            set { m_mode = value; }
        }

        // Listens on 127.0.0.1 (port 0: any free port) and gives the port.
        public int Start(int port = 0)
        {
            JObject cfg = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "adv_cfg.json")));
            m_slots = cfg["m_typeStrList"].ToObject<List<string>>();
            m_adPath = new Uri((string)cfg["m_reqUrl"]).AbsolutePath;

            m_listener = new TcpListener(IPAddress.Loopback, port);
            m_listener.Start();
            Task.Run(AcceptLoop);
            return ((IPEndPoint)m_listener.LocalEndpoint).Port;
        }

        public void Dispose()
        {
            if (m_listener != null)
            {
                m_listener.Stop();
                m_listener = null;
            }
        }

        private async Task AcceptLoop()
        {
            TcpListener listener = m_listener;
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                string method;
                Uri uri;
                byte[] body;
                if (!ReadRequest(stream, out method, out uri, out body))
                {
                    return;
                }
                string caller = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
                Answer(stream, method, uri, body, caller);
            }
        }

        private void Answer(NetworkStream stream, string method, Uri uri, byte[] body, string caller)
        {
            string path = uri.AbsolutePath;
            if (method == "GET" && path == "/api/ip.php" && m_mode != AnswerMode.NoIp)
            {
                Write(stream, 200, "text/plain", Encoding.UTF8.GetBytes(caller));
            }
            else if (method == "POST" && path == m_adPath)
            {
                AnswerAd(stream, uri, body);
            }
            else if (method == "GET" && path == "/assets/ad.png")
            {
                Write(stream, 200, "image/png", MakePng(ImageWidth, ImageHeight));
            }
            else if (method == "GET" && path == "/assets/ad.mp4")
            {
                Write(stream, 200, "video/mp4", MakeMp4(VideoSeconds, VideoWidth, VideoHeight));
            }
            else
            {
                Write(stream, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
            }
        }

        private void AnswerAd(NetworkStream stream, Uri uri, byte[] body)
        {
            AnswerMode mode = m_mode;
            JObject req = JObject.Parse(WebUtility.UrlDecode(Encoding.UTF8.GetString(body)));
            switch (mode)
            {
                case AnswerMode.ServerError:
                    Write(stream, 500, "text/plain", Encoding.UTF8.GetBytes("server error"));
                    return;
                case AnswerMode.NotJson:
                    Write(stream, 200, "text/html", Encoding.UTF8.GetBytes("<html><body>busy</body></html>"));
                    return;
                case AnswerMode.Broken:
                    return;
            }

            string slot = (string)req.SelectToken("adslot.id") ?? "";
            int place = slot == "" ? -1 : m_slots.IndexOf(slot);
            JObject res = new JObject();
            res["success"] = place > 0;
            JArray ads = new JArray();
            if (mode == AnswerMode.Normal && place > 0)
            {
                string host = "http://" + uri.Authority;
                ads.Add(place == VideoSlotPlace ? VideoAd(host, slot) : ImageAd(host, slot));
            }
            res["ad_data"] = ads;
            Write(stream, 200, "application/json", Encoding.UTF8.GetBytes(res.ToString(Formatting.None)));
        }

        private static JObject ImageAd(string host, string slot)
        {
            return new JObject
            {
                ["material_type"] = 2,
                ["native_material"] = new JObject
                {
                    ["image_url"] = host + "/assets/ad.png",
                    ["target_url"] = host + "/landing?slot=" + slot,
                    ["deep_link"] = "",
                    ["imp_monitor_url"] = new JArray(Monitor(host, "imp", slot)),
                    ["click_monitor_url"] = new JArray(Monitor(host, "click", slot)),
                    ["deep_link_monitor_url"] = new JArray(),
                },
            };
        }

        private static JObject VideoAd(string host, string slot)
        {
            return new JObject
            {
                ["material_type"] = 3,
                ["video_material"] = new JObject
                {
                    ["video_src"] = host + "/assets/ad.mp4",
                    ["video_target_url"] = host + "/landing?slot=" + slot,
                    ["video_deeplink"] = "",
                    ["lp_html"] = "",
                    ["video_width"] = VideoWidth,
                    ["video_height"] = VideoHeight,
                    ["video_click_monitors"] = new JArray(Monitor(host, "click", slot)),
                    ["video_deeplink_monitors"] = new JArray(),
                    ["video_imp_monitors"] = new JArray(Monitor(host, "imp", slot)),
                    ["video_play_monitors"] = new JArray(Monitor(host, "play", slot)),
                    ["video_play_end_monitors"] = new JArray(Monitor(host, "play_end", slot)),
                    ["video_close_monitors"] = new JArray(Monitor(host, "close", slot)),
                    ["lp_html_close_monitors"] = new JArray(),
                    ["imgs_list"] = new JArray(),
                    ["video_tracer_monitors"] = new JArray(new JObject
                    {
                        ["sec"] = 1,
                        ["urls"] = new JArray(Monitor(host, "trace", slot)),
                    }),
                    ["end_ext"] = new JObject
                    {
                        ["end_cover_url"] = host + "/assets/ad.png",
                        ["end_icon_url"] = host + "/assets/ad.png",
                        ["end_title"] = "Ad " + slot,
                        ["end_desc"] = "Placeholder ad for slot " + slot,
                        ["end_action_text"] = "",
                        ["end_html"] = "",
                    },
                },
            };
        }

        private static string Monitor(string host, string eventName, string slot)
        {
            return host + "/monitor/" + eventName + "?slot=" + slot;
        }

        // Reads the request line, the headers and a Content-Length body. The target is an absolute URI
        // (the server is a proxy).
        private static bool ReadRequest(NetworkStream stream, out string method, out Uri uri, out byte[] body)
        {
            method = null;
            uri = null;
            body = null;
            MemoryStream head = new MemoryStream();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                head.WriteByte((byte)b);
                long n = head.Length;
                byte[] h = head.GetBuffer();
                if (n >= 4 && h[n - 4] == '\r' && h[n - 3] == '\n' && h[n - 2] == '\r' && h[n - 1] == '\n')
                {
                    break;
                }
            }
            if (b < 0)
            {
                return false;
            }
            string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
            string[] parts = lines[0].Split(' ');
            method = parts[0];
            uri = new Uri(parts[1]);
            // Only a Content-Length body is read. A chunked body, which an HTTP/1.1 server must
            // accept, is taken as empty here, and JObject.Parse then throws on the ad request.
            int length = 0;
            foreach (string line in lines)
            {
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                {
                    length = int.Parse(line.Substring(15).Trim());
                }
            }
            body = new byte[length];
            int read = 0;
            while (read < length)
            {
                int got = stream.Read(body, read, length - read);
                if (got <= 0)
                {
                    return false;
                }
                read += got;
            }
            return true;
        }

        private static void Write(NetworkStream stream, int code, string contentType, byte[] body)
        {
            string reason = code == 200 ? "OK" : code == 404 ? "Not Found" : "Internal Server Error";
            // Every answer closes the connection, unlike an HTTP/1.1 server, which keeps it open
            // by default.
            string head = "HTTP/1.1 " + code + " " + reason + "\r\n"
                + "Content-Type: " + contentType + "\r\n"
                + "Content-Length: " + body.Length + "\r\n"
                + "Connection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }

        // A white 8-bit greyscale PNG.
        private static byte[] MakePng(int width, int height)
        {
            byte[] raw = new byte[(width + 1) * height];
            for (int y = 0; y < height; y++)
            {
                raw[y * (width + 1)] = 0;
                for (int x = 1; x <= width; x++)
                {
                    raw[y * (width + 1) + x] = 255;
                }
            }
            MemoryStream zipped = new MemoryStream();
            using (ZLibStream z = new ZLibStream(zipped, CompressionLevel.Optimal, true))
            {
                z.Write(raw, 0, raw.Length);
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] ihdr = new byte[13];
            PutUInt(ihdr, 0, (uint)width);
            PutUInt(ihdr, 4, (uint)height);
            ihdr[8] = 8;    // bit depth
            ihdr[9] = 0;    // greyscale
            PngChunk(png, "IHDR", ihdr);
            PngChunk(png, "IDAT", zipped.ToArray());
            PngChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void PngChunk(MemoryStream png, string type, byte[] data)
        {
            byte[] typeAndData = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, typeAndData, 0);
            Array.Copy(data, 0, typeAndData, 4, data.Length);
            byte[] word = new byte[4];
            PutUInt(word, 0, (uint)data.Length);
            png.Write(word);
            png.Write(typeAndData);
            PutUInt(word, 0, Crc32(typeAndData));
            png.Write(word);
        }

        private static uint Crc32(byte[] bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return crc ^ 0xFFFFFFFF;
        }

        // An MP4 with its headers only: ftyp, then moov holding mvhd (timescale 1000) and one video
        // track's tkhd with the frame size.
        private static byte[] MakeMp4(int seconds, int width, int height)
        {
            uint duration = (uint)seconds * 1000;
            byte[] ftyp = Box("ftyp", Concat(Encoding.ASCII.GetBytes("isom"), UInt(0x200), Encoding.ASCII.GetBytes("isommp41")));

            byte[] mvhd = new byte[100];
            PutUInt(mvhd, 12, 1000);            // timescale
            PutUInt(mvhd, 16, duration);
            PutUInt(mvhd, 20, 0x00010000);      // rate 1.0
            mvhd[24] = 1;                       // volume 1.0
            PutMatrix(mvhd, 36);
            PutUInt(mvhd, 96, 2);               // next track id

            byte[] tkhd = new byte[84];
            tkhd[3] = 3;                        // enabled, in movie
            PutUInt(tkhd, 12, 1);               // track id
            PutUInt(tkhd, 20, duration);
            PutMatrix(tkhd, 40);
            PutUInt(tkhd, 76, (uint)width << 16);
            PutUInt(tkhd, 80, (uint)height << 16);

            byte[] moov = Box("moov", Concat(Box("mvhd", mvhd), Box("trak", Box("tkhd", tkhd))));
            return Concat(ftyp, moov);
        }

        private static void PutMatrix(byte[] b, int at)
        {
            PutUInt(b, at, 0x00010000);
            PutUInt(b, at + 16, 0x00010000);
            PutUInt(b, at + 32, 0x40000000);
        }

        private static byte[] Box(string type, byte[] content)
        {
            return Concat(UInt((uint)(8 + content.Length)), Encoding.ASCII.GetBytes(type), content);
        }

        private static byte[] UInt(uint v)
        {
            byte[] b = new byte[4];
            PutUInt(b, 0, v);
            return b;
        }

        private static void PutUInt(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static byte[] Concat(params byte[][] parts)
        {
            MemoryStream all = new MemoryStream();
            foreach (byte[] part in parts)
            {
                all.Write(part, 0, part.Length);
            }
            return all.ToArray();
        }
    }
}
