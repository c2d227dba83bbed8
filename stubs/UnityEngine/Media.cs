// Stand-in for Unity's Camera, Canvas, renderers, Material and AudioSource: they keep their state only.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
    }

    public class Material : Object
    {
        public Texture mainTexture;
        private readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();

        // Nothing is drawn: the colour is kept by its shader property's name.
        public void SetColor(string propertyName, Color value)
        {
            m_colors[propertyName] = value;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        public int sortingOrder;
        private int m_materialOwner;

        // This renderer's own copy of its material, made on first use (as Unity does).
        public Material material
        {
            get
            {
                if (m_materialOwner != GetHashCode() || sharedMaterial == null)
                {
                    Material own = new Material();
                    own.mainTexture = sharedMaterial != null ? sharedMaterial.mainTexture : null;
                    sharedMaterial = own;
                    m_materialOwner = GetHashCode();
                }
                return sharedMaterial;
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
        public bool isPlaying { get; private set; }

        // Nothing is heard here: the source keeps whether it plays.
        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
