// Stand-in for Unity's Camera, Canvas, renderers, Material, Shader and AudioSource: they keep their state only.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;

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
        public int sortingOrder;
        public float planeDistance = 100f;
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
        private Dictionary<string, float> m_floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        public Shader shader;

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
            m_floats = new Dictionary<string, float>(source.m_floats);
            m_textures = new Dictionary<string, Texture>(source.m_textures);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetColor(string propertyName, Color value) { m_colors[propertyName] = value; }
        public Color GetColor(string propertyName) { Color c; return m_colors.TryGetValue(propertyName, out c) ? c : Color.white; }
        public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float f; return m_floats.TryGetValue(propertyName, out f) ? f : 0f; }
        public void SetTexture(string propertyName, Texture value) { m_textures[propertyName] = value; }
        public Texture GetTexture(string propertyName) { Texture t; return m_textures.TryGetValue(propertyName, out t) ? t : null; }
        public bool HasProperty(string propertyName) { return m_colors.ContainsKey(propertyName) || m_floats.ContainsKey(propertyName) || m_textures.ContainsKey(propertyName); }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        public int sortingOrder;
        public string sortingLayerName = "Default";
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

        public bool isVisible { get { return m_enabled && gameObject.activeInHierarchy; } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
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

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < m_positions.Length; ++i)
            {
                m_positions[i] = positions[i];
            }
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public bool emitting = true;
        public int positionCount { get; private set; }

        public void Clear()
        {
            positionCount = 0;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1f;
        public float pitch = 1f;
        public bool playOnAwake = true;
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

        public void Pause()
        {
            m_playing = false;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
        }
    }
}
