// Stands in for the Unity engine: the members the economy code (customization rendering) calls.
// Drawing is a no-op here, as for every renderer of the stand-in.
using System.Linq;

namespace UnityEngine
{
    public static partial class Resources
    {
        // An outline that puts a subclass of the asked component on the prefab's own object (": UIDailyDealsClubItem"
        // for a UIDailyDealsItem prefab) names the prefab's component: the asked one goes.
        static Component OutlinedSubclass(GameObject prefab, Component asked)
        {
            Component sub = prefab.GetComponents<Component>().FirstOrDefault(c => c != asked && asked.GetType().IsAssignableFrom(c.GetType()));
            if (sub == null) return asked;
            Object.DestroyImmediate(asked);
            return sub;
        }
    }

    public enum LineTextureMode
    {
        Stretch,
        Tile,
        DistributePerSegment,
        RepeatPerSegment
    }

    public partial class TrailRenderer
    {
        public LineTextureMode textureMode { get; set; }
        public float minVertexDistance { get; set; } = 0.1f;
    }

    public static partial class Graphics
    {
        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat) { }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
    }
}

namespace UnityEngine
{
    public partial class RenderTexture
    {
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; }
        public int anisoLevel { get; set; }
        public void DiscardContents() { }
    }
}
