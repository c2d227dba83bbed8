// Stand-in for Unity's Camera, Canvas, renderers, Material, Shader and AudioSource: they keep their state only.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        // The active camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        private Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        public Shader shader;
        public Texture mainTexture;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_colors = new Dictionary<string, Color>(source.m_colors);
            mainTexture = source.mainTexture;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string propertyName, Color value) { m_colors[propertyName] = value; }
        public Color GetColor(string propertyName) { Color c; return m_colors.TryGetValue(propertyName, out c) ? c : Color.white; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        public int sortingOrder;
        private bool m_enabled = true;
        private int m_materialOwner;

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        // This renderer's own copy of its material, made on first use (as Unity does).
        public Material material
        {
            get
            {
                if (m_materialOwner != GetHashCode() || sharedMaterial == null)
                {
                    sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find("Standard"));
                    m_materialOwner = GetHashCode();
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                m_materialOwner = GetHashCode();
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_positions = new Vector3[0];
        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public bool useWorldSpace = true;

        public int positionCount
        {
            get { return m_positions.Length; }
            set { System.Array.Resize(ref m_positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_positions[index]; }
    }

    public class TrailRenderer : Renderer
    {
        // Forgets the trail drawn so far (nothing is drawn here).
        public void Clear()
        {
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1f;
        private bool m_playing;
        private float m_startTime;

        // Playing from Play() until Stop() or, when not looping, the clip's end.
        public bool isPlaying
        {
            get { return m_playing && clip != null && (loop || Time.time - m_startTime < clip.length); }
        }

        public void Play()
        {
            m_playing = true;
            m_startTime = Time.time;
        }

        public void Stop()
        {
            m_playing = false;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
        }
    }
}
