// Stand-in for Unity's asset types and Resources: Texture, Texture2D, Sprite, TextAsset, AudioClip, read from the Resources folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Placeholder art reads as opaque white.
        public Color GetPixelBilinear(float u, float v) { return Color.white; }

        // Takes the size from a PNG header; false for other data.
        public bool LoadImage(byte[] data)
        {
            int w;
            int h;
            // Unity also decodes JPG, while here JPG data gives false and leaves the size
            // unchanged.
            if (!PngSize(data, out w, out h))
            {
                return false;
            }
            width = w;
            height = h;
            return true;
        }

        internal static bool PngSize(byte[] d, out int w, out int h)
        {
            w = 0;
            h = 0;
            if (d == null || d.Length < 24 || d[0] != 0x89 || d[1] != (byte)'P' || d[2] != (byte)'N' || d[3] != (byte)'G')
            {
                return false;
            }
            w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
            h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            return true;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot and pixelsPerUnit are dropped, so unlike Unity the sprite keeps neither; only
        /// the texture, the rect and the texture's name are set.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.name = texture != null ? texture.name : "";
            return s;
        }
    }

    public class TextAsset : Object
    {
        private string m_text;

        public TextAsset(string text)
        {
            m_text = text;
        }

        public string text { get { return m_text; } }

        public override string ToString()
        {
            return m_text;
        }
    }

    public sealed class AudioClip : Object
    {
    }

    public static class Resources
    {
        private static Dictionary<string, Object> sm_cache = new Dictionary<string, Object>();

        internal static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        // The asset at path (no extension) of the wanted type, or null.
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type t = systemTypeInstance;
            string file = Path.Combine(Folder, path);
            string kind = null;
            if (t.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".prefab"))
            {
                kind = "prefab";
            }
            else if (t.IsAssignableFrom(typeof(TextAsset)) && (File.Exists(file + ".json") || File.Exists(file + ".txt")))
            {
                // Unity also takes .bytes, .csv, .xml, .html, .yaml and other text files, while
                // this stub reads only .json, then .txt.
                kind = "text";
            }
            else if (t == typeof(Sprite) && File.Exists(file + ".png"))
            {
                kind = "sprite";
            }
            else if (t.IsAssignableFrom(typeof(Texture2D)) && File.Exists(file + ".png"))
            {
                kind = "texture";
            }
            else if (t.IsAssignableFrom(typeof(AudioClip)) && File.Exists(file + ".wav"))
            {
                // Only .wav is found, and the clip holds no samples; Unity also imports .mp3, .ogg
                // and .aiff.
                kind = "audio";
            }
            if (kind == null)
            {
                return null;
            }
            string key = kind + ":" + path;
            Object asset;
            if (sm_cache.TryGetValue(key, out asset) && asset != null)
            {
                return asset;
            }
            switch (kind)
            {
                case "prefab":
                    asset = Prefab.Load(File.ReadAllText(file + ".prefab"), Path.GetFileName(path));
                    break;
                case "text":
                    asset = new TextAsset(File.ReadAllText(File.Exists(file + ".json") ? file + ".json" : file + ".txt"));
                    break;
                case "sprite":
                    Texture2D tex = (Texture2D)Load(path, typeof(Texture2D));
                    asset = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    break;
                case "texture":
                    Texture2D png = new Texture2D(0, 0);
                    png.LoadImage(File.ReadAllBytes(file + ".png"));
                    asset = png;
                    break;
                default:
                    asset = new AudioClip();
                    break;
            }
            if (kind != "prefab")
            {
                asset.name = Path.GetFileName(path);
            }
            sm_cache[key] = asset;
            return asset;
        }

        internal static void Reset()
        {
            sm_cache.Clear();
        }
    }
}
