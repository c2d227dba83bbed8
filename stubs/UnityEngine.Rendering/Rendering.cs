// Stand-in for Unity's UnityEngine.Rendering namespace (named by a using; nothing in it is called).
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
    }
}
